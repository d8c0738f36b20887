/*
 * Checks labels that show store balances. The main menu's Cash label formats the store's cash with
 * separators that depend on Configuration.currentLanguage. An UpdateLabelMoney built in the test
 * shows the GiftBox count and hides its object once the count reaches zero.
 */
using UnityEngine;
using Xunit;

public class MoneyLabelTests
{
    static string Cash { get { return MainMenu.Screen(GUIType.MainMenu).transform.Find("Cash").GetComponent<TextMesh>().text; } }

    [Fact]
    public void TheCashLabelFollowsTheStoreAndTheLanguage()
    {
        using (new GameWorld())
        {
            MainMenu.Start();
            Assert.Equal("0", Cash);

            ZombieStore.instance.Give("Cash", 1234567);
            // 1234567 shows as 1,234,567. Giving pulse and GiftBox leaves the label as it was, so
            // only the Cash currency moves it.
            Assert.Equal("1,234,567", Cash);
            ZombieStore.instance.Give("pulse", 5);
            ZombieStore.instance.Give("GiftBox", 1);
            Assert.Equal("1,234,567", Cash);

            // Russian numbers are written as in Spanish.
            Configuration.Instance.currentLanguage = 3;
            ZombieStore.instance.Take(ZombieStore.instance.FindCurrency("Cash"), 1);
            // Taking 1 cash gives 1234566, written with dots under language 3.
            Assert.Equal("1.234.566", Cash);

            Configuration.Instance.currentLanguage = 0;
            // Turning the screen off and on makes the label redraw under language 0, back with
            // commas.
            MainMenu.Screen(GUIType.MainMenu).SetGuiActive(false);
            MainMenu.Screen(GUIType.MainMenu).SetGuiActive(true);
            Assert.Equal("1,234,566", Cash);
        }
    }

    [Fact]
    public void AGiftBoxCounterShowsOnlyWhileThereAreBoxes()
    {
        using (new GameWorld())
        {
            MainMenu.Start();
            ZombieStore.instance.Give("GiftBox", 2);
            GameObject counter = null;
            Engine.Build(() =>
            {
                counter = Scenes.Object("GiftBoxes");
                Scenes.Add<UpdateLabelMoney>(counter, "labelMoney", Scenes.Text("Count", counter, ""), "currencyID", "GiftBox", "updateCash", true, "deactivateOnZero", true);
            });
            Assert.Equal("2", counter.transform.Find("Count").GetComponent<TextMesh>().text);

            // ExchangeBoxes empties GiftBox, and with deactivateOnZero the counter hides itself.
            ZombieStore.instance.ExchangeBoxes();
            Assert.False(counter.activeSelf);
            // With the balance at 0, the counter turns itself off again even when reactivated.
            counter.SetActive(true);
            Assert.False(counter.activeSelf);
        }
    }
}
