/*
 * Connects this client to a game server for online matches. It logs in as a guest, keeps a local
 * friend list, creates or joins rooms for random or invited games, and reacts to server events.
 * Start registers the event handlers; login, room and friend calls then finish in asynchronous
 * callbacks that share static and instance fields such as myRoomId, tryJoinRoom and joinRoomType.
 * A join stores its target in tryJoinRoom before JoinRoom, and joinRoomResult either commits it to
 * myRoomId or schedules a retry. Disconnects are counted and lead to a timed relogin from Update,
 * and feedback reaches the UI through SendMessage to named scene objects.
 */
using UnityEngine;
using System.Collections;

using Protocol;
using KonquestServer;

using SimpleJSON;

using System.Collections.Generic;
using System.Security.Cryptography;

[System.Serializable]
public class OnlinePlay : MonoBehaviour {
	/// <summary>
	/// Set from the player id returned by the login success callback.
	/// </summary>
	[System.NonSerialized]
	static public uint myPlayerId;
	[System.NonSerialized]
	static public uint myRoomId;
	/// <summary>
	/// Set by roomCreated and cleared by clearRoomVars; when an invite is accepted while this is
	/// true, the current room is left first.
	/// </summary>
	[System.NonSerialized]
	static public bool IAmRoomCreator=false;
	[System.NonSerialized]
	static public string username=string.Empty;
	/// <summary>
	/// Holds the name passed to loginUser so the success callback can adopt it as username when the
	/// server reports a new account.
	/// </summary>
	string tmpuname;
	
	[System.NonSerialized]
	static public int myColorId=-1;
	/// <summary>
	/// A room counts as full when its player count equals this value; isRoomFull then locks it and
	/// starts the game.
	/// </summary>
	[System.NonSerialized]
	static public int requiredPlayers=2;
	/// <summary>
	/// friendsIds, friendsNames and friendsOnlineStatus are parallel arrays indexed together; slots
	/// 0 to numFriends-1 hold friends, and unused id slots hold -1.
	/// </summary>
	public int[] friendsIds;
	public string[] friendsNames;
	public bool[] friendsOnlineStatus;
	public int numFriends=0;
	/// <summary>
	/// Saved friend count read in Awake and used by Start to size the friend arrays.
	/// </summary>
	int initialOnlineFriends=0;
	[System.NonSerialized]
	static public string afterLoginFunction=string.Empty;
	[System.NonSerialized]
	static public string loginError=string.Empty;
	
	/// <summary>
	/// Read by waitAndRetry after its delay; when true, retrying stops and the flag resets itself.
	/// </summary>
	public bool cancelOnlinePlay=false;
	/// <summary>
	/// Player id waiting for a game invite; 0 means none, and a successful join sends the pending
	/// invite.
	/// </summary>
	public int sendGameInviteTo=0;
	public int receivedInviteToRoomId=0;
	/// <summary>
	/// Room id being joined, kept here because the JoinRoom callback does not carry it;
	/// joinRoomResult copies it into myRoomId on success.
	/// </summary>
	public int tryJoinRoom=0;
	/// <summary>
	/// Attempts left for an invite join. With numberOfJoinRoomRetries at 2, the first failure drops
	/// it to 1 and retries once; the second failure reaches 0 and shows the fail message.
	/// </summary>
	int joinRoomRetry=0;
	/// <summary>
	/// Either "Random" or "Invite"; selects which retry path waitAndRetry takes.
	/// </summary>
	string joinRoomType="";
	int numberOfJoinRoomRetries=2;

	public GameObject netGo;

	/// <summary>
	/// Set when a fresh room is created for random play; Update shows the exit button once the 12
	/// second realtime deadline in waitingForRandomGameTimer passes.
	/// </summary>
	bool waitingForRandomGame=false;
	float waitingForRandomGameTimer;
	
	/// <summary>
	/// Raised once per disconnect and lowered by one for each 3 minutes of active connection; at 3
	/// or more, serverDisconnect shows a requester instead of retrying login.
	/// </summary>
	float disconnectedCount=0;

	float connectionActiveTimer;
	bool connectionActive=false;
	bool retryLogin;
	float retryLoginTimer;

	float enterPauseTime;
	/// <summary>
	/// Set at the start of every pause or resume and cleared only at the end of a resume, so
	/// serverDisconnect ignores disconnects while the app is paused.
	/// </summary>
	bool willReset;

	bool iLeftMyRoomAfterPause=false;
	/// <summary>
	/// True for 2 seconds after a resume; playerLeave ignores leave events during that window.
	/// </summary>
	bool checkingAfterPause=false;

	uint receivedInviteFromPlayerId;
	/// <summary>
	/// Blocks new invites while a room is being created or joined; cleared on join success, on a
	/// cancel, or when invite retries run out.
	/// </summary>
	bool waitingForCreatingAndJoiningRoom=false;
	public string serverAddress="203.0.113.10";
	public int serverPort=30100;
	
    public virtual void Awake() {

		// Awake runs before Start, so the saved count is available to size the arrays.
		if (PlayerPrefs.HasKey("of")) initialOnlineFriends=PlayerPrefs.GetInt("of");

		
	}
	public virtual void Start () {

		// Arrays get 20 slots beyond the saved count; a saved count of 5 gives 25 slots.
		friendsIds=new int[initialOnlineFriends+20];
		friendsNames=new string[initialOnlineFriends+20];
		friendsOnlineStatus=new bool[initialOnlineFriends+20];
		

		
		//SET HANDLERS

		ServerLogin.SetDisconnectHandler(serverDisconnect);
		// Player messages are routed by type string; "GameInvite" and "ChatMessage" match the
		// types sent by sendGameInvite and sendLobbyChatMessage.
		ServerPlayer.SetHandler_FriendOnlineStatus(friendOnlineStatus);
		ServerPlayer.SetHandler_PlayerMessage("GeneralMessage", playerMessage);
		ServerPlayer.SetHandler_PlayerMessage("PlayerInvite", playerInvite);
		ServerPlayer.SetHandler_PlayerMessage("GameInvite", gameInvite);
		ServerPlayer.SetHandler_PlayerMessage("ChatMessage", lobbyChatMessage);
		
		ServerRoom.SetHandler_UpdateRoomData(updateRoomData);
		ServerRoom.SetHandler_PlayerJoin(playerJoin);
		ServerRoom.SetHandler_PlayerLeave(playerLeave);
		ServerRoom.SetHandler_RoomMessage("GeneralMessage", roomMessage);
		
		clearRoomVars();
		int i;
		// Marks every slot empty with -1, the same value deleteFriend writes into a freed last
		// slot.
		for (i=0; i<friendsIds.Length; i++) friendsIds[i]=-1;


		waitingForRandomGame=false;

		// username is taken only when the stored value is non-null and non-empty; otherwise it
		// stays empty, which blocks the relogin in Update and the room check on resume.
		if (SIS.DBManager.GetPlayerData("uname")!=null) {
			if (SIS.DBManager.GetPlayerData("uname")!=string.Empty) username=(string)SIS.DBManager.GetPlayerData("uname");
		}
		else Debug.Log("ONLINEPLAY: username fra SIS=NULL");

	}
	
	public virtual void Update() {
		
		
		// Uses realtime to match the deadline of now plus 12 seconds set in initRandomPlay.
		if (waitingForRandomGame && waitingForRandomGameTimer<Time.realtimeSinceStartup) {
			waitingForRandomGame=false;
			GameObject.Find("LudoGame").SendMessage("showExitRandomPlayButton");
		}

		if (connectionActive) {
			connectionActiveTimer+=Time.deltaTime;
			// Each 180 seconds of connection forgives one disconnect, so a count of 2 reaches 0
			// after 6 minutes. The timer resets only when a decrement happens.
			if (connectionActiveTimer>3*60) {
				if (disconnectedCount>0) {
					disconnectedCount--;
					connectionActiveTimer=0;
				}
			}
		}



		if (retryLogin) {
			retryLoginTimer+=Time.deltaTime;
			// Fires 2 seconds after serverDisconnect resets the timer, and logs in again only if a
			// username is known and the session is not already logged in.
			if (retryLoginTimer>2) {
				retryLogin=false;
				if (username!=string.Empty && !ServerLogin.IsLoggedIn()) {
					afterLoginFunction=string.Empty;
					login();
				
					Hashtable h=new Hashtable();
					h.Add("Info", I2.Loc.LocalizationManager.GetTermTranslation("SERVER_RECONNECT") );
					h.Add("Placement", "Bottom");
					GameObject.Find("Panel-QuickMessage").SendMessage("open", h);
				}
			}
		}
	}
	
	public virtual void OnApplicationQuit() {
		retryLogin=false;		
	}
	
	public virtual void OnApplicationPause(bool pause) {

		// Both pausing and resuming cancel a pending relogin.
		retryLogin=false;
		willReset=true;

		if (pause) {
			enterPauseTime=Time.realtimeSinceStartup;
			if (GetComponent<LudoGame>().playMode=="Online") {
				ServerRoom.RoomMessage(myRoomId, "infomessage", "playerPausedGame");
			}

		}
		else {
			// Pause length measured in realtime from enterPauseTime, which the pause branch
			// recorded.
			float pauseTime=Time.realtimeSinceStartup-enterPauseTime;
			Debug.Log("Paused for: "+pauseTime+ " secs");
			if (GetComponent<LudoGame>().playMode=="Online") {
				checkingAfterPause=true;
				if (username!=string.Empty && ServerLogin.IsLoggedIn() && myRoomId!=0) {
					ServerRoom.GetPlayers(myRoomId, delegate(Hashtable players) {
						// If only one player remains, the opponent left during the pause, so the
						// room is left, and after more than 56 seconds a too-late message is
						// shown; with more players, the room is told the pause ended.
						if (players.Count==1) {
							leaveMyRoom();
							GetComponent<LudoGame>().hideResultOnlineButtons();
							if (pauseTime>56) {
								Hashtable h=new Hashtable();
								h.Add("Info", I2.Loc.LocalizationManager.GetTermTranslation("PAUSE_TOOLATE") );
								GameObject.Find("Panel-RequesterInfoOK").SendMessage("open", h);
							}
						}
						else if (players.Count>1) {
							ServerRoom.RoomMessage(OnlinePlay.myRoomId, "infomessage", "playerPauseFinish");
						} 
					});
				}
			}
			// Cleared at once even though the GetPlayers callback may arrive later.
			willReset=false;
			StartCoroutine(waitAndExitCheck());
		}
	}
	
	
	public virtual IEnumerator waitAndExitCheck() {
		// Keeps checkingAfterPause true for 2 seconds after a resume.
		yield return new WaitForSeconds(2);
		checkingAfterPause=false;
	}
	
	public virtual void OnApplicationFocus(bool focus) {
	}
	
	public virtual void OnEnable() {}
	
	
	public virtual void login() {
		loginUser(username);
	}
	/// <summary>
	/// Logs in with a guest account. On a new account the requested name becomes username, is saved
	/// to the SIS database, and saveData is triggered. On an existing account with no local
	/// username the session logs out; otherwise loadData is triggered.
	/// </summary>
	public virtual void loginUser(string user) {
		tmpuname=user;
		ServerLogin.Login(serverAddress, serverPort, user, AccountSource.Guest, string.Empty,
			delegate(uint playerId, bool isNew) {
				myPlayerId=playerId;
		    	if (isNew) Debug.Log("ONLINEPLAY: Login success NEW: "+playerId);
		    	else Debug.Log("ONLINEPLAY: Login success EXISTING: "+playerId);
		    	
		    	if (isNew) {
		    		username=tmpuname;
		    		SIS.DBManager.SetPlayerData("uname", new JSONData(username));
		    		SIS.DBManager.Save();
		    		GameObject.Find("GameServices").SendMessage("saveData");
		    	}
		    	else {
		    		if (username==string.Empty) ServerLogin.Logout();
		    		else GameObject.Find("GameServices").SendMessage("loadData");
		    	}
		    	connectionActive=true;
		    	if (afterLoginFunction!=string.Empty) gameObject.SendMessage(afterLoginFunction);
			
			},
			delegate(string error) {
				Debug.Log("ONLINEPLAY: Login failed: "+error);
				loginError=error;
				if (afterLoginFunction!=string.Empty) gameObject.SendMessage(afterLoginFunction);
			}
		);
	}

	/// <summary>
	/// Resets only the creator flag, the pending invite and myRoomId; tryJoinRoom and joinRoomType
	/// are left as they are.
	/// </summary>
	public virtual void clearRoomVars() {
		
		IAmRoomCreator=false;
		sendGameInviteTo=0;
		
		
		
		myRoomId=0;
	}
	
	/// <summary>
	/// Picks the first unlocked room holding exactly one player; with counts 2, 1 locked and 1, the
	/// third room is chosen. A playableRoomId of 0 means none was found, so a new room is created,
	/// and roomCreated then joins it while the random-game timer runs.
	/// </summary>
	public virtual void initRandomPlay() {
		clearRoomVars();
		ServerRoom.GetRoomList(delegate(List<RoomInfo> rooms) {
            Debug.Log("ONLINEPLAY: There are "+rooms.Count+" rooms active");
            
            int playableRoomId=0;
            int allPlayers=0;
 			foreach (RoomInfo roomInfo in rooms) {
 				allPlayers+=roomInfo.PlayersCount;
 				if (playableRoomId==0 && roomInfo.PlayersCount==1 && !roomInfo.Locked) playableRoomId=(int)roomInfo.RoomId;
 			}
 			Debug.Log("ONLINEPLAY: It's "+allPlayers+" players on the server");
            
            if (playableRoomId==0) {
            	joinRoomType="Random";
            	ServerRoom.CreateRoom(username+" Game", roomCreated);
            	waitingForRandomGame=true;
            	waitingForRandomGameTimer=Time.realtimeSinceStartup+12;
            }
            else {
            	tryJoinRoom=playableRoomId;
            	joinRoomType="Random";
            	ServerRoom.JoinRoom((uint)playableRoomId, joinRoomResult);
            }
        });
	}
	
	
	/// <summary>
	/// Stops the exit-button timer and leaves the current room, if any.
	/// </summary>
	public virtual void cancelRandomPlay() {
		waitingForRandomGame=false;
		leaveMyRoom();
		
	}
	
	/// <summary>
	/// Shows the sent confirmation first, then sends the text as a "ChatMessage" to the single
	/// friend id taken from params.
	/// </summary>
	public virtual void sendLobbyChatMessage(Hashtable @params) {
		int friendId=System.Convert.ToInt32(@params["friendId"]);
		string chatMessage=(string)@params["Message"];
	
		Hashtable h=new Hashtable();
		h.Add("Info", I2.Loc.LocalizationManager.GetTermTranslation("MESSAGE_SENT") );
		h.Add("Placement", "Top");
		GameObject.Find("Panel-QuickMessage").SendMessage("open", h);
		
		
		List<uint> players=new List<uint>();
		players.Add((uint)friendId);

		ServerPlayer.PlayerMessage(players, "ChatMessage", chatMessage );
	}
	
	/// <summary>
	/// Without a room, one is created and the invite goes out after roomCreated and joinRoomResult
	/// complete; inside a room the invite is sent at once. Calls made while a room is being set up
	/// are ignored.
	/// </summary>
	public virtual void invitePlayerToGame(int friendId) {
		if (!waitingForCreatingAndJoiningRoom) {
			sendGameInviteTo=friendId;
			if (myRoomId==0) {
				joinRoomType="Invite";
				joinRoomRetry=numberOfJoinRoomRetries;
				ServerRoom.CreateRoom(username+" Game", roomCreated);
				waitingForCreatingAndJoiningRoom=true;
			}
			else sendGameInvite();
		}
	}
	
	public virtual void sendGameInvite() {
		List<uint> recipients=new List<uint>();
		recipients.Add((uint)sendGameInviteTo);
		// Room id sent as decimal text; gameInvite reads it back with int.Parse.
		ServerPlayer.PlayerMessage(recipients, "GameInvite", myRoomId+""  );
		sendGameInviteTo=0;
		Hashtable h=new Hashtable();
		h.Add("Info", I2.Loc.LocalizationManager.GetTermTranslation("INVITESENT") );
		h.Add("Placement", "Top");
		GameObject.Find("Panel-QuickMessage").SendMessage("open", h);
	}
	
	public virtual void gameInviteRespondRequester(bool yesPressed) {
		
		// When an update is required for online play, only a notice is shown and the answer is
		// ignored.
		if (GameObject.Find("Panel-UpdateAvailable").GetComponent<RequesterUpdateAvailable>().updateType=="online") {
			Hashtable h=new Hashtable();
			h.Add("Info", I2.Loc.LocalizationManager.GetTermTranslation("UPDATE_ONLINE") );
			h.Add("Height", 360);
			GameObject.Find("Panel-RequesterInfoOK").SendMessage("open", h);
		}
		else if (yesPressed) {
			// On yes, the sender is added as a friend if not already listed, any room this player
			// created is left, and the invited room is joined with invite retries.
			int i;
			bool exist=false;
			for (i=0; i<friendsIds.Length; i++) if (friendsIds[i]==(int)receivedInviteFromPlayerId) exist=true;
			if (!exist) ServerPlayer.AddFriend(receivedInviteFromPlayerId);
			else Debug.Log("NOT ADDED FRIEND");
		
			if (IAmRoomCreator) leaveMyRoom();
			tryJoinRoom=receivedInviteToRoomId;
			joinRoomType="Invite";
			joinRoomRetry=numberOfJoinRoomRetries;
			ServerRoom.JoinRoom((uint)receivedInviteToRoomId, joinRoomResult);


		}
	}
	
	/// <summary>
	/// Marks this player as creator, then joins the new room through the same path as any other
	/// join.
	/// </summary>
	public virtual void roomCreated(uint roomId) {
		IAmRoomCreator=true;
		tryJoinRoom=(int)roomId;
		ServerRoom.JoinRoom(roomId, joinRoomResult);
	}

	public virtual void joinRoomResult(bool isSuccess, string failReason) {

		// On success the pending room id is committed, fullness is checked, and any queued invite
		// is sent; on failure a retry runs after a delay.
		if (isSuccess) {
			waitingForCreatingAndJoiningRoom=false;
			myRoomId=(uint)tryJoinRoom;
			tryJoinRoom=0;
			isRoomFull((int)myRoomId);
			if (sendGameInviteTo!=0) sendGameInvite();

		}
		else {
			if (failReason!=null) { 
				Debug.Log("ONLINEPLAY: Join room FAILED: "+failReason);
			}
			
			StartCoroutine(waitAndRetry(failReason));
		}
		
	}
	
	/// <summary>
	/// After 2 seconds: a cancel stops everything; invite joins spend one retry or give up with a
	/// message; random joins restart the search from scratch.
	/// </summary>
	public virtual IEnumerator waitAndRetry(string failReason) {
			yield return new WaitForSeconds(2);
			
			if (cancelOnlinePlay) {
				cancelOnlinePlay=false;
				waitingForCreatingAndJoiningRoom=false;
			}
			else if (joinRoomType=="Invite") {
				joinRoomRetry=joinRoomRetry-1;
				if (joinRoomRetry>0) ServerRoom.JoinRoom((uint)tryJoinRoom, joinRoomResult);
				else {
					waitingForCreatingAndJoiningRoom=false;
					gameObject.SendMessage("showMessage", "Fail: "+failReason);
				}
			}
			else initRandomPlay();
			
			
	}

	/// <summary>
	/// Called after this player's own join and on every playerJoin event. When the count matches
	/// requiredPlayers it locks myRoomId, stops the random wait and passes the player table to
	/// prepareOnlineGame.
	/// </summary>
	public virtual void isRoomFull(int roomId) {
		ServerRoom.GetPlayers((uint)roomId, delegate(Hashtable players) {
            if (requiredPlayers==players.Count) {
            	ServerRoom.LockRoom(myRoomId, true);
            	waitingForRandomGame=false;
            	
            	GameObject.Find("LudoOnlineMessages").SendMessage("prepareOnlineGame", players);
            }
        });
	}

	/// <summary>
	/// Does nothing when not in a room; otherwise leaves it and resets room state so myRoomId
	/// becomes 0.
	/// </summary>
	public virtual void leaveMyRoom() {

		if (myRoomId!=0) {
			Debug.Log("LEAVEROOM: I am leaving my room");
			ServerRoom.LeaveRoom(myRoomId);
			clearRoomVars();
		}
	}

	
	public virtual void deleteFriend(int playerId) {
		int i;
		int foundAt=-1;
		// The last match wins if an id appears twice. Entries after foundAt shift down one slot
		// and the final slot becomes -1, empty or offline.
		for (i=0; i<friendsIds.Length; i++) if (friendsIds[i]==playerId) foundAt=i;
		if (foundAt>-1) {
			numFriends--;

			PlayerPrefs.SetInt("of", numFriends);
			PlayerPrefs.Save();

			for (i=foundAt; i<friendsIds.Length; i++) {
				if (i<friendsIds.Length-1 ) {
					friendsIds[i]=friendsIds[i+1];
					friendsNames[i]=friendsNames[i+1];
					friendsOnlineStatus[i]=friendsOnlineStatus[i+1];
				}
				else {
					friendsIds[i]=-1;
					friendsNames[i]=string.Empty;
					friendsOnlineStatus[i]=false;
				}
			}
		}
	}

	public virtual void getPlayerData() {
		ServerPlayer.GetData(delegate(Hashtable data) {
            Debug.Log("EXAMPLE: GetData: " + data["test"]);
        });
	}

	public virtual void findPlayer(string userName) {
		ServerPlayer.FindPlayer(userName, AccountSource.Guest, delegate(uint? playerId) {
            if (playerId == null) Debug.Log("ONLINEPLAY: Player does NOT exist!");
            else Debug.Log("ONLINEPLAY: Player exist with id="+playerId.Value);
        });
    }
    
    public virtual void getOtherPlayerValue(uint playerId, string key) {
		ServerPlayer.GetPlayerValue(playerId, key, delegate(string value) {
            Debug.Log("ONLINEPLAY: Player value=" + value);
        });
    }
    
	public virtual void getFriendList() {
		ServerPlayer.GetFriends(delegate(List<uint> friends) {
            Debug.Log("EXAMPLE: GetFriends: " + friends.Count);
        });
	}

	/* ROOM EVENTS */
	
	public virtual void updateRoomData(uint roomId, Hashtable update) {
	}
	
	public virtual void updatePlayerData(uint roomId, uint playerId, Hashtable update) {
	}
	
	public virtual void playerJoin (uint roomId, uint playerId) {
		Debug.Log("ONLINEPLAY: PlayerJoin roomId: "+roomId+", playerId: "+playerId);
		isRoomFull((int)roomId);
	}
	
	/// <summary>
	/// Acts only for this player's room and outside the post-pause window. If one player remains,
	/// it leaves the room and reports a game over with the leaver's name from the friend list,
	/// which is empty for a non-friend.
	/// </summary>
	public virtual void playerLeave (uint roomId, uint playerId) {
		Debug.Log("ONLINEPLAY: Player left room ["+roomId+"], player("+playerId+")");
		
		if (roomId==myRoomId && !checkingAfterPause) {
			ServerRoom.GetPlayers(roomId, delegate(Hashtable players) {
            	if (players.Count==1) {
            		leaveMyRoom();
					GameObject.Find("LudoGame").SendMessage("gameOverOnline", playerIdToUsername((int)playerId));
				} 
			});
		}
	}

	public virtual void roomMessage(uint roomId, uint senderId, string messageData) {
	}

	/// <summary>
	/// Updates the online flag in every slot that matches the id. An unknown id fetches the
	/// account, appends it at numFriends and saves the new count under "of", notifying the lobby
	/// only while inLobby; a known id always notifies.
	/// </summary>
	public virtual void friendOnlineStatus(uint friendId, bool online) {
		Debug.Log("ONLINEPLAY: friendId:"+friendId+" , online:"+online);
		
		int i;
		bool exists=false;
		for (i=0; i<friendsIds.Length; i++) {
			if (friendsIds[i]==(int)friendId) {
				friendsOnlineStatus[i]=online;
				exists=true;
			}
			
		}
		
		Hashtable h = null;
        
        if (!exists) {
			ServerPlayer.GetAccount(friendId, delegate(Account acc) {

				// The arrays hold the saved "of" count plus 20 slots and grow by one when full.
				if (numFriends==friendsIds.Length) {
					System.Array.Resize(ref friendsIds, numFriends+1);
					System.Array.Resize(ref friendsNames, numFriends+1);
					System.Array.Resize(ref friendsOnlineStatus, numFriends+1);
				}
				friendsIds[numFriends]=(int)friendId;
				friendsNames[numFriends]=acc.Id;
				friendsOnlineStatus[numFriends]=online;
				numFriends++;
					
					
				PlayerPrefs.SetInt("of", numFriends);
				PlayerPrefs.Save();
				
				if (GetComponent<guiController>().inLobby) {
					h=new Hashtable();
					h.Add("id", friendId );
					h.Add("name", acc.Id );
					h.Add("online", online );
					GameObject.Find("LudoGame").SendMessage("updateOnlineFriend", h);
				}
			});
			
		}
		else {
			h=new Hashtable();
			h.Add("id", friendId );
			h.Add("name", playerIdToUsername((int)friendId) );
			h.Add("online", online );
			GameObject.Find("LudoGame").SendMessage("updateOnlineFriend", h);
		}
	}

	public virtual void playerMessage(uint senderId, string messageData) {
	}

	public virtual void playerInvite(uint playerId, string messageData) {
		ServerPlayer.GetAccount(playerId, delegate(Account acc) {
		});
	}


	/// <summary>
	/// Stores the sender and room for gameInviteRespondRequester, then opens a yes/no requester
	/// wired back to that method. The name comes from the friend list, or from a fetched account
	/// when that lookup is empty.
	/// </summary>
	public virtual void gameInvite(uint playerId, string messageData) {
	
		receivedInviteFromPlayerId=playerId;
		receivedInviteToRoomId=int.Parse(messageData);
		
		
		string friendUsername=removePrefixInUsername(playerIdToUsername((int)playerId));
		
		if (friendUsername!=string.Empty) {
			string showMessage=friendUsername+" "+I2.Loc.LocalizationManager.GetTermTranslation("GAMEINVITEREQUESTER");
			Hashtable h=new Hashtable();
			h.Add("Info", showMessage);
			h.Add("Go", gameObject);
			h.Add("Func", "gameInviteRespondRequester");
			h.Add("Height", 350);
			
			GameObject.Find("Panel-RequesterYesNo").SendMessage("open", h);
		}
		else {
			ServerPlayer.GetAccount(playerId, delegate(Account acc) {
				string showMessage=removePrefixInUsername(acc.Id)+" "+I2.Loc.LocalizationManager.GetTermTranslation("GAMEINVITEREQUESTER");
				Hashtable h=new Hashtable();
				h.Add("Info", showMessage);
				h.Add("Go", gameObject);
				h.Add("Func", "gameInviteRespondRequester");
				h.Add("Height", 350);
			
				GameObject.Find("Panel-RequesterYesNo").SendMessage("open", h);
			});
		}
	}
	

	/// <summary>
	/// Shows the message with the sender's name, from the friend list if present and otherwise from
	/// a fetched account.
	/// </summary>
	public virtual void lobbyChatMessage(uint playerId, string messageData) {
		string chatMessage=messageData;
        
        string friendUsername=removePrefixInUsername(playerIdToUsername((int)playerId));
        
        if (friendUsername!=string.Empty) {
			Hashtable h=new Hashtable();
			h.Add("Info", messageData);
            h.Add("Header", I2.Loc.LocalizationManager.GetTermTranslation("MESSAGE_FROM")+" "+friendUsername);
			GameObject.Find("Panel-RequesterInfoOK").SendMessage("open", h);
		}
		else {
			Debug.Log("Kaller opp Server for username");
			ServerPlayer.GetAccount(playerId, delegate(Account acc) {
				friendUsername=removePrefixInUsername(acc.Id);
				
				
				Hashtable h=new Hashtable();
				h.Add("Info", chatMessage);
				h.Add("Header", I2.Loc.LocalizationManager.GetTermTranslation("MESSAGE_FROM")+" "+friendUsername);
				GameObject.Find("Panel-RequesterInfoOK").SendMessage("open", h);
			});
		}
	}



	//used for showing usernames for opponents
	public virtual string removePrefixInUsername(string username) {
		// When the second character is '@', the first three characters are dropped: "x@yname"
		// becomes "name". Null, empty or short names are returned unchanged.
		if (username!=null && username.Length>2 && username.Substring(1,1)=="@") username=username.Substring(3);
		return username;
	}
	
	/// <summary>
	/// Scans only the filled slots; with a duplicate id the last match wins, and an empty result
	/// means not found.
	/// </summary>
	public virtual string friendExistsInList(int playerId) {
		int i;
		string res=string.Empty;
		for (i=0; i<numFriends; i++) {
			if (playerId==friendsIds[i]) res=friendsNames[i];
		}
		return res;
	}

	/// <summary>
	/// Returns -1 when no filled slot has this name.
	/// </summary>
	public virtual int usernameToId(string username) {
		int i;
		int res=-1;
		for (i=0; i<numFriends; i++) {
			if (username==friendsNames[i]) res=friendsIds[i];
		}
		return res;
	}

	public virtual string playerIdToUsername(int playerId) {
		int i;
		string res=string.Empty;
		for (i=0; i<numFriends; i++) {
			if (playerId==friendsIds[i]) res=friendsNames[i];
		}
		return res;
	}

	/// <summary>
	/// Ignored while paused. Otherwise the disconnect is counted and the activity timer reset. From
	/// the third counted disconnect a requester calling iAmDisconnected2 is shown; before that a
	/// relogin is queued for 2 seconds later. iAmDisconnected is sent either way.
	/// </summary>
	public virtual void serverDisconnect() {
		if (!willReset) {
			disconnectedCount++;
			
			connectionActive=false;
			connectionActiveTimer=0;
		
			if (disconnectedCount>=3) {
				Hashtable h=new Hashtable();
				h.Add("Info", I2.Loc.LocalizationManager.GetTermTranslation("DISCONNECTED_SERVER"));
				h.Add("Go", gameObject);
				h.Add("Func", "iAmDisconnected2");
			
				GameObject.Find("Panel-RequesterInfoOK").SendMessage("open", h);
			}
			else {
				retryLogin=true;
				retryLoginTimer=0;
			}



			gameObject.SendMessage("iAmDisconnected");
		}
	}
	
	
	public virtual void Main() {
	}
}
