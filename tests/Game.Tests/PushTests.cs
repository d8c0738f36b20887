/*
 * Tests the pushes the main menu shows at start and the timing rules behind them, by writing
 * PlayerPrefs keys, restarting the world and reading the overlay or the scheduled notifications.
 * Backdating LastPush by 13 hours makes the next start due for a push, since pushes are at least
 * twelve hours apart. pushIndex sets the place in the rotation of pushes. Pushes() builds only
 * PushesManager and NotificationSchedduler, so the timing rules can be checked without the menu.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

public class PushTests
{
    /// <summary>
    /// A past time in DateTime.ToBinary form as a string, the form the LastPush and
    /// StarterPackFirstDayTime keys hold. For example, Ago(13) is thirteen hours before now, past
    /// the twelve-hour wait.
    /// </summary>
    static string Ago(double hours) { return DateTime.Now.AddHours(-hours).ToBinary().ToString(); }

    /// <summary>The overlay the main menu shows: the starter pack's panel, or the offer's pack text.</summary>
    static string OverlayShown()
    {
        Transform overlays = GameObject.Find("GuiManager").transform.Find("Overlays");
        Transform starter = overlays.Find("StarterPack"), offer = overlays.Find("Offer");
        // Returns the name of the starter pack's active Pack child, or the offer's value text such
        // as "850,000". First throws if the starter panel is up with no active Pack child.
        if (starter.gameObject.activeSelf) return starter.Cast<Transform>().First(t => t.gameObject.activeSelf && t.name.StartsWith("Pack")).name;
        if (offer.gameObject.activeSelf) return offer.Find("valueText").GetComponent<TextMesh>().text;
        return "none";
    }

    [Fact]
    public void EachMenuStartShowsTheNextPushInTurnOncePerTwelveHoursAndItsButtonsWork()
    {
        using (var world = new GameWorld())
        {
            // The local price lets the offer show "$4.99". The win count is set before the first
            // start, and the rotation asserted below follows from it.
            UnityPurchasing.SetLocalizedPrice("cashPack4", "$4.99");
            PlayerPrefs.SetInt("SPWinCount", 6);
            var shown = new string[5];
            for (int i = 0; i < shown.Length; i++)
            {
                // The first start uses fresh state. Each later start first backdates LastPush and
                // restarts, so every start is due for a push.
                if (i > 0)
                {
                    PlayerPrefs.SetString("LastPush", Ago(13));
                    world.Restart();
                }
                MainMenu.Start();
                shown[i] = OverlayShown();
            }
            // Starter pack 1, bundle, starter pack 2, IAP offer, then the second cash pack of the list.
            Assert.Equal(new[] { "Pack0", "Pack2", "Pack1", "Pack3", "850,000" }, shown);
            Assert.Equal("offer6", PushesManager.Instance.currentIAPOffer);

            // The offer is bought right there, and closes only once paid.
            GameObject offer = GameObject.Find("GuiManager/Overlays/Offer");
            Assert.Equal("$4.99", offer.transform.Find("priceText").GetComponent<TextMesh>().text);
            // With payments failing, the buy tap leaves the offer open and pays nothing. Once
            // payments succeed, the same tap adds the 850,000 cash and closes the overlay.
            MainMenu.Tap(MainMenu.Button(offer, "btn_buy"));
            Assert.True(offer.activeSelf);
            Assert.Equal(0f, ZombieStore.instance.FindCurrency("Cash").Stock);
            UnityPurchasing.PaymentsSucceed = true;
            MainMenu.Tap(MainMenu.Button(offer, "btn_buy"));
            Assert.False(offer.activeSelf);
            Assert.Equal(850000f, ZombieStore.instance.FindCurrency("Cash").Stock);

            // Within twelve hours the menu shows no push again.
            MainMenu.Tap(GUIType.MainMenu, "btn_options");
            MainMenu.Tap(GUIType.Options, "Resume");
            Assert.Equal("none", OverlayShown());

            // A push's starter pack closes without opening the store.
            PlayerPrefs.SetInt("pushIndex", 0);
            PlayerPrefs.SetString("LastPush", Ago(13));
            world.Restart();
            MainMenu.Start();
            GameObject starter = GameObject.Find("GuiManager/Overlays/StarterPack");
            MainMenu.Tap(MainMenu.Button(starter, "btn_close"));
            Assert.False(starter.activeSelf);
            Assert.True(MainMenu.Shown(GUIType.MainMenu));
        }
    }

    static PushesManager Pushes()
    {
        Engine.Build(() =>
        {
            Scenes.Add<NotificationSchedduler>(Scenes.Object("NotificationSchedduler"));
            Scenes.Add<PushesManager>(Scenes.Object("PushesManager"));
        });
        // One step lets both new components run their start-up before PushesManager.Instance is
        // read.
        Engine.Step();
        return PushesManager.Instance;
    }

    static NotificationsAdapter.Notification Scheduled(string id)
    {
        NotificationsAdapter.Notification n;
        // Null when nothing is scheduled under the id, so a cancelled reminder can be asserted
        // with Assert.Null.
        return NotificationsAdapter.GetInstance().Scheduled.TryGetValue(id, out n) ? n : null;
    }

    [Fact]
    public void PushesWaitForEnoughPlayAndTheStarterPackAndItsReminderEndAfterAWeek()
    {
        using (var world = new GameWorld())
        {
            // At 479 endless seconds there is no push yet, and 480 is the first value that gets
            // one. Either way the inactivity reminder is scheduled 3 days out, 3 × 24 × 3600 ×
            // 1000 = 259,200,000 ms.
            PlayerPrefs.SetFloat("endlessSeconds", 479f);
            Assert.Equal(ePushType.None, Pushes().GetNextPush());
            Assert.Equal("The zombies are back! Get in your car and run them over.", Scheduled("Inactivity").Text);
            Assert.Equal(3 * 24 * 3600 * 1000L, Scheduled("Inactivity").DelayMs);

            PlayerPrefs.SetFloat("endlessSeconds", 480f);
            world.Restart();
            // The first starter pack schedules its reminder 5 days out (432,000,000 ms). A second
            // GetNextPush in the same session returns None.
            Assert.Equal(ePushType.StarterPack1, Pushes().GetNextPush());
            Assert.Equal("Your starter pack offer ends soon. Don't miss it!", Scheduled("StarterPack").Text);
            Assert.Equal(5 * 24 * 3600 * 1000L, Scheduled("StarterPack").DelayMs);
            Assert.Equal(ePushType.None, PushesManager.Instance.GetNextPush());

            // A week on, with the reminder still set from the first session, the starter packs are over.
            PlayerPrefs.SetString("StarterPackFirstDayTime", DateTime.Now.AddDays(-8).ToBinary().ToString());
            PlayerPrefs.SetString("LastPush", Ago(13));
            PlayerPrefs.SetInt("pushIndex", 0);
            world.Restart();
            PushesManager pushes = Pushes();
            NotificationSchedduler.instance.SetStarterPackNofification(7);
            Assert.Equal(ePushType.Bundle1, pushes.GetNextPush());
            Assert.Equal(1, PlayerPrefs.GetInt("SPExpired"));
            Assert.Null(Scheduled("StarterPack"));
        }
    }
}
