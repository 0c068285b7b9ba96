using GoogleMobileAds.Api;


namespace GoogleMobileAds.Common {
/// Provides callback functions that are invoked during the lifecycle of a
/// banner or interstitial ad.
internal interface IAdListener {
  /// Ad loaded callback method.
  void FireAdLoaded();

  /// Ad failed to load callback method.
  void FireAdFailedToLoad(string message);

  /// Ad opened callback method.
  void FireAdOpened();

  /// Ad closing callback method.
  void FireAdClosing();

  /// Ad closed callback method.
  void FireAdClosed();

  /// Ad leaving application callback method.
  void FireAdLeftApplication();
}
}
