/*
 * Tests the revive screen that a wreck opens in an endless run. A cash revive pays the price,
 * raises it for the next time and puts a new car back into play. A wreck that cannot be paid for,
 * or a declined revive, goes to the end screen.
 */
using UnityEngine;
using Xunit;

public class ReviveTests
{
    [Fact]
    public void ACashReviveTakesTheCostRaisesItAndPlaysOn()
    {
        using (new GameWorld())
        {
            MainMenu.Start();
            // 12,000 covers the first revive's 5,000 price and leaves 7,000, short of the raised
            // 10,000.
            ZombieStore.instance.Give("Cash", 12000);
            Run.Lay(1, new ZombiePositionDef[0], Run.Roadblocks(200f, 20));
            Run.Endless();
            Run.Wreck();
            Assert.True(MainMenu.Shown(GUIType.Revive));
            Transform revive = MainMenu.Screen(GUIType.Revive).transform;
            Assert.False(revive.Find("btn_revive_video").gameObject.activeSelf);   // no video from the stand-in
            Assert.True(revive.Find("btn_revive_cash").gameObject.activeSelf);
            Assert.Equal("Revive for 5,000", revive.Find("reviveCashText").GetComponent<TextMesh>().text);
            // The wreck's z, used to check the new car gets past it.
            float z = Run.Car.transform.position.z;

            // A new car, put where the wreck came to rest, drives on through the rows it cleared.
            MainMenu.Tap(GUIType.Revive, "btn_revive_cash");
            Engine.RunUntil(() => MainMenu.Shown(GUIType.HUD), 300);
            Engine.Step(30);
            // 12,000 − 5,000 = 7,000 left, and the next price rises to 10,000.
            Assert.Equal(7000f, Run.Cash);
            Assert.Equal(10000f, Run.Game._reviveCost);
            Assert.Equal(eGameState.Play, Run.Game.gameState);
            Assert.False(Run.Car.isCrashed);
            // The new car starts unharmed with health 3, centred at x 0 and moving at 35 along z,
            // checked to one decimal place.
            Assert.Equal(3f, Run.Car.health);
            Assert.Equal(0f, Run.Car.transform.position.x);
            Assert.Equal(35f, Run.Car.rigidbody.velocity.z, 1);
            Assert.True(Run.Car.transform.position.z > z + 30f);
            Assert.Equal(1f, Time.timeScale);

            // 7,000 no longer covers 10,000: the run ends at once and the price is reset.
            Run.Wreck();
            Assert.True(MainMenu.Shown(GUIType.EndGame));
            Assert.Equal(5000f, Run.Game._reviveCost);
        }
    }

    [Fact]
    public void DecliningEndsTheRun()
    {
        using (new GameWorld())
        {
            MainMenu.Start();
            ZombieStore.instance.Give("Cash", 6000);
            Run.Lay(1, new ZombiePositionDef[0], Run.Roadblocks(200f));
            Run.Endless();
            Run.Wreck();
            // Resume on the revive screen declines the revive.
            MainMenu.Tap(GUIType.Revive, "Resume");

            Assert.True(MainMenu.Shown(GUIType.EndGame));
            Assert.Equal(eGameState.End, Run.Game.gameState);
            // Declining still pays the run's money, a tenth of the total score on top of the 6,000
            // given.
            Assert.Equal(6000f + Run.Game.TotalScore * 0.1f, Run.Cash, 1);
        }
    }
}
