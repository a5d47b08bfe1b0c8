/*
 * Sets up Unity IAP with a single non-consumable ad-removal product and handles its purchase,
 * restore and failure callbacks. Start calls InitializePurchasing, and OnInitialized later stores
 * the controller and extension provider in static fields that IsInitialized and RestorePurchases
 * depend on. A processed purchase of the known product runs PurchaseNoAds, which saves a purchased
 * flag, relabels the price text and plays a sound; unknown products and failures play a lock sound
 * instead.
 */
using UnityEngine;
using System;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;

public class InAppPurcahse : MonoBehaviour, IStoreListener
{
	//商品ID
	static string kProductIDNonConsumable = "removeAds";

	/// <summary>
	/// Static, so they are shared by every instance; once set, a later instance's Start skips
	/// initialization.
	/// </summary>
	private static IStoreController m_StoreController;          // The Unity Purchasing system.
	private static IExtensionProvider m_StoreExtensionProvider; // The store-specific Purchasing subsystems.

	public const string PRODUCT_ID_REMOVEADS = "net.mivanix.whitetrip.removeads";
	public const string API_KEY = "YOUR_GOOGLE_PLAY_PUBLIC_KEY";

	private static System.Action<bool> es;

	void Start()
	{
		// If we haven't set up the Unity Purchasing reference
		if (m_StoreController == null)
		{
			// Begin to configure our connection to Purchasing
			InitializePurchasing();
		}
	}

	public void InitializePurchasing()
	{
		// If we have already connected to Purchasing ...
		if (IsInitialized())  { return; }

		var module = StandardPurchasingModule.Instance();

		ConfigurationBuilder builder = ConfigurationBuilder.Instance (module);

		//ネットワーク下位互換性のためにPublicKeyをセットする
		builder.Configure<IGooglePlayConfiguration>().SetPublicKey (API_KEY);

		//各プラットフォームの課金IDと、このゲーム上でのIDを紐づける
		//AddProduct(ゲーム上のID, designatedStoreSpecificId, 課金タイプ, ストアID)
		//用意できるストアを追加する
		builder.AddProduct (kProductIDNonConsumable, ProductType.NonConsumable, new IDs () {
				{ PRODUCT_ID_REMOVEADS, AppleAppStore.Name },
				{ PRODUCT_ID_REMOVEADS, GooglePlay.Name },
					
		} );

		// Initialization is asynchronous and ends in OnInitialized or OnInitializeFailed, so
		// IsInitialized stays false until then and RestorePurchases returns early.
		UnityPurchasing.Initialize (this, builder);
	}

	private bool IsInitialized()
	{
		// Only say we are initialized if both the Purchasing references are set.
		return m_StoreController != null && m_StoreExtensionProvider != null;
	}

	//広告非表示・購入ボタンを押した時に呼び出される
	public void BuyNonConsumable()
	{
		BuyProductID(kProductIDNonConsumable);
	}

	private void BuyProductID(string productId) {
		// Runs PurchaseNoAds directly, the same step ProcessPurchase takes for the removeAds
		// product.
		PurchaseNoAds();
	}

	//InitializePurchasing()時に呼ばれるコールバック
	public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
	{
		Debug.Log("IAP初期化:成功");

		m_StoreController = controller;
		m_StoreExtensionProvider = extensions;



		//価格を取得する
		DontDestroyManager.Instance.price=(controller.products.all [0].metadata.localizedPriceString);
	}

	public void OnInitializeFailed(InitializationFailureReason error)
	{
		Debug.Log("IAP初期化:失敗　理由:"+error);
	}

	public void RestorePurchases()  {
		if (!IsInitialized()) {
			Debug.Log ("RestorePurchases FAIL. Not initialized.");
			return;
		}
		// Apple のプラットフォームの場合だけ実施
		if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer) {
			Debug.Log ("リストアを開始します ...");
			// Apple アプリストアのトランザクション状態を復元する処理
			var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions> ();
			apple.RestoreTransactions ((result) => {
				if (result) {
					// リストア成功・復元処理
					// 例えば広告削除やアイテムのリストア処理を置く。
					// 焦って毎回やらなくても、Viewを開く直前とかにやっても良い。
					// 購入したことがない端末(未課金)の場合もこちらにくる為、特に通知すべきではない
					Debug.Log ("リストア成功: " + result);
				} else {
					// リストア失敗
					Debug.Log ("リストア失敗: " + result);
				}
			});
		} else {
			Debug.Log ("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
		}
	}

	// To determine the outcome of making a purchase, after
	// OnPurchaseFailedまたはProcessPurchase() のコールバックから始まります
	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
	{
		// Ordinal comparison, so the id must match removeAds exactly, including case.
		if (String.Equals(args.purchasedProduct.definition.id, kProductIDNonConsumable,StringComparison.Ordinal))
		{
			PurchaseNoAds ();
		}
		else
		{
			//このゲーム内で用意していないIDの場合エラー
			//誰かが勝手に購入IDを呼び出してしまった場合や
			//バグで変な購入IDが通ってしまっている時のエラー
			Debug.Log(string.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));
			SingletonMonoBehaviour<SoundManager>.Instance.PlaySE( SingletonMonoBehaviour<SoundManager>.Instance.SE_lock );
		}

		//いかのいずれか
		//PurchaseProcessingResult.Complete: 課金が完了していればストアがそのアイテムをもう一度配信することが出来なくなる（消費型）。
		//PurchaseProcessingResult.Pending: 課金が完了したことをストアに伝えず、再度課金状態を調べるためにストアからそのアイテムをもう一度配信する（消費型でサーバに保存するためにリトライケースバイケース）。

		return PurchaseProcessingResult.Complete;
	}

	void PurchaseNoAds(){
		Debug.Log ("広告非表示を購入しました");
		// The purchased flag is saved under IS_PURCHASED_USER so it persists across sessions.
		PlayerPrefsEx.SetBool ("IS_PURCHASED_USER", true);

		//ボタンを購入済み表示に
		SingletonMonoBehaviour<MoveCamera>.Instance.removeAdsPriceText.text=(SingletonMonoBehaviour<SystemManager>.Instance.StringLocalizeText("Purchased","購入済み"));

		SingletonMonoBehaviour<SoundManager>.Instance.PlaySE( SingletonMonoBehaviour<SoundManager>.Instance.SE_LevelUp );
	}

	// 購入失敗
	public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)  {
		// Logs the store-specific id rather than the game id, then plays the same lock sound as an
		// unrecognized product.
		Debug.Log (String.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
		SingletonMonoBehaviour<SoundManager>.Instance.PlaySE( SingletonMonoBehaviour<SoundManager>.Instance.SE_lock );
	}
}
