/*
 * Tests for ad selection and ad callbacks. Interstitials and reward videos are chosen by a weight
 * table set on DontDestroyManager, and each outcome is judged by its last log line or by the
 * failure sound. Result callbacks are sent by message name, the same way the ad SDKs call them, so
 * reward, revive and reload paths can be driven without a real ad.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

public class AdTests : GameTest
{
    static AdManager Ads => AdManager.Instance;
    /// <summary>
    /// Turns "name=weight,name=weight" into a dictionary, and null into null, so a test can also
    /// cover a missing table; int.Parse throws on a weight that is not a whole number.
    /// </summary>
    static Dictionary<string, int> Weights(string spec) =>
        spec == null ? null : spec.Split(',').Select(p => p.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1]));

    [Theory]
    [InlineData(null, "log: まだAdMobインタースティシャル用意できていません")]
    [InlineData("admob=5", "log: まだAdMobインタースティシャル用意できていません")]
    [InlineData("none=1", "log: 前面表示しない")]
    [InlineData("none=-1,admob=0", null)]
    public void AnInterstitialGoesByTheWeights(string weights, string said)
    {
        Launch(debug: true);
        DontDestroyManager.Instance.adIntersDic = Weights(weights);
        logs.Clear();
        Ads.ShowInters();
        Assert.Equal(said, logs.LastOrDefault());
    }

    [Fact]
    public void AfterAnInterstitialClosesANewOneIsAskedFor()
    {
        Launch(debug: true);
        logs.Clear();
        Ads.GetComponent<AdMob>().HandleInterstitialClosed(null, EventArgs.Empty);
        // Closing an interstitial at once requests the next one; in the test host that request
        // fails with no fill, which makes three lines.
        Assert.Equal(new[] { "log: AdMobインタースティシャル閉じたよ", "log: AdMobインタースティシャルリクエスト", "log: AdMobインタースティシャル問題発生: No fill" }, logs);
    }

    [Theory]
    [InlineData(null, null)]
    [InlineData("applovin=1", null)]
    [InlineData("unityads=1", "log: AppLovinインタースティシャルをプリロードしていません")]
    public void AVideoGoesByTheWeightsAndFailsWhenNoneIsReady(string weights, string said)
    {
        Launch(debug: true);
        DontDestroyManager.Instance.adVideoDic = Weights(weights);
        logs.Clear();
        Do("press title", "wait 1");
        Ads.ShowVideo(AdManager.RewardType.Point);
        Assert.Contains(SoundManager.Instance.SE_FailedVideo, SE.played);
        // Only the "unityads" table leads to an AppLovin line; the null and "applovin" tables both
        // fail without one.
        Assert.Equal(said == null ? new string[0] : new[] { said }, logs.Where(l => l.Contains("AppLovin")));
    }

    [Fact]
    public void AFinishedPointVideoRunsTheRewardThroughTheMeterToALevelUp()
    {
        PlayerPrefs.SetInt("TOTAL_DISTANCE", 440);
        FinishRunAt(20);
        // 440 m plus the 20 m run is 460 m of 500 m, and the offered reward is a tenth of the
        // level, which is +50M.
        Do("wait 6", "press resultVideoBtn");
        Assert.Equal("+50M", Text("resultVideoRewardText"));

        // A skipped video pays nothing, so the total stays at 460. Finished adds 50 to make 510,
        // counts one point video and hides the button; after the meter's wait the 500 m mark gives
        // level 2.
        Ads.SendMessage("HandleShowResult", ShowResult.Skipped);
        Assert.Equal(460, PlayerPrefs.GetInt("TOTAL_DISTANCE"));
        Ads.SendMessage("HandleShowResult", ShowResult.Finished);
        Assert.Equal((510, 1), (PlayerPrefs.GetInt("TOTAL_DISTANCE"), PlayerPrefs.GetInt("POINT_VIDEO_COUNT")));
        Assert.False(Shown("resultVideoBtn"));
        Do("wait 3");
        Assert.Equal(2, PlayerPrefs.GetInt("LEVEL"));
    }

    [Fact]
    public void AFailedVideoPlaysItsSoundAndAnAppLovinVideoThatHidesGivesTheRevive()
    {
        Launch(debug: true);
        Ads.rewardType = AdManager.RewardType.Revive;
        Ads.SendMessage("HandleShowResult", ShowResult.Failed);
        Assert.Contains(SoundManager.Instance.SE_FailedVideo, SE.played);

        logs.Clear();
        // With the reward type set to Revive, a displayed-then-hidden AppLovin interstitial pays
        // the revive and then starts a preload, which fails in the host.
        Ads.SendMessage("onAppLovinEventReceived", "DISPLAYEDINTER");
        Ads.SendMessage("onAppLovinEventReceived", "HIDDENINTER");
        Assert.Equal(1, PlayerPrefs.GetInt("REVIVE_VIDEO_COUNT"));
        Assert.Equal(new[] { "log: AppLovinInters出現", "log: AppLovin視聴完了、プリロード開始", "log: AppLovinIntersロード失敗" }, logs);
    }

    [Fact]
    public void OneSmartBannerIsAskedForAndDestroyedWhenHidden()
    {
        Launch(debug: true);
        logs.Clear();
        Ads.ShowBanner();
        // The second ShowBanner logs nothing while a banner is already up. After HideBanner
        // destroys it, the next show requests again, which gives two banner lines in all.
        Ads.ShowBanner();
        Ads.HideBanner();
        Ads.ShowBanner();
        Ads.ShowAdMobNative();
        Ads.HideAdMobNativer();
        Assert.Equal(new[] { "log: AdMobバナー問題発生: No fill", "log: AdMobバナー問題発生: No fill", "log: AdMobネイティブ問題発生: No fill" }, logs);
    }

    [Fact]
    public void TheAdMobRewardVideoIsAskedForAtStart()
    {
        Launch(debug: true);
        Assert.Contains("log: AdMob動画リワード問題発生: No fill", logs);
        Ads.ShowAdMobRewardBasedVideo();
        Assert.Contains("log: まだAdMob動画リワード用意できていません", logs);
    }
}
