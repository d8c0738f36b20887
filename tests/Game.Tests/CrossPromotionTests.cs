using System.IO;
using AlbeTix.CrossPromotion;
using UnityEngine;
using Xunit;

public class CrossPromotionTests
{
    /// <summary>A line of the remote settings' ads file, its image a file in the data folder.</summary>
    static string Ad(GameWorld world, string type, string game)
    {
        File.WriteAllText(Path.Combine(world.DataPath, game + ".png"), "png");
        return AdLine(world, type, game);
    }

    /// <summary>The line of an ad whose image is the file game.png in the data folder, there or not.</summary>
    static string AdLine(GameWorld world, string type, string game)
    {
        return type + "\thttps://example.com/" + game + "\tfile://" + Path.Combine(world.DataPath, game + ".png");
    }

    /// <summary>The menu, with two ads of that type: game1's image is there, game3's is missing.</summary>
    static void StartWithAMissingImage(GameWorld world, string type)
    {
        Directory.CreateDirectory(world.DataPath);
        File.WriteAllLines(Path.Combine(world.DataPath, "CrossPromotionAds.txt"), new[] { Ad(world, type, "game1"), AdLine(world, type, "game3") });
        MainMenu.Start();
    }

    /// <summary>The ad view on screen, if any.</summary>
    static ACPView View { get { return Object.FindObjectOfType<ACPView>(); } }

    static Sprite Image { get { return View.transform.Find("Image").GetComponent<SpriteRenderer>().sprite; } }

    static bool Banner { get { return IxviRo.GetInstance().IsBannerShowing(); } }

    static string Popup
    {
        get
        {
            Transform popup = GameObject.Find("GuiManager").transform.Find("Overlays/Popup");
            return popup.gameObject.activeInHierarchy ? popup.Find("textMesh").GetComponent<TextMesh>().text : null;
        }
    }

    static void Back()
    {
        MainMenu.Back();
        Engine.Step(5);
    }

    [Fact]
    public void TheAdsOfTheRemoteSettingsDownloadAndTheMainMenuShowsThemAsTheManagerChoosesAndNoneWithoutThem()
    {
        using (var world = new GameWorld())
        {
            Directory.CreateDirectory(world.DataPath);
            string ads = Path.Combine(world.DataPath, "CrossPromotionAds.txt");
            // A third ad's image is missing: it never becomes available.
            File.WriteAllLines(ads, new[] { Ad(world, "Interstitial", "game1"), Ad(world, "Bubble", "game2"), AdLine(world, "Bubble", "game3") });
            MainMenu.Start();
            Assert.Equal(2, CrossPromotionManager.Instance.adsDownloaded);
            Assert.Contains("IxviRo image download error", Engine.log);
            // The menu came up before the downloads ended, so it chose the bubble, which shows its ad.
            Assert.Equal(AdType.Bubble, View.adType);
            Assert.Equal("game2.png", Image.texture.name);
            Assert.True(Banner);
            // A tap on a view's image opens its ad's link.
            MainMenu.Tap(MainMenu.Button(View.gameObject, "Image"));
            Assert.Equal("https://example.com/game2", Application.lastOpenedURL);

            MainMenu.Tap(GUIType.MainMenu, "btn_options");
            Assert.Null(View);
            MainMenu.Tap(GUIType.Options, "Resume");
            Assert.Equal(AdType.Interstitial, View.adType);
            Assert.Equal("game1.png", Image.texture.name);
            Assert.False(Banner);
            MainMenu.Tap(MainMenu.Button(View.gameObject, "Image"));
            Assert.Contains("OpenURL: https://example.com/game1", Engine.log);
            Assert.Equal(AdType.Interstitial, View.adType);

            MainMenu.Tap(MainMenu.Button(View.gameObject, "Close"));
            Assert.Equal(AdType.Bubble, View.adType);
            Assert.Null(Image);
            Assert.True(Banner);
            Assert.Null(Popup);
            Back();
            Assert.Equal("Do you really want to quit?", Popup);
            Assert.Null(View);
            Back();
            Assert.Null(Popup);
            Assert.Equal(AdType.Bubble, View.adType);
            Assert.True(MainMenu.Shown(GUIType.MainMenu));

            // Started again, the back key closes the interstitial as its close button does.
            world.Restart();
            MainMenu.Start();
            MainMenu.Tap(GUIType.MainMenu, "btn_options");
            MainMenu.Tap(GUIType.Options, "Resume");
            Assert.Equal(AdType.Interstitial, View.adType);
            Back();
            Assert.Equal(AdType.Bubble, View.adType);
            Assert.True(Banner);

            File.Delete(ads);
            world.Restart();
            MainMenu.Start();
            Assert.Equal(0, CrossPromotionManager.Instance.adsDownloaded);
            Assert.Null(Image);
            Assert.True(Banner);
            Back();
            Assert.Equal("Do you really want to quit?", Popup);
        }
    }

    [Fact]
    public void AnInterstitialShowsADownloadedAdWhileAnotherAdsImageIsMissing()
    {
        using (var world = new GameWorld())
        {
            StartWithAMissingImage(world, "Interstitial");
            MainMenu.Tap(GUIType.MainMenu, "btn_options");
            MainMenu.Tap(GUIType.Options, "Resume");
            Assert.Equal(AdType.Interstitial, View.adType);
            Assert.Equal("game1.png", Image.texture.name);
        }
    }

    [Fact]
    public void AnAdWhoseImageIsMissingIsAskedForOnce()
    {
        using (var world = new GameWorld())
        {
            StartWithAMissingImage(world, "Bubble");
            Engine.Step(60);
            Assert.Single(Engine.log, l => l == "IxviRo image download error");
        }
    }
}
