/*
 * Drives the status screen through the title menu and checks its grade labels, prices, lock
 * effects, badges, store buttons and ad behaviour against values seeded into PlayerPrefs before
 * launch. Every test first seeds PlayerPrefs or device state, then launches, then presses buttons
 * through Do, because the screen reads saved values when it opens. Purchases are checked through
 * PlayerPrefs, the played sound effects and the captured log lines.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using UnityHost;
using Xunit;

public class StatusTests : GameTest
{
    /// <summary>
    /// Launches the game, then presses through the title to the status panel. The waits let each
    /// panel finish opening before the next press; debug is passed through to Launch.
    /// </summary>
    void OpenStatus(bool debug = false)
    {
        Launch(debug: debug);
        Do("press title", "wait 1", "press OpenStatusBtn", "wait 0.5");
    }

    [Fact]
    public void TheStatusShowsGradesPricesLocksAndAppliesTheGrades()
    {
        PlayerPrefs.SetInt("TOTAL_POINT", 150);
        PlayerPrefs.SetInt("SPEED_LEVEL", 3);
        PlayerPrefs.SetInt("TIME_LEVEL", 11);
        OpenStatus();

        Assert.Equal("150", Text("pointText_Status"));
        // Speed grade 3 is expected to show 21 m/s now, 24 m/s next and a 400 price, which is more
        // than the 150 points seeded above.
        Assert.Equal(new[] { "21 m/s", "24 m/s", "400", "Grade 3" }, new[] { "speedUp_CurrentText", "speedUp_NextText", "speedUp_PriceText", "speedUp_GradeText" }.Select(Text));
        // Grade 11 is the top: next and price collapse to MAX and a dash.
        Assert.Equal(new[] { "20 s", "MAX", "-", "Grade MAX" }, new[] { "time_CurrentText", "time_NextText", "time_PriceText", "time_GradeText" }.Select(Text));
        Assert.True(Move.speedBtn.transform.FindChild("Lock").gameObject.activeSelf);
        Assert.Equal("", Text("removeAdsPriceText"));
        Assert.True(Move.btnRemoveAds.GetComponent<Button>().enabled);
        // The 20 s time label shown above matches the applied maxEnergy of 20.
        Assert.Equal((20f, 7f), (Move.maxEnergy, Move.maxSpeed));
        // With 400 needed and only 150 held, the status badge stays hidden.
        Assert.False(Move.stageSelectStatusBtnBadge.activeSelf);
    }

    [Fact]
    public void BuyingWithEnoughPointsRaisesTheGradeAndWithTooFewShakesTheLock()
    {
        PlayerPrefs.SetInt("TOTAL_POINT", 150);
        OpenStatus(debug: true);
        // In this debug launch the unseeded speed grade starts at 1, and with 150 points the badge
        // is expected to show.
        Assert.True(Move.stageSelectStatusBtnBadge.activeSelf);

        Do("press speedBtn");
        // Buying grade 2 costs 100 here: 150 points minus 100 leaves 50.
        Assert.Equal((2, 50), (PlayerPrefs.GetInt("SPEED_LEVEL"), PlayerPrefs.GetInt("TOTAL_POINT")));
        Assert.Equal("Grade 2", Text("speedUp_GradeText"));
        Assert.Contains(SoundManager.Instance.SE_LevelUp, SE.played);
        Assert.Contains("log: Analytics: Status / Speed Lv.2 / Lv.1 / 0", logs);
        // After the purchase the badge is expected hidden again with only 50 points left.
        Assert.False(Move.stageSelectStatusBtnBadge.activeSelf);

        Do("press timeBtn");
        // The 50 remaining points are too few for the next time grade, so the level stays 1 and
        // nothing is charged; the Lock child instead gets a shake tween and the lock sound.
        Assert.Equal((1, 50), (PlayerPrefs.GetInt("TIME_LEVEL"), PlayerPrefs.GetInt("TOTAL_POINT")));
        Assert.NotNull(Move.timeBtn.transform.FindChild("Lock").GetComponent<iTweenExtention>());
        Assert.Contains(SoundManager.Instance.SE_lock, SE.played);
    }

    [Fact]
    public void AtGrade11BuyingDoesNothing()
    {
        PlayerPrefs.SetInt("TOTAL_POINT", 5000);
        PlayerPrefs.SetInt("TIME_LEVEL", 11);
        OpenStatus();
        // Counting the sounds beforehand proves the press at the top grade plays nothing, besides
        // leaving level and points unchanged.
        int played = SE.played.Count;
        Do("press timeBtn");
        Assert.Equal((11, 5000), (PlayerPrefs.GetInt("TIME_LEVEL"), PlayerPrefs.GetInt("TOTAL_POINT")));
        Assert.Equal(played, SE.played.Count);
    }

    [Fact]
    public void TheRemoveAdsButtonRunsThePurchaseAsWrittenAndTheStoreAnswersUnpaid()
    {
        OpenStatus(debug: true);
        var purchase = Object.FindObjectOfType(typeof(InAppPurcahse)) as InAppPurcahse;
        Assert.Equal("", DontDestroyManager.Instance.price);
        purchase.RestorePurchases();
        Assert.Contains("log: RestorePurchases FAIL. Not supported on this platform. Current = Android", logs);
        // A product whose id is not the remove-ads one must be refused with the lock sound and
        // must not set the purchased flag.
        var other = new Product(new ProductDefinition("coins", "coins", ProductType.Consumable));
        purchase.ProcessPurchase(new PurchaseEventArgs(other));
        Assert.Contains(SoundManager.Instance.SE_lock, SE.played);
        Assert.False(PlayerPrefs.HasKey("IS_PURCHASED_USER"));

        // In a debug launch the remove-ads press completes at once, setting the flag to 1 and
        // showing Purchased.
        Do("press btnRemoveAds");
        Assert.Equal(1, PlayerPrefs.GetInt("IS_PURCHASED_USER"));
        Assert.Equal("Purchased", Text("removeAdsPriceText"));
        Assert.Contains(SoundManager.Instance.SE_LevelUp, SE.played);
    }

    [Fact]
    public void OfflineTheStoreButtonsAreGreyedAndDisabled()
    {
        Device.Network = NetworkReachability.NotReachable;
        OpenStatus();
        Assert.False(Move.btnRemoveAds.GetComponent<Button>().enabled);
        Assert.False(Move.btnRestore.GetComponent<Button>().enabled);
        // The greyed alpha is compared to three decimal places, since 50/255 is not exact as a
        // float.
        Assert.Equal(50f / 255f, Move.btnRemoveAds.GetComponent<Image>().color.a, 3);
    }

    [Fact]
    public void ClosingTheStatusOnTheResultBringsTheBannerBack()
    {
        PlayerPrefs.SetInt("TOTAL_POINT", 100);
        Launch(debug: true);
        StartRun();
        Move.FinishGame();
        Do("wait 6");
        Assert.True(Shown("resultStatusBtnBadge"));
        Do("press resultStatusBtn");
        // Clearing here leaves only the lines logged by the close press, so the banner failure log
        // proves that closing asked for a banner again.
        logs.Clear();
        Do("press OpenStatusBtn_Close");
        Assert.Contains("log: AdMobバナー問題発生: No fill", logs);
    }

    [Fact]
    public void APurchasedPlayerGetsNoAdsAndItsRewardsAtOnce()
    {
        PlayerPrefs.SetInt("IS_PURCHASED_USER", 1);
        CrashIntoTheChance(debug: true);
        Assert.True(Shown("chanceContinueImage"));
        Assert.False(Shown("chanceVideoImage"));
        Do("press chanceReviveBtn", "wait 2");
        // Zeroing protectTime ends the post-revive protection so that the next Crash finishes the
        // run.
        Move.protectTime = 0;
        Do("wait 0.1");
        Move.Crash();
        Do("wait 1.2");
        Assert.Equal(MoveCamera.GameState.Finish, Move.state);
        Do("wait 6");

        // With the purchased flag, a point reward is expected to add addVideoPoint, here 50,
        // straight to TOTAL_DISTANCE, and no ad-provider, banner or interstitial line may be
        // logged.
        AdManager.Instance.addVideoPoint = 50;
        int total = PlayerPrefs.GetInt("TOTAL_DISTANCE");
        AdManager.Instance.ShowBanner();
        AdManager.Instance.ShowInters();
        AdManager.Instance.ShowVideo(AdManager.RewardType.Point);
        Assert.Equal(total + 50, PlayerPrefs.GetInt("TOTAL_DISTANCE"));
        Assert.DoesNotContain(logs, l => l.Contains("AppLovin") || l.Contains("バナー") || l.Contains("インタースティシャル用意"));
    }
}
