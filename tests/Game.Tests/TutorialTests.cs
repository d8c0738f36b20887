/*
 * Checks the tutorial in two forms: the paged screen reached from the options menu, and the
 * tutorial run, whose steering and shooting steps appear as the car passes set distances. Pages
 * returns Page0 to Page2 so a test can compare which of them is active. The run tests follow the
 * turn mode: it becomes touch buttons at the steering step, and it reads tilt again after the
 * player leaves for the menu.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class TutorialTests
{
    static GameObject[] Pages()
    {
        // Looked up on each call, so the result shows the screen's current state.
        Transform screen = MainMenu.Screen(GUIType.Tutorial).transform;
        return Enumerable.Range(0, 3).Select(i => screen.Find("Page" + i).gameObject).ToArray();
    }

    [Fact]
    public void TheTutorialScreenTurnsAPageAtEachTapAndGoesBackAfterTheLast()
    {
        using (new GameWorld())
        {
            MainMenu.Start();
            MainMenu.Tap(GUIType.MainMenu, "btn_options");
            MainMenu.Tap(GUIType.Options, "Tutorial");
            Assert.True(MainMenu.Shown(GUIType.Tutorial));
            Assert.Equal(new[] { true, false, false }, Pages().Select(p => p.activeSelf));

            // Each tap on the screen's Tutorial button shows only the next page; the tap after the
            // third page returns to Options.
            MainMenu.Tap(GUIType.Tutorial, "Tutorial");
            Assert.Equal(new[] { false, true, false }, Pages().Select(p => p.activeSelf));
            Assert.True(Pages()[1].GetComponent<Animation>()["PagePulse"].time > 0f);   // the shown page pulses
            MainMenu.Tap(GUIType.Tutorial, "Tutorial");
            Assert.Equal(new[] { false, false, true }, Pages().Select(p => p.activeSelf));
            MainMenu.Tap(GUIType.Tutorial, "Tutorial");
            Assert.True(MainMenu.Shown(GUIType.Options));
            Assert.False(MainMenu.Shown(GUIType.Tutorial));

            // Opened again it starts from the first page; Escape also goes back.
            MainMenu.Tap(GUIType.Options, "Tutorial");
            Assert.Equal(new[] { true, false, false }, Pages().Select(p => p.activeSelf));
            // Options is expected to be shown only after 29 frames have been stepped following
            // Back.
            MainMenu.Back();
            Engine.Step(29);
            Assert.True(MainMenu.Shown(GUIType.Options));
        }
    }

    [Fact]
    public void TheTutorialRunShowsHowToSteerThenHowToShootAndIsMarkedShown()
    {
        using (new GameWorld())
        {
            // Tilt is stored as the player's mode before Start; the run switches it, and leaving
            // must restore it.
            PlayerPrefs.SetInt("TurnMode", (int)eInputMode.turnAccelerometer);
            MainMenu.Start();
            Assert.False(Configuration.Instance.GetTutorialShown());
            MainMenu.Tap(GUIType.MainMenu, "btn_tutorial2");
            Assert.Equal(eGameState.Play, Run.Game.gameState);
            Assert.True(MainMenu.Shown(GUIType.HUD));
            // Starting the run already records the tutorial as shown.
            Assert.Equal(1, PlayerPrefs.GetInt("TutorialShown"));

            // The steps come as the car reaches them (the level starts at 60): steering at 100 m,
            // with the touch buttons, then shooting at 300 m.
            Run.To(155f);
            // 155 and 165 bracket the steering step at 60 + 100 = 160.
            Assert.Null(GameObject.Find("TutorialSteer(Clone)"));
            Run.To(165f);
            Assert.NotNull(GameObject.Find("TutorialSteer(Clone)"));
            Assert.Equal(eInputMode.turnTouchButton, Configuration.Instance.GetTurnMode());
            Assert.True(MainMenu.Screen(GUIType.HUD).transform.Find("MoveInput1").gameObject.activeSelf);
            Assert.Null(GameObject.Find("TutorialShoot(Clone)"));

            // The car cannot be wrecked here: it goes through the obstacle in the middle of the
            // road at 130 m unharmed.
            Run.To(260f);
            // The obstacle laid at 130 m is found at 60 + 130 = 190, and the car's health reads -1
            // with no crash.
            Assert.Equal(16, Object.FindObjectsOfType<ObstacleController>().Single(o => o.transform.position.z == 190f).gameObject.layer);
            Assert.Equal(-1f, Run.Car.health);
            Assert.False(Run.Car.isCrashed);

            // 60 + 300 = 360, so 365 is past the shooting step; the steering sprite must still
            // exist exactly once.
            Run.To(365f);
            Assert.NotNull(GameObject.Find("TutorialShoot(Clone)"));
            Assert.Single(Object.FindObjectsOfType<SpriteRenderer>(), s => s.name == "TutorialSteer(Clone)");

            // Leaving for the menu gives the player back the tilt steering.
            MainMenu.Tap(GUIType.HUD, "btn_pause");
            MainMenu.Tap(GUIType.Options, "Menu");
            Assert.Equal(eGameState.MainMenu, Run.Game.gameState);
            Assert.Equal(eInputMode.turnAccelerometer, Configuration.Instance.GetTurnMode());
        }
    }

    [Fact]
    public void LeavingTheTutorialRunBeforeItsSteeringStepKeepsThePlayersTiltChoice()
    {
        using (new GameWorld())
        {
            MainMenu.Start();
            MainMenu.Tap(GUIType.MainMenu, "btn_options");
            // Movement1_On is the option that the final assertion expects to read back as
            // turnAccelerometer.
            MainMenu.Tap(GUIType.Options, "Movement1_On");
            MainMenu.Tap(GUIType.Options, "Resume");

            // The first play, through the garage, is the tutorial run; left before 160 m.
            MainMenu.Tap(GUIType.MainMenu, "btn_play");
            // Two taps on Next in the car selection scene lead back to the main menu scene, and
            // the wait also requires the run to be playing.
            Engine.RunUntil(() => Application.loadedLevelName == Scenes.CarSelection);
            Engine.Step();
            for (int i = 0; i < 2; i++) MainMenu.Tap(MainMenu.Button(GameObject.Find("CarSelectionController"), "Next"));
            Engine.RunUntil(() => Application.loadedLevelName == Scenes.MainMenu && Run.Game.gameState == eGameState.Play, 300);
            Assert.Equal(1, PlayerPrefs.GetInt("TutorialShown"));
            // 120 lies before the steering step at 160, so the turn mode was never switched and
            // must still read tilt.
            Run.To(120f);
            MainMenu.Tap(GUIType.HUD, "btn_pause");
            MainMenu.Tap(GUIType.Options, "Menu");
            Assert.Equal(eGameState.MainMenu, Run.Game.gameState);
            Assert.Equal(eInputMode.turnAccelerometer, Configuration.Instance.GetTurnMode());
        }
    }
}
