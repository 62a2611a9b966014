// Stand-in for the Google Mobile Ads SDK: MobileAds, the app-wide start of the ad service (no network).
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public class MobileAds
    {
        public static void Initialize(string appId)
        {
            Debug.Log("MobileAds initialized " + appId);
        }
    }
}
