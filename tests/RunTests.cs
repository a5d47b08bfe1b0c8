/*
 * Exercises a run from the stage select onward: starting, flying, steering, the height limits,
 * distance milestones, the tiles laid along the way, pickups, enemies, allies, crashes and
 * LevelManager's numbers. Place takes an instance from a prefab's object pool, parents it under
 * the animal box and puts it at an offset from the player, so an item or obstacle can be set right
 * at the bird. Most tests reach a situation by moving MoveCamera's transform ahead, or by setting
 * flags such as isTimeless and isDebugShield, instead of flying there.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RunTests : GameTest
{
    static GameObject Place(GameObject prefab, Vector3 offset)
    {
        GameObject go = Pool.GetObjectPool(prefab).GetInstance();
        go.transform.SetParent(Main.animalBox.transform);
        go.transform.position = Main.player.transform.position + offset;
        return go;
    }

    /// <summary>
    /// Counts only active children, because tiles that were switched off still sit under the box.
    /// </summary>
    static int Active(GameObject box) => box.transform.Cast<Transform>().Count(t => t.gameObject.activeSelf);

    [Fact]
    public void ATapOnTheStageNameStartsTheRunButAPressThatMovedDoesNot()
    {
        Launch();
        // A press that moved 15 pixels is a drag, not a tap, so the run does not start.
        Do("press title", "wait 1", "drag stageSelect 15 0");
        Assert.Equal(MoveCamera.GameState.Ready, Move.state);

        Do("press stageSelect");

        Assert.Equal(MoveCamera.GameState.Play, Move.state);
        // The run starts at top speed with full energy.
        Assert.Equal(Move.topSpeed, Move.speed, 0);
        Assert.Equal(Move.maxEnergy, Move.energy, 1);
        Assert.True(Shown("playPanel"));
        Assert.Contains("FlyAway", Main.player.GetComponent<Animator>().triggers);
        Assert.Same(SoundManager.Instance.BGM_main, SoundManager.Instance.audioBGM.clip);
        Do("wait 0.5");
        // The title panel is only required to be gone 0.5 s after the start, not at once.
        Assert.False(Shown("titlePanel"));
    }

    [Fact]
    public void ALockedStageDoesNotStart()
    {
        Launch();
        Do("press title", "wait 1");
        // Stage 3 is above the level on a fresh phone, so selecting it is refused.
        Main.startStageNo = 3;
        Do("press stageSelect");
        Assert.Equal(MoveCamera.GameState.Ready, Move.state);
    }

    [Fact]
    public void FlyingCountsTheDistanceAndDrainsTheEnergyUntilTheTimeRunsOut()
    {
        Launch();
        StartRun();
        Do("wait 3");

        Assert.InRange(Move.totalDistance, 40, 80);
        Assert.Equal(Move.totalDistance + "M", Text("distanceText_Play"));
        // The 0.5 s wait at the end of StartRun plus these 3 s make the 3.5 s of drain expected
        // here.
        Assert.Equal(Move.maxEnergy - 3.5f, Move.energy, 1);
        // The time text shows the energy plus 0.1 to one decimal: an energy of 6.5 shows "6.6".
        Assert.Equal((Move.energy + 0.1f).ToString("N1"), Text("timeText"));
        Assert.Equal(Move.energy / Move.maxEnergy, Obj("energyBar").GetComponent<Image>().fillAmount, 2);
        Assert.False(Shown("subCamera"));

        // Once the energy runs low, the sub camera appears and the blackout starts. By eleven
        // seconds in, the run has left Play.
        Do("wait 3");
        Assert.True(Shown("subCamera"));
        Assert.True(Move.blackOutCanvasGroup.alpha > 0);
        Do("wait 5");
        Assert.NotEqual(MoveCamera.GameState.Play, Move.state);
    }

    [Fact]
    public void DragSpeedsUpSteersAndTheWindFollows()
    {
        Launch();
        StartRun();
        // Holding a touch for 3 s raises the speed to maxSpeed.
        Do("touch 210 375", "wait 3");
        Assert.InRange(Move.speed, Move.maxSpeed, Move.maxSpeed + 1);

        Do("move 310 375", "wait 0.2");
        // Moving the finger from x 210 to 310 is 100 pixels, so powerX is 100 divided by the
        // screen width. The wind volume is then powerX times 2 plus 0.1.
        Assert.Equal(100f / Screen.width, Move.powerX, 3);
        Assert.True(Move.transform.position.x > 5);
        Assert.Equal(Move.powerX * 2 + 0.1f, SoundManager.Instance.audioWind.volume, 3);

        // After release the speed sinks to within 0.5 of minSpeed.
        Do("release", "wait 4");
        Assert.InRange(Move.speed, Move.minSpeed, Move.minSpeed + 0.5f);
    }

    [Fact]
    public void TheBirdStaysBetweenTheGroundAndTheCeiling()
    {
        Launch();
        StartRun();
        // The shield keeps the bird from crashing when it reaches the ground.
        Main.isDebugShield = true;
        // Dragging toward y 75 sends the bird to its floor, between 0.5 and 1, and the player
        // never drops below 0.
        Do("touch 210 375", "move 210 75", "wait 2");
        Assert.InRange(Move.transform.position.y, 0.5f, 1f);
        Assert.True(Main.player.transform.position.y >= 0);
        // The opposite drag takes it up, but it stays below clampHeight.
        Do("move 210 675", "wait 3");
        Assert.InRange(Move.transform.position.y, 38f, Move.clampHeight - 1);
        Assert.True(Main.player.transform.position.y <= Move.clampHeight);
    }

    [Fact]
    public void TiltSteersAgainstTheTiltAtTheStart()
    {
        // CONTROL 0 selects tilt steering.
        PlayerPrefs.SetInt("CONTROL", 0);
        Launch();
        // The tilt held before the run is the forward reference. With -0.9 as the reference, a
        // tilt of -0.7 gives powerY 0.2, while powerX takes the sideways 0.3 unchanged.
        Do("tilt 0.5 0 -0.9");
        StartRun();
        Do("tilt 0.3 0 -0.7", "wait 0.2");

        Assert.Equal(0.3f, Move.powerX, 2);
        Assert.Equal(0.2f, Move.powerY, 2);
    }

    [Fact]
    public void MilestonesNotifyEvery500MTheBestOnceAndEvery1000MANewStage()
    {
        // Level 3 and a best of 520 put both the 500 M mark and the new best within reach of a
        // short flight.
        PlayerPrefs.SetInt("LEVEL", 3);
        PlayerPrefs.SetInt("BEST_DISTANCE", 520);
        Launch();
        StartRun();
        // Timeless keeps the energy from running out during the long waits.
        Main.isTimeless = true;
        Move.transform.position = new Vector3(0, 20, 495);
        Do("wait 1");
        Assert.Equal("500M", Text("notificationText_EN"));
        Assert.Contains(SoundManager.Instance.SE_countDown[1], SE.played);

        Do("wait 2");
        Assert.Equal("<color=#EEC775>BEST RECORD!</color>", Text("notificationText_EN"));
        Move.transform.position = new Vector3(0, 20, 998);
        Do("wait 1");
        Assert.Equal("1000M", Text("notificationText_EN"));
        // The stage number after the 1000 M mark is only bounded to 1 or 2.
        Assert.InRange(Main.currentStageNo, 1, 2);
        Assert.Same(SoundManager.Instance.SE_Bell, SE.clip);
        Do("wait 3.6");
        Assert.False(Shown("notification"));
    }

    [Fact]
    public void TilesAreLaidAheadAndThoseBehindSwitchedOffAndReused()
    {
        Launch();
        // A launch lays 7 active ground tiles. Every house stands at an x taken from the
        // ChildObjPos slots of the ground prefabs, and active trees sit within 2 of height 0.
        Assert.Equal(7, Active(Main.groundBox));
        var slotsX = Main.groundPrefab.SelectMany(g => g.GetComponent<ChildObjPos>().childPosition).Select(p => p.x);
        Assert.All(Main.houseBox.transform.Cast<Transform>(), h => Assert.Contains(h.position.x, slotsX));
        Assert.All(Main.treeBox.transform.Cast<Transform>().Where(t => t.gameObject.activeSelf), t => Assert.InRange(t.position.y, -2f, 2f));
        StartRun();
        Main.isTimeless = Main.isDebugShield = true;

        // Jumping to 350 makes 10 tiles laid. Still only 7 are active, none of them more than 100
        // behind, and the 60 active bushes are all ahead.
        Move.transform.position = new Vector3(0, 20, 350);
        Do("wait 1.5");
        Assert.Equal(10, Main.groundValue);
        Assert.Equal(7, Active(Main.groundBox));
        Assert.DoesNotContain(Main.groundBox.transform.Cast<Transform>(), t => t.gameObject.activeSelf && t.position.z < Move.totalDistance - 100);
        var bushes = Main.bushBox.transform.Cast<Transform>().Where(t => t.gameObject.activeSelf).ToList();
        Assert.Equal(60, bushes.Count);
        Assert.DoesNotContain(bushes, t => t.position.z < Move.totalDistance);
        Assert.Contains(bushes, t => t.position.z > Move.totalDistance + 150);

        Move.transform.position = new Vector3(0, 20, 1500);
        Do("wait 1.5");
        // At 1500 the box holds fewer tiles than have been laid, so tiles are reused rather than
        // made anew.
        Assert.True(Main.groundBox.transform.childCount < Main.groundValue);
    }

    [Fact]
    public void AHouseAnOwlClaimedCanBeClaimedAgainWhenItsPoolHandsItOut()
    {
        PlayerPrefs.SetInt("LEVEL", 4);
        Launch();
        GameObject house = Main.houseBox.transform.Cast<Transform>().First(h => h.name == "House04").gameObject;
        void Claim()
        {
            Assert.Equal("House04", house.name);
            // CreateAlly is called at the house's z up to 100 times, because a single call need
            // not rename the house.
            for (int i = 0; i < 100 && house.name == "House04"; i++) Main.CreateAlly(1, house.transform.position.z);
            Assert.Equal("House04_OWL", house.name);
        }
        Claim();

        house.SetActive(false);
        // Switching the house off returns it to its pool. The pool hands out the same object, and
        // it must be claimable again under its plain name.
        Assert.Same(house, Pool.GetObjectPool(Main.housePrefab[3]).GetInstance());
        Claim();
    }

    [Fact]
    public void APickupGivesItsPointsEnergyAndSpeedAndGoes()
    {
        Launch();
        StartRun();
        Do("wait 2");
        GameObject bird = Place(Main.allyBirdPrefab, Vector3.zero);
        Do("wait 0.1");

        // A pickup placed on the bird gives 10 points and a "+ 10" popup, refills the energy,
        // lifts the speed near top speed, brightens the player light and switches the pickup off.
        Assert.Equal(10, Move.point);
        Assert.Equal("10", Text("scoreText_Play"));
        Assert.Equal("+ 10", Text("PointText(Clone)"));
        Assert.Equal(Move.maxEnergy, Move.energy, 0);
        Assert.True(Move.speed > Move.topSpeed - 2);
        Assert.Contains(SE.played, c => SoundManager.Instance.SE_get.Contains(c));
        Assert.True(Main.playerLight.intensity > 1);
        Assert.False(bird.activeSelf);
        Do("wait 1");
        Assert.False(Shown("PointText(Clone)"));
    }

    [Fact]
    public void AnEnemyWindsUpBetween50And150AwayThenChases()
    {
        Launch();
        StartRun();
        EnemyScript far = Place(Main.enemyBirdPrefab, new Vector3(20, 0, 170)).GetComponent<EnemyScript>();
        EnemyScript mid = Place(Main.enemyBirdPrefab, new Vector3(20, 0, 100)).GetComponent<EnemyScript>();
        EnemyScript near = Place(Main.enemyBirdPrefab, new Vector3(20, 0, 45)).GetComponent<EnemyScript>();
        Do("wait 0.1");
        // Of the enemies at 170, 100 and 45 ahead, only the one at 100 is inside the 50 to 150
        // band where isAttack becomes 1.
        Assert.Equal(new[] { 0, 1, 0 }, new[] { far.isAttack, mid.isAttack, near.isAttack });

        // With no weaving, the enemy's sideways move is the chase alone. After 1.5 s it reaches
        // isAttack 2 and has come in toward the player's x.
        mid.isStraight = false;
        mid.amplitude = 0;
        Do("wait 1.5");
        Assert.Equal(2, mid.isAttack);
        Assert.True(mid.transform.position.x < Main.player.transform.position.x + 20);
    }

    [Fact]
    public void AnAllyBirdNearbyRisesTowardTheBirdWithinItsBand()
    {
        Launch();
        StartRun();
        AllyScript ally = Place(Main.allyBirdPrefab, new Vector3(20, 0, 60)).GetComponent<AllyScript>();
        // Starting at the bottom of a 5 to 15 band, the ally must rise to at least 6 within 2 s
        // without passing 15.
        ally.transform.position = new Vector3(20, 5, ally.transform.position.z);
        ally.minHeight = 5;
        ally.maxHeight = 15;
        Do("wait 2");
        Assert.InRange(ally.transform.position.y, 6, 15);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void TouchingATreeCrashesUnlessBoosting(bool boost)
    {
        // A saved best makes a crash lead to the Chance state, the revive offer.
        PlayerPrefs.SetInt("BEST_DISTANCE", 100);
        Launch();
        StartRun();
        Move.isBoost = boost;
        // The tree is set 8.5 below the bird so that the two touch.
        Place(Main.treePrefab[0], new Vector3(0, -8.5f, 0));
        Do("wait 0.1");
        Assert.Equal(boost ? MoveCamera.GameState.Play : MoveCamera.GameState.Chance, Move.state);
    }

    [Theory]
    [InlineData("protected")]
    [InlineData("shielded")]
    [InlineData("not in play")]
    public void ACrashIsIgnoredWhenProtectedShieldedOrNotInPlay(string guard)
    {
        PlayerPrefs.SetInt("BEST_DISTANCE", 100);
        Launch();
        if (guard != "not in play") StartRun();
        // A frame passes so that the protection takes effect before the crash.
        if (guard == "protected") { Move.protectTime = 5; Do("wait 0.1"); }
        if (guard == "shielded") Main.isDebugShield = true;
        MoveCamera.GameState before = Move.state;
        Move.Crash();
        Assert.Equal(before, Move.state);
    }

    [Fact]
    public void TheLevelManagersRulesForTheWorld()
    {
        PlayerPrefs.SetInt("LEVEL", 1);
        Launch();
        LevelManager levels = LevelManager.Instance;
        Assert.Equal((5, 10), (levels.SpeedList(1), levels.TimeList(1)));
        // AllyBirdInterval by distance: 0 gives 20, 2500 gives 140, 3050 gives 10 and 20500 gives
        // 500.
        Assert.Equal(new[] { 20f, 140f, 10f, 500f }, new[] { 0f, 2500f, 3050f, 20500f }.Select(levels.AllyBirdInterval));
        // Eight calls joined must contain "10001" and never four zeros in a row.
        string animals = string.Concat(Enumerable.Range(0, 8).Select(_ => levels.AllyAnimalValue(100)));
        Assert.Contains("10001", animals);
        Assert.DoesNotContain("0000", animals);

        Main.groundValue = 1;
        Assert.Equal(0, levels.EnemyValue());
        Main.groundValue = 15;
        Move.totalDistance = 3500;
        Assert.Equal(10, levels.EnemyValue());
        Main.groundValue = 25;
        Assert.Equal(20, levels.TreeValue());
        // Training mode overrides the enemy count to 2 and the ally interval to 30.
        Main.isTrainingMode = true;
        Assert.Equal((2, 30f), (levels.EnemyValue(), levels.AllyBirdInterval(0)));
    }
}
