/*
 * Drives the client wrappers end to end. Start registers a disconnect handler and logs in to a
 * local server. The success callback runs the player calls and then asks for a new room. The room
 * id returned by CreateRoom feeds the room calls. Every result comes back through a callback
 * passed to the call rather than as a return value, so work that needs the player or room id sits
 * inside those callbacks.
 */
using UnityEngine;
using Protocol;
using System;
using System.Collections;
using System.Collections.Generic;

[Serializable]
public class ServerExample : MonoBehaviour {
	public void Start() {
		// Set before Login; ServerLogin wraps it so a disconnect also clears its logged-in flag.
		ServerLogin.SetDisconnectHandler(() => { Debug.Log("EXAMPLE: Disconnected"); });
		ServerLogin.Login(
			"127.0.0.1", 30100, "test", Protocol.AccountSource.UNITY_ANONYMOUS, string.Empty,
		 	(uint playerId, bool isNew) => {
				if( isNew) Debug.Log("EXAMPLE: login success NEW: "+ playerId);
				else Debug.Log("EXAMPLE: login success EXISTING: "+ playerId);
				
				DoSomethingWithPlayer(playerId);
				
				// The room calls wait for the server's reply, which supplies the new room id.
				ServerRoom.CreateRoom( "Test Room", DoSomethingWithRooms);
			},
			(string error) => { Debug.Log("EXAMPLE: login fail: "+ error); }
		);
	}
	
	private void DoSomethingWithPlayer( uint myPlayerId ) {
		ServerPlayer.SetHandler_FriendOnlineStatus( (uint id, bool online) => {Debug.Log("EXAMPLE: FriendOnlineStatus ["+ id +"]: "+ online);} );
		// Only messages named "test_message" reach this handler; the "wrong_message" send below
		// finds none registered here.
		ServerPlayer.SetHandler_PlayerMessage( "test_message", (uint id, string data) => {Debug.Log("EXAMPLE: PlayerMessage ["+ id +"]: "+ data);} );
		
		Debug.Log("EXAMPLE: ServerTime: "+ ServerSync.Time() );
		
		ServerPlayer.SetValue("test", "test_value");
		ServerPlayer.GetValue("test", (string value) => { Debug.Log("EXAMPLE: GetValue: "+ value); } );
		
		ServerPlayer.GetData( (Hashtable data) => {
			Debug.Log("EXAMPLE: GetData: "+ data["test"]);
		});
		
		ServerPlayer.AddFriend(1);
		ServerPlayer.GetFriends((List<uint> friends) => {
			Debug.Log("EXAMPLE: GetFriends: "+ friends.Count);
		});
		
		var recipients = new List<uint>();
		recipients.Add(1);
		recipients.Add(2);
		ServerPlayer.PlayerMessage(recipients, "test_message", "test_data");
		ServerPlayer.PlayerMessage(recipients, "wrong_message", null);
	}
	
	private void DoSomethingWithRooms( uint newRoomId ) {
		ServerRoom.SetHandler_UpdateRoomData( (uint roomId, Hashtable update) => {Debug.Log("EXAMPLE: UpdateRoomData ["+ roomId +"]: "+ update);} );
		ServerRoom.SetHandler_UpdatePlayerData( (uint roomId, uint playerId, Hashtable update) => {Debug.Log("EXAMPLE: UpdatePlayerData ["+ roomId +"], player("+ playerId +"): "+ update);} );
		ServerRoom.SetHandler_PlayerJoin( (uint roomId, uint playerId) => {Debug.Log("EXAMPLE: PlayerJoin ["+ roomId +"], player("+ playerId +")");} );
		ServerRoom.SetHandler_PlayerLeave( (uint roomId, uint playerId) => {Debug.Log("EXAMPLE: PlayerLeave ["+ roomId +"], player("+ playerId +")");} );
		ServerRoom.SetHandler_RoomMessage( "room_test_message", (uint roomId, uint playerId, string data) => {Debug.Log("EXAMPLE: RoomMessage ["+ roomId +"], player("+ playerId +"): "+ data);} );

		// The event handlers above are registered before joining, so join and data events caused
		// by this join can be logged.
		ServerRoom.JoinRoom(newRoomId, 
			(bool isSuccess, string failReason) => {
				Debug.Log("EXAMPLE: JoinRoom: "+ isSuccess);
				// failReason is logged only when it is not null, while isSuccess is logged either
				// way.
				if( failReason != null) Debug.Log("EXAMPLE: Join FAILED: "+ failReason);
			});

		ServerRoom.LockRoom(newRoomId, true);

		ServerRoom.GetRoomList((List<RoomInfo> rooms) => {
			Debug.Log("EXAMPLE: ROOMS:");
			foreach(RoomInfo r in rooms){
				Debug.Log("EXAMPLE: room ID: "+ r.RoomId);
			}
		});
		
		ServerRoom.SetValue(newRoomId, "test_data", "123");
		ServerRoom.GetValue(newRoomId, "test_data", (string value) => { Debug.Log("EXAMPLE: Room GetValue: "+ value); } );
		
		ServerRoom.GetData(newRoomId, (Hashtable data) => {
			Debug.Log("EXAMPLE: Room GetData: "+ data["test_data"]);
		});
		
		ServerRoom.SetPlayerValue(newRoomId, "test_prd", "foo");
		ServerRoom.GetPlayers(newRoomId, (Hashtable players) => {
			// GetPlayers keys the table by boxed uint ids, so the key must be 2u. A boxed int 2
			// would not match. A room without player 2 logs no value.
			var player2Data = players[ 2u ] as Hashtable;
			Debug.Log("EXAMPLE: Room GetPlayers player [2]: "+ player2Data?["test_prd"]);
		});
		
		// Its name matches the handler registered above, so this message can be logged by it.
		ServerRoom.RoomMessage(newRoomId, "room_test_message", "bar");
	}
}
