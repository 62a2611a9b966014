// Stand-in for the Google Mobile Ads SDK: the arguments of OnAdFailedToLoad.
using System;

namespace GoogleMobileAds.Api
{
    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message { get; set; }
    }
}
