/*
 * Wraps the Google Mobile Ads SDK for one banner, one interstitial per ad unit id and a shared
 * rewarded video. Call init first, then initBanner, addInterstitialId and addRewardedVideoId to
 * load ads that later calls show. SDK callbacks queue Unity work into CallOnMainThreadActions, and
 * Update runs that work on the main thread. Failed loads retry after 6 s, full-screen ads hide the
 * banner, and closing one shows it again after 0.2 s when bannerVisiable is set. Results reach
 * callers through one-shot finish and fail delegates.
 */
using UnityEngine;
using GoogleMobileAds.Api;
using System;
using System.Collections.Generic;
using GoogleMobileAds.Api.Mediation.AppLovin;

namespace CommonCode
{
	public class AdsManager : MonoBehaviour{

		public const string TAG = "AdsManager ";

		public static AdsManager instance;
		/// <summary>
		/// Interstitials and rewarded videos share this one slot. Each show call replaces it, and
		/// onAdsFinish clears it after one call.
		/// </summary>
		public Action onAdsFinishDelegate;
		public Action onAdsFailDelegate;

		/// <summary>
		/// This is a set, so delegates that compare equal are queued only once.
		/// </summary>
		HashSet<Action> CallOnMainThreadActions = new HashSet<Action>();

		public static int BannerHeight = 50;

		private bool isBannerLoaded = false;
		private bool needRewardWhenVideoClose = false;

		private BannerView bannerView;
		private string bannerID;
		
		/// <summary>
		/// Holds the requested visibility. Full-screen ads hide the view without changing this
		/// flag, which is how the close handlers know to show the banner again.
		/// </summary>
		private bool bannerVisiable = false;

		private Dictionary<string, InterstitialAd> interstitials = new Dictionary<string, InterstitialAd>();	

		static AdsManager()
		{
			GameObject go = new GameObject("AdsManager");
			instance = go.AddComponent<AdsManager>();
			DontDestroyOnLoad(go);
		}

		void Update()
		{
			// The ad SDK's callbacks add actions from its own thread, so the set is taken whole
			// under the lock and its actions run after.
			List<Action> actions;
			lock (CallOnMainThreadActions)
			{
				actions = new List<Action>(CallOnMainThreadActions);
				CallOnMainThreadActions.Clear();
			}
			// Each action has its own try, so when one throws it is logged and the rest of the
			// batch still runs.
			foreach(Action action in actions)
			{
				try{
					action();
				}catch (Exception e)
				{
					Debug.LogError(e.StackTrace);
				}
			}
		}

		public void init(string appid){

			MobileAds.Initialize(appid);

			AppLovin.Initialize();
		}

		public bool isScreenSupportBanner()
        {
			return true;
        }
        
		public void initBanner(string adid){

			Debug.Log(string.Concat(TAG, "initBanner ", adid));

			if(!isScreenSupportBanner())
            {
				Vector2Int screenSize = GG0Util.GetScreenSize();
				Debug.Log(string.Concat(TAG, "Banner not support this screen, width and height is ", screenSize.x," and ",screenSize.y,", Height / Width is ", screenSize.y*1f/screenSize.x, "."));

				return;
            }
			bannerView = getBannerView(adid);
			bannerID = adid;
			bannerView.LoadAd(getBannerAdRequest(adid));
			bannerView.OnAdLoaded += (object sender, EventArgs args) =>
			{
				Debug.Log(string.Concat(TAG, "bannerView.OnAdLoaded"));
				// The load handler applies the stored request, so a setBannerVisiable call made
				// while the banner was loading takes effect here.
				isBannerLoaded = true;
				if(bannerVisiable)
				{
					setBannerVisiable(true);
				}
				else
				{
					setBannerVisiable(false);
				}
			};
			bannerView.OnAdFailedToLoad += (object sender, AdFailedToLoadEventArgs args) =>
			{
				Debug.Log(string.Concat(TAG, "bannerView.OnAdFailedToLoad"));
				lock (CallOnMainThreadActions) CallOnMainThreadActions.Add(()=>
                {
					// A retry reuses the same BannerView after 6 seconds. getBannerAdRequest
					// ignores its adid and builds a plain request.
					StartCoroutine(loadBannerAdDelay(6f, adid));
				});
			};
			bannerView.OnAdOpening += (object sender, EventArgs args) =>
			{
				Debug.Log(string.Concat(TAG, "bannerView.OnAdOpening"));
			};
			bannerView.OnAdClosed += (object sender, EventArgs args) =>
			{
				Debug.Log(string.Concat(TAG, "bannerView.OnAdClosed"));
			};
			bannerView.OnAdLeavingApplication += (object sender, EventArgs args) =>
			{
				Debug.Log(string.Concat(TAG, "bannerView.OnAdLeavingApplication"));
			};
		}

		private System.Collections.IEnumerator loadBannerAdDelay(float time,string adid)
		{
			// WaitForSeconds uses scaled time, so these delays, and the retries built on them,
			// stall while Time.timeScale is 0.
			yield return new WaitForSeconds(time);
			bannerView.LoadAd(getBannerAdRequest(adid));
		}

		private AdRequest getBannerAdRequest(string adid)
		{
			return new AdRequest.Builder().Build();
		}

		public void addInterstitialId(string adid){

			Debug.Log(string.Concat(TAG, "addInterstitialId ", adid));

			// A repeated id is ignored, which keeps one InterstitialAd per id.
			if (!interstitials.ContainsKey (adid)) {

				InterstitialAd interstitial = getNewInterstitialAd(adid);
				interstitials.Add (adid, interstitial);
				interstitial.LoadAd(getInterstitialAdAdRequest(adid));
			} 
		}

		private InterstitialAd getNewInterstitialAd(string adid)
		{
			InterstitialAd interstitial = new InterstitialAd (adid);
			interstitial.OnAdLoaded+= (object sender, EventArgs args) =>
			{
				Debug.Log(string.Concat(TAG, "interstitial.OnAdLoaded"));
			};
			interstitial.OnAdFailedToLoad += (object sender, AdFailedToLoadEventArgs args) =>
			{
				Debug.Log(string.Concat(TAG, "interstitial.OnAdFailedToLoad"));
				lock (CallOnMainThreadActions) CallOnMainThreadActions.Add(()=>
                {
					StartCoroutine(loadInterstitialAdDelay(6f, adid));
				});
				
			};
			interstitial.OnAdOpening += (object sender, EventArgs args) =>
			{
				Debug.Log(string.Concat(TAG, "interstitial.OnAdOpening"));
				if(bannerVisiable)
				{
					bannerView.Hide();
				}
			};
			interstitial.OnAdClosed += (object sender, EventArgs args) =>
			{
				Debug.Log(string.Concat(TAG, "interstitial.OnAdClosed"));
				// The shown object is destroyed and replaced by a freshly loaded one under the
				// same id, so isInterstitialValid can turn true again for the next show.
				InterstitialAd newInterstitial = getNewInterstitialAd(adid);
				if ( interstitials.ContainsKey (adid)) {
					interstitials[adid].Destroy();
					interstitials.Remove (adid);
				}
				interstitials.Add (adid, newInterstitial);
				newInterstitial.LoadAd (getInterstitialAdAdRequest (adid));
				// Queues the stored finish callback. Interstitials have no fail path, so
				// onAdsFailDelegate is never called from here.
				onAdsFinish();
				lock (CallOnMainThreadActions) CallOnMainThreadActions.Add(()=>
                {
					if(bannerVisiable)
					{
						StartCoroutine(CoroutineDelay(0.2f,()=>{
							bannerView.Show();
						}));
					}
				});
			};
			interstitial.OnAdLeavingApplication += (object sender, EventArgs args) =>
			{
				Debug.Log(string.Concat(TAG, "interstitial.OnAdLeavingApplication"));
			};
			return interstitial;
		}

		private System.Collections.IEnumerator loadInterstitialAdDelay(float time,string adid)
		{
			yield return new WaitForSeconds(time);
			// Unlike the banner retry, a failed interstitial is replaced with a new object rather
			// than reloaded.
			InterstitialAd newInterstitial = getNewInterstitialAd(adid);
			if ( interstitials.ContainsKey (adid)) {
					interstitials[adid].Destroy();
					interstitials.Remove (adid);
			}
			interstitials.Add (adid, newInterstitial);
			newInterstitial.LoadAd (getInterstitialAdAdRequest (adid));
		}

		private AdRequest getInterstitialAdAdRequest(string adid)
		{
			return new AdRequest.Builder()
				.Build();
		}

		public void addRewardedVideoId(string adid)
		{
			Debug.Log(string.Concat(TAG, "addRewardedVideoId ", adid));

			// RewardBasedVideoAd.Instance is one shared object, so every id loads into the same
			// ad. Each call to this method adds another full set of handlers.
			RewardBasedVideoAd.Instance.LoadAd (getRewardedVideoAdRequest(adid), adid);
			RewardBasedVideoAd.Instance.OnAdLoaded += (object sender, EventArgs args) =>
			{
				Debug.Log(string.Concat(TAG, "RewardBasedVideoAd.Instance.OnAdLoaded"));
			};
			RewardBasedVideoAd.Instance.OnAdFailedToLoad += (object sender, AdFailedToLoadEventArgs args) =>
			{
				Debug.Log(string.Concat(TAG, "RewardBasedVideoAd.Instance.OnAdFailedToLoad ", args.Message));
				lock (CallOnMainThreadActions) CallOnMainThreadActions.Add(()=>
                {
					StartCoroutine(loadRewardedVideoDelay(6f, adid));
				});
			};
			RewardBasedVideoAd.Instance.OnAdOpening += (object sender, EventArgs args) =>
			{
				Debug.Log(string.Concat(TAG, "RewardBasedVideoAd.Instance.OnAdOpening"));
				if(bannerVisiable)
				{
					bannerView.Hide();
				}
			};
			RewardBasedVideoAd.Instance.OnAdStarted += (object sender, EventArgs args) =>
			{
				Debug.Log("RewardBasedVideoAd.Instance.OnAdStarted");
			};
			RewardBasedVideoAd.Instance.OnAdRewarded += (object sender, Reward args) =>
			{
				Debug.Log(string.Concat(TAG, "RewardBasedVideoAd.Instance.OnAdRewarded"));
				// Set only on reward; rewardedVideo clears it before each show.
				needRewardWhenVideoClose = true;
			};
			RewardBasedVideoAd.Instance.OnAdClosed += (object sender, EventArgs args) =>
			{
				Debug.Log(string.Concat(TAG, "RewardBasedVideoAd.Instance.OnAdClosed"));
				RewardBasedVideoAd.Instance.LoadAd (getRewardedVideoAdRequest(adid), adid);
				lock (CallOnMainThreadActions) CallOnMainThreadActions.Add(()=>
                {
					StartCoroutine(AfterRewardAdClosed());
				});

				lock (CallOnMainThreadActions) CallOnMainThreadActions.Add(()=>
                {
					if(bannerVisiable)
					{
						StartCoroutine(CoroutineDelay(0.2f,()=>{
							bannerView.Show();
						}));
					}
				});
			};
			RewardBasedVideoAd.Instance.OnAdLeavingApplication += (object sender, EventArgs args) =>
			{
				Debug.Log(string.Concat(TAG, "RewardBasedVideoAd.Instance.OnAdLeavingApplication"));
			};
		}

		private System.Collections.IEnumerator AfterRewardAdClosed()
		{
			// The flag is read 0.25 s after the close, so a reward event that arrives within that
			// time still counts as finished. Otherwise onAdsFail runs.
			yield return new WaitForSeconds(0.25f);
			Debug.Log(string.Concat(TAG, "RewardBasedVideoAd.Instance.AfterRewardAdClosed"));
			if (needRewardWhenVideoClose) {
				onAdsFinish ();
			} else {
				onAdsFail ();
			}
		}

		private System.Collections.IEnumerator loadRewardedVideoDelay(float time,string adid)
		{
			yield return new WaitForSeconds(time);
			RewardBasedVideoAd.Instance.LoadAd (getRewardedVideoAdRequest(adid), adid);
		}

		private AdRequest getRewardedVideoAdRequest(string adid)
		{
			return new AdRequest.Builder()
				.Build();
		}

		public bool isInterstitialValid(string adid){
			if (interstitials.ContainsKey (adid)) {
				return interstitials[adid].IsLoaded();
			}
			return false;
		}

		public void interstitialAds(string adid,Action onAdsFinishDelegate){

			if (interstitials.ContainsKey (adid) && isInterstitialValid(adid)) {
				// The callback is stored only when an ad is actually shown. If none is loaded,
				// nothing happens and no callback runs.
				this.onAdsFinishDelegate = onAdsFinishDelegate;
				interstitials [adid].Show ();
			} 
		}

		public bool isRewardedVideoValid(string adid){
			// Ignores adid and reports on the shared rewarded video.
			return RewardBasedVideoAd.Instance.IsLoaded();
		}

		public void rewardedVideo(string adid,Action onAdsFinishDelegate,Action onAdsFailDelegate = null){
			needRewardWhenVideoClose = false;
			this.onAdsFinishDelegate = onAdsFinishDelegate;
			this.onAdsFailDelegate = onAdsFailDelegate;
			// If no video is loaded, nothing is shown and neither callback runs now, though both
			// stay stored.
			if (RewardBasedVideoAd.Instance.IsLoaded ()) {
				RewardBasedVideoAd.Instance.Show ();
			}
		}

		public bool IsBannerVisiable
        {
			get{return bannerVisiable;}
        }

		public void setBannerVisiable(bool visiable)
		{
			// Before initBanner this does nothing and does not record the request.
			if(bannerView == null)
			{
				return;
			}
			bannerVisiable = visiable;
			if(visiable)
			{
				bannerView.Show();
			}
			else
			{
				bannerView.Hide();
			}
		}

		public bool isBannerValid()
		{
			return isBannerLoaded;
		}

		public void onAdsFinish(){
			lock (CallOnMainThreadActions) CallOnMainThreadActions.Add(()=>
                {
				// Runs on the main thread through Update and clears the delegate after one call,
				// so a second finish event finds nothing to call.
				if(onAdsFinishDelegate != null)
				{
					onAdsFinishDelegate();
					onAdsFinishDelegate = null;
				}
				
			});
		}

		public void onAdsFail(){
			lock (CallOnMainThreadActions) CallOnMainThreadActions.Add(()=>
                {
				if(onAdsFailDelegate != null)
				{
					onAdsFailDelegate();
					onAdsFailDelegate = null;
				}
			});
		}

		BannerView getBannerView(string adid)
		{
			// A standard banner anchored at the bottom of the screen.
			return new BannerView(adid, AdSize.Banner, AdPosition.Bottom);
		}

		public static System.Collections.IEnumerator CoroutineDelay(float time,Action action)
		{
			yield return new WaitForSeconds(time);
			action();
		}
	}
}
