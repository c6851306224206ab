/*
 * Runs scripts added through the start program's runner against a GameServer.Server on port 30100,
 * then checks the log lines and messages they produce. The constructor gives each test a fresh
 * scene in its own temp folder, new listener singletons and a running server. Dispose logs out,
 * disconnects any peer and stops the server, so the fixed port is free for the next test. Network
 * answers arrive asynchronously, so every check polls through Until, which keeps stepping the
 * engine.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Host;
using Igor;
using KonquestServer;
using Protocol;
using UnityEngine;
using Xunit;

// J33: the example and test scripts put on the scene with the start program's "add", against the server stand-in on 127.0.0.1:30100.
[Collection("Engine")]
public class ServerTests : IDisposable {
	readonly GameServer.Server server = new GameServer.Server();
	readonly List<string> peerGot = new List<string>();
	NetClient peer;

	public ServerTests() {
		MainScene.Build(Path.Combine(Path.GetTempPath(), "server-" + Guid.NewGuid().ToString("N")));
		Singleton<RoomListener>.Instance = new RoomListener();
		Singleton<PlayerListener>.Instance = new PlayerListener();
		server.Start(30100);
	}

	public void Dispose() {
		ServerLogin.Logout();
		peer?.Disconnect();
		server.Stop();
	}

	/// <summary>
	/// Polls at most 400 rounds, stepping the engine and sleeping 5 ms each time, so it gives up
	/// only after at least about 2 s. The final call to done lets a condition met on the last step
	/// still count.
	/// </summary>
	static bool Until(Func<bool> done) {
		for (int i = 0; i < 400 && !done(); i++) { Engine.Step(); Thread.Sleep(5); }
		return done();
	}

	static bool Logged(string line) { return Engine.Log.Contains(line); }

	// A second client, logged in before the game's, so it gets id 1.
	void StartPeer(string name) {
		var players = new PlayerListener();
		players.handlers_PlayerMessage["test_message"] = (from, data) => peerGot.Add("msg " + from + " " + data);
		peer = new NetClient(new RoomListener(), players);
		peer.Login("127.0.0.1", 30100, name, AccountSource.Guest, "", (id, isNew) => peerGot.Add("login " + id), e => peerGot.Add("fail " + e));
		Assert.True(Until(() => peerGot.Contains("login 1")));
	}

	[Fact]
	public void J33_AddedServerExampleTestServerAndTestButtonAreAnswered() {
		StartPeer("L@_peer");
		Runner.Execute("add ServerExample");
		Assert.True(Until(() => Logged("EXAMPLE: Room GetPlayers player [2]: foo")));
		foreach (var line in new[] { "login success NEW: 2", "FriendOnlineStatus [1]: True", "GetValue: test_value", "GetData: test_value",
			"GetFriends: 1", "PlayerMessage [2]: test_data", "JoinRoom: True", "room ID: 1", "Room GetValue: 123", "Room GetData: 123" })
			Assert.True(Logged("EXAMPLE: " + line), line);
		Assert.Contains("msg 2 test_data", peerGot);
		Assert.DoesNotContain(Engine.Log, l => l.StartsWith("EXAMPLE: RoomMessage") || l.StartsWith("ERROR: NET"));

		Runner.Execute("add testServer LudoGame");
		Assert.True(Until(() => Logged("Player exist with id=2")));
		Runner.Execute("add testButton");
		Runner.Execute("send testButton buttonPressed");
		Assert.Equal("Test Message", GameObject.Find("QuickMessage/Info").GetComponent<UILabel>().text);
	}

	[Fact]
	public void J33_ServerExampleAloneInItsRoomLogsNoDataForPlayerTwo() {
		Runner.Execute("add ServerExample");
		// Logged matches whole log lines, so this needs the entry to end right after the colon,
		// with no value listed for player 2.
		Assert.True(Until(() => Logged("EXAMPLE: Room GetPlayers player [2]: ")));
		Assert.DoesNotContain(Engine.Log, l => l.StartsWith("ERROR: NET"));
	}
}
