// Plain stand-ins for the ad services (ZallalinSDK, HeyzapAdsManager), the store-rating prompt
// (WelbeVel.Rateme) and eeGames.Widget, which the game only imports. Nothing is shown: each request
// is logged, and the rating prompt hands straight on to its callback.
using System;
using UnityEngine;

public class ZallalinSDK
{
    public enum InterstitialAdsType { InterstitialHouseAd, InterstitialHeyzapAds }

    static readonly ZallalinSDK instance = new ZallalinSDK();
    public static ZallalinSDK Instance() => instance;

    public void ShowInterstitialAds(InterstitialAdsType type) => Debug.Log("Ads: no interstitial shown (" + type + ")");
    public void HideBannerAd() => Debug.Log("Ads: banner hidden");
}

public class HeyzapAdsManager
{
    static readonly HeyzapAdsManager instance = new HeyzapAdsManager();
    public static HeyzapAdsManager Instance() => instance;

    public void ShowBannerAd() => Debug.Log("Ads: no banner shown");
}

namespace WelbeVel.Rateme
{
    public class RatemeLevelHandler
    {
        static readonly RatemeLevelHandler instance = new RatemeLevelHandler();
        public static RatemeLevelHandler GetInstance() => instance;

        public void CompleteLevel(string level, Action done)
        {
            Debug.Log("Rateme: no prompt shown for level " + level);
            done();
        }
    }
}

namespace eeGames.Widget
{
    // Only imported by the game; a namespace is seen from another assembly only through a type.
    class Widget
    {
    }
}
