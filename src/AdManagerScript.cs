using UnityEngine;

#if UNITY_STORE
using Stores;
#else
using ConsoliDLL;
#endif
public enum AdNetworkTypeBanner
{
    ADMOBBANNER = 28

}
public enum AdNetworkTypeRewardedVideo
{
    EMPTY = -1,
    LEADBOLTREWARDEDVIDEO = 4,
    SUPERSONICREWARDEDVIDEO = 15,
    APPLOVINREWARDEDVIDEO = 20,
    ADMOBREWARDEDVIDEO = 21,
	REVMOBREWARDEDVIDEO = 24,
	CHARTBOOSTREWARDEDVIDEO = 25,
	UNITYADSREWARDEDVIDEO = 26,
	MOBVISTAREWARDEDVIDEO = 32,
    FACEBOOKREWARDEDVIDEO = 34


}
public enum AdValueType
{
    AdmobBannerAdUnitID = 1,
    AdmobInterstitialAdUnitID = 2,
    LeadboltAppKey = 3,
    RevmobMediaID = 4,
    HeyzapID = 5,
    ChartboostAppID = 6,
    ChartboostAppSignature = 7,
    AdColonyAppID = 8,
    AdColonyZoneID = 9,
    UnityAdsID = 10,
    SupersonicAppKey = 11,
    GoogleAnalyticsTrackingCode = 12,
    FlurryAnalyticsAppKey = 13,
    AppLovinID = 14,
    OguryInterstitialAPIKey = 15,
    ConsoliadsAppKey = 16,
    AdmobRewardedVideoAdUnitID = 17,
    AdmobAppID = 18,
    AdmobNativeAdID = 19,
    VungleAdID = 20,
    TapJoyAdID = 21,
    TapJoyPlacement = 22,
    MobVistaAppKey = 23,
    MobVistaAPPID = 24,
    MobVistaInterstitialID = 25,
    MobVistaVideoID = 26,
    FacebookInterstitialUnitID = 27,
    FacebookRewardedUnitID = 28
}
public enum AdNetworkQueueType
{
    RoundRobin = 1,
    Priority = 2
}
