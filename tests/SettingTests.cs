/*
 * Checks the settings panel: that it shows the saved choices, writes each new choice to
 * PlayerPrefs, and that the game follows it in language, light, FxPro, control and sound. On and
 * Off are the two button colours: black for a selected choice, and black at alpha 50/255 for one
 * not selected. OpenSettings launches, taps the title and opens the panel, then waits 0.5 s for
 * it.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityHost;
using Xunit;

public class SettingTests : GameTest
{
    static readonly Color On = Color.black, Off = new Color(0, 0, 0, 50f / 255f);
    static Color Colour(string name) => Obj(name).GetComponent<Image>().color;

    void OpenSettings()
    {
        Launch();
        Do("press title", "wait 1", "press OpenSettingBtn", "wait 0.5");
    }

    [Fact]
    public void TheSettingsShowTheSavedChoicesAndClosingBringsTheTitleBack()
    {
        // PERFORMANCE 1 is Smooth and CONTROL 0 is Tilt, so those buttons must show On, along with
        // JP and the sound effects. BGM 0 shows Off.
        PlayerPrefs.SetString("LANGUAGE", "JP");
        PlayerPrefs.SetInt("PERFORMANCE", 1);
        PlayerPrefs.SetInt("CONTROL", 0);
        PlayerPrefs.SetInt("BGM", 0);
        OpenSettings();

        Assert.False(Shown("titlePanel"));
        Assert.Equal(new[] { On, Off, On, Off, On, Off, On },
            new[] { "settingLanguageBtn_JP", "settingLanguageBtn_EN", "settingPerformanceBtn_Smooth", "settingPerformanceBtn_Beautiful",
                    "settingControlBtn_Tilt", "settingControlBtn_Drag", "settingSEBtn" }.Select(Colour));
        Assert.Equal(Off, Colour("settingBGMBtn"));
        Do("press OpenSettingBtn_Close");
        Assert.False(Shown("settingPanel"));
        Assert.True(Shown("titlePanel"));
    }

    [Fact]
    public void OnALowEndPhoneThePerformanceChoiceIsHidden()
    {
        // With 256 of graphics memory, the performance choice is hidden.
        Device.GraphicsMemorySize = 256;
        OpenSettings();
        Assert.False(Shown("PerfomranceUnit"));
    }

    [Fact]
    public void TheLanguageIsSavedAndTheTextsFollowIt()
    {
        OpenSettings();
        Do("press settingLanguageBtn_JP");

        Assert.Equal("JP", PlayerPrefs.GetString("LANGUAGE"));
        Assert.Equal(On, Colour("settingLanguageBtn_JP"));
        Assert.All(Move.settingLocalizeObj.Select(o => o.GetComponent<LocalizeObj>()), l => Assert.True(l.JP_Obj.activeSelf && !l.EN_Obj.activeSelf));
        // In JP, StringLocalizeText gives back its second, Japanese argument.
        Assert.Equal("購入済み", SystemManager.Instance.StringLocalizeText("Purchased", "購入済み"));

        // A relaunch reads the saved language, so the title logo and the quit popup are Japanese.
        Launch();
        Assert.Equal("logo_JP", Obj("titleLogo").GetComponent<Image>().sprite.name);
        Do("key Escape");
        Assert.Equal("ゲームを終了しますか？", Text("quitText"));
    }

    [Fact]
    public void SmoothPerformanceSwitchesTheLightAndFxProOff()
    {
        OpenSettings();
        Do("press settingPerformanceBtn_Smooth");
        // Smooth saves 1 and switches off the player light and FxPro. Beautiful saves 0 and turns
        // both back on.
        Assert.Equal(1, PlayerPrefs.GetInt("PERFORMANCE"));
        Assert.False(Main.playerLight.gameObject.activeSelf);
        Assert.False(Main._FxPro.enabled);

        Do("press settingPerformanceBtn_Beautiful");
        Assert.Equal(0, PlayerPrefs.GetInt("PERFORMANCE"));
        Assert.True(Main.playerLight.gameObject.activeSelf);
        Assert.True(Main._FxPro.enabled);
    }

    [Fact]
    public void ControlIsSavedWithItsAnimationAndTheNextRunSteersThatWay()
    {
        OpenSettings();
        Do("press settingControlBtn_Drag");
        // Drag saves 1. Its finger animation shows at once and is gone after 2.5 s.
        Assert.Equal(1, PlayerPrefs.GetInt("CONTROL"));
        Assert.True(Shown("settingControlFingerImage"));
        Do("wait 2.5");
        Assert.False(Shown("settingControlFingerImage"));

        Do("press settingControlBtn_Tilt", "wait 0.4");
        Assert.Equal(0, PlayerPrefs.GetInt("CONTROL"));
        // Tilt saves 0 and turns the phone image to 340 degrees within 0.4 s.
        Assert.Equal(340f, Obj("settingControlMobileImage").transform.eulerAngles.z, 0);
        // The next run obeys the tilt choice: a sideways tilt of 0.4 gives powerX 0.4.
        Do("press OpenSettingBtn_Close", "press stageSelect", "tilt 0.4 0 -1", "wait 0.2");
        Assert.Equal(0.4f, Move.powerX, 2);
    }

    [Fact]
    public void WithTheSoundsOffNothingPlays()
    {
        OpenSettings();
        Do("press settingSEBtn", "press settingBGMBtn");
        Assert.Equal((0, 0), (PlayerPrefs.GetInt("SE"), PlayerPrefs.GetInt("BGM")));
        Assert.Equal(Off, Colour("settingSEBtn"));

        // The count taken before the run must not grow through a start, a pause and a resume, and
        // the music must stay silent.
        int played = SE.played.Count;
        Do("press OpenSettingBtn_Close", "press stageSelect", "wait 0.5", "press PauseBtn", "press resumeBtn", "wait 2");
        Assert.Equal(played, SE.played.Count);
        Assert.False(SoundManager.Instance.audioBGM.isPlaying);
    }
}
