/*
 * Hands out the banner and interstitial ad clients, always building the Android implementations
 * around the listener the caller passes in.
 */
namespace GoogleMobileAds {
  using Android;
  using Common;

  internal class GoogleMobileAdsClientFactory{

    internal static IGoogleMobileAdsBannerClient GetGoogleMobileAdsBannerClient(IAdListener listener) {
      return new AndroidBannerClient(listener);
    }

    internal static IGoogleMobileAdsInterstitialClient GetGoogleMobileAdsInterstitialClient(IAdListener listener) {
      return new AndroidInterstitialClient(listener);
    }
  }
}
