// Stand-in for the game server client library's network dispatcher (namespace KonquestServer):
// speaks the line-based JSON protocol of stubs/GameServer over TCP. A background thread reads; the
// replies and pushes are queued and handed out in order on the main thread at Engine.Frame.
// Singleton<INetworkDispatcher> holds the default client; a test may make a second one with its
// own listeners.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text.Json.Nodes;
using System.Threading;
using CompilerGenerated;
using Igor;
using Protocol;
using UnityEngine;

namespace KonquestServer {
	public class NetClient : INetworkDispatcher, IServerTime, IConnection {
		class Conn { public TcpClient Tcp = new TcpClient(); public BlockingCollection<string> Outbox = new BlockingCollection<string>(); public volatile bool Closed; public bool LoginDone; public Action<string> Fail; }

		readonly RoomListener rooms;
		readonly PlayerListener players;
		readonly ConcurrentQueue<(Conn conn, JsonObject msg, long at)> inbox = new ConcurrentQueue<(Conn, JsonObject, long)>();
		readonly Dictionary<int, Rpc> pending = new Dictionary<int, Rpc>();
		readonly Stopwatch clock = Stopwatch.StartNew();
		Conn conn;
		int lastId;
		Action disconnectHandler;
		long offset;
		float latency;
		int replies;

		public NetClient() : this(null, null) { }

		// Null listeners mean Singleton<RoomListener>/Singleton<PlayerListener>.
		public NetClient(RoomListener rooms, PlayerListener players) {
			this.rooms = rooms;
			this.players = players;
			ServiceRoom = new RoomService(this);
			ServicePlayer = new PlayerService(this);
		}

		public RoomService ServiceRoom { get; }
		public PlayerService ServicePlayer { get; }
		public IConnection Connection { get { return this; } }
		public long TimeMillis { get { return clock.ElapsedMilliseconds + offset; } }
		public float Time { get { return TimeMillis / 1000f; } }
		public float Latency { get { return latency; } }
		RoomListener Rooms { get { return rooms ?? Singleton<RoomListener>.Instance; } }
		PlayerListener Players { get { return players ?? Singleton<PlayerListener>.Instance; } }

		public void SetDisconnectHandler(Action handler) { disconnectHandler = handler; }

		public void OnRpcResponse(Rpc rpc, Action onSuccess, Action onFail) { rpc.ok = onSuccess; }

		public void Login(string host, int port, string accountId, AccountSource source, string auth, Action<uint, bool> onSuccess, Action<string> onFail) {
			Disconnect();
			var c = conn = new Conn { Fail = onFail };
			var rpc = Send("Login", new JsonObject { ["account"] = accountId, ["source"] = (int)source, ["auth"] = auth });
			rpc.ok = () => { c.LoginDone = true; onSuccess(rpc.Id.Value, rpc.isNew); };
			new Thread(() => Run(c, host, port)) { IsBackground = true }.Start();
		}

		// Closes without calling the disconnect handler; whatever that connection still has queued is dropped.
		public void Disconnect() {
			if (conn != null) Close(conn);
			conn = null;
			pending.Clear();
		}

		static void Close(Conn c) {
			c.Closed = true;
			c.Outbox.CompleteAdding();
			c.Tcp.Close();
		}

		void Run(Conn c, string host, int port) {
			try { c.Tcp.Connect(host, port); }
			catch (Exception e) {
				inbox.Enqueue((c, new JsonObject { ["end"] = e is SocketException s ? s.SocketErrorCode.ToString() : e.Message }, 0));
				return;
			}
			new Thread(() => {
				try {
					var r = new StreamReader(c.Tcp.GetStream());
					string line;
					while ((line = r.ReadLine()) != null) inbox.Enqueue((c, JsonNode.Parse(line).AsObject(), clock.ElapsedMilliseconds));
				} catch (Exception) { }
				inbox.Enqueue((c, new JsonObject { ["end"] = "ConnectionLost" }, 0));
			}) { IsBackground = true }.Start();
			try {
				var w = new StreamWriter(c.Tcp.GetStream()) { AutoFlush = true };
				foreach (var line in c.Outbox.GetConsumingEnumerable()) w.WriteLine(line);
			} catch (Exception) { }
		}

		internal Rpc Send(string op, JsonObject m) {
			var rpc = new Rpc { id = ++lastId, sentAt = clock.ElapsedMilliseconds };
			Engine.Frame -= Pump;
			Engine.Frame += Pump;
			if (conn == null || conn.Closed) { UnityEngine.Debug.Log("NET: not connected, " + op + " not sent"); return rpc; }
			m["id"] = rpc.id;
			m["op"] = op;
			pending[rpc.id] = rpc;
			conn.Outbox.Add(m.ToJsonString());
			return rpc;
		}

		// Main thread, once a frame: everything that arrived, in order.
		void Pump() {
			// Frames run faster than the real clock: while requests are open on a live connection, the frame waits (up to about half a second) for the next line.
			for (int i = 0; i < 500 && inbox.IsEmpty && pending.Count > 0 && conn != null && !conn.Closed; i++) Thread.Sleep(1);
			while (inbox.TryDequeue(out var item)) {
				if (item.conn.Closed) continue;
				try { Deliver(item.conn, item.msg, item.at); }
				catch (Exception e) { UnityEngine.Debug.LogError("NET: " + e.Message + " " + e.StackTrace?.Split('\n')[0].Trim()); }
			}
		}

		void Deliver(Conn c, JsonObject m, long at) {
			var end = (string)m["end"];
			if (end != null) {
				Close(c);
				if (c == conn) conn = null;
				if (!c.LoginDone) c.Fail?.Invoke(end);
				else disconnectHandler?.Invoke();
				return;
			}
			var re = (int?)m["re"];
			if (re != null) {
				if (!pending.Remove(re.Value, out var rpc)) return;
				long rtt = at - rpc.sentAt;
				replies++;
				latency += (rtt - latency) / replies;
				offset = (long)m["t"] + rtt / 2 - at;
				rpc.Fill(m);
				rpc.ok?.Invoke();
				return;
			}
			uint room = (uint?)m["room"] ?? 0, player = (uint?)m["player"] ?? 0;
			string name = (string)m["name"], data = m["data"] is JsonValue v ? (string)v : null;
			switch ((string)m["push"]) {
			case "FriendOnlineStatus": Players.handler_FriendOnlineStatus?.Invoke(player, (bool)m["online"]); break;
			case "PlayerMessage": if (Players.handlers_PlayerMessage.TryGetValue(name, out var pm)) pm(player, data); break;
			case "RoomMessage": if (Rooms.handlers_RoomMessage.TryGetValue(name, out var rm)) rm(room, player, data); break;
			case "PlayerJoin": Rooms.handler_PlayerJoin?.Invoke(room, player); break;
			case "PlayerLeave": Rooms.handler_PlayerLeave?.Invoke(room, player); break;
			case "UpdatePlayerData": Rooms.handler_UpdatePlayerData?.Invoke(room, player, new Hashtable(Rpc.Strings(m["data"]))); break;
			case "UpdateRoomData": Rooms.handler_UpdateRoomData?.Invoke(room, new Hashtable(Rpc.Strings(m["data"]))); break;
			}
		}
	}

	public class RoomService {
		readonly NetClient net;
		internal RoomService(NetClient net) { this.net = net; }
		static JsonObject Args(uint roomId) { return new JsonObject { ["room"] = roomId }; }
		public Rpc JoinRoom(uint roomId) { return net.Send("JoinRoom", Args(roomId)); }
		public Rpc LeaveRoom(uint roomId) { return net.Send("LeaveRoom", Args(roomId)); }
		public Rpc CreateRoom(string name) { return net.Send("CreateRoom", new JsonObject { ["name"] = name }); }
		public Rpc LockRoom(uint roomId, bool isLock) { var a = Args(roomId); a["lock"] = isLock; return net.Send("LockRoom", a); }
		public Rpc GetRoomList() { return net.Send("GetRoomList", new JsonObject()); }
		public Rpc GetData(uint roomId) { return net.Send("GetRoomData", Args(roomId)); }
		public Rpc GetValue(uint roomId, string key) { var a = Args(roomId); a["key"] = key; return net.Send("GetRoomValue", a); }
		public Rpc SetValue(uint roomId, string key, string value) { var a = Args(roomId); a["key"] = key; a["value"] = value; return net.Send("SetRoomValue", a); }
		public Rpc GetPlayers(uint roomId) { return net.Send("GetPlayers", Args(roomId)); }
		public Rpc SetPlayerValue(uint roomId, string key, string value) { var a = Args(roomId); a["key"] = key; a["value"] = value; return net.Send("SetPlayerValue", a); }
		public Rpc RoomMessage(uint roomId, string name, string data) { var a = Args(roomId); a["name"] = name; a["data"] = data; return net.Send("RoomMessage", a); }
	}

	public class PlayerService {
		readonly NetClient net;
		internal PlayerService(NetClient net) { this.net = net; }
		public Rpc GetData() { return net.Send("GetData", new JsonObject()); }
		public Rpc GetValue(string key) { return net.Send("GetValue", new JsonObject { ["key"] = key }); }
		public Rpc SetValue(string key, string value) { return net.Send("SetValue", new JsonObject { ["key"] = key, ["value"] = value }); }
		public Rpc FindPlayer(Account account) { return net.Send("FindPlayer", new JsonObject { ["account"] = new JsonObject { ["Id"] = account.Id, ["Source"] = (int)account.Source } }); }
		public Rpc GetAccount(uint playerId) { return net.Send("GetAccount", new JsonObject { ["player"] = playerId }); }
		public Rpc GetPlayerValue(uint playerId, string key) { return net.Send("GetPlayerValue", new JsonObject { ["player"] = playerId, ["key"] = key }); }
		public Rpc GetFriends() { return net.Send("GetFriends", new JsonObject()); }
		public Rpc AddFriend(uint playerId) { return net.Send("AddFriend", new JsonObject { ["player"] = playerId }); }
		public Rpc DelFriend(uint playerId) { return net.Send("DelFriend", new JsonObject { ["player"] = playerId }); }
		public Rpc PlayerMessage(List<uint> players, string name, string data) { return net.Send("PlayerMessage", new JsonObject { ["players"] = new JsonArray(players.Select(p => (JsonNode)p).ToArray()), ["name"] = name, ["data"] = data }); }
	}
}
