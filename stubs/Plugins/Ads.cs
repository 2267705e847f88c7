// Stand-in for the ad services (the video ad network, the ads handler and an ad provider) and the
// analytics service. No ad is shown: each call logs itself. Ads have fill unless a test turns
// hasFill off.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class HeyzapHandler : SA_Singleton<HeyzapHandler>
{
    public bool hasFill = true;
    public event Action<string> OnRewardedVideoAdResultComplete;
    public event Action<string> OnRewardedVideoAdAudioFinished;

    public void PreloadRewardedVideoAd() { Debug.Log("Rewarded video preloaded"); }
    public bool IsRewardedVideoAvailable() { return hasFill; }
    public bool IsInterstitialAvailable() { return hasFill; }

    /// <summary>Plays the video to its end and raises both events; their handlers stay attached.</summary>
    public void ShowRewardedVideoAds()
    {
        if (!hasFill) return;
        Debug.Log("Rewarded video shown");
        if (OnRewardedVideoAdResultComplete != null) OnRewardedVideoAdResultComplete("rewarded");
        if (OnRewardedVideoAdAudioFinished != null) OnRewardedVideoAdAudioFinished("rewarded");
    }
}

public class AdsHandler : SA_Singleton<AdsHandler>
{
    public void LoadAd() { Debug.Log("Video ad loaded"); }
    public static void Show_Advertizment() { Debug.Log("Advertisement shown"); }
}

public class StandInAdProvider : MonoBehaviour, AdProviderInterface
{
    public bool hasFill = true;
    internal bool bannerShown;

    public bool hasBanner() { return hasFill; }
    public void showBanner(string alignment, Action onClick) { bannerShown = true; Debug.Log(name + " banner shown " + alignment); }
    public void hideBanner() { bannerShown = false; }
    public bool hasInterstitial() { return hasFill; }

    /// <summary>The interstitial ends at once.</summary>
    public void showInterstitial(Action onClick, Action onFinished)
    {
        Debug.Log(name + " interstitial shown");
        onFinished();
    }
}

public class AnalyticsManagerOld : PersistentLocalSingleton<AnalyticsManagerOld>
{
    public void SendEventHit(string eventName, Dictionary<string, object> data)
    {
        Debug.Log("Analytics: " + eventName + " " + string.Join(", ", data.Select(d => d.Key + "=" + d.Value)));
    }
}
