// Stand-in for the Google Mobile Ads SDK's AppLovin mediation adapter: AppLovin.Initialize.
using UnityEngine;

namespace GoogleMobileAds.Api.Mediation.AppLovin
{
    public class AppLovin
    {
        public static void Initialize()
        {
            Debug.Log("AppLovin mediation initialized");
        }
    }
}
