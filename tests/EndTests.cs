/*
 * Tests for how a run ends: the chance screen and revive, the result screen's saved totals and
 * level-up meter, the video reward offer, retry and home routing, and sharing. Each test seeds
 * PlayerPrefs, plays or ends a run through the harness helpers and waits through the timed result
 * sequence before checking state, text and saved values. A saved best distance is what makes the
 * game offer a chance screen instead of going straight to the result.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class EndTests : GameTest
{
    /// <summary>
    /// This log line shows that an interstitial was asked for; it is used to tell retry and home
    /// apart.
    /// </summary>
    const string IntersAsked = "log: まだAdMobインタースティシャル用意できていません";

    [Fact]
    public void AFirstTimeOutWithABestSavedOffersAReviveUntilTheDialRunsOut()
    {
        // With a best already saved, running out after 12 s brings up the chance screen instead of
        // the result.
        PlayerPrefs.SetInt("BEST_DISTANCE", 100);
        Launch();
        StartRun();
        Do("wait 12");

        Assert.Equal(MoveCamera.GameState.Chance, Move.state);
        // During the chance screen time runs at 0.1. Once the 5 s dial runs out, the state is
        // Finish and time is back at 1.
        Assert.Equal(0.1f, Time.timeScale, 3);
        Assert.True(Shown("chanceVideoImage"));
        Assert.False(Shown("chanceContinueImage"));
        Do("wait 5");
        Assert.Equal(MoveCamera.GameState.Finish, Move.state);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void AFirstEverRunGoesToTheResultAtOnce()
    {
        Launch();
        StartRun();
        // With no best saved, a crash goes to Finish without the chance panel.
        Move.Crash();
        Do("wait 1.2");
        Assert.Equal(MoveCamera.GameState.Finish, Move.state);
        Assert.False(Shown("chancePanel"));
    }

    [Fact]
    public void AReviveProtectsAndPutsTheBirdBackAndASecondCrashEndsThroughTheReviveVideo()
    {
        PlayerPrefs.SetInt("BEST_DISTANCE", 100);
        Launch();
        StartRun();
        FlyTo(150);
        // The crash at x 12, y 30 hides the bird's body. The revive puts it back at x 0, y 20, no
        // more than 6 m behind z 150, and shows it again.
        Move.transform.position = new Vector3(12, 30, 150);
        Move.Crash();
        Do("wait 1.2");
        Assert.False(Main.player.transform.FindChild("Body").GetComponent<SkinnedMeshRenderer>().enabled);

        Do("press chanceReviveBtn");
        Assert.Equal((0f, 20f), (Move.transform.position.x, Move.transform.position.y));
        Assert.InRange(Move.transform.position.z, 144, 150);
        Assert.True(Main.player.transform.FindChild("Body").GetComponent<SkinnedMeshRenderer>().enabled);
        Assert.Equal("3", Text("countDownText"));
        // The countdown starts at "3"; after it ends play resumes with protection, and a crash
        // then has no effect.
        Do("wait 1.6");
        Assert.Equal(MoveCamera.GameState.Play, Move.state);
        Assert.True(Move.isProtect);
        Move.Crash();
        Assert.Equal(MoveCamera.GameState.Play, Move.state);

        // Setting protectTime to 0 ends protection, so the next crash ends the run. The revive
        // video fails in the host, playing its sound, and Next leads to Finish.
        Move.protectTime = 0;
        Do("wait 0.1");
        Move.Crash();
        Do("wait 1.2", "wait 5");
        Assert.Contains(SoundManager.Instance.SE_FailedVideo, SE.played);
        Do("press chanceNextBtn");
        Assert.Equal(MoveCamera.GameState.Finish, Move.state);
    }

    [Fact]
    public void TheResultSavesTheTotalTheBestThePointsAndThePlayCount()
    {
        PlayerPrefs.SetInt("TOTAL_DISTANCE", 100);
        PlayerPrefs.SetInt("TOTAL_POINT", 40);
        PlayerPrefs.SetInt("BEST_DISTANCE", 50);
        PlayerPrefs.SetInt("PLAY_COUNT", 2);
        Launch();
        StartRun();
        FlyTo(120);
        Move.point = 30;
        Move.FinishGame();
        Do("wait 3");

        // 100 + 120 = 220 total; 120 beats the best of 50; 40 + 30 = 70 points; the play count
        // goes from 2 to 3.
        Assert.Equal((220, 120, 70, 3), (PlayerPrefs.GetInt("TOTAL_DISTANCE"), PlayerPrefs.GetInt("BEST_DISTANCE"), PlayerPrefs.GetInt("TOTAL_POINT"), PlayerPrefs.GetInt("PLAY_COUNT")));
        Assert.Equal("120M", Text("distanceText_Result"));
        Assert.Equal("BEST 120M", Text("bestDistanceText_Result"));
        Assert.Equal("70", Text("scoreText_Result"));
        Assert.Equal("LV.1", Text("levelText_Result"));
        // A new best distance is shown in this gold colour.
        ColorUtility.TryParseHtmlString("#FFDE6A", out Color gold);
        Assert.Equal(gold, Obj("distanceText_Result").GetComponent<UnityEngine.UI.Text>().color);
        Assert.True(Shown("animalImage_Result2"));
        Do("wait 3");
        // The rate line is the total over the level's target: 220 of 500 at level 1.
        Assert.Equal("220M / 500M", Text("rateText_Result"));
        Assert.True(Shown("resultReplayBtn"));
        Assert.False(Shown("resultVideoBtn"));
    }

    [Fact]
    public void ALevelUpCarriesTheOverflowIntoTheNextLevels()
    {
        // 450 + 1100 = 1550. Level 1 takes 500, leaving 1050; level 2 takes 1000, leaving 50,
        // which shows as 50 of 1500 at level 3.
        PlayerPrefs.SetInt("TOTAL_DISTANCE", 450);
        FinishRunAt(1100);
        Do("wait 12");
        Assert.Equal(2, PlayerPrefs.GetInt("LEVEL"));
        Assert.Equal("<color=#FFDE6A>UNLOCK! </color>Morning", Text("notificationText_EN"));
        Do("wait 28");

        Assert.Equal(3, PlayerPrefs.GetInt("LEVEL"));
        Assert.Equal(50, PlayerPrefs.GetInt("TOTAL_DISTANCE"));
        Assert.Equal("LV.3", Text("levelText_Result"));
        Assert.Equal("50M / 1500M", Text("rateText_Result"));
        Assert.True(Shown("animalImage_Result4"));
    }

    [Fact]
    public void TheLastLevelUpShowsMaxAndZeroesTheTotal()
    {
        // 5990 + 20 crosses into level 10, where the total is zeroed instead of carried and the
        // meter group is hidden.
        PlayerPrefs.SetInt("LEVEL", 9);
        PlayerPrefs.SetInt("TOTAL_DISTANCE", 5990);
        FinishRunAt(20);
        Do("wait 20");

        Assert.Equal(10, PlayerPrefs.GetInt("LEVEL"));
        Assert.Equal(0, PlayerPrefs.GetInt("TOTAL_DISTANCE"));
        Assert.False(Shown("levelUpMeterGroup"));
    }

    [Fact]
    public void AboveNinetyPercentTheVideoOffersATenthOfTheLevel()
    {
        // 400 + 60 = 460 is 92% of 500, which is above 90%, so the video button offers a tenth of
        // 500, +50M.
        PlayerPrefs.SetInt("TOTAL_DISTANCE", 400);
        FinishRunAt(60);
        Do("wait 6");
        Assert.True(Shown("resultVideoBtn"));
        Assert.Equal("+50M", Text("resultVideoRewardText"));
    }

    [Fact]
    public void RetryLandsOnTheStagePlayedAndHomeOnTheTitle()
    {
        PlayerPrefs.SetInt("LEVEL", 3);
        Launch(debug: true);
        // Going back and starting again plays stage 2 at level 3; retry returns to that stage and
        // keeps the single DontDestroyManager.
        Do("press title", "wait 1", "press backBtn", "wait 0.5", "press stageSelect", "wait 0.5");
        Move.FinishGame();
        DontDestroyManager keeper = DontDestroyManager.Instance;
        Do("wait 6", "press resultReplayBtn", "wait 1");
        Assert.Contains(IntersAsked, logs);
        Assert.Equal(2, Main.startStageNo);
        Assert.True(Shown("stageSelect"));
        Assert.Same(keeper, DontDestroyManager.Instance);
        Assert.Single(UnityHost.Engine.objects, o => o.GetComponent<DontDestroyManager>() != null);

        logs.Clear();
        Do("press stageSelect", "wait 0.5");
        // With chanceCount at 1, going home through the pause menu asks for no interstitial and
        // returns to the title with stage 3.
        Move.chanceCount = 1;
        Do("press PauseBtn", "press homeBtn_Pause", "wait 1");
        Assert.DoesNotContain(IntersAsked, logs);
        Assert.True(Shown("title"));
        Assert.Equal(3, Main.startStageNo);
    }

    [Fact]
    public void ShareSendsTheSentenceAndTheLinks()
    {
        PlayerPrefs.SetString("LANGUAGE", "JP");
        // In JP the shared sentence includes the 229 m distance and is followed by the store and
        // vine link texts.
        FinishRunAt(229);
        Main.storeLinkText = "store";
        Main.vineLinkText = "vine";
        Do("wait 6", "press resultShareBtn");
        Assert.Contains("share: 鳥になって冬の空を229m飛行！ store vine", printed);
    }
}
