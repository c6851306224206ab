/*
 * Declares the signatures through which server events and replies reach their handlers; players
 * and rooms are passed as uint ids, and payloads as a Hashtable, a string, a list, or an Account
 * or RoomInfo value.
 */
using System.Collections;
using System.Collections.Generic;
using Protocol;

// The callback types of the server wrappers (ServerLogin, ServerPlayer, ServerRoom).
public delegate void DisconnectHandler();
public delegate void PlayerOnlineStatusHandler(uint playerId, bool online);
public delegate void StringHandler(string value);
public delegate void PlayersHandler(Hashtable data);
/// <summary>
/// The nullable uint lets this callback be given null in place of a player id.
/// </summary>
public delegate void FindPlayerCallback(uint? playerId);
public delegate void AccountHandler(Account account);
public delegate void FriendListHandler(List<uint> friends);
public delegate void PlayerMessageHandler(uint playerId, string data);
public delegate void JoinRoomCallback(bool isSuccess, string failReason);
public delegate void RoomCreatedHandler(uint roomId);
public delegate void RoomListCallback(List<RoomInfo> rooms);
public delegate void RoomDataHandler(uint roomId, Hashtable update);
public delegate void PlayerDataHandler(uint roomId, uint playerId, Hashtable update);
public delegate void PlayerEventHandler(uint roomId, uint playerId);
public delegate void RoomMessageHandler(uint roomId, uint playerId, string data);
