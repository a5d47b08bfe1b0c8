/*
 * Tests for the about panel, the store-review flow and the link-text request, each run against the
 * game through the shared test harness. A test seeds PlayerPrefs, launches the game and drives it
 * with scripted presses and waits. It then checks which objects are shown, what was printed as
 * "open:" lines, what was logged and what was saved back to PlayerPrefs.
 */
using UnityEngine;
using UnityHost;
using Xunit;

public class AboutTests : GameTest
{
    const string Store = "open: https://play.google.com/store/apps/details?id=net.mivanix.whitetrip";

    [Theory]
    [InlineData("EN")]
    [InlineData("JP")]
    public void AboutShowsTheTradeButtonOnlyInJapaneseAndOpensItsLinks(string language)
    {
        // The language is stored before Launch so that the game starts up in that language.
        PlayerPrefs.SetString("LANGUAGE", language);
        Launch();
        Do("press title", "wait 1", "press OpenAboutAppBtn", "wait 0.5", "press OpenPrivacyPolicyBtn", "press btnTrade");

        Assert.True(Shown("Android_Obj"));
        Assert.False(Obj("OpenStoreBtn").GetComponent<OSObj>().iOS_Obj.activeSelf);
        // The trade button, and the trade link it prints, appear only for "JP"; the privacy link
        // is printed for every language.
        Assert.Equal(language == "JP", Shown("btnTrade"));
        Assert.Contains("open: https://studio.example/info/privacy", printed);
        Assert.Equal(language == "JP", printed.Contains("open: https://studio.example/info/trade"));
        Do("press OpenAboutAppBtn_Close");
        Assert.False(Shown("aboutAppPanel"));
    }

    [Fact]
    public void TheStoreButtonMarksThePlayerReviewedAndOpensTheStore()
    {
        Launch(debug: true);
        Do("press title", "wait 1", "press OpenAboutAppBtn", "press OpenStoreBtn");
        Assert.Equal(1, PlayerPrefs.GetInt("IS_REVIEWED_USER"));
        // This analytics line is only checked under a debug launch, because only a debug launch
        // writes logs.
        Assert.Contains("log: Analytics: Review / Lv.1from Button / true / 1", logs);
        Assert.Contains(Store, printed);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void ALevelUpTo3AsksToReviewUnlessReviewedAndYesOpensTheStore(bool reviewed)
    {
        // Level 2 with 990 m saved, plus a 20 m run, gives 1010 m. That crosses the 1000 m needed
        // at level 2, so the run ends at level 3, which is where the review prompt is tied.
        PlayerPrefs.SetInt("LEVEL", 2);
        PlayerPrefs.SetInt("TOTAL_DISTANCE", 990);
        if (reviewed) PlayerPrefs.SetInt("IS_REVIEWED_USER", 1);
        FinishRunAt(20);
        Do("wait 22");
        Assert.Equal(3, PlayerPrefs.GetInt("LEVEL"));
        Assert.Equal(!reviewed, Shown("reviewPanel"));

        // A player already marked as reviewed gets no prompt, so there is nothing further to
        // press.
        if (reviewed) return;
        Do("press ReviewBtn_Yes");
        Assert.Contains(Store, printed);
        Assert.Equal(1, PlayerPrefs.GetInt("IS_REVIEWED_USER"));
        Assert.False(Shown("reviewPanel"));
    }

    [Fact]
    public void NoToTheReviewSendsItsEventAndClosesThePrompt()
    {
        Launch(debug: true);
        Move.reviewPanel.SetActive(true);
        Do("press ReviewBtn_No");
        Assert.Contains("log: Analytics: Review / Lv.1 / false / 1", logs);
        Assert.False(Shown("reviewPanel"));
        Assert.False(PlayerPrefs.HasKey("IS_REVIEWED_USER"));
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void TheLinkTextsAreAskedForOnlyOnline(bool online)
    {
        Launch();
        Do("wait 0.1");
        // The network is switched after the first wait so that startup has finished. Online, the
        // request replaces both texts with empty strings; offline, the placeholders stay as they
        // were.
        Device.Network = online ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable;
        Main.storeLinkText = "store";
        Main.vineLinkText = "vine";
        Main.StartCoroutine(SystemManager.Instance.GetLinkText());
        Do("wait 0.1");
        Assert.Equal(online ? ("", "") : ("store", "vine"), (Main.storeLinkText, Main.vineLinkText));
    }
}
