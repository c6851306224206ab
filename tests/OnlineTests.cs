// J27-J32: online play through the host scene against the server stand-in (in process, port 30213);
// the other side is a second client driven here.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using CompilerGenerated;
using Host;
using I2.Loc;
using Igor;
using KonquestServer;
using Protocol;
using UnityEngine;
using Xunit;

/// <summary>
/// xUnit makes a new instance for each test, so the constructor runs before each test and Dispose
/// after it.
/// </summary>
[Collection("Engine")]
public class OnlineTests : IDisposable
{
	/// <summary>
	/// Boot connects here by default; J27 uses Port + 1, where nothing listens, to get a connection
	/// error.
	/// </summary>
	const int Port = 30213;
	readonly GameServer.Server server = new GameServer.Server();
	/// <summary>
	/// Lines the peer's handlers record, as the message name, a space and the data; empty data
	/// leaves a trailing space, as in "turnover ".
	/// </summary>
	readonly List<string> got = new List<string>();
	NetClient peer;
	/// <summary>
	/// Stays 0 until the peer's login callback sets it; StartPeer waits for a non-zero id.
	/// </summary>
	uint peerId;
	GameObject lg;

	public OnlineTests()
	{
		// These statics survive from earlier tests; clearing them keeps a previous login, room or
		// running game from leaking in.
		OnlinePlay.username = OnlinePlay.loginError = OnlinePlay.afterLoginFunction = "";
		OnlinePlay.myRoomId = 0;
		LudoGame.gameActive = false;
		server.Start(Port);
	}

	/// <summary>
	/// Logging out, disconnecting the peer if one exists and stopping the server in this order
	/// frees the port for the next test's server.
	/// </summary>
	public void Dispose()
	{
		ServerLogin.Logout();
		peer?.Disconnect();
		server.Stop();
	}

	static string Temp() { return Path.Combine(Path.GetTempPath(), "online-" + Guid.NewGuid().ToString("N")); }
	static string T(string key) { return LocalizationManager.GetTermTranslation(key); }
	/// <summary>
	/// Returns null when the object is absent and its label text otherwise.
	/// </summary>
	static string Text(string path) { GameObject go = GameObject.Find(path); return go == null ? null : go.GetComponent<UILabel>().text; }
	static void Run(params string[] lines) { foreach (string l in lines) Runner.Execute(l); }

	/// <summary>
	/// At most 300 rounds of 0.1 s engine time (30 s), each with 2 ms of real sleep so network
	/// traffic can arrive between frames; the result is checked once more at the end.
	/// </summary>
	static bool Until(Func<bool> done)
	{
		for (int i = 0; i < 300 && !done(); i++) { Runner.Wait(0.1f); Thread.Sleep(2); }
		return done();
	}

	/// <summary>
	/// Looked up on each use because every Boot replaces lg.
	/// </summary>
	OnlinePlay Online { get { return lg.GetComponent<OnlinePlay>(); } }
	LudoGame Game { get { return lg.GetComponent<LudoGame>(); } }

	// The game's side: main menu, online settings, a typed username, OK; true once the lobby shows.
	bool Boot(string user, string data = null, int port = Port)
	{
		// A null data argument boots on a fresh temp directory; passing one reuses that
		// directory's stored name.
		lg = MainScene.Build(data ?? Temp(), "127.0.0.1", port);
		if (peer != null) peer.ServicePlayer.GetData();	// the build resets the frame event: this hooks the peer's pump again
		Runner.Wait(1f);
		// Skips intro and tutorial, opens online play and answers No to the yes/no requester that
		// follows.
		Run("click SkipButton", "send Tutorial skipTutorial", "click OnlineGame-Button", "send Panel-RequesterYesNo buttonNoPressed");
		// With user null no name is typed, so login relies on the name stored by an earlier boot
		// on the same data.
		if (user != null) Run("send Panel-OnlineSettings/Offset/PlayerName set_value " + user, "send LudoGame nameFieldDone Online");
		// Waits for a stored name or the error label; OK is pressed only after a name was taken,
		// otherwise the lobby never opens and Boot returns false.
		Until(() => OnlinePlay.username != "" || Text("Panel-usernameError/Offset/Label") != "");
		if (OnlinePlay.username != "") Run("send LudoGame onlineSettingsOKButtonPressed");
		return Until(() => GameObject.Find("Panel-OnlineLobby") != null);
	}

	void StartPeer(string name)
	{
		var rooms = new RoomListener();
		var players = new PlayerListener();
		// Each listed room message is recorded; room join events record the room id, and the two
		// player messages record their data.
		foreach (string n in new[] { "startgamewithplayerid", "setdicevalue", "moveplayerpawn", "turnover", "chat", "rematchrequest", "startRematch", "infomessage" })
			rooms.handlers_RoomMessage[n] = (r, from, d) => got.Add(n + " " + d);
		rooms.handler_PlayerJoin = (r, who) => got.Add("join " + r);
		foreach (string n in new[] { "GameInvite", "ChatMessage" }) players.handlers_PlayerMessage[n] = (from, d) => got.Add(n + " " + d);
		peer = new NetClient(rooms, players);
		// Guest login; the callback stores the peer's id and login errors are ignored.
		peer.Login("127.0.0.1", Port, name, AccountSource.Guest, "", (id, isNew) => peerId = id, e => { });
		Assert.True(Until(() => peerId != 0));
	}

	/// <summary>
	/// Registers a response callback, waits for it and hands back the same rpc so callers can read
	/// fields such as RoomId or IsSuccess.
	/// </summary>
	Rpc Ask(Rpc rpc)
	{
		bool done = false;
		peer.OnRpcResponse(rpc, () => done = true, null);
		Assert.True(Until(() => done));
		return rpc;
	}

	/// <summary>
	/// Goes to the room the game sits in, so it is only valid after the game has joined.
	/// </summary>
	void Room(string name, string data) { Ask(peer.ServiceRoom.RoomMessage(OnlinePlay.myRoomId, name, data)); }
	bool Got(string line) { return Until(() => got.Contains(line)); }

	// The peer creates a room and invites the game, which accepts; the peer's character and the
	// start arrive in one frame. The peer moves first.
	void StartGame()
	{
		StartPeer("L@_bert");
		Assert.True(Boot("Annie"));
		uint room = Ask(peer.ServiceRoom.CreateRoom("b")).RoomId;
		Assert.True(Ask(peer.ServiceRoom.JoinRoom(room)).IsSuccess);
		// The invitation carries the room id as text; the game then shows a yes/no requester to
		// accept.
		Ask(peer.ServicePlayer.PlayerMessage(new List<uint> { OnlinePlay.myPlayerId }, "GameInvite", room + ""));
		Assert.True(Until(() => GameObject.Find("RequesterYesNo") != null));
		Run("send Panel-RequesterYesNo buttonYesPressed");
		Assert.True(Got("join " + room));
		Assert.True(Until(() => Game.playMode == "Online" && OnlinePlay.myRoomId == room));
		Assert.True(Until(() => Game.playerCharacterName[0] != ""));
		peer.ServiceRoom.SetPlayerValue(room, "charname", "Bear");
		// The peer's id in the start message puts the peer in seat 2 with the character it set
		// just before.
		Room("startgamewithplayerid", peerId + "");
		Assert.True(Until(() => LudoGame.gameActive));
		Assert.Equal("Bear", Game.playerCharacterName[2]);
		Assert.NotNull(GameObject.Find("Character Yellow 0/Bear(Clone)"));
	}

	characterController Pawn(int k) { return Game.allCharacters[k].GetComponent<characterController>(); }
	/// <summary>
	/// True while the pawn neither moves nor jumps, so a new roll is not sent while a walk is
	/// running.
	/// </summary>
	bool Still(int k) { return Pawn(k).playerState != playerStateEnum.Move && Pawn(k).playerState != playerStateEnum.Jump; }
	LudoOnlineMessages Messages { get { return GameObject.Find("LudoOnlineMessages").GetComponent<LudoOnlineMessages>(); } }

	[Fact]
	public void J27_TypedUsernameLogsInAndIsFoundAgainTakenNamesAndNoServerAreRefused()
	{
		// The peer takes "taken" first, so a later login with that name is refused.
		StartPeer("L@_taken");
		string data = Temp();
		Assert.True(Boot("Annie", data));
		// The typed name is stored lowercased with the "L@_" prefix.
		Assert.Equal("L@_annie", (string)SIS.DBManager.GetPlayerData("uname"));
		Assert.Contains("Login success NEW", string.Join("\n", Engine.Log));
		ServerLogin.Logout();

		// The same data with no typed name logs in the existing account.
		Assert.True(Boot(null, data));
		Assert.Contains("ONLINEPLAY: Login success EXISTING: 2", Engine.Log);

		ServerLogin.Logout();
		// Cleared so the refused login cannot reuse the earlier name; Boot uses a fresh directory
		// here.
		OnlinePlay.username = "";
		Assert.False(Boot("taken"));
		Assert.Equal(T("USEREXISTS"), Text("Panel-usernameError/Offset/Label"));
		Assert.Equal("", OnlinePlay.username);

		// Nothing listens on Port + 1: the connection error shows and OK stays available for
		// another try.
		Assert.False(Boot(null, data, Port + 1));
		Assert.Equal(T("SERVER_CONNECTION_ERROR"), Text("Panel-usernameError/Offset/Label"));
		Assert.True(lg.GetComponent<guiController>().onlineSettingsOKButton.activeSelf);
	}

	[Fact]
	public void J28_FriendsAreFoundAddedShownOnlineAndOfflineChattedWithAndDeleted()
	{
		StartPeer("L@_bert");
		Assert.True(Boot("Annie"));
		// Searching "Bert" finds the account and shows it as "bert", lowercased without the
		// prefix.
		Run("send AddFriends/SearchNewFriends/Search-Username set_value Bert", "send LudoGame searchUsername");
		Assert.True(Until(() => Text("AddSearchFriend/username") == "bert"));
		Run("send LudoGame addSearchedFriend");
		string status = "friendsScrollView/Table/L@_bert/OnlineStatus/Label-OnlineStatus";
		Assert.True(Until(() => Text(status) == T("INVITE")));

		Ask(peer.ServicePlayer.PlayerMessage(new List<uint> { OnlinePlay.myPlayerId }, "ChatMessage", "hi annie"));
		Assert.True(Until(() => Text("RequesterInfoOK/Info") == "hi annie"));
		Assert.Equal(T("MESSAGE_FROM") + " bert", Text("RequesterInfoOK/Header"));
		Run("click friendsScrollView/Table/L@_bert/Chat", "send Panel-Requester-InputText/Content/InputField set_text hi bert",
			"send Panel-Requester-InputText buttonSubmitPressed");
		Assert.True(Got("ChatMessage hi bert"));
		Run("click friendsScrollView/Table/L@_bert/OnlineStatus"); // "Invite": a room, then the invitation
		// Inviting first creates a room, then sends GameInvite with that room's id.
		Assert.True(Until(() => OnlinePlay.myRoomId != 0 && got.Contains("GameInvite " + OnlinePlay.myRoomId)));

		peer.Disconnect();
		Assert.True(Until(() => Text(status) == T("OFFLINE")));

		Run("click friendsScrollView/Table/L@_bert/Delete"); // the row's button: deleteFriend(row name, username label)
		// The confirmation names the friend before anything is deleted.
		Assert.EndsWith(" 'bert' ?", Text("RequesterYesNo/Info"));
		Run("send Panel-RequesterYesNo buttonYesPressed");
		Assert.True(Until(() => GameObject.Find("friendsScrollView/Table/L@_bert") == null));
		// Both the local friend count and the server's list must be empty after the delete.
		Assert.Equal(0, Online.numFriends);
		List<uint> friends = null;
		ServerPlayer.GetFriends(f => friends = f);
		Assert.True(Until(() => friends != null));
		Assert.Empty(friends);
	}

	[Fact]
	public void J29_J30_InvitedGameRollsMovesTurnsChatPauseAndLeave()
	{
		StartGame();
		Assert.Equal(2, Game.curPlayer);
		Room("setdicevalue", "6");
		Assert.True(Until(() => Text("OnlineDiceInfo/Dice/Label-DiceNum") == "6"));
		Assert.Equal("bert", Text("OnlineDiceInfo/Label"));
		// Data is "pawn|index": the peer's pawn 0 is Pawn(8) here, so 0|0 then 0|3 leave it at
		// index 3.
		Room("moveplayerpawn", "0|0");
		Room("setdicevalue", "3");
		Room("moveplayerpawn", "0|3");
		Room("turnover", "");
		Assert.True(Until(() => Game.curPlayer == 0 && Pawn(8).currentIndex == 3));

		Game.testingMode = true;	// a pawn at home rolls 6, then 2
		Game.testingDiceNum = 2;
		Run("tap DiceControl");
		Assert.True(Got("setdicevalue 6"));
		// The first tap on the arrow selects, the second moves.
		Run("tap Arrow00", "tap Arrow00");
		Assert.True(Got("moveplayerpawn 0|0"));
		Assert.True(Until(() => Still(0) && Game.diceNum == 0));
		Run("tap DiceControl");
		Assert.True(Got("setdicevalue 2"));
		Run("tap Arrow00", "tap Arrow00");
		Assert.True(Got("moveplayerpawn 0|2") && Got("turnover "));
		Assert.True(Until(() => Game.curPlayer == 2));

		Room("chat", "good luck");
		Assert.True(Until(() => Text("Panel-Chat/Label-Message") == "good luck"));
		Assert.Equal("bert:", Text("Panel-Chat/Label-Header"));
		// The game's own pause reaches the peer as infomessage playerPausedGame.
		Run("send LudoGame OnApplicationPause true");
		Assert.True(Got("infomessage playerPausedGame"));
		Run("send LudoGame OnApplicationPause false");
		Room("infomessage", "playerPausedGame");
		Assert.True(Until(() => Text("RequesterTimer/Info") == "bert " + T("PAUSE_PAUSED")));

		Runner.Wait(2.5f);	// leaves are ignored for 2 s after a resume
		Ask(peer.ServiceRoom.LeaveRoom(OnlinePlay.myRoomId));
		// The peer leaving ends the game, shows the results and resets the room id to 0.
		Assert.True(Until(() => GameObject.Find("Panel-Results") != null && !LudoGame.gameActive));
		Assert.Equal(0u, OnlinePlay.myRoomId);
	}

	[Fact]
	public void J30_RandomPlayWithAFriendJoinsTheOpenRoom()
	{
		// This account exists only to be a friend who is offline; peerId is cleared so the next
		// StartPeer waits for its new id.
		StartPeer("L@_carl");
		uint carl = peerId;
		peer.Disconnect();
		peerId = 0;
		StartPeer("L@_bert");
		Assert.True(Boot("Annie"));
		ServerPlayer.AddFriend(carl);
		Assert.True(Until(() => Online.numFriends == 1));
		uint room = Ask(peer.ServiceRoom.CreateRoom("b")).RoomId;
		Ask(peer.ServiceRoom.JoinRoom(room));
		// Random play joins the peer's open room.
		Run("send LudoGame onlinePlayRandom");
		Assert.True(Got("join " + room));
		Assert.True(Until(() => OnlinePlay.myRoomId == room && Game.playMode == "Online"));
		// bert is no friend: his name comes from the server.
		Assert.True(Until(() => Messages.playerIdToUsername((int)peerId) == "L@_bert"));
	}

	[Fact]
	public void J31_RestartAsksForARematchYesStartsANewGameNoIsDenied()
	{
		StartGame();
		// The peer rolls 0 and passes, handing the turn to seat 0.
		Room("setdicevalue", "0");
		Room("turnover", "");
		Game.testingMode = Game.testingGoGoal = true;	// 6 out, then straight to the goal: one pawn wins
		Assert.True(Until(() => Game.curPlayer == 0));
		Run("tap DiceControl");
		Assert.True(Got("setdicevalue 6"));
		Run("tap Arrow00", "tap Arrow00");
		Assert.True(Until(() => Game.diceNum == 0 && Still(0)));
		Run("tap DiceControl");
		// The straight-to-goal roll is sent as the value 56.
		Assert.True(Got("setdicevalue 56"));
		Run("tap Arrow00", "tap Arrow00");
		Assert.True(Until(() => !LudoGame.gameActive && lg.GetComponent<guiController>().resultScreenButtons.activeSelf));

		Run("send LudoGame resultButtonPressed Restart");
		Assert.True(Got("rematchrequest "));
		// With both sides asking, the game shows the rematch requester.
		Room("rematchrequest", "");
		Assert.True(Until(() => Text("GameRematchRequester/Label") == "bert " + T("GAMEREMATCHREQUESTER")));
		Run("send LudoGame rematchRequesterButtonPressed No");
		// No sends the denial text as an infomessage.
		Assert.True(Got("infomessage " + T("REMATCH_DENIED")));
		Run("send LudoGame rematchRequesterButtonPressed Yes");
		Assert.True(Got("startRematch "));
		// The peer's start message begins a new game with every pawn at home.
		Room("startgamewithplayerid", peerId + "");
		Assert.True(Until(() => LudoGame.gameActive && Pawn(0).currentIndex == -1));
	}

	[Fact]
	public void J32_GameServicesUserSavesTheDataOnlineAnotherDeviceAndAnUnchangedRestartTakeIt()
	{
		string[] devices = { Temp(), Temp() };
		// Passes 0 and 1 prepare and log in devices 0 and 1; pass 2 boots device 0 again and stops
		// after login.
		for (int i = 0; i < 3; i++)
		{
			if (i < 2)
			{
				MainScene.Build(devices[i]);
				SIS.DBManager.SetPlayerData("uname", new SimpleJSON.JSONData("A@_gamer"));
				// Only device 0 gets the marker, so finding it on device 1 shows the data came
				// through the server.
				if (i == 0) SIS.DBManager.SetPlayerData("marker", new SimpleJSON.JSONData("kept online"));
				SIS.DBManager.Save();
				PlayerPrefs.SetInt("of", 0);
				PlayerPrefs.Save();
			}
			lg = MainScene.Build(devices[i % 2], "127.0.0.1", Port);
			Runner.Wait(1f);
			Run("click SkipButton");
			Assert.True(Until(() => ServerLogin.IsLoggedIn()));
			if (i == 2) break;
			string sis = null;
			if (i == 1)
			{
				// the second device takes the first one's data, then makes progress that reaches the server
				Assert.True(Until(() => (string)SIS.DBManager.GetPlayerData("marker") == "kept online"));
				Assert.Contains("ONLINEPLAY: Login success EXISTING: 1", Engine.Log);
				SIS.DBManager.IncreaseFunds("Coins", 12);
				SIS.DBManager.Save();
			}
			// Polls the server's "sis" value until it holds the marker and, from device 1, the
			// coins.
			Assert.True(Until(() =>
			{
				ServerPlayer.GetValue("sis", v => sis = v);
				Runner.Wait(0.1f);
				return sis != null && sis.Contains("kept online") && (i == 0 || sis.Contains("Coins"));
			}));
			ServerLogin.Logout();
		}
		// the first device, restarted with no change of its own, takes the newer copy
		Assert.True(Until(() => SIS.DBManager.GetFunds("Coins") == 12));
		Assert.Equal(0, PlayerPrefs.GetInt("nso"));
	}

	[Fact]
	public void StaleOrUnknownPawnMovesAreIgnoredAndATurnoverWaitsForThePawn()
	{
		StartGame();
		// A turnover sent while the pawn still walks waits: the turn stays at seat 2 until the
		// walk ends.
		Room("moveplayerpawn", "0|5");
		Room("turnover", "");
		Runner.Wait(0.1f);
		Assert.True(Messages.pawnMoving);
		Assert.Equal(2, Game.curPlayer);
		Assert.True(Until(() => Game.curPlayer == 0));
		Assert.Equal(5, Pawn(8).currentIndex);
		// A move from a stale index (pawn at 5), an unknown pawn (7) and a missing index each
		// change nothing and log no LudoOnlineMessages error.
		Room("moveplayerpawn", "0|4");
		Room("moveplayerpawn", "7|9");
		Room("moveplayerpawn", "1|");
		Runner.Wait(2f);
		Assert.Equal(5, Pawn(8).currentIndex);
		Assert.Equal(-1, Pawn(9).currentIndex);
		Assert.DoesNotContain(Engine.Log, l => l.StartsWith("ERROR") && l.Contains("LudoOnlineMessages"));
	}

	[Fact]
	public void DeletingAFriendShiftsTheLaterFriendsWithTheirStatus()
	{
		lg = MainScene.Build(Temp());
		Runner.Wait(0.1f);
		// The arrays are set directly so the delete can be checked without a server.
		Online.friendsIds = new[] { 5, 6, 7 };
		Online.friendsNames = new[] { "L@_a", "L@_b", "L@_c" };
		Online.friendsOnlineStatus = new[] { false, true, false };
		Online.numFriends = 3;
		// Deleting friend id 5 shifts later entries one place left with their status and fills the
		// last slot with -1; the pref "of" then holds 2.
		Online.deleteFriend(5);
		Assert.Equal(new[] { 6, 7, -1 }, Online.friendsIds);
		Assert.Equal(new[] { true, false, false }, Online.friendsOnlineStatus);
		Assert.Equal(2, PlayerPrefs.GetInt("of"));
	}

	[Fact]
	public void AnInviteIsSentOnlyAfterASuccessfulJoin()
	{
		StartPeer("L@_bert");
		Assert.True(Boot("Annie"));
		Online.sendGameInviteTo = (int)peerId;
		// A failed join with an invite pending must not send the invite.
		Online.joinRoomResult(false, "RoomLocked");
		Runner.Wait(1f);
		// Real sleep gives any wrongly sent invite time to reach the peer.
		Thread.Sleep(50);
		Runner.Wait(0.1f);
		Assert.DoesNotContain(got, l => l.StartsWith("GameInvite"));
		// Stops coroutines left by the failed join before the second attempt, whose invite is sent
		// only once a room is joined.
		Online.StopAllCoroutines();
		Online.sendGameInviteTo = 0;
		Online.invitePlayerToGame((int)peerId);
		Assert.True(Until(() => OnlinePlay.myRoomId != 0));
		Assert.True(Got("GameInvite " + OnlinePlay.myRoomId));
	}
}
