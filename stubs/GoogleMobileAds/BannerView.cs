// Stand-in for the Google Mobile Ads SDK: BannerView. Loading always succeeds on the next frame;
// showing and hiding only print.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public class BannerView
    {
        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<EventArgs> OnAdLeavingApplication;

        public BannerView(string adUnitId, AdSize adSize, AdPosition position)
        {
        }

        public void LoadAd(AdRequest request)
        {
            Engine.NextFrame(() => OnAdLoaded?.Invoke(this, EventArgs.Empty));
        }

        public void Show()
        {
            Debug.Log("banner shown");
        }

        public void Hide()
        {
            Debug.Log("banner hidden");
        }
    }
}
