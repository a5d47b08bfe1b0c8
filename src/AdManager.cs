/*
 * Shows ads to players who have not bought ad removal and gives out rewards when a video ends.
 * Banners and interstitials go to the AdMob component on the same GameObject. Rewarded videos go
 * to Unity Ads or an AppLovin interstitial, picked by weights read from DontDestroyManager.
 * ShowVideo stores the reward type first, and the later completion callbacks (HandleShowResult and
 * onAppLovinEventReceived) reach FinishRewardVideo, which reads it back. Purchased players see no
 * ads, and on the video path they get the reward at once.
 */
using UnityEngine;
using UnityEngine.UI;
using GoogleMobileAds.Api;
using System;
using UnityEngine.Purchasing.Security;
using UnityEngine.Advertisements;

/// <summary>
/// 広告を表示させるクラス
/// </summary>
public class AdManager : SingletonMonoBehaviour<AdManager>
{

    /// <summary>
    /// Why a video is being watched. ShowVideo stores it in rewardType, and FinishRewardVideo reads
    /// it when the ad ends.
    /// </summary>
    public enum RewardType
    {
        Revive,
        Point
    }
    [ReadOnly]
    public RewardType rewardType;


    public int addVideoPoint;

    public int videoAdnetworkNo;

    private void Awake()
    {
        // AppLovin is set up only for players without the purchase flag; for purchased players
        // ShowVideo never reaches the AppLovin calls.
        if (!PlayerPrefsEx.GetBool(DataManager.IS_PURCHASED_USER))
        {
            AppLovin.InitializeSdk();
            // The listener is given by GameObject name, so event delivery depends on this object
            // being named AdManager.
            AppLovin.SetUnityAdListener("AdManager");
            // Preloading here lets the first video request find an ad ready; after that, the
            // HIDDENINTER event preloads the next one.
            AppLovin.PreloadInterstitial();//AppLovinにインタースティシャルの読み込みを指示
        }
    }

    /// <summary>
    /// ポイントを手に入れる用のリワードビデオを再生する
    /// </summary>
    public void WacthPointVideo()
    {
        ShowVideo(RewardType.Point);
    }

    /// <summary>
    /// バナー広告を表示する
    /// </summary>
    public void ShowBanner()
    {
        if (PlayerPrefsEx.GetBool(DataManager.IS_PURCHASED_USER))
        {
            return;
        }

        ShowAdMobSmartBanner();
    }

    /// <summary>
    /// バナー広告を非表示にする
    /// </summary>
    public void HideBanner()
    {
        // Hides the banner whatever the purchase flag says.
        HideAdMobSmartBanner();
    }

    /// <summary>
    /// インタースティシャル広告の表示
    /// </summary>
    public void ShowInters()
    {
        if (PlayerPrefsEx.GetBool(DataManager.IS_PURCHASED_USER))
        {
            return;
        }

        // Weighted choice between no ad and AdMob. Weights are added in order into running totals:
        // none=3 and admob=1 give splitArray {3, 4} and maxValue 4.
        const int adNetworkCount = 2;//none admob
        string[] adArray = new string[adNetworkCount] { "none", "admob" };
        int[] splitArray = new int[adNetworkCount];

        int maxValue = 0;

        if (DontDestroyManager.Instance.adIntersDic != null)
        {
            for (int i = 0; i < adNetworkCount; i++)
            {
                if (DontDestroyManager.Instance.adIntersDic.ContainsKey(adArray[i]))
                {
                    maxValue += DontDestroyManager.Instance.adIntersDic[adArray[i]];
                    splitArray[i] = maxValue;
                }
            }
        }

        // A total of zero falls back to always showing AdMob. That covers a null dictionary,
        // neither key present, or zero weights. A negative total shows nothing.
        if(maxValue == 0)
        {
            ShowAdMobInters();
            return;
        }
        else if(maxValue < 0)
        {
            return;
        }

        // Random.Range with ints leaves out the upper bound, hence maxValue + 1. With {3, 4},
        // rolls 1 to 3 show nothing and 4 shows AdMob, a 1 in 4 chance.
        int random = UnityEngine.Random.Range(1, maxValue + 1);//1~maxValue
        if (random <= splitArray[0])
        {
            Debug.Log("前面表示しない");
        }
        else if (random <= splitArray[1])
        {
            Debug.Log("AdMob表示");
            ShowAdMobInters();
        }

    }

    /// <summary>
    /// ビデオ広告の表示
    /// </summary>
    /// <param name="_rewardType">ビデオ広告の表示目的</param>
    public void ShowVideo(RewardType _rewardType)
    {
        // Set before anything else because FinishRewardVideo reads it later, from an ad callback.
        rewardType = _rewardType;
        if (PlayerPrefsEx.GetBool(DataManager.IS_PURCHASED_USER))
        {
            // Purchased players get the result at once: no ad is shown and no view counter is
            // updated.
            switch (rewardType)
            {
                case RewardType.Point:
                    MoveCamera.Instance.AddRewardPoint();
                    break;
                case RewardType.Revive:

                    // For Revive, the waiting chance coroutine is stopped and its field cleared
                    // before the game is finished.
                    StopCoroutine(MoveCamera.Instance.chanceNextBtnCoroutine);
                    MoveCamera.Instance.chanceNextBtnCoroutine = null;
                    MoveCamera.Instance.FinishGame();
                    break;
            }
        }
        else
        {

            // Uses the same running-total weighting as ShowInters, with Unity Ads and AppLovin as
            // the two slots; a zero total goes straight to Unity Ads.
            const int adNetworkCount = 2;//unity applovin
            string[] adArray = new string[adNetworkCount] { "unityads", "applovin" };
            int[] splitArray = new int[adNetworkCount];

            int maxValue = 0;

            if (DontDestroyManager.Instance.adVideoDic != null)
            {
                for (int i = 0; i < adNetworkCount; i++)
                {
                    if (DontDestroyManager.Instance.adVideoDic.ContainsKey(adArray[i]))
                    {
                        maxValue += DontDestroyManager.Instance.adVideoDic[adArray[i]];
                        splitArray[i] = maxValue;
                    }
                }
            }

            if (maxValue == 0)
            {
                ShowUnityAdsReward();
                return;
            }
            else if (maxValue < 0)
            {
                return;
            }

            int random = UnityEngine.Random.Range(1, maxValue + 1);//1~maxValue
            // Each slot tries its own network first and falls back to the other if no ad is ready.
            // If neither is ready, the fallback call reports failure through FailedRewardVideo.
            if (random <= splitArray[0])
            {
                //UnityAds
                if (Advertisement.IsReady("rewardedVideo"))
                {
                    ShowUnityAdsReward();
                }
                else
                {
                    ShowAppLovin();
                }
            }
            else if(random <= splitArray[1])
            {
                //AppLovin
                if (AppLovin.HasPreloadedInterstitial())
                {
                    ShowAppLovin();
                }
                else
                {
                    ShowUnityAdsReward();
                }
            }

        }

    }

    /// <summary>
    /// 動画を見せ終わって、ポイントを与えるなどの報酬
    /// </summary>
    public void FinishRewardVideo()
    {
        SoundManager.Instance.PlaySE(SoundManager.Instance.SE_LevelUp);

        // Point grants points and counts the view; Revive only counts the view here.
        // PlayerPrefs.GetInt gives 0 for a missing key, so the first view stores 1.
        switch (rewardType)
        {
            case RewardType.Point:
                MoveCamera.Instance.AddRewardPoint();

                //回数を記録
                int pointVideoCount = PlayerPrefs.GetInt(DataManager.POINT_VIDEO_COUNT);
                PlayerPrefs.SetInt(DataManager.POINT_VIDEO_COUNT, pointVideoCount + 1);
                break;
            case RewardType.Revive:

                //回数を記録
                int reviveVideoCount = PlayerPrefs.GetInt(DataManager.REVIVE_VIDEO_COUNT);
                PlayerPrefs.SetInt(DataManager.REVIVE_VIDEO_COUNT, reviveVideoCount + 1);
                break;
        }

    }

    public void FailedRewardVideo()
    {
        // Plays the failure sound; no reward is given and no counter changes.
        SoundManager.Instance.PlaySE(SoundManager.Instance.SE_FailedVideo);

        switch (rewardType)
        {
            case RewardType.Point:

                break;
            case RewardType.Revive:

                break;
        }
    }

    /// <summary>
    /// UnityAdsの広告を表示させる
    /// </summary>
    public void ShowUnityAds()
    {
        // Shows the default placement with no result callback, so this path never leads to
        // FinishRewardVideo.
        if (Advertisement.IsReady())
        {
            Advertisement.Show();
        }
    }

    /// <summary>
    /// ビデオ広告を表示させる
    /// </summary>
    public void ShowUnityAdsReward()
    {
        // Uses the rewardedVideo placement, and HandleShowResult receives the outcome. If no ad is
        // ready, failure is reported at once.
        if (Advertisement.IsReady("rewardedVideo"))
        {
            var options = new ShowOptions { resultCallback = HandleShowResult };
            Advertisement.Show("rewardedVideo", options);
        }
        else
        {
            FailedRewardVideo();
        }
    }

    /// <summary>
    /// ビデオ広告の終了コールバック
    /// </summary>
    void HandleShowResult(ShowResult result)
    {
        // Only a finished view gives a reward. A skip gives nothing and plays no failure sound; a
        // failure plays it.
        switch (result)
        {
            case ShowResult.Finished:
                FinishRewardVideo();
                break;
            case ShowResult.Skipped:
                Debug.Log("The ad was skipped before reaching the end.");
                break;
            case ShowResult.Failed:
                Debug.LogError("The ad failed to be shown.");
                FailedRewardVideo();
                break;
        }
    }

    /// <summary>
    /// AppLovinのリワードを表示させる
    /// </summary>
    public void ShowAppLovin()
    {
        // The AppLovin path uses a preloaded interstitial as the reward video. Its completion is
        // detected in onAppLovinEventReceived, not here.
        if (AppLovin.HasPreloadedInterstitial())
        {
            AppLovin.ShowInterstitial(); //動画広告表示
        }
        else
        {
            FailedRewardVideo();
            Debug.Log("AppLovinインタースティシャルをプリロードしていません");
        }
    }

    /// <summary>
    /// AppLovinの状況が変わったときのコールバック
    /// </summary>
    /// <param name="ev">動画広告の状態を調べられる文字列</param>
    void onAppLovinEventReceived(string ev)
    {
        if (ev.Contains("DISPLAYEDINTER"))
        {

            Debug.Log("AppLovinInters出現");

        }
        else if (ev.Contains("HIDDENINTER"))
        {

            // Hiding the interstitial is taken as the end of a watched video: the reward is
            // granted and a new interstitial is preloaded, since the shown one has been used.
            Debug.Log("AppLovin視聴完了、プリロード開始");
            FinishRewardVideo();
            AppLovin.PreloadInterstitial();//AppLovinにインタースティシャルの読み込みを指示
        }
        else if (ev.Contains("LOADEDINTER"))
        {

            Debug.Log("AppLovinIntersロード成功");

        }
        else if (ev.Equals("LOADINTERFAILED"))
        {

            Debug.Log("AppLovinIntersロード失敗");

        }

    }


    /// <summary>
    /// AdMobのSmartBannerを表示する
    /// </summary>
    public void ShowAdMobSmartBanner()
    {
        // Each AdMob wrapper looks up the AdMob component on this GameObject at call time, so that
        // component must sit alongside AdManager.
        GetComponent<AdMob>().ShowSmartBanner();
    }

    /// <summary>
    /// AdMobのSmartBannerを表示しない
    /// </summary>
    public void HideAdMobSmartBanner()
    {
        GetComponent<AdMob>().HideSmartBanner();
    }

    /// <summary>
    /// AdMobのNativeを表示させる
    /// </summary>
    public void ShowAdMobNative()
    {
        GetComponent<AdMob>().ShowNative();
    }

    /// <summary>
    /// AdMobのNativeを表示しない
    /// </summary>
    public void HideAdMobNativer()
    {
        GetComponent<AdMob>().HideNative();
    }

    /// <summary>
    /// AdMobのInstertitialを表示する
    /// </summary>
    public void ShowAdMobInters()
    {
        GetComponent<AdMob>().ShowInterstitial();
    }

    /// <summary>
    /// AdMobのRewardVideoを表示する
    /// </summary>
    public void ShowAdMobRewardBasedVideo()
    {
        GetComponent<AdMob>().ShowRewardBasedVideo();
    }

}
