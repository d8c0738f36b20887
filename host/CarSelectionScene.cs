// SceneCarSelection as its scene file would hold it: the garage (CarSelectionController with its car
// and weapon panels, carousels, upgrade panels, confirm and not-enough popups) under its camera,
// and GuiManager with the in-app store the garage opens. Art is a blank placeholder.
using System;
using System.Linq;
using UnityEngine;

public static partial class Scenes
{
    public const string CarSelection = "SceneCarSelection";

    /// <summary>
    /// Builds the garage scene. Gui must run before the GameObject.Find on the GUI camera, and
    /// TouchReader must give root its GuiController before any Buttons call, because Place lays
    /// each button on the grid of its nearest ancestor holding a GuiController.
    /// </summary>
    public static void BuildCarSelection()
    {
        Add<AudioController>(Object("AudioController"), "_musicClips", Blanks<AudioClip>(3), "_audioClips", Blanks<AudioClip>(3));
        Add<PushesManager>(Object("PushesManager"));
        // Made before GuiManager and its store, so the garage reads the back key in a frame before
        // the store's screen closes on it, and the key is the garage's only when no screen is open.
        GameObject root = Object("CarSelectionController");
        // Only the InAppStore entry gets a full screen through Screen; every other GUIType gets a
        // blank GuiBehaviour under the manager, so GuiManager's screen array still holds one entry
        // for each GUIType.
        Gui((type, manager, gui) => type == GUIType.InAppStore ? Screen(type, manager, gui) : Add<GuiBehaviour>(Object(type.ToString(), manager)));

        GameObject camera = Object("Main Camera");
        camera.AddComponent<Camera>();
        // The garage's buttons lie behind the GuiManager's screens, so the store covers them.
        root.transform.position = new Vector3(0f, 0f, 2f);
        // Gui created the object named "GUI Camera" just above; run this earlier and Find returns
        // null, so GetComponent throws.
        TouchReader(root, GameObject.Find("GUI Camera").GetComponent<Camera>());
        Func<string, GameObject> o = name => Object(name, root);
        GameObject mainUI = o("MainUI"), carUI = o("SelectCar"), weaponUI = o("SelectWeapon"), confirm = o("Confirm"), notEnough = o("NotEnough");
        GameObject rewarded = o("Rewarded"), rewardFailed = o("RewardFailed"), carPivot = Object("CarUpgradePivot", carUI), weaponPivot = Object("WeaponUpgradePivot", weaponUI);
        GameObject carsBar = Object("CarsBar", carUI), changeCar = Object("ChangeCar", carUI), weaponsBar = Object("WeaponsBar", weaponUI), changeWeapon = Object("ChangeWeapon", weaponUI);
        // Each button takes the next grid place of root, nine to a row. "Next" gets place 0, at
        // root.position + (-7.2, 4.5, 0). "MainPlay" gets place 5, at x = -7.2 + 1.8 × 5 = 1.8.
        // The car panel's "CarBuy" gets place 6.
        Buttons(mainUI, "Next", "Back", "MainBack", "MainCarSelect", "MainWeaponSelect", "MainPlay");
        Buttons(carUI, "CarBuy", "CarBack", "CarPreviousColor", "CarNextColor");
        Buttons(changeCar, "CarPrevious", "CarNext");
        Buttons(carsBar, "CarBar");
        Buttons(weaponUI, "WeaponBuy", "WeaponBack");
        Buttons(changeWeapon, "WeaponPrevious", "WeaponNext");
        Buttons(weaponsBar, "WeaponBar");
        // Each enum value gets one panel named after it, and that panel takes one grid place of
        // root.
        foreach (eCarUpgradeType u in Enum.GetValues(typeof(eCarUpgradeType))) UpgradePanel(carPivot, u.ToString());
        foreach (eWeaponUpgradeType u in Enum.GetValues(typeof(eWeaponUpgradeType))) UpgradePanel(weaponPivot, u.ToString());
        Buttons(confirm, "AcceptProductTransaction", "CancelProductTransaction");
        Buttons(rewarded, "AcceptRewarded");
        Buttons(rewardFailed, "AcceptRewardFailed");
        Buttons(notEnough, "Go_Store", "AcceptVideoReward", "AcceptYourMediocrity");
        // A drag anywhere else turns the car.
        Backdrop(Object("AreaRotation", root), 1f);
        // The search includes inactive objects, so it still finds buttons inside popups after they
        // are hidden.
        Func<string, GameObject> find = name => Descendant(root, name);
        GUINotEnoughController popup = Add<GUINotEnoughController>(notEnough, "labelText", Label("Text", notEnough),
            "_buttonStore", find("Go_Store"), "_buttonVideo", find("AcceptVideoReward"),
            "_noVideoPos", Anchor("NoVideoPos", notEnough, find("Go_Store").transform.position).gameObject, "_videoPos", Place(Object("VideoPos", notEnough)));
        // Each car name is its enum name without the first three characters. Weapon names are the
        // enum names, except Cal50, shown as "Cal .50", and PlasmaCannon, shown as "Plasma".
        Add<CarSelectionController>(root, "_onlyXmasItems", false,
            "_mainUI", mainUI, "_selectCarUI", carUI, "_selectWeaponUI", weaponUI,
            "_buyCarButton", find("CarBuy"), "_buyWeaponButton", find("WeaponBuy"), "_selectCarButton", find("MainCarSelect"), "_selectWeaponButton", find("MainWeaponSelect"),
            "_guiConfirmProduct", confirm, "_guiConfirmText", Label("ConfirmText", confirm), "_guiRewarded", rewarded, "_guiRewardFailed", rewardFailed,
            "_guiNotEnough", popup, "_currencySprites", Blanks<Sprite>(2),
            "priceIcons", new[] { o("CarPriceIcon").AddComponent<SpriteRenderer>(), o("WeaponPriceIcon").AddComponent<SpriteRenderer>() },
            "priceTexts", new[] { Text("CarPrice", root, ""), Text("WeaponPrice", root, "") }, "_arrowObjects", new[] { o("Arrows") },
            "_mainCameraDrag", camera.AddComponent<DragMouseOrbit>(), "_carBase", Base(root),
            "doneButton", Object("Done", mainUI), "nextButton", find("Next"), "BackButton", find("Back"), "CarsButton", Object("Cars", mainUI), "WeaponsButton", Object("Weapons", mainUI),
            "CarUpgradePivot", carPivot, "WeaponUpgradePivot", weaponPivot,
            "imageSeparation", 2f, "CarouselParent", o("CarCarousel").transform, "CarSprites", Blanks<Sprite>(16),
            "CarsBar", carsBar, "CarNames", Text("CarName", root, "").gameObject, "_ChangeCarButtons", changeCar,
            "imageSeparationW", 2f, "CarouselParentW", o("WeaponCarousel").transform, "WeaponSprites", Blanks<Sprite>(9),
            "WeaponsBar", weaponsBar, "WeaponsNames", Text("WeaponName", root, "").gameObject, "_ChangeWeaponButtons", changeWeapon,
            "carNames", Enum.GetValues(typeof(ePlayerCarType)).Cast<ePlayerCarType>().Select(c => new CarName { id = c, name = c.ToString().Substring(3) }).ToArray(),
            "weaponNames", Enum.GetValues(typeof(eWeaponType)).Cast<eWeaponType>().Select(w => new WeaponName { id = w, name = w == eWeaponType.Cal50 ? "Cal .50" : w == eWeaponType.PlasmaCannon ? "Plasma" : w.ToString() }).ToArray());
        // The four popups start hidden, after every lookup and Place above has already run on
        // them.
        foreach (GameObject hidden in new[] { confirm, notEnough, rewarded, rewardFailed }) hidden.SetActive(false);
    }

    /// <summary>The base the car stands on.</summary>
    static Transform Base(GameObject root)
    {
        GameObject go = Object("Base", root);
        BoxCollider floor = go.AddComponent<BoxCollider>();
        // With the centre half a unit down and a height of 1, the collider's top face lies at the
        // base's origin. That face is a 6 by 6 floor.
        floor.center = Vector3.down * 0.5f;
        floor.size = new Vector3(6f, 1f, 6f);
        return go.transform;
    }

    /// <summary>An upgrade's bar: a level icon for each level and the plus arrow.</summary>
    static void UpgradePanel(GameObject pivot, string suffix)
    {
        GameObject go = Object(suffix, pivot);
        // There are five level icons, Level0 to Level4. The plus arrow is made by Button without
        // Place, so it stays at the panel's origin and moves with the panel.
        Add<GuiUpgradeController>(go, "upgradeSuffix", suffix,
            "_icons", Enumerable.Range(0, 5).Select(i => Object("Level" + i, go).AddComponent<SpriteRenderer>()).ToArray(),
            "_plusArrow", Add<ButtonController>(Button(go, suffix + "Upgrade"), "spriteRenderers", new SpriteRenderer[0], "meshRenderers", new MeshRenderer[0]));
        // Place runs after the children exist, so moving the panel carries its icons and arrow.
        // The panel goes on root's grid, since root is the nearest GuiController.
        Place(go);
    }
}
