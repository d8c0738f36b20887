// SceneCarSelection as its scene file would hold it: the garage (CarSelectionController with its car
// and weapon panels, carousels, upgrade panels, confirm and not-enough popups) under its camera,
// and GuiManager with the in-app store the garage opens. Art is a blank placeholder.
using System;
using System.Linq;
using UnityEngine;

public static partial class Scenes
{
    public const string CarSelection = "SceneCarSelection";

    public static void BuildCarSelection()
    {
        Add<AudioController>(Object("AudioController"), "_musicClips", Blanks<AudioClip>(3), "_audioClips", Blanks<AudioClip>(3));
        Gui((type, manager, gui) => type == GUIType.InAppStore ? Screen(type, manager, gui) : Add<GuiBehaviour>(Object(type.ToString(), manager)));

        GameObject camera = Object("Main Camera");
        camera.AddComponent<Camera>();
        GameObject root = Object("CarSelectionController");
        Func<string, GameObject> o = name => Object(name, root);
        GameObject carUI = o("SelectCar"), weaponUI = o("SelectWeapon"), confirm = o("Confirm"), notEnough = o("NotEnough");
        foreach (eCarUpgradeType u in Enum.GetValues(typeof(eCarUpgradeType))) UpgradePanel(carUI, u.ToString());
        foreach (eWeaponUpgradeType u in Enum.GetValues(typeof(eWeaponUpgradeType))) UpgradePanel(weaponUI, u.ToString());
        GUINotEnoughController popup = Add<GUINotEnoughController>(notEnough, "labelText", Label("Text", notEnough),
            "_buttonStore", Object("Store", notEnough), "_buttonVideo", Object("Video", notEnough),
            "_noVideoPos", Object("NoVideoPos", notEnough), "_videoPos", Object("VideoPos", notEnough));
        Add<CarSelectionController>(root, "_onlyXmasItems", false,
            "_mainUI", o("MainUI"), "_selectCarUI", carUI, "_selectWeaponUI", weaponUI,
            "_buyCarButton", o("BuyCar"), "_buyWeaponButton", o("BuyWeapon"), "_selectCarButton", o("SelectCarButton"), "_selectWeaponButton", o("SelectWeaponButton"),
            "_guiConfirmProduct", confirm, "_guiConfirmText", Label("ConfirmText", confirm), "_guiRewarded", o("Rewarded"), "_guiRewardFailed", o("RewardFailed"),
            "_guiNotEnough", popup, "_currencySprites", Blanks<Sprite>(2),
            "priceIcons", new[] { o("CarPriceIcon").AddComponent<SpriteRenderer>(), o("WeaponPriceIcon").AddComponent<SpriteRenderer>() },
            "priceTexts", new[] { Text("CarPrice", root, ""), Text("WeaponPrice", root, "") }, "_arrowObjects", new[] { o("Arrows") },
            "_mainCameraDrag", camera.AddComponent<DragMouseOrbit>(), "_carBase", Base(root),
            "doneButton", o("Done"), "nextButton", o("Next"), "BackButton", o("Back"), "CarsButton", o("Cars"), "WeaponsButton", o("Weapons"),
            "CarUpgradePivot", o("CarUpgradePivot"), "WeaponUpgradePivot", o("WeaponUpgradePivot"),
            "imageSeparation", 2f, "CarouselParent", o("CarCarousel").transform, "CarSprites", Blanks<Sprite>(16),
            "CarsBar", o("CarsBar"), "CarNames", Text("CarName", root, "").gameObject, "_ChangeCarButtons", o("ChangeCar"),
            "imageSeparationW", 2f, "CarouselParentW", o("WeaponCarousel").transform, "WeaponSprites", Blanks<Sprite>(9),
            "WeaponsBar", o("WeaponsBar"), "WeaponsNames", Text("WeaponName", root, "").gameObject, "_ChangeWeaponButtons", o("ChangeWeapon"),
            "carNames", Enum.GetValues(typeof(ePlayerCarType)).Cast<ePlayerCarType>().Select(c => new CarName { id = c, name = c.ToString().Substring(3) }).ToArray(),
            "weaponNames", Enum.GetValues(typeof(eWeaponType)).Cast<eWeaponType>().Select(w => new WeaponName { id = w, name = w == eWeaponType.Cal50 ? "Cal .50" : w == eWeaponType.PlasmaCannon ? "Plasma" : w.ToString() }).ToArray());
        confirm.SetActive(false);
        notEnough.SetActive(false);
    }

    /// <summary>The base the car stands on.</summary>
    static Transform Base(GameObject root)
    {
        GameObject go = Object("Base", root);
        BoxCollider floor = go.AddComponent<BoxCollider>();
        floor.center = Vector3.down * 0.5f;
        floor.size = new Vector3(6f, 1f, 6f);
        return go.transform;
    }

    /// <summary>An upgrade's bar: a level icon for each level and the plus arrow.</summary>
    static void UpgradePanel(GameObject panel, string suffix)
    {
        GameObject go = Object(suffix, panel);
        Add<GuiUpgradeController>(go, "upgradeSuffix", suffix,
            "_icons", Enumerable.Range(0, 5).Select(i => Object("Level" + i, go).AddComponent<SpriteRenderer>()).ToArray(),
            "_plusArrow", Add<ButtonController>(Object("Plus", go), "spriteRenderers", new SpriteRenderer[0], "meshRenderers", new MeshRenderer[0]));
    }
}
