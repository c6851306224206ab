/*
 * Runs a four-seat Ludo match in Unity. Start builds sixteen pawns, four per seat at index
 * seat*4+slot, and loads a board scene additively; the scene callbacks find the home squares again
 * whenever a board loads. startLudoGame resets the fields, either resumes a saved local game or
 * sends the pawns home, and hands the turn to setPlayerTurn, which starts a dice throw. setDiceNum
 * takes the roll, marks the pawns that can move, then ends the turn, lets doComputerTurn choose a
 * pawn, or waits for taps in On_TouchStart. playerTurnOver records finishing places and either
 * repeats the turn on a six or moves on through nextPlayer until gameOver; online play acts only
 * for the local seat myID and relays dice values and turn ends as room messages.
 */
using UnityEngine;
using SimpleJSON;
using System.Collections;
using Boo.Lang;
using UnityEngine.SceneManagement;
using I2.Loc;
using UnityEngine.Analytics;
using System.Collections.Generic;
using SIS;

[System.Serializable]
public partial class LudoGame : MonoBehaviour 
{
	public GameObject characterPrefab;
	public GameObject mainCamera;
	public static int characterSet = 1;
	/// <summary>
	/// Filled in Start with sixteen pawns; pawn k belongs to seat k / 4 and home slot k % 4, the
	/// layout every seat*4+i lookup below relies on.
	/// </summary>
	public GameObject[] allCharacters;

	/// <summary>
	/// Index into allCharacters of the pawn the player has tapped, or -1 when none is selected; a
	/// second tap on the same index triggers the move.
	/// </summary>
	private int selectedCharacterID = -1;	
	public int curPlayer;
	/// <summary>
	/// Seat order 0 to 3 is Red, Blue, Yellow, Green, set in Start; the colour also names each pawn
	/// object and is compared with a pawn's own colour to tell whose pawn was tapped.
	/// </summary>
	public fieldColorEnum[] playerColor;
	/// <summary>
	/// An empty string marks an unused seat: such seats are skipped when counting players, choosing
	/// the next turn and placing pawns.
	/// </summary>
	public string[] playerCharacterName;
	public GameObject[] homeBase;
	public int[] charsInGoal;
	/// <summary>
	/// 0 means the seat is still playing; otherwise the finishing place, handed out from
	/// nextWinPosition starting at 1.
	/// </summary>
	public int[] winPosition;
	public int nextWinPosition;
	public bool[] computerPlayer;
	public bool[] tryCharPaid;
	/// <summary>
	/// Compared only against "Local" and "Online"; online code paths act only when curPlayer equals
	/// myID.
	/// </summary>
	public string playMode = "";
	/// <summary>
	/// -1 means no path preview is shown; otherwise the first path index lit by showDecals, with
	/// decalRemoveCount fields after it, so hideDecals can stop the same fields later.
	/// </summary>
	private int decalRemoveStartIndex;
	private int decalRemoveCount;
	/// <summary>
	/// doComputerTurn compares this with 1 and 3: below 3 it prefers pawns on index 0, above 1 it
	/// moves the most advanced pawn, and at 1 the least advanced.
	/// </summary>
	public int AIDifficulty = 1;


	/// <summary>
	/// While true in a local game, playerTurnOver does not advance the turn and sets
	/// turnOverOnExitPause instead; continueGameFromPause then finishes that turn.
	/// </summary>
	public bool gamePaused = true; 
	public static bool gameActive;
	public bool turnOverOnExitPause;
	public OrbitCam orbitCam;
	public string orbitCamMode = "Side"; // Corner, Side
	public bool camFreeMoveEnable;

	public GameObject dice;
	/// <summary>
	/// 0 until the current turn's die has been read; setPlayerTurn resets it, On_TouchStart allows
	/// a throw only at 0 and allows choosing a pawn only above 0.
	/// </summary>
	public int diceNum = 0;
	public bool testingMode;
	public int testingDiceNum = 0;
	public bool testingGoGoal = false;
	public bool testingFixedPos = false;

	public bool manualThrowDiceHuman = true;
	/// <summary>
	/// Human seats still playing; at exactly 1 the ad counter runs, above 1 the camera turns to
	/// each human whose turn starts.
	/// </summary>
	private int humanPlayersLeft;

	/// <summary>
	/// Sixes rolled in a row by the current seat; nextPlayer resets it, and the third six ends the
	/// turn without a move.
	/// </summary>
	private int dice6inARow = 0;

	public int myID;
	public bool playerDisconnected;
	public bool opponentInPause;

	/// <summary>
	/// Snow timers in seconds for board 4: _snowOff counts down to the next snowfall and _snowOn
	/// counts down its length.
	/// </summary>
	private bool _snowing = false;
	private float _snowOff;
	private float _snowOn;

	public GameObject snowParticleGO;
	public CharacterList characterList;

	/// <summary>
	/// Set once a human pawn has been sent moving; it blocks further pawn taps until playerTurnOver
	/// clears it.
	/// </summary>
	private bool youHaveMoved = false;
	private int showInGameAdCounter  = 0;
	/// <summary>
	/// Makes the stored "BoardTested" count rise at most once per match, however often boards
	/// change.
	/// </summary>
	private bool boardTestedThisRound = false;
	public static int boardMaxTestAmaount = 10;
	/// <summary>
	/// Build index of the loaded board scene; 1 and 5 need no purchase in changeBoard, and 4 runs
	/// the snow cycle in Update.
	/// </summary>
	private int activeBoard = 1;

	public RuntimeAnimatorController animalAnimations;



	public LudoGame()
	{


	}

	public virtual void Start ()
	{

		// The orbit camera is read once here and used by the swipe handler; setCameraToPlayerPos
		// fetches it again from mainCamera.
		orbitCam = (OrbitCam)mainCamera.GetComponent(typeof(OrbitCam));
		playerColor = new fieldColorEnum[4];
		playerCharacterName = new string[4];
		homeBase = new GameObject[4];
		charsInGoal = new int[4];
		winPosition = new int[4];
		allCharacters = new GameObject[16];
		computerPlayer = new bool[4];
		tryCharPaid = new bool[4];
		
		playerColor[0] = fieldColorEnum.Red;
		playerColor[1] = fieldColorEnum.Blue;
		playerColor[2] = fieldColorEnum.Yellow;
		playerColor[3] = fieldColorEnum.Green;
		
		setHomeBases();
		int i = 0;
		int j = 0;
		int k = 0;
		string name = null;
		
		for (i = 0; i < 4; i++)
		{
			if (playerCharacterName[i] == null) playerCharacterName[i] = "";
			tryCharPaid[i] = false;
		}
		
		for (i = 0; i < 4; i++)
		{
			for (j = 0; j < 4; j++)
			{
				// Pawn index from seat and slot, for example seat 2 (Yellow), slot 3 gives k = 11.
				k = i * 4 + j;
				allCharacters[k] = (GameObject)Instantiate(characterPrefab, Vector3.zero, Quaternion.identity);
				name = "Character " + playerColor[i].ToString() + " " + j;
				allCharacters[k].name = name;
				((characterController)allCharacters[k].GetComponent(typeof(characterController))).playerColor = playerColor[i];
				((characterController)allCharacters[k].GetComponent(typeof(characterController))).myHomeID = j;

				// The pawn's child "0" gets the two-digit index as its name, so 7 becomes "07";
				// On_TouchStart reads that name back with int.Parse, and its length check of 2
				// depends on the padding.
				if (k < 10)
					GameObject.Find(name + "/0").name = "0" + k;
				else
					GameObject.Find(name + "/0").name =""+ k;

				// The arrow child is named the same way, "Arrow07" or "Arrow11", always seven
				// characters so On_TouchStart can parse the index from character 5 on.
				if (k<10)
					GameObject.Find(name + "/Arrow/Arrow").name = "Arrow0" + k;
				else
					GameObject.Find(name + "/Arrow/Arrow").name = "Arrow" + k;
				
				((characterController)allCharacters[k].GetComponent(typeof(characterController))).initCharacter();
			}
		}

		// Camera preferences kept across sessions; camFreeMoveEnable is stored as an int, where 0
		// is off and any other value on.
		if (PlayerPrefs.HasKey("orbitCamMode")) orbitCamMode = PlayerPrefs.GetString("orbitCamMode");
		if (PlayerPrefs.HasKey("camFreeMoveEnable"))
		{
			i = PlayerPrefs.GetInt("camFreeMoveEnable");
			if (i == 0) camFreeMoveEnable = false;
			else camFreeMoveEnable = true;
		}

		// The stored board number selects the board scene by build index; a stored 0 falls back to
		// board 5.
		int boardNR = DBManager.GetPlayerData("Board").AsInt;
		if (boardNR == 0) boardNR = 5;
		activeBoard = boardNR;
		// The board is loaded only when this is the sole open scene, so a board that is already
		// loaded is not stacked with a second one.
		if (SceneManager.sceneCount == 1) SceneManager.LoadScene(boardNR, LoadSceneMode.Additive);
	}


	/// <summary>
	/// Each handler added here is removed in OnDisable, so a disabled object gets no touch or scene
	/// events.
	/// </summary>
	public virtual void OnEnable() 
	{
		EasyTouch.On_TouchStart += On_TouchStart;
		EasyTouch.On_Swipe += On_Swipe;
		SceneManager.sceneLoaded += afterLoadingBoard;
		SceneManager.sceneUnloaded += afterUnloadingBoard;
		SceneManager.activeSceneChanged += onActiveSceneChanged;
	}
	
	public virtual void OnDisable() 
	{
		EasyTouch.On_TouchStart -= On_TouchStart;
		EasyTouch.On_Swipe -= On_Swipe;
		SceneManager.sceneLoaded -= afterLoadingBoard;
		SceneManager.sceneUnloaded -= afterUnloadingBoard;
		SceneManager.activeSceneChanged -= onActiveSceneChanged;
	}

	public virtual void chageBoardToOriginal()
	{
		changeBoard(1);
	}
	
	public virtual void chageBoardToCandyLand()
	{
		changeBoard(2);
	}

	public virtual void chageBoardToRuins()
	{
		changeBoard(3);
	}

	public virtual void chageBoardToSnowLand()
	{
		// The first snowfall on this board comes after a whole number of seconds from 200 to 599
		// (integer Random.Range excludes its maximum).
		_snowOff = Random.Range(200,600);
		changeBoard(4);
	}

	public virtual void changeBoardToPumpkinFarm()
	{
		changeBoard(5);
	} 
	
	/// <summary>
	/// Acts only while a board scene sits at scene slot 1 and differs from id. Boards 1 and 5
	/// always load; any other loads only while the stored test count is below boardMaxTestAmaount
	/// or the premium boards are purchased, and otherwise the purchase panel opens.
	/// </summary>
	public virtual void changeBoard(int id)
	{
		if (SceneManager.sceneCount > 1)
		{
			if (SceneManager.GetSceneAt(1).buildIndex != id)
			{
				if (id==1 || id==5)
				{
					loadBoard(id);
				}
				else if (DBManager.GetPlayerData("BoardTested").AsInt<boardMaxTestAmaount || DBManager.isPurchased("com.dormeza.ludo3d.unlockpremiumboards"))
				{
					loadBoard(id);
					if (DBManager.isPurchased("com.dormeza.ludo3d.unlockpremiumboards")) Analytics.CustomEvent("BoardChange-Purchased-"+id);
					else Analytics.CustomEvent("BoardChange-Testing"+id);
					switch(id)
					{
					case 1:
					{
						break;
					}
					case 5:
					{
						break;
					}
						default:
						{
							// Premium boards tried without purchase add to the stored test count
							// once per match, guarded by boardTestedThisRound.
							if (!boardTestedThisRound) addBoardTestedCount();
							break;
						}
					}
					
				}
				else
				{
					Hashtable ht = new Hashtable();
					GameObject.Find("Panel-BuyPremiumBoards").SendMessage("open", ht);
				}
		
			}
			else Debug.Log("This Scene is already Loaded");
		}
	}

	/// <summary>
	/// Snow is stopped first so its particles do not carry over. The old board at slot 1 is
	/// unloaded asynchronously while the new one loads additively, and the choice is saved so Start
	/// reopens it; the home bases are refreshed in afterLoadingBoard once the new scene has loaded.
	/// </summary>
	public virtual void loadBoard(int id)
	{
		turnOffSnowIfInSnowLand();
		activeBoard = id;
		SceneManager.UnloadSceneAsync(SceneManager.GetSceneAt(1).buildIndex);
		SceneManager.LoadScene(id, LoadSceneMode.Additive);
		DBManager.SetPlayerData("Board", new JSONData(id));
		DBManager.Save();
	}


	public virtual void addBoardTestedCount()
	{
		int n = DBManager.GetPlayerData("BoardTested").AsInt;
		n++;
		DBManager.SetPlayerData("BoardTested", new JSONData(n));
		DBManager.Save();
		boardTestedThisRound = true;
	}

	/// <summary>
	/// Any scene except the main "LudoGame" scene counts as a board, so its start squares replace
	/// the entries in homeBase.
	/// </summary>
	public virtual void afterLoadingBoard(Scene scene, LoadSceneMode mode)
	{
		
		Debug.Log("Scene Loaded: " + scene.name + " - Using Mode: "+mode + " - SceneManager.sceneCount: " + SceneManager.sceneCount);
		if (scene.name != "LudoGame")
		{
			setHomeBases();
		}
	}
	
	public virtual void afterUnloadingBoard(Scene scene)
	{
		
		Debug.Log("Scene Unloaded: " + scene.name);
	}
	
	public virtual void activeSceneChanged()
	{
		Debug.Log("Active Scene Changed to: " + SceneManager.GetActiveScene().name);
	}

	private void onActiveSceneChanged(Scene previousScene, Scene newScene)
	{
		activeSceneChanged();
	}
	
	/// <summary>
	/// GameObject.Find returns null when no active object has the name, so these entries stay null
	/// until a board scene with the four start squares is loaded.
	/// </summary>
	public virtual void setHomeBases()
	{
		homeBase[0] = GameObject.Find("start_square_red");
		homeBase[1] = GameObject.Find("start_square_blue");
		homeBase[2] = GameObject.Find("start_square_yellow");
		homeBase[3] = GameObject.Find("start_square_green");

	}

	/// <summary>
	/// Returns the match to a resting state: every pawn is reset, then any path preview, home
	/// flash, selection particles and open requester timer are switched off, and the pause and snow
	/// state are cleared.
	/// </summary>
	public virtual void exitGame()
	{

		gameActive = false;
		int i = 0;
		int j = 0;
		string name = null;
		
		for (i = 0; i < 4; i++)
		{
			for (j = 0; j < 4; j++)
			{
				name = "Character " + playerColor[i].ToString() + " " + j;
				GameObject.Find(name).SendMessage("reset", true);
			}
		}
		
		// hideDecals reads the stored start index, so it runs only while a preview is shown.
		if (decalRemoveStartIndex != -1)
			hideDecals(selectedCharacterID);
		
		((homeFlash)homeBase[curPlayer].GetComponent(typeof(homeFlash))).flash = false;
		if (selectedCharacterID>-1)
			((ParticleEmitter)allCharacters[selectedCharacterID].transform.GetChild(2).GetComponent(typeof(ParticleEmitter))).emit = false;
		GameObject requesterTimer = GameObject.Find("RequesterTimer");
		if (requesterTimer != null )
		{
			requesterTimer = GameObject.Find("Panel-RequesterTimer");
			((RequesterTimer)requesterTimer.GetComponent(typeof(RequesterTimer))).timerActive = false;
			requesterTimer.SendMessage("endCloseRequester");
		}
		opponentInPause = false;
		turnOverOnExitPause = false;
		turnOffSnowIfInSnowLand();
	}

	/// <summary>
	/// Order matters here: fields are restarted and pawns placed before the counters are reset, and
	/// setPlayerTurn runs last so it sees the new humanPlayersLeft and fresh board state.
	/// </summary>
	public virtual void startLudoGame()
	{
		int i = 0;
		
		((guiController)gameObject.GetComponent(typeof(guiController))).BG.SetActive(false);
		((guiController)gameObject.GetComponent(typeof(guiController))).inGamePanels.SetActive(true);
		((guiController)gameObject.GetComponent(typeof(guiController))).inGameMenu.SetActive(true);
		((OrbitCam)GameObject.Find("Main Camera").GetComponent(typeof(OrbitCam))).enabled = true;
		if (playMode=="Local")
			((guiController)gameObject.GetComponent(typeof(guiController))).inGameChatButton.SetActive(false);
		else
			((guiController)gameObject.GetComponent(typeof(guiController))).inGameChatButton.SetActive(true);
		
		for (i = 0; i < 4; i++)
			tryCharPaid[i] = false;
		
		Transform fields = GameObject.Find("Fields").transform;
		for (i = 0; i < fields.childCount; i++)
			((FieldStatus)fields.GetChild(i).gameObject.GetComponent(typeof(FieldStatus))).restart();

		
		// A saved local game is used once: loadLocalGame deletes SG_Present, so the next start
		// begins a fresh game. Only a local game resumes it.
		if (PlayerPrefs.HasKey("SG_Present") && playMode == "Local")
			loadLocalGame();
		else
			initCharacters();
		
		// Per-match counters; nextWinPosition 1 means the first seat to finish takes first place.
		decalRemoveStartIndex = -1;
		nextWinPosition = 1;
		humanPlayersLeft = 0;
		showInGameAdCounter = 0;
		for (i = 0; i < 4; i++)
		{
			charsInGoal[i] = 0;
			winPosition[i] = 0;
			((homeFlash)homeBase[i].GetComponent(typeof(homeFlash))).flash = false;
			// Only occupied, human-controlled seats count toward humanPlayersLeft.
			if (playerCharacterName[i] != "" && !computerPlayer[i]) humanPlayersLeft++;
			
		}
		
		((diceControl)dice.GetComponent(typeof(diceControl))).diceRollFast = false;
		gamePaused = false;
		turnOverOnExitPause = false;
		dice.SetActive(true);
		// curPlayer is whatever was set before the match began, or the seat restored by
		// loadLocalGame.
		setPlayerTurn(curPlayer);
		setCamPos();
		gameActive = true;
		playerDisconnected = false;
		opponentInPause = false;
		((diceControl)GameObject.Find("DiceControl").GetComponent(typeof(diceControl))).lockDice = false;
		Analytics.CustomEvent("GameStarted-"+playMode);
		youHaveMoved = false;
		dice6inARow = 0;
		boardTestedThisRound = false;
		// A premium board tried without a purchase is swapped back to board 1 when the next match
		// starts.
		if (activeBoard!= 1 && activeBoard != 5 && !DBManager.isPurchased("com.dormeza.ludo3d.unlockpremiumboards")) loadBoard(1);

	}

	/// <summary>
	/// Occupied seats get their character model and go home, or in testing with fixed positions a
	/// few pawns start on set path indices; pawns of empty seats are reset.
	/// </summary>
	public virtual void initCharacters()
	{
		int i = 0;
		int j = 0;
		string name = null;
		
		for (i = 0; i < 4; i++)
		{
			for (j = 0; j < 4; j++)
			{
				name = "Character " + playerColor[i].ToString() + " " + j;
				if (playerCharacterName[i] != "")
				{
					spawnCharacterIfNeeded(name,i);

					if (testingMode && testingFixedPos)
					{
						
						if (i == 0 && j == 0) GameObject.Find(name).SendMessage("setCharacterPosition", 1);
						else if (i == 0 && j == 1) GameObject.Find(name).SendMessage("setCharacterPosition", 5);
						else if (i == 2 && j == 0) GameObject.Find(name).SendMessage("setCharacterPosition", 28);
						else if (i == 2 && j == 1) GameObject.Find(name).SendMessage("setCharacterPosition", 32);
						else if (i == 2 && j == 2) GameObject.Find(name).SendMessage("setCharacterPosition", 1);
						else GameObject.Find(name).SendMessage("goHome");
						
					}
					else GameObject.Find(name).SendMessage("goHome");

				}
				else GameObject.Find(name).SendMessage("reset", true);
			}
		}
		
	}



	/// <summary>
	/// Child 3's name records which character model the pawn carries, so the model is rebuilt only
	/// when the seat's character changed. The old model, expected as child 5, is destroyed, and the
	/// new one gets the shared animator controller and an animationController linked back to the
	/// pawn.
	/// </summary>
	public virtual void spawnCharacterIfNeeded(string objName, int playerId)
	{

		GameObject go = null;
		GameObject animationGo = null;
		go = GameObject.Find(objName);
		if (go.transform.GetChild(3).name != playerCharacterName[playerId])
		{
			go.transform.GetChild(3).name = playerCharacterName[playerId];
			if (go.transform.childCount>5) Destroy(go.transform.GetChild(5).gameObject);
			// characterNameToId gives 0 for an unknown name, so such a seat gets the first prefab.
			int charId = characterNameToId(playerCharacterName[playerId]);
			animationGo = (GameObject)Instantiate(characterList.characterPrefabs[charId], Vector3.zero, Quaternion.identity);
			animationGo.transform.parent = go.transform;
			animationGo.transform.localPosition = Vector3.zero;
			animationGo.transform.localEulerAngles = Vector3.zero;
			animationGo.transform.localScale = Vector3.one;
			((Animator)animationGo.GetComponent(typeof(Animator))).runtimeAnimatorController = animalAnimations;
			animationGo.AddComponent(typeof(animationController));
			((characterController)go.GetComponent(typeof(characterController))).animationGO = animationGo;
			((animationController)animationGo.GetComponent(typeof(animationController))).charCon = (characterController)go.GetComponent(typeof(characterController));
			((animationController)animationGo.GetComponent(typeof(animationController))).myName = go.transform.GetChild(3).name;

			// A freshly built model shows its hat by default, so the hat setting is applied again
			// to every pawn.
			updateSantaHats();

		}
	}

	public virtual void updateSantaHats()
	{
		// Each pawn's character model carries a child "SantaHat", shown only while the Christmas
		// options are on (the stored choice, before ChristmasSettings has read it).
		ChristmasSettings christmas = (ChristmasSettings)((guiController)gameObject.GetComponent(typeof(guiController))).inGamePanels.GetComponent(typeof(ChristmasSettings));
		bool show = christmas.masterEnable && christmas.enableSantaHat;
		// With masterEnable off, show is false from the line above and the stored choice is
		// ignored, so hats stay hidden.
		if (christmas.masterEnable && PlayerPrefs.HasKey("christmasSantaHat")) show = PlayerPrefs.GetInt("christmasSantaHat") == 1;

		for (int i = 0; i < allCharacters.Length; i++)
		{
			if (allCharacters[i] == null) continue;
			GameObject model = ((characterController)allCharacters[i].GetComponent(typeof(characterController))).animationGO;
			if (model == null) continue;
			for (int j = 0; j < model.transform.childCount; j++)
			{
				if (model.transform.GetChild(j).name == "SantaHat") model.transform.GetChild(j).gameObject.SetActive(show);
			}
		}
	}


	/// <summary>
	/// On board 4 during a match, snow alternates between off spells of 200 to 599 seconds and on
	/// spells of 30 to 59 seconds, counted down with Time.deltaTime.
	/// </summary>
	public virtual void Update()
	{

		if (activeBoard == 4 && gameActive)
		{
			if (_snowing)
			{
				_snowOn-=Time.deltaTime;
				if (_snowOn<0)
				{
					_snowing = false;
					_snowOff = Random.Range(200,600);
					snowParticleGO.SetActive(false);
				}

			}
			else
			{
				_snowOff-=Time.deltaTime;
				if (_snowOff<0)
				{
					_snowing = true;
					_snowOn = Random.Range(30,60);
					snowParticleGO.SetActive(true);
				}
				
			}

		}


	}

	public virtual void turnOffSnowIfInSnowLand()
	{
		_snowing=false;
		snowParticleGO.SetActive(false);
	}

	/// <summary>
	/// Scans every name and keeps the last match; with no match the result is 0. characterNames
	/// must be at least as long as characterPrefabs.
	/// </summary>
	public virtual int characterNameToId(string findName)
	{
		int i =0;
		int res = 0;
		for (i = 0; i < characterList.characterPrefabs.Length; i++)
		{
			if (findName == characterList.characterNames[i]) res = i; 
		}
		return res;
	}


	/// <summary>
	/// Coroutine that takes the rolled value and decides what the turn does next; it may wait 0.7
	/// seconds before ending a turn with no possible move.
	/// </summary>
	public virtual IEnumerator setDiceNum(int num)
	{
		Debug.Log("DiceNum=" + num);
		int i = 0;
		diceNum = num;

		// Tutorial steps adjust the roll: at step 11 any roll other than 6 becomes 6 and prompts
		// the tutorial, while a real 6 moves the tutorial on to step 12.
		if (Tutorial.tutor!=99)
		{
			if (Tutorial.tutor ==14) GameObject.Find("Tutorial").SendMessage("doTutorial");
			if (Tutorial.tutor ==11) // Fixer diceNum hvis læringskurve
			{
				if (diceNum != 6)
				{
					diceNum = 6;
					GameObject.Find("Tutorial").SendMessage("doTutorial");
				}
				else
				{
					Tutorial.tutor = 12;
					GameObject.Find("Tutorial").SendMessage("doTutorial");
				}
			}
		}



		// In testing mode a seat with all four pawns home always gets a 6; otherwise
		// testingDiceNum replaces the roll, and testingGoGoal sets it from the last pawn already
		// on the path, for example index 40 gives 56 - 40 = 16.
		if (testingMode)
		{
			int inHomeCount = 0;
			for(i=0;i<4;i++)
			{
				if (((characterController)allCharacters[curPlayer*4+i].GetComponent(typeof(characterController))).currentIndex==-1)
					inHomeCount += 1;
			}	
			if (inHomeCount==4)
				diceNum = 6;
			else
			{
				if (testingDiceNum > 0) diceNum = testingDiceNum;
				if (testingGoGoal)
				{
					for(i=0;i<4;i++)
					{
						if (((characterController)allCharacters[curPlayer*4+i].GetComponent(typeof(characterController))).currentIndex>=0)
							diceNum = 56-((characterController)allCharacters[curPlayer*4+i].GetComponent(typeof(characterController))).currentIndex;
					}	
				
				}
			}
		}
		
		// Example: rolls of 6, 6, 6 in one turn raise the counter to 3, so the third roll shows
		// the message, count stays 0 and the turn ends with no move.
		if (diceNum == 6) dice6inARow++;
		
		int count = 0;
		
		if (dice6inARow >= 3)
		{
			count = 0;
			Hashtable ht = new Hashtable {{"Info",LocalizationManager.GetTermTranslation("6_3TIMES")}, {"Placement","Top"}};
			GameObject.Find("Panel-QuickMessage").SendMessage("open", ht);
		}
		else
		{
			for(i=0; i<4; i++)
			{
				if (canCharacterMove(curPlayer*4 + i)) 
				{
					count+=1;
					// Move markers are shown only to the person who may tap: a local human seat
					// or, online, the local seat.
					if ((playMode == "Local" &&  !computerPlayer[curPlayer]) || curPlayer == myID )
						markCharacterAsMovable(curPlayer*4+i, true);
				}
			}
		}
		
		// Online, the value sent is 0 whenever no pawn can move, instead of the rolled number.
		if (playMode == "Online") 
		{
			
			int sentDiceNum = diceNum;
			if (count == 0) sentDiceNum = 0;
			ServerRoom.RoomMessage(OnlinePlay.myRoomId, "setdicevalue", sentDiceNum + "");
		}

		((homeFlash)homeBase[curPlayer].GetComponent(typeof(homeFlash))).flash = false;
		
		// With no movable pawn the turn ends after 0.7 seconds; online it goes through
		// playerTurnOverOnline, which advances only for the local seat. With moves available, a
		// local computer seat picks its pawn at once.
		if (count == 0)
		{
			yield return new WaitForSeconds(0.7f);
			if (playMode == "Local")
				playerTurnOver();
			else
				playerTurnOverOnline();
		}
		else if (playMode == "Local" && computerPlayer[curPlayer])
			doComputerTurn();




		
	}

	public virtual void clearHomeFlash()
	{
		int i = 0;
		for(i=0; i<4; i++)
			((homeFlash)homeBase[i].GetComponent(typeof(homeFlash))).flash = false;
	}
	
	/// <summary>
	/// Child 1 of the pawn is shown by moving it to local height 0 and hidden by lifting it to 100;
	/// it is not deactivated.
	/// </summary>
	public virtual void markCharacterAsMovable(int cID, bool show)
	{
		int i = 0;

		if (show)
		{
			i = 0;
			Vector3 pos = allCharacters[cID].transform.GetChild(1).transform.localPosition;
			pos.y = i;
			allCharacters[cID].transform.GetChild(1).transform.localPosition = pos;
		}
		else
		{
			int hiddenY = 100;
			Vector3 pos = allCharacters[cID].transform.GetChild(1).transform.localPosition;
			pos.y = hiddenY;
			allCharacters[cID].transform.GetChild(1).transform.localPosition = pos;
		}
	}

	/// <summary>
	/// Finishes a local turn end that arrived during the pause and was deferred by playerTurnOver.
	/// </summary>
	public virtual void continueGameFromPause()
	{
		gamePaused = false;
		if (turnOverOnExitPause && playMode=="Local")
		{
			turnOverOnExitPause = false;
			playerTurnOver();
		}
	}
	
	/// <summary>
	/// Locally the camera faces the first human seat at or after curPlayer in turn order. Example:
	/// curPlayer 2, humans at seats 0 and 3: the scan from offset 3 down to 0 visits seats 1, 0, 3,
	/// 2, and the last match, seat 3, wins. With no human seat it stays on curPlayer.
	/// </summary>
	public virtual void setCamPos()
	{
		int i = 0;
		
		if (playMode == "Local")
		{
			int j = 0;
			int k = curPlayer;
			
			for (i = 3; i > -1; i--)
			{
				j = curPlayer + i;
				if (j > 3) j -= 4;
				if (!computerPlayer[j] && playerCharacterName[j] != "") k = j;
			}
			
			setCameraToPlayerPos(k);
		}
		else setCameraToPlayerPos(myID);
	}

	/// <summary>
	/// Side mode faces seats 0 to 3 at -90, 0, 90 and 180 degrees; Corner mode sits 45 degrees off
	/// those. Other ids leave the rotation unchanged.
	/// </summary>
	public virtual void setCameraToPlayerPos(int id)
	{

		if (orbitCamMode == "Side")
		{
			if (id == 0) ((OrbitCam)mainCamera.GetComponent(typeof(OrbitCam))).Rotation = -90;
			if (id == 1) ((OrbitCam)mainCamera.GetComponent(typeof(OrbitCam))).Rotation = 0;
			if (id == 2) ((OrbitCam)mainCamera.GetComponent(typeof(OrbitCam))).Rotation = 90;
			if (id == 3) ((OrbitCam)mainCamera.GetComponent(typeof(OrbitCam))).Rotation = 180;
		}
		else if (orbitCamMode == "Corner")
		{
			if (id == 0) ((OrbitCam)mainCamera.GetComponent(typeof(OrbitCam))).Rotation = -135;
			if (id == 1) ((OrbitCam)mainCamera.GetComponent(typeof(OrbitCam))).Rotation = -45;
			if (id == 2) ((OrbitCam)mainCamera.GetComponent(typeof(OrbitCam))).Rotation = 45;
			if (id == 3) ((OrbitCam)mainCamera.GetComponent(typeof(OrbitCam))).Rotation = 135;
		}

	}

	/// <summary>
	/// Only the local seat ends its own turn; pawnMoving is cleared for every seat.
	/// </summary>
	public virtual void playerTurnOverOnline()
	{
		if (curPlayer == myID)
			playerTurnOver();
		((LudoOnlineMessages)GameObject.Find("LudoOnlineMessages").GetComponent(typeof(LudoOnlineMessages))).pawnMoving = false;
	}

	/// <summary>
	/// Runs when a turn ends. Pawns in goal are counted, finishers get their places, and the same
	/// seat rolls again after a 6 or the turn passes on. A local game that is paused defers all of
	/// this; an online game never does.
	/// </summary>
	public virtual void playerTurnOver()
	{
		if (!gamePaused || playMode == "Online") 
		{
			youHaveMoved = false;
			int i = 0;
			int j = 0;
			int inGoal = 0;

			for (i = 0; i < 4; i++)
			{
				inGoal = 0;
				if (playerCharacterName[i] != "")
				{
					for (j = 0; j < 4; j++)
					{
						// A pawn counts as in goal when its index is the last entry of its path.
						if (((characterController)allCharacters[i*4+j].GetComponent(typeof(characterController))).currentIndex == ((characterController)allCharacters[i*4+j].GetComponent(typeof(characterController))).playerPath.Length-1)
							inGoal+=1;
					}
				}
				charsInGoal[i] = inGoal; 
			}
			
			for (i = 0; i < 4; i++)
			{
				if (charsInGoal[i] == 4 || (charsInGoal[i] == 1 && testingMode )) // Debug on off
				{
					// A place is given only once per seat; if two seats finish on the same check,
					// the lower seat number gets the better place.
					if (winPosition[i] == 0)
					{
						winPosition[i] = nextWinPosition;
						nextWinPosition++;
						if (!computerPlayer[i]) humanPlayersLeft--; // For å bestemme når kameraet beveges
						
					}
				}
			}
			
			selectedCharacterID = -1;
			
			// Online, only the local seat can earn another roll; a seat that has finished never
			// does, even after a 6.
			if (playMode == "Local" || curPlayer == myID)
			{
				// Starter ny runde med terningekast hvis 6. Nytt som superkast-throw dice6inARow<3.
				if (winPosition[curPlayer] == 0 && diceNum == 6 && dice6inARow<3) 
				{
					setPlayerTurn(curPlayer);
				}
				else nextPlayer();
			}
			else nextPlayer();

		}
		else
		{
			if (gamePaused && !turnOverOnExitPause)
				turnOverOnExitPause = true;
		}
	}

	/// <summary>
	/// Counts occupied seats that have not finished. With more than one, curPlayer steps forward at
	/// most four times, skipping finished and empty seats; for example from seat 3 with seat 0
	/// empty and seat 1 playing, it goes 3, 0, 1. With one or none left the match ends.
	/// </summary>
	public virtual void nextPlayer()
	{
		dice6inARow = 0;

		int i = 0;
		int playersLeft = 0;
		
		for(i=0; i<4; i++)
		{
			if (winPosition[i] == 0 && playerCharacterName[i]!="")
				playersLeft+=1;
		}
		if (playersLeft > 1)
		{
			// Online, the local seat announces the end of its turn before the turn advances here.
			if (playMode == "Online" && curPlayer == myID)
				ServerRoom.RoomMessage(OnlinePlay.myRoomId, "turnover", "");
			
			bool found = false;
			for (i = 0; i < 4; i++)
			{
				if (!found) 
				{
					curPlayer++;
					if (curPlayer > 3) curPlayer = 0;
					
					if (winPosition[curPlayer] == 0 && playerCharacterName[curPlayer]!="") found = true;
				}
				
			}

			if (found)
				setPlayerTurn(curPlayer);
			else
				UnityEngine.Debug.Log("Dette skal ikke skje: Nextplayer ikke funnet!");

		}
		else
		{
			if (playMode == "Online" && curPlayer == myID)
				ServerRoom.RoomMessage(OnlinePlay.myRoomId, "turnover", "");
			gameOver();
		}


	}

	/// <summary>
	/// diceNum goes back to 0 so a new throw is allowed. The toss-again option is enabled when
	/// every pawn of the seat is home or in goal, except at tutorial step 10.
	/// </summary>
	public virtual void setPlayerTurn(int id)
	{
		curPlayer = id;
		bool tossAgain = false;
		diceNum = 0;

		if (Tutorial.tutor != 10)
		{
			if (allInHomeOrGoal()) tossAgain = true;
		}
		
		((diceControl)dice.GetComponent(typeof(diceControl))).enableTossAgain = tossAgain;



		if (playMode == "Local")
		{
			// Computer seats throw at once with the fast roll; humans get a dice they throw
			// themselves, or an automatic throw when manualThrowDiceHuman is off.
			if (computerPlayer[curPlayer])
			{
				// Computer dice throw goes here
				((diceControl)dice.GetComponent(typeof(diceControl))).diceRollFast = true;
				dice.SendMessage("throwDice", playerColor[curPlayer]);
			}	
			else
			{
				// With a single human left, every 16th turn of a human seat asks GameFunctions to
				// show an ad.
				if (humanPlayersLeft==1) 
				{
					showInGameAdCounter++;
					if (showInGameAdCounter >= 16)
					{
						showInGameAdCounter = 0;
						GameObject.Find("GameFunctions").SendMessage("showAd","INGAME");
					}
				}

				((diceControl)dice.GetComponent(typeof(diceControl))).diceRollFast = false;
				if (manualThrowDiceHuman) dice.SendMessage("initDice", playerColor[curPlayer]);
				else dice.SendMessage("throwDice", playerColor[curPlayer]);
			}	

			//Force camera to humanPlayer if human
			if (!computerPlayer[curPlayer] && humanPlayersLeft>1)
				setCameraToPlayerPos(curPlayer);
		}
		else if (id == myID)
		{
				((diceControl)dice.GetComponent(typeof(diceControl))).diceRollFast = false;
				// Online, only the local seat prepares or throws the dice; other seats' rolls
				// arrive elsewhere.
				if (manualThrowDiceHuman) dice.SendMessage("initDice", playerColor[curPlayer]);
				else dice.SendMessage("throwDice", playerColor[curPlayer]);
		}
		// Exactly one home base flashes, the current seat's.
		clearHomeFlash();
		((homeFlash)homeBase[curPlayer].GetComponent(typeof(homeFlash))).flash = true;
		
	}

	/// <summary>
	/// True when all four pawns of curPlayer are at home (index -1) or on the last path index.
	/// </summary>
	public virtual bool allInHomeOrGoal()
	{
		int i =0;
		int allIn = 0;
		bool allHomeOrGoal = false;

		for (i = 0; i < 4; i++)
		{
			if (((characterController)allCharacters[curPlayer * 4 + i].GetComponent(typeof(characterController))).currentIndex == -1 || ((characterController)allCharacters[curPlayer * 4 + i].GetComponent(typeof(characterController))).currentIndex == ((characterController)allCharacters[curPlayer * 4 + i].GetComponent(typeof(characterController))).playerPath.Length - 1)
				allIn++;
		}
		if (allIn == 4) allHomeOrGoal = true; 
		return allHomeOrGoal;
	}

	/// <summary>
	/// A home pawn (index -1) counts one step, to index 0, and may leave only on a 6. The target
	/// must lie on the path; landing exactly on the last index is always allowed. Any other target
	/// field that is not neutral blocks the move when its colour is the current seat's or equals
	/// its gameBoardColor. Example: a pawn at 10 with a 4 is checked against field 14.
	/// </summary>
	public virtual bool canCharacterMove(int cID)
	{
		bool move = true;
		int steps = diceNum;
		int pawnsCurrentIndex = ((characterController)allCharacters[cID].GetComponent(typeof(characterController))).currentIndex;

		if (pawnsCurrentIndex == -1)
			steps = 1;
		
		if (pawnsCurrentIndex + steps < ((characterController)allCharacters[cID].GetComponent(typeof(characterController))).playerPath.Length)
		{
			if (pawnsCurrentIndex == -1 && diceNum != 6) move =  false; // out + dice != 6
			else
			{
				if (pawnsCurrentIndex + steps != ((characterController)allCharacters[cID].GetComponent(typeof(characterController))).playerPath.Length-1)
				{
					Transform field = ((characterController)allCharacters[cID].GetComponent(typeof(characterController))).playerPath[pawnsCurrentIndex + steps];
									
					if ( ((FieldStatus)field.GetComponent(typeof(FieldStatus))).fieldColor != fieldColorEnum.Neutral)
					{
						
						if (((FieldStatus)field.GetComponent(typeof(FieldStatus))).fieldColor == playerColor[curPlayer])
							move = false;	
						else if (((FieldStatus)field.GetComponent(typeof(FieldStatus))).fieldColor == ((FieldStatus)field.GetComponent(typeof(FieldStatus))).gameBoardColor)
							move = false;
					}	
				}
			}
		}
		else move = false;
		
		return move;
	}

	/// <summary>
	/// Every seat still playing gets the current nextWinPosition without it rising, so all of them
	/// share the same place; then the board is reset and the results shown.
	/// </summary>
	public virtual void gameOver()
	{
		int i = 0;
		gameActive = false;

		for(i = 0; i < 4; i++)
		{
			if (playerCharacterName[i] != "" && winPosition[i] == 0)
				winPosition[i] = nextWinPosition;
		}

		exitGame();
		((guiController)gameObject.GetComponent(typeof(guiController))).showResults();
	}

	/// <summary>
	/// Coroutine run when another user leaves. In an active match the local seat takes the next
	/// place, the restart and chat buttons are hidden, and after 2 seconds gameOver places everyone
	/// else.
	/// </summary>
	public virtual IEnumerator gameOverOnline(string username)
	{
		playerDisconnected = true;
		string message = ((guiController)gameObject.GetComponent(typeof(guiController))).stripUsernameCode(username) + " " + LocalizationManager.GetTermTranslation("LEFTROOM");
		gameObject.SendMessage("showMessage", message);
		
		if (gameActive)
		{
			winPosition[myID] = nextWinPosition;
			nextWinPosition++;
			hideResultOnlineButtons();
			yield return new WaitForSeconds(2.0f);
			gameOver();
		}
		else
		{
			hideResultOnlineButtons();
		}
	}
	
	public virtual void gameOverOnlineLooser()
	{
		
	}

	/// <summary>
	/// Each button is moved off-screen to y -5000 rather than deactivated; a missing button is
	/// skipped.
	/// </summary>
	public virtual void hideResultOnlineButtons()
	{
		GameObject go = GameObject.Find("Panel-ResultButtons/Restart");
		if (go != null )
		{
			Vector3 pos = go.transform.localPosition;
			pos.y = -5000;
			go.transform.localPosition = pos;
		}
		
		go = GameObject.Find("Panel-ResultButtons/Chat-Button");
		if (go != null )
		{
			Vector3 pos = go.transform.localPosition;
			pos.y = -5000;
			go.transform.localPosition = pos;
		}
	}
	
	/// <summary>
	/// Stores a local match in PlayerPrefs: SG_CompPlayer is one digit per seat, for example "0101"
	/// when seats 1 and 3 are computers, followed by seat names, all sixteen pawn indices and the
	/// current seat. SG_Present marks the save for startLudoGame.
	/// </summary>
	public virtual void saveLocalGame()
	{
		int i = 0;
		string compPlayerFlags = "";

		for (i = 0; i < 4; i++)
		{
			if (computerPlayer[i])
				compPlayerFlags += 1;
			else
				compPlayerFlags += 0;
		}
		
		PlayerPrefs.SetString("SG_CompPlayer", compPlayerFlags);
		
		for (i = 0; i < 4; i++)
			PlayerPrefs.SetString("SG_charName" + i, playerCharacterName[i]);
		
		for (i = 0; i < 16; i++)
			PlayerPrefs.SetInt("SG_charIndex" + i, ((characterController)allCharacters[i].GetComponent(typeof(characterController))).currentIndex);
		
		PlayerPrefs.SetInt("SG_curPlayer", curPlayer);
		PlayerPrefs.SetInt("SG_Present", 1);
		PlayerPrefs.Save();
	}
	
	/// <summary>
	/// Expects the four-character flag string that saveLocalGame writes; the pawn order k =
	/// seat*4+slot matches the save.
	/// </summary>
	public virtual void loadLocalGame()
	{
		int i = 0;
		int j = 0;
		int k = 0;
		string name = "";
		string compPlayerStr = "";
		compPlayerStr = PlayerPrefs.GetString("SG_CompPlayer");
		
		for (i = 0; i < 4; i++)
		{
			if (compPlayerStr.Substring(i, 1) == "1")
				computerPlayer[i] = true;
			else
				computerPlayer[i] = false;
		}
		
		for (i = 0; i < 4; i++)
		{
			playerCharacterName[i] = PlayerPrefs.GetString("SG_charName" + i);


			// The lower-cased name without spaces is the purchase id checked; a character that is
			// not purchased is replaced by the stored per-seat name or, without one, by the
			// tutorial's first character.
			string pn = playerCharacterName[i].ToLower();
			pn = pn.Replace(" ","");

			if (playerCharacterName[i] != "" &&  !DBManager.isPurchased(pn))
			{
				if (DBManager.GetPlayerData("Player"+i+"CharacterName")!=null)
					((LudoGame)gameObject.GetComponent(typeof(LudoGame))).playerCharacterName[i] = (string)DBManager.GetPlayerData("Player"+i+"CharacterName");
				else
					playerCharacterName[i] = ((Tutorial)GameObject.Find("Tutorial").GetComponent(typeof(Tutorial))).tutorialChooseCharacters[0];
			}

		}
		
		for (i = 0; i < 4; i++)
		{
			for (j = 0; j < 4; j++)
			{
				name = "Character " + playerColor[i].ToString() + " " + j;
				if (playerCharacterName[i] != "")
				{
					k = i * 4 + j;

					spawnCharacterIfNeeded(name,i);

					// Each pawn goes back to its saved path index; -1 for a pawn that was at home.
					int cci = PlayerPrefs.GetInt("SG_charIndex" + k);
					allCharacters[k].SendMessage("setCharacterPosition", cci);
				}
				else GameObject.Find(name).SendMessage("reset", true);
			}
		}
		
		curPlayer = PlayerPrefs.GetInt("SG_curPlayer");
		// Removing the flag means the save resumes only once; a later start begins a fresh match.
		PlayerPrefs.DeleteKey("SG_Present");
		PlayerPrefs.Save();
	}
	
	/// <summary>
	/// Shows the pawn's target path for one second so the computer's choice is visible, then clears
	/// it and moves the pawn by diceNum.
	/// </summary>
	public virtual IEnumerator doComputerMove(int cID)
	{
		selectedCharacterID = cID;
		showDecals(cID);
		yield return new WaitForSeconds(1.0f);
		hideDecals(cID);
		allCharacters[cID].SendMessage("doMovePlayer", diceNum);
	}
	
	/// <summary>
	/// Checks rules in priority order, and pieceMoved makes sure only the first pawn chosen is
	/// moved. First a pawn whose target field is neither neutral nor the seat's own colour, then a
	/// home pawn on a 6, then (difficulty below 3) a pawn on index 0, then by progress, and finally
	/// any movable pawn.
	/// </summary>
	public virtual void doComputerTurn()
	{
		int i = 0;
		int cID = 0;
		bool pieceMoved = false;
		int curPos = 0;
		Transform field = null;
		
		if (!pieceMoved)
		{
			for (i = 0; i < 4; i++)
			{
				curPos = ((characterController)allCharacters[curPlayer * 4 + i].GetComponent(typeof(characterController))).currentIndex;
				if (!pieceMoved && canCharacterMove(curPlayer * 4 + i))
				{
					if (curPos > -1)
					{
						// canCharacterMove has already checked that curPos + diceNum lies on the
						// path, so this index is in range.
						field = ((characterController)allCharacters[curPlayer * 4 + i].GetComponent(typeof(characterController))).playerPath[curPos + diceNum];
						if (((FieldStatus)field.GetComponent(typeof(FieldStatus))).fieldColor != fieldColorEnum.Neutral &&  ((FieldStatus)field.GetComponent(typeof(FieldStatus))).fieldColor != playerColor[curPlayer])
						{
							StartCoroutine(doComputerMove(curPlayer * 4 + i));
							pieceMoved = true;
						}
					}
				}
			}
		}
		
		if (!pieceMoved && diceNum == 6)
		{
			for (i = 0; i < 4; i++)
			{
				if (!pieceMoved && canCharacterMove(curPlayer * 4 + i) && ((characterController)allCharacters[curPlayer * 4 + i].GetComponent(typeof(characterController))).currentIndex == -1)
				{
					cID = curPlayer * 4 + i;
					StartCoroutine(doComputerMove(cID));
					pieceMoved = true;
				}
			}
		}
		
		if (!pieceMoved && AIDifficulty < 3)
		{
			for (i = 0; i < 4; i++)
			{
				if (!pieceMoved && canCharacterMove(curPlayer * 4 + i) &&  ((characterController)allCharacters[curPlayer * 4 + i].GetComponent(typeof(characterController))).currentIndex == 0)
				{
					cID = curPlayer * 4 + i;
					StartCoroutine(doComputerMove(cID));
					pieceMoved = true;
				}
			}
		}
		
		if (!pieceMoved)
		{
			selectedCharacterID = -1;
			int coursePos = 0;
			if (AIDifficulty > 1)
			{
				coursePos = -1;
				for (i = 0; i < 4; i++)
				{
					if (canCharacterMove(curPlayer * 4 + i) && ((characterController)allCharacters[curPlayer * 4 + i].GetComponent(typeof(characterController))).currentIndex > coursePos)
					{
						coursePos = ((characterController)allCharacters[curPlayer * 4 + i].GetComponent(typeof(characterController))).currentIndex;
						selectedCharacterID = curPlayer * 4 + i;
					}
				}
			}
			else
			{
				// Easy picks the movable pawn with the lowest index below Length-2, with a home
				// pawn at -1 lowest of all; a pawn exactly at Length-2 is left to the final
				// fallback.
				coursePos = ((characterController)allCharacters[curPlayer*4].GetComponent(typeof(characterController))).playerPath.Length-2;
				
				for (i = 0; i < 4; i++)
				{
					if (canCharacterMove(curPlayer * 4 + i) && ((characterController)allCharacters[curPlayer * 4 + i].GetComponent(typeof(characterController))).currentIndex < coursePos)
					{
						coursePos = ((characterController)allCharacters[curPlayer * 4 + i].GetComponent(typeof(characterController))).currentIndex;
						selectedCharacterID = curPlayer * 4 + i;
					}
				}
			}
			if (selectedCharacterID>-1) 
			{
				StartCoroutine(doComputerMove(selectedCharacterID));
				pieceMoved = true;
			}
		}
		
		//*** The Hail Mary. Trying to move any characters ***
		for(i=0;i<4;i++)
		{
			if (!pieceMoved && canCharacterMove(curPlayer*4+i)) 
			{
				StartCoroutine(doComputerMove(curPlayer*4+i));
				pieceMoved = true;
			}
		}
	}

	/// <summary>
	/// Lights the fields the pawn would pass, for example from index 9 with a 4 the fields 10 to
	/// 13; a home pawn lights only index 0. The start and count are stored for hideDecals.
	/// </summary>
	public virtual void showDecals(int cID)
	{
		int i = 0;
		Transform field = null;
		
		decalRemoveStartIndex = ((characterController)allCharacters[cID].GetComponent(typeof(characterController))).currentIndex + 1;
		decalRemoveCount = diceNum;
		if (decalRemoveStartIndex == 0) decalRemoveCount = 1;
		
		for(i = 0; i < decalRemoveCount; i++)
		{
			field = ((characterController)allCharacters[cID].GetComponent(typeof(characterController))).playerPath[decalRemoveStartIndex + i];
			field.GetChild(0).gameObject.SendMessage("setColor", ((characterController)allCharacters[cID].GetComponent(typeof(characterController))).playerColor);
		}
	}
	
	/// <summary>
	/// Uses the start and count saved by showDecals, so cID supplies only the path; those fields
	/// are stopped, then the preview is marked gone.
	/// </summary>
	public virtual void hideDecals(int cID)
	{
		int i = 0;
		Transform field = null;

		for(i = 0; i < decalRemoveCount; i++)
		{
			if (allCharacters[cID] != null)
			{
				field =  ((characterController)allCharacters[cID].GetComponent(typeof(characterController))).playerPath[decalRemoveStartIndex + i];
				((decalFlash)field.GetChild(0).GetComponent(typeof(decalFlash))).stop();
			}
		}
		decalRemoveStartIndex = -1;
	}
	
	/// <summary>
	/// Tapping a pawn of the current human seat after the roll selects it and previews its path;
	/// tapping the same pawn again moves it. Names of length 2 ("07") or seven starting "Arrow"
	/// ("Arrow07") are parsed as pawn indices. Separately, any tapped object throws the dice when
	/// no roll is taken yet and the dice is unlocked.
	/// </summary>
	public virtual void On_TouchStart(Gesture gesture)
	{
		int i = 0;
		
		if (gesture.pickObject)
		{
			// Online, no input is taken while the opponent has paused.
			if (playMode == "Online" && opponentInPause) return;
			if (gesture.pickObject.name.Length == 2 || (gesture.pickObject.name.Length == 7 && gesture.pickObject.name.Substring(0, 5) == "Arrow"))
			{
				if (!youHaveMoved && diceNum > 0 && !computerPlayer[curPlayer])
				{
					bool same = false;
					int oldSelectedCharacterID = selectedCharacterID;
					
					if (gesture.pickObject.name.Length == 2)
						selectedCharacterID = int.Parse(gesture.pickObject.name);
					else
						selectedCharacterID = int.Parse(gesture.pickObject.name.Substring(5, 2));
					
					if (selectedCharacterID == oldSelectedCharacterID)
						same = true;
					
					if (((characterController)allCharacters[selectedCharacterID].GetComponent(typeof(characterController))).playerColor == playerColor[curPlayer])
					{
						if (canCharacterMove(selectedCharacterID))
						{
							if (oldSelectedCharacterID > -1)
								((ParticleEmitter)allCharacters[oldSelectedCharacterID].transform.GetChild(2).GetComponent(typeof(ParticleEmitter))).emit = false;
							
							if (same)
							{
								for(i = 0; i < 4; i++)
								{
									if ((playMode == "Local" &&  !computerPlayer[curPlayer]) || curPlayer == myID) 
										markCharacterAsMovable(curPlayer*4+i, false);
								}
								
								if (decalRemoveStartIndex != -1)
									hideDecals(selectedCharacterID);
								
								allCharacters[selectedCharacterID].SendMessage("doMovePlayer", diceNum);
								youHaveMoved = true;
							}
							else
							{
								if (decalRemoveStartIndex != -1)
									hideDecals(selectedCharacterID);
								
								showDecals(selectedCharacterID);
								((ParticleEmitter)allCharacters[selectedCharacterID].transform.GetChild(2).GetComponent(typeof(ParticleEmitter))).emit = true;

								if ( Tutorial.tutor == 13 || Tutorial.tutor == 15 ) GameObject.Find("Tutorial").SendMessage("doTutorial");
							}
							AudioController.Play("selectChar");
						}
						else
						{
							AudioController.Play("wrongChar");
							// Tapping a pawn that cannot move leaves the earlier selection in
							// place.
							selectedCharacterID = oldSelectedCharacterID;
						}
					}
					else
					{
						AudioController.Play("wrongChar");
						Debug.Log("Its not this players turn");
					}
				}
			}
			
			if (manualThrowDiceHuman && !computerPlayer[curPlayer])
			{
				if (playMode == "Local" || (playMode == "Online" && myID == curPlayer))
				{
					if (!((diceControl)GameObject.Find("DiceControl").GetComponent(typeof(diceControl))).lockDice && diceNum == 0)
					{
						dice.SendMessage("throwDice", playerColor[curPlayer]);
						if (((guiController)gameObject.GetComponent(typeof(guiController))).messageBusy)
							((guiController)gameObject.GetComponent(typeof(guiController))).cancelMessage = true;
					}
				}
			}
		}
	}
	
	// On swipe event
	public virtual void On_Swipe(Gesture gesture)
	{
		// Only the larger swipe axis is used: horizontal motion turns the camera and vertical
		// motion tilts it, scaled by the gesture time and speed 6.
		float speed = 4;
		speed = 6;
		
		if (camFreeMoveEnable)
		{
			if (!gamePaused)
			{
				if (Mathf.Abs(gesture.deltaPosition.x) > Mathf.Abs(gesture.deltaPosition.y))
				{
					orbitCam.Rotation = orbitCam.Rotation + (gesture.deltaPosition.x * gesture.deltaTime * speed);
				}
				else
				{
					orbitCam.Tilt = orbitCam.Tilt - (gesture.deltaPosition.y * gesture.deltaTime * speed);
				}
			}
		}
	}

}
