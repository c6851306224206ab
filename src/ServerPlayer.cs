/*
 * Static wrappers over the dispatcher's player service. Queries send an RPC and register a
 * callback with OnRpcResponse; once the call is answered, that callback reads the result field
 * from the same rpc object. Setters, friend changes and messages only send. The SetHandler methods
 * store wrapped callbacks on the PlayerListener singleton, which holds the handlers for incoming
 * events.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Igor;
using Protocol;
using CompilerGenerated;

[Serializable]
public class ServerPlayer {
	//player data
	public static void GetData( PlayersHandler handler ) {
		var rpc = Singleton<INetworkDispatcher>.Instance.ServicePlayer.GetData();
		Singleton<INetworkDispatcher>.Instance.OnRpcResponse( rpc, () => {
			// The handler gets a new Hashtable filled from rpc.Data, so adding or removing its
			// keys leaves rpc.Data untouched.
			var copy = new Hashtable(rpc.Data);
			handler(copy);
		}, null);
	}
	
	public static void GetValue( string key, StringHandler handler ) {
		var rpc = Singleton<INetworkDispatcher>.Instance.ServicePlayer.GetValue(key);
		// The closure reads rpc.Value when the response arrives, not when GetValue returns.
		Singleton<INetworkDispatcher>.Instance.OnRpcResponse( rpc, () => { handler(rpc.Value); }, null);
	}
	public static void SetValue( string key, string value ) {
		Singleton<INetworkDispatcher>.Instance.ServicePlayer.SetValue(key, value);
	}
	
	public static void FindPlayer( string accountId, Protocol.AccountSource accountSource, FindPlayerCallback handler ) {
		// The lookup uses the pair of account id and source, and the handler receives the found
		// player id from rpc.Id.
		var acc = new Protocol.Account();
		acc.Id = accountId;
		acc.Source = accountSource;
		var rpc = Singleton<INetworkDispatcher>.Instance.ServicePlayer.FindPlayer(acc);
		Singleton<INetworkDispatcher>.Instance.OnRpcResponse( rpc, () => { handler(rpc.Id); }, null);
	}
	
	public static void GetAccount( uint playerId, AccountHandler handler ) {
		var rpc = Singleton<INetworkDispatcher>.Instance.ServicePlayer.GetAccount(playerId);
		Singleton<INetworkDispatcher>.Instance.OnRpcResponse( rpc, () => { handler(rpc.Account); }, null);
	}
	public static void GetPlayerValue(uint playerId, string key, StringHandler handler ) {
		var rpc = Singleton<INetworkDispatcher>.Instance.ServicePlayer.GetPlayerValue(playerId, key);
		Singleton<INetworkDispatcher>.Instance.OnRpcResponse( rpc, () => { handler(rpc.Value); }, null);
	}

	//friends
	public static void GetFriends( FriendListHandler handler ) {
		var rpc = Singleton<INetworkDispatcher>.Instance.ServicePlayer.GetFriends();
		// Unlike GetData, the friend list is passed on as-is rather than copied.
		Singleton<INetworkDispatcher>.Instance.OnRpcResponse( rpc, () => { handler(rpc.Friends); }, null);
	}
	public static void AddFriend( uint playerId ) {
		Singleton<INetworkDispatcher>.Instance.ServicePlayer.AddFriend(playerId);
	}
	public static void DelFriend( uint playerId ) {
		Singleton<INetworkDispatcher>.Instance.ServicePlayer.DelFriend(playerId);
	}

	//messages
	public static void PlayerMessage(List<uint> players, string messageName, string messageData) {
		Singleton<INetworkDispatcher>.Instance.ServicePlayer.PlayerMessage(players, messageName, messageData);
	}
	
	//send handlers
	//friends callbacks
	public static void SetHandler_FriendOnlineStatus( PlayerOnlineStatusHandler handler ) {
		// There is a single slot, so a later call replaces the earlier handler.
		Singleton<PlayerListener>.Instance.handler_FriendOnlineStatus = (uint id, bool online) => handler(id, online);
	}
	//message callbacks
	public static void SetHandler_PlayerMessage( string messageName, PlayerMessageHandler handler ) {
		// Handlers are keyed by message name, and registering the same name again overwrites its
		// handler.
		Singleton<PlayerListener>.Instance.handlers_PlayerMessage[ messageName ] = (uint id, string data) => handler(id, data);
	}
}
