// Stand-in for the game server client library's request handles (namespace CompilerGenerated):
// a request returns one; the reply fills the fields its call answers, then the callback given to
// OnRpcResponse runs.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using Protocol;

namespace CompilerGenerated {
	public class Rpc {
		public bool IsSuccess;
		public string FailReason;
		public uint RoomId;
		public List<RoomInfo> Rooms;
		public Dictionary<string, string> Data;
		public string Value;
		public Dictionary<uint, Dictionary<string, string>> Players;
		public uint? Id;
		public Account Account;
		public List<uint> Friends;
		internal bool isNew;
		internal int id;
		internal long sentAt;
		internal Action ok;

		internal static Dictionary<string, string> Strings(JsonNode o) {
			return o.AsObject().ToDictionary(kv => kv.Key, kv => (string)kv.Value);
		}

		internal void Fill(JsonObject m) {
			foreach (var kv in m) {
				var v = kv.Value;
				switch (kv.Key) {
				case "ok": IsSuccess = (bool)v; break;
				case "reason": FailReason = (string)v; break;
				case "room": RoomId = (uint)v; break;
				case "rooms": Rooms = v.AsArray().Select(r => new RoomInfo { RoomId = (uint)r["RoomId"], PlayersCount = (int)r["PlayersCount"], Locked = (bool)r["Locked"] }).ToList(); break;
				case "data": Data = Strings(v); break;
				case "value": Value = (string)v; break;
				case "players": Players = v.AsObject().ToDictionary(p => uint.Parse(p.Key), p => Strings(p.Value)); break;
				case "player": Id = (uint?)v; break;
				case "isNew": isNew = (bool)v; break;
				case "account": Account = v == null ? null : new Account { Id = (string)v["Id"], Source = (AccountSource)(int)v["Source"] }; break;
				case "friends": Friends = v.AsArray().Select(f => (uint)f).ToList(); break;
				}
			}
		}
	}
}
