// Stand-in for the GoogleMobileAds SDK: no real ad; a request loads at once (OnAdLoaded), an interstitial opens on Show.
using System;

namespace GoogleMobileAds.Api {

	public enum AdPosition { Top, Bottom }

	public class AdSize {
		public static readonly AdSize SmartBanner = new AdSize();
	}

	public class AdFailedToLoadEventArgs : EventArgs {
		public string Message;
	}

	public class AdRequest {
		public class Builder {
			public Builder AddTestDevice(string id) { return this; }
			public Builder TagForChildDirectedTreatment(bool value) { return this; }
			public AdRequest Build() { return new AdRequest(); }
		}
	}

	public class BannerView {
		public event EventHandler<EventArgs> OnAdLoaded, OnAdOpening, OnAdClosed, OnAdLeavingApplication;
		public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

		public BannerView(string id, AdSize size, AdPosition position) {}
		public void LoadAd(AdRequest request) { if (OnAdLoaded != null) OnAdLoaded(this, EventArgs.Empty); }
		public void Show() {}
		public void Hide() {}
		public void Destroy() {}
	}

	public class InterstitialAd {
		public event EventHandler<EventArgs> OnAdLoaded, OnAdOpening, OnAdClosed, OnAdLeavingApplication;
		public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
		bool loaded;

		public InterstitialAd(string id) {}
		public void LoadAd(AdRequest request) { loaded = true; if (OnAdLoaded != null) OnAdLoaded(this, EventArgs.Empty); }
		public bool IsLoaded() { return loaded; }
		/// <summary>
		/// Raises OnAdOpening without checking IsLoaded and never raises OnAdClosed; the real SDK
		/// shows only a loaded ad and raises OnAdClosed when it is dismissed.
		/// </summary>
		public void Show() { if (OnAdOpening != null) OnAdOpening(this, EventArgs.Empty); }
		public void Destroy() { loaded = false; }
	}
}
