/*
 * Handles friend-list actions: deleting a friend after a yes/no prompt, inviting a friend, and
 * chatting to one. Delete and chat each open a requester panel, handing it this object and a
 * method name. The fields carry the chosen friend from the opening call to that answer method:
 * deleteFriend to answerDeleteFriend, and friendChat to inputLobbyChat. Invite and chat look the
 * friend up in OnlinePlay's parallel id, online-status and name arrays on LudoGame.
 */
using System;
using System.Collections;
using Boo.Lang.Runtime;
using I2.Loc;
using UnityEngine;

[Serializable] public class onlineUserEdit : MonoBehaviour
{
	/// <summary>
	/// Set by deleteFriend and read by answerDeleteFriend; a second delete request made before the
	/// answer overwrites both.
	/// </summary>
	public string
		requestedDeleteFriendUsername;

	public int
		requestedDeleteFriendId;

	/// <summary>
	/// Set by friendChat and read by inputLobbyChat when the typed message comes back.
	/// </summary>
	private int
		sendingLobbyChatToFriendId;

	public virtual void deleteFriend(string username, string stripedUsername)
	{
		Debug.Log("username=" + username);
		requestedDeleteFriendUsername = username;
		// The row object is named after the full username under the table. It must exist there,
		// since Find's result is used directly.
		requestedDeleteFriendId = ((onlineFriendData)(GameObject.Find(("friendsScrollView/Table/") + (username)).GetComponent(typeof(onlineFriendData)))).friendId;
		// An id of -1, the onlineFriendData default, means no dialog opens.
		if (requestedDeleteFriendId > (-1))
		{
			Hashtable requesterArgs = new Boo.Lang.Hash();
			requesterArgs.Add("Info", LocalizationManager.GetTermTranslation("LOBBY_REALLYDELETE")
				 + " '" + (stripedUsername) + "' ?");
			// Go and Func name the object and the method meant to receive the yes/no answer.
			requesterArgs.Add("Go", gameObject);
			requesterArgs.Add("Func", "answerDeleteFriend");
			requesterArgs.Add("Height", 200);
			GameObject.Find("Panel-RequesterYesNo").SendMessage("open", requesterArgs);
		}
	}

	public virtual void answerDeleteFriend(bool delete)
	{
		if (delete)
		{
			ServerPlayer.DelFriend((uint)requestedDeleteFriendId);
			// Removes the row, then Reposition lays the table out again so the remaining rows
			// close the gap.
			NGUITools.Destroy(GameObject.Find(("friendsScrollView/Table/") + (requestedDeleteFriendUsername)));
			((UITable)(GameObject.Find("friendsScrollView/Table").GetComponent(typeof(UITable)))).Reposition();
			GameObject.Find("LudoGame").SendMessage("deleteFriend", requestedDeleteFriendId);
			Debug.Log("User '" + (requestedDeleteFriendUsername) + "' deleted.");
		}
	}

	public virtual void sendInvite(int friendId)
	{
		int n;
		n = 0;
		OnlinePlay oLScript;
		oLScript = (OnlinePlay)GameObject.Find("LudoGame").GetComponent(typeof(OnlinePlay));
		bool friendOnlineBool;
		friendOnlineBool = false;
		string friendName;
		friendName = string.Empty;
		n = 0;
		// Scans every entry. A repeated id keeps the last match, and no match leaves the friend
		// offline with an empty name, so the not-online message shows without a name.
		while (n < oLScript.friendsIds.Length)
		{
			if (oLScript.friendsIds[n] == friendId)
			{
				friendOnlineBool = oLScript.friendsOnlineStatus[n];
				friendName = oLScript.friendsNames[n];
				// A name such as "x@_Bob" becomes "Bob"; names under three characters stay as they are.
				if (friendName.Length > 2 && (friendName.Substring(1, 2)).Equals("@_"))
				{
					friendName = friendName.Substring(3);
				}
			}
			++n;
		}
		if (friendOnlineBool)
		{
			GameObject.Find("LudoGame").SendMessage("invitePlayerToGame", friendId);
		}
		else
		{
			Hashtable requesterArgs = new Boo.Lang.Hash();
			requesterArgs.Add("Info", friendName + " " + LocalizationManager.GetTermTranslation("ISNOTONLINE"));
			GameObject.Find("Panel-RequesterInfoOK").SendMessage("open", requesterArgs);
		}
	}

	public virtual void friendChat(int friendId)
	{
		int n;
		n = 0;
		OnlinePlay oLScript;
		oLScript = (OnlinePlay)GameObject.Find("LudoGame").GetComponent(typeof(OnlinePlay));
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
				if (friendName.Length > 2 && (friendName.Substring(1, 2)).Equals("@_"))
				{
					friendName = friendName.Substring(3);
				}
			}
			++n;
		}
		if (friendOnlineBool)
		{
			sendingLobbyChatToFriendId = friendId;
			// Moves SearchNewFriends far up, to y 5000, while the input requester is open;
			// inputLobbyChat puts it back at y 0.
			GameObject.Find("SearchNewFriends").transform.localPosition = new Vector3(GameObject.Find("SearchNewFriends").transform.localPosition.x, 5000, GameObject.Find("SearchNewFriends").transform.localPosition.z);
			Hashtable requesterArgs = new Boo.Lang.Hash();
			requesterArgs.Add("Info", LocalizationManager.GetTermTranslation("CHAT_INPUT_MESSAGE"));
			requesterArgs.Add("Submit", LocalizationManager.GetTermTranslation("SEND"));
			requesterArgs.Add("Go", gameObject);
			requesterArgs.Add("Func", "inputLobbyChat");
			GameObject.Find("Panel-Requester-InputText").SendMessage("open", requesterArgs);
		}
		else
		{
			Hashtable requesterArgs = new Boo.Lang.Hash();
			requesterArgs.Add("Info", friendName + " " + LocalizationManager.GetTermTranslation("ISNOTONLINE"));
			GameObject.Find("Panel-RequesterInfoOK").SendMessage("open", requesterArgs);
		}
	}

	public virtual void inputLobbyChat(string text)
	{
		// The panel is restored even when the text is empty, but only non-empty text is sent on to
		// LudoGame.
		GameObject.Find("SearchNewFriends").transform.localPosition = new Vector3(GameObject.Find("SearchNewFriends").transform.localPosition.x, 0, GameObject.Find("SearchNewFriends").transform.localPosition.z);
		if (text.Length > 0)
		{
			Hashtable chatParams = new Boo.Lang.Hash();
			chatParams.Add("friendId", sendingLobbyChatToFriendId);
			chatParams.Add("Message", text);
			GameObject.Find("LudoGame").SendMessage("sendLobbyChatMessage", chatParams);
		}
	}

	public virtual void test(int friendId)
	{
		Debug.Log("friendId" + friendId);
	}
}
