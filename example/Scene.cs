// The game's one scene, built in code as its Unity scene would hold it: managers, camera rig,
// player, world, UI and prefabs, with the data the Inspector would hold in its plainest working
// form. Art and sound are blank placeholders. Every object is named after the field that holds it;
// a button that no field holds is named after what it calls.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using VacuumShaders.CurvedWorld;
using UnityStandardAssets.ImageEffects;

/// <summary>
/// Builds the one scene in code. Build creates the managers, camera rig, player, world, UI panels,
/// debug panel and prefabs through small helpers. Each helper registers its object in a name table,
/// so a later object with the same name replaces the earlier entry. Button and slider listeners are
/// lambdas calling into MainScript, MoveCamera, DebugManager and the other scripts made earlier in
/// Build. Wire runs last for each script: it fills still-empty public fields from the table by
/// field name. Every object a field needs must therefore exist before that script's Wire call, with
/// its name matching the field.
/// </summary>
public static class Scene
{
    /// <summary>
    /// Program registers and loads the scene under this name.
    /// </summary>
    public const string Name = "Main";
    /// <summary>
    /// MoveCamera receives these as bit masks below, so GroundLayer 8 becomes mask 1 &lt;&lt; 8 =
    /// 256.
    /// </summary>
    public const int GroundLayer = 8, PlayerLayer = 9, AllyLayer = 10;

    /// <summary>
    /// Maps each object name to the last object created with it. Build replaces the table, so a
    /// second build never sees objects from the first.
    /// </summary>
    static Dictionary<string, GameObject> named;

    static GameObject Obj(string name, GameObject parent, params Type[] types)
    {
        var go = new GameObject(name, types);
        // The false argument keeps the local position, rotation and scale as they are under the
        // new parent.
        if (parent != null) go.transform.SetParent(parent.transform, false);
        named[name] = go;
        return go;
    }

    /// <summary>
    /// RectTransform is put first in the list, so UI objects get it ahead of their other
    /// components.
    /// </summary>
    static GameObject Ui(string name, GameObject parent, params Type[] types) =>
        Obj(name, parent, types.Prepend(typeof(RectTransform)).ToArray());

    static Text Label(string name, GameObject parent, string text)
    {
        var t = Ui(name, parent, typeof(Text)).GetComponent<Text>();
        t.text = text;
        return t;
    }

    static GameObject Btn(string name, GameObject parent, Action onClick, string label = null)
    {
        GameObject go = Ui(name, parent, typeof(Image), typeof(Button), typeof(ButtonEvent));
        go.GetComponent<Button>().onClick.AddListener(onClick);
        // The caption becomes a child Text named name+"Label", so Show prints it apart from the
        // button's own name. Buttons with no label get no child.
        if (label != null) Label(name + "Label", go, label);
        return go;
    }

    static GameObject Group(string name, GameObject parent, bool active = true)
    {
        // The CanvasGroup lets a whole panel be faded out; Program.Visible treats alpha at or
        // below 0.01 as hidden.
        GameObject go = Ui(name, parent, typeof(CanvasGroup));
        go.SetActive(active);
        return go;
    }

    static void Anchor(GameObject go, float x0, float y0, float x1, float y1)
    {
        // Only the anchors change and offsets stay as they are. (0,0,1,1) stretches the object
        // over its whole parent.
        var rt = (RectTransform)go.transform;
        rt.anchorMin = new Vector2(x0, y0);
        rt.anchorMax = new Vector2(x1, y1);
    }

    static Slider Slider(string name, string label, GameObject parent, float value, Action<Slider> onChange)
    {
        // The empty label object is named separately so Wire can find it as a value text field.
        Label(label, parent, "");
        var s = Ui(name, parent, typeof(Slider)).GetComponent<Slider>();
        // The value is set before the listener is added, so the starting value does not call
        // onChange. The lambda captures s, so the callback receives the slider itself.
        s.value = value;
        s.onValueChanged.AddListener(_ => onChange(s));
        return s;
    }

    static Toggle Toggle(string name, GameObject parent, bool on, Action<Toggle> onChange)
    {
        var t = Ui(name, parent, typeof(Toggle)).GetComponent<Toggle>();
        // As with sliders, the starting state is set before the listener, so it fires no callback.
        t.isOn = on;
        t.onValueChanged.AddListener(_ => onChange(t));
        return t;
    }

    static LocalizeObj Localized(GameObject go, string en, string jp)
    {
        var l = go.AddComponent<LocalizeObj>();
        // Both language labels become children named after the parent with _EN and _JP appended.
        // LocalizeObj holds them, so callers can hang more text under each, as chanceSub does.
        l.EN_Obj = Label(go.name + "_EN", go, en).gameObject;
        l.JP_Obj = Label(go.name + "_JP", go, jp).gameObject;
        return l;
    }

    static void LocalizedText(Text t, string en, string jp)
    {
        var l = t.gameObject.AddComponent<LocalizeText>();
        // Both strings are stored on LocalizeText; the Text keeps whatever text it was created
        // with, often empty.
        l.englishText = en;
        l.japaneseText = jp;
    }

    /// <summary>
    /// By default the box is solid, untagged and on layer 0; the centre and size are local to the
    /// object.
    /// </summary>
    static GameObject Box(string name, GameObject parent, Vector3 centre, Vector3 size, string tag = "Untagged", int layer = 0, bool trigger = false)
    {
        GameObject go = Obj(name, parent, typeof(BoxCollider));
        var box = go.GetComponent<BoxCollider>();
        box.center = centre;
        box.size = size;
        box.isTrigger = trigger;
        go.tag = tag;
        go.layer = layer;
        return go;
    }

    // Fills every GameObject, Text, Image, CanvasGroup (and other component) field that is still
    // empty from the object of the same name.
    static void Wire(object script)
    {
        // Only public instance fields are read.
        foreach (FieldInfo f in script.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
        {
            // A field that already holds an object testing true is skipped, so values Build
            // assigned by hand before calling Wire are kept.
            if (f.GetValue(script) is UnityEngine.Object o && o) continue;
            // Fields with no object of the same name keep their value.
            if (!named.TryGetValue(f.Name, out GameObject go)) continue;
            // GameObject fields take the object itself. Component fields take the result of
            // GetComponent<T> for the field's type, called through reflection. That result can be
            // empty when the object lacks the component. Other field types, arrays included, are
            // left alone.
            if (f.FieldType == typeof(GameObject)) f.SetValue(script, go);
            else if (typeof(Component).IsAssignableFrom(f.FieldType))
                f.SetValue(script, typeof(GameObject).GetMethod("GetComponent", Type.EmptyTypes).MakeGenericMethod(f.FieldType).Invoke(go, null));
        }
    }

    /// <summary>
    /// Eleven names for stage indices 0 to 10, so Stage requires MoveCamera.MAXLEVEL to be at most
    /// 10.
    /// </summary>
    static readonly string[] stageNames = { "Midnight", "Dawn", "Morning", "Noon", "Afternoon", "Dusk", "Sunset", "Twilight", "Evening", "Night", "Aurora" };

    static ColorList Stage(int i)
    {
        // k runs from 0 at stage 0 to 1 at stage 10. Stage 5 gives k = 0.5, so bakedColor red is
        // 0.75, fogDistance is 45/10000 = 0.0045, bloomThreshold is 0.75, bloomIntensity is 1.5
        // and snowValue is 350. isSun covers stages 2 to 7 and isStar covers 0, 1 and 8 to 10, so
        // exactly one of the two is true per stage.
        float k = i / 10f;
        return new ColorList
        {
            colorName = stageNames[i],
            bakedColor = new Color(0.5f + k / 2, 0.5f, 0.6f),
            isSun = i >= 2 && i <= 7,
            isStar = i <= 1 || i >= 8,
            snowValue = 100 + 50 * i,
            ambientColor = new Color(0.4f + k / 2, 0.4f + k / 3, 0.5f),
            topColor = new Color(0.1f + k * 0.6f, 0.3f, 0.8f - k * 0.5f),
            bottomColor = new Color(0.8f, 0.7f - k * 0.3f, 0.6f),
            fogColor = new Color(0.7f, 0.75f, 0.8f - k * 0.3f),
            fogDistance = (40 + i) / 10000f,
            bloomColor = new Color(1f, 0.9f, 0.8f),
            bloomThreshold = (70 + i) / 100f,
            bloomIntensity = (10 + i) / 10f,
            bloomSoftness = 0.5f,
            lightMap = new Texture2D(1, 1) { name = "Lightmap" + i },
        };
    }

    public static void Build(bool debug)
    {
        // A fresh table per build keeps Wire from picking up objects of an earlier build.
        named = new Dictionary<string, GameObject>();

        // ---- managers (MainScript first: its Awake switches the logs on or off) ----
        var main = Obj("MainScript", null, typeof(MainScript)).GetComponent<MainScript>();
        Obj("DontDestroyManager", null, typeof(DontDestroyManager));
        var debugManager = Obj("DebugManager", null, typeof(DebugManager)).GetComponent<DebugManager>();
        // The flag comes from Program's debug argument. The debugToggle below starts from the same
        // value.
        debugManager.isDebug = debug;
        Obj("DataManager", null, typeof(DataManager));
        Obj("AnalyticsManager", null, typeof(AnalyticsManager));
        var levels = Obj("LevelManager", null, typeof(LevelManager)).GetComponent<LevelManager>();
        // Eleven distances, one per stage index 0 to 10.
        levels.levelUpDistance = new[] { 0, 500, 1000, 1500, 2000, 2500, 3000, 4000, 5000, 6000, 8000 };
        // grade 11 is the top: nothing is sold there, so no one reaches its price
        levels.speedPrice = new[] { 0, 100, 200, 400, 600, 800, 1000, 1300, 1600, 2000, 2500, int.MaxValue };
        // Both price tables have twelve entries for grades 0 to 11 and hold the same numbers.
        levels.timePrice = new[] { 0, 100, 200, 400, 600, 800, 1000, 1300, 1600, 2000, 2500, int.MaxValue };
        var colors = Obj("ColorManager", null, typeof(ColorManager)).GetComponent<ColorManager>();
        // One ColorList per stage, indices 0 to MAXLEVEL, made by Stage.
        colors.worldColorList = Enumerable.Range(0, MoveCamera.MAXLEVEL + 1).Select(Stage).ToArray();
        GameObject soundObj = Obj("SoundManager", null, typeof(SoundManager));
        var sound = soundObj.GetComponent<SoundManager>();
        // The three sources are children named after their fields and are set by reflection.
        foreach (string s in new[] { "audioBGM", "audioSE", "audioWind" })
            typeof(SoundManager).GetField(s).SetValue(sound, Obj(s, soundObj, typeof(AudioSource)).GetComponent<AudioSource>());
        // Each public AudioClip field gets a clip named after the field. Each AudioClip[] field
        // gets two clips named with 0 and 1 appended, for example a field "x" gets "x0" and "x1".
        foreach (FieldInfo f in typeof(SoundManager).GetFields())
        {
            if (f.FieldType == typeof(AudioClip)) f.SetValue(sound, new AudioClip(f.Name));
            if (f.FieldType == typeof(AudioClip[])) f.SetValue(sound, new[] { new AudioClip(f.Name + "0"), new AudioClip(f.Name + "1") });
        }
        var system = Obj("SystemManager", null, typeof(SystemManager)).GetComponent<SystemManager>();
        // AdMob sits on the same object as AdManager.
        GameObject adObj = Obj("AdManager", null, typeof(AdManager), typeof(AdMob));
        var ads = adObj.GetComponent<AdManager>();
        var purchase = Obj("InAppPurcahse", null, typeof(InAppPurcahse)).GetComponent<InAppPurcahse>();
        Obj("EventSystem", null, typeof(UnityEngine.EventSystems.EventSystem));

        // ---- camera rig, cameras, player, light, sky ----
        GameObject rig = Obj("cameraParent", null, typeof(MoveCamera));
        // The rig sits at height 20 and the camera 0.25 above it, at 20.25. The player starts at
        // 19.7, just under the rig and 1 ahead.
        rig.transform.position = new Vector3(0, 20, 0);
        var move = rig.GetComponent<MoveCamera>();
        GameObject cam = Obj("mainCamera", rig, typeof(Camera), typeof(FxPro), typeof(Blur), typeof(MotionBlur), typeof(CurvedWorld_Controller));
        cam.tag = "MainCamera";
        cam.transform.localPosition = new Vector3(0, 0.25f, 0);
        cam.GetComponent<Camera>().fieldOfView = 80;
        // Blur and MotionBlur are present but start disabled.
        cam.GetComponent<Blur>().enabled = false;
        cam.GetComponent<MotionBlur>().enabled = false;
        Obj("subCamera", rig, typeof(Camera)).SetActive(false);
        // The UI camera stands 1000 units behind the origin, away from the world.
        Obj("UICamera", null, typeof(Camera)).transform.position = new Vector3(0, 0, -1000);

        // The player is a 1.5-unit trigger cube tagged Player on PlayerLayer.
        GameObject player = Box("player", null, Vector3.zero, new Vector3(1.5f, 1.5f, 1.5f), "Player", PlayerLayer, true);
        player.transform.position = new Vector3(0, 19.7f, 1);
        player.AddComponent<Animator>();
        player.AddComponent<PlayerScript>();
        player.AddComponent<BaldEagleLiteCharacterScript>();
        player.AddComponent<BaldEagleLiteUserControllerScript>();
        Obj("Body", player, typeof(SkinnedMeshRenderer));
        Obj("playerLight", player, typeof(Light));

        Obj("Directional Light", null, typeof(Light));
        GameObject sun = Obj("sun", null, typeof(MeshRenderer), typeof(LookAtCam));
        sun.transform.position = new Vector3(0, 300, 2000);
        sun.GetComponent<LookAtCam>().isXrock = true;
        Obj("star", null);
        GameObject snow = Obj("snowParticle", null, typeof(PAParticleField), typeof(PrticleFollowCamera));
        // The snow follows the camera rig, not the player.
        snow.GetComponent<PrticleFollowCamera>().target = rig;

        // Six bare objects with only a transform, named for the world's groups of objects.
        foreach (string box in new[] { "groundBox", "mountainBox", "houseBox", "animalBox", "treeBox", "bushBox" }) Obj(box, null);

        // ---- UI ----
        GameObject canvas = Ui("canvas", null);
        Anchor(canvas, 0, 0, 1, 1);

        GameObject titlePanel = Group("titlePanel", canvas);
        // Tapping anywhere on the title calls DisplayStageSelect; the logo and blinking text are
        // children of that button.
        GameObject title = Btn("title", titlePanel, () => move.DisplayStageSelect());
        var logo = Ui("titleLogo", title, typeof(Image), typeof(LocalizeImage)).GetComponent<LocalizeImage>();
        logo.englishImage = new Sprite("logo_EN");
        logo.japaneseImage = new Sprite("logo_JP");
        Label("tapToStart", title, "TAP TO START").gameObject.AddComponent<BlinkUI>().color2 = new Color(1, 1, 1, 0.2f);
        GameObject stageSelect = Ui("stageSelect", titlePanel, typeof(Image), typeof(SwipeSelectStage));
        Anchor(stageSelect, 0, 0.4f, 1, 0.6f);
        Label("levelText_stageSelect", stageSelect, "");
        Label("rateText_stageSelect", stageSelect, "");
        // Ten slots; indices 0 and 1 stay empty and 2 to 9 hold images, matching the ally prefab
        // indices filled further down.
        var animals = new GameObject[10];
        for (int i = 2; i < animals.Length; i++) animals[i] = Ui("animalImage" + i, stageSelect, typeof(Image));
        Btn("nextBtn", stageSelect, () => move.SelectStage(true), "NEXT");
        // The lock image is a button of its own and advances the same way as NEXT.
        Btn("nextBtnLockImage", stageSelect, () => move.SelectStage(true));
        Btn("backBtn", stageSelect, () => move.SelectStage(false), "BACK");
        Ui("stageSelectStatusBtnBadge", Btn("OpenStatusBtn", stageSelect, () => main.OpenStatus(), "STATUS"), typeof(Image));
        Btn("OpenSettingBtn", stageSelect, () => main.OpenSetting(), "SETTING");
        Btn("OpenAboutAppBtn", stageSelect, () => main.OpenAboutApp(), "ABOUT");
        Ui("trainingCheckBox", Btn("btnTrainingMode", stageSelect, () => main.ChangeTraining(), "TRAINING"), typeof(Image));
        GameObject debugPanel = Ui("debugPanel", canvas);
        // debugBtn and debugBtn_Close make the same call with the debug panel.
        Btn("debugBtn", stageSelect, () => debugManager.OpenSetting(debugPanel), "DEBUG");

        Ui("letterBox", canvas, typeof(Image));
        Ui("flashPanel", canvas, typeof(Image));
        // Alpha 0 makes Program.Visible hide the blackout and anything under it.
        Ui("blackOutCanvasGroup", canvas, typeof(Image), typeof(CanvasGroup)).GetComponent<CanvasGroup>().alpha = 0;
        GameObject notification = Ui("notification", canvas);
        Label("notificationText_EN", notification, "");
        Label("notificationText_JP", notification, "");
        notification.SetActive(false);

        GameObject tutorialPanel = Ui("tutorialPanel", canvas);
        GameObject selectControl = Ui("selectControlPanel", tutorialPanel);
        LocalizedText(Label("selectControlText", selectControl, ""), "How do you fly?", "操作方法を選んでね");
        // DRAG passes true and TILT passes false; the setting panel's control buttons use the same
        // convention.
        Ui("selectControlFinger", Btn("SelectControlModeBtn_Drag", selectControl, () => move.SelectControlMode(true), "DRAG"), typeof(Image));
        GameObject tilt = Btn("SelectControlModeBtn_Tilt", selectControl, () => move.SelectControlMode(false), "TILT");
        Ui("selectControlPhone", tilt, typeof(Image));
        Ui("selectControlBird", tilt, typeof(Image));
        GameObject tutorialPhone = Ui("tutorialPhone", tutorialPanel, typeof(Image), typeof(CanvasGroup));
        Ui("tutorialFinger", tutorialPhone, typeof(Image)).SetActive(false);
        Ui("tutorialBird", tutorialPhone, typeof(Image)).SetActive(false);
        Ui("tutorialTargetCircle", tutorialPanel, typeof(Image), typeof(CanvasGroup)).SetActive(false);

        GameObject playPanel = Group("playPanel", canvas);
        Label("distanceText_Play", playPanel, "0M");
        Label("scoreText_Play", playPanel, "0");
        Ui("energyBar", playPanel, typeof(Image));
        Label("timeText", playPanel, "");
        // Top-right corner: 85 to 100 percent of the width and 90 to 100 percent of the height.
        // The training pause button uses the same box.
        Anchor(Btn("PauseBtn", playPanel, () => move.Pause(true)), 0.85f, 0.9f, 1, 1);
        GameObject training = Group("trainingModePanel", canvas);
        Label("trainingModeTextObj", training, "TRAINING MODE");
        Anchor(Btn("PauseBtn_Training", training, () => move.Pause(true)), 0.85f, 0.9f, 1, 1);

        GameObject chance = Ui("chancePanel", canvas);
        LocalizedText(Label("chanceTitleText", chance, ""), "CONTINUE?", "コンティニュー？");
        Ui("chanceTimerBase", chance, typeof(Image));
        Ui("chanceTimerHands", chance, typeof(Image));
        GameObject revive = Btn("chanceReviveBtn", chance, () => move.Revive());
        Ui("chanceVideoImage", revive, typeof(Image));
        Ui("chanceContinueImage", revive, typeof(Image));
        // The LocalizeObj's own labels are empty; the visible captions are the child labels added
        // under each language object.
        LocalizeObj chanceSub = Localized(Ui("chanceSub", revive), "", "");
        Label("chanceSubText_EN", chanceSub.EN_Obj, "Watch a video to fly on");
        Label("chanceSubText_JP", chanceSub.JP_Obj, "動画を見て復活");
        Btn("chanceSkipBtn", chance, () => move.SkipTimer(), "SKIP");
        // The extra CanvasGroup lets the NEXT button be faded on its own.
        Btn("chanceNextBtn", chance, () => move.FinishGame(), "NEXT").AddComponent<CanvasGroup>();

        GameObject pause = Ui("pausePanel", canvas, typeof(Image));
        Anchor(pause, 0, 0, 1, 1);
        Btn("resumeBtn", pause, () => move.Pause(false), "RESUME");
        Btn("homeBtn_Pause", pause, () => main.GoHome(), "HOME");
        Label("countDownText", pause, "");
        Label("distanceText_Pause", pause, "");
        Label("bestDistanceText_Pause", pause, "");

        GameObject result = Group("resultPanel", canvas);
        GameObject info = Group("resultInfoGroup", result);
        GameObject distanceGroup = Group("resultDistanceGroup", info);
        Label("distanceText_Result", distanceGroup, "");
        Label("bestDistanceText_Result", distanceGroup, "");
        // The score group is created inline as the parent of its one label.
        Label("scoreText_Result", Group("resultScoreGroup", info), "");
        GameObject meter = Ui("levelUpMeterGroup", info);
        Label("levelText_Result", meter, "");
        Label("rateText_Result", meter, "");
        Ui("rateMeter_Result", meter, typeof(Image));
        var resultAnimals = new GameObject[10];
        for (int i = 2; i < resultAnimals.Length; i++) resultAnimals[i] = Ui("animalImage_Result" + i, meter, typeof(Image));
        // Each result button gets its own CanvasGroup so it can be faded separately.
        Btn("resultReplayBtn", result, () => main.Retry(), "REPLAY").AddComponent<CanvasGroup>();
        Btn("resultShareBtn", result, () => move.ShareDistance(), "SHARE").AddComponent<CanvasGroup>();
        GameObject resultStatus = Btn("resultStatusBtn", result, () => main.OpenStatus(), "STATUS");
        resultStatus.AddComponent<CanvasGroup>();
        Ui("resultStatusBtnBadge", resultStatus, typeof(Image));
        GameObject video = Btn("resultVideoBtn", result, () => ads.WacthPointVideo());
        video.AddComponent<CanvasGroup>();
        Label("resultVideoRewardText", video, "");
        // The video reward button starts inactive, as do the review panel and the quit panel.
        video.SetActive(false);
        Btn("GoHomeBtn", Group("topBar_Result", result), () => main.GoHome(), "HOME");
        GameObject review = Ui("reviewPanel", canvas);
        LocalizedText(Label("reviewText", review, ""), "Enjoying the flight? Please review us!", "レビューをお願いします！");
        Btn("ReviewBtn_Yes", review, () => main.Review(true), "YES");
        Btn("ReviewBtn_No", review, () => main.Review(false), "NO");
        review.SetActive(false);

        GameObject setting = Ui("settingPanel", canvas, typeof(Image));
        Anchor(setting, 0, 0, 1, 1);
        // Collects the localized setting objects; MoveCamera receives them as settingLocalizeObj.
        var localized = new List<GameObject>();
        localized.Add(Localized(Ui("settingLanguageLabel", setting), "Language", "言語").gameObject);
        Label("settingLanguageBtn_ENText", Btn("settingLanguageBtn_EN", setting, () => main.SetLanguage("EN")), "English");
        Label("settingLanguageBtn_JPText", Btn("settingLanguageBtn_JP", setting, () => main.SetLanguage("JP")), "日本語");
        GameObject performance = Ui("PerfomranceUnit", setting);
        localized.Add(Localized(Ui("settingPerformanceLabel", performance), "Performance", "処理").gameObject);
        localized.Add(Localized(Btn("settingPerformanceBtn_Smooth", performance, () => main.SetPerformance(true)), "Smooth", "なめらか").gameObject);
        localized.Add(Localized(Btn("settingPerformanceBtn_Beautiful", performance, () => main.SetPerformance(false)), "Beautiful", "きれい").gameObject);
        localized.Add(Localized(Ui("settingControlLabel", setting), "Control", "操作").gameObject);
        localized.Add(Localized(Btn("settingControlBtn_Drag", setting, () => main.SetControl(true)), "Drag", "ドラッグ").gameObject);
        localized.Add(Localized(Btn("settingControlBtn_Tilt", setting, () => main.SetControl(false)), "Tilt", "傾き").gameObject);
        Ui("settingControlMobileImage", setting, typeof(Image));
        Ui("settingControlFingerImage", setting, typeof(Image)).SetActive(false);
        Btn("settingBGMBtn", setting, () => main.SetBGMSetting(), "BGM");
        Btn("settingSEBtn", setting, () => main.SetSESetting(), "SE");
        Btn("OpenSettingBtn_Close", setting, () => main.OpenSetting(), "CLOSE");

        GameObject status = Ui("statusPanel", canvas, typeof(Image));
        Anchor(status, 0, 0, 1, 1);
        Label("pointText_Status", status, "");
        // Builds two shop sections, speed and time. Each has a buy button with a "Lock" image
        // child and four labels prefixed with speedUp_ or time_, such as speedUp_PriceText. Both
        // images are named Lock, so the table keeps the time one.
        foreach (var (btn, prefix, buy) in new (string, string, Action)[] { ("speedBtn", "speedUp_", () => main.BuySpeed()), ("timeBtn", "time_", () => main.BuyTime()) })
        {
            Ui("Lock", Btn(btn, status, buy, btn == "speedBtn" ? "SPEED UP" : "TIME UP"), typeof(Image));
            foreach (string part in new[] { "CurrentText", "NextText", "PriceText", "GradeText" }) Label(prefix + part, status, "");
        }
        Label("removeAdsPriceText", Btn("btnRemoveAds", status, () => purchase.BuyNonConsumable()), "");
        Btn("btnRestore", status, () => purchase.RestorePurchases(), "RESTORE");
        Btn("OpenStatusBtn_Close", status, () => main.OpenStatus(), "CLOSE");

        GameObject about = Ui("aboutAppPanel", canvas, typeof(Image));
        Anchor(about, 0, 0, 1, 1);
        Btn("OpenPrivacyPolicyBtn", about, () => system.OpenPrivacyPolicy(), "PRIVACY POLICY");
        Btn("btnTrade", about, () => system.OpenTrade(), "特定商取引法に基づく表記");
        GameObject store = Btn("OpenStoreBtn", about, () => system.OpenStore(true));
        // OSObj holds both store captions as children of the store button.
        var os = store.AddComponent<OSObj>();
        os.iOS_Obj = Label("iOS_Obj", store, "REVIEW ON THE APP STORE").gameObject;
        os.Android_Obj = Label("Android_Obj", store, "REVIEW ON GOOGLE PLAY").gameObject;
        Btn("OpenAboutAppBtn_Close", about, () => main.OpenAboutApp(), "CLOSE");

        GameObject quitPanel = Ui("QuitAppPanel", canvas, typeof(Image));
        Anchor(quitPanel, 0, 0, 1, 1);
        GameObject quit = Ui("QuitAppPopUp", quitPanel);
        LocalizedText(Label("quitText", quit, ""), "Quit the game?", "ゲームを終了しますか？");
        Btn("QuitAppBtn", quit, () => system.QuitApp(), "YES");
        Btn("OpenQuitAppPanelBtn_No", quit, () => system.OpenQuitAppPanel(false), "NO");
        quitPanel.SetActive(false);

        var fps = Label("fpsText", canvas, "");
        // FPS writes to the same Text it sits on.
        fps.gameObject.AddComponent<FPS>().fpsText = fps;

        // ---- debug panel (a development build opens it from debugBtn) ----
        Btn("debugBtn_Close", debugPanel, () => debugManager.OpenSetting(debugPanel), "CLOSE");
        GameObject categories = Ui("categoryBox", debugPanel);
        GameObject lists = Ui("listBox", debugPanel);
        // One list per category; only one is shown at a time.
        GameObject fx = Ui("fxList", lists), game = Ui("gameList", lists), device = Ui("deviceList", lists), colorList = Ui("colorList", lists);
        foreach (GameObject list in new[] { fx, game, device, colorList })
        {
            // category is declared first so the lambda can refer to the button it is assigned to.
            // It is declared inside the loop, so each closure gets its own list and button.
            // "fxList" gives "fxCategoryBtn" and "colorList" gives "colorCategoryBtn". Only fxList
            // starts active.
            GameObject category = null;
            category = Btn(list.name.Replace("List", "") + "CategoryBtn", categories, () => { debugManager.OpenCategory(list); debugManager.ActiveButton(category); });
            list.SetActive(list == fx);
        }
        Slider("fogDistanceSlider", "fogDistanceSliderText", fx, 0, s => debugManager.SliderValueChangeFogDistance(s));
        Slider("lightPowerSlider", "lightPowerSliderText", fx, 1, s => debugManager.SliderValueChangeLightPower(s));
        Toggle("bloomToggle", fx, true, t => debugManager.EnableBloom(t));
        Slider("bloomThresholdSlider", "bloomThresholdValueText", fx, 0, s => debugManager.SliderValueChangeBloomThreshold(s));
        Slider("bloomIntensitySlider", "bloomIntensityValueText", fx, 0, s => debugManager.SliderValueChangeBloomIntensity(s));
        Slider("bloomSoftnessSlider", "bloomSoftnessValueText", fx, 0, s => debugManager.SliderValueChangeBloomSoftness(s));
        Toggle("lensCurveToggle", fx, false, t => debugManager.EnableLensCurve(t));
        Slider("lensCurveSlider", "rensCurveValueText", fx, 0, s => debugManager.SliderValueChangeLensCurve(s));
        Slider("snowSlider", "snowValueText", fx, 0, s => debugManager.SliderChangeSnowValue(s));
        // The starting field of view matches the camera's 80.
        Slider("fieldOfViewSlider", "fieldOfViewText", fx, 80, s => debugManager.SliderChangeFieldOfView(s));
        Btn("ChangeFXBtn", fx, () => main.ChangeFX(), "FX");
        Btn("ChangeFogBtn", fx, () => main.ChangeFog(), "FOG");
        Toggle("curveToggle", fx, true, t => main.ChangeCurve(t));
        Ui("curveHandle", fx, typeof(DragCurvedWorld)).GetComponent<DragCurvedWorld>().CurvedWorldController = cam.GetComponent<CurvedWorld_Controller>();

        Slider("maxSpeedSlider", "maxSpeedText", game, 0, s => debugManager.SliderChangeMaxSpeed(s));
        Slider("minSpeedSlider", "minSpeedText", game, 0, s => debugManager.SliderChangeMinSpeed(s));
        Slider("maxEnergySlider", "maxEnergyText", game, 0, s => debugManager.SliderChangeMaxEnergy(s));
        Toggle("shieldToggle", game, false, t => main.ChangeShield(t));
        Toggle("createTreeToggle", game, true, t => main.ChangeCreateTree(t));
        Btn("StopCameraBtn", game, () => main.StopCamera(), "STOP CAMERA");
        Toggle("boostToggle", game, false, t => main.ChangeBoost(t));
        Toggle("tutorialToggle", game, false, t => main.ChangeTutorial(t));
        Toggle("timelessToggle", game, false, t => main.ChangeTimeless(t));
        Toggle("fpsToggle", game, true, t => main.ChangeFPS(t));
        // Starts from the same debug flag given to DebugManager.
        Toggle("debugToggle", game, debug, t => debugManager.ChangeDebug(t));
        Btn("ChangeTimeEditorBtn", game, () => main.ChangeTimeEditor(), "NEXT TIME");
        Btn("AddLevelBtn_Up", game, () => debugManager.AddLevel(true), "LV+");
        Btn("AddLevelBtn_Down", game, () => debugManager.AddLevel(false), "LV-");
        Btn("ChangeLocalizeBtn_EN", game, () => debugManager.ChangeLocalize("EN"), "EN");
        Btn("ChangeLocalizeBtn_JP", game, () => debugManager.ChangeLocalize("JP"), "JP");
        Btn("Add100000ptBtn", game, () => debugManager.Add100000pt(), "+100000pt");
        Btn("DeleteAllDataBtn", game, () => debugManager.DeleteAllData(), "DELETE ALL DATA");
        Btn("ChangeDeviceOrientationBtn", game, () => debugManager.ChangeDeviceOrientation(), "ORIENTATION");
        Btn("DisplayObjBtn_FPS", game, () => debugManager.DisplayObj(fps.gameObject), "FPS");
        Btn("DisplayObjBtn_Snow", game, () => main.DisplayObj(snow), "SNOW");
        Label("videoAdnetworkText", game, "");

        // Seventeen device info labels, deviceInfoText0 to deviceInfoText16, given to DebugManager
        // as an array after its Wire call.
        var deviceInfo = new Text[17];
        for (int i = 0; i < deviceInfo.Length; i++) deviceInfo[i] = Label("deviceInfoText" + i, device, "");

        foreach (string what in new[] { "camera", "ambient", "fog", "bloom", "playerLight" })
        {
            Btn("SetChangeStringBtn_" + what, colorList, () => debugManager.SetChangeString(what), what.ToUpper());
            // Each colour target gets a button and an image; the playerLight image is named
            // lightColorImage.
            Ui((what == "playerLight" ? "light" : what) + "ColorImage", colorList, typeof(Image));
        }
        GameObject picker = Ui("colorPicker", colorList);
        Ui("colorImg", picker, typeof(Image));
        Label("colorText", picker, "");
        foreach (var (colorName, color) in new[] { ("Red", Color.red), ("Green", Color.green), ("Blue", new Color(0, 0, 1)), ("White", Color.white) })
            Btn("ChangeColorBtn_" + colorName, picker, () => debugManager.ChangeColor(color), colorName.ToUpper());
        // The colour picker starts hidden inside the colour list.
        picker.SetActive(false);
        var inspector = Ui("inspectorBtn", colorList, typeof(InspectorBtn)).GetComponent<InspectorBtn>();
        // The inspector buttons copy and exchange between stage 1 and stage 2.
        inspector.fromNo = 1;
        inspector.toNo = 2;
        Btn("CopyPasteBtn", inspector.gameObject, () => inspector.CopyPaste(), "COPY 1 TO 2");
        Btn("ExchangeBtn", inspector.gameObject, () => inspector.Exchange(), "EXCHANGE 1 AND 2");
        Btn("ChangeTimeEditorBtn_Inspector", inspector.gameObject, () => inspector.ChangeTimeEditor(), "NEXT TIME");
        Btn("ChangeLightMapBtn", inspector.gameObject, () => inspector.ChangeLightMap(), "NEXT LIGHTMAP");
        Btn("ChangeGroundActiveBtn", inspector.gameObject, () => inspector.ChangeGroundActive(), "GROUND SLOTS");
        // The whole debug panel is built, then hidden until debugBtn is used.
        debugPanel.SetActive(false);

        // ---- prefabs, kept under an inactive holder ----
        GameObject holder = Obj("Prefabs", null);
        // Moves an object under the prefab holder and returns it, for chaining inside expressions.
        GameObject Prefab(GameObject go) { go.transform.SetParent(holder.transform); return go; }

        GameObject Ground(string name, params Vector3[] slots)
        {
            // The ground box is 200 by 100 with its top face at the object's origin, tagged Ground
            // on GroundLayer.
            GameObject g = Box(name, null, new Vector3(0, -0.5f, 0), new Vector3(200, 1, 100), "Ground", GroundLayer);
            if (slots.Length > 0)
            {
                g.AddComponent<ChildObjPos>();
                for (int i = 0; i < slots.Length; i++)
                {
                    GameObject slot = Obj("slot" + i, g);
                    slot.transform.localPosition = slots[i];
                    // Slots on the left side (x < 0) turn 90 degrees and the rest turn -90. For
                    // example (-25,0,-20) turns 90 and (25,0,20) turns -90.
                    slot.transform.localEulerAngles = new Vector3(0, slots[i].x < 0 ? 90 : -90, 0);
                }
                // Setup is sent only after all slot children exist, and only to grounds that have
                // slots; ForestGround01 gets no ChildObjPos.
                g.SendMessage("Setup");
            }
            return Prefab(g);
        }
        main.groundPrefab = new[] { Ground("Ground01", new Vector3(-25, 0, -20), new Vector3(25, 0, 20)), Ground("Ground02", new Vector3(-28, 0, 10), new Vector3(28, 0, -25), new Vector3(-30, 0, 35)) };
        main.forestGroundPrefab = new[] { Ground("ForestGround01") };
        // Two mountains at x 45 and -45, named Mountain01 and Mountain02. Each is a 20-high box
        // resting on the ground line on GroundLayer.
        main.mountainPrefab = new[] { 45f, -45f }.Select((x, i) => Prefab(Box("Mountain0" + (i + 1), null, new Vector3(x, 10, 0), new Vector3(20, 20, 100), "Mountain", GroundLayer))).ToArray();

        GameObject House(string name)
        {
            // An 8-unit solid cube centred at height 4, so it stands on y = 0.
            GameObject h = Box(name, null, new Vector3(0, 4, 0), new Vector3(8, 8, 8));
            h.AddComponent<MeshRenderer>();
            return Prefab(h);
        }
        main.housePrefab = new[] { House("House01"), House("House02"), House("House03"), House("House04") };
        // Extra children go on particular houses: lights on the first, hidden smoke on the second,
        // and an owl position at height 9 on the fourth, just above its 8-unit box.
        Obj("Illumination", main.housePrefab[0], typeof(MeshRenderer), typeof(BlinkLight));
        Obj("SmokeParticle", main.housePrefab[1]).SetActive(false);
        Obj("owlPos", main.housePrefab[3]).transform.localPosition = new Vector3(0, 9, 0);
        main.treePrefab = new[] { "Tree01", "Tree02", "ForestTree" }.Select(n =>
        {
            // Trees are thin 8-unit-high colliders resting on the ground.
            GameObject t = Box(n, null, new Vector3(0, 4, 0), new Vector3(1.5f, 8, 1.5f));
            t.AddComponent<TreeScript>();
            return Prefab(t);
        }).ToArray();
        // Bushes get no collider, only PropsScript.
        main.bushPrefab = new[] { "Bush01", "Bush02" }.Select(n => Prefab(Obj(n, null, typeof(PropsScript)))).ToArray();

        GameObject enemy = Box("EnemyBird", null, Vector3.zero, new Vector3(2, 1.5f, 2), "Enemy");
        enemy.AddComponent<Animator>();
        enemy.AddComponent<EnemyScript>();
        // Distance -20 is handed to AutoActiveFalse.
        enemy.AddComponent<AutoActiveFalse>().distance = -20;
        var clamp = enemy.AddComponent<ClampPosition>();
        // Enemy height is held between 1 and 40; move.clampHeight is also 40.
        clamp.isClampY = true;
        clamp.minY = 1;
        clamp.maxY = 40;
        main.enemyBirdPrefab = Prefab(enemy);
        GameObject Ally(string name, AllyScript.AnimalType type, int points, float lift)
        {
            // A 3-unit cube raised by lift and tagged Ally on AllyLayer.
            GameObject a = Box(name, null, new Vector3(0, lift, 0), new Vector3(3, 3, 3), "Ally", AllyLayer);
            a.AddComponent<Animator>();
            var ally = a.AddComponent<AllyScript>();
            ally.animalType = type;
            ally.myPoint = points;
            return Prefab(a);
        }
        main.allyBirdPrefab = Ally("AllyBird", AllyScript.AnimalType.BIRD, 10, 0);
        var kinds = new[] { AllyScript.AnimalType.RABBIT, AllyScript.AnimalType.FOX, AllyScript.AnimalType.OWL, AllyScript.AnimalType.DEER,
                            AllyScript.AnimalType.GOAT, AllyScript.AnimalType.WOLF, AllyScript.AnimalType.BOAR, AllyScript.AnimalType.BEAR };
        main.allyPrefab = new GameObject[10];
        // Names come from the enum in title case: RABBIT gives "Rabbit". Points are 10 times the
        // index, so index 2 (Rabbit) gives 20 and index 9 (Bear) gives 90. Indices 0 and 1 stay
        // empty.
        for (int i = 2; i < 10; i++) main.allyPrefab[i] = Ally(kinds[i - 2].ToString().Substring(0, 1) + kinds[i - 2].ToString().Substring(1).ToLower(), kinds[i - 2], 10 * i, 1.5f);
        main.pointTextPrefab = Prefab(Ui("PointText", null, typeof(Text)));
        main.stageNameTextPrefab = Prefab(Ui("StageNameText", null, typeof(Text)));
        // The holder is deactivated only after every prefab is parented. Each Ground's Setup
        // message was sent earlier, before this.
        holder.SetActive(false);

        // ---- what the Inspector holds ----
        main.windowMat = new Material("Window");
        // These fields are filled by hand before Wire(main), so Wire skips them.
        main.playerMat = new Material("Player");
        main.sunMat = new Material("Sun");
        main.gradientSkybox = new Material("Skybox");
        // _FxPro is the FxPro on the main camera.
        main._FxPro = cam.GetComponent<FxPro>();
        main.checkOn = new Sprite("checkOn");
        main.checkOff = new Sprite("checkOff");
        main.storeLinkText = "";
        main.vineLinkText = "";
        // Fills MainScript's remaining object and component fields by name.
        Wire(main);

        move.minSpeed = 3;
        move.topSpeed = 15;
        move.fullEnergyColor = new Color(0.5f, 0.8f, 1f);
        move.emptyEnergyColor = new Color(1f, 0.2f, 0.2f);
        move.clampHeight = 40;
        move.clampWidth = 30;
        // The masks are built from the layer numbers used on the boxes above.
        move.groundLayer = 1 << GroundLayer;
        move.playerLayer = 1 << PlayerLayer;
        move.allyLayer = 1 << AllyLayer;
        move.multipleSpeed = 3;
        // The same arrays whose indices 2 to 9 line up with main.allyPrefab.
        move.animalImage = animals;
        move.animalImage_Result = resultAnimals;
        move.settingLocalizeObj = localized.ToArray();
        move.CurvedWorldController = cam.GetComponent<CurvedWorld_Controller>();
        Wire(move);

        debugManager.deviceInfoText = deviceInfo;
        Wire(debugManager);
        Wire(system);
        // inspector.grounds refers to the same array as main.groundPrefab, not a copy.
        inspector.grounds = main.groundPrefab;
    }
}
