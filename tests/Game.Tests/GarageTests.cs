/*
 * Drives the car selection scene through its own buttons and checks the carousels, the confirm and
 * not-enough popups, the upgrade bars and what is kept on disk. Each test starts a fresh
 * GameWorld, opens the scene with Garage.Open, hands cash or products straight to
 * ZombieStore.instance, then taps buttons by name through Garage.Tap. Tap lets ten frames pass
 * after each press, so a slide or popup has finished before the next assertion. Results are read
 * back from the scene's TextMesh and SpriteRenderer components, from ZombieStore stock and
 * quantities, and from PlayerPrefs. One test restarts the world on the same data folder to check
 * that purchases survive.
 */
using System;
using System.Linq;
using Market;
using UnityEngine;
using Xunit;

public class GarageTests
{
    [Fact]
    public void NextAndPreviousBrowseTheCarouselsSkippingHolidayItemsNotBoughtAndStoreTheOwnedChoice()
    {
        using (var world = new GameWorld())
        {
            // A fresh data folder opens the car carousel on the F150.
            Garage garage = Garage.Open();
            Assert.Equal("F150", garage.CarName);

            garage.Tap("CarNext");
            Assert.Equal("Jeep", garage.CarName);
            // The Jeep is not owned, so its price shows in the car's price text (priceTexts[0])
            // and the Next button is hidden.
            Assert.Equal("20,000", garage.priceTexts[0].text);
            Assert.False(garage.nextButton.activeSelf);

            // Two steps back from the Jeep pass the F150 and land on the KFZ, and one more lands
            // on the Tank.
            garage.Tap("CarPrevious");
            garage.Tap("CarPrevious");
            Assert.Equal("KFZ", garage.CarName);
            garage.Tap("CarPrevious");
            Assert.Equal("Tank", garage.CarName);

            // Halloween is given before stepping on from the Tank; once owned, it is the next car
            // shown and Next appears again.
            ZombieStore.instance.Give("CarHalloween", 1);
            garage.Tap("CarNext");
            Assert.Equal("Halloween", garage.CarName);
            Assert.True(garage.nextButton.activeSelf);

            // Next stores the owned choice twice: in Configuration, and in the PlayerCar
            // preference as the enum's integer value.
            garage.Tap("Next");
            Assert.Equal(ePlayerCarType.CarHalloween, Configuration.Instance.getPlayerCarType());
            Assert.Equal((int)ePlayerCarType.CarHalloween, PlayerPrefs.GetInt("PlayerCar"));

            // One step on from the starting weapon shows the Cal .50, and two steps back from
            // there show the Plasma, priced in the weapon's price text (priceTexts[1]).
            garage.Tap("WeaponNext");
            Assert.Equal("Cal .50", garage.WeaponName);
            garage.Tap("WeaponPrevious");
            garage.Tap("WeaponPrevious");
            Assert.Equal("Plasma", garage.WeaponName);
            Assert.Equal("90,000", garage.priceTexts[1].text);

            // Back is pressed with the unowned Plasma in view, yet the car in the scene still
            // carries the machinegun and the stored weapon index stays 0.
            garage.Tap("Back");
            Assert.Equal(eWeaponType.Machinegun, UnityEngine.Object.FindObjectOfType<CarController>().weapon.weaponType);
            Assert.Equal(0, Configuration.Instance.GetWeaponIndex());
        }
    }

    [Fact]
    public void WithEnoughCashTheConfirmBuysACarAndAWeaponThatStayBoughtAfterARestart()
    {
        using (var world = new GameWorld())
        {
            Garage garage = Garage.Open();
            // With 40,000 cash, the Jeep's 20,000 leaves 20,000. Accepting closes the confirm and
            // shows Next, because the Jeep is now owned.
            ZombieStore.instance.Give("Cash", 40000);
            garage.Tap("CarNext");
            garage.Tap("CarBuy");
            Assert.True(garage.confirm.activeSelf);
            Assert.StartsWith("Buy for 20,000 ", garage.confirmText.text);
            garage.Tap("AcceptProductTransaction");
            Assert.False(garage.confirm.activeSelf);
            Assert.True(garage.nextButton.activeSelf);

            // The weapon bought here is the Cal .50. The 5,000 left means it cost 15,000 of the
            // remaining 20,000. OwnedCars counts the F150 and the Jeep.
            garage.Tap("Next");
            garage.Tap("WeaponNext");
            garage.Tap("WeaponBuy");
            garage.Tap("AcceptProductTransaction");
            Assert.Equal(5000, ZombieStore.instance.FindCurrency("Cash").Stock);
            Assert.Equal(2, PlayerPrefs.GetInt("OwnedCars"));

            // Restart clears static state and the engine but keeps DataPath. The ZombieStore built
            // afterwards can therefore get the purchases and cash only from what was saved there.
            world.Restart();
            Engine.Build(() => Scenes.Add<ZombieStore>(Scenes.Object("ZombieStore")));
            Assert.True(ZombieStore.instance.FindProduct("CarJeep").IsBought());
            Assert.True(ZombieStore.instance.FindProduct("Cal50").IsBought());
            Assert.Equal(5000, ZombieStore.instance.FindCurrency("Cash").Stock);
        }
    }

    [Fact]
    public void WithoutEnoughCashTheNotEnoughPopupOpensWithItsStoreButtonAndNothingIsBought()
    {
        using (var world = new GameWorld())
        {
            Garage garage = Garage.Open();
            // 19,999 is one short of the Jeep's 20,000, so accepting opens the not-enough popup
            // instead of buying.
            ZombieStore.instance.Give("Cash", 19999);
            garage.Tap("CarNext");
            garage.Tap("CarBuy");
            garage.Tap("AcceptProductTransaction");

            Assert.True(garage.notEnough.activeSelf);
            Assert.Equal("Not enough cash!", garage.notEnough.GetComponentInChildren<TextMesh>().text);
            Assert.True(garage.notEnough.transform.Find("Go_Store").gameObject.activeSelf);
            // Only the store route is offered; the video reward button stays hidden.
            Assert.False(garage.notEnough.transform.Find("AcceptVideoReward").gameObject.activeSelf);
            Assert.Equal(19999, ZombieStore.instance.FindCurrency("Cash").Stock);
            Assert.False(ZombieStore.instance.FindProduct("CarJeep").IsBought());
            // AcceptYourMediocrity dismisses the popup without buying anything.
            garage.Tap("AcceptYourMediocrity");
            Assert.False(garage.notEnough.activeSelf);

            // The store opens over the garage, on its cash packs, and its back returns.
            garage.Tap("CarBuy");
            garage.Tap("AcceptProductTransaction");
            // Go_Store shows the InAppStore screen on its Items/Store panel. The store's own back
            // button closes it, and the not-enough popup with it.
            garage.Tap("Go_Store");
            Assert.True(MainMenu.Shown(GUIType.InAppStore));
            Assert.True(MainMenu.Screen(GUIType.InAppStore).transform.Find("Items/Store").gameObject.activeSelf);
            MainMenu.Tap(GUIType.InAppStore, "btn_back");
            Assert.False(MainMenu.Shown(GUIType.InAppStore));
            Assert.False(garage.notEnough.activeSelf);

            // Opened again, the back key closes it and stays in the garage; a second press leaves.
            foreach (string button in new[] { "CarBuy", "AcceptProductTransaction", "Go_Store" }) garage.Tap(button);
            Assert.True(MainMenu.Shown(GUIType.InAppStore));
            // The back key needs frames to act, hence the 100 steps. The first press closes only
            // the store and the scene is still CarSelection; the second press loads the main menu.
            MainMenu.Back();
            Engine.Step(100);
            Assert.False(MainMenu.Shown(GUIType.InAppStore));
            Assert.Equal(Scenes.CarSelection, Application.loadedLevelName);
            MainMenu.Back();
            Assert.True(Engine.RunUntil(() => Application.loadedLevelName == Scenes.MainMenu, 100));
        }
    }

    [Fact]
    public void EachUpgradeRisesOneLevelForItsPriceTheBarsShowItAndACarInARunReadsIt()
    {
        using (var world = new GameWorld())
        {
            Garage garage = Garage.Open();
            // 31,000 is what one level of each of the seven upgrades costs in total, so the cash
            // reaches exactly 0 after the last one. Weight's first level alone is 5,000, as the
            // next test shows.
            ZombieStore.instance.Give("Cash", 31000);
            foreach (string upgrade in new[] { "Weight", "Handling", "Armor" })
            {
                garage.Tap(upgrade + "Upgrade");
                garage.Tap("AcceptProductTransaction");
                // Each bar has five level icons; after one purchase the first is white and the
                // other four stay grey.
                Assert.Equal(new[] { Color.white, Color.grey, Color.grey, Color.grey, Color.grey }, garage.Bar(upgrade));
            }
            // Next moves from the car panel to the weapon panel, where the four weapon upgrades
            // are.
            garage.Tap("Next");
            foreach (string upgrade in new[] { "RateOfFire", "ClipSize", "Damage", "ReloadTime" })
            {
                garage.Tap(upgrade + "Upgrade");
                garage.Tap("AcceptProductTransaction");
                Assert.Equal(Color.white, garage.Bar(upgrade)[0]);
            }
            Assert.Equal(0, ZombieStore.instance.FindCurrency("Cash").Stock);
            Assert.Equal(1, ZombieStore.instance.FindProduct("MachinegunDamage").Quantity);

            CarController car = null;
            // A new F150 is built outside the garage and given two frames to read the stored
            // upgrade levels. The values asserted are what level 1 of handling, armor, weight,
            // clip size and reload time give it.
            Engine.Build(() => car = UnityEngine.Object.Instantiate(PrefabsList.instance.getPlayerCar(ePlayerCarType.CarF150)).GetComponent<CarController>());
            Engine.Step(2);
            Assert.Equal(1, car.handlingLevel);
            Assert.Equal(4, car.maxHealth);
            Assert.Equal(1650f, car.rigidbody.mass, 3);
            Assert.Equal(35, car.weapon.MaxAmmo);
            Assert.Equal(1.25f, car.weapon.ReloadTime);
        }
    }

    [Fact]
    public void AnUpgradeCostsMoreEachLevelAndStopsAtItsMaximum()
    {
        using (var world = new GameWorld())
        {
            Garage garage = Garage.Open();
            // Weight costs 5,000 times the level being bought: 5,000 + 10,000 + 15,000 + 20,000 +
            // 25,000 = 75,000, so five levels spend exactly the cash given.
            ZombieStore.instance.Give("Cash", 75000);
            for (int level = 1; level <= 5; level++)
            {
                garage.Tap("WeightUpgrade");
                Assert.StartsWith("Buy for " + (5000 * level).ToString("n0"), garage.confirmText.text);
                garage.Tap("AcceptProductTransaction");
            }
            Assert.Equal(0, ZombieStore.instance.FindCurrency("Cash").Stock);
            Assert.All(garage.Bar("Weight"), c => Assert.Equal(Color.white, c));

            // At the maximum, a further tap opens no confirm even with 100,000 cash, and the
            // Weight quantity stays at 5.
            ZombieStore.instance.Give("Cash", 100000);
            garage.Tap("WeightUpgrade");
            Assert.False(garage.confirm.activeSelf);
            Assert.Equal(5, ZombieStore.instance.FindProduct("CarF150Weight").Quantity);
        }
    }

    [Fact]
    public void NextOnTheWeaponsGoesBackToTheMenuSceneOnModeSelection()
    {
        using (new GameWorld())
        {
            // TutorialShown is set before the garage opens, so this run takes the path where the
            // flag is already stored.
            PlayerPrefs.SetInt("TutorialShown", 1);
            Garage garage = Garage.Open();
            // The first Next leaves the cars for the weapons, and the second leaves the garage for
            // the main menu scene. There, after 30 more frames, ModeSelection is shown, and its
            // Menu button returns to CarSelection.
            garage.Tap("Next");
            garage.Tap("Next");
            Assert.True(Engine.RunUntil(() => Application.loadedLevelName == Scenes.MainMenu, 100));
            Engine.Step(30);
            Assert.True(MainMenu.Shown(GUIType.ModeSelection));

            MainMenu.Tap(GUIType.ModeSelection, "Menu");
            Assert.True(Engine.RunUntil(() => Application.loadedLevelName == Scenes.CarSelection, 100));
        }
    }

    [Fact]
    public void TheWeaponBarLaysAndSlidesItsSpritesAtItsOwnSpacing()
    {
        using (new GameWorld())
        {
            Garage garage = Garage.Open();
            // With imageSeparationW set to 3, the seven weapon sprites stand at multiples of 3
            // from -9 to 9, centred on 0. Sliding one weapon on puts them back on the same slots.
            Scenes.Set(garage.screen, "imageSeparationW", 3f);
            var slots = new[] { -9f, -6f, -3f, 0f, 3f, 6f, 9f };
            garage.Tap("Next");
            Assert.Equal(slots, garage.WeaponBar());
            garage.Tap("WeaponNext");
            Assert.Equal(slots, garage.WeaponBar());
        }
    }

    /// <summary>SceneCarSelection: CarSelectionController with its panels, carousels, popups and preview car.</summary>
    class Garage
    {
        /// <summary>
        /// These fields point at objects of the loaded CarSelection scene. priceTexts holds the
        /// car's price at index 0 and the weapon's at index 1.
        /// </summary>
        public CarSelectionController screen;
        public GameObject confirm, notEnough, nextButton;
        public TextMesh confirmText, carName, weaponName;
        public TextMesh[] priceTexts;

        public string CarName { get { return carName.text; } }
        public string WeaponName { get { return weaponName.text; } }

        /// <summary>The garage, entered from the main menu's cars button.</summary>
        public static Garage Open()
        {
            MainMenu.Start();
            MainMenu.Tap(GUIType.MainMenu, "btn_cars");
            // Loading the scene takes frames, so the engine runs until the level name changes,
            // then takes one more step before the controller and its children are looked up.
            Engine.RunUntil(() => Application.loadedLevelName == Scenes.CarSelection);
            Engine.Step();
            Transform root = GameObject.Find("CarSelectionController").transform;
            // Looks up a named object under the controller's root, giving short lookups for the
            // popups, buttons and texts below.
            Func<string, GameObject> o = name => Scenes.Descendant(root.gameObject, name);
            return new Garage
            {
                screen = root.GetComponent<CarSelectionController>(), confirm = o("Confirm"), notEnough = o("NotEnough"), nextButton = o("Next"),
                confirmText = o("Confirm").transform.Find("ConfirmText").GetComponent<TextMesh>(),
                carName = o("CarName").GetComponent<TextMesh>(), weaponName = o("WeaponName").GetComponent<TextMesh>(),
                priceTexts = new[] { o("CarPrice").GetComponent<TextMesh>(), o("WeaponPrice").GetComponent<TextMesh>() },
            };
        }

        /// <summary>A finger on the button shown; then the slide finishes.</summary>
        public void Tap(string button)
        {
            // Held for zero frames, the press acts as a tap; the ten steps after it let the
            // carousel slide or popup finish before the caller asserts.
            MainMenu.Hold(MainMenu.Button(screen.gameObject, button), 0);
            Engine.Step(10);
        }

        /// <summary>Where the weapon bar's sprites stand, left to right.</summary>
        public float[] WeaponBar()
        {
            // Sorting by local x makes the result independent of the children's order in the
            // hierarchy.
            return Scenes.Descendant(screen.gameObject, "WeaponCarousel").GetComponentsInChildren<SpriteRenderer>()
                .Select(r => r.transform.localPosition.x).OrderBy(x => x).ToArray();
        }

        /// <summary>The level icons of an upgrade panel.</summary>
        public Color[] Bar(string suffix)
        {
            // Inactive objects are included, so a hidden panel and its icons are still found. Only
            // sprites whose names start with Level are counted, in hierarchy order.
            return screen.GetComponentsInChildren<GuiUpgradeController>(true).First(u => u.name == suffix)
                .GetComponentsInChildren<SpriteRenderer>(true).Where(r => r.name.StartsWith("Level")).Select(r => r.color).ToArray();
        }
    }
}
