/*
 * Runs the first-launch tutorial: the control choice panel, the tilt and drag choices, the full
 * tutorial run, a missed target and a crash. Tests start with firstLaunch so the stage select
 * press opens the control choice instead of a normal run. ChooseDrag is shared by the later tests,
 * which then wait to given tutorial steps.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class TutorialTests : GameTest
{
    void ChooseDrag()
    {
        Launch(firstLaunch: true);
        // Choosing drag starts the tutorial run straight away.
        Do("press title", "wait 1", "press stageSelect", "press SelectControlModeBtn_Drag");
    }

    [Fact]
    public void ATapOnTheStageNameShowsTheControlChoiceWithItsHints()
    {
        Launch(firstLaunch: true);
        Do("press title", "wait 1", "press stageSelect", "wait 1.5");

        Assert.Equal(MoveCamera.GameState.Ready, Move.state);
        Assert.False(Shown("titlePanel"));
        Assert.True(Shown("selectControlPanel"));
        foreach (string hint in new[] { "selectControlFinger", "selectControlBird" })
            Assert.Equal(-1f, Obj(hint).transform.localPosition.x, 1);
        Assert.Equal(10f, Obj("selectControlPhone").transform.localEulerAngles.z, 1);
    }

    [Fact]
    public void ChoosingTiltSavesItAndStartsTheRunWithTheTiltHint()
    {
        Launch(firstLaunch: true);
        Do("press title", "wait 1", "press stageSelect", "press SelectControlModeBtn_Tilt", "wait 0.5");

        // Tilt is saved as CONTROL 0.
        Assert.Equal(0, PlayerPrefs.GetInt("CONTROL"));
        Assert.Equal(MoveCamera.GameState.Play, Move.state);
        Assert.False(Shown("selectControlPanel"));
        Assert.True(Shown("tutorialBird"));
        Assert.Equal("tilt to move", Text("notificationText_EN"));
    }

    [Fact]
    public void TheTutorialRunToTheEndSavesItsFinishAndLeavesTutorialMode()
    {
        ChooseDrag();
        Do("wait 20");
        Assert.Equal("<color=#FFDE6A>Hit</color> the shiny animals", Text("notificationText_EN"));
        // After the hint, a touch dragged 30 pixels right and held for 3 seconds steers the player
        // onto the target.
        Do("wait 26", "touch 210 375", "move 240 375", "wait 3", "release");
        Assert.Equal(Move.maxEnergy, Move.energy);
        // Only the ally birds and the current target may be active in the animal box at this step.
        Assert.DoesNotContain(Main.animalBox.transform.Cast<Transform>(), t => t.gameObject.activeSelf && t.name != "AllyBird" && t != Move.tutorialTarget.transform);

        Do("wait 11");
        Assert.False(Main.isTutorialMode);
        Assert.Equal(1, PlayerPrefs.GetInt("TUTORIAL_FINISH"));
        Assert.True(Shown("timeText"));
        Assert.False(Shown("tutorialPanel"));
        // Once the tutorial ends, PERFORMANCE is 0 and energy starts draining.
        Assert.Equal(0, PlayerPrefs.GetInt("PERFORMANCE"));
        Assert.True(Move.energy < Move.maxEnergy);
    }

    [Fact]
    public void AMissedTargetLoopsBackTo230()
    {
        ChooseDrag();
        Do("wait 20");
        // Shifting the target 25 units sideways makes the player miss it, so the tutorial returns
        // to step 3 with z between 230 and 300.
        Move.tutorialTarget.transform.position += new Vector3(25, 0, 0);
        Do("wait 12");
        Assert.Equal(3, Main.tutorialNo);
        Assert.InRange(Move.transform.position.z, 230, 300);
        Assert.True(Shown("tutorialTargetCircle"));
    }

    [Fact]
    public void ACrashInTheTutorialPushesBack50AndUpTo20()
    {
        ChooseDrag();
        Do("wait 5");
        Move.transform.position = new Vector3(0, 30, 120);
        Move.Crash();
        // A crash at (0, 30, 120) moves back 50 along z and down to y 20, giving (0, 20, 70), and
        // the run keeps playing behind a blackout.
        Assert.Equal(new Vector3(0, 20, 70), Move.transform.position);
        Assert.Equal(MoveCamera.GameState.Play, Move.state);
        Assert.True(Shown("blackOutCanvasGroup"));
    }
}
