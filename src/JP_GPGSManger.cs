/*
 * Wraps sign-in and the leaderboard through Unity's Social API, and the Google Mobile Ads banner
 * and interstitial clients. Each ad client is made on first use, with this object as its listener,
 * and kept for later calls. isAuth holds the result of the sign-in callback.
 */
using UnityEngine;
using GoogleMobileAds;
using GoogleMobileAds.Common;

/// <summary>
/// Sign-in and the leaderboard through Social, and the banner and interstitial ads.
/// </summary>
public class JP_GPGSManger : MonoSingleton<JP_GPGSManger>, IAdListener {

    public string leaderboardId = "leaderboard_best_score";
    public string bannerAdUnitId = "banner";
    public string interstitialAdUnitId = "interstitial";

    public bool isAuth;

    bool mStarted;
    IGoogleMobileAdsBannerClient mBanner;
    IGoogleMobileAdsInterstitialClient mInterstitial;

    // Signs in once per run; later calls do nothing.
    public void StartGPGS()
    {
        if (mStarted)
            return;
        mStarted = true;
        // isAuth changes only when the callback runs, so it stays false until the sign-in
        // finishes.
        Social.localUser.Authenticate(success => isAuth = success);
    }

    public void ShowRanking()
    {
        Social.ShowLeaderboardUI();
    }

    public void PostScore(int score)
    {
        // The result of the report is ignored.
        Social.ReportScore(score, leaderboardId, success => { });
    }

    public void PopUpBanner(bool show)
    {
        if (mBanner == null)
        {
            mBanner = GoogleMobileAdsClientFactory.GetGoogleMobileAdsBannerClient(this);
            mBanner.CreateBannerView(bannerAdUnitId);
            mBanner.LoadAd();
        }

        if (show) mBanner.ShowBannerView();
        else mBanner.HideBannerView();
    }

    public void PopUpInterstitial()
    {
        if (mInterstitial == null)
        {
            mInterstitial = GoogleMobileAdsClientFactory.GetGoogleMobileAdsInterstitialClient(this);
            mInterstitial.CreateInterstitialAd(interstitialAdUnitId);
        }

        // A load is requested on every call, and the ad is shown only if IsLoaded is already true
        // right afterwards; otherwise this call only loads.
        mInterstitial.LoadAd();
        if (mInterstitial.IsLoaded())
            mInterstitial.ShowInterstitial();
    }

    /// <summary>
    /// The listener callbacks do nothing.
    /// </summary>
    public void FireAdLoaded() { }
    public void FireAdOpened() { }
    public void FireAdClosed() { }
}
