// SceneMainMenu as its scene file would hold it: the cameras, Game with the menu level and the
// player car behind the menus, GuiManager with a screen for each GUIType, the overlays, and the
// managers the screens call. Art and level data that are not here are blank placeholders.
using System;
using System.Collections.Generic;
using System.Linq;
using AlbeTix.CrossPromotion;
using UnityEngine;

public static partial class Scenes
{
    public const int UILayer = 5;

    public static void BuildMainMenu()
    {
        GameObject curtain = Object("LoadingCurtain");
        Text("TextPercent", curtain, "");

        // Start runs in this order, as the project's script order had it: the managers, effects
        // and sounds before Game, Game (which spawns the car and shows the menu) before the camera
        // that follows the car.
        Add<CrossPromotionManager>(Object("CrossPromotionManager"), "m_aCPViews", CrossPromotionViews(), "m_AdTypeDefault", AdType.Bubble);
        Add<PushesManager>(Object("PushesManager"));
        Add<NotificationSchedduler>(Object("NotificationSchedduler"));
        Add<VFXController>(Object("VFXController"));
        Add<AudioController>(Object("AudioController"),
            "_musicClips", Blanks<AudioClip>(3), "_audioClips", Blanks<AudioClip>(3),
            "_smallCrashClips", Blanks<AudioClip>(1), "_bigCrashClips", Blanks<AudioClip>(1), "_SFX", Blanks<AudioClip>(2),
            "_comboSource", Object("ComboSource").AddComponent<AudioSource>());
        Add<Game>(Object("Game"),
            "endlessLevelController", Endless(),
            "speedCurve", new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(1f, 1f)),
            "_pointsPerDistance", 1f, "_pointsPerCheckpoint", 1000f, "_moneyPerPoint", 0.1f, "_anchoRoad", 9f);

        GameObject mainCamera = Object("Main Camera");
        mainCamera.tag = "MainCamera";
        mainCamera.AddComponent<AudioListener>();
        // The menu view, then the two in-game views the player switches between.
        Add<CameraController>(mainCamera, "_cameraSettings", new[]
        {
            new CameraController.CameraSetting { Position = new Vector3(0f, 6f, -10f), Rotation = new Vector3(20f, 0f, 0f) },
            new CameraController.CameraSetting { Position = new Vector3(0f, 5f, -9f), Rotation = new Vector3(15f, 0f, 0f), FieldOfView = 50 },
            new CameraController.CameraSetting { Position = new Vector3(0f, 9f, -6f), Rotation = new Vector3(40f, 0f, 0f), FieldOfView = 60 },
        });

        GuiBehaviour[] screens = Gui(Screen);
        Set(screens[(int)GUIType.MainMenu], "store", screens[(int)GUIType.InAppStore]);
    }

    /// <summary>The cross-promotion views, the bubble and the interstitial, each with the image of its ad.</summary>
    static List<ACPView> CrossPromotionViews()
    {
        return new List<ACPView> { CrossPromotionView<BubbleCPView>("BubbleCPView"), CrossPromotionView<InterstitialCPView>("InterstitialCPView") };
    }

    static ACPView CrossPromotionView<T>(string name) where T : ACPView
    {
        ACPView view = null;
        Engine.Prefab(name, root => view = Add<T>(root, "m_Image", Object("Image", root).AddComponent<SpriteRenderer>()));
        return view;
    }

    /// <summary>The GUI camera and GuiManager with the scene's screens, the popup and the overlays.</summary>
    static GuiBehaviour[] Gui(Func<GUIType, GameObject, Camera, GuiBehaviour> screen)
    {
        GameObject guiCamera = Object("GUI Camera");
        Camera gui = guiCamera.AddComponent<Camera>();
        gui.orthographic = true;
        guiCamera.transform.position = new Vector3(0f, 0f, -10f);

        GameObject manager = Object("GuiManager");
        var screens = new GuiBehaviour[Enum.GetValues(typeof(GUIType)).Length];
        foreach (GUIType type in Enum.GetValues(typeof(GUIType))) screens[(int)type] = screen(type, manager, gui);
        GameObject overlays = Object("Overlays", manager);
        Add<GuiManager>(manager,
            "GUIs", screens,
            "GUIPopup", Popup(overlays),
            "GUIStarterPack", StarterPack(overlays),
            "GUIOffer", Fill(Add<GuiOffer>(Object("Offer", overlays))),
            "sceneCurtain", Add<GuiAnimationFade>(Object("SceneCurtain", manager)),
            "_guiCamera", gui,
            "_loginShown", true);
        return screens;
    }

    /// <summary>The endless run lays the endless level again and again.</summary>
    static EndlessLevelModuleController Endless()
    {
        var endless = ScriptableObject.CreateInstance<EndlessLevelModuleController>();
        Set(endless, "levelsToSpawn", new[] { PrefabsList.instance.GetSpawners()[1] });
        return endless;
    }

    /// <summary>The screen of a GUIType; one no job of this scene reaches yet is a blank GuiBehaviour.</summary>
    static GuiBehaviour Screen(GUIType type, GameObject manager, Camera guiCamera)
    {
        GameObject go = Object(type.ToString(), manager);
        Add<GuiController>(go, "_camera", guiCamera, "UIMask", (LayerMask)(1 << UILayer));
        switch (type)
        {
            case GUIType.MainMenu:
                Buttons(go, "btn_play", "btn_cars", "btn_tutorial2", "btn_store", "btn_options", "btn_achievements",
                    "btn_leaderboard", "btn_rate", "btn_share", "btn_usr", "btn_starter1");
                Money(go);
                return Fill(Add<GuiMainMenu>(go, "OffersButton", go.transform.Find("btn_starter1").gameObject));
            case GUIType.ModeSelection:
                Buttons(go, "Missions", "Endless", "Menu");
                return Add<GuiModeSelectionController>(go);
            case GUIType.LevelSelection:
                Buttons(go, "Menu");
                return Add<LevelSelectController>(go, "guiLevelSelection", Object("Levels", go), "levelButton", Engine.Prefab("LevelButton", b =>
                    {
                        b.AddComponent<BoxCollider>();
                        Fill(Add<LevelButtonController>(b, "inactiveStars", Children(b, "StarOff", 3), "activeStars", Children(b, "StarOn", 3)));
                    }));
            case GUIType.PowerUpSelection:
                Buttons(go, "DoubleHealt", "DoubleAmmo", "Play", "Back");
                GameObject[] numbers = Children(go, "Countdown", 5);
                foreach (GameObject number in numbers) Object("Number", number).AddComponent<SpriteRenderer>();
                return Fill(Add<BoosterSelectionController>(go, "countdownNumbers", numbers,
                    "healthButton", go.transform.Find("DoubleHealt").gameObject, "ammohButton", go.transform.Find("DoubleAmmo").gameObject,
                    "wrong", Wrong(go),
                    "curve", new AnimationCurve(new Keyframe(0f, 0f, 1f, 1f), new Keyframe(1f, 1f, 1f, 1f))));
            case GUIType.MissionBrief:
                Buttons(go, "Play", "Back");
                return Add<GuiMissionBriefController>(go, "objectiveDisplay", Objectives(go));
            case GUIType.MissionDebrief:
                Buttons(go, "Next", "Restart", "Menu");
                return Add<GuiMissionDebriefController>(go, "objectiveDisplay", Objectives(go),
                    "_buttons", new[] { "Next", "Restart", "Menu" }.Select(b => go.transform.Find(b).gameObject).ToArray());
            case GUIType.Options:
                return Fill(Add<GUIOptionsController>(go, "languageSprites", Blanks<Sprite>(4), "objectiveDisplay", Objectives(go),
                    "_savedDateTime", Text("_savedDateTime", go, "").gameObject));
            case GUIType.Rate:
                return Fill(Add<RateController>(go, "Stars", Children(go, "Star", 5)));
            case GUIType.RateSimple:
                return Add<RateSimple>(go);
            case GUIType.InAppStore:
                return Store(go);
            case GUIType.HUD:
                return Hud(go);
            case GUIType.EndGame:
                Buttons(go, "btn_restart", "btn_mainmenu", "btn_achievements");
                return Fill(Add<GuiEndGame>(go, "labelController", Fill(Add<LabelsGuiEndGame>(Object("Labels", go))),
                    "Buttons", new[] { "btn_restart", "btn_mainmenu", "btn_achievements" }.Select(b => go.transform.Find(b).gameObject).ToArray()));
            case GUIType.Tutorial:
                // Pages of how to play, each with its pulsing clip; a tap anywhere turns the page.
                Buttons(go, "Tutorial");
                GameObject[] pages = Children(go, "Page", 3);
                foreach (GameObject page in pages)
                {
                    page.AddComponent<SpriteRenderer>();
                    page.AddComponent<Animation>().clip = new AnimationClip { name = "PagePulse", length = 0.5f };
                }
                return Add<TutorialController>(go, "Tutorials", pages);
            case GUIType.Revive:
                Buttons(go, "btn_revive_video", "btn_revive_cash", "Resume");
                GameObject[] counts = Children(go, "Count", 3);
                foreach (GameObject number in counts) Object("Number", number).AddComponent<SpriteRenderer>();
                return Fill(Add<GuiReviveController>(go, "countdownNumbers", counts,
                    "reviveVideoButton", new[] { go.transform.Find("btn_revive_video").gameObject, Object("VideoOff", go) },
                    "reviveCashButton", new[] { go.transform.Find("btn_revive_cash").gameObject, Object("CashOff", go) }));
            default:
                return Add<GuiBehaviour>(go);
        }
    }

    /// <summary>
    /// The in-game HUD: steering, fire, aim, reload, pulse, repair and pause buttons, the bars and
    /// the labels of the run.
    /// </summary>
    static HUDController Hud(GameObject go)
    {
        Buttons(go, "btn_pause", "btn_left", "btn_right", "btn_fire", "btn_reload", "btn_pulse", "btn_repair", "aim_hud", "btn_killAll");
        GameObject labels = Object("Labels", go);
        MultilanguageTextMesh achievement = Label("LabelAchievement", labels, "");
        achievement.gameObject.AddComponent<Animation>().AddClip(new AnimationClip { name = "achievementAnim", length = 1f }, "achievementAnim");
        GameObject reloading = Object("Reloading", labels);
        reloading.AddComponent<Animation>();
        Text("Text", reloading, "");
        HUDController hud = Add<HUDController>(go, "_labels", labels.transform);
        Set(hud, "_labelController", Fill(Add<LabelsHud>(labels, "_hud", hud, "LabelAchievement", achievement, "reloadingIndicator", reloading,
            "scaleBar", Engine.Prefab("ScaleBar"), "scaleBarMid", Engine.Prefab("ScaleBarMid"))));
        return Fill(hud);
    }

    /// <summary>The refusal shake of the booster screen: its animation holds a clip for each booster.</summary>
    static wrong Wrong(GameObject parent)
    {
        GameObject go = Object("Wrong", parent);
        Animation animation = go.AddComponent<Animation>();
        AnimationClip ammo = new AnimationClip { name = "WrongAmmo" }, health = new AnimationClip { name = "WrongHealth" };
        animation.AddClip(ammo, ammo.name);
        animation.AddClip(health, health.name);
        return Add<wrong>(go, "_animation", animation, "ammoClip", ammo, "healthClip", health);
    }

    /// <summary>The in-app store: its power-ups, cash packs and offers tabs, prices, confirm and not-enough popups.</summary>
    static GuiStoreController Store(GameObject root)
    {
        Func<string, GameObject> o = name => Object(name, root);
        Func<string, TextMesh> t = name => Text(name, root, "");
        GameObject powerUps = o("PowerUps"), store = o("Store"), offers = o("Offers"), video = o("VideoReward");
        video.AddComponent<SetRenderQueue>();
        Label("Reward", video).text.text = "Watch a video: {0}";
        GuiStoreController screen = Add<GuiStoreController>(root,
            "loadingpopup", o("Loading"), "loadingWeel", o("Wheel"), "removeAdsButton", o("RemoveAds"), "removeAdsText", o("RemoveAdsText"),
            "moneyBar", o("MoneyBar"), "confirm", o("Confirm"), "PowerUps", powerUps, "Store", store, "Offers", offers,
            "PowerUpsAnchor", Object("Anchor", powerUps), "StoreAnchor", Object("Anchor", store), "OffersAnchor", Object("Anchor", offers),
            "PowerUpButton", o("PowerUpsTab"), "StoreButton", o("StoreTab"), "OffersButton", o("OffersTab"), "RewardedButton", o("Rewarded"),
            "btn_buy_pack1_text", t("Pack1Price"), "btn_buy_pack2_text", t("Pack2Price"), "btn_buy_pack3_text", t("Pack3Price"),
            "btn_buy_pack4_text", t("Pack4Price"), "btn_buy_pack5_text", t("Pack5Price"), "btn_buy_pack6_text", t("Pack6Price"),
            "offerPriceText", t("OfferPrice"), "offerValueText", t("OfferValue"), "offerPriceTextBig", t("OfferPriceBig"), "offerValueTextBig", t("OfferValueBig"),
            "btn_buy_starter1", t("Starter1Price"), "btn_buy_starter2", t("Starter2Price"), "bundlePriceText", t("BundlePrice"),
            "storeProducts", Enumerable.Range(1, 6).Select(i => Object("Pack" + i, store)).ToArray(), "videoReward", video,
            "storeOffer", Object("Offer", store), "starterPack1", Object("Starter1", offers), "starterPack2", Object("Starter2", offers),
            "offersBundle", Object("Bundle", offers), "offersOffer", Object("Offer", offers),
            "_btnLeft", o("Left"), "_btnRight", o("Right"), "noVideoAvailable", o("NoVideo"), "_guiStore", o("Items"),
            "_guiConfirmProduct", o("ConfirmProduct"), "_guiNoEnought", o("NotEnough"), "_guiConfirmText", Label("ConfirmText", root),
            "medkits", t("Medkits"), "pulses", t("Pulses"), "Starter1Text", t("Starter1Time"), "Starter2Text", t("Starter2Time"));
        root.transform.Find("NotEnough").gameObject.SetActive(false);
        return screen;
    }

    /// <summary>The objectives list of a mission screen, with its row prefab.</summary>
    static GuiObjectiveDisplay Objectives(GameObject parent)
    {
        return Add<GuiObjectiveDisplay>(Object("Objectives", parent), "objectiveLinePrefab",
            Engine.Prefab("ObjectiveLine", row => Fill(row.AddComponent<ObjectiveLineDisplay>())));
    }

    static StarterPack StarterPack(GameObject parent)
    {
        GameObject go = Object("StarterPack", parent);
        return Fill(Add<StarterPack>(go, "packPanels", Children(go, "Pack", 4)));
    }

    static GUIPopup Popup(GameObject parent)
    {
        GameObject go = Object("Popup", parent);
        Buttons(go, "AcceptPopupButton", "CancelPopupButton");
        GameObject background = Object("Background", go);
        background.AddComponent<SpriteRenderer>();
        GameObject[] gifts = Children(go, "Gift", 5);
        foreach (GameObject gift in gifts) gift.AddComponent<SpriteRenderer>();
        return Fill(Add<GUIPopup>(go,
            "acceptButton", go.transform.Find("AcceptPopupButton").gameObject,
            "cancelButton", go.transform.Find("CancelPopupButton").gameObject,
            "backgroundTransform", background.transform,
            "Gifts", gifts,
            "GiftStatus", Blanks<Sprite>(3),
            "DayText", Array.ConvertAll(Children(go, "Day", 5), d => d.AddComponent<TextMesh>())));
    }

    /// <summary>The money bar: Cash and gift boxes from the store.</summary>
    static void Money(GameObject parent)
    {
        Add<UpdateLabelMoney>(Object("MoneyBar", parent), "labelMoney", Text("Cash", parent, ""), "currencyID", "Cash", "updateCash", true);
    }

    /// <summary>
    /// Touchable buttons: a collider on the UI layer named after its handler, each in its own place
    /// on its screen (the nearest object with a GuiController): nine to a row, seven rows.
    /// </summary>
    public static void Buttons(GameObject parent, params string[] names)
    {
        GuiController screen = parent.GetComponentInParent<GuiController>();
        Transform root = screen != null ? screen.transform : parent.transform;
        foreach (string name in names)
        {
            int place = root.GetComponentsInChildren<BoxCollider>(true).Count(c => c.gameObject.layer == UILayer);
            GameObject button = Object(name, parent);
            button.layer = UILayer;
            button.AddComponent<BoxCollider>();
            button.transform.position = root.position + new Vector3(-7.2f + 1.8f * (place % 9), 4.5f - 1.5f * (place / 9 % 7), 0f);
        }
    }

    public static GameObject[] Children(GameObject parent, string name, int count)
    {
        var list = new List<GameObject>();
        for (int i = 0; i < count; i++) list.Add(Object(name + i, parent));
        return list.ToArray();
    }

    public static T[] Blanks<T>(int count) where T : UnityEngine.Object, new()
    {
        var list = new List<T>();
        for (int i = 0; i < count; i++) list.Add(new T { name = typeof(T).Name + i });
        return list.ToArray();
    }
}
