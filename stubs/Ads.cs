// Stand-in for the mobile ad service's plugin API (GoogleMobileAds.Api), beside the plugin's own
// enums and interfaces in src/. No network: an interstitial loads at once, and a loaded one, when
// shown, prints "ad: interstitial shown" and closes at once.
using System;

namespace GoogleMobileAds.Api
{
	public class AdSize { }

	public class AdRequest
	{
		public class Builder
		{
			public AdRequest Build() { return new AdRequest(); }
		}
	}

	public class InterstitialAd
	{
		bool loaded;
		public event EventHandler<EventArgs> AdClosed;

		public InterstitialAd(string adUnitId) { }
		public void LoadAd(AdRequest request) { loaded = true; }
		public bool IsLoaded() { return loaded; }
		public void Show()
		{
			if (!loaded) return;
			loaded = false;
			Console.WriteLine("ad: interstitial shown");
			if (AdClosed != null) AdClosed(this, EventArgs.Empty);
		}
	}
}
