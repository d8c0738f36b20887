using System;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// The objects the garage, store and quest screens share, as their scenes hold them: the store
/// and prefabs list kept from the first scene, the audio and GUI managers, and the car prefabs.
/// Call inside Engine.Build, before the screen itself.
/// </summary>
public static class MenuParts
{
    /// <summary>inAppStore builds the InAppStore screen, after the objects kept from the first scene.</summary>
    public static GuiManager Managers(Func<GuiBehaviour> inAppStore = null)
    {
        Scenes.Add<PrefabsList>(Scenes.Object("PrefabsList"), "PlayerCars", Cars(), "Effects", new GameObject[0],
            "Spawners", Scenes.Placeholders("Tutorial", "Mission1"), "Modules", new System.Collections.Generic.List<GameObject>(), "fonts", new Font[0]);
        Scenes.Add<ZombieStore>(Scenes.Object("ZombieStore"));
        Scenes.Add<AudioController>(Scenes.Object("AudioController"), "_audioClips", new AudioClip[3]);

        GameObject gui = Scenes.Object("GuiManager");
        var screens = Enum.GetNames(typeof(GUIType)).Select(n => Scenes.Add<GuiBehaviour>(Scenes.Object(n, gui))).ToArray();
        if (inAppStore != null) screens[(int)GUIType.InAppStore] = inAppStore();
        return Scenes.Add<GuiManager>(gui, "GUIs", screens,
            "GUIPopup", Scenes.Add<GUIPopup>(Scenes.Object("Popup", gui)),
            "GUIStarterPack", Scenes.Add<StarterPack>(Scenes.Object("StarterPack", gui), "packPanels", new GameObject[0]),
            "GUIOffer", Scenes.Add<GuiOffer>(Scenes.Object("Offer", gui)));
    }

    /// <summary>A localised label; its text is looked up from the language table by id.</summary>
    public static MultilanguageTextMesh Label(string name, GameObject parent, string id = "")
    {
        GameObject go = Scenes.Text(name, parent, "").gameObject;
        go.AddComponent<MeshRenderer>();
        return Scenes.Add<MultilanguageTextMesh>(go, "_stringID", id,
            "_languageSettings", Enumerable.Range(0, 4).Select(i => new LanguageSetting()).ToArray());
    }

    /// <summary>One car prefab a type, each with the nine weapons in enum order and six armour levels.</summary>
    static GameObject[] Cars()
    {
        GameObject[] weapons = Enum.GetValues(typeof(eWeaponType)).Cast<eWeaponType>().Select(Weapon).ToArray();
        GameObject tesla = Engine.Prefab("TeslaCoil");
        return Enum.GetValues(typeof(ePlayerCarType)).Cast<ePlayerCarType>().Select(type => Engine.Prefab(type.ToString(), car =>
        {
            Scenes.Object("WeaponHolder", car);
            car.AddComponent<Rigidbody>();
            car.AddComponent<AudioSource>();
            object list = Activator.CreateInstance(typeof(CarController).GetNestedType("WeaponList", BindingFlags.NonPublic));
            Scenes.Set(list, "weapons", weapons);
            Scenes.Add<CarController>(car, "_carType", type, "_weaponList", list, "_wheels", new GameObject[0],
                "_wheelColliders", new[] { Scenes.Object("Wheel", car).AddComponent<WheelCollider>() },
                "TeslaPrefab", tesla, "TeslaPosition", car.transform,
                "armorLevels", Enumerable.Range(0, 6).Select(i => new CarController.ArmorLevel { objectsToEnable = new GameObject[0], Health = 100 + 50 * i }).ToArray());
        })).ToArray();
    }

    /// <summary>Clip 10, 4 shots a second, reload 2 s; each level adds 5 rounds and takes 0.25 s off the reload.</summary>
    static GameObject Weapon(eWeaponType type)
    {
        return Engine.Prefab(type.ToString(), w => Scenes.Add<WeaponController>(w, "weaponType", type,
            "weaponProperties", new WeaponProperties
            {
                MaxAmmo = 10, RateOfFire = 4, ReloadTime = 2, Damage = 10,
                PivotX = Scenes.Object("PivotX", w).transform, PivotY = Scenes.Object("PivotY", w).transform,
                Muzzle = Scenes.Object("Muzzle", w).transform, ParticleTransform = Scenes.Object("Particles", w).transform,
                extraGameObjects = new[] { Scenes.Object("Barrel", w), Scenes.Object("Laser", w) }, audioClips = new AudioClip[1]
            },
            "Upgrades", new WeaponUpgradeDefinition { rateOfFirePerLevel = 1, maxAmmoPerLevel = 5, damagePerLevel = 2, reloadTimePerLevel = 0.25f }));
    }
}
