// Dialogs (J21-J26) through the start program's scene: the dialogs answer their callers, the
// instructions and More menus, share, quit, the version check's update dialog, coming soon and fan.
using System;
using System.Collections;
using System.IO;
using System.Linq;
using Host;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using L = I2.Loc.LocalizationManager;

/// <summary>
/// xUnit runs test classes that share a collection name one after another, not in parallel; these
/// tests depend on that because they all use static engine state such as Engine.Log,
/// NativeShare.last and the objects GameObject.Find searches.
/// </summary>
[Collection("Engine")]
public class DialogTests
{
	/// <summary>
	/// Root object of the main scene built by Boot; xUnit creates a new class instance for each
	/// test, so it never carries over from another test.
	/// </summary>
	GameObject lg;

	/// <summary>
	/// Each boot gets a fresh temporary folder named by a new Guid, so nothing saved by an earlier
	/// test is in place when this one starts.
	/// </summary>
	void Boot(bool skipTutorial = true)
	{
		lg = MainScene.Build(Path.Combine(Path.GetTempPath(), "dlg-" + Guid.NewGuid().ToString("N")));
		// Cleared before startup because it is static and would otherwise still hold a share from
		// an earlier test.
		NativeShare.last = null;
		Do("wait 1", "click SkipButton", "wait 1");
		if (skipTutorial) Do("send Tutorial skipTutorial");
		// The log is cleared after startup, so Count sees only the lines produced by the test
		// body.
		Engine.Log.Clear();
	}

	/// <summary>
	/// Lines run one at a time in the given order, so a "wait" only affects the lines after it.
	/// </summary>
	static void Do(params string[] lines) { foreach (string l in lines) Runner.Execute(l); }
	/// <summary>
	/// A dialog counts as shown only when GameObject.Find resolves its path; the tests use false
	/// for "closed".
	/// </summary>
	static bool Open(string path) { return GameObject.Find(path) != null; }
	static int Count(string start) { return Engine.Log.Count(l => l.StartsWith(start)); }
	/// <summary>
	/// An unresolved path makes GetComponent run on null, so the test fails with a
	/// NullReferenceException rather than an assertion message.
	/// </summary>
	static string Text(string path) { return GameObject.Find(path).GetComponent<UILabel>().text; }
	/// <summary>
	/// The log line expected when the store page opens, used both by the Rate pick and by the
	/// update dialog's Yes.
	/// </summary>
	static string StoreLink { get { return "OpenURL market://details?id=" + MainScene.Prefix; } }

	[Fact]
	public void J21_InfoOkAndYesNoAnswerTheirCallersAndCloseWithTheirTween()
	{
		Boot();
		// Random online play with no friends answers with the info dialog holding the no-friends
		// text.
		Do("send LudoGame onlinePlayRandom", "wait 1");
		Assert.Equal(L.GetTermTranslation("LOBBY_NOFRIENDS"), Text("RequesterInfoOK/Info"));
		Do("send Panel-RequesterInfoOK buttonOKPressed");
		Assert.NotNull(NativeShare.last);                 // OK → showShareDialog(true) → share
		Assert.True(Open("RequesterInfoOK"));             // still shrinking
		// The dialog closes only after its shrink tween has run, so it is still found straight
		// after OK and gone 0.4 s later.
		Do("wait 0.4");
		Assert.False(Open("RequesterInfoOK"));

		// Starts a local game, pauses it with Escape and picks Restart, which asks for
		// confirmation before anything is lost.
		Do("click StartGame-Button", "wait 2", "click Panel-PlayerSettings/Buttons/Start", "wait 3", "key Escape", "wait 1",
			"click InGame/Panel-Pause/Restart", "wait 1");
		Assert.Equal(L.GetTermTranslation("SURE_GAME_LOST"), Text("RequesterYesNo/Info"));
		Do("send Panel-RequesterYesNo buttonNoPressed", "wait 1");
		Assert.False(Open("RequesterYesNo"));
		Assert.Equal(1, Count("Analytics GameStarted-Local"));   // No: the game goes on
		Assert.True(Open("InGame/InGameMenu"));
		// GameStarted-Local goes from 1 to 2: the first count came from the Start click above, the
		// second from the confirmed restart.
		Do("key Escape", "wait 1", "click InGame/Panel-Pause/Restart", "wait 1", "send Panel-RequesterYesNo buttonYesPressed", "wait 1");
		Assert.Equal(2, Count("Analytics GameStarted-Local"));   // Yes: restarted
	}

	[Fact]
	public void J21_J22_MenusAnswerTheirIndexAndCloseAfterAPickFollowingNoClose()
	{
		Boot();
		// Item 0 of the instructions menu opens the game rules in the scrolling info dialog.
		Do("click Instructions-Button", "wait 1", "send Panel-RequesterMenu menu0Pressed", "wait 1");
		Assert.Equal(L.GetTermTranslation("INSTRUCTIONS_GAMERULES_BODY"), Text("RequesterInfoOK-Scroll/Info"));
		Assert.True(Open("RequesterMenu"));               // "NoClose" stays open after a pick
		Do("send Panel-RequesterInfoOK-Scroll buttonOKPressed", "wait 1", "send Panel-RequesterMenu menu1Pressed", "wait 1");
		Assert.Equal(L.GetTermTranslation("INSTRUCTIONS_HOWTOPLAY"), Text("RequesterInstructions-Scroll/Header"));
		// OK and Exit are sent together with no wait, so the menu must handle Exit while the info
		// dialog is still closing.
		Do("send Panel-RequesterInstructions-Scroll buttonOKPressed", "send Panel-RequesterMenu exitButtonPressed", "wait 1");
		Assert.False(Open("RequesterMenu"));

		// the next open omits CloseType: a pick closes it, the index reaches setComputerLevel
		Do("click StartGame-Button", "wait 2", "click Panel-PlayerSettings/Buttons/ComputerLevel", "wait 1");
		// The computer-level menu has no item 3, so it has at most three entries, unlike the
		// four-entry More menu.
		Assert.False(Open("RequesterMenu/MenuItems/3"));
		Do("send Panel-RequesterMenu menu1Pressed");
		Assert.False(Open("RequesterMenu"));
		// Index 1 becomes level 2: the picked index plus one reaches both the label and
		// AIDifficulty.
		Assert.Equal("2", Text("ComputerLevel/Label"));
		Assert.Equal(2, lg.GetComponent<LudoGame>().AIDifficulty);
		Do("click Panel-PlayerSettings/Buttons/ComputerLevel", "wait 1", "send Panel-RequesterMenu exitButtonPressed");
		Assert.False(Open("RequesterMenu"));
		Assert.Equal("2", Text("ComputerLevel/Label"));  // Exit answers -1: no change
	}

	[Fact]
	public void J22_J23_MoreMenuRatesSharesShowsGamesAndAsksTheStoreForRemoveAds()
	{
		Boot();
		Do("click More-Button", "wait 1");
		string[] items = { "RATE", "SHARE", "MOREGAMES", "REMOVE_ADS" };
		for (int i = 0; i < 4; i++) Assert.Equal(L.GetTermTranslation(items[i]), Text("RequesterMenu/MenuItems/" + i + "/Label"));
		// The menu is reopened before each pick because a pick closes it; the four picks are rate,
		// share, more games and remove ads, in menu order.
		Do("send Panel-RequesterMenu menu0Pressed", "click More-Button", "wait 1", "send Panel-RequesterMenu menu1Pressed",
			"click More-Button", "wait 1", "send Panel-RequesterMenu menu2Pressed", "click More-Button", "wait 1", "send Panel-RequesterMenu menu3Pressed", "wait 1");
		// Each of these counts is exactly 1, which shows that every pick acted once and none
		// triggered another pick's action.
		Assert.Equal(1, Count(StoreLink));
		Assert.Equal(1, Count("OpenURL http://play.google.com/store/apps/dev?id="));
		Assert.Equal(1, Count("IAPManager: purchase of com.dormeza.ludo3d.removeads requested"));
		Assert.False(SIS.DBManager.isPurchased("com.dormeza.ludo3d.removeads"));   // the stand-in answers "not paid"
		// the share text carries the game's name and its store link from GameFunctions
		Assert.Equal("Ludo 3D", NativeShare.last.subject);
		Assert.Contains("'Ludo 3D'", NativeShare.last.text);
		Assert.Contains("https://play.google.com/store/apps/details?id=" + MainScene.Prefix, NativeShare.last.text);

		// Cleared so the next check sees only the share started from the share dialog.
		NativeShare.last = null;
		Do("send LudoGame addFriendsLobby", "wait 1");
		Assert.Equal(L.GetTermTranslation("ADDFRIENDS"), Text("RequesterShare/Header"));
		Do("send Panel-RequesterShare shareButton");
		Assert.Contains("'Ludo 3D'", NativeShare.last.text);
	}

	[Fact]
	public void J21_InputTextHandsBackTheTextExitSendsNothingAndTheToastSlidesInAndOut()
	{
		Boot();
		guiController gc = lg.GetComponent<guiController>();
		// The lobby is switched on and one online friend with id 7 is set up by hand, so that the
		// friend row created below has someone to chat with.
		gc.onlineLobby.SetActive(true);
		OnlinePlay op = lg.GetComponent<OnlinePlay>();
		op.friendsIds = new[] { 7 };
		op.friendsNames = new[] { "L@_Bob" };
		op.friendsOnlineStatus = new[] { true };
		GameObject row = UnityEngine.Object.Instantiate(gc.friendPrefab);
		row.transform.parent = gc.onlineFriendsTable.transform;
		RequesterInputText input = GameObject.Find("Panel-Requester-InputText").GetComponent<RequesterInputText>();
		Assert.False(input.Content.activeSelf || input.blackBG.activeSelf);   // off until a chat opens it

		// friendChat with the friend's id opens the text input with the Send label.
		row.SendMessage("friendChat", 7);
		Assert.True(input.Content.activeSelf);
		Assert.Equal(L.GetTermTranslation("SEND"), input.submitButtonText.text);
		// set_text goes through the InputField's text setter, which reports the typed value to
		// onValueChanged.
		Do("send Panel-Requester-InputText/Content/InputField set_text hello", "send Panel-Requester-InputText buttonSubmitPressed");
		Assert.Equal(L.GetTermTranslation("MESSAGE_SENT"), Text("QuickMessage/Info"));
		Do("wait 0.7");
		Assert.True(GameObject.Find("Panel-QuickMessage").transform.localPosition.y > 0f);   // "Top": slid in from above
		Assert.False(input.Content.activeSelf);
		// The toast is given 2.5 s more, in which it slides out and closes without any message.
		Do("wait 2.5");
		Assert.False(Open("QuickMessage"));               // slid out by itself

		// Opened directly with MaxChars 8; typing "never" uses 5 of the 8 characters, so the
		// counter reads 8 - 5 = 3.
		input.open(new Hashtable { { "Go", row }, { "Func", "inputLobbyChat" }, { "MaxChars", 8 } });
		Do("send Panel-Requester-InputText/Content/InputField set_text never", "wait 1");
		Assert.Equal("3", input.charsLeft.text);        // the counter follows the typed text
		Do("send Panel-Requester-InputText buttonExitPressed", "wait 1");
		Assert.False(Open("QuickMessage"));               // nothing sent
		Assert.False(input.Content.activeSelf);
	}

	[Fact]
	public void J21_TimerAnswersTrueOnceAtTimeoutAndFalseWhenEndedFromOutside()
	{
		Boot();
		LudoOnlineMessages om = GameObject.Find("LudoOnlineMessages").GetComponent<LudoOnlineMessages>();
		LudoGame game = lg.GetComponent<LudoGame>();
		// A pause message opens the countdown; after 1.5 s the label reads 00:58, and by 60.5 s in
		// total it has run out and answered true.
		om.infoMessage(1, 2, "playerPausedGame");
		Do("wait 1.5");
		Assert.Equal("00:58", GameObject.Find("Panel-RequesterTimer").GetComponent<RequesterTimer>().timeLabel.text);
		Assert.Contains(L.GetTermTranslation("PAUSE_PAUSED"), Text("RequesterTimer/Info"));
		Assert.False(game.playerDisconnected);
		Do("wait 59");
		Assert.True(game.playerDisconnected);             // true → pauseRequesterFinished → gameOverOnline
		Assert.False(Open("RequesterTimer"));
		// The flag is reset and time moves on, so a second true answer would set it again.
		game.playerDisconnected = false;
		Do("wait 5");
		Assert.False(game.playerDisconnected);            // once

		// The opponent ends the pause 1 s in; even after 61 s more the timer does not answer true,
		// because it was ended from outside.
		om.infoMessage(1, 2, "playerPausedGame");
		Do("wait 1");
		om.infoMessage(1, 2, "playerPauseFinish");
		Do("wait 61");
		Assert.False(Open("RequesterTimer"));
		Assert.False(game.playerDisconnected);            // false: the game goes on
		Assert.False(game.opponentInPause);

		// Width in the open arguments sizes the timer's own background sprite.
		GameObject.Find("Panel-RequesterTimer").SendMessage("open", new Hashtable { { "Time", 5 }, { "Width", 640 } });
		Assert.Equal(640, GameObject.Find("RequesterTimer/Sprite-BG").GetComponent<UISprite>().width); // its own background
	}

	[Fact]
	public void J24_QuitDialogYesEndsTheStartProgramNoClosesIt()
	{
		// The tutorial is left unskipped here, so Escape is tested from the state right after the
		// start screen.
		Boot(false);
		Do("key Escape", "wait 1", "send Panel-RequesterQuitGame buttonNoPressed", "wait 1");
		Assert.False(Open("RequesterQuitGame"));
		Assert.False(Application.quitRequested);
		// Run takes the lines as one script, so the quit request can end the run before the lines
		// after it.
		Runner.Run(new StringReader("key Escape\nwait 1\nsend Panel-RequesterQuitGame buttonYesPressed\nclick More-Button\n"));
		Assert.True(Application.quitRequested);
		Assert.False(Open("RequesterMenu"));              // the lines after Yes never ran
	}

	[Theory]
	[InlineData("mandatory")]
	[InlineData("online")]
	public void J25_NewerVersionOpensTheUpdateDialogByType(string type)
	{
		Boot();
		GameFunctions gf = GameObject.Find("GameFunctions").GetComponent<GameFunctions>();
		// The version reply is a pipe-separated list of KEY:value fields; a reply naming the app's
		// own version opens no dialog.
		gf.checkVersionOnline2(new Hashtable { { "error", "" }, { "response", "|VERSION:" + Application.version + "|UPDATETYPE:" + type + "|UPDATETYPEFROMVERSION:9.9|" } });
		Do("wait 1");
		Assert.False(Open("RequesterUpdateAvailable"));   // same version: nothing
		// 9.9.9 counts as newer: a mandatory update shows only OK, any other type shows Yes and
		// No.
		gf.checkVersionOnline2(new Hashtable { { "error", "" }, { "response", "|VERSION:9.9.9|UPDATETYPE:" + type + "|UPDATETYPEFROMVERSION:9.9|" } });
		Do("wait 1");
		bool mandatory = type == "mandatory";
		Assert.Equal(mandatory, Open("RequesterUpdateAvailable/OK"));
		Assert.Equal(!mandatory, Open("RequesterUpdateAvailable/YesNo"));
		Do("send Panel-UpdateAvailable buttonYesPressed", "wait 1");
		Assert.Equal(1, Count(StoreLink));
		Assert.Equal(mandatory, Open("RequesterUpdateAvailable"));   // mandatory never closes
		// Only the online type goes on: it lets offline play continue but blocks the online button
		// with the online-update text.
		if (type != "online") return;
		Do("click OnlineGame-Button", "wait 1");
		Assert.Equal(L.GetTermTranslation("UPDATE_ONLINE"), Text("RequesterUpdateAvailable/Info"));
		Assert.True(Open("RequesterUpdateAvailable/OK"));
		Assert.False(Open("Panel-OnlineSettings"));
	}

	[Fact]
	public void J26_ComingSoonShowsTwoPagesAndUnsubmittedOpensTheFanLinks()
	{
		Boot();
		// The first open shows page 1 only.
		Do("send Panel-RequesterComingSoon open", "wait 1");
		Assert.True(Open("RequesterComingSoon/Page1"));
		Assert.False(Open("RequesterComingSoon/Page2"));
		// OK moves on to page 2, which fades in; 1.2 s is enough for its alpha to reach 1.
		Do("send Panel-RequesterComingSoon buttonOKPressed", "wait 1.2");
		Assert.False(Open("RequesterComingSoon/Page1"));
		Assert.Equal(1f, GameObject.Find("RequesterComingSoon/Page2").GetComponent<UIPanel>().alpha, 3);
		// Closing without sending anything opens the fan dialog, and a fan pick opens its link and
		// closes it.
		Do("send Panel-RequesterComingSoon closeRequester", "wait 0.5", "send Panel-RequesterFan fbFan");
		Assert.Equal(1, Count("OpenURL https://facebook.com/"));
		Assert.False(Open("RequesterFan"));
		Do("send Panel-RequesterComingSoon open", "wait 1", "send Panel-RequesterComingSoon closeRequester", "wait 0.5", "send Panel-RequesterFan twFan");
		Assert.Equal(1, Count("OpenURL https://twitter.com/"));

		// Sending an answer closes the dialog without showing the fan page.
		Do("send Panel-RequesterComingSoon open", "wait 1", "send Panel-RequesterComingSoon sendButtonPressed yes", "wait 0.5");
		Assert.False(Open("RequesterComingSoon"));
		Assert.False(Open("RequesterFan"));              // submitted: no fan page
	}
}
