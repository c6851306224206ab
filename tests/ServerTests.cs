using System;
using System.Collections.Generic;
using System.Threading;
using Igor;
using KonquestServer;
using Protocol;
using UnityEngine;
using Xunit;

// J33: the game's server wrappers and ServerExample against the server stand-in on 127.0.0.1:30100.
[Collection("Engine")]
public class ServerTests : IDisposable {
	readonly GameServer.Server server = new GameServer.Server();
	readonly List<string> peerGot = new List<string>();
	NetClient peer;

	public ServerTests() {
		Engine.Reset();
		Singleton<RoomListener>.Instance = new RoomListener();
		Singleton<PlayerListener>.Instance = new PlayerListener();
		server.Start(30100);
	}

	public void Dispose() {
		ServerLogin.Logout();
		peer?.Disconnect();
		server.Stop();
	}

	static bool Until(Func<bool> done) {
		for (int i = 0; i < 400 && !done(); i++) { Engine.Step(); Thread.Sleep(5); }
		return done();
	}

	static bool Logged(string line) { return Engine.Log.Contains(line); }

	// A second client with its own listeners, logged in before the game's, so it gets id 1.
	void StartPeer(string name) {
		var rooms = new RoomListener();
		var players = new PlayerListener();
		rooms.handlers_RoomMessage["room_test_message"] = (room, from, data) => peerGot.Add("room " + room + " " + from + " " + data);
		rooms.handler_PlayerJoin = (room, who) => peerGot.Add("join " + room + " " + who);
		players.handlers_PlayerMessage["test_message"] = (from, data) => peerGot.Add("msg " + from + " " + data);
		peer = new NetClient(rooms, players);
		peer.Login("127.0.0.1", 30100, name, AccountSource.Guest, "", (id, isNew) => peerGot.Add("login " + id), e => peerGot.Add("fail " + e));
		Assert.True(Until(() => peerGot.Contains("login 1")));
	}

	[Fact]
	public void ServerExampleCallsAreAnsweredAndRoomMessagesReachOnlyTheOthers() {
		StartPeer("L@_peer");
		new GameObject("Server").AddComponent<ServerExample>();
		Assert.True(Until(() => Logged("EXAMPLE: Room GetPlayers player [2]: foo")));
		foreach (var line in new[] { "login success NEW: 2", "FriendOnlineStatus [1]: True", "GetValue: test_value", "GetData: test_value",
			"GetFriends: 1", "PlayerMessage [2]: test_data", "JoinRoom: True", "room ID: 1", "Room GetValue: 123", "Room GetData: 123" })
			Assert.True(Logged("EXAMPLE: " + line), line);
		Assert.Contains("msg 2 test_data", peerGot);
		Assert.DoesNotContain(Engine.Log, l => l.StartsWith("EXAMPLE: RoomMessage") || l.StartsWith("ERROR"));

		// The room is locked: the peer's join fails with a reason; unlocked, it succeeds and the game hears of it.
		var join = peer.ServiceRoom.JoinRoom(1);
		bool answered = false;
		peer.OnRpcResponse(join, () => answered = true, null);
		Assert.False(answered);
		Assert.True(Until(() => answered));
		Assert.False(join.IsSuccess);
		Assert.Equal("RoomLocked", join.FailReason);
		ServerRoom.LockRoom(1, false);
		bool open = false;
		ServerRoom.GetRoomList(rooms => open = !rooms[0].Locked);
		Assert.True(Until(() => open));
		join = peer.ServiceRoom.JoinRoom(1);
		Assert.True(Until(() => Logged("EXAMPLE: PlayerJoin [1], player(1)")));
		Assert.True(join.IsSuccess);

		ServerRoom.RoomMessage(1, "room_test_message", "from game");
		peer.ServiceRoom.RoomMessage(1, "room_test_message", "from peer");
		Assert.True(Until(() => Logged("EXAMPLE: RoomMessage [1], player(1): from peer") && peerGot.Contains("room 1 2 from game")));
		Thread.Sleep(50);
		Engine.Step();
		Assert.DoesNotContain(Engine.Log, l => l.Contains("from game"));
		Assert.DoesNotContain(peerGot, l => l.Contains("from peer"));
	}
}
