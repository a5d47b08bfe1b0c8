/*
 * Tests for the debug panel that a debug launch provides. OpenPanel launches in debug mode, leaves
 * the title and opens the panel. The tests then switch categories and press buttons, set sliders
 * and toggles or drag the curve handle by name, and check the render settings, the FxPro and
 * curved-world components, PlayerPrefs and the stage colour list that the tools change. Some
 * changes only show once the panel is closed and a stage is started, so those tests close it and
 * start play before checking.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;
using Xunit;

public class DebugTests : GameTest
{
    static DebugManager Tools => DebugManager.Instance;

    /// <summary>
    /// The wait lets the title transition finish before the debug button is pressed.
    /// </summary>
    void OpenPanel()
    {
        Launch(debug: true);
        Do("press title", "wait 1", "press debugBtn");
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void OnlyADevelopmentBuildShowsTheDebugButtonAndWritesLogs(bool debug)
    {
        Launch(debug: debug);
        // A non-debug launch hides the button and writes no log lines at all, including the
        // screen-height line.
        Assert.Equal(debug, Main.debugBtn.activeSelf);
        Assert.Equal(debug, logs.Contains("log: Screen.heightは1920"));
    }

    [Fact]
    public void ThePanelStopsTimeAndFillsItsLabelsSwatchesAndDeviceLines()
    {
        OpenPanel();
        // Opening the panel sets the time scale to 0; closing it restores 1.
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(RenderSettings.fogDensity + "", Text("fogDistanceSliderText"));
        Assert.Equal("0.71", Text("bloomThresholdValueText"));
        Assert.Equal(RenderSettings.fogColor, Tools.fogColorImage.color);
        Assert.All(Tools.deviceInfoText, t => Assert.NotEqual("", t.text));

        Do("press colorCategoryBtn");
        Assert.True(Shown("colorList"));
        Assert.False(Shown("fxList"));
        // The chosen category's button is fully opaque and the other three are dimmed to half
        // alpha; the colour category is the last child here.
        Assert.Equal(new[] { 0.5f, 0.5f, 0.5f, 1f }, Tools.categoryBox.transform.Cast<Transform>().Select(t => t.GetComponent<Image>().color.a));
        Do("press debugBtn_Close");
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void TheColourPickerAppliesTheColourToWhatWasChosenAndSetsFxProUpAgain()
    {
        OpenPanel();
        Do("press colorCategoryBtn", "press SetChangeStringBtn_fog");
        // The chosen target is shown as its name, a colon and its current RGBA hex.
        Assert.Equal("fog:#" + ColorUtility.ToHtmlStringRGBA(RenderSettings.fogColor), Text("colorText"));
        int inits = Main._FxPro.initCount;

        Do("press ChangeColorBtn_Red");
        Assert.Equal(Color.red, RenderSettings.fogColor);
        Assert.Equal(Color.red, Tools.fogColorImage.color);
        Assert.Equal("fog:#FF0000FF", Text("colorText"));
        // Each colour change reinitialises FxPro exactly once.
        Assert.Equal(inits + 1, Main._FxPro.initCount);
    }

    [Fact]
    public void SlidersSetTheirValuesAndRoundTheirLabelsUp()
    {
        OpenPanel();
        Do("set fogDistanceSlider 0.00123", "set lightPowerSlider 1.234", "set snowSlider 12.9", "set fieldOfViewSlider 70.6");
        // The snow particle count takes the whole part of 12.9, which is 12, and the field of view
        // 70.6 becomes 70.
        Assert.Equal((0.00123f, 1.234f, 12, 70f), (RenderSettings.fogDensity, Main.playerLight.intensity, Main.snowParticle.GetComponent<PAParticleField>().particleCount, Camera.main.fieldOfView));
        // The fog label rounds 0.00123 up to "0.0013" and the light label rounds 1.234 up to
        // "1.24".
        Assert.Equal(new[] { "0.0013", "1.24", "12", "70" }, new[] { "fogDistanceSliderText", "lightPowerSliderText", "snowValueText", "fieldOfViewText" }.Select(Text));
        Do("press gameCategoryBtn", "set maxSpeedSlider 9.7");
        // 9.7 gives a max speed of 9, shown as "9km".
        Assert.Equal((9f, "9km"), (Move.maxSpeed, Text("maxSpeedText")));
    }

    [Fact]
    public void TheToolsTogglesAndButtons()
    {
        PlayerPrefs.SetInt("TOTAL_POINT", 5);
        OpenPanel();
        Do("set bloomToggle off", "set lensCurveToggle on", "press gameCategoryBtn", "press ChangeDeviceOrientationBtn", "press AddLevelBtn_Up", "press ChangeLocalizeBtn_JP", "press Add100000ptBtn");
        Assert.False(Main._FxPro.BloomEnabled);
        Assert.True(Main._FxPro.LensCurvatureEnabled);
        Assert.Equal((ScreenOrientation.LandscapeLeft, 60f), (Screen.orientation, Camera.main.fieldOfView));
        // The level goes from 1 to 2, the language is stored as "JP", and 100000 points are added
        // to the 5 saved to give 100005.
        Assert.Equal((2, "JP", 100005), (PlayerPrefs.GetInt("LEVEL"), PlayerPrefs.GetString("LANGUAGE"), PlayerPrefs.GetInt("TOTAL_POINT")));
        Assert.Contains(SoundManager.Instance.SE_Bell, SE.played);

        // With the debug toggle off, Delete All Data clears PlayerPrefs, including LEVEL.
        Do("set debugToggle off", "press DeleteAllDataBtn");
        Assert.False(Tools.isDebug);
        Assert.False(PlayerPrefs.HasKey("LEVEL"));
    }

    [Fact]
    public void WithTheShieldNothingCrashesAndTimelessNothingDrains()
    {
        // A saved best makes the 12 s run end in a crash check rather than being a first run. With
        // the shield a crash leaves play going, and with timeless the energy stays at its maximum.
        PlayerPrefs.SetInt("BEST_DISTANCE", 100);
        OpenPanel();
        Do("press gameCategoryBtn", "set shieldToggle on", "set timelessToggle on", "press debugBtn_Close", "press stageSelect", "wait 12");
        Move.Crash();
        Assert.Equal(MoveCamera.GameState.Play, Move.state);
        Assert.Equal(Move.maxEnergy, Move.energy);
    }

    [Fact]
    public void TheGameSwitches()
    {
        OpenPanel();
        // Fog off, curve off, tree creation off, tutorial on, the frame rate capped at 30, snow
        // hidden and the time editor stepping the start stage to 2, which also applies that
        // stage's fog colour.
        Do("press ChangeFXBtn", "press ChangeFogBtn", "set curveToggle off", "press gameCategoryBtn", "set createTreeToggle off", "set tutorialToggle on", "set fpsToggle off", "press DisplayObjBtn_Snow", "press ChangeTimeEditorBtn");
        Assert.Equal(1, PlayerPrefs.GetInt("PERFORMANCE"));
        Assert.False(Main._FxPro.enabled);
        Assert.False(RenderSettings.fog);
        Assert.False(Move.CurvedWorldController.enabled);
        Assert.False(Main.isCreateTree);
        Assert.True(Main.isTutorialMode);
        Assert.Equal(30, Application.targetFrameRate);
        Assert.False(Main.snowParticle.activeSelf);
        Assert.Equal(2, Main.startStageNo);
        Assert.Equal(ColorManager.Instance.worldColorList[2].fogColor, RenderSettings.fogColor);

        Do("set tutorialToggle off", "set boostToggle on", "press debugBtn_Close", "press stageSelect");
        // With boost on, a newly started run is already at about 50 speed, and motion blur is on.
        Assert.InRange(Move.speed, 49f, 50f);
        Assert.True(Camera.main.GetComponent<MotionBlur>().enabled);
        Do("press debugBtn", "press gameCategoryBtn", "press StopCameraBtn");
        Assert.False(Move.enabled);
    }

    [Fact]
    public void TheInspectorExchangesAndCopiesStageColours()
    {
        OpenPanel();
        ColorList[] stages = ColorManager.Instance.worldColorList;
        Color dawnFog = stages[1].fogColor;
        // Exchange swaps stage entries 1 and 2, so the Dawn fog colour moves to index 2.
        Do("press colorCategoryBtn", "press ExchangeBtn");
        Assert.Equal(("Morning", "Dawn"), (stages[1].colorName, stages[2].colorName));
        Assert.Equal(dawnFog, stages[2].fogColor);

        // Copy-paste puts a copy of entry 1 into entry 2: the names match but the two are separate
        // objects.
        Do("press CopyPasteBtn");
        Assert.Equal(("Morning", "Morning"), (stages[1].colorName, stages[2].colorName));
        Assert.NotSame(stages[1], stages[2]);
        Do("press ChangeLightMapBtn", "press ChangeGroundActiveBtn");
        Assert.Same(stages[2].lightMap, LightmapSettings.lightmaps[0].lightmapFar);
        Assert.True(Main.groundPrefab[0].transform.GetChild(0).gameObject.activeSelf);
    }

    [Fact]
    public void DraggingTheHandleBendsTheWorldAUnitPer100PixelsWithin10()
    {
        OpenPanel();
        Do("drag curveHandle 250 -120");
        // Each 100 px of drag is one unit of bend: 250 px across gives Y −2.5 and −120 px down
        // gives X −1.2.
        Assert.Equal((-1.2f, -2.5f), (Move.CurvedWorldController._V_CW_Bend_X, Move.CurvedWorldController._V_CW_Bend_Y));
        Do("drag curveHandle 3000 0");
        // 3000 px across would be −30, but the bend is held at −10.
        Assert.Equal(-10f, Move.CurvedWorldController._V_CW_Bend_Y);
    }
}
