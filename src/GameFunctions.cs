/*
 * Persistent helper component. On Start it survives scene loads, makes androidID follow
 * bundleIdentifier when flagged, caches a Chartboost interstitial, records the first installed app
 * version, and optionally starts an online version check. That check is a chain:
 * checkVersionOnline starts the getWWWText coroutine, which waits on the request and then uses
 * SendMessage to deliver a result Hashtable to checkVersionOnline2, which parses the reply and
 * compares versions with isHigherThan. Other methods open store pages, show interstitials unless
 * ad removal was bought, fill price labels, count seconds to or from a date, and wipe PlayerPrefs
 * while keeping chosen keys.
 */
using UnityEngine;
using System.Collections;

public class GameFunctions : MonoBehaviour
{
	public string bundleIdentifier = string.Empty;
	/// <summary>
	/// When true, Start overwrites androidID with bundleIdentifier, so any inspector value in
	/// androidID is ignored.
	/// </summary>
	public bool androidSameAsAbove = true;
	/// <summary>
	/// Used by rateButtonPressed for the market link and by Social for the Play Store URL.
	/// </summary>
	public string androidID = string.Empty;
	public string iTunesID = string.Empty;
	public string gameName = string.Empty;
	/// <summary>
	/// When non-empty, Social shares this link instead of the full Play Store URL; bitlyIOS does
	/// the same for the App Store URL.
	/// </summary>
	public string bitlyAndroid = string.Empty;
	public string bitlyIOS = string.Empty;
	public bool isAmasonStore = false;
	/// <summary>
	/// Replaced by Application.version when an online version reply is parsed.
	/// </summary>
	public string versionName = "0"; //0.0.0
	public bool versionCheckOnline;
	/// <summary>
	/// Sent to the update panel; it is replaced by the web value only when the installed version is
	/// below the threshold version.
	/// </summary>
	public string updateType = string.Empty; // full / incentive  
	private int adCounter = 0;
	/// <summary>
	/// Callback target and method name, fired once and then cleared by giveVideoRewardToUser.
	/// </summary>
	private GameObject returnGO;
	private string returnFunc = string.Empty;
	[System.NonSerialized]
	public static string price2Hints= "GET IT";
	[System.NonSerialized]
	public static string price5Hints= "GET IT";
	
	//Start
	public virtual void Start()
	{
		//Dont destroy at new scene load
		DontDestroyOnLoad(gameObject);

		if (this.androidSameAsAbove){
			// This runs before anything reads androidID, so the rate link and share URLs use the
			// bundle identifier.
			this.androidID = bundleIdentifier;
		}
	
		//Chartboost
		ChartboostSDK.Chartboost.cacheInterstitial(ChartboostSDK.CBLocation.HomeScreen);

		//First Version
		if(PlayerPrefs.HasKey("firstVersion") == false)
		{
			// Written only when the key is missing, so later launches keep the version first seen;
			// resetPlayerPrefs does not keep this key, so it is written again after a reset.
			PlayerPrefs.SetString("firstVersion", Application.version);
			PlayerPrefs.Save();
		}
		
		// The result comes back asynchronously, through checkVersionOnline2.
		if (versionCheckOnline) checkVersionOnline();
	}

	public virtual void setPriceLabels()
	{
		GameObject goTemp = null;
		
		//2 hints
		goTemp = GameObject.Find("Panel-Purchase/Button-2Hints/Price/Label-Price");
		// Each label is found by its full hierarchy path; a missing object just skips that label.
		if(goTemp != null) (goTemp.GetComponent(typeof(UILabel)) as UILabel).text = removeLineBreak(price2Hints);
		
		//5 hints
		goTemp = GameObject.Find("Panel-Purchase/Button-5Hints/Price/Label-Price");
		if(goTemp != null) (goTemp.GetComponent(typeof(UILabel)) as UILabel).text = removeLineBreak(price5Hints);
	}
	
	/// <summary>
	/// Builds a new string in which every character with code 160 (no-break space) becomes an
	/// ordinary space and all other characters are kept in order.
	/// </summary>
	public virtual string removeLineBreak(string priceItem)
	{
		int i = 0;
		string elements;
		int unicode;
		
		{
			elements = priceItem
;			priceItem = string.Empty;
			i = 0;
			for(; i < (elements as string).Length; i++)
			{
				unicode = elements[i];
				if (unicode == 160) priceItem += ' ';			
				else priceItem += elements[i];
			}
		}
		return priceItem;
	}
	
	public virtual void showOtherGames()
	{
		Application.OpenURL("http://play.google.com/store/apps/dev?id=0000000000000000000");
		UnityEngine.Analytics.Analytics.CustomEvent("MainMenu_MoreGames");
	}
	
	public virtual void rateButtonPressed()
	{
		Application.OpenURL("market://details?id=" + androidID);
		UnityEngine.Analytics.Analytics.CustomEvent("MainMenu_Rate");
	}
	
	public virtual void showAd(string location)
	{
		Debug.Log("SHOW_AD");
		// The location argument is not used; the interstitial is requested by SendMessage on the
		// object named GleyAdsController only while the ad-removal product is not recorded as
		// purchased.
		if(!SIS.DBManager.isPurchased("com.dormeza.ludo3d.removeads")) GameObject.Find("GleyAdsController").SendMessage("showInterstitial");
	}
	
	public virtual void showRewardedVideo(Hashtable parameters)
	{
	}
	
	
	public virtual void giveVideoRewardToUser()
	{
		// The stored target and method are cleared after the call, so a second call does nothing
		// until they are set again.
		if(returnGO != null && returnFunc != string.Empty) returnGO.SendMessage(returnFunc);
		returnGO = null;
		returnFunc = string.Empty;
	}
	
	public virtual int timeFromStartDate(int year, int month, int day, int hour, int minutes)
	{
		// Returns the seconds from the given local time up to now, so it is negative for a future
		// date; a start one hour ago gives 3600.
		System.DateTime startDate = new System.DateTime(year, month, day, hour, minutes, 0, System.DateTimeKind.Local);
		return UnityScript.Lang.UnityBuiltins.parseInt((System.DateTime.Now - startDate).TotalSeconds);
	}
	
	public virtual int timeToExpiredDate(int year, int month, int day, int hour, int minutes)
	{
		// The reverse of timeFromStartDate: positive while the date is still ahead and negative
		// once it has passed.
		System.DateTime expiredDate = new System.DateTime(year, month, day, hour, minutes, 0, System.DateTimeKind.Local);
		return UnityScript.Lang.UnityBuiltins.parseInt((expiredDate - System.DateTime.Now).TotalSeconds);
	}
	
	public virtual void checkVersionOnline()
	{
		string url = "http://dormeza.com/progs/version/android/version.txt";
		// The coroutine calls back checkVersionOnline2 on this same object, passing the result
		// Hashtable.
		Hashtable htParams = new Hashtable{{"url", url}, {"Go", gameObject}, {"Func", "checkVersionOnline2"}};
		StartCoroutine(getWWWText(htParams));
	}
	
	public void checkVersionOnline2(Hashtable ht)
	{
		int indexStart = 0;
		int indexEnd = 0;
		
		// getWWWText puts an empty string under "error" on success and an error text on failure,
		// and a failed result has no "response".
		if (ht["error"] != string.Empty)
		{
			Debug.Log("Error occurred in checkVersionOnline2: " + ht["error"]);
		}
		else
		{
			string wwwText = ht["response"] as string;
			
			//VERSION
			indexStart = wwwText.IndexOf("|VERSION:");
			// Expects the reply to hold "|VERSION:value|"; 9 is the length of "|VERSION:". For
			// "|VERSION:1.2.3|UPDATETYPE:full|" the tag starts at 0 and the next bar is at 14, so
			// Substring(9, 5) gives "1.2.3".
			indexEnd = wwwText.IndexOf("|", indexStart + 9);
			string newestVersion = wwwText.Substring(indexStart + 9, indexEnd - indexStart - 9);
			
			//UPDATETYPE
			indexStart = wwwText.IndexOf("|UPDATETYPE:");
			// 12 is the length of "|UPDATETYPE:", so the value runs from there to the next bar.
			indexEnd = wwwText.IndexOf("|", indexStart + 12);
			string getUpdatetypeFromWeb = wwwText.Substring(indexStart + 12, indexEnd - indexStart - 12);
			
			//UPDATETYPEFROMVERSION
			indexStart = wwwText.IndexOf("|UPDATETYPEFROMVERSION:");
			// The search for the closing bar begins 12 characters into this 23-character tag,
			// which holds no bar itself, so it finds the bar after the value; the value is then
			// read from 23 characters in.
			indexEnd = wwwText.IndexOf("|", indexStart + 12);
			string updateTypeFromVersion = wwwText.Substring(indexStart + 23, indexEnd - indexStart - 23);
			
			//Check online version
			versionName = Application.version;
			if(isHigherThan(newestVersion, versionName))
			{
				// The web update type is used only if the installed version is below the threshold
				// version; otherwise the current updateType is passed to the panel.
				if(isHigherThan(updateTypeFromVersion, versionName)) updateType = getUpdatetypeFromWeb;
				GameObject.Find("Panel-UpdateAvailable").SendMessage("updateAvailable", updateType);
				Debug.Log("versionName: " + versionName + " - Newest version: " + newestVersion + " - UpdateType (web): " + 
				getUpdatetypeFromWeb + " - updateTypeFromVersion: " + updateTypeFromVersion + " - UpdateType (registered):" + updateType);
			}
		}
	}
	
	public virtual bool isHigherThan(string id1, string id2)
	{
		// Removes the dots, cuts the longer digit string down to the length of the shorter one and
		// compares the two as integers; on a tie the longer original wins. "1.3" against "1.2.5"
		// compares 13 with 12 and gives true, and "1.2.1" against "1.2" compares 12 with 12 and
		// gives true because "121" is longer.
		bool resultat = false;
		id1 = id1.Replace(".", string.Empty);
		id2 = id2.Replace(".", string.Empty);
		int id1Length = id1.Length;
		int id2Length = id2.Length;
		if(id1Length > id2Length) id1 = id1.Substring(0, id2Length);
		else if(id2Length > id1Length) id2 = id2.Substring(0, id1Length);
		int id1Int = UnityScript.Lang.UnityBuiltins.parseInt(id1);
		int id2Int = UnityScript.Lang.UnityBuiltins.parseInt(id2);
		
		if(id1Int > id2Int) resultat = true;
		// The lengths were taken before the cut, so they still hold the original digit counts.
		if(id1Int == id2Int && id1Length > id2Length) resultat = true;
		
		return resultat;
	}
	
	public virtual IEnumerator getWWWText(Hashtable parameters)
	{
		// Checks the request every 0.2 seconds and stops early on an error or after six seconds of
		// unscaled real time. It then sends exactly one Hashtable to the "Func" method on the "Go"
		// object: {"error": "timeout"}, {"error": error text}, or {"response": text, "error": ""}.
		WWW www = new WWW(parameters["url"] as string);
		float wwwAdStartTime = Time.realtimeSinceStartup;
		float wwwAdTimeoutSec = 6.0f; // Give it six seconds to respond
		bool wwwTimeout = false;
		
		while (!www.isDone)
		{
			if (!string.IsNullOrEmpty(www.error)) break; // If bad uri break
			if ((Time.realtimeSinceStartup - wwwAdStartTime) > wwwAdTimeoutSec)
			{
				wwwTimeout = true;
				break; // If timeout break
			}
			yield return new WaitForSeconds(0.2f);
		}
		
		Hashtable ht;
		if (!string.IsNullOrEmpty(www.error) || wwwTimeout)
		{
			if(wwwTimeout) ht = new Hashtable{{"error", "timeout"}};
			else ht = new Hashtable{{"error", www.error}};
		}
		else
		{
			ht = new Hashtable{{"response", www.text}, {"error", string.Empty}};
		}
		GameObject go = parameters["Go"] as GameObject;
		go.SendMessage(parameters["Func"] as string, ht);
	}
	
	public virtual void resetPlayerPrefs()
	{
		// Each kept value starts at -1 (an empty string for Lang) as a "not present" marker. After
		// DeleteAll only keys that existed are written back, so a stored negative int or an empty
		// Lang is not restored.
		int bootTemp = -1;
		int bootReallyTemp = -1;
		int gamenewshow = -1;
		int hint = -1;
		int AdCDownloadStop = -1;
		int mEnable_AdC = -1;
		int socialPostCount = -1;
		int showInstructions = -1;
		string Lang = string.Empty;
		
		if(PlayerPrefs.HasKey("showInstructions")) showInstructions = PlayerPrefs.GetInt("showInstructions");
		if(PlayerPrefs.HasKey("socialPostCount")) socialPostCount = PlayerPrefs.GetInt("socialPostCount");
		if(PlayerPrefs.HasKey("AdCDownloadStop")) AdCDownloadStop = PlayerPrefs.GetInt("AdCDownloadStop");
		if(PlayerPrefs.HasKey("mEnable_AdC")) mEnable_AdC = PlayerPrefs.GetInt("mEnable_AdC");
		if(PlayerPrefs.HasKey("NotifyGift")) bootReallyTemp = PlayerPrefs.GetInt("NotifyGift");
		if(PlayerPrefs.HasKey("boot")) bootTemp = PlayerPrefs.GetInt("boot");
		if(PlayerPrefs.HasKey("gamenewsshow")) gamenewshow = PlayerPrefs.GetInt("gamenewsshow");
		if(PlayerPrefs.HasKey("h")) hint = PlayerPrefs.GetInt("h");
		if(PlayerPrefs.HasKey("Lang")) Lang = PlayerPrefs.GetString("Lang");
		
		PlayerPrefs.DeleteAll();
		PlayerPrefs.Save();
		
		if(showInstructions > -1) PlayerPrefs.SetInt("showInstructions", showInstructions);
		if(socialPostCount > -1) PlayerPrefs.SetInt("socialPostCount", socialPostCount);
		if(AdCDownloadStop > -1) PlayerPrefs.SetInt("AdCDownloadStop", AdCDownloadStop);
		if(mEnable_AdC > -1) PlayerPrefs.SetInt("mEnable_AdC", mEnable_AdC);
		if(bootReallyTemp > -1) PlayerPrefs.SetInt("NotifyGift", bootReallyTemp);
		if(bootTemp > -1) PlayerPrefs.SetInt("boot", bootTemp);
		if(gamenewshow > -1) PlayerPrefs.SetInt("gamenewsshow", gamenewshow);
		if(hint > -1) PlayerPrefs.SetInt("h", hint);
		if(Lang != string.Empty) PlayerPrefs.SetString("Lang", Lang);
		PlayerPrefs.Save();
	}
	
	public void Main()
	{
	}
}
