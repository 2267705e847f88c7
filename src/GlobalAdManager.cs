using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Consists of CrossPromotion, Other Ad Networks and Other Utility Methods to manage AdNetworks' behaviours
/// </summary>
public class GlobalAdManager : PersistentLocalSingleton<GlobalAdManager>
{
    // Cross-promotion flag
    private const bool CROSSPROMOTION = true;

    /// <summary>
    /// Compared by exact string in hasVideo and showVideoAds, so callers must pass these constants;
    /// any other placement shows nothing.
    /// </summary>
    public const string VIDEO_ZONE_ID = "video";
    public const string REAWRD_ZONE_ID = "rewardedVideo";

    // Black Screen image/gameobject to show when in-grame ads popups
    public GameObject blackScreen;

    // Ad Provider to reference from (This can be in order of priority or just in order you added them).
    public GameObject[] adProviderObjects;

    // Variables used for control restriction
    internal int[] adIndexMax;
    /// <summary>
    /// Parallel to adIndexMax: one running count per trigger, reset to 0 whenever that trigger
    /// shows an interstitial.
    /// </summary>
    internal int[] adIndexNumber;
    /// <summary>
    /// Selects the single provider used for interstitials. Only the counted showInterstitial
    /// overload advances it, and it wraps to stay below adProviderObjects.Length.
    /// </summary>
    int SwitchIndex = 0;

    /// <summary>
    /// This is called when the singleton is loaded
    /// </summary>
    protected override void CustomStart()
    {
        // disable blackscreen
        blackScreen.SetActive(false);

        print("Custom Show Instartitial");

        // setting up counters for ad restrictions
        int continueadsCount = CustomUnitySingletonPersistent<LocalDataManager>.Instance.localData.showInterstitialAfterContinue;
        int restartAdsCount = CustomUnitySingletonPersistent<LocalDataManager>.Instance.localData.showInterstitialAfterRestart;
        // Array order fixes the meaning of the index callers pass to showInterstitial(int, ...): 0
        // counts continues, 1 counts restarts.
        adIndexMax = new int[] { continueadsCount, restartAdsCount };
        adIndexNumber = new int[adIndexMax.Length];
        Array.Clear(adIndexNumber, 0, adIndexNumber.Length);
    }

    /// <summary>
    /// Check if there is a new banner to load
    /// </summary>
    /// <returns></returns>
    public bool hasBanner()
    {
        // Iterate through all Ad Providers for any banner ads
        foreach (GameObject providerGameObject in adProviderObjects)
        {
            // Every provider object must carry an AdProviderInterface component, or GetComponent
            // returns null and this throws. Nothing here catches it.
            if (providerGameObject.GetComponent<AdProviderInterface>().hasBanner())
            {
                return true; // If one is available, return True to show banner ads
            }
        }

        // Also the result when adProviderObjects is empty.
        return false; // No banner available
    }

    /// <summary>
    /// Shows a Banner Ad using the first ad provider available
    /// </summary>
    /// <param name="bannerAlignment">Bottom or top banner?</param>
    /// <param name="adPlacement">Scene or event where this banner will pop up in the game</param>
    public void showBanner(string bannerAlignment, string adPlacement)
    {
        try
        {
            // Log for debug purpose, to view if ad has loaded
            foreach (GameObject providerGameObject in adProviderObjects)
            {
                print("Banner: " + providerGameObject.GetComponent<AdProviderInterface>() + " has add: " + providerGameObject.GetComponent<AdProviderInterface>().hasBanner());
            }

            // The first provider in array order that reports a banner wins, so the inspector order
            // is the priority order.
            if (hasBanner())
            {
                // Iterate through list of ad providers and show the first one available
                // This is based on the order in which they are lists, so orer by priority
                foreach (GameObject providerObject in adProviderObjects)
                {
                    if (providerObject.GetComponent<AdProviderInterface>().hasBanner())
                    {
                        // Send Analytic Hit for banner ad started
                        PersistentLocalSingleton<AnalyticsManagerOld>.Instance.SendEventHit("AdStarted_Banner", new Dictionary<string, object>()
                    {
                        {"Placement", adPlacement},
                        {"Alignment", bannerAlignment},
                        {"AdProvider", providerObject.GetComponent<AdProviderInterface>().ToString()}
                    });

                        // Call ad providers showBanner()
                        providerObject.GetComponent<AdProviderInterface>().showBanner(bannerAlignment, () =>
                        {
                            // Send Analytic Hit for banner ad clicked
                            PersistentLocalSingleton<AnalyticsManagerOld>.Instance.SendEventHit("AdClick_Banner", new Dictionary<string, object>()
                            {
                                {"Placement", adPlacement},
                                {"Alignment", bannerAlignment},
                                {"AdProvider", providerObject.GetComponent<AdProviderInterface>().ToString()}
                            });
                        });
                        // Only one banner is shown per call, even if later providers also have
                        // one.
                        return; // break out of loop
                    }
                }
            }
            else
            {
                // Send Analytic Hit for banner ad empty
                PersistentLocalSingleton<AnalyticsManagerOld>.Instance.SendEventHit("AdEmpty_Banner", new Dictionary<string, object>()
                {
                    {"Placement", adPlacement},
                    {"Alignment", bannerAlignment},
                });
            }
        }
        catch (Exception e)
        {
            // Exceptions are only logged. The caller gets no signal that no banner was shown.
            Debug.Log(e.Message);
        }
    }

    /// <summary>
    /// Hides the banner for all ad providers
    /// </summary>
    public void hideBanner()
    {
        // Hide all ad providers banner since they all might be available
        foreach (GameObject providerObject in adProviderObjects)
        {
            // Every provider is told to hide, since any of them may be the one that showed a
            // banner.
            providerObject.GetComponent<AdProviderInterface>().hideBanner();
        }
    }

    /// <summary>
    /// Check if there is a new interstitial to show
    /// </summary>
    /// <returns></returns>
    public bool hasInterstitial()
    {
        // Enable Cross-Promotion?
        if (CustomUnitySingletonPersistent<LocalDataManager>.Instance.localData.enableCrosspromotionInterstitial)
        {
            // With cross-promotion enabled this is true without asking any provider. The provider
            // check in showInterstitial still decides whether an ad is shown.
            return true;
        }

        // Only the currently rotated provider is asked, not the first available one. An empty
        // provider array throws here.
        GameObject providerObject = adProviderObjects[SwitchIndex];
        return providerObject.GetComponent<AdProviderInterface>().hasInterstitial();
    }

    /// <summary>
    /// Shows an interstitial ad, used whe the scene has changed or a restart has been attempted etc
    /// </summary>
    /// <param name="adPlacement"></param>
    /// <param name="onFinished"></param>
    public void showInterstitial(string adPlacement, Action onFinished = null)
    {
        try
        {
            // Log for debug purpose, to view if ad has loaded
            foreach (GameObject providerGameObject in adProviderObjects)
            {
                print("Interstitial: " + providerGameObject.GetComponent<AdProviderInterface>() + " has add: " + providerGameObject.GetComponent<AdProviderInterface>().hasInterstitial());
            }
            
            // Are ads enabled, isShopwingAds, is a commonly used method to find if user has no ads purchased
            if (CustomUnitySingletonPersistent<BaseDataManager>.Instance.persistentObject.isShowingAds)
            {
                // onFinished runs from the provider's finish callback, or at once when ads are off
                // or no interstitial is shown.
                if (hasInterstitial())
                {
                    // Use the ad provider currently selected
                    GameObject providerObject = adProviderObjects[SwitchIndex];
                    if (providerObject.GetComponent<AdProviderInterface>().hasInterstitial())
                    {
                        // Display blackScreen to deactivate the app view
                        Utils.setVisible(blackScreen, true);

                        // Send Analytic Hit for interstitial ad started
                        PersistentLocalSingleton<AnalyticsManagerOld>.Instance.SendEventHit("AdStarted_Interstitial", new Dictionary<string, object>()
                    {
                        {"Placement", adPlacement},
                        {"AdProvider", providerObject.GetComponent<AdProviderInterface>().ToString()}
                    });

                        // Call ad providers showInterstitial()
                        providerObject.GetComponent<AdProviderInterface>().showInterstitial(() =>
                        {
                            // Send Analytic Hit for interstitial ad clicked
                            PersistentLocalSingleton<AnalyticsManagerOld>.Instance.SendEventHit("AdClick_Interstitial", new Dictionary<string, object>()
                            {
                                {"Placement", adPlacement},
                                {"AdProvider", providerObject.GetComponent<AdProviderInterface>().ToString()}
                            });
                        }, () =>
                        {
                            // Inform user of intructances ad has finished
                            if (onFinished != null)
                                onFinished();

                            // onFinished runs first. The black screen stays up for a further 0.8
                            // seconds after it.
                            CustomUnitySingletonPersistent<UnScaledTime>.Instance.setDelay(0.8f, () =>
                            {
                                blackScreen.SetActive(false);
                            });
                        });
                    }
                    else if (onFinished != null)
                        onFinished();
                }
                else
                {
                    // Send Analytic Hit for interstitial ad empty
                    PersistentLocalSingleton<AnalyticsManagerOld>.Instance.SendEventHit("AdEmpty_Interstitial", new Dictionary<string, object>()
                    {
                        {"Placement", adPlacement},
                    });
                    if (onFinished != null)
                        onFinished();
                }
            }
            else if (onFinished != null)
                onFinished();
        }
        catch (Exception e)
        {
            Debug.Log(e.Message);
        }
    }

    /// <summary>
    /// Shows an interstitial ad. This is an overridden method with the intention of being used only when certain criteria has been met
    /// This method checks how many counters have passed since last interstitial has popped up
    /// </summary>
    /// <param name="index">What counter does it belongs to?</param>
    /// <param name="adPlacement">Where is this ad being called from</param>
    /// <param name="onFinished">Anything to do after ad has autoClosed? for example showing a dialog</param>
    public void showInterstitial(int index, string adPlacement, Action onFinished = null)
    {
        // Are ads enabled, isShopwingAds, is a commonly used method to find if user has no ads purchased
        if (CustomUnitySingletonPersistent<BaseDataManager>.Instance.persistentObject.isShowingAds)
        {
            // index must be 0 or 1, the length of adIndexMax. Any other value throws, and this
            // overload does not catch it.
            print("Show Ads Index: " + adIndexNumber[index] + "/" + adIndexMax[index]);

            // Compare number of actions (restart/) to the number set for interstitial ads to show
            adIndexNumber[index]++;
            // With a max of 3, calls 1 and 2 only count (onFinished runs at once) and call 3 shows
            // an ad. A max of 1 or less shows one on every call.
            if (adIndexNumber[index] >= adIndexMax[index])
            {
                adIndexNumber[index] = 0; // Reset this counter
                showInterstitial(adPlacement, onFinished);
            }
            else if (onFinished != null)
                onFinished();

            // The rotation advances on every counted call, whether or not an ad was shown. With
            // two providers and a max of 3, the 3rd call uses provider 0 and the 6th uses provider
            // 1. When isShowingAds is false, the rotation does not advance.
            SwitchIndex++;
            if(SwitchIndex >= adProviderObjects.Length)
            {
                SwitchIndex = 0;
            }
        }
        else if (onFinished != null)
            onFinished();
    }

    /// <summary>
    /// Check if a video ad is ready to show
    /// </summary>
    /// <param name="adPlacement"></param>
    /// <returns></returns>
    public bool hasVideo(string adPlacement)
    {
        if (adPlacement == VIDEO_ZONE_ID)
        {
            // Check for Heyzap videos
            return HeyzapHandler.Instance.IsInterstitialAvailable();
        }
        else if (adPlacement == REAWRD_ZONE_ID)
        {
            // Check for Heyzap rewarded videos
            return HeyzapHandler.Instance.IsRewardedVideoAvailable();
        }

        return false;
    }

    /// <summary>
    /// Show a video to the user
    /// </summary>
    /// <param name="onFinished">Action to take when ad has ended</param>
    /// <param name="adPlacement">AdPlacement string to state which ad to show (Either using this.VIDEO_ZONE_ID or this.REWARD_ZONE_ID)</param>
    public void showVideoAds(Action onFinished, string adPlacement)
    {
        if (hasVideo(adPlacement))
        {
            // Show rewarded videos from Heyzap
            if (adPlacement == REAWRD_ZONE_ID)
            {
                // Attatch Audio Collback to detect when video finishes; it detaches itself after
                // this video
                Action<string> onAudioFinished = null;
                onAudioFinished = (a) =>
                {
                    HeyzapHandler.Instance.OnRewardedVideoAdAudioFinished -= onAudioFinished;
                    // onFinished is invoked without a null check, so rewarded callers must supply
                    // it.
                    onFinished();
                };
                HeyzapHandler.Instance.OnRewardedVideoAdAudioFinished += onAudioFinished;

                // Show ad
                HeyzapHandler.Instance.ShowRewardedVideoAds();
            }
            // Check Heyzap vidoes
            else if (adPlacement == VIDEO_ZONE_ID)
            {
                // On this path availability is checked on Heyzap but the ad goes through
                // AdsHandler, and onFinished is not passed on.
                AdsHandler.Instance.LoadAd();
            }
        }
    }
}
