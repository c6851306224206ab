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
}
