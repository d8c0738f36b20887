// SceneMainMenu as its scene file would hold it: the cameras, Game with the menu level and the
// player car behind the menus, GuiManager with a screen for each GUIType, the overlays, and the
// managers the screens call. Art and level data that are not here are blank placeholders.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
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

    /// <summary>
    /// The cross-promotion views, each with its touch reader and the image of its ad as a button:
    /// the bubble's in the screen's bottom right corner, clear of the menu's buttons; the
    /// interstitial's across the screen, with its close button in front at the top right.
    /// </summary>
    static List<ACPView> CrossPromotionViews()
    {
        return new List<ACPView>
        {
            CrossPromotionView<BubbleCPView>("BubbleCPView", root =>
            {
                GameObject image = Button(root, "Image");
                image.transform.localPosition = new Vector3(7.2f, -4.5f, 0f);
                return image;
            }),
            CrossPromotionView<InterstitialCPView>("InterstitialCPView", root =>
            {
                Button(root, "Close").transform.localPosition = new Vector3(7.2f, 4.5f, -0.5f);
                GameObject image = Object("Image", root);
                Backdrop(image, 0f);
                return image;
            }),
        };
    }

    /// <summary>A view's prefab; its touch reader takes the scene's GUI camera when it starts.</summary>
    static ACPView CrossPromotionView<T>(string name, Func<GameObject, GameObject> image) where T : ACPView
    {
        ACPView view = null;
        Engine.Prefab(name, root =>
        {
            TouchReader(root, null);
            view = Add<T>(root, "m_Image", image(root).AddComponent<SpriteRenderer>());
        });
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
        // The overlays show in front of the screens.
        GameObject overlays = Object("Overlays", manager);
        overlays.transform.position = new Vector3(0f, 0f, -2f);
        Add<GuiManager>(manager,
            "GUIs", screens,
            "GUIPopup", Popup(overlays, gui),
            "GUIStarterPack", StarterPack(overlays, gui),
            "GUIOffer", Offer(overlays, gui),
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
        TouchReader(go, guiCamera);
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
                // The tiles are laid four to a row from the top left of the level list.
                GameObject levels = Object("Levels", go);
                levels.transform.position = new Vector3(-3.3f, 1.5f, 0f);
                return Add<LevelSelectController>(go, "guiLevelSelection", levels, "levelButton", Engine.Prefab("LevelButton", b =>
                    {
                        b.layer = UILayer;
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
                Buttons(go, "Next", "Restart", "Menu", "Back");
                return Add<GuiMissionDebriefController>(go, "objectiveDisplay", Objectives(go),
                    "_buttons", new[] { "Next", "Restart", "Menu" }.Select(b => go.transform.Find(b).gameObject).ToArray());
            case GUIType.Options:
                return Options(go);
            case GUIType.Rate:
                // A finger held on a star lights the stars up to it.
                Buttons(go, "star1", "star2", "star3", "star4", "star5", "Rate", "SendFeedback", "Exit");
                GameObject google = Object("GoToGoogle", go);
                Buttons(google, "RateNow");
                return Fill(Add<RateController>(go, "Stars", Children(go, "Star", 5), "GoToGoogle", google,
                    "RateButton", go.transform.Find("Rate").gameObject, "SendFeedback", go.transform.Find("SendFeedback").gameObject));
            case GUIType.RateSimple:
                Buttons(go, "RateNow", "Exit");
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
        // The steering buttons show with the touch steering they belong to.
        GameObject steering = Object("MoveInput1", go);
        Buttons(go, "btn_pause");
        Buttons(steering, "btn_left", "btn_right");
        Buttons(go, "btn_fire", "btn_reload", "btn_pulse", "btn_repair", "aim_hud", "btn_killAll");
        GameObject labels = Object("Labels", go);
        MultilanguageTextMesh achievement = Label("LabelAchievement", labels, "");
        achievement.gameObject.AddComponent<Animation>().AddClip(new AnimationClip { name = "achievementAnim", length = 1f }, "achievementAnim");
        GameObject reloading = Object("Reloading", labels);
        reloading.AddComponent<Animation>();
        Text("Text", reloading, "");
        HUDController hud = Add<HUDController>(go, "_labels", labels.transform, "MoveInput1", steering);
        Set(hud, "_labelController", Fill(Add<LabelsHud>(labels, "_hud", hud, "LabelAchievement", achievement, "reloadingIndicator", reloading,
            "scaleBar", Engine.Prefab("ScaleBar"), "scaleBarMid", Engine.Prefab("ScaleBarMid"))));
        return Fill(hud);
    }

    /// <summary>
    /// Options, also the pause menu: the main panel with Resume, Restart, Menu and the mission tab;
    /// the settings (controls, aim, sound, music, language, camera, cloud, privacy, consent); the
    /// mission's objectives; the cloud and consent popups. The controls and aim pickers move to
    /// their pause anchors, which stand where they are.
    /// </summary>
    static GUIOptionsController Options(GameObject go)
    {
        GameObject panel = Object("MainPanel", go), options = Object("optionsGUI", panel), missions = Object("missionsGUI", panel);
        Buttons(go, "Tutorial");
        Buttons(panel, "Resume", "Restart", "Menu", "ShowMissions");
        Buttons(missions, "ShowOptions");
        // The aim picker's two buttons take two places; the third stays free for their pause size.
        GameObject inputRoot = Place(Object("InputRoot", options)), aimRoot = Place(Object("AimRoot", options), 3);
        GameObject movement = Button(inputRoot, "Movement1_On"), aim1 = Button(aimRoot, "Aiming1_On"), aim2 = Button(aimRoot, "Aiming2_On");
        aim2.transform.localPosition = new Vector3(1.8f, 0f, 0f);
        foreach (GameObject picker in new[] { movement, aim1, aim2 }) picker.AddComponent<SpriteRenderer>();
        Buttons(options, "SoundOn", "SoundOff", "MusicOn", "MusicOff", "btIdiomas", "btCamera", "Connect", "SaveOnCloud", "LoadFromCloud",
            "EditCloud", "BackOn", "btnPrivacy", "btnConsent");
        GameObject confirm = Object("ConfirmPopUp", go), revoke = Object("RevokeConsentPopup", go);
        Buttons(confirm, "AcceptCloudTransaction", "CancelCloudTransaction");
        Buttons(revoke, "btnRevoke", "btnDontRevoke");
        Func<string, GameObject> find = name => Descendant(go, name);
        GameObject[] texts = new[] { "_overwriteSaveString", "_savingString", "_savedString", "_saveFailedString", "_overwriteLoadString",
            "_savedDateTime", "_loadingString", "_loadedString", "_waitString", "_LoadfailedString" }.Select(n => Text(n, confirm, "").gameObject).ToArray();
        // Without consent the privacy button moves to the middle, where the consent button was.
        GUIOptionsController screen = Add<GUIOptionsController>(go, "languageSprites", Blanks<Sprite>(4), "objectiveDisplay", Objectives(missions),
            "_MainPanel", panel, "optionsGUI", options, "missionsGUI", missions, "Tutorial", find("Tutorial"),
            "_menuButton", find("Menu"), "_restartButton", find("Restart"), "ShowMissions", find("ShowMissions"),
            "_inputRoot", inputRoot, "_input2", movement, "_aimRoot", aimRoot, "_aiming1", aim1, "_aiming2", aim2,
            "ButtonsPosition", Anchor("ButtonsPosition", go, inputRoot.transform.position), "ButtonsPositionPause", Anchor("ButtonsPositionPause", go, inputRoot.transform.position),
            "AimPosition", Anchor("AimPosition", go, aimRoot.transform.position), "AimPositionPause", Anchor("AimPositionPause", go, aimRoot.transform.position),
            "_soundOn", find("SoundOn"), "_soundOff", find("SoundOff"), "_musicOn", find("MusicOn"), "_musicOff", find("MusicOff"),
            "_ConnectToCloud", find("Connect"), "_SaveOnCloud", find("SaveOnCloud"), "_LoadFromCloud", find("LoadFromCloud"), "_EditCloud", find("EditCloud"),
            "_PrivacyPolicies", find("btnPrivacy"), "_ConsentButton", find("btnConsent"), "_RevokeConsentPopup", revoke,
            "_ConfirmPopUp", confirm, "_btnYes", find("AcceptCloudTransaction"), "_btnNo", find("CancelCloudTransaction"),
            "_acceptPosition", Anchor("AcceptPosition", confirm, find("AcceptCloudTransaction").transform.position), "_acceptOnlyPosition", Place(Object("AcceptOnlyPosition", confirm)).transform);
        for (int i = 0; i < texts.Length; i++)
        {
            Set(screen, texts[i].name, texts[i]);
            texts[i].SetActive(false);
        }
        confirm.SetActive(false);
        revoke.SetActive(false);
        return Fill(screen);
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

    /// <summary>
    /// The in-app store: its tabs, back, scroll arrows and remove-ads button; the power-ups, cash
    /// packs and offers sections, whose items the screen lays out on a line and scrolls itself;
    /// the confirm, not-enough and no-video popups. The scroll area behind the buttons takes the
    /// drags and keeps a touch from what lies behind the store.
    /// </summary>
    static GuiStoreController Store(GameObject root)
    {
        Func<string, GameObject> o = name => Object(name, root);
        Func<string, TextMesh> t = name => Text(name, root, "");
        Buttons(root, "btn_powerups", "btn_store", "btn_Offers", "btn_back", "btn_left", "btn_right", "btn_remove_ads");
        Backdrop(Object("ScrollArea", root), 0.6f);
        GameObject items = o("Items"), powerUps = Object("PowerUps", items), store = Object("Store", items), offers = Object("Offers", items);
        GameObject powerUpsAnchor = Object("Anchor", powerUps), storeAnchor = Object("Anchor", store), offersAnchor = Object("Anchor", offers);
        Buttons(powerUpsAnchor, "btn_repair1", "btn_repair5", "btn_repair15", "btn_tesla1", "btn_tesla10", "btn_tesla20");
        storeAnchor.transform.position = offersAnchor.transform.position = new Vector3(0f, -1.5f, 0f);
        Func<GameObject, string, string, GameObject> item = (anchor, name, button) =>
        {
            GameObject go = Object(name, anchor);
            Button(go, button);
            return go;
        };
        GameObject video = Object("VideoReward", storeAnchor);
        video.AddComponent<SetRenderQueue>();
        Label("Reward", video).text.text = "Watch a video: {0}";
        GameObject confirm = o("Confirm"), confirmProduct = o("ConfirmProduct"), notEnough = o("NotEnough"), noVideo = o("NoVideo");
        Buttons(confirm, "AcceptConfirm");
        Buttons(confirmProduct, "AcceptProductTransaction", "CancelProductTransaction");
        Buttons(notEnough, "AcceptNotEnough");
        Buttons(noVideo, "AcceptRewardFailed");
        Func<string, GameObject> button = name => root.transform.Find(name).gameObject;
        GuiStoreController screen = Add<GuiStoreController>(root,
            "loadingpopup", o("Loading"), "loadingWeel", o("Wheel"), "removeAdsButton", button("btn_remove_ads"), "removeAdsText", o("RemoveAdsText"),
            "moneyBar", o("MoneyBar"), "confirm", confirm, "PowerUps", powerUps, "Store", store, "Offers", offers,
            "PowerUpsAnchor", powerUpsAnchor, "StoreAnchor", storeAnchor, "OffersAnchor", offersAnchor,
            "PowerUpButton", button("btn_powerups"), "StoreButton", button("btn_store"), "OffersButton", button("btn_Offers"),
            "RewardedButton", Button(video, "btn_moneyVideo"),
            "btn_buy_pack1_text", t("Pack1Price"), "btn_buy_pack2_text", t("Pack2Price"), "btn_buy_pack3_text", t("Pack3Price"),
            "btn_buy_pack4_text", t("Pack4Price"), "btn_buy_pack5_text", t("Pack5Price"), "btn_buy_pack6_text", t("Pack6Price"),
            "offerPriceText", t("OfferPrice"), "offerValueText", t("OfferValue"), "offerPriceTextBig", t("OfferPriceBig"), "offerValueTextBig", t("OfferValueBig"),
            "btn_buy_starter1", t("Starter1Price"), "btn_buy_starter2", t("Starter2Price"), "bundlePriceText", t("BundlePrice"),
            "storeProducts", Enumerable.Range(1, 6).Select(i => item(storeAnchor, "Pack" + i, "btn_buy_pack" + i)).ToArray(), "videoReward", video,
            "storeOffer", item(storeAnchor, "Offer", "btn_buy_offer"), "starterPack1", item(offersAnchor, "Starter1", "btn_starter1"),
            "starterPack2", item(offersAnchor, "Starter2", "btn_starter2"), "offersBundle", item(offersAnchor, "Bundle", "btn_buy_bundle"),
            "offersOffer", item(offersAnchor, "Offer", "btn_buy_offer"),
            "_btnLeft", button("btn_left"), "_btnRight", button("btn_right"), "noVideoAvailable", noVideo, "_guiStore", items,
            "_guiConfirmProduct", confirmProduct, "_guiNoEnought", notEnough, "_guiConfirmText", Label("ConfirmText", confirmProduct),
            "medkits", t("Medkits"), "pulses", t("Pulses"), "Starter1Text", t("Starter1Time"), "Starter2Text", t("Starter2Time"));
        notEnough.SetActive(false);
        return screen;
    }

    /// <summary>The objectives list of a mission screen, with its row prefab.</summary>
    static GuiObjectiveDisplay Objectives(GameObject parent)
    {
        return Add<GuiObjectiveDisplay>(Object("Objectives", parent), "objectiveLinePrefab",
            Engine.Prefab("ObjectiveLine", row => Fill(row.AddComponent<ObjectiveLineDisplay>())));
    }

    static StarterPack StarterPack(GameObject parent, Camera guiCamera)
    {
        GameObject go = Object("StarterPack", parent);
        Overlay(go, guiCamera);
        Buttons(go, "btn_buy", "btn_close");
        return Fill(Add<StarterPack>(go, "packPanels", Children(go, "Pack", 4)));
    }

    static GuiOffer Offer(GameObject parent, Camera guiCamera)
    {
        GameObject go = Object("Offer", parent);
        Overlay(go, guiCamera);
        Buttons(go, "btn_buy", "btn_close");
        return Fill(Add<GuiOffer>(go));
    }

    /// <summary>The popup: its accept and cancel buttons go where the popup's kind puts them.</summary>
    static GUIPopup Popup(GameObject parent, Camera guiCamera)
    {
        GameObject go = Object("Popup", parent);
        GameObject background = Object("Background", go);
        background.AddComponent<SpriteRenderer>();
        Overlay(go, guiCamera, background);
        Buttons(go, "AcceptPopupButton", "CancelPopupButton");
        Vector3 centre = go.transform.position;
        GameObject[] gifts = Children(go, "Gift", 5);
        foreach (GameObject gift in gifts) gift.AddComponent<SpriteRenderer>();
        return Fill(Add<GUIPopup>(go,
            "acceptButton", go.transform.Find("AcceptPopupButton").gameObject,
            "cancelButton", go.transform.Find("CancelPopupButton").gameObject,
            "singleButtonPos", Anchor("SingleButtonPos", go, centre + new Vector3(0f, -1.5f)), "leftButtonPos", Anchor("LeftButtonPos", go, centre + new Vector3(-1.8f, -1.5f)),
            "rightButtonPos", Anchor("RightButtonPos", go, centre + new Vector3(1.8f, -1.5f)), "giftsButtonPos", Anchor("GiftsButtonPos", go, centre + new Vector3(0f, -3f)),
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
    /// on its screen (the nearest object with a GuiController).
    /// </summary>
    public static void Buttons(GameObject parent, params string[] names)
    {
        foreach (string name in names) Place(Button(parent, name));
    }

    /// <summary>A touchable button at its parent's place.</summary>
    public static GameObject Button(GameObject parent, string name)
    {
        GameObject button = Object(name, parent);
        button.layer = UILayer;
        button.AddComponent<BoxCollider>();
        return button;
    }

    /// <summary>A point where the code puts a button.</summary>
    static Transform Anchor(string name, GameObject parent, Vector3 position)
    {
        Transform anchor = Object(name, parent).transform;
        anchor.position = position;
        return anchor;
    }

    /// <summary>The object of that name under root, shown or hidden.</summary>
    public static GameObject Descendant(GameObject root, string name)
    {
        return root.GetComponentsInChildren<Transform>(true).First(t => t.name == name).gameObject;
    }

    /// <summary>The touch reader of a screen: the GUI camera's touches on the UI layer go to the screen's handlers.</summary>
    public static GuiController TouchReader(GameObject go, Camera guiCamera)
    {
        return Add<GuiController>(go, "_camera", guiCamera, "UIMask", (LayerMask)(1 << UILayer));
    }

    /// <summary>A collider on the UI layer across the whole screen, this far behind its parent's buttons.</summary>
    static void Backdrop(GameObject go, float behind)
    {
        go.layer = UILayer;
        go.transform.localPosition = new Vector3(0f, 0f, behind);
        go.AddComponent<BoxCollider>().size = new Vector3(17.8f, 10f, 0.1f);
    }

    static readonly ConditionalWeakTable<Transform, int[]> s_places = new ConditionalWeakTable<Transform, int[]>();

    /// <summary>
    /// Puts the object on the next free places of its screen, nine to a row and seven rows, a
    /// place 1.8 wide and 1.5 high (a button is 1 by 1).
    /// </summary>
    public static GameObject Place(GameObject go, int places = 1)
    {
        Transform root = go.transform;
        while (root.parent != null && root.GetComponent<GuiController>() == null) root = root.parent;
        int[] next = s_places.GetValue(root, r => new int[1]);
        int place = next[0];
        next[0] += places;
        go.transform.position = root.position + new Vector3(-7.2f + 1.8f * (place % 9), 4.5f - 1.5f * (place / 9 % 7), 0f);
        return go;
    }

    /// <summary>
    /// An overlay's own touch reader, and a screen-wide collider behind its buttons that keeps a
    /// touch from reaching the screen under it.
    /// </summary>
    static void Overlay(GameObject go, Camera guiCamera, GameObject background = null)
    {
        TouchReader(go, guiCamera);
        Backdrop(background ?? Object("Background", go), 1f);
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
