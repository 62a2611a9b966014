/*
 * Decides when ads appear during play by reacting to game events, and leaves loading and display
 * to AdsManager. The static constructor builds a persistent GameObject that holds the one
 * Instance. Init must run before any event reaches the handlers. Interstitials are rate-limited by
 * a cooldown measured from a level begin, and a finished rewarded video also counts as the last
 * ad.
 */
using System.Collections.Generic;
using UnityEngine;
using CommonCode;
using EasyMessageSystem;

public class AdsControllerInGame : MonoBehaviour
{
	public static AdsControllerInGame Instance;

	public bool Enable;

	public static long cdTime = 90;
	static long levelBeginTimeAfterLastAds = -1;
	static long lastAdsShowTime = -1;

	static AdsControllerInGame()
	{
		GameObject go = new GameObject("AdsControllerInGame");
		DontDestroyOnLoad(go);
		Instance = go.AddComponent<AdsControllerInGame>();
	}

	public void Init()
	{
		EventManager.instance.register("Ads.LevelBegin", LevelBeginCheckPoint);
		EventManager.instance.register("Ads.CheckOutAds", ShowAdsCheckPoint);
		EventManager.instance.register("Ads.RefreshBannerStatus", RefreshBannerStatus);
		EventManager.instance.register("Ads.PlayRewardVideo", PlayRewardVideo);
	}

	public void LevelBeginCheckPoint(EventMessage msg)
	{
		if(!Enable) return;
		// Only the first level begin after an ad moves the mark. Both start at -1, so nothing is
		// recorded before the first ad. Example: an ad at 1000 and levels at 1030 and 1060 leave
		// the mark at 1030, so a check at 1100 (70 s) is skipped and one at 1120 (90 s) shows.
		if(levelBeginTimeAfterLastAds < lastAdsShowTime)
		{
			levelBeginTimeAfterLastAds = (GetTimestamp()/1000);
		}
	}

	public void ShowAdsCheckPoint(EventMessage msg)
	{
		if(!Enable) return;
		Dictionary<string, object> msgParams = msg.getParam<Dictionary<string, object>>();
		string condition = (string)msgParams["condition"];
		// The unboxing cast needs the sender to box a float, and a boxed double or int here
		// throws.
		float delay = (float)msgParams["delay"];
		switch(condition)
		{
			case "OnWin":
			case "OnFinish":
				break;
			case "OnFail":
				if(!GlobalConfig.EnableGameFailIAD) return;
				break;
			default:break;
		}
		if(delay<=0)
		{
			ShowInterstitial();
		}
		else
		{
			StartCoroutine(CoroutineHelper.CoroutineDelay(delay,ShowInterstitial));
		}
	}

	public void PlayRewardVideo(EventMessage msg)
	{
		AdsManager.instance.rewardedVideo(AdsID.AdmobRewardVideoID, ()=>
		{
			lastAdsShowTime = (GetTimestamp()/1000);
			EventManager.instance.notify("Ads.OnRewardVideoFinish", null);
		},()=>
		{
			EventManager.instance.notify("Ads.OnRewardVideoCancel", null);
		});
	}

	void ShowInterstitial()
	{
		long now = GetTimestamp()/1000;
		if(now - levelBeginTimeAfterLastAds >= cdTime && IsDynamicAdValid())
		{
			ShowDynamicAd();
			lastAdsShowTime = now;
		}
	}


	public static long GetTimestamp()
	{
		// Milliseconds since the Unix epoch in UTC; every caller divides by 1000 to work in whole
		// seconds.
		return (long)(System.DateTime.UtcNow.Subtract(new System.DateTime(1970,1,1))).TotalMilliseconds;
	}

	public bool IsDynamicAdValid()
	{
		return AdsManager.instance.isInterstitialValid(AdsID.AdmobInterstitialID);
	}
	
	public void ShowDynamicAd()
	{
		AdsManager.instance.interstitialAds(AdsID.AdmobInterstitialID,null);
	}

	void RefreshBannerStatus(EventMessage msg)
	{
		if(GameDataManager.Instance.GetBoolValue("GameDataManager.RemoveAds"))
		{
			if(AdsManager.instance.IsBannerVisiable)
			{
				AdsManager.instance.setBannerVisiable(false);
			}
		}
		else if(GameDataManager.Instance.GetIntValue("GameDataManager.NextLevel") > GlobalConfig.AdsBeginLevel-2)
		{
			// The banner shows once NextLevel exceeds AdsBeginLevel-2, for example from NextLevel
			// 4 when AdsBeginLevel is 5, and only after it has loaded. This branch never hides it.
			if(AdsManager.instance.isBannerValid())
			{
				AdsManager.instance.setBannerVisiable(true);
			}
		}
	}
}
