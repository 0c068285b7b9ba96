using UnityEngine;

namespace GoogleMobileAds.Api {
/// Represents the possible positions of an ad banner within a view.
public enum AdPosition {
  /// Positions ad at the top of the view.
  Top,
  /// Positions ad at the bottom of the view.
  Bottom
}
}
