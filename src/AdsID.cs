/*
 * Holds the ad network identifiers that Main passes to AdsManager at startup: one app ID and three
 * ad unit IDs.
 */
using UnityEngine;

public class AdsID
{
    public static string AdmobAppID = "ca-app-pub-0000000000000000~0000000000";
    public static string AdmobBannerID = "ca-app-pub-0000000000000000/0000000001";
    public static string AdmobInterstitialID = "ca-app-pub-0000000000000000/0000000002";
    public static string AdmobRewardVideoID = "ca-app-pub-0000000000000000/0000000003";
}
