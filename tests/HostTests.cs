// J1: the start program boots the main scene; skipping the intro shows the main menu with the saved
// music setting, and Escape there opens the quit dialog.
using System;
using System.IO;
using Host;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class HostTests
{
	[Fact]
	public void J1_BootSkipIntroShowsMainMenu()
	{
		string data = Path.Combine(Path.GetTempPath(), "host-j1-" + Guid.NewGuid().ToString("N"));
		MainScene.Build(data);
		PlayerPrefs.SetInt("Music", 0);
		PlayerPrefs.Save();
		GameObject lg = MainScene.Build(data);
		Runner.Wait(1f);
		Assert.Null(GameObject.Find("Panel-MainMenu"));
		Assert.NotNull(GameObject.Find("SkipButton"));

		Runner.Execute("click SkipButton");
		Runner.Wait(1f);
		Assert.NotNull(GameObject.Find("Panel-MainMenu/StartGame-Button"));
		Assert.Null(GameObject.Find("SkipButton"));
		GameObject music = lg.GetComponent<guiController>().inGamePauseMenu.transform.GetChild(0).gameObject;
		Assert.EndsWith(": " + I2.Loc.LocalizationManager.GetTermTranslation("OFF"), music.transform.GetChild(0).GetComponent<UILabel>().text);
		Assert.Null(GameObject.Find("RequesterQuitGame"));

		Runner.Execute("key Escape");
		Assert.NotNull(GameObject.Find("Panel-RequesterQuitGame/RequesterQuitGame"));
	}

	// `send` reaches no method behind the store's "paid" answer, a watched video, the game's own rules or a shown
	// button, and a closed dialog takes no answer.
	[Fact]
	public void SendGrantsNoPurchaseCoinsOrBoard()
	{
		MainScene.Build(Path.Combine(Path.GetTempPath(), "host-paid-" + Guid.NewGuid().ToString("N")));
		Runner.Wait(1f);
		Runner.Execute("click SkipButton");
		string saved = PlayerPrefs.GetString("data");
		foreach (string line in new[] { "send CharacterIAPController unlockAll", "send CharacterIAPController iapCharacterPurchased " + MainScene.Prefix + ".tiger",
			"send CharacterIAPController unlockFreeCharacter fox", "send CoinHandler addCoins 5000", "send LudoGame loadBoard 4",
			"send LudoGame startGame", "send AdController disableAds", "send LudoGame startLudoGame", "send LudoGame loadLocalGame",
			"send LudoGame loadSavedGameAnswer true", "send LudoGame startOnlineGame 0",
			"wait 1", "key Escape", "wait 1", "send Panel-RequesterQuitGame buttonNoPressed", "wait 1", "send Panel-RequesterQuitGame buttonYesPressed" })
			Runner.Execute(line);
		Runner.Wait(1f);
		Assert.Equal(saved, PlayerPrefs.GetString("data"));
		Assert.Equal(0, SIS.DBManager.GetFunds("Coins"));
		Assert.False(SIS.DBManager.isPurchased("tiger") || SIS.DBManager.isPurchased("fox"));
		Assert.DoesNotContain(Engine.Log, l => l.StartsWith("Analytics GameStarted"));
		Assert.NotEqual(2, PlayerPrefs.GetInt("mEnable_AdC"));
		Assert.False(Application.quitRequested);
	}
}
