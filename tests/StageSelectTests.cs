/*
 * Covers launching and the stage select. It checks the defaults saved on a first launch and the
 * values kept on later ones, the level and meter texts, and the stage shown after the title tap
 * with its ColorManager colours. It also checks the swipes and buttons that change the stage, and
 * the locks on stages above the level. Device properties are set before Launch so that the game
 * reads them as it starts.
 */
using System.Linq;
using UnityEngine;
using UnityHost;
using UnityStandardAssets.ImageEffects;
using Xunit;

public class StageSelectTests : GameTest
{
    [Fact]
    public void AFirstLaunchSavesTheDefaultsAndStartsTheTutorial()
    {
        // A Japanese device makes the first launch save LANGUAGE as "JP". With 256 of graphics
        // memory, PERFORMANCE is saved as 1.
        Device.Language = SystemLanguage.Japanese;
        Device.GraphicsMemorySize = 256;
        Launch(firstLaunch: true);

        Assert.Equal("JP", PlayerPrefs.GetString("LANGUAGE"));
        foreach (string on in new[] { "PERFORMANCE", "CONTROL", "BGM", "SE", "LEVEL", "SPEED_LEVEL", "TIME_LEVEL" })
            Assert.Equal(1, PlayerPrefs.GetInt(on));
        foreach (string zero in new[] { "TOTAL_DISTANCE", "TOTAL_POINT", "PLAY_COUNT", "POINT_VIDEO_COUNT", "REVIVE_VIDEO_COUNT" })
            Assert.Equal(0, PlayerPrefs.GetInt(zero));
        // A first launch runs the tutorial, sets maxTownGroundCount to 15 and hides the training
        // button.
        Assert.True(Main.isTutorialMode);
        Assert.Equal(15, LevelManager.Instance.maxTownGroundCount);
        Assert.False(Main.btnTrainingMode.activeSelf);
    }

    [Fact]
    public void ALaterLaunchKeepsWhatWasSaved()
    {
        PlayerPrefs.SetString("LANGUAGE", "EN");
        PlayerPrefs.SetInt("PERFORMANCE", 0);
        PlayerPrefs.SetInt("LEVEL", 4);
        // The same device settings as a first launch, but saved values exist, so they are kept
        // instead of being overwritten.
        Device.Language = SystemLanguage.Japanese;
        Device.GraphicsMemorySize = 256;
        Launch();

        Assert.Equal("EN", PlayerPrefs.GetString("LANGUAGE"));
        Assert.Equal(0, PlayerPrefs.GetInt("PERFORMANCE"));
        Assert.Equal(4, Move.playerLevel);
        Assert.False(Main.isTutorialMode);
        Assert.True(Main.btnTrainingMode.activeSelf);
    }

    [Theory]
    [InlineData(4, "LV.4", "120M / 2000M")]
    [InlineData(10, "LV.MAX", "MAX/MAX")]
    public void TheStageSelectShowsTheLevelAndItsMeter(int level, string levelText, string rateText)
    {
        PlayerPrefs.SetInt("LEVEL", level);
        PlayerPrefs.SetInt("TOTAL_DISTANCE", 120);
        Launch();
        Do("press title", "wait 1");

        Assert.Equal(levelText, Text("levelText_stageSelect"));
        Assert.Equal(rateText, Text("rateText_stageSelect"));
    }

    [Fact]
    public void TheTitleTapShowsTheStageOfTheLevelWithItsSky()
    {
        PlayerPrefs.SetInt("LEVEL", 3);
        Launch();
        // The blur is on at the title and off once the stage select shows.
        Assert.True(Camera.main.GetComponent<Blur>().enabled);

        Do("press title", "wait 1");

        // LEVEL 3 picks worldColorList[3]. The fog, sky, bloom, lightmap, window emission, sun,
        // stars and snow must all match it.
        ColorList stage = ColorManager.Instance.worldColorList[3];
        Assert.False(Camera.main.GetComponent<Blur>().enabled);
        Assert.True(Shown("letterBox"));
        Assert.Equal("Noon", Text("StageNameText(Clone)"));
        Assert.True(Shown("animalImage3"));
        Assert.False(Shown("animalImage2"));
        Assert.Equal(stage.fogColor, RenderSettings.fogColor);
        Assert.Equal(stage.topColor, Main.gradientSkybox.GetColor("_Color1"));
        Assert.Equal(stage.bloomColor, Main._FxPro.BloomParams.BloomTint);
        Assert.Same(stage.lightMap, LightmapSettings.lightmaps[0].lightmapFar);
        // The window emission is the window colour scaled by its intensity.
        Assert.Equal(stage.windowColor * stage.windowIntensity, Main.windowMat.GetColor("_EmissionColor"));
        Assert.Equal(stage.isSun, Main.sun.activeSelf);
        Assert.Equal(stage.isStar, Main.star.activeSelf);
        Assert.Equal(stage.snowValue, Main.snowParticle.GetComponent<PAParticleField>().particleCount);
    }

    [Fact]
    public void WithoutImageEffectsTheTitleTapStillShowsTheStageSelect()
    {
        Device.SupportsImageEffects = false;
        Launch();
        Do("press title", "wait 1");
        Assert.True(Shown("stageSelect"));
    }

    [Fact]
    public void ASwipeChangesOneStageAndAShortOneNone()
    {
        PlayerPrefs.SetInt("LEVEL", 5);
        Launch();
        Do("press title", "wait 1");

        // A swipe of +300 steps back one stage, from 5 to 4. A 15-pixel swipe changes nothing, and
        // -300 steps forward to 5, "Dusk".
        Do("drag stageSelect 300 0", "wait 1");
        Assert.Equal(4, Main.startStageNo);
        Do("drag stageSelect 15 0", "wait 1");
        Assert.Equal(4, Main.startStageNo);
        Do("drag stageSelect -300 0", "wait 1");
        Assert.Equal(5, Main.startStageNo);
        Assert.Equal("Dusk", Text("StageNameText(Clone)"));
    }

    [Fact]
    public void ALockedStageShakesTheLockAndSoonAsksForAnInterstitial()
    {
        Launch();
        Do("press title", "wait 1");

        // Pressing the lock leaves stage 1 selected, adds the shake and plays SE_lock. By the
        // tenth press, SE_lockAd plays as well.
        Do("press nextBtnLockImage", "wait 0.1");
        Assert.Equal(1, Main.startStageNo);
        Assert.NotNull(Obj("nextBtnLockImage").GetComponent<iTweenExtention>());
        Assert.Contains(SoundManager.Instance.SE_lock, SE.played);
        for (int i = 0; i < 9; i++) Do("press nextBtnLockImage");
        Assert.Contains(SoundManager.Instance.SE_lockAd, SE.played);
    }

    [Fact]
    public void BackStopsTheLocksShake()
    {
        PlayerPrefs.SetInt("LEVEL", 2);
        Launch();
        // Going back and then next again must leave the lock image unrotated, with the shake not
        // left behind.
        Do("press title", "wait 1", "press nextBtnLockImage", "wait 0.1", "press backBtn", "wait 1", "press nextBtn", "wait 0.5");

        Assert.Equal(Vector3.zero, Move.nextBtnLockImage.transform.eulerAngles);
    }

    [Fact]
    public void BackStopsAtTheFirstStageAndNextAtTheLast()
    {
        PlayerPrefs.SetInt("LEVEL", 10);
        Launch();
        Do("press title", "wait 1");

        // From stage 1, one backward step wraps to MAXLEVEL, and twelve forward steps stop at 1
        // and go no lower.
        Move.SelectStage(true);
        Assert.Equal(MoveCamera.MAXLEVEL, Main.startStageNo);
        for (int i = 0; i < 12; i++) Move.SelectStage(false);
        Assert.Equal(1, Main.startStageNo);
    }

    [Fact]
    public void ADebugBuildMayChooseALockedStage()
    {
        // In a debug build, pressing the lock moves on to stage 2.
        Launch(debug: true);
        Do("press title", "wait 1", "press nextBtnLockImage", "wait 1");

        Assert.Equal(2, Main.startStageNo);
    }
}
