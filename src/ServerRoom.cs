/*
 * Static wrappers over the dispatcher's room service, following the same pattern as the player
 * wrappers. Queries register a response callback on the rpc, commands only send, and the
 * SetHandler methods store wrapped callbacks on the RoomListener singleton. Room data and player
 * tables are copied into Hashtables before they reach the handlers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Igor;
using Protocol;
using CompilerGenerated;

[Serializable]
public class ServerRoom {
	//Room operations
	public static void JoinRoom( uint roomId, JoinRoomCallback handler ) {
		var rpc = Singleton<INetworkDispatcher>.Instance.ServiceRoom.JoinRoom(roomId);
		// Both fields go to the handler, so callers can read why a join failed.
		Singleton<INetworkDispatcher>.Instance.OnRpcResponse( rpc, () => { handler(rpc.IsSuccess, rpc.FailReason); }, null);
	}
	
	public static void LeaveRoom( uint roomId ) {
		Singleton<INetworkDispatcher>.Instance.ServiceRoom.LeaveRoom(roomId);
	}

	//non-room routines
	public static void CreateRoom( string roomName, RoomCreatedHandler handler ) {
		var rpc = Singleton<INetworkDispatcher>.Instance.ServiceRoom.CreateRoom(roomName);
		// The handler runs only after the reply, because the room id exists only in rpc.RoomId.
		Singleton<INetworkDispatcher>.Instance.OnRpcResponse(rpc, () => { handler(rpc.RoomId); }, null);
	}
	
	public static void LockRoom( uint roomId, bool isLock) {
		Singleton<INetworkDispatcher>.Instance.ServiceRoom.LockRoom(roomId, isLock);
	}
	
	public static void GetRoomList( RoomListCallback handler ) {
		var rpc = Singleton<INetworkDispatcher>.Instance.ServiceRoom.GetRoomList();
		Singleton<INetworkDispatcher>.Instance.OnRpcResponse(rpc, () => { handler(rpc.Rooms); }, null);
	}
	
	//room data
	public static void GetData( uint roomId, PlayersHandler handler ) {
		var rpc = Singleton<INetworkDispatcher>.Instance.ServiceRoom.GetData(roomId);
		Singleton<INetworkDispatcher>.Instance.OnRpcResponse( rpc, () => {
			// A shallow copy of the room data, as in the player GetData, passed through the
			// PlayersHandler delegate type.
			var copy = new Hashtable(rpc.Data);
			handler(copy);
		}, null);
	}

	public static void GetValue(uint roomId, string key, StringHandler handler ) {
		var rpc = Singleton<INetworkDispatcher>.Instance.ServiceRoom.GetValue(roomId, key);
		Singleton<INetworkDispatcher>.Instance.OnRpcResponse( rpc, () => { handler(rpc.Value); }, null);
	}
	public static void SetValue(uint roomId, string key, string value) {
		Singleton<INetworkDispatcher>.Instance.ServiceRoom.SetValue(roomId, key, value);
	}
	
	public static void GetPlayers( uint roomId, PlayersHandler handler ) {
		var rpc = Singleton<INetworkDispatcher>.Instance.ServiceRoom.GetPlayers(roomId);
		Singleton<INetworkDispatcher>.Instance.OnRpcResponse( rpc, () => {
			// Rebuilds the reply as a Hashtable keyed by boxed uint player id, with each player's
			// string dictionary copied into its own Hashtable. Example: Players {2: {"test_prd":
			// "foo"}} gives copy[2u]["test_prd"] == "foo", while copy[2] misses because a boxed
			// int never equals a boxed uint.
			var copy = new Hashtable();
			foreach(KeyValuePair<uint, Dictionary<string, string> > player in rpc.Players){
				copy[ player.Key ] = new Hashtable( player.Value );
			}
			handler(copy);
		}, null);
	}
	/// <summary>
	/// Takes no player id, so which player's value gets set is left to the room service.
	/// </summary>
	public static void SetPlayerValue(uint roomId, string key, string value) {
		Singleton<INetworkDispatcher>.Instance.ServiceRoom.SetPlayerValue(roomId, key, value);
	}
	
	public static void RoomMessage(uint roomId, string messageName, string messageData) {
		Singleton<INetworkDispatcher>.Instance.ServiceRoom.RoomMessage(roomId, messageName, messageData);
	}
	//send handlers
	//room status
	public static void SetHandler_UpdateRoomData( RoomDataHandler handler ) {
		// Each status setter fills one slot and replaces any earlier handler.
		Singleton<RoomListener>.Instance.handler_UpdateRoomData = (uint roomId, Hashtable update) => handler(roomId, update);
	}
	//room player callbacks
	public static void SetHandler_UpdatePlayerData( PlayerDataHandler handler ) {
		Singleton<RoomListener>.Instance.handler_UpdatePlayerData = (uint roomId, uint playerId, Hashtable update) => handler(roomId, playerId, update);
	}
	public static void SetHandler_PlayerJoin( PlayerEventHandler handler ) {
		Singleton<RoomListener>.Instance.handler_PlayerJoin = (uint roomId, uint playerId) => handler(roomId, playerId);
	}
	public static void SetHandler_PlayerLeave( PlayerEventHandler handler ) {
		Singleton<RoomListener>.Instance.handler_PlayerLeave = (uint roomId, uint playerId) => handler(roomId, playerId);
	}
	//room message callback
	public static void SetHandler_RoomMessage( string messageName, RoomMessageHandler handler ) {
		// Handlers are keyed by message name, so each room message can have its own handler, and a
		// repeated name overwrites the earlier one.
		Singleton<RoomListener>.Instance.handlers_RoomMessage[ messageName ] = (uint roomId, uint playerId, string data) => handler(roomId, playerId, data);
	}
}
