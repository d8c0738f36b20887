/*
 * Drives the endless run's booster screen with taps and checks the cash, button and game-state
 * changes that follow. Open reaches the screen through the mode screen's Endless button. Tap holds
 * a button for no frames, then steps one frame. WrongPlays reads the refusal clips and Tappable
 * reads the button colliders. One test buys or is refused boosters and lets the countdown start
 * the run; the other goes back and returns to buy again.
 */
using Market;
using UnityEngine;
using Xunit;

public class BoosterTests
{
    /// <summary>Whether the refusal clip has been playing since the tap.</summary>
    static bool WrongPlays(string clip) { return MainMenu.Screen(GUIType.PowerUpSelection).transform.Find("Wrong").GetComponent<Animation>()[clip].time > 0f; }

    static float Cash { get { return Store.Current.FindCurrency("Cash").Stock; } }

    /// <summary>A finger put on the button and lifted, then a frame.</summary>
    static void Tap(string button)
    {
        MainMenu.Hold(MainMenu.Button(MainMenu.Screen(GUIType.PowerUpSelection).gameObject, button), 0);
        Engine.Step();
    }

    /// <summary>The endless run's boosters, as the mode screen's Endless opens them.</summary>
    static void Open()
    {
        GuiManager.instance.ChangeGUI(GUIType.ModeSelection);
        Engine.Step();
        MainMenu.Tap(GUIType.ModeSelection, "Endless");
    }

    [Fact]
    public void BoostersAreBoughtWithCashOrRefusedAndTheCountdownStartsTheEndlessRun()
    {
        using (new GameWorld())
        {
            MainMenu.Start();
            Open();

            // No cash has been given yet, so the health booster is refused and its refusal clip
            // starts.
            Tap("DoubleHealt");
            Assert.True(WrongPlays("WrongHealth"));

            ZombieStore.instance.Give("Cash", 3000);
            Tap("DoubleHealt");
            // 3000 were given and 1000 are left, so the double health booster cost 2000.
            Assert.Equal(1000f, Cash);
            Assert.True(MainMenu.Screen(GUIType.PowerUpSelection).transform.Find("healthDisabledhButton").gameObject.activeSelf);
            // A bought booster's button loses its collider, so a second tap can't buy it again.
            Assert.False(MainMenu.Screen(GUIType.PowerUpSelection).transform.Find("DoubleHealt").GetComponent<BoxCollider>().enabled);

            Tap("DoubleAmmo");
            Assert.True(WrongPlays("WrongAmmo"));
            // With 1000 left, the ammo booster is refused and the cash is untouched. Only the ammo
            // clip now reads a running time.
            Assert.False(WrongPlays("WrongHealth"));
            Assert.Equal(1000f, Cash);

            // The countdown, 5 to 1 at a second each, starts the run.
            Engine.Step(90);
            // After 90 frames the countdown is still running. Sixty more frames put the game in
            // play on level 0, with the health booster on and the refused ammo booster off.
            Assert.Equal(eGameState.MainMenu, Game.instance.gameState);
            Engine.Step(60);
            Assert.Equal(eGameState.Play, Game.instance.gameState);
            Assert.Equal(0, Game.instance.currentLevel);
            Assert.True(MainMenu.Shown(GUIType.HUD));
            Assert.True(Game.instance.playerCar.GetDoubleHealth());
            Assert.False(Game.instance.playerCar.GetDoubleAmmo());
        }
    }

    /// <summary>
    /// Bought boosters switch this collider off, and a new visit to the screen switches it back on.
    /// </summary>
    static bool Tappable(string button) { return MainMenu.Screen(GUIType.PowerUpSelection).transform.Find(button).GetComponent<BoxCollider>().enabled; }

    [Fact]
    public void BackGoesToTheModesAndTheNextVisitSellsTheBoostersAgain()
    {
        using (new GameWorld())
        {
            MainMenu.Start();
            ZombieStore.instance.Give("Cash", 5000);
            Open();
            Tap("DoubleHealt");
            Tap("DoubleAmmo");
            Assert.False(Tappable("DoubleHealt") || Tappable("DoubleAmmo"));

            MainMenu.Tap(GUIType.PowerUpSelection, "Back");
            Assert.True(MainMenu.Shown(GUIType.ModeSelection));
            Assert.Equal(eGameState.MainMenu, Game.instance.gameState);

            MainMenu.Tap(GUIType.ModeSelection, "Endless");
            Assert.True(Tappable("DoubleHealt") && Tappable("DoubleAmmo"));
            Assert.False(MainMenu.Screen(GUIType.PowerUpSelection).transform.Find("healthDisabledhButton").gameObject.activeSelf);

            // Play starts the run before the countdown ends.
            Tap("Play");
            Assert.Equal(eGameState.Play, Game.instance.gameState);
        }
    }
}
