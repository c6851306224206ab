// Stand-in for the game server client library's service layer (namespace Igor): the singletons,
// the dispatcher interface, the listeners' handler slots and the server clock.
using System;
using System.Collections.Generic;
using System.Collections;
using CompilerGenerated;
using KonquestServer;

namespace Igor {
	public static class Singleton<T> where T : class {
		static T instance;
		// Unset: the dispatcher and the clock are the default NetClient; other types are made new.
		public static T Instance {
			get {
				if (instance == null) {
					if (typeof(T) == typeof(INetworkDispatcher)) instance = (T)(object)new NetClient();
					else if (typeof(T) == typeof(IServerTime)) instance = (T)Singleton<INetworkDispatcher>.Instance;
					else instance = Activator.CreateInstance<T>();
				}
				return instance;
			}
			set { instance = value; }
		}
	}

	public interface IConnection {
		void Disconnect();
	}

	public interface IServerTime {
		float Time { get; }
		long TimeMillis { get; }
		float Latency { get; }
	}

	public interface INetworkDispatcher {
		void Login(string host, int port, string accountId, Protocol.AccountSource source, string auth, Action<uint, bool> onSuccess, Action<string> onFail);
		IConnection Connection { get; }
		void SetDisconnectHandler(Action handler);
		void OnRpcResponse(Rpc rpc, Action onSuccess, Action onFail);
		RoomService ServiceRoom { get; }
		PlayerService ServicePlayer { get; }
	}

	// One handler a slot; room messages by name.
	public class RoomListener {
		public Action<uint, Hashtable> handler_UpdateRoomData;
		public Action<uint, uint, Hashtable> handler_UpdatePlayerData;
		public Action<uint, uint> handler_PlayerJoin;
		public Action<uint, uint> handler_PlayerLeave;
		public Dictionary<string, Action<uint, uint, string>> handlers_RoomMessage = new Dictionary<string, Action<uint, uint, string>>();
	}

	public class PlayerListener {
		public Action<uint, bool> handler_FriendOnlineStatus;
		public Dictionary<string, Action<uint, string>> handlers_PlayerMessage = new Dictionary<string, Action<uint, string>>();
	}
}
