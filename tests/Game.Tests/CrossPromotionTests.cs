using System.Collections.Generic;
using System.IO;
using AlbeTix.CrossPromotion;
using UnityEngine;
using Xunit;

public class CrossPromotionTests
{
    /// <summary>The ad service side that hosts the manager: no remote settings, banner calls counted.</summary>
    class Proxy : ICrossPromotionProxy
    {
        public int bannerCalls;
        public int GetIntProperty(string name, int defaultValue) { return defaultValue; }
        public bool IsShowAdsLastInterstitial() { return false; }
        public void HideBanner() { bannerCalls++; }
        public void ShowBanner() { bannerCalls++; }
    }

    [Fact]
    public void AdsWhoseImagesCannotDownloadAreNotShownAndAClickOpensTheAdAddress()
    {
        using (var world = new GameWorld())
        {
            var views = new List<ACPView>
            {
                Engine.Prefab("BubbleView").AddComponent<BubbleCPView>(),
                Engine.Prefab("InterstitialView").AddComponent<InterstitialCPView>()
            };
            CrossPromotionManager manager = null;
            Engine.Build(() => manager = Scenes.Add<CrossPromotionManager>(Scenes.Object("CrossPromotion"),
                "m_aCPViews", views, "m_AdTypeDefault", AdType.Bubble));
            var interstitial = new CrossPromotionAd("https://example.com/game1", "https://example.com/game1.png") { adType = AdType.Interstitial };
            var bubble = new CrossPromotionAd("https://example.com/game2", "https://example.com/game2.png") { adType = AdType.Bubble };
            var proxy = new Proxy();
            manager.Initialize(new List<CrossPromotionAd> { interstitial, bubble }, proxy);
            Engine.Step(3);

            Assert.Equal(0, manager.adsDownloaded);
            Assert.Contains("IxviRo image download error", Engine.log);
            Assert.Equal(AdType.Bubble, manager.GetAdTypeToShow());
            ACPView view = manager.InstantiateAd();
            Assert.IsType<BubbleCPView>(view);
            Assert.False(manager.ExistAdsShown());
            Assert.Null(manager.InstantiateAd());
            Assert.Equal(0, proxy.bannerCalls);

            CrossPromotionAd clicked = null;
            manager.onAdClicked = ad => clicked = ad;
            manager.AdOnClick(bubble);
            Assert.Equal("https://example.com/game2", Application.lastOpenedURL);
            Assert.Same(bubble, clicked);
        }
    }

    [Fact]
    public void ABubbleIsLaunchedOnPressUndocksAndWhenClickedPopsAndOpensItsAddress()
    {
        using (var world = new GameWorld())
        {
            CrossPromotionController controller = null;
            BubbleController bubble = null;
            AdBubbleEventHandler handler = null;
            Engine.Build(() =>
            {
                GameObject parent = Scenes.Object("Bubbles");
                controller = parent.AddComponent<CrossPromotionController>();
                GameObject go = Scenes.Object("Bubble", parent);
                go.transform.localPosition = new Vector3(3f, 0f, 0f);
                go.AddComponent<Animator>();
                bubble = Scenes.Add<BubbleController>(go, "url", "https://example.com/game3", "physicsObject", go.AddComponent<Rigidbody>());
                handler = go.AddComponent<AdBubbleEventHandler>();
            });
            Time.timeScale = 0f;
            Animator animator = bubble.GetComponent<Animator>();

            handler.OnClick();
            Assert.False(bubble.popped);

            handler.OnPointerDown();
            handler.OnPointerDown();
            Assert.Equal(1, controller.bubbleCount);
            Assert.Equal(1, controller.activeBubbleCount);
            Assert.Equal(new[] { bubble }, controller.activeBubbles);
            Assert.Equal(1, animator.GetInteger("state"));
            Assert.True(bubble.physicsObject.velocity.x < 0f);
            Assert.True(bubble.docked);

            Assert.True(Engine.RunUntil(() => !bubble.docked, 12));
            Assert.Equal(bubble.physicsObject.velocity, bubble._velocity);

            handler.OnClick();
            Assert.True(bubble.popped);
            Assert.Equal(2, animator.GetInteger("state"));
            Assert.Empty(controller.activeBubbles);
            Assert.Equal(0, controller.activeBubbleCount);
            Assert.NotEqual("https://example.com/game3", Application.lastOpenedURL);

            Assert.True(Engine.RunUntil(() => bubble == null, 40));
            Assert.Equal("https://example.com/game3", Application.lastOpenedURL);
        }
    }

    /// <summary>A line of the remote settings' ads file, its image a file in the data folder.</summary>
    static string Ad(GameWorld world, string type, string game)
    {
        string image = Path.Combine(world.DataPath, game + ".png");
        File.WriteAllText(image, "png");
        return type + "\thttps://example.com/" + game + "\tfile://" + image;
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
        Input.SetKey(KeyCode.Escape, true, true);
        Engine.Step(6);
    }

    [Fact]
    public void TheAdsOfTheRemoteSettingsDownloadAndTheMainMenuShowsThemAsTheManagerChoosesAndNoneWithoutThem()
    {
        using (var world = new GameWorld())
        {
            Directory.CreateDirectory(world.DataPath);
            string ads = Path.Combine(world.DataPath, "CrossPromotionAds.txt");
            File.WriteAllLines(ads, new[] { Ad(world, "Interstitial", "game1"), Ad(world, "Bubble", "game2") });
            PlayerPrefs.SetFloat("RemoveAdsPurchased", 0f);
            MainMenu.Start();
            Assert.Equal(2, CrossPromotionManager.Instance.adsDownloaded);
            // The menu came up before the downloads ended, so it chose the bubble, which shows its ad.
            Assert.Equal(AdType.Bubble, View.adType);
            Assert.Equal("game2.png", Image.texture.name);
            Assert.True(Banner);

            MainMenu.Tap(GUIType.MainMenu, "btn_options");
            Assert.Null(View);
            MainMenu.Tap(GUIType.Options, "Resume");
            Assert.Equal(AdType.Interstitial, View.adType);
            Assert.Equal("game1.png", Image.texture.name);
            Assert.False(Banner);

            Back();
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
}
