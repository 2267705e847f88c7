using System;

/// <summary>
/// An ad network as GlobalAdManager uses it.
/// </summary>
public interface AdProviderInterface
{
    bool hasBanner();
    void showBanner(string bannerAlignment, Action onClick);
    void hideBanner();
    bool hasInterstitial();
    void showInterstitial(Action onClick, Action onFinished);
}
