// Stand-in for the Google Mobile Ads plugin's client interfaces (GoogleMobileAds.Common).
namespace GoogleMobileAds.Common
{
    // Receives a client's ad events.
    public interface IAdListener
    {
        void FireAdLoaded();
        void FireAdOpened();
        void FireAdClosed();
    }

    public interface IGoogleMobileAdsBannerClient
    {
        void CreateBannerView(string adUnitId);
        void LoadAd();
        void ShowBannerView();
        void HideBannerView();
    }

    public interface IGoogleMobileAdsInterstitialClient
    {
        void CreateInterstitialAd(string adUnitId);
        void LoadAd();
        bool IsLoaded();
        void ShowInterstitial();
    }
}
