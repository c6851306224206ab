// Stand-in for the game's online server: accounts, player values, friends, rooms and message relay,
// in memory, on 127.0.0.1. One JSON object a line over TCP. A request {"id":n,"op":...} gets a reply
// {"re":n,...}; pushes {"push":name,...} are unsolicited. Every line sent carries "t", the server
// clock in milliseconds. The Net client (stubs/Net) speaks the other side.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.Json.Nodes;
using System.Threading;

namespace GameServer {
	public class Server {
		class Account { public uint Id; public string Name; public int Source; public Dictionary<string, string> Values = new Dictionary<string, string>(); public List<uint> Friends = new List<uint>(); public Conn Online; }
		class Room { public uint Id; public string Name; public bool Locked; public Dictionary<string, string> Values = new Dictionary<string, string>(); public Dictionary<uint, Dictionary<string, string>> Players = new Dictionary<uint, Dictionary<string, string>>(); }
		class Conn { public TcpClient Tcp; public StreamWriter Out; public Account Acc; public bool Dropped; }

		readonly object gate = new object();
		readonly Stopwatch clock = Stopwatch.StartNew();
		readonly List<Account> accounts = new List<Account>();	// id = index + 1
		readonly Dictionary<uint, Room> rooms = new Dictionary<uint, Room>();
		readonly List<Conn> conns = new List<Conn>();
		uint lastRoomId;
		TcpListener listener;

		public static void Main(string[] args) {
			int port = args.Length > 0 ? int.Parse(args[0]) : 30100;
			new Server().Start(port);
			Console.WriteLine("game server stand-in listening on 127.0.0.1:" + port);
			Thread.Sleep(Timeout.Infinite);
		}

		public void Start(int port) {
			listener = new TcpListener(IPAddress.Loopback, port);
			listener.Start();
			new Thread(Accept) { IsBackground = true }.Start();
		}

		public void Stop() {
			listener.Stop();
			lock (gate) foreach (var c in conns.ToList()) Drop(c);
		}

		void Accept() {
			try {
				while (true) {
					var c = new Conn { Tcp = listener.AcceptTcpClient() };
					c.Out = new StreamWriter(c.Tcp.GetStream()) { AutoFlush = true };
					lock (gate) conns.Add(c);
					new Thread(() => Read(c)) { IsBackground = true }.Start();
				}
			} catch (Exception) { }	// listener stopped
		}

		void Read(Conn c) {
			try {
				var r = new StreamReader(c.Tcp.GetStream());
				string line;
				while ((line = r.ReadLine()) != null) {
					var m = JsonNode.Parse(line).AsObject();
					lock (gate) { if (c.Dropped) break; Handle(c, m); }
				}
			} catch (Exception) { }
			lock (gate) Drop(c);
		}

		void Send(Conn c, JsonObject o) {
			if (c == null || c.Dropped) return;
			o["t"] = clock.ElapsedMilliseconds;
			try { c.Out.WriteLine(o.ToJsonString()); } catch (Exception) { }
		}

		void Push(Account to, string name, JsonObject o) {
			if (to == null || to.Online == null) return;
			o["push"] = name;
			Send(to.Online, o);
		}

		Account Find(uint id) { return id >= 1 && id <= accounts.Count ? accounts[(int)id - 1] : null; }
		static JsonObject Obj(Dictionary<string, string> d) { var o = new JsonObject(); foreach (var kv in d) o[kv.Key] = kv.Value; return o; }
		static JsonObject One(string key, string value) { var o = new JsonObject(); o[key] = value; return o; }

		// Tells everyone who lists `who` whether it is online.
		void StatusToWatchers(Account who, bool online) {
			foreach (var a in accounts) if (a.Friends.Contains(who.Id)) Push(a, "FriendOnlineStatus", new JsonObject { ["player"] = who.Id, ["online"] = online });
		}

		void Leave(Account me, Room room) {
			if (!room.Players.Remove(me.Id)) return;
			foreach (var p in room.Players.Keys) Push(Find(p), "PlayerLeave", new JsonObject { ["room"] = room.Id, ["player"] = me.Id });
			if (room.Players.Count == 0) rooms.Remove(room.Id);
		}

		void Drop(Conn c) {
			if (c.Dropped) return;
			c.Dropped = true;
			conns.Remove(c);
			c.Tcp.Close();
			var me = c.Acc;
			if (me == null || me.Online != c) return;
			me.Online = null;
			foreach (var room in rooms.Values.Where(r => r.Players.ContainsKey(me.Id)).ToList()) Leave(me, room);
			StatusToWatchers(me, false);
		}

		void Handle(Conn c, JsonObject m) {
			var re = new JsonObject { ["re"] = (int)m["id"] };
			string op = (string)m["op"];
			if (op == "Login") { Login(c, m, re); return; }
			var me = c.Acc;
			if (me == null) { Send(c, re); return; }	// not logged in: answered empty
			uint roomId = (uint?)m["room"] ?? 0;
			rooms.TryGetValue(roomId, out var room);
			string key = (string)m["key"], value = (string)m["value"];
			switch (op) {
			case "GetData": re["data"] = Obj(me.Values); break;
			case "GetValue": re["value"] = me.Values.GetValueOrDefault(key); break;
			case "SetValue": me.Values[key] = value; break;
			case "FindPlayer": {
				string name = (string)m["account"]["Id"];
				re["player"] = accounts.Where(a => a.Name == name).Select(a => (uint?)a.Id).FirstOrDefault();
				break;
			}
			case "GetAccount": {
				var a = Find((uint)m["player"]);
				re["account"] = a == null ? null : new JsonObject { ["Id"] = a.Name, ["Source"] = a.Source };
				break;
			}
			case "GetPlayerValue": re["value"] = Find((uint)m["player"])?.Values.GetValueOrDefault(key); break;
			case "GetFriends": re["friends"] = new JsonArray(me.Friends.Select(f => (JsonNode)f).ToArray()); break;
			case "AddFriend": {
				var f = Find((uint)m["player"]);
				if (f == null) break;
				if (!me.Friends.Contains(f.Id)) me.Friends.Add(f.Id);
				Send(c, re);
				Push(me, "FriendOnlineStatus", new JsonObject { ["player"] = f.Id, ["online"] = f.Online != null });
				return;
			}
			case "DelFriend": me.Friends.Remove((uint)m["player"]); break;
			case "PlayerMessage":
				foreach (var p in m["players"].AsArray()) Push(Find((uint)p), "PlayerMessage", new JsonObject { ["player"] = me.Id, ["name"] = (string)m["name"], ["data"] = (string)m["data"] });
				break;
			case "CreateRoom":
				room = new Room { Id = ++lastRoomId, Name = (string)m["name"] };
				rooms[room.Id] = room;
				re["room"] = room.Id;
				break;
			case "JoinRoom": {
				string reason = room == null ? "RoomNotFound" : room.Players.ContainsKey(me.Id) ? null : room.Locked ? "RoomLocked" : room.Players.Count >= 2 ? "RoomFull" : null;
				re["ok"] = reason == null;
				re["reason"] = reason;
				Send(c, re);
				if (reason != null || room.Players.ContainsKey(me.Id)) return;
				foreach (var p in room.Players.Keys) Push(Find(p), "PlayerJoin", new JsonObject { ["room"] = room.Id, ["player"] = me.Id });
				room.Players[me.Id] = new Dictionary<string, string>();
				return;
			}
			case "LeaveRoom": if (room != null) Leave(me, room); break;
			case "LockRoom": if (room != null) room.Locked = (bool)m["lock"]; break;
			case "GetRoomList":
				re["rooms"] = new JsonArray(rooms.Values.Select(r => (JsonNode)new JsonObject { ["RoomId"] = r.Id, ["PlayersCount"] = r.Players.Count, ["Locked"] = r.Locked }).ToArray());
				break;
			case "GetRoomData": re["data"] = Obj(room?.Values ?? new Dictionary<string, string>()); break;
			case "GetRoomValue": re["value"] = room?.Values.GetValueOrDefault(key); break;
			case "SetRoomValue":
				if (room == null) break;
				room.Values[key] = value;
				foreach (var p in room.Players.Keys) if (p != me.Id) Push(Find(p), "UpdateRoomData", new JsonObject { ["room"] = room.Id, ["data"] = One(key, value) });
				break;
			case "GetPlayers": {
				var o = new JsonObject();
				if (room != null) foreach (var kv in room.Players) o[kv.Key.ToString()] = Obj(kv.Value);
				re["players"] = o;
				break;
			}
			case "SetPlayerValue":
				if (room == null || !room.Players.ContainsKey(me.Id)) break;
				room.Players[me.Id][key] = value;
				foreach (var p in room.Players.Keys) if (p != me.Id) Push(Find(p), "UpdatePlayerData", new JsonObject { ["room"] = room.Id, ["player"] = me.Id, ["data"] = One(key, value) });
				break;
			case "RoomMessage":
				if (room == null || !room.Players.ContainsKey(me.Id)) break;
				foreach (var p in room.Players.Keys) if (p != me.Id) Push(Find(p), "RoomMessage", new JsonObject { ["room"] = room.Id, ["player"] = me.Id, ["name"] = (string)m["name"], ["data"] = (string)m["data"] });
				break;
			}
			Send(c, re);
		}

		// Finds the account by its id whatever the source; an unknown id makes a new one.
		void Login(Conn c, JsonObject m, JsonObject re) {
			string name = (string)m["account"];
			var me = accounts.FirstOrDefault(a => a.Name == name);
			bool isNew = me == null;
			if (isNew) {
				me = new Account { Id = (uint)accounts.Count + 1, Name = name, Source = (int)m["source"] };
				accounts.Add(me);
			}
			if (me.Online != null) Drop(me.Online);
			c.Acc = me;
			me.Online = c;
			re["player"] = me.Id;
			re["isNew"] = isNew;
			Send(c, re);
			foreach (var f in me.Friends) Push(me, "FriendOnlineStatus", new JsonObject { ["player"] = f, ["online"] = Find(f).Online != null });
			StatusToWatchers(me, true);
		}
	}
}
