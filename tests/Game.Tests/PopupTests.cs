using Market;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

public class PopupTests
{
    static Transform Overlay(string name) { return GameObject.Find("GuiManager").transform.Find("Overlays/" + name); }

    static GUIPopup Popup { get { return Overlay("Popup").GetComponent<GUIPopup>(); } }

    static bool Shown(Transform overlay, string child) { return overlay.Find(child).gameObject.activeSelf; }

    static void Escape()
    {
        Input.SetKey(KeyCode.Escape, false, true);
        Engine.Step();
    }

    [Fact]
    public void ThePopupRunsTheCallbackOfTheButtonPressedAndGivesTheInputBack()
    {
        using (new GameWorld())
        {
            MainMenu.Start();
            string pressed = "";
            GuiManager.instance.ShowPopup("lblConfirmQuit", true, () => pressed += "accept ", () => pressed += "cancel ");
            Assert.True(Popup.activeInHierarchy && Shown(Popup.transform, "CancelPopupButton"));
            Assert.Equal("Do you really want to quit?", Popup.transform.Find("textMesh").GetComponent<TextMesh>().text);
            Assert.False(MainMenu.Screen(GUIType.MainMenu).inputActive);

            Popup.CancelPopupButtonOnClick();
            Assert.False(Popup.activeInHierarchy);
            Assert.True(MainMenu.Screen(GUIType.MainMenu).inputActive);

            // Without a cancel button, escape accepts.
            GuiManager.instance.ShowPopup("lblConfirmQuit", false, () => pressed += "accept ", () => pressed += "cancel ");
            Assert.False(Shown(Popup.transform, "CancelPopupButton"));
            Escape();
            Assert.False(Popup.activeInHierarchy);
            Assert.Equal("cancel accept ", pressed);
        }
    }

    [Fact]
    public void TheDailyGiftPopupTurnsToTheListOfDaysBeforeItCloses()
    {
        using (new GameWorld())
        {
            MainMenu.Start();
            GuiManager.instance.ShowDailyGift("lblDailyGift", 3, false);
            Assert.Equal("10000", Popup.transform.Find("_moneyTextMesh").GetComponent<TextMesh>().text);

            Popup.AcceptPopupButtonOnClick();
            Assert.True(Popup.activeInHierarchy && Shown(Popup.transform, "GiftList") && !Shown(Popup.transform, "textMesh"));
            string[] gifts = new string[5];
            for (int i = 0; i < 5; i++) gifts[i] = Popup.transform.Find("Gift" + i).GetComponent<SpriteRenderer>().sprite.name;
            Assert.Equal(new[] { "Sprite0", "Sprite0", "Sprite1", "Sprite2", "Sprite2" }, gifts);
            Assert.Equal("3", Popup.transform.Find("Day2").GetComponent<TextMesh>().text);

            Popup.AcceptPopupButtonOnClick();
            Assert.False(Popup.activeInHierarchy);
        }
    }

    [Fact]
    public void TheStarterPackShowsThePackAskedForAndCloses()
    {
        using (new GameWorld())
        {
            MainMenu.Start();
            Transform starter = Overlay("StarterPack");
            starter.GetComponent<StarterPack>().ShowPopup(3);
            Assert.True(Shown(starter, "Pack2") && !Shown(starter, "Pack0"));

            starter.SendMessage("btn_closeOnClick");
            Assert.False(starter.gameObject.activeSelf);
            Assert.False(MainMenu.Shown(GUIType.InAppStore));
        }
    }

    [Fact]
    public void TheOfferShowsItsPackAndClosesOnlyOncePaid()
    {
        using (new GameWorld())
        {
            UnityPurchasing.SetLocalizedPrice("cashPack4", "$4.99");
            MainMenu.Start();
            Transform offer = Overlay("Offer");
            offer.GetComponent<GuiOffer>().ShowPopup("cashPack4");
            Assert.Equal("850,000", offer.Find("valueText").GetComponent<TextMesh>().text);
            Assert.Equal("$4.99", offer.Find("priceText").GetComponent<TextMesh>().text);

            offer.SendMessage("btn_buyOnClick");
            Assert.True(offer.gameObject.activeSelf);
            Assert.Equal(0f, Store.Current.FindCurrency("Cash").Stock);

            UnityPurchasing.PaymentsSucceed = true;
            offer.SendMessage("btn_buyOnClick");
            Assert.False(offer.gameObject.activeSelf);
            Assert.Equal(850000f, Store.Current.FindCurrency("Cash").Stock);
        }
    }
}
