using GoogleMobileAds.Api;


namespace GoogleMobileAds.Common {
/// Defines a simple interface to create and show Google interstitial ads.
internal interface IGoogleMobileAdsInterstitialClient {
  /// Creates an interstitial ad with a specified ad unit ID.
  void CreateInterstitialAd(string adUnitId);

  /// Asynchronously loads an advertisement to the interstitial view.
  void LoadAd(AdRequest request);

  /// Whether an ad has loaded or not.
  bool IsLoaded();

  /// Shows the interstitial view on the screen.
  void ShowInterstitial();

  /// Destroys the interstitial view.
  void DestroyInterstitial();
}
}
