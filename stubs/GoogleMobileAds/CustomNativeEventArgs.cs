// Stand-in for the Google Mobile Ads SDK: the arguments of a custom native ad load (used by IAdLoaderClient).
using System;

namespace GoogleMobileAds.Api
{
    public class CustomNativeEventArgs : EventArgs
    {
    }
}
