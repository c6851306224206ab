/*
 * Mirrors an online Ludo match by turning server room messages (game start, dice values, pawn
 * moves, turn ends, chat, rematch and pause notices) into calls on the LudoGame object and its
 * panels. It keeps three parallel per-seat tables, indexed by color id 0 to 3, holding each seat's
 * server player id, username and character name. Start allocates the tables and registers the
 * handlers, and prepareOnlineGame fills the seats from the room's player table and publishes the
 * local character name and version. Update then polls flags that the handlers set: a turn end
 * waiting for a pawn to stop, a wait for every character name before initOnlineGame, and a
 * character-name update waiting until its sender has a seat.
 */
using UnityEngine;
using System.Collections;
using I2.Loc;
using System;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityScript.Lang;

[Serializable]
public class LudoOnlineMessages : MonoBehaviour
{
    /// <summary>
    /// Set from each setdicevalue message and passed straight on to showNewDiceInfo.
    /// </summary>
    private int lastReceivedDiceValue = 0;
    /// <summary>
    /// Index is the color id and value is the server player id, with -1 for an empty seat;
    /// onlineUsernames and onlineCharacterName use the same index.
    /// </summary>
    public int[] onlineIds;
    public string[] onlineUsernames;
    public string[] onlineCharacterName;
    /// <summary>
    /// Starts at 1 for the local player and goes up once per opponent read in prepareOnlineGame.
    /// </summary>
    private int onlinePlayers;
    /// <summary>
    /// Set by a turnover message, so the turn change waits in Update until pawnMoving is false and
    /// a remote move can finish its animation first.
    /// </summary>
    public bool runTurnOverWhenPawnDoneMoving = false;
    /// <summary>
    /// Set true by movePlayerPawn just before it starts an online pawn move.
    /// </summary>
    public bool pawnMoving = false;
    public bool rematchRequestSent = false;
    public GameObject ludoGameGO;
    /// <summary>
    /// While true, Update recounts the character names every frame until enough players have one.
    /// </summary>
    public bool checkCharNames = false;
    /// <summary>
    /// A character-name update that updatePlayerData stored. It stays pending until its sender has
    /// a seat or until playerDataUpdatedTimer passes.
    /// </summary>
    private bool playerDataUpdated = false;
    /// <summary>
    /// Deadline in real-time seconds, set to three seconds after the update arrived.
    /// </summary>
    private float playerDataUpdatedTimer = 0.0f;
    private int playerIdUpdated = -1;
    private string playerCharNameUpdated = String.Empty;
    /// <summary>
    /// Kept so pauseRequesterFinished can name the paused player when the pause timer runs out.
    /// </summary>
    private string pausedPlayerUsername = String.Empty;

    /// <summary>
    /// The four-slot arrays must exist before clearOnlineGame, because it writes to all four slots.
    /// </summary>
    public virtual void Start()
    {
        onlineIds = new int[4];
        onlineUsernames = new string[4];
        onlineCharacterName = new string[4];
        clearOnlineGame();
        // Hook up the event handlers
        ServerRoom.SetHandler_UpdatePlayerData(new PlayerDataHandler(updatePlayerData));
        // Each room message name is bound to the method of the same purpose, and each method
        // receives the room id, the sender id and the raw string payload.
        ServerRoom.SetHandler_RoomMessage("startgamewithplayerid", new RoomMessageHandler(startGameWithPlayerId));
        ServerRoom.SetHandler_RoomMessage("setdicevalue", new RoomMessageHandler(setDiceValue));
        ServerRoom.SetHandler_RoomMessage("moveplayerpawn", new RoomMessageHandler(movePlayerPawn));
        ServerRoom.SetHandler_RoomMessage("turnover", new RoomMessageHandler(turnOver));
        ServerRoom.SetHandler_RoomMessage("chat", new RoomMessageHandler(chat));
        ServerRoom.SetHandler_RoomMessage("rematchrequest", new RoomMessageHandler(rematchRequest));
        ServerRoom.SetHandler_RoomMessage("startRematch", new RoomMessageHandler(startRematch));
        ServerRoom.SetHandler_RoomMessage("infomessage", new RoomMessageHandler(infoMessage));
    }

    public virtual void Update()
    {
        // The turn passes only once, because the flag is cleared before the message is sent.
        if (runTurnOverWhenPawnDoneMoving && !(pawnMoving))
        {
            runTurnOverWhenPawnDoneMoving = false;
            GameObject.Find("LudoGame").SendMessage("playerTurnOver");
        }
        if (checkCharNames)
        {
            checkIfAllCharacterNamesArePresent();
        }
        if (playerDataUpdated)
        {
            // Returns -1 while the sender is not yet in the seat table, for example when its data
            // arrives before prepareOnlineGame has seated it.
            int playerIndex = getPlayerColorId(playerIdUpdated);
            if (playerIndex > -1)
            {
                changePlayerCharacterName(playerIndex, playerCharNameUpdated);
                playerDataUpdated = false;
            }
            else
            {
                // Once the three-second window passes, an update whose sender never got a seat is
                // dropped.
                if (playerDataUpdatedTimer < Time.realtimeSinceStartup)
                {
                    playerDataUpdated = false;
                }
            }
        }
    }

    /// <summary>
    /// Marks every seat empty (id -1, empty names) and resets the counters and flags, so a new
    /// match or rematch starts from a clean table.
    /// </summary>
    public virtual void clearOnlineGame()
    {
        int i = 0;
        onlinePlayers = 1;
        runTurnOverWhenPawnDoneMoving = false;
        pawnMoving = false;
        rematchRequestSent = false;
        for (i = 0; i < 4; i++)
        {
            onlineIds[i] = -1;
            onlineCharacterName[i] = String.Empty;
            onlineUsernames[i] = String.Empty;
        }
    }

    public virtual void startGameWithPlayerId(uint roomId, uint senderId, string messageData)
    {
        if (roomId == OnlinePlay.myRoomId)
        {
            // The payload is parsed as a number and handed on unchanged as the id of the player
            // who moves first.
            int playFirstId = UnityBuiltins.parseInt(messageData);
            // A character name that arrived in the same frame is applied before the pawns spawn.
            if (playerDataUpdated && getPlayerColorId(playerIdUpdated) > -1)
            {
                changePlayerCharacterName(getPlayerColorId(playerIdUpdated), playerCharNameUpdated);
                playerDataUpdated = false;
            }
            GameObject.Find("LudoGame").SendMessage("startOnlineGame", playFirstId);
        }
    }

    public virtual void setDiceValue(uint roomId, uint senderId, string messageData)
    {
        if (roomId == OnlinePlay.myRoomId)
        {
            // The dice payload is a plain number, and it is sent on together with the sender's
            // color id and username.
            lastReceivedDiceValue = UnityBuiltins.parseInt(messageData);
            int senderColorId = getPlayerColorId((int)senderId);
            Hashtable updateInfo = new Boo.Lang.Hash { { "num", lastReceivedDiceValue }, { "colorId", senderColorId }, { "username", playerIdToUsername((int)senderId) } };
            GameObject.Find("LudoGame").SendMessage("showNewDiceInfo", updateInfo);
        }
    }

    public virtual void movePlayerPawn(uint roomId, uint senderId, string messageData)
    {
        if (roomId == OnlinePlay.myRoomId)
        {
            // The payload holds the pawn index as its first character, one separator character,
            // and then the target field index. For example, "2:17" gives pawn 2 and target 17.
            if (messageData == null || messageData.Length < 2)
            {
                return;
            }
            int pawnIndex = UnityBuiltins.parseInt(messageData.Substring(0, 1));
            int targetIndex = UnityBuiltins.parseInt(messageData.Substring(2));
            int senderColorId = getPlayerColorId((int)senderId);
            // Unknown senders (color -1) and pawn indexes outside 0..3 are ignored, so the
            // allCharacters lookup below stays in range.
            if (senderColorId < 0 || senderColorId >= 4 || pawnIndex < 0 || pawnIndex >= 4)
            {
                return;
            }
            // allCharacters holds four pawns per color in order, so color 2 pawn 3 is at index
            // 2*4+3 = 11.
            int pawnCurrentIndex = ((characterController)((LudoGame)this.ludoGameGO.GetComponent(typeof(LudoGame))).allCharacters[senderColorId * 4 + pawnIndex].GetComponent(typeof(characterController))).currentIndex;
            // Only forward moves are played. A target at or behind the pawn's current field is
            // ignored, so a repeated message does not move the pawn again.
            if (targetIndex > pawnCurrentIndex)
            {
                pawnMoving = true;
                ((LudoGame)this.ludoGameGO.GetComponent(typeof(LudoGame))).allCharacters[senderColorId * 4 + pawnIndex].SendMessage("doMoveOnlinePlayer", targetIndex);
            }
        }
    }

    public virtual void turnOver(uint roomId, uint senderId, string messageData)
    {
        if (roomId == OnlinePlay.myRoomId)
        {
            runTurnOverWhenPawnDoneMoving = true;
        }
    }

    public virtual void chat(uint roomId, uint senderId, string messageData)
    {
        if (roomId == OnlinePlay.myRoomId)
        {
            // Shows the chat panel with the message text and uses the sender's display name, after
            // stripUsernameCode, as its header.
            GameObject messagePanel = ((guiController)GameObject.Find("LudoGame").GetComponent(typeof(guiController))).chatMessage;
            messagePanel.SetActive(true);
            ((UILabel)GameObject.Find("Panel-Chat/Label-Message").GetComponent(typeof(UILabel))).text = messageData;
            string senderName = playerIdToUsername((int)senderId);
            senderName = ((guiController)this.ludoGameGO.GetComponent(typeof(guiController))).stripUsernameCode(senderName);
            ((UILabel)GameObject.Find("Panel-Chat/Label-Header").GetComponent(typeof(UILabel))).text = senderName + ":";
        }
    }

    /// <summary>
    /// Has no room check. It shows the requester panel by moving it to y = 0 and labels it with the
    /// requester's name and the localized request text.
    /// </summary>
    public virtual void rematchRequest(uint roomId, uint senderId, string messageData)
    {
        string requestingPlayerUsernameWithTag = playerIdToUsername((int)senderId);
        Vector3 requesterPosition = GameObject.Find("GameRematchRequester").transform.localPosition;
        requesterPosition.y = 0;
        GameObject.Find("GameRematchRequester").transform.localPosition = requesterPosition;
        ((UILabel)(GameObject.Find("GameRematchRequester/Label").GetComponent(typeof(UILabel)))).text = ((guiController)(this.ludoGameGO.GetComponent(typeof(guiController)))).stripUsernameCode(requestingPlayerUsernameWithTag) + " " + LocalizationManager.GetTermTranslation("GAMEREMATCHREQUESTER");
    }

    /// <summary>
    /// A rematch start is ignored while a game is still running.
    /// </summary>
    public virtual void startRematch(uint roomId, uint senderId, string messageData)
    {
        if (!LudoGame.gameActive)
        {
            GameObject.Find("LudoGame").SendMessage("initOnlineGame");
        }
    }

    /// <summary>
    /// Handles two fixed pause keywords; any other payload is shown as-is in the quick-message
    /// panel.
    /// </summary>
    public virtual void infoMessage(uint roomId, uint senderId, string messageData)
    {
        Hashtable panelArgs = null;
        if (messageData == "playerPausedGame")
        {
            pausedPlayerUsername = playerIdToUsername((int)senderId);
            pausedPlayerUsername = ((guiController)(this.ludoGameGO.GetComponent(typeof(guiController)))).stripUsernameCode(pausedPlayerUsername);
            messageData = pausedPlayerUsername + " " + LocalizationManager.GetTermTranslation("PAUSE_PAUSED");
            // Opens a 60-second timer panel that reports back to pauseRequesterFinished on this
            // object. opponentInPause then stays true until a playerPauseFinish message arrives.
            panelArgs = new Boo.Lang.Hash { { "Info", messageData }, { "Time", 60 }, { "Go", this.gameObject }, { "Func", "pauseRequesterFinished" } };
            GameObject.Find("Panel-RequesterTimer").SendMessage("open", panelArgs);
            ((LudoGame)this.ludoGameGO.GetComponent(typeof(LudoGame))).opponentInPause = true;
        }
        else
        {
            if (messageData == "playerPauseFinish")
            {
                GameObject.Find("Panel-RequesterTimer").SendMessage("endTimer");
                ((LudoGame)this.ludoGameGO.GetComponent(typeof(LudoGame))).opponentInPause = false;
            }
            else
            {
                panelArgs = new Boo.Lang.Hash { { "Info", messageData }, { "Placement", "Left" } };
                GameObject.Find("Panel-QuickMessage").SendMessage("open", panelArgs);
            }
        }
    }

    /// <summary>
    /// Runs when the pause timer panel closes. Only a timeout leaves the room and ends the game,
    /// naming the paused player.
    /// </summary>
    public virtual void pauseRequesterFinished(bool timedOut)
    {
        if (timedOut)
        {
            GameObject ludoGame = GameObject.Find("LudoGame");
            ((OnlinePlay)ludoGame.GetComponent(typeof(OnlinePlay))).leaveMyRoom();
            ludoGame.SendMessage("gameOverOnline", pausedPlayerUsername);
        }
    }

    /// <summary>
    /// players is keyed by server player id. Each value is enumerated as key/value pairs, where a
    /// "charname" key carries that player's character name.
    /// </summary>
    public virtual void prepareOnlineGame(Hashtable players)
    {
        clearOnlineGame();
        int j = 0;
        for (j = 0; j < 4; j++)
        {
            ((LudoGame)this.ludoGameGO.GetComponent(typeof(LudoGame))).playerCharacterName[j] = String.Empty;
        }
        ((LudoGame)this.ludoGameGO.GetComponent(typeof(LudoGame))).playMode = "Online";
        string sourceCharacterName = ((guiController)ludoGameGO.GetComponent(typeof(guiController))).onlineCharacterName;
        // The character name is taken from the GUI choice first, then from stored player data, and
        // finally the default "Leo" if nothing is stored.
        if (sourceCharacterName == String.Empty)
        {
            sourceCharacterName = (string)SIS.DBManager.GetPlayerData("onlineCharacterName");
        }
        if (sourceCharacterName == null)
        {
            sourceCharacterName = "Leo";
        }
        int myColorId = ((guiController)ludoGameGO.GetComponent(typeof(guiController))).onlineColorID;
        ((LudoGame)this.ludoGameGO.GetComponent(typeof(LudoGame))).myID = myColorId;
        ((LudoGame)this.ludoGameGO.GetComponent(typeof(LudoGame))).playerCharacterName[myColorId] = sourceCharacterName;
        onlineIds[myColorId] = (int)OnlinePlay.myPlayerId;
        onlineUsernames[myColorId] = OnlinePlay.username;
        onlineCharacterName[myColorId] = sourceCharacterName;
        // The opponent's seat is the one opposite the local color: add 2 and wrap past 3. For
        // example, color 3 gives 5, which wraps to 1.
        int onlinePlayerColorId = myColorId + 2;
        if (onlinePlayerColorId >= 4)
        {
            onlinePlayerColorId -= 4;
        }
        foreach (DictionaryEntry player in players)
        {
            if (!RuntimeServices.EqualityOperator(player.Key, OnlinePlay.myPlayerId))
            {
                onlineIds[onlinePlayerColorId] = RuntimeServices.UnboxInt32(player.Key);
                onlineUsernames[onlinePlayerColorId] = playerIdToUsername(RuntimeServices.UnboxInt32(player.Key));
                // An opponent who is not a friend gets the name from the server.
                if (onlineUsernames[onlinePlayerColorId] == String.Empty)
                {
                    int seat = onlinePlayerColorId;
                    int id = onlineIds[seat];
                    // The account lookup replies later. The callback writes the name only if the
                    // seat still holds the same id, so a reply that arrives after the table was
                    // cleared or reseated changes nothing.
                    ServerPlayer.GetAccount((uint)id, delegate(Protocol.Account acc)
                    {
                        if (acc != null && onlineIds[seat] == id)
                            onlineUsernames[seat] = acc.Id;
                    });
                }
                onlinePlayers++;
                // The character name is checked against the character list, falling back if it is
                // unknown. The result is stored for this seat.
                foreach (DictionaryEntry kvp in (IEnumerable)player.Value)
                {
                    if (RuntimeServices.EqualityOperator(kvp.Key, "charname"))
                    {
                        changePlayerCharacterName(onlinePlayerColorId, (string)RuntimeServices.Coerce(kvp.Value, typeof(string)));
                    }
                }
            }
        }
        // Copies every opponent seat's character name into LudoGame; the local seat was already
        // set above.
        for (j = 0; j < 4; j++)
        {
            if ((onlineIds[j] > -1) && (onlineIds[j] != OnlinePlay.myPlayerId))
            {
                ((LudoGame)this.ludoGameGO.GetComponent(typeof(LudoGame))).playerCharacterName[j] = onlineCharacterName[j];
            }
        }
        // The other clients receive these values through their own updatePlayerData and use them
        // to fill this player's seat.
        checkCharNames = true;
        ServerRoom.SetPlayerValue(OnlinePlay.myRoomId, "charname", sourceCharacterName);
        string myGameVersion = ((GameFunctions)GameObject.Find("GameFunctions").GetComponent(typeof(GameFunctions))).versionName;
        ServerRoom.SetPlayerValue(OnlinePlay.myRoomId, "version", myGameVersion);
    }

    /// <summary>
    /// Counts the filled name slots in LudoGame, not in the local table. It starts the game only
    /// when the count exactly equals OnlinePlay.requiredPlayers, and it clears the flag first so
    /// initOnlineGame runs once.
    /// </summary>
    public virtual void checkIfAllCharacterNamesArePresent()
    {
        int numFound = 0;
        int j = 0;
        for (j = 0; j < 4; j++)
        {
            if (((LudoGame)this.ludoGameGO.GetComponent(typeof(LudoGame))).playerCharacterName[j] != String.Empty)
            {
                numFound++;
            }
        }
        if (numFound == OnlinePlay.requiredPlayers)
        {
            checkCharNames = false;
            ludoGameGO.SendMessage("initOnlineGame");
        }
    }

    /// <summary>
    /// Scans all four seats and returns the last match, or -1 if there is none. An argument of -1
    /// matches the last empty seat.
    /// </summary>
    public virtual int getPlayerColorId(int playerId)
    {
        int colorId = -1;
        int i = 0;
        for (i = 0; i < 4; i++)
        {
            if (onlineIds[i] == playerId)
            {
                colorId = i;
            }
        }
        return colorId;
    }

    /// <summary>
    /// Does nothing when the seat already has this name. A name missing from CharacterList shows an
    /// info panel and is replaced with tutorialChooseCharacters[1]. After any change, every
    /// opponent seat is copied into LudoGame again.
    /// </summary>
    public virtual void changePlayerCharacterName(int colorId, string charName)
    {
        if (onlineCharacterName[colorId] != charName)
        {
            CharacterList characterList = ((CharacterList)GameObject.Find("CharacterList").GetComponent(typeof(CharacterList)));
            bool charFound = false;
            int j = 0;
            for (j = 0; j < characterList.characterNames.Length; j++)
            {
                if (charName == characterList.characterNames[j])
                {
                    charFound = true;
                }
            }
            if (charFound)
            {
                onlineCharacterName[colorId] = charName;
            }
            else
            {
                Hashtable panelArgs = new Boo.Lang.Hash { { "Info", LocalizationManager.GetTermTranslation("UPGRADE_CHARNOTFOUND") } };
                GameObject.Find("Panel-RequesterInfoOK").SendMessage("open", panelArgs);
                onlineCharacterName[colorId] = ((Tutorial)GameObject.Find("Tutorial").GetComponent(typeof(Tutorial))).tutorialChooseCharacters[1];
            }
            int i = 0;
            for (i = 0; i < 4; i++)
            {
                if ((onlineIds[i] > -1) && (onlineIds[i] != OnlinePlay.myPlayerId))
                {
                    ((LudoGame)this.ludoGameGO.GetComponent(typeof(LudoGame))).playerCharacterName[i] = onlineCharacterName[i];
                }
            }
        }
    }

    /// <summary>
    /// The friends list is checked first, and the last matching friend wins. Otherwise the name
    /// comes from the player's seat, and the result is empty if the player is in neither.
    /// </summary>
    public virtual string playerIdToUsername(int playerId)
    {
        int j = 0;
        string usernameFound = String.Empty;
        for (j = 0; j < ((OnlinePlay)ludoGameGO.GetComponent(typeof(OnlinePlay))).numFriends; j++)
        {
            if (playerId == ((OnlinePlay)ludoGameGO.GetComponent(typeof(OnlinePlay))).friendsIds[j])
            {
                usernameFound = ((OnlinePlay)ludoGameGO.GetComponent(typeof(OnlinePlay))).friendsNames[j];
            }
        }
        // Not a friend: the name of the seat the player sits in.
        if (usernameFound == String.Empty && getPlayerColorId(playerId) > -1)
            usernameFound = onlineUsernames[getPlayerColorId(playerId)];
        return usernameFound;
    }

    /// <summary>
    /// Only the latest update is kept, so a second update arriving before Update applies the first
    /// one replaces its player id and name. A version entry is checked straight away.
    /// </summary>
    public virtual void updatePlayerData(uint roomId, uint playerId, Hashtable update)
    {
        if (roomId == OnlinePlay.myRoomId)
        {
            playerDataUpdated = true;
            playerDataUpdatedTimer = Time.realtimeSinceStartup + 3.0f;
            playerIdUpdated = (int)playerId;
            foreach (DictionaryEntry kvp in update)
            {
                if (RuntimeServices.EqualityOperator(kvp.Key, "charname"))
                {
                    playerCharNameUpdated = (string)RuntimeServices.Coerce(kvp.Value, typeof(string));
                }
                if (RuntimeServices.EqualityOperator(kvp.Key, "version"))
                {
                    checkVersion((string)RuntimeServices.Coerce(kvp.Value, typeof(string)));
                }
            }
        }
        else
        {
            // Updates for any other room are only logged.
            Debug.Log("UpdatePlayerData: Data for another room (room: " + roomId + ")");
        }
    }

    /// <summary>
    /// Only logs the opponent's version; no comparison is made.
    /// </summary>
    public virtual void checkVersion(string versionName)
    {
        Debug.Log("XXX versionName oponent: " + versionName);
    }
}
