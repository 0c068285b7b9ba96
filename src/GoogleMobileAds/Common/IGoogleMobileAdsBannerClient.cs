using GoogleMobileAds.Api;


namespace GoogleMobileAds.Common {
/// Defines a simple interface to create and show Google banner ads.
internal interface IGoogleMobileAdsBannerClient {
  /// Creates a banner view with a specified ad unit ID, ad size, and position.
  void CreateBannerView(string adUnitId, AdSize adSize, AdPosition position);

  /// Asynchronously loads an advertisement to the banner view.
  void LoadAd(AdRequest request);

  /// Shows the banner view on the screen.
  void ShowBannerView();

  /// Hides the banner view from the screen.
  void HideBannerView();

  /// Destroys the banner view.
  void DestroyBannerView();
}
}
