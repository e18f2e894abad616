/*
 * Drives one banner and one interstitial ad through the Google Mobile Ads plugin, each tracked by
 * its own STATUS field. The plugin's event handlers update that field. Show, Load and
 * ShowInterstitial read it to decide whether to build and load a new ad or act on the existing
 * one. Start checks the inspector IDs and sets the ad unit IDs and test device. Requests read
 * those values, so they expect Start to have run first.
 */
using UnityEngine;
using System;
using GoogleMobileAds;
using GoogleMobileAds.Api;

/// <summary>
/// testMode only switches createAdRequest to register testDevice; the inspector test device fields
/// are never read here.
/// </summary>
public class MyAdMob : MonoBehaviour
{
	// インスペクタから設定
	public bool testMode;

	public AdPosition bannerPosision = AdPosition.Bottom;

	// OS毎のAdＩＤ
	public string IdAndroid = "ca-app-pub-XXXXXXXXXXXXXXXX/XXXXXXXXXX";
	public string IdIPhone = "ca-app-pub-XXXXXXXXXXXXXXXX/XXXXXXXXXX";
	public string InterstitialAndroid = "ca-app-pub-XXXXXXXXXXXXXXXX/XXXXXXXXXX";
	public string InterstitialIPhone = "ca-app-pub-XXXXXXXXXXXXXXXX/XXXXXXXXXX";

	public string testDeviceAndroid = "YOUR_ANDROID_TEST_DEVICE_ID";
	public string testDeviceIPhone = "YOUR_IPHONE_TEST_DEVICE_ID";

	// 接続ステータス
	enum STATUS
	{
		READY,
		LOADING,
		LOADED,
		FAILED,
		OPENED,
		CLOSING,
		CLOSED,
		LEFT_APPLICATION,
	}

	// インスタンス
	private BannerView bannerView;
	private InterstitialAd interstitial;

	// ステータス管理
	private STATUS statusB = STATUS.READY;
	private STATUS statusI = STATUS.READY;

	private string adBnId = string.Empty;
	private string adIsId = string.Empty;
	private string testDevice = string.Empty;


	void Start ()
	{
		// AdMobIDの長さチェック
		// AdMobのIDは「ca-app」+「-pub」+「16桁の数字」+「-xxx」から成るため
		if(IdAndroid != string.Empty && IdAndroid.Length != 38) {
			Debug.LogError("Android AdMob ID is Error!");
		}
		if(IdIPhone != string.Empty && IdIPhone.Length != 38) {
			Debug.LogError("iPhone AdMob ID is Error!");
		}
		if(InterstitialAndroid != string.Empty && InterstitialAndroid.Length != 38) {
			Debug.LogError("Android Interstitial ID is Error!");
		}
		if(InterstitialIPhone != string.Empty && InterstitialIPhone.Length != 38) {
			Debug.LogError("iPhone Interstitial ID is Error!");
		}

		// AdMobIDを設定
		adBnId = "unexpected_platform";
		adIsId = "unexpected_platform";

		// テストデバイスを設定
		testDevice = string.Empty;
	}


	private void RequestBanner()
	{
		// A call while the banner is LOADING, LOADED, OPENED, CLOSED or LEFT_APPLICATION does
		// nothing, so repeated Show calls never stack banners.
		if (statusB != STATUS.READY && statusB != STATUS.FAILED) return;

		// Clean up the failed banner before creating a new one.
		if (statusB != STATUS.READY) bannerView.Destroy();

		// Create a smart banner at the configured position.
		bannerView = new BannerView(adBnId, AdSize.SmartBanner, bannerPosision);

		// Register for ad events.
		bannerView.OnAdLoaded += HandleAdLoaded;
		bannerView.OnAdFailedToLoad += HandleAdFailedToLoad;
		bannerView.OnAdOpening += HandleAdOpened;
		bannerView.OnAdClosed += HandleAdClosed;
		bannerView.OnAdLeavingApplication += HandleAdLeftApplication;

		// Load a banner ad.
		statusB = STATUS.LOADING;
		bannerView.LoadAd(createAdRequest());
	}

	private void RequestInterstitial()
	{
		// CLOSED is accepted here but not for banners, because a shown interstitial is used once
		// and needs a new object.
		if (statusI != STATUS.READY && statusI != STATUS.FAILED && statusI != STATUS.CLOSED) return;

		// Clean up the closed or failed interstitial before creating a new one.
		if (statusI != STATUS.READY) interstitial.Destroy();

		// Initialize an InterstitialAd.
		interstitial = new InterstitialAd(adIsId);

		// Register for ad events.
		interstitial.OnAdLoaded += HandleInterstitialLoaded;
		interstitial.OnAdFailedToLoad += HandleInterstitialFailedToLoad;
		interstitial.OnAdOpening += HandleInterstitialOpened;
		interstitial.OnAdClosed += HandleInterstitialClosed;
		interstitial.OnAdLeavingApplication += HandleInterstitialLeftApplication;

		// Load an interstitial ad.
		statusI = STATUS.LOADING;
		interstitial.LoadAd(createAdRequest());
	}

	private AdRequest createAdRequest()
	{
		// Both branches mark the request as not child-directed; only test mode adds the test
		// device.
		if (testMode){
			return new AdRequest.Builder()
				.AddTestDevice (testDevice)
				.TagForChildDirectedTreatment (false)
				.Build();
		} else {
			return new AdRequest.Builder()
				.TagForChildDirectedTreatment (false)
				.Build();
		}
	}

	public void Show()
	{
		// Any state other than READY or FAILED means a view exists, so it is shown instead of
		// rebuilt.
		if (statusB == STATUS.READY || statusB == STATUS.FAILED) {
			RequestBanner();
		} else {
			bannerView.Show();
		}
	}

	public void Hide()
	{
		// Returns if no banner was ever requested.
		if(bannerView==null) return;

		bannerView.Hide();
	}

	public void DestroyBanner()
	{
		// Expects a banner to exist; resetting to READY makes the next Show build a fresh one.
		bannerView.Destroy();
		statusB = STATUS.READY;
	}

	public void Load()
	{
		RequestInterstitial();
	}

	public void ShowInterstitial()
	{
		// READY or FAILED means no ad is loading or loaded. In LOADING the plugin's IsLoaded check
		// below is false, so only the message is printed.
		if (statusI == STATUS.READY || statusI == STATUS.FAILED) return;

		if (interstitial.IsLoaded()) {
			interstitial.Show();
		} else {
			print("Interstitial is not ready yet.");
		}
	}

	public void DestroyInterstitial()
	{
		interstitial.Destroy();
		statusI = STATUS.READY;
	}

	#region Banner callback handlers

	/// <summary>
	/// Each banner handler records the latest event in statusB. Any state these set other than
	/// FAILED makes Show reuse the view.
	/// </summary>
	public void HandleAdLoaded(object sender, EventArgs args)
	{
		statusB = STATUS.LOADED;
		print("HandleAdLoaded event received.");
	}

	public void HandleAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
	{
		statusB = STATUS.FAILED;
		print("HandleFailedToReceiveAd event received with message: "
			+ args.Message);
	}

	public void HandleAdOpened(object sender, EventArgs args)
	{
		statusB = STATUS.OPENED;
		print("HandleAdOpened event received");
	}
		
	void HandleAdClosing(object sender, EventArgs args)
	{
		statusB = STATUS.CLOSING;
		print("HandleAdClosing event received");
	}

	public void HandleAdClosed(object sender, EventArgs args)
	{
		statusB = STATUS.CLOSED;
		print("HandleAdClosed event received");
	}

	public void HandleAdLeftApplication(object sender, EventArgs args)
	{
		statusB = STATUS.LEFT_APPLICATION;
		print("HandleAdLeftApplication event received");
	}

	#endregion	// Banner callback handlers

	#region Interstitial callback handlers

	/// <summary>
	/// After HandleInterstitialClosed sets CLOSED, Load may create the next interstitial.
	/// </summary>
	public void HandleInterstitialLoaded(object sender, EventArgs args)
	{
		statusI = STATUS.LOADED;
		print("HandleInterstitialLoaded event received.");
	}

	public void HandleInterstitialFailedToLoad(object sender, AdFailedToLoadEventArgs args)
	{
		statusI = STATUS.FAILED;
		print("HandleInterstitialFailedToLoad event received with message: " + args.Message);
	}

	public void HandleInterstitialOpened(object sender, EventArgs args)
	{
		statusI = STATUS.OPENED;
		print("HandleInterstitialOpened event received");
	}

	void HandleInterstitialClosing(object sender, System.EventArgs args)
	{
		statusI = STATUS.CLOSING;
		print("HandleInterstitialClosing event received");
	}

	public void HandleInterstitialClosed(object sender, EventArgs args)
	{
		statusI = STATUS.CLOSED;
		print("HandleInterstitialClosed event received");
	}

	public void HandleInterstitialLeftApplication(object sender, EventArgs args)
	{
		statusI = STATUS.LEFT_APPLICATION;
		print("HandleInterstitialLeftApplication event received");
	}

	#endregion	// Interstitial callback handlers
}
