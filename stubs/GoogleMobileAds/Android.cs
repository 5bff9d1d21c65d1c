// Stand-in for the Google Mobile Ads plugin's Android clients: ads load at once, showing and
// hiding print a line, and the listener is told of each.
using System;
using GoogleMobileAds.Common;

namespace GoogleMobileAds.Android
{
    public class AndroidBannerClient : IGoogleMobileAdsBannerClient
    {
        readonly IAdListener listener;

        public AndroidBannerClient(IAdListener listener) { this.listener = listener; }

        public void CreateBannerView(string adUnitId) { }

        public void LoadAd() { listener.FireAdLoaded(); }

        public void ShowBannerView()
        {
            Console.WriteLine("Ads: banner shown");
            listener.FireAdOpened();
        }

        public void HideBannerView()
        {
            Console.WriteLine("Ads: banner hidden");
            listener.FireAdClosed();
        }
    }

    public class AndroidInterstitialClient : IGoogleMobileAdsInterstitialClient
    {
        readonly IAdListener listener;
        bool loaded;

        public AndroidInterstitialClient(IAdListener listener) { this.listener = listener; }

        public void CreateInterstitialAd(string adUnitId) { }

        public void LoadAd()
        {
            loaded = true;
            listener.FireAdLoaded();
        }

        public bool IsLoaded() { return loaded; }

        // The ad is used up once shown; there is no one to dismiss it, so it closes at once.
        public void ShowInterstitial()
        {
            loaded = false;
            Console.WriteLine("Ads: interstitial shown");
            listener.FireAdOpened();
            listener.FireAdClosed();
        }
    }
}
