/*
 * Exercises the game server. Start logs in as admin and looks up a player named test. roomCreated
 * joins a room, leaves it two seconds later and logs every room id in the list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Protocol;
using UnityEngine;

[Serializable] public class testServer : MonoBehaviour
{
	private int
		roomId;

	public virtual void Start()
	{
		OnlinePlay.afterLoginFunction = "testing";
		gameObject.SendMessage("loginUser", "admin");
		// testing also runs at once, without waiting for the login.
		testing();
	}

	public virtual void testing()
	{
		ServerPlayer.FindPlayer("test", AccountSource.Custom, new FindPlayerCallback((uint? playerId) =>
		{
			Debug.Log("findPlayer");
			if (!playerId.HasValue)
			{
				Debug.Log("Player does NOT exist!");
			}
			else
			{
				Debug.Log("Player exist with id=" + playerId.Value);
			}
		}));
	}

	public virtual IEnumerator roomCreated(uint newRoomId)
	{
		// Kept as an int and cast back to uint for each room call.
		roomId = (int)newRoomId;
		ServerRoom.JoinRoom((uint)roomId, new JoinRoomCallback((bool isSuccess, string failReason) =>
		{
			Debug.Log("EXAMPLE: JoinRoom: " + isSuccess);
			if (failReason != null)
			{
				Debug.Log("EXAMPLE: Join FAILED: " + failReason);
			}
		}));
		// Leaves after two seconds, whether or not the join has succeeded by then.
		yield return new WaitForSeconds(2);
		ServerRoom.LeaveRoom((uint)roomId);
		ServerRoom.GetRoomList(new RoomListCallback((List<RoomInfo> rooms) =>
		{
			Debug.Log("Printing ROOM list:");
			foreach (RoomInfo room in rooms)
			{
				Debug.Log("EXAMPLE: room ID: " + room.RoomId);
			}
		}));
	}

	public virtual void printHashtable(Hashtable ht)
	{
		IEnumerator enumerator = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(ht);
		while (enumerator.MoveNext())
		{
			DictionaryEntry e = (DictionaryEntry)enumerator.Current;
			Debug.Log("Key=" + e.Key + " , Value=" + e.Value);
		}
	}
}
