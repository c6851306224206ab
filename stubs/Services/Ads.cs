// Stand-ins for the ad services: the ads plugin on the scene object "GleyAdsController", the
// Chartboost SDK (ChartboostSDK) and the ad-network receivers that AdController messages
// (objects "tsChartBoost", "tsRevMob", "tsAdMob", "EasyAmazonAdsManager" and its tsAppLovin field).
// No ad is ever shown; each request is recorded and logged.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>The ads plugin: interstitials are counted, a rewarded video always answers false.</summary>
public class GleyAdsController : MonoBehaviour
{
	public int interstitialsRequested;
	public int videosRequested;

	public virtual void showInterstitial()
	{
		interstitialsRequested++;
		Debug.Log("GleyAdsController: interstitial requested (" + interstitialsRequested + "), no ad shown");
	}

	/// <summary>Answers the caller's "Go"/"Func" with false: no video can be watched here.</summary>
	public virtual void showRewardedVideoJS(Hashtable h)
	{
		videosRequested++;
		Debug.Log("GleyAdsController: rewarded video requested, none available");
		GameObject go = h["Go"] as GameObject;
		if (go != null) go.SendMessage((string)h["Func"], false);
	}
}

/// <summary>An ad network's receiver: records every message AdController sends it.</summary>
public class AdNetworkReceiver : MonoBehaviour
{
	public readonly List<string> calls = new List<string>();

	void Record(string call)
	{
		calls.Add(call);
		Debug.Log(name + ": " + call + " (no ad shown)");
	}

	public virtual void showChartBoost() { Record("showChartBoost"); }
	public virtual void showAmazonInterstitial() { Record("showAmazonInterstitial"); }
	public virtual void showAppLovin() { Record("showAppLovin"); }
	public virtual void showRevMob() { Record("showRevMob"); }
	public virtual void showInterstitial() { Record("showInterstitial"); }
	public virtual void cacheInterstitials() { Record("cacheInterstitials"); }
	public virtual void adMobBannerAction(string action) { Record("adMobBannerAction " + action); }
	public virtual void appLovinBannerAction(string action) { Record("appLovinBannerAction " + action); }
	public virtual void revMobBannerAction(string action) { Record("revMobBannerAction " + action); }
}

namespace ChartboostSDK
{
	public class CBLocation
	{
		public static readonly CBLocation HomeScreen = new CBLocation("Home Screen");
		readonly string name;

		CBLocation(string name)
		{
			this.name = name;
		}

		public override string ToString()
		{
			return name;
		}
	}

	public static class Chartboost
	{
		public static readonly List<string> cached = new List<string>();

		public static void cacheInterstitial(CBLocation location)
		{
			cached.Add(location.ToString());
			Debug.Log("Chartboost: cache interstitial at " + location);
		}
	}
}
