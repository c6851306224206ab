// J13-J20 shop through the start program's scene: the chooser's coin trial and buy-all/video offer, coin labels and
// the coin shop, purchases that billing never pays (a test completes them), buy or try again on restart, the egg and
// rewards, ads (GameFunctions.showAd, AdController), achievements and the store-list export.
using System;
using System.IO;
using System.Linq;
using Host;
using I2.Loc;
using SIS;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class ShopTests
{
	/// <summary>
	/// Store product ids are this prefix plus the item name. The tests pass full ids to IAPManager
	/// but mostly ask DBManager.isPurchased with the bare lower-case name.
	/// </summary>
	const string P = MainScene.Prefix + ".";
	LudoGame lg;

	/// <summary>
	/// Passing data reuses a save folder, which J14 needs in order to rebuild over the same save.
	/// Coins are added only after the intro and tutorial are skipped, so each test starts from the
	/// main menu with a known balance.
	/// </summary>
	void Boot(int coins, string data = null)
	{
		lg = MainScene.Build(data ?? Path.Combine(Path.GetTempPath(), "shop-" + Guid.NewGuid().ToString("N"))).GetComponent<LudoGame>();
		Run("wait 1", "send LudoGame skipIntroButtonPressed", "wait 1", "send Tutorial skipTutorial");
		DBManager.IncreaseFunds("Coins", coins);
	}

	static void Run(params string[] lines)
	{
		foreach (string l in lines) Runner.Execute(l);
	}

	// Opens the chooser for a seat and taps a character.
	static void Choose(int seat, string name)
	{
		// The final two-second wait lets the chooser finish its reaction to the tap, such as a
		// charge, a dialog or a seat change, before the caller asserts.
		Run("send LudoGame playerCharacterSelectButton Player" + seat, "wait 1", "click ScrollView-CMS/" + name, "wait 2");
	}

	static string Text(string path) { return GameObject.Find(path).GetComponent<UILabel>().text; }
	static string T(string term) { return LocalizationManager.GetTermTranslation(term); }
	/// <summary>
	/// The tests read a y of 0 as a panel being on screen, and values such as -3000 or -5000 as
	/// moved away.
	/// </summary>
	static float Y(string path) { return GameObject.Find(path).transform.localPosition.y; }
	static T0 Comp<T0>(string path) where T0 : Component { return GameObject.Find(path).GetComponent<T0>(); }

	[Fact]
	public void J13_ChooserTriesForHundredCoinsOncePerSeatElseBuyAllThenVideo()
	{
		// Worked trace: Owl costs nothing (150), Bear takes the seat's 100-coin trial (50), Bear
		// again is not charged, and Tiger is then taken at no cost (still 50).
		Boot(150);
		Run("send LudoGame mmStartGame", "wait 1");
		Choose(0, "Owl");
		Assert.Equal("Owl", lg.playerCharacterName[0]);
		Assert.Equal(150, DBManager.GetFunds("Coins"));
		Choose(0, "Bear");
		Assert.Equal("Bear", lg.playerCharacterName[0]);
		Assert.Equal(50, DBManager.GetFunds("Coins"));
		Choose(0, "Bear"); // the seat's trial is paid: no second charge
		Choose(0, "Tiger");
		Assert.Equal("Tiger", lg.playerCharacterName[0]);
		Assert.Equal(50, DBManager.GetFunds("Coins"));

		// With 50 coins, below the 100 a trial costs, seat 2's choice leads to the buy-all dialog
		// instead.
		Choose(2, "Fox"); // another seat, 50 coins: buy-all dialog, then the video offer
		Assert.NotNull(GameObject.Find("Panel-BuyAllCharacters/BuyAllCharacters"));
		Run("send Panel-BuyAllCharacters exitButton", "wait 1");
		Assert.StartsWith(T("VIDEO_LOOKAT"), Text("RequesterYesNo/Info"));
		Run("send Panel-RequesterYesNo buttonYesPressed", "wait 1");
		// The video request is counted but its reward fails, so Fox is not set and the balance
		// stays at 50.
		Assert.Equal(1, Comp<GleyAdsController>("GleyAdsController").videosRequested);
		Assert.Equal(T("VIDEO_REWARD_FAILED"), Text("RequesterInfoOK/Info"));
		Assert.NotEqual("Fox", lg.playerCharacterName[2]);
		Assert.Equal(50, DBManager.GetFunds("Coins"));
		Run("send Panel-RequesterInfoOK buttonOKPressed", "wait 1");
		Assert.Equal(0f, Y("UI Root/Panel-CharacterChooser"));
	}

	[Fact]
	public void J14_CoinLabelsCountToBalanceAndShopOpensAndCloses()
	{
		string data = Path.Combine(Path.GetTempPath(), "shop-" + Guid.NewGuid().ToString("N"));
		Boot(0, data);
		// The coin label counts toward the new balance over time, hence the waits: 0 + 300 = 300,
		// then 300 − 120 = 180.
		Comp<coinHandler>("CoinHandler").addCoins(300);
		Run("wait 2");
		Assert.Equal("300", Text("UI Root/CoinLabel"));
		Comp<coinHandler>("CoinHandler").useCoins(120);
		Run("wait 2");
		Assert.Equal("180", Text("UI Root/CoinLabel"));
		Run("send LudoGame mmStartGame", "wait 1", "send LudoGame playerCharacterSelectButton Player0", "wait 1");
		Assert.Equal("180", Text("Panel-HaveCoins/Label"));

		Run("send Panel-HaveCoins addCoinsButton", "wait 1");
		// Opening the coin shop moves its offset to 0 and the chooser down to -3000; closing the
		// shop swaps them back.
		Assert.Equal(0f, Y("IAP-Full/Offset"));
		Assert.Equal(T("COINSBAG"), Text("IAPItem 001/Title"));
		Assert.Equal(-3000f, Y("UI Root/Panel-CharacterChooser"));
		Run("send Panel-IAP closeIAP", "wait 1");
		Assert.Equal(-3000f, Y("IAP-Full/Offset"));
		Assert.Equal(0f, Y("UI Root/Panel-CharacterChooser"));

		// Buying closes the shop and shows the store message, but billing never pays, so the
		// balance stays 180.
		Run("send Panel-HaveCoins addCoinsButton", "wait 1", "click IAPItem 001/BuyButton", "wait 0.5");
		Assert.Equal(T("CONTACTING_STORE"), Text("QuickMessage/Info"));
		Assert.Equal(-3000f, Y("IAP-Full/Offset"));
		Assert.Equal(0f, Y("UI Root/Panel-CharacterChooser"));
		Assert.Equal(180, DBManager.GetFunds("Coins"));
		// Rebuilding over the same data folder acts as a restart.
		MainScene.Build(data); // a restart: the balance was saved
		Assert.Equal(180, DBManager.GetFunds("Coins"));
	}

	[Fact]
	public void J15_CharacterPurchaseIsNotPaidAndATestsSuccessUnlocks()
	{
		Boot(0);
		Run("send LudoGame mmStartGame", "wait 1", "send LudoGame playerCharacterSelectButton Player0", "wait 1");
		// The failed billing shows the IAP error and leaves bear unowned; OK returns to the
		// chooser.
		Run("click ScrollView-CMS/Bear/Unlock/BuyButton", "wait 0.5");
		Assert.StartsWith(T("IAP_ERROR"), Text("RequesterInfoOK/Info"));
		Assert.False(DBManager.isPurchased("bear"));
		Run("send Panel-RequesterInfoOK buttonOKPressed", "wait 1");
		Assert.Equal(0f, Y("UI Root/Panel-CharacterChooser"));   // OK brings the chooser back

		// With 0 coins a trial is impossible, so tapping locked Tiger opens the buy-all dialog,
		// headed with Tiger's name.
		Run("click ScrollView-CMS/Tiger", "wait 1"); // 0 coins: the buy-all dialog
		Assert.Equal(T("USE") + " 'Tiger'", Text("BuyAllCharacters/Header"));
		Run("send Panel-BuyAllCharacters buttonPurchase", "wait 0.5");
		Assert.StartsWith(T("IAP_ERROR"), Text("RequesterInfoOK/Info"));
		Assert.False(DBManager.isPurchased("tiger"));
		Assert.Equal(0, DBManager.GetFunds("Coins"));
		Run("send Panel-RequesterInfoOK buttonOKPressed", "wait 1");

		// The test-completed purchase unlocks only tiger: the dialog closes, the chooser returns,
		// Tiger's Unlock overlay moves to -5000 and Tiger can be chosen, while bear stays unowned.
		IAPManager.CompletePurchaseForTest(P + "tiger");
		Run("wait 1");
		Assert.True(DBManager.isPurchased("tiger"));
		Assert.Null(GameObject.Find("Panel-BuyAllCharacters/BuyAllCharacters"));
		Assert.Equal(0f, Y("UI Root/Panel-CharacterChooser"));
		Assert.Equal(-5000f, Y("ScrollView-CMS/Tiger/Unlock"));
		Choose(0, "Tiger");
		Assert.Equal("Tiger", lg.playerCharacterName[0]);
		Assert.False(DBManager.isPurchased("bear"));
	}

	[Fact]
	public void UnlockAllPremiumBoardsAndRemoveAdsNeedATestsSuccess()
	{
		Boot(0);
		DBManager.SetPlayerData("BoardTested", new SimpleJSON.JSONData(10));
		// The premium-board purchase fails until the test completes unlockpremiumboards. After
		// that the panel is gone and switching to Ruins loads it as the scene at index 1.
		Run("send LudoGame chageBoardToRuins", "wait 1", "send Panel-BuyPremiumBoards buttonPurchase", "wait 0.5");
		Assert.StartsWith(T("IAP_ERROR"), Text("RequesterInfoOK/Info"));
		IAPManager.CompletePurchaseForTest(P + "unlockpremiumboards");
		Run("wait 1");
		Assert.Equal(T("BOARD_PREMIUM_UNLOCKED"), Text("QuickMessage/Info"));
		Assert.Null(GameObject.Find("BuyPremiumBoards"));
		Run("send LudoGame chageBoardToRuins", "wait 1");
		Assert.Equal("Ruins", UnityEngine.SceneManagement.SceneManager.GetSceneAt(1).name);

		// The More menu's third item buys remove-ads, which fails the same way and leaves the item
		// unowned.
		Run("click Panel-MainMenu/More-Button", "wait 1", "send Panel-RequesterMenu menu3Pressed", "wait 0.5");
		Assert.StartsWith(T("IAP_ERROR"), Text("RequesterInfoOK/Info"));
		Assert.False(DBManager.isPurchased(P + "removeads"));

		// Completing unlockall marks the 15 characters at positions 6 to 20 of
		// MainScene.Characters as owned, each checked by its lower-case name with spaces removed.
		// The egg stays locked.
		IAPManager.CompletePurchaseForTest(P + "unlockall");
		foreach (string c in MainScene.Characters.Skip(6).Take(15))
			Assert.True(DBManager.isPurchased(c.ToLower().Replace(" ", "")), c);
		Assert.False(DBManager.isPurchased("egg"));
	}

	[Fact]
	public void J16_RestartWithTrialCharacterCostsHundredCoinsElseOffersVideo()
	{
		// Worked trace: the Bear trial takes 100 (100 left), and the finished game adds 5 (105).
		// Restarting with the trial character then waits in BuyOrTryAgain until Use100Coins is
		// clicked (105 − 100 = 5).
		Boot(200);
		Run("send LudoGame mmStartGame", "wait 1");
		Choose(0, "Bear");
		Run("click Panel-PlayerSettings/Buttons/Start", "wait 3");
		lg.gameOver();
		Run("wait 8");
		Assert.Equal(105, DBManager.GetFunds("Coins")); // 100 left after the trial, 5 won
		Run("click Panel-Results/Panel-ResultButtons/Restart", "wait 1");
		Assert.False(LudoGame.gameActive);
		Run("click BuyOrTryAgain/coinSection/Use100Coins", "wait 2");
		Assert.True(LudoGame.gameActive);
		Assert.Equal("Bear", lg.playerCharacterName[0]);
		Assert.Equal(5, DBManager.GetFunds("Coins"));

		lg.gameOver();
		// The second game lifts the balance to 10, below 100, so the video section shows and the
		// coin click is ignored. The failed video keeps the game stopped at 10 coins.
		Run("wait 8", "click Panel-Results/Panel-ResultButtons/Restart", "wait 1");
		Assert.NotNull(GameObject.Find("BuyOrTryAgain/videoSection"));
		Run("click BuyOrTryAgain/coinSection/Use100Coins", "send Panel-BuyOrTryAgain buttonLookvideo", "wait 1"); // the coin part is hidden
		Assert.Equal(T("VIDEO_REWARD_FAILED"), Text("RequesterInfoOK/Info"));
		Assert.False(LudoGame.gameActive);
		Assert.Equal(10, DBManager.GetFunds("Coins"));
	}

	[Fact]
	public void J17_EggUnlocksAfterThreeOpponentsAndRewardsShowChecks()
	{
		Boot(0);
		// With these preset counters, the rewards dialog checks only the first reward and its
		// counter shows the three games.
		DBManager.SetPlayerData("friendsRewarded", new SimpleJSON.JSONData(2));
		DBManager.SetPlayerData("onlineFriendGames", new SimpleJSON.JSONData(3));
		Run("send LudoGame showRewardRequester", "wait 1");
		Assert.NotNull(GameObject.Find("RequesterRewards/Check0"));
		Assert.Null(GameObject.Find("RequesterRewards/Check1"));
		Assert.Equal("3", Text("Panel-OnlineRewards/rewardCounter2"));

		CharacterList eggs = Comp<CharacterList>("CharacterList");
		// Opponents 11, 12, 11 are only two distinct ones, so the egg stays locked. A third
		// distinct opponent, 13, unlocks it, shows the unlock panel and reaches achievement 4.
		foreach (int opponent in new[] { 11, 12, 11 }) eggs.secretEggRegisterEvent(opponent);
		Assert.False(DBManager.isPurchased("egg"));
		eggs.secretEggRegisterEvent(13);
		Run("wait 1");
		Assert.True(DBManager.isPurchased("egg"));
		Assert.Equal("Egg", Text("Panel-UnlockCharacter/characterName"));
		Assert.Contains(4, Comp<AchievementsService>("GameServices").unlocked);
		Run("send Panel-UnlockCharacter buttonOKPressed", "wait 1", "send LudoGame mmStartGame", "wait 1");
		Choose(0, "Egg");
		Assert.Equal("Egg", lg.playerCharacterName[0]);
	}

	[Fact]
	public void J18_ShowAdAsksAdsUntilRemoveAdsIsOwned()
	{
		Boot(0);
		GleyAdsController ads = Comp<GleyAdsController>("GleyAdsController");
		Run("send LudoGame mmStartGame", "wait 1", "send LudoGame gotoMainMenu", "wait 1");
		Assert.Equal(0, ads.interstitialsRequested); // the menu ad waits for the first minute
		Run("wait 60", "send LudoGame mmStartGame", "wait 1", "send LudoGame gotoMainMenu", "wait 1");
		Assert.Equal(1, ads.interstitialsRequested);
		IAPManager.CompletePurchaseForTest(P + "removeads");
		// Once remove-ads is owned, neither the menu nor showAd for GameOver requests an
		// interstitial, even after 300 s. No ad network receiver gets any call.
		Run("send LudoGame mmStartGame", "wait 1", "send LudoGame gotoMainMenu", "send GameFunctions showAd GameOver", "wait 300");
		Assert.Equal(1, ads.interstitialsRequested);
		foreach (string n in new[] { "tsChartBoost", "tsRevMob", "tsAdMob", "tsAppLovin" }) Assert.Empty(Comp<AdNetworkReceiver>(n).calls); // nor AdController's timed ad
	}

	[Fact]
	public void J18_AdControllerSavedConfigShowAfterMinimumDelayTimedAdAndBanner()
	{
		string data = Path.Combine(Path.GetTempPath(), "shop-ads-" + Guid.NewGuid().ToString("N"));
		MainScene.Build(data);
		PlayerPrefs.SetString("configText", "_||MYVER:3.0||SPLIT:0||OPGAM:0||MAINM:2ADMBI1||BETLV:0||INGAM:1ADMBI1||GAMOV:1CHART1,ADMBI1||TIMED:4APPLB1||");
		PlayerPrefs.Save();
		AdController.adTimedActive = false; // a static left by an earlier scene: a fresh start has none
		MainScene.Build(data);
		Run("wait 13"); // the server copy fails offline; the saved one (3.0) beats the built-in (2.0)
		// The same list keeps growing as later ad calls arrive, so the asserts below read it after
		// each step.
		var admob = Comp<AdNetworkReceiver>("tsAdMob").calls;
		// The first main-menu call shows nothing; the second shows an interstitial.
		Run("send AdController showAdMainMenu");
		Assert.Empty(admob);
		Run("send AdController showAdMainMenu");
		Assert.Equal(new[] { "showInterstitial" }, admob);
		Run("send AdController showAdGameOver", "send AdController showAdGameOver", "send AdController showAdInGame");
		Assert.Equal(2, admob.Count); // Chartboost not ready: AdMob; then 240 s between ads
		Run("wait 241"); // the timed ad (4 min) shows the AppLovin banner and takes the next window
		var applovin = Comp<AdNetworkReceiver>("tsAppLovin").calls;
		Assert.Equal(new[] { "appLovinBannerAction show" }, applovin);
		Run("send AdController showAdInGame", "send AdController guiHideBanner", "send AdController guiRemoveBanner");
		// After the timed banner, the in-game ad adds no interstitial, and hide and remove both
		// reach the banner receiver.
		Assert.Equal(2, admob.Count);
		Assert.Equal(new[] { "appLovinBannerAction show", "appLovinBannerAction hide", "appLovinBannerAction remove" }, applovin);
	}

	[Fact]
	public void J19_AchievementsReachTheService()
	{
		Boot(0);
		// AchievementsService records each unlocked id and counts how often the achievement view
		// is opened.
		Run("send GameServices unlockAchievement 2", "send GameServices openAchievement_Control");
		AchievementsService s = Comp<AchievementsService>("GameServices");
		Assert.Contains(2, s.unlocked);
		Assert.Equal(1, s.opened);
	}

	[Fact]
	public void J20_ExportWritesOneRowPerStoreProduct()
	{
		// The export writes its CSV to the current directory, so the test moves into a temp
		// folder. The finally block restores the directory and the language, which the export may
		// leave set to another one.
		string cwd = Directory.GetCurrentDirectory(), dir = Path.Combine(Path.GetTempPath(), "shop-csv-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		try
		{
			Directory.SetCurrentDirectory(dir);
			MainScene.Build(Path.Combine(dir, "data"));
			Comp<ExportGooglePlayIAP>("ExportGooglePlayIAP").startExport = true;
			Run("wait 20");
			string[] rows = File.ReadAllLines("AndroidIAP_Export.csv");
			string[] ids = IAPManager.GetIAPKeys().Where(k => k.StartsWith(P)).ToArray();
			// The file has one row per prefixed product id, in IAPManager's key order.
			Assert.Equal(ids, rows.Select(r => r.Split(',')[0]));
			string tiger = rows.Single(r => r.StartsWith(P + "tiger,"));
			// Checks the tiger row's leading fields and locale texts up to da_DK, and its ending.
			// Every row must have exactly 7 comma-separated fields.
			Assert.Equal(P + "tiger,published,managed_by_android,false,en_US;Tiger;Get the 'Tiger' character.;no_NO;Tiger;Figuren Tiger;", tiger.Substring(0, tiger.IndexOf("da_DK")));
			Assert.EndsWith(";sv_SE;Tiger;Figuren Tiger,true,8000000", tiger);
			Assert.All(rows, r => Assert.Equal(7, r.Split(',').Length));

			// GameFunctions assigned as the inspector does
			ExportGooglePlayIAP assigned = new GameObject("Export2").AddComponent<ExportGooglePlayIAP>();
			assigned.gameFunctions = GameObject.Find("GameFunctions");
			assigned.startExport = true;
			// Deleting the file first shows that the CSV read below came from the second exporter,
			// whose gameFunctions was set directly.
			File.Delete("AndroidIAP_Export.csv");
			Run("wait 20");
			Assert.Equal(ids, File.ReadAllLines("AndroidIAP_Export.csv").Select(r => r.Split(',')[0]));
		}
		finally
		{
			Directory.SetCurrentDirectory(cwd);
			LocalizationManager.CurrentLanguage = "EN";
		}
	}
}
