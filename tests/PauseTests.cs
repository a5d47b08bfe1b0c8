/*
 * Checks pausing and resuming a run, and what the back key does in each game state. Each test
 * launches through the shared helpers, drives the game with typed commands such as press, wait,
 * key, background and foreground, then reads MoveCamera's state, the panel texts and the audio
 * sources. Resume is not immediate: a countdown runs first, so the tests wait past it before
 * checking that play has returned.
 */
using UnityEngine;
using UnityHost;
using Xunit;

public class PauseTests : GameTest
{
    [Fact]
    public void PauseStopsTimeTheMusicTheWindAndTheBell()
    {
        // A known best lets the pause panel's best line be checked exactly as "BEST 300M".
        PlayerPrefs.SetInt("BEST_DISTANCE", 300);
        Launch();
        StartRun();
        // Two seconds of flight give a distance above zero. It is read after the pause press, so
        // it is the value the pause froze.
        Do("wait 2", "press PauseBtn");
        int distance = Move.totalDistance;
        // Two more seconds while paused. The equal distance checked below shows that nothing
        // advanced during them.
        Do("wait 2");

        Assert.Equal(MoveCamera.GameState.Pause, Move.state);
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(distance, Move.totalDistance);
        Assert.Equal("PAUSE", Text("countDownText"));
        Assert.Equal(distance + "M", Text("distanceText_Pause"));
        Assert.Equal("BEST 300M", Text("bestDistanceText_Pause"));
        Assert.False(SoundManager.Instance.audioBGM.isPlaying);
        Assert.Equal(0f, SoundManager.Instance.audioWind.volume);
        Assert.Null(SE.clip);
    }

    [Fact]
    public void ResumeCountsDownOnRealTimeThenPlays()
    {
        Launch();
        StartRun();
        // Resuming straight after pausing starts the countdown at "3". It reaches "2" within 0.5 s
        // and "GO!" by 1.6 s, even though the time scale was 0 until play resumed.
        Do("press PauseBtn", "press resumeBtn");
        Assert.Equal("3", Text("countDownText"));
        Do("wait 0.5");
        Assert.Equal("2", Text("countDownText"));
        Do("wait 1.1");
        Assert.Equal("GO!", Text("countDownText"));
        Assert.Equal(MoveCamera.GameState.Play, Move.state);
        Assert.Equal(1f, Time.timeScale);
        Assert.True(Shown("playPanel"));
        Assert.True(SoundManager.Instance.audioBGM.isPlaying);
        // The pause panel is still allowed to show at "GO!". It only has to be gone 0.6 s later.
        Do("wait 0.6");
        Assert.False(Shown("pausePanel"));
    }

    [Fact]
    public void TheBackKeyPausesAndResumesAndTheBackgroundPauses()
    {
        Launch();
        StartRun();
        Do("key Escape");
        Assert.Equal(MoveCamera.GameState.Pause, Move.state);
        // LeftArrow is handled like Escape here: a tap during the pause resumes, and play is back
        // after the 1.6 s countdown.
        Do("key LeftArrow", "wait 1.6");
        Assert.Equal(MoveCamera.GameState.Play, Move.state);
        // Holding the key down does not pause. The pause comes only after the key is released, so
        // the toggle acts on the release.
        Input.SetKey(KeyCode.LeftArrow, true);
        Do("wait 0.1");
        Assert.Equal(MoveCamera.GameState.Play, Move.state);
        Input.SetKey(KeyCode.LeftArrow, false);
        Do("wait 0.05");
        Assert.Equal(MoveCamera.GameState.Pause, Move.state);
        Do("key Escape", "wait 1.6");
        // Going to the background and back leaves the game paused rather than resuming it.
        Do("background", "foreground");
        Assert.Equal(MoveCamera.GameState.Pause, Move.state);
    }

    [Fact]
    public void OnTheTitleTheBackKeyClosesAPanelElseOffersToQuit()
    {
        Launch(debug: true);
        // With the settings panel open, Escape closes only that panel and does not offer to quit.
        Do("press title", "wait 1", "press OpenSettingBtn", "key Escape");
        Assert.False(Shown("settingPanel"));
        Do("press OpenStatusBtn", "key Escape");
        Assert.False(Shown("statusPanel"));
        Assert.False(Shown("QuitAppPopUp"));

        // With no panel open, Escape brings up the quit popup.
        Do("key Escape");
        Assert.True(Shown("QuitAppPopUp"));
        Assert.Contains("log: AdMobバナー問題発生: No fill", logs);
        Do("press OpenQuitAppPanelBtn_No");
        Assert.False(Shown("QuitAppPopUp"));
        // Confirming in the popup asks the engine to quit; the test sees this through
        // Engine.QuitRequested.
        Do("key Escape", "press QuitAppBtn");
        Assert.True(Engine.QuitRequested);
    }

    [Fact]
    public void TheBackKeyIsIgnoredInTheChanceStateAndRetriesOnTheResult()
    {
        CrashIntoTheChance();
        // In the Chance state the back key changes nothing.
        Do("key Escape");
        Assert.Equal(MoveCamera.GameState.Chance, Move.state);

        Do("press chanceSkipBtn", "key Escape");
        Assert.Equal(MoveCamera.GameState.Finish, Move.state);
        // After six seconds on the result, Escape acts as a retry: it returns to Ready with the
        // stage select shown.
        Do("wait 6", "key Escape", "wait 0.1");
        Assert.Equal(MoveCamera.GameState.Ready, Move.state);
        Assert.True(Shown("stageSelect"));
    }
}
