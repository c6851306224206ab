using System;
using System.Collections;
using Boo.Lang.Runtime;
using I2.Loc;
using UnityEngine;

[Serializable] public class onlineUserEdit : MonoBehaviour
{
	public string
		requestedDeleteFriendUsername;

	public int
		requestedDeleteFriendId;

	private int
		sendingLobbyChatToFriendId;

	public virtual void deleteFriend(string username, string stripedUsername)
	{
		Debug.Log("username=" + username);
		requestedDeleteFriendUsername = username;
		// The row object in the friends table must be named exactly after the username, otherwise
		// Find returns null and this throws.
		requestedDeleteFriendId = ((onlineFriendData)(GameObject.Find(("friendsScrollView/Table/") + (username)).GetComponent(typeof(onlineFriendData)))).friendId;
		// friendId keeps its default of -1 when the row was never given an id, so no confirmation
		// is shown.
		if (requestedDeleteFriendId > (-1))
		{
			Hashtable hash;
			Hashtable tempObject_184;
			tempObject_184 = (Hashtable)new Boo.Lang.Hash();
			tempObject_184.Add("Info", (string)LocalizationManager.GetTermTranslation("LOBBY_REALLYDELETE")
				 + " '" + (stripedUsername) + "' ?");
			tempObject_184.Add("Go", (GameObject)gameObject);
			tempObject_184.Add("Func", (string)"answerDeleteFriend");
			tempObject_184.Add("Height", (int)200);
			hash = tempObject_184;
			// The requester later calls answerDeleteFriend on this object with the yes/no result.
			GameObject.Find("Panel-RequesterYesNo").SendMessage("open", (object)hash);
		}
	}

	/// <summary>
	/// Relies on the username and id stored by deleteFriend, so only one delete confirmation can be
	/// pending at a time.
	/// </summary>
	public virtual void answerDeleteFriend(bool delete)
	{
		if (delete)
		{
			ServerPlayer.DelFriend((uint)requestedDeleteFriendId);
			NGUITools.Destroy(GameObject.Find(("friendsScrollView/Table/") + (requestedDeleteFriendUsername)));
			((UITable)(GameObject.Find("friendsScrollView/Table").GetComponent(typeof(UITable)))).Reposition();
			GameObject.Find("LudoGame").SendMessage("deleteFriend", (object)requestedDeleteFriendId);
			Debug.Log("User '" + (requestedDeleteFriendUsername) + "' deleted.");
		}
	}

	public virtual void sendInvite(int friendId)
	{
		int n;
		n = 0;
		OnlinePlay oLScript;
		oLScript = (OnlinePlay)((OnlinePlay)(GameObject.Find("LudoGame").GetComponent(typeof(OnlinePlay))));
		bool friendOnlineBool;
		friendOnlineBool = false;
		string friendName;
		friendName = string.Empty;
		n = 0;
		// Parallel arrays: friendsIds, friendsOnlineStatus and friendsNames must share the same
		// index and length.
		while (n < oLScript.friendsIds.Length)
		{
			if (oLScript.friendsIds[n] == friendId)
			{
				friendOnlineBool = oLScript.friendsOnlineStatus[n];
				friendName = oLScript.friendsNames[n];
				// A name such as "x@_Bob" becomes "Bob"; names under three characters stay as they are.
				if (friendName.Length > 2 && (friendName.Substring(1, 2)).Equals((string)("@_")))
				{
					friendName = (string)friendName.Substring(3);
				}
			}
			++n;
		}
		// An id not found in the list counts as offline and shows the message with an empty name.
		if (friendOnlineBool)
		{
			GameObject.Find("LudoGame").SendMessage("invitePlayerToGame", (object)friendId);
		}
		else
		{
			Hashtable hash2;
			Hashtable tempObject_1300;
			tempObject_1300 = (Hashtable)new Boo.Lang.Hash();
			tempObject_1300.Add("Info", (string)friendName + (string)(" ") + (string)LocalizationManager.GetTermTranslation("ISNOTONLINE"));
			hash2 = tempObject_1300;
			GameObject.Find("Panel-RequesterInfoOK").SendMessage("open", (object)hash2);
		}
	}

	public virtual void friendChat(int friendId)
	{
		int n;
		n = 0;
		OnlinePlay oLScript;
		oLScript = (OnlinePlay)((OnlinePlay)(GameObject.Find("LudoGame").GetComponent(typeof(OnlinePlay))));
		bool friendOnlineBool;
		friendOnlineBool = false;
		string friendName;
		friendName = string.Empty;
		n = 0;
		while (n < oLScript.friendsIds.Length)
		{
			if (oLScript.friendsIds[n] == friendId)
			{
				friendOnlineBool = oLScript.friendsOnlineStatus[n];
				friendName = oLScript.friendsNames[n];
				// Same prefix stripping as sendInvite.
				if (friendName.Length > 2 && (friendName.Substring(1, 2)).Equals((string)("@_")))
				{
					friendName = (string)friendName.Substring(3);
				}
			}
			++n;
		}
		if (friendOnlineBool)
		{
			// Stored for inputLobbyChat, which the input requester calls back by name.
			sendingLobbyChatToFriendId = (int)friendId;
			// Moves the search panel far off screen while the text input is open; inputLobbyChat
			// moves it back to y = 0.
			GameObject.Find("SearchNewFriends").transform.localPosition = new Vector3(GameObject.Find("SearchNewFriends").transform.localPosition.x, (float)5000, GameObject.Find("SearchNewFriends").transform.localPosition.z);
			Hashtable hash3;
			Hashtable tempObject_1311;
			tempObject_1311 = (Hashtable)new Boo.Lang.Hash();
			tempObject_1311.Add("Info", (string)LocalizationManager.GetTermTranslation("CHAT_INPUT_MESSAGE"));
			tempObject_1311.Add("Submit", (string)LocalizationManager.GetTermTranslation("SEND"));
			tempObject_1311.Add("Go", (GameObject)gameObject);
			tempObject_1311.Add("Func", (string)"inputLobbyChat");
			hash3 = tempObject_1311;
			GameObject.Find("Panel-Requester-InputText").SendMessage("open", (object)hash3);
		}
		else
		{
			Hashtable hash4;
			Hashtable tempObject_1368;
			tempObject_1368 = (Hashtable)new Boo.Lang.Hash();
			tempObject_1368.Add("Info", (string)friendName + (string)(" ") + (string)LocalizationManager.GetTermTranslation("ISNOTONLINE"));
			hash4 = tempObject_1368;
			GameObject.Find("Panel-RequesterInfoOK").SendMessage("open", (object)hash4);
		}
	}

	public virtual void inputLobbyChat(string text)
	{
		Hashtable hash5;
		// Restored before the length check so the panel returns even when nothing is sent.
		GameObject.Find("SearchNewFriends").transform.localPosition = new Vector3(GameObject.Find("SearchNewFriends").transform.localPosition.x, (float)0, GameObject.Find("SearchNewFriends").transform.localPosition.z);
		// Empty input sends nothing.
		if (text.Length > 0)
		{
			Hashtable tempObject_1415;
			tempObject_1415 = (Hashtable)new Boo.Lang.Hash();
			tempObject_1415.Add("friendId", (int)sendingLobbyChatToFriendId);
			tempObject_1415.Add("Message", (string)text);
			hash5 = tempObject_1415;
			GameObject.Find("LudoGame").SendMessage("sendLobbyChatMessage", (object)hash5);
		}
	}

	public virtual void test(int friendId)
	{
		Debug.Log("friendId" + friendId);
	}
}
