// Stand-in for the ConsoliAds ad mediation SDK: each call prints one line. No ad is shown and no
// rewarded view is ever reported complete.
using UnityEngine;

public class ConsoliAds
{
    static ConsoliAds instance;
    public static ConsoliAds Instance => instance ??= new ConsoliAds();

    public void ShowInterstitial(int placement) => Debug.Log($"ConsoliAds: ShowInterstitial {placement}");
    public void ShowBanner(int placement) => Debug.Log($"ConsoliAds: ShowBanner {placement}");
    public void HideBanner() => Debug.Log("ConsoliAds: HideBanner");
    public void ShowRewardedVideo(int placement) => Debug.Log($"ConsoliAds: ShowRewardedVideo {placement}");
}

namespace ConsoliDLL { internal static class NamespaceMarker { } }
