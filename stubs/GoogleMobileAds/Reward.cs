// Stand-in for the Google Mobile Ads SDK: Reward, the arguments of a rewarded video's OnAdRewarded.
using System;

namespace GoogleMobileAds.Api
{
    public class Reward : EventArgs
    {
        public string Type { get; set; }

        public double Amount { get; set; }
    }
}
