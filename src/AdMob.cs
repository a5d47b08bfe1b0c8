using UnityEngine;
using System;
using GoogleMobileAds.Api;

public class AdMob : MonoBehaviour {

	BannerView smartBannerView;

	//インタースティシャル
	InterstitialAd interstitial;

	//ネイティブ
	NativeExpressAdView nativeExpressAdView;

	//動画リワード
	RewardBasedVideoAd rewardBasedVideo;

	void Start() {
		RequestInterstitial();
		RequestRewardBasedVideo();
	}

	public void RequestSmartBanner() {
		//スマートバナー
		#if UNITY_ANDROID
		string adUnitId = "YOUR_BANNER_AD_UNIT_ID";
		#elif UNITY_IPHONE
		string adUnitId = "YOUR_BANNER_AD_UNIT_ID";
		#else
		string adUnitId = "unexpected_platform";
		#endif

		// Create a smart banner at the bottom of the screen.
		smartBannerView = new BannerView(adUnitId, AdSize.SmartBanner, AdPosition.Bottom);

		// Called when an ad request has successfully loaded.
		smartBannerView.OnAdLoaded += HandleOnAdLoaded;
		// Called when an ad request failed to load.
		smartBannerView.OnAdFailedToLoad += HandleOnAdFailedToLoad;
		// Called when an ad is clicked.
		smartBannerView.OnAdOpening += HandleOnAdOpening;
		// Called when the user returned from the app after an ad click.
		smartBannerView.OnAdClosed += HandleOnAdClosed;
		// Called when the ad click caused the user to leave the application.
		smartBannerView.OnAdLeavingApplication += HandleOnAdLeavingApplication;

		// Create an empty ad request.
		AdRequest request = new AdRequest.Builder().Build();

		// Load the banner with the request.
		smartBannerView.LoadAd(request);
	}

	//ネイティブ広告の表示
	private void RequestNativeExpressAdView() {
		#if UNITY_ANDROID
		string adUnitId = "YOUR_NATIVE_AD_UNIT_ID";
		#elif UNITY_IPHONE
		string adUnitId = "ca-app-pub-3940256099942544/2934735716";
		#else
		string adUnitId = "unexpected_platform";
		#endif

		nativeExpressAdView = new NativeExpressAdView(adUnitId, new AdSize(360, 100), AdPosition.Center);

		nativeExpressAdView.OnAdLoaded += this.HandleNativeExpressAdLoaded;
		nativeExpressAdView.OnAdFailedToLoad += this.HandleNativeExpresseAdFailedToLoad;
		nativeExpressAdView.OnAdOpening += this.HandleNativeExpressAdOpened;
		nativeExpressAdView.OnAdClosed += this.HandleNativeExpressAdClosed;
		nativeExpressAdView.OnAdLeavingApplication += this.HandleNativeExpressAdLeftApplication;

		// Create an empty ad request.
		AdRequest request = new AdRequest.Builder().Build();

		// Load the banner with the request.
		nativeExpressAdView.LoadAd(request);
	}

	//インタースティシャル広告
	public void RequestInterstitial() {

		if (interstitial != null) {
			Debug.Log ("すでにAdMobインタースティシャルをリクエストしているためリクエストはしません");
			return;
		}
		Debug.Log("AdMobインタースティシャルリクエスト");

		#if UNITY_ANDROID
		string adUnitId = "YOUR_INTERSTITIAL_AD_UNIT_ID";
		#elif UNITY_IPHONE
		string adUnitId = "ca-app-pub-3940256099942544/4411468910";
		#else
		string adUnitId = "unexpected_platform";
		#endif

		interstitial = new InterstitialAd(adUnitId);

		// Called when an ad request has successfully loaded.
		interstitial.OnAdLoaded += HandleInterstitialLoaded;
		// Called when an ad request failed to load.
		interstitial.OnAdFailedToLoad += HandleInterstitialFailedToLoad;
		// Called when an ad is shown.
		interstitial.OnAdOpening += HandleInterstitialOpened;
		// Called when the ad is closed.
		interstitial.OnAdClosed += HandleInterstitialClosed;
		// Called when the ad click caused the user to leave the application.
		interstitial.OnAdLeavingApplication += HandleInterstitialLeftApplication;

		// Create an empty ad request.
		AdRequest request = new AdRequest.Builder().Build();

		// Load the interstitial with the request.
		interstitial.LoadAd(request);
	}

	//動画リワード広告
	private void RequestRewardBasedVideo() {
		#if UNITY_ANDROID
		string adUnitId = "YOUR_REWARDED_VIDEO_AD_UNIT_ID";
		#elif UNITY_IPHONE
		string adUnitId = "ca-app-pub-3940256099942544/1712485313";
		#else
		string adUnitId = "unexpected_platform";
		#endif

		// Get singleton reward based video ad reference.
		this.rewardBasedVideo = RewardBasedVideoAd.Instance;

		// RewardBasedVideoAd is a singleton, so handlers should only be registered once.
		this.rewardBasedVideo.OnAdLoaded += this.HandleRewardBasedVideoLoaded;
		this.rewardBasedVideo.OnAdFailedToLoad += this.HandleRewardBasedVideoFailedToLoad;
		this.rewardBasedVideo.OnAdOpening += this.HandleRewardBasedVideoOpened;
		this.rewardBasedVideo.OnAdStarted += this.HandleRewardBasedVideoStarted;
		this.rewardBasedVideo.OnAdRewarded += this.HandleRewardBasedVideoRewarded;
		this.rewardBasedVideo.OnAdClosed += this.HandleRewardBasedVideoClosed;
		this.rewardBasedVideo.OnAdLeavingApplication += this.HandleRewardBasedVideoLeftApplication;

		AdRequest request = new AdRequest.Builder().Build();
		this.rewardBasedVideo.LoadAd(request, adUnitId);
	}



	//--------------------
	//関数
	//--------------------

	//スマートバナー開始
	public void ShowSmartBanner() {
		if (smartBannerView == null) {
			RequestSmartBanner ();
		}
	}
	//スマートバナー終了
	public void HideSmartBanner() {
		if (smartBannerView != null) {
			smartBannerView.Destroy ();
			smartBannerView = null;
		}
	}

	//ネイティブ広告の表示
	public void ShowNative() {
		if (nativeExpressAdView == null) {
			RequestNativeExpressAdView ();
		}
	}
	//ネイティブ広告の非表示
	public void HideNative() {
		if (nativeExpressAdView != null) {
			nativeExpressAdView.Destroy ();
			nativeExpressAdView = null;
		}
	}

	//インタースティシャル表示
	public void ShowInterstitial() {
		if (interstitial.IsLoaded()) {
			interstitial.Show();
		} else {
			Debug.Log ("まだAdMobインタースティシャル用意できていません");
		}
	}

	//動画リワード表示
	public void ShowRewardBasedVideo() {
		if (rewardBasedVideo.IsLoaded()) {
			rewardBasedVideo.Show();
		} else {
			Debug.Log ("まだAdMob動画リワード用意できていません");
		}
	}

	//--------------------
	//コールバック
	//--------------------
	public void HandleOnAdLoaded(object sender, EventArgs args)
	{
		Debug.Log ("AdMobバナー用意ができました");
	}

	public void HandleOnAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
	{
		Debug.Log ("AdMobバナー問題発生: " + args.Message);
	}

	public void HandleOnAdOpening(object sender, EventArgs args)
	{
		Debug.Log ("AdMobバナー開いたよ");
	}

	public void HandleOnAdClosed(object sender, EventArgs args)
	{
		Debug.Log ("AdMobバナー閉じたよ");
	}

	public void HandleOnAdLeavingApplication(object sender, EventArgs args)
	{
		Debug.Log ("AdMobバナー HandleInterstitialLeftApplication です");
	}


	//ネイティブのコールバック
	public void HandleNativeExpressAdLoaded(object sender, EventArgs args)
	{
		Debug.Log ("AdMobネイティブ用意ができました");
	}

	public void HandleNativeExpresseAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
	{
		Debug.Log ("AdMobネイティブ問題発生: " + args.Message);
	}

	public void HandleNativeExpressAdOpened(object sender, EventArgs args)
	{
		Debug.Log ("AdMobネイティブ開いたよ");
	}

	public void HandleNativeExpressAdClosed(object sender, EventArgs args)
	{
		Debug.Log ("AdMobネイティブ閉じたよ");
	}

	public void HandleNativeExpressAdLeftApplication(object sender, EventArgs args)
	{
		Debug.Log ("AdMobネイティブ HandleInterstitialLeftApplication です");
	}


	//インタースティシャルのコールバック
	public void HandleInterstitialLoaded(object sender, EventArgs args)
	{
		Debug.Log ("AdMobインタースティシャル用意ができました");
	}

	public void HandleInterstitialFailedToLoad(object sender, AdFailedToLoadEventArgs args)
	{
		Debug.Log ("AdMobインタースティシャル問題発生: " + args.Message);
	}

	public void HandleInterstitialOpened(object sender, EventArgs args)
	{
		Debug.Log ("AdMobインタースティシャル開いたよ");
	}

	public void HandleInterstitialClosed(object sender, EventArgs args)
	{
		Debug.Log ("AdMobインタースティシャル閉じたよ");
		interstitial.Destroy ();
		interstitial = null;
		RequestInterstitial ();
	}

	public void HandleInterstitialLeftApplication(object sender, EventArgs args)
	{
		Debug.Log ("AdMobインタースティシャル HandleInterstitialLeftApplication です");
	}


	//動画リワードのコールバック
	public void HandleRewardBasedVideoLoaded(object sender, EventArgs args) {
		Debug.Log ("AdMob動画リワード用意ができました");
	}

	public void HandleRewardBasedVideoFailedToLoad(object sender, AdFailedToLoadEventArgs args) {
		Debug.Log ("AdMob動画リワード問題発生: " + args.Message);
	}

	public void HandleRewardBasedVideoOpened(object sender, EventArgs args) {
		Debug.Log ("AdMob動画リワード開いたよ");
	}

	public void HandleRewardBasedVideoStarted(object sender, EventArgs args) {
		Debug.Log ("AdMob動画リワード始まったよ");
	}

	public void HandleRewardBasedVideoClosed(object sender, EventArgs args) {
		Debug.Log ("AdMob動画リワード閉じたよ");
		RequestRewardBasedVideo ();
	}

	public void HandleRewardBasedVideoRewarded(object sender, Reward args) {
		string type = args.Type;
		double amount = args.Amount;
		Debug.Log ("AdMobリワードは " + amount.ToString () + " " + type);
	}

	public void HandleRewardBasedVideoLeftApplication(object sender, EventArgs args) {
		Debug.Log ("AdMob動画リワード HandleInterstitialLeftApplication です");
	}





}
