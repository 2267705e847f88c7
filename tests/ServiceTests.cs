/*
 * Exercises the ad, mobile-platform, rating and sharing services through their logged output and
 * through callbacks that record what ran; SceneTest captures the console for this. Ads builds a
 * GlobalAdManager over child providers whose fill flags are set before start-up. Mobile starts a
 * MobileManager with its data managers, and popups are answered through MNPopup.Current. The
 * launch tests call Engine.Clear between launches so that only what was saved carries over, and
 * they count prompts in the one log that spans all launches.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class ServiceTests : SceneTest
{
    /// <summary>
    /// Counts literal, non-overlapping occurrences of text in everything logged since the test
    /// began, so within one test a count only grows.
    /// </summary>
    int Count(string text) { return Regex.Matches(log.ToString(), Regex.Escape(text)).Count; }

    /// <summary>An ad manager with one provider (P0, P1...) a fill flag, started.</summary>
    GlobalAdManager Ads(params bool[] fills)
    {
        Make<DataManager>();
        Make<LocalDataManager>();
        Make<UnScaledTime>();
        Make<AnalyticsManagerOld>();
        GameObject root = new GameObject("Ads");
        root.SetActive(false);
        GlobalAdManager ads = root.AddComponent<GlobalAdManager>();
        ads.blackScreen = new GameObject("BlackScreen");
        // Providers are children of the inactive root, named P0, P1 and so on, and their fill
        // flags are set before the root is activated, so they are in place before the manager
        // starts.
        ads.adProviderObjects = fills.Select((f, i) => Make<StandInAdProvider>(root, "P" + i).gameObject).ToArray();
        for (int i = 0; i < fills.Length; i++) Provider(ads, i).hasFill = fills[i];
        root.SetActive(true);
        Engine.Frame();
        return ads;
    }

    static StandInAdProvider Provider(GlobalAdManager ads, int i) { return ads.adProviderObjects[i].GetComponent<StandInAdProvider>(); }

    /// <summary>
    /// With no fill anywhere, an interstitial runs its callback at once without the black screen,
    /// and a banner logs one AdEmpty_Banner. Once P1 and P2 fill, the banner goes to P1, the first
    /// provider with fill, and hideBanner takes it down. Once P0 fills, the interstitial comes from
    /// P0; the black screen is showing 0.7 s later and is gone by 0.9 s.
    /// </summary>
    [Fact]
    public void AdManagerShowsFirstBannerAndInterstitialBehindBlackScreen()
    {
        GlobalAdManager ads = Ads(false, false, false);
        LocalDataManager.Instance.localData.enableCrosspromotionInterstitial = true;
        int finished = 0;
        ads.showInterstitial("menu", () => finished++);
        Assert.Equal(1, finished);
        Assert.False(ads.blackScreen.activeSelf);
        ads.showBanner("bottom", "menu");
        Assert.Equal(1, Count("AdEmpty_Banner"));

        Provider(ads, 1).hasFill = Provider(ads, 2).hasFill = true;
        ads.showBanner("bottom", "menu");
        Assert.Equal(new[] { false, true, false }, ads.adProviderObjects.Select((p, i) => Provider(ads, i).bannerShown));
        ads.hideBanner();
        Assert.False(Provider(ads, 1).bannerShown);

        Provider(ads, 0).hasFill = true;
        ads.showInterstitial("menu", () => finished++);
        Assert.Equal(2, finished);
        Assert.Equal(1, Count("P0 interstitial shown"));
        Engine.Run(0.7f);
        Assert.True(ads.blackScreen.activeSelf);
        Engine.Run(0.2f);
        Assert.False(ads.blackScreen.activeSelf);
    }

    /// <summary>
    /// With two filled providers, six counted calls each run their callback. The number of
    /// interstitials shown reads 0,0,1,1,1,2 across the six callbacks, so an ad shows on the third
    /// and sixth calls, first from P0 and then from P1.
    /// </summary>
    [Fact]
    public void CountedInterstitialShowsEveryNthCallAndRotatesProviders()
    {
        GlobalAdManager ads = Ads(true, true);
        List<int> calls = new List<int>();
        for (int i = 1; i <= 6; i++) ads.showInterstitial(1, "restart", () => calls.Add(Count("interstitial shown")));
        Assert.Equal("0,0,1,1,1,2", string.Join(",", calls));
        Assert.Equal("P0 P1", string.Join(" ", Regex.Matches(log.ToString(), @"(P\d) interstitial shown").Select(m => m.Groups[1].Value)));
    }

    /// <summary>
    /// One provider, either without fill or with ads switched off. The direct call and the three
    /// counted calls each run their callback, and no black screen appears. AdEmpty_Interstitial is
    /// logged twice when ads are on, matching the direct call plus the third counted call, and
    /// never when ads are off.
    /// </summary>
    [Theory]
    [InlineData(false, true)]
    [InlineData(true, false)]
    public void NoInterstitialWithoutFillOrWithAdsOff(bool fill, bool adsOn)
    {
        GlobalAdManager ads = Ads(fill);
        DataManager.Instance.persistentObject.isShowingAds = adsOn;
        int finished = 0;
        ads.showInterstitial("menu", () => finished++);
        for (int i = 0; i < 3; i++) ads.showInterstitial(1, "restart", () => finished++);
        Assert.Equal(4, finished);
        Assert.False(ads.blackScreen.activeSelf);
        Assert.Equal(adsOn ? 2 : 0, Count("AdEmpty_Interstitial"));
    }

    /// <summary>
    /// HeyzapHandler's fill decides the video. hasVideo answers true for rewardedVideo with fill
    /// and for video with fill. Two showVideoAds calls run the callback twice only for
    /// rewardedVideo; video only logs that an ad loaded. Other placements, or a missing fill, show
    /// nothing.
    /// </summary>
    [Theory]
    [InlineData("rewardedVideo", true, 2, "Rewarded video shown")]
    [InlineData("video", true, 0, "Video ad loaded")]
    [InlineData("other", true, 0, "")]
    [InlineData("rewardedVideo", false, 0, "")]
    public void VideoPlacements(string placement, bool fill, int finished, string shown)
    {
        GlobalAdManager ads = Ads(true);
        HeyzapHandler.Instance.hasFill = fill;
        int n = 0;
        Assert.Equal(shown != "", ads.hasVideo(placement));
        ads.showVideoAds(() => n++, placement);
        ads.showVideoAds(() => n++, placement);
        Assert.Equal(finished, n);
        Assert.Equal(shown, string.Join(",", new[] { "Rewarded video shown", "Video ad loaded" }.Where(log.ToString().Contains)));
    }

    MobileManager Mobile()
    {
        Make<DataManager>();
        Make<LocalDataManager>();
        Make<AnalyticsManagerOld>();
        // The Apple id is emptied before MobileManager starts, so the later check sees the value
        // start-up writes.
        IOSNativeSettings.Instance.AppleId = "";
        MobileManager mobile = Make<MobileManager>();
        Engine.Frame();
        return mobile;
    }

    /// <summary>
    /// Each start-up line is logged exactly once, as a product of two counts equal to 1 shows. The
    /// message's close callback runs on its answer. A dialog answered YES runs close then yes, and
    /// a second answer to the same popup adds nothing. A new dialog answered NO runs close then no.
    /// </summary>
    [Fact]
    public void MobileManagerStartsNativeAndAnswersPopupsOnce()
    {
        MobileManager mobile = Mobile();
        Assert.Equal(1, Count("Immersive mode enabled") * Count("Local notifications cancelled"));
        Assert.Equal("0000000000", IOSNativeSettings.Instance.AppleId);

        string calls = "";
        mobile.nativeMessage("Hi", "Hello", () => calls += "close ");
        MNPopup.Current.Answer(MNDialogResult.YES);
        mobile.nativeDialog("Quit?", "Sure", () => calls += "close ", () => calls += "no ", () => calls += "yes ");
        MNPopup dialog = MNPopup.Current;
        dialog.Answer(MNDialogResult.YES);
        dialog.Answer(MNDialogResult.NO);
        mobile.nativeDialog("Quit?", "Sure", () => calls += "close ", () => calls += "no ", () => calls += "yes ");
        MNPopup.Current.Answer(MNDialogResult.NO);
        Assert.Equal("close close yes close no ", calls);

        mobile.showPreloader();
        mobile.hidePreloader();
        Assert.Equal(1, Count("Preloader shown") * Count("Preloader hidden"));
    }

    /// <summary>
    /// The prompt waits until the fifth call, and its answer is logged in lower case. RATED and
    /// DECLINED set hasRatedApp and keep five further calls from showing the prompt. REMIND leaves
    /// the flag clear, and the prompt comes back.
    /// </summary>
    [Theory]
    [InlineData(MNDialogResult.RATED, false)]
    [InlineData(MNDialogResult.DECLINED, false)]
    [InlineData(MNDialogResult.REMIND, true)]
    public void RateThisAppShowsAfterTransitionsUntilRatedOrDeclined(MNDialogResult answer, bool again)
    {
        MobileManager mobile = Mobile();
        for (int i = 0; i < 4; i++) mobile.rateThisApp();
        Assert.Null(MNPopup.Current);
        mobile.rateThisApp();
        MNPopup.Current.Answer(answer);
        Assert.Equal(1, Count("RateThisApp Response=" + answer.ToString().ToLower()));
        Assert.Equal(!again, DataManager.Instance.persistentObject.hasRatedApp);
        for (int i = 0; i < 5; i++) mobile.rateThisApp();
        Assert.Equal(again, MNPopup.Current != null);
    }

    /// <summary>
    /// The first launch ends with 250 diamonds, level 0 completed and the app rated. Engine.Quit
    /// ends that launch and Engine.Clear empties the scene, but PlayerPrefs are not deleted here as
    /// in the test constructor. So the second Mobile() reads back the diamonds, the completion and
    /// the rated flag, is no longer a first session, and six prompt calls show nothing.
    /// </summary>
    [Fact]
    public void SavedStateIsKeptFromOneLaunchToTheNext()
    {
        MobileManager mobile = Mobile();
        DataManager.Instance.persistentObject.diamonds = 250;
        DataManager.Instance.completeLevel(0, 0);
        for (int i = 0; i < 5; i++) mobile.rateThisApp();
        MNPopup.Current.Answer(MNDialogResult.RATED);
        Engine.Quit();
        Engine.Clear();
        MNPopup.Current = null;

        mobile = Mobile();
        PersistentObject state = DataManager.Instance.persistentObject;
        Assert.Equal(250, state.diamonds);
        Assert.True(DataManager.Instance.isLevelCompleted(0, 0));
        Assert.True(state.hasRatedApp);
        Assert.False(state.isFirstSession);
        for (int i = 0; i < 6; i++) mobile.rateThisApp();
        Assert.Null(MNPopup.Current);
    }

    [Fact]
    public void RateMePromptShowsOnSecondLaunchOnly()
    {
        // Counts come from the one log across all three launches, so 0, 1, 1 means the prompt
        // appears once, on the second launch, and not again on the third.
        int[] shown = new int[3];
        for (int launch = 0; launch < 3; launch++)
        {
            Engine.Clear();
            Make<RateMeHandlerHandler>();
            Engine.Frame();
            shown[launch] = Count("Rate me prompt shown");
        }
        Assert.Equal(new[] { 0, 1, 1 }, shown);
    }

    /// <summary>
    /// Two handlers share one scene. After a frame the second has been destroyed, which the
    /// Unity-style == null shows, and the first is the instance. Four ShowLevel calls show the
    /// prompt twice, once every other call.
    /// </summary>
    [Fact]
    public void SecondRateMeHandlerDestroysItselfAndShowLevelAlternates()
    {
        RateMeHandlerHandler first = Make<RateMeHandlerHandler>(), second = Make<RateMeHandlerHandler>();
        Engine.Frame();
        Assert.True(second == null);
        Assert.Same(first, RateMeHandlerHandler.instance);
        Assert.Equal(0, Count("Rate me prompt shown"));
        for (int i = 0; i < 4; i++) first.ShowLevel();
        Assert.Equal(2, Count("Rate me prompt shown"));
    }

    [Fact]
    public void AdvertisingIdIsLoadedFromDevice()
    {
        // The callback is a static field set before the request, and the load is expected to
        // succeed with a non-empty id.
        GP_AdvertisingIdLoadResult result = null;
        GooglePlayUtils.ActionAdvertisingIdLoaded = r => result = r;
        GooglePlayUtils.Instance.GetAdvertisingId();
        Assert.True(result.IsSucceeded);
        Assert.False(string.IsNullOrEmpty(result.id));
    }

    [Fact]
    public void AdvertisingIdAnswerWithoutIdFails()
    {
        // A message with no id before the bar gives a failed result with a null id and limit
        // tracking false, even though true follows the bar.
        GP_AdvertisingIdLoadResult result = null;
        GooglePlayUtils.ActionAdvertisingIdLoaded = r => result = r;
        GooglePlayUtils.Instance.SendMessage("OnAdvertisingIdLoaded", "|true");
        Assert.False(result.IsSucceeded);
        Assert.Null(result.id);
        Assert.False(result.isLimitAdTrackingEnabled);
    }

    [Fact]
    public void ShareResultReachesAttachedCallback()
    {
        // The first share message arrives before any callback is attached and is dropped; only the
        // two later results are recorded, in order.
        AN_PlusShareListener listener = Make<AN_PlusShareListener>();
        listener.SendMessage("OnPlusShareCallback", "true");
        List<bool> results = new List<bool>();
        listener.AttachBuilderCallback(r => results.Add(r.IsSucceeded));
        listener.SendMessage("OnPlusShareCallback", "true");
        listener.SendMessage("OnPlusShareCallback", "false");
        Assert.Equal(new[] { true, false }, results);
    }
}
