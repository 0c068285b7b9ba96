using UnityEngine;

namespace GoogleMobileAds.Api {
/// Defines the gender to be used for ad request personalization.
public enum Gender {
  /// Represents an unknown gender for ad request personalization.
  Unknown,
  /// Represents the male gender for ad request personalization.
  Male,
  /// Represents the female gender for ad request personalization.
  Female
}
}
