/*
 * Checks training mode: its toggle on the title screen, a run that drains no energy and scores no
 * points, and how an enemy hit is handled. Each test launches, turns training on with
 * btnTrainingMode, then checks the player state of Move after timed waits.
 */
using UnityEngine;
using Xunit;

public class TrainingTests : GameTest
{
    [Fact]
    public void TheTrainingButtonSwitchesTrainingWithItsCheckBox()
    {
        Launch();
        Do("press title", "wait 1", "press btnTrainingMode");
        Assert.True(Main.isTrainingMode);
        Assert.Same(Main.checkOn, Main.trainingCheckBox.sprite);
        Assert.Contains(SoundManager.Instance.SE_switch, SE.played);

        Do("press btnTrainingMode");
        Assert.False(Main.isTrainingMode);
        Assert.Same(Main.checkOff, Main.trainingCheckBox.sprite);
    }

    [Fact]
    public void ATrainingRunDrainsNothingAndAPickupGivesOnlySpeed()
    {
        Launch();
        Do("press title", "wait 1", "press btnTrainingMode", "press stageSelect", "wait 0.5");
        Assert.True(Shown("trainingModePanel"));
        Assert.False(Shown("playPanel"));
        // The label's visibility is read twice 0.8 seconds apart, so it must change in between.
        bool label = Shown("trainingModeTextObj");
        Do("wait 0.8");
        Assert.NotEqual(label, Shown("trainingModeTextObj"));

        Do("wait 12");
        Assert.Equal(MoveCamera.GameState.Play, Move.state);
        Assert.Equal(Move.maxEnergy, Move.energy);
        // In training the recorded distance is expected to follow the z position, truncated to an
        // int.
        Assert.Equal((int)Move.transform.position.z, Move.totalDistance);
        GameObject bird = Pool.GetObjectPool(Main.allyBirdPrefab).GetInstance();
        bird.transform.position = Main.player.transform.position;
        Do("wait 0.05");
        Assert.False(bird.activeSelf);
        Assert.Equal(0, Move.point);
        Assert.False(Shown("PointText(Clone)"));
        // A pickup gives no points and no point text, only speed within 1 of topSpeed.
        Assert.True(Move.speed > Move.topSpeed - 1);

        Do("press PauseBtn_Training");
        Assert.Equal("TRAINING MODE", Text("bestDistanceText_Pause"));
    }

    [Fact]
    public void InTrainingAnEnemyHitIsSwitchedOffAndTheBirdPutBack10()
    {
        Launch();
        Do("press title", "wait 1", "press btnTrainingMode", "press stageSelect", "wait 2");
        GameObject enemy = Pool.GetObjectPool(Main.enemyBirdPrefab).GetInstance();
        enemy.transform.position = Main.player.transform.position;
        float z = Move.transform.position.z;
        Do("wait 0.05");

        Assert.False(enemy.activeSelf);
        Assert.Equal(MoveCamera.GameState.Play, Move.state);
        // The hit pushes the player 10 back along z; the range allows up to 1 unit of forward
        // travel during the 0.05 second wait. Height is reset to 20.
        Assert.InRange(Move.transform.position.z, z - 10, z - 9);
        Assert.Equal(20f, Move.transform.position.y, 1);
    }
}
