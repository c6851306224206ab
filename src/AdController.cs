/*
 * Chooses and triggers interstitial and banner ads from a text config made of "||KEY:value"
 * sections, by sending messages to helper GameObjects. Start runs as a coroutine and picks the
 * newest config among the built-in text, the copy saved in PlayerPrefs and a server download. It
 * then parses each placement section into a show-after count and a list of network codes. Game
 * code calls showAd or its wrappers, and showAd counts calls per placement, applies the minimum
 * gap between ads, copies that placement's list into adNetwork and adWeight, and calls openAd,
 * which asks isAdReady network by network until one displays. Update drives the timed placement
 * and the delayed adDone callback that reports the finished placement.
 */
using System;
using System.Collections;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class AdController : MonoBehaviour
{
	/// <summary>
	/// Start turns this on when the TIMED section's digit is not "0", and Update then shows a TIMED
	/// ad each time timedAdTimer passes. It is static, so it is shared by every AdController.
	/// </summary>
	[NonSerialized]
	public static bool adTimedActive;

	[NonSerialized]
	public static bool isAmazonStore;

	/// <summary>
	/// This flag and the three after it are read by isAdReady and the store branch of showAd but
	/// are never assigned in this class; only this one starts true.
	/// </summary>
	[NonSerialized]
	public static bool adMobInterstitialsReady = true;

	[NonSerialized]
	public static bool chartBoostReady;

	[NonSerialized]
	public static bool amazonInterstitialReady;

	[NonSerialized]
	public static bool appLovinReady;

	/// <summary>
	/// Built-in config: each section is an eight-character key such as "||MAINM:" followed by its
	/// value up to the next "||". In placement sections the first digit is the show-after count
	/// ("0" switches the placement off), and the rest is a comma list of five-character network
	/// codes, each followed by one digit. For example, "MAINM:1CHART1,ADMBI2" gives count 1,
	/// networks CHART and ADMBI, and weights 1 and 2. getConfigVersion ignores a key found at index
	/// 0, so the leading "_" lets it read this text's version.
	/// </summary>
	private string configText = "_||MYVER:2.0||SPLIT:0||OPGAM:0||MAINM:1CHART1,ADMBI2||BETLV:0||INGAM:0||GAMOV:0||TIMED:1ADMBI1,CHART2||";

	public float myVersion;

	public bool amazonStore;

	private string configFileUrl;

	public string gameName;

	public bool masterEnable;

	public bool AdCDownloadStop;

	private bool splitTestEnable;

	private int splitTestType;

	/// <summary>
	/// Minimum seconds between ads for the placements gated by isDelayPassed. delayBetweenAdsTimer
	/// holds the earliest next time and starts at 0, so the first check passes.
	/// </summary>
	private float minDelayBetweenAds;

	private float delayBetweenAdsTimer;

	private bool adOpenGameActive;

	public string[] adOpenGameAdNetwork;

	public int[] adOpenGameWeight;

	/// <summary>
	/// Number of showAd calls a placement needs before it displays. Each ShowCounter counts up to
	/// this value and is reset to 0 on a display, and the section digit overwrites it when the
	/// section is active.
	/// </summary>
	private int adOpenGameShowAfter;

	private int adOpenGameShowCounter;

	private bool adMainMenuActive;

	public string[] adMainMenuAdNetwork;

	public int[] adMainMenuWeight;

	private int adMainMenuShowAfter;

	private int adMainMenuShowCounter;

	private bool adBetweenLevelsActive;

	public string[] adBetweenLevelsAdNetwork;

	public int[] adBetweenLevelsWeight;

	private int adBetweenLevelsShowAfter;

	private int adBetweenLevelsShowCounter;

	private bool adInGameActive;

	public string[] adInGameAdNetwork;

	public int[] adInGameWeight;

	private int adInGameShowAfter;

	private int adInGameShowCounter;

	private bool adGameOverActive;

	public string[] adGameOverAdNetwork;

	public int[] adGameOverWeight;

	private int adGameOverShowAfter;

	private int adGameOverShowCounter;

	public string[] adTimedAdNetwork;

	public int[] adTimedWeight;

	/// <summary>
	/// Seconds between timed ads. A TIMED digit from 2 to 9 replaces this with that many minutes,
	/// while digit 1 keeps the current value.
	/// </summary>
	private int adTimedDelay = 300;

	private float timedAdTimer;

	/// <summary>
	/// Code of the banner in use ("ADMOB", "APPLB" or "RVMBA"), or empty when there is none.
	/// bannerAction routes by it, and isAdReady starts a new banner only while it is empty.
	/// </summary>
	private string displayingBanner = string.Empty;

	private bool bannerShowStatus;

	/// <summary>
	/// Working copy of the chosen placement's networks and weights, filled by showAd just before
	/// openAd reads adNetwork.
	/// </summary>
	public string[] adNetwork;

	public int[] adWeight;

	/// <summary>
	/// Holds "pause" while a RVMOB interstitial is out; setRevMobStatus clears it so isAdReady may
	/// pick RVMOB again.
	/// </summary>
	private string revMobStatus = string.Empty;

	private float revMobTimer;

	/// <summary>
	/// Start assigns these by name lookup, which replaces any serialized value and gives null when
	/// no object has that name. tsAppLovin is not looked up.
	/// </summary>
	public GameObject tsChartBoost;

	public GameObject tsAmazon;

	public GameObject tsAppLovin;

	public GameObject tsRevMob;

	public GameObject tsAdMob;

	/// <summary>
	/// Placement whose ad openAd last displayed; adDone sends it to adExitFuncTarget and then
	/// clears it.
	/// </summary>
	private string currentAdPlacement = string.Empty;

	public string adExitFunc = "adDoneFunction";

	public GameObject adExitFuncTarget;

	/// <summary>
	/// While adDoneTimer is set, Update calls adDone once realtimeSinceStartup passes
	/// adDoneTimerEnd.
	/// </summary>
	private bool adDoneTimer;

	private float adDoneTimerEnd;

	private string showAdOnNextSceneLoad = string.Empty;

	/// <summary>
	/// APPVER of the built-in config, read before any saved or downloaded text replaces configText,
	/// so the update check compares against the shipped value. It is "0" when the key is absent.
	/// </summary>
	private string configAppVersion;

	public GameObject newUpdateAvailableGO;

	public string newUpdateAvailableFunc = string.Empty;

	public bool updateAvailable;

	public string updateType = string.Empty;

	public bool printDebug;

	/// <summary>
	/// Unity deserialization replaces the public fields set here with their inspector values, while
	/// private ones such as minDelayBetweenAds keep these defaults.
	/// </summary>
	public AdController()
	{
		myVersion = 1f;
		configFileUrl = "https://config.example/progs/adcontroller";
		gameName = string.Empty;
		masterEnable = true;
		minDelayBetweenAds = 240f;
		adOpenGameShowAfter = 3;
		adMainMenuShowAfter = 2;
		adBetweenLevelsShowAfter = 2;
		adInGameShowAfter = 1;
		adGameOverShowAfter = 1;
	}

	/// <summary>
	/// When the download runs, its loop yields, so the parsing below happens frames later. Until
	/// then the placement flags keep their defaults.
	/// </summary>
	public virtual IEnumerator Start()
	{
		isAmazonStore = amazonStore;
		if (isAmazonStore)
		{
			myDebug("AdController: AMAZON ADS VALGT (Ikke Android)");
		}
		else
		{
			myDebug("AdController: Android Ads Valgt (Ikke Amazon)");
		}
		bool needsSave = false;
		int index = 0;
		int endIndex = 0;
		int loopIndex = 0;
		string textBuffer = null;
		float savedVersion = 0f;
		configAppVersion = getAppVersion(configText);
		tsChartBoost = GameObject.Find("tsChartBoost");
		tsRevMob = GameObject.Find("tsRevMob");
		tsAdMob = GameObject.Find("tsAdMob");
		tsAmazon = GameObject.Find("EasyAmazonAdsManager");
		if (gameName == string.Empty)
		{
			Debug.LogError("AdController: gameName NOT set! Sjekk også de andre parametere.");
		}
		if (gameName == "AdController")
		{
			myDebug("AdController: gameName = 'AdController'");
		}
		// The built-in MYVER value, 2.0 for the default text, is the baseline that a saved or
		// downloaded text must exceed.
		index = configText.IndexOf("||MYVER:");
		endIndex = configText.IndexOf("||", index + 8);
		myVersion = UnityScript.Lang.UnityBuiltins.parseFloat(configText.Substring(index + 8, endIndex - index - 8));
		// A saved text with a higher version wins. A lower or unreadable (0) one is overwritten by
		// the built-in text, so later starts compare against it.
		if (PlayerPrefs.HasKey("configText"))
		{
			textBuffer = PlayerPrefs.GetString("configText");
			savedVersion = getConfigVersion(textBuffer);
			if (savedVersion > 0f)
			{
				if (savedVersion > myVersion)
				{
					configText = textBuffer;
					myVersion = savedVersion;
					myDebug("configText: lagret versjon er nyere enn default, oppdaterer configText");
				}
				else if (savedVersion < myVersion)
				{
					PlayerPrefs.SetString("configText", configText);
					needsSave = true;
				}
			}
			else
			{
				PlayerPrefs.SetString("configText", configText);
				needsSave = true;
				myDebug("configText: gammel config ugyldig");
			}
		}
		// A stored 1 forces ads on and a stored 2 forces them off; any other value leaves the
		// inspector setting.
		if (PlayerPrefs.HasKey("mEnable_AdC"))
		{
			if (PlayerPrefs.GetInt("mEnable_AdC") == 1)
			{
				masterEnable = true;
			}
			if (PlayerPrefs.GetInt("mEnable_AdC") == 2)
			{
				masterEnable = false;
			}
		}
		if (PlayerPrefs.HasKey("AdCDownloadStop"))
		{
			AdCDownloadStop = true;
		}
		// The download runs unless the stop flag is set and either ads are enabled or the built-in
		// APPVER is not "0".
		if (!(AdCDownloadStop && (masterEnable || configAppVersion != "0")))
		{
			string requestUrl = (!isAmazonStore) ? (configFileUrl + "/android/" + gameName + ".txt") : (configFileUrl + "/amazon/" + gameName + ".txt");
			WWW request = new WWW(requestUrl);
			// Polls every half second. The loop ends on completion, on any error, or after 12
			// real-time seconds, and the branches below tell these cases apart.
			float startTime = Time.realtimeSinceStartup;
			float timeoutSeconds = 12f;
			while (!request.isDone)
			{
				if (!string.IsNullOrEmpty(request.error) || !(Time.realtimeSinceStartup - startTime <= timeoutSeconds))
				{
					break;
				}
				yield return new WaitForSeconds(0.5f);
			}
			if (!string.IsNullOrEmpty(request.error))
			{
				myDebug(Boo.Lang.Runtime.RuntimeServices.op_Addition("AdController www error: ", request.error));
			}
			else if (request.isDone)
			{
				string serverText = request.text;
				myDebug(Boo.Lang.Runtime.RuntimeServices.op_Addition("Server response: ", serverText));
				// A reply lacking "MYVER:" is rejected as a whole, leaving both configText and the
				// update check untouched.
				if (!serverText.Contains("MYVER:"))
				{
					myDebug("ERROR in loaded configText");
				}
				else
				{
					savedVersion = getConfigVersion(serverText);
					// Only a strictly newer version replaces and persists configText; the
					// app-version check below runs either way.
					if (savedVersion > myVersion)
					{
						configText = serverText;
						PlayerPrefs.SetString("configText", configText);
						needsSave = true;
						myDebug(Boo.Lang.Runtime.RuntimeServices.op_Addition("New ConfigText = ", configText));
					}
					float serverAppVersion = UnityScript.Lang.UnityBuiltins.parseFloat(getAppVersion(serverText));
					float localAppVersion = UnityScript.Lang.UnityBuiltins.parseFloat(configAppVersion);
					// For example, server APPVER 1.3 against built-in 1.2 sets updateAvailable.
					// The optional "||UPDATETYPE:" value starts 13 characters after its key and is
					// passed to newUpdateAvailableFunc.
					if (serverAppVersion > localAppVersion)
					{
						updateAvailable = true;
						updateType = string.Empty;
						index = serverText.IndexOf("||UPDATETYPE:");
						if (index > 0)
						{
							endIndex = serverText.IndexOf("||", index + 13);
							if (endIndex > 0)
							{
								updateType = serverText.Substring(index + 13, endIndex - index - 13);
							}
						}
						if ((bool)newUpdateAvailableGO && newUpdateAvailableFunc != string.Empty)
						{
							newUpdateAvailableGO.SendMessage(newUpdateAvailableFunc, updateType);
						}
					}
				}
			}
			else
			{
				Debug.Log("www.isDone = false");
			}
		}
		// One digit: "0" disables the split test, 1 keeps one stored random value per player, and
		// 2 draws a new value per ad in openAd. Other digits enable the test but leave openAd's
		// split value at 0.
		index = configText.IndexOf("||SPLIT:");
		if (index > 0)
		{
			if (configText.Substring(index + 8, 1) == "0")
			{
				splitTestEnable = false;
			}
			else
			{
				splitTestEnable = true;
			}
			splitTestType = UnityScript.Lang.UnityBuiltins.parseInt(configText.Substring(index + 8, 1));
		}
		// A "STOPP" command stores the AdCDownloadStop key, which takes effect on the next Start;
		// there only the key's presence is checked.
		index = configText.IndexOf("||COMND:");
		if (index > 0)
		{
			index += 8;
			endIndex = configText.IndexOf("||", index);
			textBuffer = configText.Substring(index, endIndex - index);
			string[] commandParts = textBuffer.Split(',');
			loopIndex = 0;
			while (loopIndex < commandParts.Length)
			{
				if (commandParts[loopIndex] == "STOPP")
				{
					PlayerPrefs.SetInt("AdCDownloadStop", 1);
					needsSave = true;
				}
				loopIndex++;
			}
		}
		string[] networkParts;
		// Every placement section below must be present in configText, because each key is assumed
		// found.
		index = configText.IndexOf("||OPGAM:");
		index += 8;
		// All five placement blocks parse the same way. A non-"0" digit becomes the show-after
		// count, then each comma entry is split into a five-character code and the single digit
		// after it. An entry shorter than six characters makes Substring throw, which ends Start.
		if (configText.Substring(index, 1) != "0")
		{
			adOpenGameActive = true;
			adOpenGameShowAfter = UnityScript.Lang.UnityBuiltins.parseInt(configText.Substring(index, 1));
			index++;
			endIndex = configText.IndexOf("||", index);
			textBuffer = configText.Substring(index, endIndex - index);
			networkParts = textBuffer.Split(',');
			adOpenGameAdNetwork = new string[networkParts.Length];
			adOpenGameWeight = new int[networkParts.Length];
			loopIndex = 0;
			while (loopIndex < networkParts.Length)
			{
				adOpenGameAdNetwork[loopIndex] = networkParts[loopIndex].Substring(0, 5);
				adOpenGameWeight[loopIndex] = UnityScript.Lang.UnityBuiltins.parseInt(networkParts[loopIndex].Substring(5, 1));
				loopIndex++;
			}
		}
		else
		{
			adOpenGameActive = false;
		}
		// Same layout as OPGAM; the default text gives MainMenu count 1, with CHART listed before
		// ADMBI.
		index = configText.IndexOf("||MAINM:");
		index += 8;
		if (configText.Substring(index, 1) != "0")
		{
			adMainMenuActive = true;
			adMainMenuShowAfter = UnityScript.Lang.UnityBuiltins.parseInt(configText.Substring(index, 1));
			index++;
			endIndex = configText.IndexOf("||", index);
			textBuffer = configText.Substring(index, endIndex - index);
			networkParts = textBuffer.Split(',');
			adMainMenuAdNetwork = new string[networkParts.Length];
			adMainMenuWeight = new int[networkParts.Length];
			loopIndex = 0;
			while (loopIndex < networkParts.Length)
			{
				adMainMenuAdNetwork[loopIndex] = networkParts[loopIndex].Substring(0, 5);
				adMainMenuWeight[loopIndex] = UnityScript.Lang.UnityBuiltins.parseInt(networkParts[loopIndex].Substring(5, 1));
				loopIndex++;
			}
		}
		else
		{
			adMainMenuActive = false;
		}
		index = configText.IndexOf("||BETLV:");
		index += 8;
		if (configText.Substring(index, 1) != "0")
		{
			adBetweenLevelsActive = true;
			adBetweenLevelsShowAfter = UnityScript.Lang.UnityBuiltins.parseInt(configText.Substring(index, 1));
			index++;
			endIndex = configText.IndexOf("||", index);
			textBuffer = configText.Substring(index, endIndex - index);
			networkParts = textBuffer.Split(',');
			adBetweenLevelsAdNetwork = new string[networkParts.Length];
			adBetweenLevelsWeight = new int[networkParts.Length];
			loopIndex = 0;
			while (loopIndex < networkParts.Length)
			{
				adBetweenLevelsAdNetwork[loopIndex] = networkParts[loopIndex].Substring(0, 5);
				adBetweenLevelsWeight[loopIndex] = UnityScript.Lang.UnityBuiltins.parseInt(networkParts[loopIndex].Substring(5, 1));
				loopIndex++;
			}
		}
		else
		{
			adBetweenLevelsActive = false;
		}
		index = configText.IndexOf("||INGAM:");
		index += 8;
		if (configText.Substring(index, 1) != "0")
		{
			adInGameActive = true;
			adInGameShowAfter = UnityScript.Lang.UnityBuiltins.parseInt(configText.Substring(index, 1));
			index++;
			endIndex = configText.IndexOf("||", index);
			textBuffer = configText.Substring(index, endIndex - index);
			networkParts = textBuffer.Split(',');
			adInGameAdNetwork = new string[networkParts.Length];
			adInGameWeight = new int[networkParts.Length];
			loopIndex = 0;
			while (loopIndex < networkParts.Length)
			{
				adInGameAdNetwork[loopIndex] = networkParts[loopIndex].Substring(0, 5);
				adInGameWeight[loopIndex] = UnityScript.Lang.UnityBuiltins.parseInt(networkParts[loopIndex].Substring(5, 1));
				loopIndex++;
			}
		}
		else
		{
			adInGameActive = false;
		}
		index = configText.IndexOf("||GAMOV:");
		index += 8;
		if (configText.Substring(index, 1) != "0")
		{
			adGameOverActive = true;
			adGameOverShowAfter = UnityScript.Lang.UnityBuiltins.parseInt(configText.Substring(index, 1));
			index++;
			endIndex = configText.IndexOf("||", index);
			textBuffer = configText.Substring(index, endIndex - index);
			networkParts = textBuffer.Split(',');
			adGameOverAdNetwork = new string[networkParts.Length];
			adGameOverWeight = new int[networkParts.Length];
			loopIndex = 0;
			while (loopIndex < networkParts.Length)
			{
				adGameOverAdNetwork[loopIndex] = networkParts[loopIndex].Substring(0, 5);
				adGameOverWeight[loopIndex] = UnityScript.Lang.UnityBuiltins.parseInt(networkParts[loopIndex].Substring(5, 1));
				loopIndex++;
			}
		}
		else
		{
			adGameOverActive = false;
		}
		index = configText.IndexOf("||TIMED:");
		index += 8;
		if (configText.Substring(index, 1) != "0")
		{
			adTimedActive = true;
			string timedDigit = configText.Substring(index, 1);
			// Only digits 2 to 9 change the delay: "3" gives 3 * 60 = 180 seconds, while "1" keeps
			// adTimedDelay at 300 by default.
			if (timedDigit == "2" || timedDigit == "3" || timedDigit == "4" || timedDigit == "5" || timedDigit == "6" || timedDigit == "7" || timedDigit == "8" || timedDigit == "9")
			{
				adTimedDelay = UnityScript.Lang.UnityBuiltins.parseInt(timedDigit) * 60;
			}
			index++;
			endIndex = configText.IndexOf("||", index);
			textBuffer = configText.Substring(index, endIndex - index);
			networkParts = textBuffer.Split(',');
			adTimedAdNetwork = new string[networkParts.Length];
			adTimedWeight = new int[networkParts.Length];
			loopIndex = 0;
			while (loopIndex < networkParts.Length)
			{
				adTimedAdNetwork[loopIndex] = networkParts[loopIndex].Substring(0, 5);
				adTimedWeight[loopIndex] = UnityScript.Lang.UnityBuiltins.parseInt(networkParts[loopIndex].Substring(5, 1));
				loopIndex++;
			}
		}
		else
		{
			adTimedActive = false;
		}
		// Type 1 gives each player a lasting random value. A stored 0 is replaced because 0 is
		// what gets written while the test is off.
		if (splitTestEnable)
		{
			if (splitTestType == 1)
			{
				if (PlayerPrefs.HasKey("splitTest"))
				{
					if (PlayerPrefs.GetFloat("splitTest") == 0)
					{
						PlayerPrefs.SetFloat("splitTest", UnityEngine.Random.value);
						needsSave = true;
					}
				}
				else
				{
					PlayerPrefs.SetFloat("splitTest", UnityEngine.Random.value);
					needsSave = true;
				}
			}
		}
		else if (!PlayerPrefs.HasKey("splitTest"))
		{
			// With the test off, a 0 is stored once so the key exists; a later type-1 config
			// replaces it.
			PlayerPrefs.SetFloat("splitTest", 0f);
			needsSave = true;
		}
		// Starts the timed-ad countdown in the same frame that adTimedActive was set, so Update
		// cannot fire a TIMED ad against a zero timer.
		resetTimedAdsTimer();
		// The PlayerPrefs writes above are flushed only here, and only when one of them changed.
		if (needsSave)
		{
			PlayerPrefs.Save();
		}
		yield return null;
	}

	/// <summary>
	/// Checks two independent timers each frame: the pending adDone callback and the timed-ad
	/// schedule.
	/// </summary>
	public virtual void Update()
	{
		if (adDoneTimer && !(adDoneTimerEnd >= Time.realtimeSinceStartup))
		{
			adDone();
		}
		// The timer restarts before showAd, so a TIMED call blocked by isDelayPassed waits a full
		// adTimedDelay instead of retrying every frame.
		if (adTimedActive && !(Time.realtimeSinceStartup <= timedAdTimer))
		{
			resetTimedAdsTimer();
			showAd("TIMED");
		}
	}

	public virtual void resetTimedAdsTimer()
	{
		timedAdTimer = Time.realtimeSinceStartup + adTimedDelay;
	}

	/// <summary>
	/// Returns the MYVER value, or 0 when "||MYVER:" is missing or sits at index 0; Start treats 0
	/// as an invalid saved text.
	/// </summary>
	public virtual float getConfigVersion(string ctext)
	{
		float result = 0f;
		int index = default(int);
		int endIndex = default(int);
		index = ctext.IndexOf("||MYVER:");
		if (index > 0)
		{
			endIndex = ctext.IndexOf("||", index + 8);
			result = UnityScript.Lang.UnityBuiltins.parseFloat(ctext.Substring(index + 8, endIndex - index - 8));
		}
		return result;
	}

	/// <summary>
	/// Returns the text between "||APPVER:" (nine characters) and the next "||", or "0" when the
	/// key is absent; callers parse the result as a float.
	/// </summary>
	public virtual string getAppVersion(string ctext)
	{
		string result = "0";
		int index = default(int);
		int endIndex = default(int);
		index = ctext.IndexOf("||APPVER:");
		if (index > 0)
		{
			endIndex = ctext.IndexOf("||", index + 9);
			result = ctext.Substring(index + 9, endIndex - index - 9);
		}
		return result;
	}

	/// <summary>
	/// A pass also books the next slot. With the default 240-second gap, a pass at 100 s blocks
	/// further gated ads until 340 s. Only BetweenLevels, InGame, GameOver and TIMED consult it.
	/// </summary>
	public virtual bool isDelayPassed()
	{
		int result;
		if (!(Time.realtimeSinceStartup <= delayBetweenAdsTimer))
		{
			delayBetweenAdsTimer = Time.realtimeSinceStartup + minDelayBetweenAds;
			result = 1;
		}
		else
		{
			Debug.Log("Min delay between Ads is not passed, no Ads shown.");
			result = 0;
		}
		return result != 0;
	}

	/// <summary>
	/// Stores the off state as 2, which Start reads on later launches, and also stops ads right
	/// away.
	/// </summary>
	public virtual void disableAds()
	{
		PlayerPrefs.SetInt("mEnable_AdC", 2);
		PlayerPrefs.Save();
		masterEnable = false;
	}

	/// <summary>
	/// Accepts both the long names ("MainMenu") and the section keys ("MAINM"). The timed names are
	/// normalized to "TIMED" so they match what openAd records.
	/// </summary>
	public virtual void showAd(string adPlacement)
	{
		myDebug(Boo.Lang.Runtime.RuntimeServices.op_Addition("showAd Network=", adPlacement));
		if (!masterEnable)
		{
			return;
		}
		// Store builds ignore the placement and its counters, trying the store interstitial and
		// otherwise the ADMBI one. The placement becomes "Amazon", which this branch never passes
		// to openAd, so adDone normally runs at once below.
		if (isAmazonStore)
		{
			if (amazonInterstitialReady)
			{
				displayAmazonAd();
			}
			else
			{
				displayAdMobInterstitials();
			}
			adPlacement = "Amazon";
		}
		else
		{
			int num = default(int);
			if (adPlacement == "OpenGame" || adPlacement == "OPGAM")
			{
				if (adOpenGameActive)
				{
					// The counter advances on every call, and when it reaches the show-after count
					// the ad is tried and the counter restarts. With count 2, ads are tried on
					// calls 2, 4 and 6.
					adOpenGameShowCounter++;
					if (adOpenGameShowAfter <= adOpenGameShowCounter)
					{
						resetTimedAdsTimer();
						adOpenGameShowCounter = 0;
						adNetwork = new string[adOpenGameAdNetwork.Length];
						adWeight = new int[adOpenGameAdNetwork.Length];
						num = 0;
						while (num < adNetwork.Length)
						{
							adNetwork[num] = adOpenGameAdNetwork[num];
							adWeight[num] = adOpenGameWeight[num];
							num++;
						}
						openAd(adPlacement);
					}
				}
			}
			if (adPlacement == "MainMenu" || adPlacement == "MAINM")
			{
				if (adMainMenuActive)
				{
					adMainMenuShowCounter++;
					if (adMainMenuShowAfter <= adMainMenuShowCounter)
					{
						resetTimedAdsTimer();
						adMainMenuShowCounter = 0;
						adNetwork = new string[adMainMenuAdNetwork.Length];
						adWeight = new int[adMainMenuAdNetwork.Length];
						num = 0;
						while (num < adNetwork.Length)
						{
							adNetwork[num] = adMainMenuAdNetwork[num];
							adWeight[num] = adMainMenuWeight[num];
							num++;
						}
						openAd(adPlacement);
					}
				}
			}
			if (adPlacement == "BetweenLevels" || adPlacement == "BETLV")
			{
				if (adBetweenLevelsActive)
				{
					adBetweenLevelsShowCounter++;
					// isDelayPassed is consulted only once the count is reached. A call that
					// arrives within the gap leaves the counter unreset, so the next call tries
					// again.
					if (adBetweenLevelsShowAfter <= adBetweenLevelsShowCounter && isDelayPassed())
					{
						resetTimedAdsTimer();
						adBetweenLevelsShowCounter = 0;
						adNetwork = new string[adBetweenLevelsAdNetwork.Length];
						adWeight = new int[adBetweenLevelsAdNetwork.Length];
						num = 0;
						while (num < adNetwork.Length)
						{
							adNetwork[num] = adBetweenLevelsAdNetwork[num];
							adWeight[num] = adBetweenLevelsWeight[num];
							num++;
						}
						openAd(adPlacement);
					}
				}
			}
			if (adPlacement == "InGame" || adPlacement == "INGAM")
			{
				if (adInGameActive)
				{
					adInGameShowCounter++;
					if (adInGameShowAfter <= adInGameShowCounter && isDelayPassed())
					{
						resetTimedAdsTimer();
						adInGameShowCounter = 0;
						adNetwork = new string[adInGameAdNetwork.Length];
						adWeight = new int[adInGameAdNetwork.Length];
						num = 0;
						while (num < adNetwork.Length)
						{
							adNetwork[num] = adInGameAdNetwork[num];
							adWeight[num] = adInGameWeight[num];
							num++;
						}
						openAd(adPlacement);
					}
				}
			}
			if (adPlacement == "GameOver" || adPlacement == "GAMOV")
			{
				if (adGameOverActive)
				{
					adGameOverShowCounter++;
					if (adGameOverShowAfter <= adGameOverShowCounter && isDelayPassed())
					{
						resetTimedAdsTimer();
						adGameOverShowCounter = 0;
						adNetwork = new string[adGameOverAdNetwork.Length];
						adWeight = new int[adGameOverAdNetwork.Length];
						num = 0;
						while (num < adNetwork.Length)
						{
							adNetwork[num] = adGameOverAdNetwork[num];
							adWeight[num] = adGameOverWeight[num];
							num++;
						}
						openAd(adPlacement);
					}
				}
			}
			if (adPlacement == "timed" || adPlacement == "Timed" || adPlacement == "TIMED")
			{
				adPlacement = "TIMED";
				if (adTimedActive && isDelayPassed())
				{
					resetTimedAdsTimer();
					adNetwork = new string[adTimedAdNetwork.Length];
					adWeight = new int[adTimedAdNetwork.Length];
					num = 0;
					while (num < adNetwork.Length)
					{
						adNetwork[num] = adTimedAdNetwork[num];
						adWeight[num] = adTimedWeight[num];
						num++;
					}
					openAd(adPlacement);
				}
			}
		}
		// If openAd just displayed an ad for this placement, the exit callback waits 5 seconds via
		// Update; otherwise adDone fires now. adDoneTimer is set in both cases because adDone does
		// nothing without it.
		if (adPlacement != string.Empty && currentAdPlacement == adPlacement)
		{
			adDoneTimer = true;
			adDoneTimerEnd = Time.realtimeSinceStartup + 5f;
		}
		else
		{
			adDoneTimer = true;
			adDone();
		}
	}

	/// <summary>
	/// Chooses the start network from the split value. With two networks, 0.6 gives floor(1.2) = 1,
	/// so the second network is tried first and the first after wrapping. Without a split test the
	/// value is 0 and list order is used; the loop visits each network once.
	/// </summary>
	public virtual void openAd(string adPlacement)
	{
		int networkIndex = 0;
		float splitValue = 0f;
		if (splitTestEnable)
		{
			if (splitTestType == 1)
			{
				splitValue = PlayerPrefs.GetFloat("splitTest");
			}
			if (splitTestType == 2)
			{
				splitValue = UnityEngine.Random.value;
			}
		}
		networkIndex = (int)Mathf.Floor(splitValue * adNetwork.Length);
		// A split value of exactly 1 wraps to the first network, as the loop below wraps.
		if (networkIndex > adNetwork.Length - 1) networkIndex = 0;
		bool adShown = false;
		for (int i = 0; i < adNetwork.Length; i++)
		{
			// The adShown check comes first, so that once a network has displayed an ad, isAdReady is
			// not called again. Calling it displays an ad as a side effect.
			if (!adShown && isAdReady(adNetwork[networkIndex]))
			{
				adShown = true;
			}
			networkIndex++;
			if (networkIndex > adNetwork.Length - 1)
			{
				networkIndex = 0;
			}
		}
		// currentAdPlacement changes only when a network displayed something, which lets showAd
		// tell a shown ad from a miss.
		if (adShown)
		{
			currentAdPlacement = adPlacement;
		}
	}

	/// <summary>
	/// Compares the code against each known network, and a code that matches none returns false.
	/// For ADMBI when not ready, it asks for caching and returns false, so openAd moves on to the
	/// next network. Banner codes count as shown only while no banner is active.
	/// </summary>
	public virtual bool isAdReady(object tNetwork)
	{
		bool result = false;
		if (Boo.Lang.Runtime.RuntimeServices.EqualityOperator(tNetwork, "CHART") && chartBoostReady)
		{
			displayChartBoostAd();
			result = true;
		}
		if (Boo.Lang.Runtime.RuntimeServices.EqualityOperator(tNetwork, "APPLV") && appLovinReady)
		{
			displayAppLovinAd();
			result = true;
		}
		// RVMOB needs no readiness flag, only a status other than "disabled" or "pause".
		if (Boo.Lang.Runtime.RuntimeServices.EqualityOperator(tNetwork, "RVMOB") && revMobStatus != "disabled" && revMobStatus != "pause")
		{
			displayRevMobAd();
			result = true;
		}
		if (Boo.Lang.Runtime.RuntimeServices.EqualityOperator(tNetwork, "ADMBI"))
		{
			if (adMobInterstitialsReady)
			{
				result = true;
				displayAdMobInterstitials();
			}
			else
			{
				cacheAdMobInterstitials();
			}
		}
		if (Boo.Lang.Runtime.RuntimeServices.EqualityOperator(tNetwork, "ADMOB") && displayingBanner == string.Empty)
		{
			displayAdMobAd();
			result = true;
		}
		if (Boo.Lang.Runtime.RuntimeServices.EqualityOperator(tNetwork, "APPLB") && displayingBanner == string.Empty)
		{
			displayApplovinAdBanner();
			result = true;
		}
		myDebug(Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition("tNetwork=", tNetwork), ", ok="), result));
		return result;
	}

	/// <summary>
	/// Acts once per armed timer: it clears the flag first, reports the placement when a target and
	/// function name are set, and always empties currentAdPlacement.
	/// </summary>
	public virtual void adDone()
	{
		if (adDoneTimer)
		{
			adDoneTimer = false;
			if ((bool)adExitFuncTarget && adExitFunc != string.Empty && currentAdPlacement != string.Empty)
			{
				adExitFuncTarget.SendMessage(adExitFunc, currentAdPlacement, SendMessageOptions.DontRequireReceiver);
			}
			currentAdPlacement = string.Empty;
		}
	}

	public virtual void displayChartBoostAd()
	{
		myDebug("showChartBoost");
		tsChartBoost.SendMessage("showChartBoost");
	}

	public virtual void displayAmazonAd()
	{
		myDebug("AdController: showAmazonInterstitial");
		tsAmazon.SendMessage("showAmazonInterstitial");
	}

	public virtual void displayAppLovinAd()
	{
		myDebug("showAppLovin");
		tsAppLovin.SendMessage("showAppLovin");
	}

	/// <summary>
	/// Marks RVMOB as paused and stamps the time that setRevMobStatus uses to log how long the
	/// reply took.
	/// </summary>
	public virtual void displayRevMobAd()
	{
		myDebug("showRevMob");
		revMobStatus = "pause";
		revMobTimer = Time.realtimeSinceStartup;
		tsRevMob.SendMessage("showRevMob");
	}

	/// <summary>
	/// Sets "RVMBA" before bannerAction so the show message is routed to tsRevMob.
	/// </summary>
	public virtual void displayRevMobAdBanner()
	{
		displayingBanner = "RVMBA";
		bannerShowStatus = true;
		myDebug("showRevMobBanner");
		revMobStatus = "pause";
		bannerAction("show");
	}

	public virtual void displayAdMobInterstitials()
	{
		myDebug(Boo.Lang.Runtime.RuntimeServices.op_Addition("showAdMob Interstatials ", UnityEngine.Random.Range(0, 1000)));
		tsAdMob.SendMessage("showInterstitial");
	}

	public virtual void cacheAdMobInterstitials()
	{
		tsAdMob.SendMessage("cacheInterstitials");
	}

	public virtual void displayAdMobAd()
	{
		displayingBanner = "ADMOB";
		bannerShowStatus = true;
		myDebug("showAdMobBanner");
		bannerAction("show");
	}

	public virtual void displayApplovinAdBanner()
	{
		displayingBanner = "APPLB";
		bannerShowStatus = true;
		myDebug("showApplovinBanner");
		bannerAction("show");
	}

	/// <summary>
	/// Logs the reported status with the elapsed seconds, then clears revMobStatus whatever the
	/// value, which makes RVMOB eligible again in isAdReady.
	/// </summary>
	public virtual void setRevMobStatus(string myStatus)
	{
		revMobStatus = myStatus;
		float elapsed = default(float);
		elapsed = Time.realtimeSinceStartup - revMobTimer;
		myDebug(Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition("revMobStatus=", revMobStatus), " in "), elapsed), " s"));
		revMobStatus = string.Empty;
		if (displayingBanner != string.Empty && myStatus == "ok")
		{
			bannerShowStatus = true;
		}
	}

	/// <summary>
	/// Routes "hide", "show" or "remove" to the helper for the banner in displayingBanner; with no
	/// banner, only bannerShowStatus changes. "remove" also forgets the banner so isAdReady may
	/// start another, and any other action is ignored.
	/// </summary>
	public virtual void bannerAction(string action)
	{
		if (action == "hide")
		{
			bannerShowStatus = false;
			if (displayingBanner == "RVMBA")
			{
				tsRevMob.SendMessage("revMobBannerAction", "hide");
			}
			if (displayingBanner == "ADMOB")
			{
				tsAdMob.SendMessage("adMobBannerAction", "hide");
			}
			if (displayingBanner == "APPLB")
			{
				tsAppLovin.SendMessage("appLovinBannerAction", "hide");
			}
		}
		else if (action == "show")
		{
			bannerShowStatus = true;
			if (displayingBanner == "RVMBA")
			{
				tsRevMob.SendMessage("revMobBannerAction", "show");
			}
			if (displayingBanner == "ADMOB")
			{
				tsAdMob.SendMessage("adMobBannerAction", "show");
			}
			if (displayingBanner == "APPLB")
			{
				tsAppLovin.SendMessage("appLovinBannerAction", "show");
			}
		}
		else
		{
			if (!(action == "remove"))
			{
				return;
			}
			bannerShowStatus = false;
			if (displayingBanner == "RVMBA")
			{
				tsRevMob.SendMessage("revMobBannerAction", "remove");
			}
			if (displayingBanner == "ADMOB")
			{
				tsAdMob.SendMessage("adMobBannerAction", "remove");
			}
			if (displayingBanner == "APPLB")
			{
				tsAppLovin.SendMessage("appLovinBannerAction", "remove");
			}
			displayingBanner = string.Empty;
		}
	}

	/// <summary>
	/// Static variant that stores the off state for the next Start but, unlike disableAds, leaves a
	/// running instance's masterEnable on.
	/// </summary>
	public static void setMasterEnableFalse()
	{
		PlayerPrefs.SetInt("mEnable_AdC", 2);
		PlayerPrefs.Save();
	}

	public virtual void showAdOpenGame()
	{
		showAd("OpenGame");
	}

	public virtual void showAdMainMenu()
	{
		showAd("MainMenu");
	}

	public virtual void showAdBetweenLevels()
	{
		showAd("BetweenLevels");
	}

	public virtual void showAdInGame()
	{
		showAd("InGame");
	}

	public virtual void showAdGameOver()
	{
		showAd("GameOver");
	}

	public virtual void guiShowBanner()
	{
		bannerAction("show");
	}

	public virtual void guiHideBanner()
	{
		bannerAction("hide");
	}

	public virtual void guiRemoveBanner()
	{
		bannerAction("remove");
	}

	/// <summary>
	/// Stores a placement for checkShowAdOnNextSceneLoad; a later call replaces an earlier one.
	/// </summary>
	public virtual void setShowAdOnNextSceneLoad(string placement)
	{
		showAdOnNextSceneLoad = placement;
	}

	/// <summary>
	/// The field is cleared before showAd, so each stored placement is shown at most once.
	/// </summary>
	public virtual void checkShowAdOnNextSceneLoad()
	{
		if (showAdOnNextSceneLoad != string.Empty)
		{
			string placement = showAdOnNextSceneLoad;
			showAdOnNextSceneLoad = string.Empty;
			showAd(placement);
		}
	}

	/// <summary>
	/// When printDebug is on, logs to the console. With gameName "AdController", it also replaces
	/// the LabelDebug label's text with the latest message, which needs that object to exist.
	/// </summary>
	public virtual void myDebug(string txt)
	{
		if (printDebug)
		{
			UnityEngine.Debug.Log(txt);
			if (gameName == "AdController")
			{
				((UILabel)GameObject.Find("LabelDebug").GetComponent(typeof(UILabel))).text = Boo.Lang.Runtime.RuntimeServices.op_Addition(txt, "\n");
			}
		}
	}
}
