/*
 * Drives every menu and overlay of a four-seat board game: the main menu, the local seat setup,
 * the online settings, lobby and friend search, the in-game pause and camera panels, and the
 * results screen. Start restores the sound and online choices, and the main menu is built by
 * gotoMainMenu. From there local play runs through showPlayerSettings, selectPlayerType,
 * setCharacter and startGame, and online play runs through showOnlineSettings, serverLoginUser,
 * showOnlineLobby and initOnlineGame into startOnlineGame and startGame. Seat state is shared with
 * the LudoGame component on the same object (playerCharacterName, computerPlayer, curPlayer,
 * playMode) and with playerNames here, and most buttons are gated by the static Tutorial.tutor,
 * where 99 allows free use. Confirmations go through requester panels found by name, which call
 * back methods of this class such as saveGameAnswer or setComputerLevel through the "Go"/"Func"
 * entries of the Hash they receive.
 */
using System;
using UnityEngine;
using UnityEngine.Analytics;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang;
using I2.Loc;
using UnityScript.Lang;

[Serializable]
public partial class guiController : MonoBehaviour
{
	public GameObject BG;
	
	public GameObject characterChooserPanel;
	
	public GameObject messagePanel;
	/// <summary>
	/// Set by showMessage while a message is on screen and cleared by showMessage2 about 2.2 s
	/// later; while it is true, further showMessage calls do nothing.
	/// </summary>
	public bool messageBusy;
	/// <summary>
	/// When true, showMessage and fadeOutMessage force the message panel alpha to 0 so the message
	/// vanishes early; showMessage2 resets it to false.
	/// </summary>
	public bool cancelMessage;
	
	private string[] playerDefaultNames;

	private int playerPanelID;
	private float playerPanelYPos;
	private GameObject activePlayerPanel;
	/// <summary>
	/// Typed display name per seat, indexed 0 to 3; an empty entry means the label shows the
	/// localized character name from getCharLangName instead.
	/// </summary>
	public string[] playerNames;
	public GameObject playerSettings;
	public GameObject setPlayerTypePanel;
	/// <summary>
	/// Seat index 0 to 3 that selectPlayerType, setCharacter, setPlayerSettingsCharacter and
	/// setPlayerTypePanelColors act on, so callers set it before calling them.
	/// </summary>
	public int pSettingsSelectedPlayer;
	/// <summary>
	/// The "Player0" to "Player3" seat boxes found in Start and slid in and out by
	/// tweenPlayerBoxes.
	/// </summary>
	private GameObject[] playerObj;
	/// <summary>
	/// The CharacterWidget of each seat box; a seat's 3D model is shown only while that seat has a
	/// character.
	/// </summary>
	private GameObject[] playerCharacterVisual;
	public GameObject playerSettingsButtons;
	
	public GameObject pSettingsBackBtn;
	
	
	public GameObject pSettingsComputerLevelBtn;
	public UILabel computerLevelLabel;
	
	public GameObject onlineSettings;
	public GameObject onlineSettingsOKButton;
	public UILabel userInfoLabel;
	
	/// <summary>
	/// Online color index: 0 red (also the fallback for any other value), 1 blue, 2 yellow, 3
	/// green, matching the palettes in setOnlineColors and getColorFromId.
	/// </summary>
	public int onlineColorID;
	/// <summary>
	/// Character used in online games; it is written to the player data only by saveOnlinePrefs and
	/// only when that character is owned.
	/// </summary>
	public string onlineCharacterName = string.Empty;
	
	/// <summary>
	/// Makes the stored color and character load only on the first showOnlineSettings call of the
	/// session.
	/// </summary>
	private bool onlinePrefsLoaded;
	
	/// <summary>
	/// While true, setOnlineColors shows the color picker and hides the change-color label and the
	/// setting buttons.
	/// </summary>
	private bool chooseOnlineColorActive;
	public GameObject onlineChangeColorLabel;
	public GameObject onlineChangeColorPanel;
	public GameObject onlineSettingButtons;
	
	public GameObject onlineLobby;
	/// <summary>
	/// True between showOnlineLobby and backFromLobby or initGame; friend list updates draw rows
	/// only while it is set, and show a quick message otherwise.
	/// </summary>
	public bool inLobby;
	/// <summary>
	/// The text last typed into the friend search box; the three prefixed searches are built from
	/// it.
	/// </summary>
	private string searchFriend;
	/// <summary>
	/// Id of the player waiting in the add panel; addSearchedFriend sends it to the server.
	/// </summary>
	private uint searchFriendId;
	public GameObject onlineFriendsTable;
	public GameObject friendPrefab;
	
	public GameObject addSearchFriend;
	public GameObject chatMessage;
	public GameObject chatMessageInput;
	
	public GameObject inGameChatButton;
	
	public GameObject onlineGameInfo;
	public GameObject onlineGameDiceInfo;
	public GameObject rewardButton;
	/// <summary>
	/// Decided in showOnlineLobby from the friendsRewarded count; other methods consult it before
	/// showing the reward button again.
	/// </summary>
	public bool showRewardButton;
	
	public GameObject arrowAddFriend;
	
	public GameObject inGamePanels;
	public GameObject inGameMenu;
	public GameObject inGamePauseMenu;
	public GameObject InGameCameraSettings;
	
	/// <summary>
	/// Loaded from the "Music" preference in Start, toggled by the music button and saved back by
	/// setMusicButton on each call.
	/// </summary>
	private bool musicState = true;
	/// <summary>
	/// Track to play when music is on; kept even while music is off so turning music back on
	/// resumes the right track.
	/// </summary>
	private string currMusic = string.Empty;
	
	private bool sfxState = true;
	
	/// <summary>
	/// Stays true until the first gotoMainMenu completes; while true, setMusicButton does not start
	/// playback and the camera is not moved to the menu position.
	/// </summary>
	private bool firstTimeOpenMainMenu = true;
	
	public GameObject resultsScreen;
	public GameObject resultScreenButtons;
	public GameObject panelMainMenu;
	public GameObject panelGameName;
	public GameObject panelLogo;
	
	public GameObject intro;
	public GameObject introShort;
	public GameObject findingOnlineGameScreen;
	public GameObject spinner;
	/// <summary>
	/// Set by serverLoginUser; Update hides the spinner once the real time passes timeoutSpinner.
	/// </summary>
	private bool checkSpinnerTimeOut;
	private float timeoutSpinner;
	
	/// <summary>
	/// Three slots, one per searched prefix; id 0 marks an empty slot.
	/// </summary>
	private uint[] searchResultsId;
	private string[] searchResultsUsernames;
	/// <summary>
	/// Number of search callbacks received so far, out of the three sent by searchUsername.
	/// </summary>
	private int serachResultsCounter;
	/// <summary>
	/// Number of searches that found a player; it is also the next free slot in searchResultsId.
	/// </summary>
	private int searchFoundCounter;

	public GameObject tutorial;
	
	public CharacterList characterList;
	public UIToggle freeCamModeToggle;
	public GameObject skipButton;
	public GameObject gameOverRateBtn;
	
	public GameObject inGameSettingsArrow;
	public GameObject boardTestAmountBG;
	public UILabel boardTestAmountLabel;
	
	/// <summary>
	/// Seat whose unowned character is offered on the buy-or-try-again panel after a restart; -1
	/// means no such seat.
	/// </summary>
	private int resultScreenTryCharacterPlayerId = -1;
	
	/// <summary>
	/// Runs as a coroutine so it can wait before calling afterIntroDone when consent was stored
	/// earlier; without that key, afterIntroDone is reached through pauseGameFromGDRP(false) or
	/// skipIntroButtonPressed.
	/// </summary>
	public IEnumerator Start(){
		playerNames = new string[4];
		playerDefaultNames = new string[4];
		playerDefaultNames = new string[]{"Red Player"
											,"Blue Player"
											,"Yellow Player"
											,"Green Player"};
		// The settings panel is switched on first because GameObject.Find only finds active
		// objects, and the loop below looks up the seat boxes inside it; initGame switches it off
		// again.
		playerSettings.SetActive(true);
		
		playerObj = new GameObject[4];
		searchResultsId = new uint[3];
		searchResultsUsernames = new string[3];
		
		playerCharacterVisual = new GameObject[4];
		// Builds paths such as "Player2" and "Player2/Offset/CharacterWidget" for each seat, and
		// starts every typed name empty.
		for(int i = 0; i < 4; i++){
			playerObj[i] = GameObject.Find("Player" + i);
			playerCharacterVisual[i] = GameObject.Find("Player" + i + "/Offset/CharacterWidget");
			playerNames[i] = string.Empty;
		}
		
		// A missing key keeps the field default (on), so a first launch has music and sounds
		// enabled.
		if(PlayerPrefs.HasKey("Music")){
			if(PlayerPrefs.GetInt("Music") == 1) musicState = true;
			else musicState = false;
		}
		if(PlayerPrefs.HasKey("Sfx")){
			if(PlayerPrefs.GetInt("Sfx") == 1) sfxState = true;
			else sfxState = false;
		}

		// Switched on here and switched off again by the initGame call below.
		inGamePauseMenu.SetActive(true);
		

		// The track is set before setMusicButton runs; since firstTimeOpenMainMenu is still true,
		// nothing plays yet, and the main menu slide-in later starts it through setMusic.
		currMusic = "Island_MainMenu";
		setMusicButton();
		setSfx();

		// Restores the online color and character, so they are ready before showOnlineSettings
		// loads them again on its first call.
		if(PlayerPrefs.HasKey("onlineColorID")) onlineColorID = PlayerPrefs.GetInt("onlineColorID");
		if(SIS.DBManager.GetPlayerData("onlineCharacterName") != null) onlineCharacterName = ((System.String)SIS.DBManager.GetPlayerData("onlineCharacterName"));
		


		// Hides every menu and online panel, leaving the intro or the main menu as the only
		// screen.
		initGame();
		
		
		//skip intro if user has done it once in game
		if(PlayerPrefs.HasKey("UserConsent")) {
			// A short real-time wait before the main menu is built on repeat launches.
			yield return new WaitForSeconds(0.1f);
			afterIntroDone();
			
		}
			
	}
		
	
	/// <summary>
	/// Handles the Escape key and the login spinner timeout on every frame.
	/// </summary>
	public void Update(){
		// The if covers the whole else-if chain below it, so only the first open panel, checked in
		// this order, reacts to one key press; the nested checks close the character chooser
		// before its parent settings panel.
		if(Input.GetKeyDown(KeyCode.Escape)) 
		 	if(inGamePauseMenu.activeInHierarchy) pauseMenuAction("Exit");
			else if(playerSettings.activeInHierarchy){ if(characterChooserPanel.activeInHierarchy) characterChooserBackButton(); else gotoMainMenu();}
			else if(onlineSettings.activeInHierarchy) {
					if(characterChooserPanel.activeInHierarchy) characterChooserBackButton();
					else onlineSettingsBackButtonPressed();
			}
			else if(onlineLobby.activeInHierarchy) backFromLobby();
			else if(InGameCameraSettings.activeInHierarchy) cameraSettingsAction("Exit");
			else if(((ChristmasSettings)inGamePanels.GetComponent(typeof(ChristmasSettings))).settingsPanel.activeInHierarchy) inGamePanels.SendMessage("hideSettings");
			else if(panelMainMenu.activeInHierarchy){ 
					// On the main menu, Escape asks whether to quit through the quit requester
					// instead of leaving directly.
					GameObject.Find("Panel-RequesterQuitGame").SendMessage("open", new Hash());
			}
		 	else if(inGameMenu.activeInHierarchy)  showPauseMenu();


		// This check runs every frame regardless of Escape; once Time.realtimeSinceStartup passes
		// the stored deadline, the spinner is hidden and the check stops.
		if(checkSpinnerTimeOut){
			if(Time.realtimeSinceStartup <= timeoutSpinner) return;
			checkSpinnerTimeOut = false;
			spinner.SetActive(false);
		}
	}
	
	/// <summary>
	/// Only the resume case (false) moves on; it then builds the main menu the same way as after
	/// the intro.
	/// </summary>
	public void pauseGameFromGDRP(bool pause){
		if(!pause) afterIntroDone();
	}
	
	
	/// <summary>
	/// Switches off the in-game and online panels and clears the lobby flag; the main menu, BG and
	/// the character chooser are left as they are.
	/// </summary>
	public void initGame(){
		inGameMenu.SetActive(false);
		inGamePauseMenu.SetActive(false);
		InGameCameraSettings.SetActive(false);

		playerSettings.SetActive(false);
		
		onlineSettings.SetActive(false);
		onlineLobby.SetActive(false);
		findingOnlineGameScreen.SetActive(false);
		inLobby = false;
		
		chatMessage.SetActive(false);
		chatMessageInput.SetActive(false);
		
		onlineGameInfo.SetActive(false);
	}
	
	
	/// <summary>
	/// Shared start path for local games, online games and restarts; it closes the setup panels,
	/// applies the saved camera mode and then sends startLudoGame to this object.
	/// </summary>
	public void startGame(){
		if(((LudoGame)GetComponent(typeof(LudoGame))).playMode == "Local"){
			// The loop runs downward so the last assignment is the lowest seat that has a
			// character, and local play starts with that seat.
			for(int i = 3; i >= 0; i--){
				if(((LudoGame)GetComponent(typeof(LudoGame))).playerCharacterName[i] != string.Empty){
					((LudoGame)GetComponent(typeof(LudoGame))).curPlayer = i;
				}
			}
		}
		
		playerSettings.SetActive(false);
		
		onlineSettings.SetActive(false);
		onlineLobby.SetActive(false);
		findingOnlineGameScreen.SetActive(false);
		inLobby = false;
		
		chatMessage.SetActive(false);
		chatMessageInput.SetActive(false);
		
		characterChooserPanel.SetActive(false);

		
		// Only online games show the info bar; the dice info is parked at y -80, the hidden
		// position that showNewDiceInfo slides it in from.
		if(((LudoGame)GetComponent(typeof(LudoGame))).playMode == "Online"){
			onlineGameInfo.SetActive(true);
			onlineGameDiceInfo.transform.localPosition = new Vector3(onlineGameDiceInfo.transform.localPosition.x, -80, onlineGameDiceInfo.transform.localPosition.z);
		}
		
		setMusic("Island_GamePlay");
		// Applying the saved camera mode also plays the button sound, turns inGameMenu back on and
		// calls continueGameFromPause, as cameraSettingsAction does for every button.
		cameraSettingsAction(((LudoGame)GetComponent(typeof(LudoGame))).orbitCamMode);
		// The game itself is started by the startLudoGame handler on this object, after the UI is
		// ready.
		gameObject.SendMessage("startLudoGame");
		
		 // The settings hint arrow appears only outside the tutorial and only until showPauseMenu
		 // has stored the "inGameSettingsArrow" key.
		 if(Tutorial.tutor == 99 &&  !PlayerPrefs.HasKey("inGameSettingsArrow")) setInGameSettingsArrow(true);
	}
	
	
	
	/// <summary>
	/// Writes the local seat setup: the Type string and the typed names go to PlayerPrefs, and the
	/// characters go to the purchase database.
	/// </summary>
	public void savePlayerPrefs(){
		string type = string.Empty;
		for(int i = 0; i < 4; i++) {
			if(((LudoGame)GetComponent(typeof(LudoGame))).computerPlayer[i]){
				// The Type string holds one digit per seat: 0 = empty, 1 = computer, 2 = human.
				// For example, "2010" means seat 0 human and seat 2 computer. loadPlayerPrefs
				// reads it back character by character.
				type += "1";
				PlayerPrefs.SetString("Player" + i + "Name", string.Empty);
			}else if(((LudoGame)GetComponent(typeof(LudoGame))).playerCharacterName[i] == string.Empty){
				type += "0";
				PlayerPrefs.SetString("Player" + i + "Name", string.Empty);
				playerNames[i] = string.Empty;
			}else{
				type += "2";
				PlayerPrefs.SetString("Player" + i + "Name", playerNames[i]);
			}
			
			// The character name is read for all four seats, including empty ones, to build a
			// product id for the ownership check below.
			string ch = ((LudoGame)GetComponent(typeof(LudoGame))).playerCharacterName[i].ToLower();
			ch = ch.Replace(" ", string.Empty);
			// A seat's character is stored only if it is owned; product ids are the lower-case
			// name without spaces.
			if(SIS.DBManager.isPurchased(ch)) SIS.DBManager.SetPlayerData("Player" + i + "CharacterName", new SimpleJSON.JSONData(((LudoGame)GetComponent(typeof(LudoGame))).playerCharacterName[i]));
		}

		// Both stores are saved here, so a later loadPlayerPrefs sees the same Type string and
		// characters.
		PlayerPrefs.SetString("Type", type);
		PlayerPrefs.Save();
		SIS.DBManager.Save();
	}
	
	
	
	/// <summary>
	/// Rebuilds the seat types and characters on LudoGame from what savePlayerPrefs wrote, along
	/// with the saved AI level.
	/// </summary>
	public void loadPlayerPrefs(){
		// The default "0000" leaves all four seats empty; a stored Type shorter than four
		// characters would make Substring throw.
		string playerType = "0000";
		if(PlayerPrefs.HasKey("Type")) playerType = PlayerPrefs.GetString("Type");
		for(int i = 0; i < 4; i++) {
			// Seat types 1 and 2 take their stored character; if none is stored, the name LudoGame
			// already holds for that seat is kept.
			if(playerType.Substring(i,1) == "1" || playerType.Substring(i,1) == "2"){
				if(SIS.DBManager.GetPlayerData("Player" + i + "CharacterName") != null) ((LudoGame)GetComponent(typeof(LudoGame))).playerCharacterName[i] = ((System.String)SIS.DBManager.GetPlayerData("Player" + i + "CharacterName"));
				
				if(((LudoGame)GetComponent(typeof(LudoGame))).playerCharacterName[i] != string.Empty){
			     	string tmpStr = ((LudoGame)GetComponent(typeof(LudoGame))).playerCharacterName[i].ToLower();
			        tmpStr = tmpStr.Replace(" ", string.Empty);
		        	// A character that is not owned falls back to the tutorial default so a local
		        	// game never starts with a locked character.
		        	if(!SIS.DBManager.isPurchased(tmpStr)) ((LudoGame)GetComponent(typeof(LudoGame))).playerCharacterName[i] = ((Tutorial)GameObject.Find("Tutorial").GetComponent(typeof(Tutorial))).tutorialChooseCharacters[1];
		        
		        
		        }
			}else ((LudoGame)GetComponent(typeof(LudoGame))).playerCharacterName[i] = string.Empty;
			
			// Only digit "1" marks a computer seat, so both "0" and "2" clear the flag.
			if(playerType.Substring(i,1) == "1") ((LudoGame)GetComponent(typeof(LudoGame))).computerPlayer[i] = true;
			else ((LudoGame)GetComponent(typeof(LudoGame))).computerPlayer[i] = false;
		}
		
		// Without a saved level, AIDifficulty keeps the value LudoGame already has.
		if(PlayerPrefs.HasKey("ComputerAI")){
			((LudoGame)GetComponent(typeof(LudoGame))).AIDifficulty = PlayerPrefs.GetInt("ComputerAI");
		}
	}

	/// <summary>
	/// Called when a name field is finished; in local mode it updates the seat's typed name, and in
	/// online mode it tries to register or log in with the typed username.
	/// </summary>
	public void nameFieldDone(string player){
		if(((LudoGame)GetComponent(typeof(LudoGame))).playMode == "Local"){
			// The seat digit is read from the seventh character of the button name (index 6), such
			// as "Player2..." -> 2.
			int pNo = UnityBuiltins.parseInt(player.Substring(6,1));
			// The label text is what the player typed; an empty result clears the stored name so
			// the character name or "NONE" is shown again.
			string typedName = ((UILabel)GameObject.Find("Player"+ pNo +"/Offset/PlayerName").GetComponent(typeof(UILabel))).text;
			if(typedName != string.Empty) playerNames[pNo] = typedName;
			else {
				playerNames[pNo] = string.Empty;
				if(((LudoGame)GetComponent(typeof(LudoGame))).playerCharacterName[pNo] != string.Empty) ((UIInput)GameObject.Find("Player"+ pNo +"/Offset/PlayerName").GetComponent(typeof(UIInput))).value = getCharLangName(((LudoGame)GetComponent(typeof(LudoGame))).playerCharacterName[pNo]);
				else ((UILabel)GameObject.Find("Player"+ pNo +"/Offset/PlayerName").GetComponent(typeof(UILabel))).text = LocalizationManager.GetTermTranslation("NONE");
			}
		}else{
			// Online usernames are lowercased, so "Anna" and "anna" map to the same "L@_anna"
			// login.
			string username = ((UILabel)GameObject.Find("Panel-OnlineSettings/Offset/PlayerName").GetComponent(typeof(UILabel))).text;
			username = username.ToLower();
			stopUsernameTween();
		    // Online usernames must be at least four characters after lowercasing; shorter ones
		    // are refused before any login call.
		    if(username.Length < 4){
		       ((UILabel)GameObject.Find("Panel-usernameError/Offset/Label").GetComponent(typeof(UILabel))).text = LocalizationManager.GetTermTranslation("USERNAME_MIN_4CHARS");
		       displayUsernameError();
		    }else{
		        // OnlinePlay calls afterLogin by this name when the login request returns, so it
		        // has to be set before loginUser is sent.
		        OnlinePlay.afterLoginFunction = "afterLogin";
		        gameObject.SendMessage("loginUser", "L@_" + username);
		    }
		}

		// Tutorial step 9 is the name entry step, so finishing the field advances the tutorial.
		if(Tutorial.tutor == 9) tutorial.SendMessage("doTutorial");
	}

	/// <summary>
	/// The null check covers the online settings panel being inactive, since GameObject.Find then
	/// returns null.
	/// </summary>
	public void stopUsernameTween(){
		GameObject go = GameObject.Find("Panel-OnlineSettings/Offset/PlayerName");
		if(go != null) iTween.Stop(go);
	}




	
	public void bgPressed(){
		Debug.Log("bgPressed");
		
	}
	

	/// <summary>
	/// Opens the local seat setup: it switches playMode to "Local" with myID -1, restores the saved
	/// seats and either shows them for editing or, outside free mode, clears them and starts the
	/// tutorial.
	/// </summary>
	public void showPlayerSettings(){
		((LudoGame)GetComponent(typeof(LudoGame))).playMode = "Local";
		((LudoGame)GetComponent(typeof(LudoGame))).myID = -1;
		BG.SetActive(true);
		playerSettings.SetActive(true);
		setPlayerTypePanel.SetActive(false);

		// The back button and the AI level button are hidden during the tutorial so the player
		// cannot leave or change level midway.
		if(Tutorial.tutor == 99){
			pSettingsBackBtn.SetActive(true);
			pSettingsComputerLevelBtn.SetActive(true);
		}else{
			pSettingsBackBtn.SetActive(false);
			pSettingsComputerLevelBtn.SetActive(false);
		}

		int i;
		int numPlayers = 0;
		
		// Seats are loaded before they are counted, so numPlayers reflects the saved setup.
		loadPlayerPrefs();
		// Example: a saved level of 2 shows "2" on the level button.
		computerLevelLabel.text = string.Empty + ((LudoGame)GetComponent(typeof(LudoGame))).AIDifficulty;

		for(i = 0; i < 4; i++) if(((LudoGame)GetComponent(typeof(LudoGame))).playerCharacterName[i] != string.Empty) numPlayers++;
		
		if(Tutorial.tutor == 99){
			// With fewer than two stored players the seats are reset to a default layout: human in
			// seat 0, computer in seat 2, seats 1 and 3 empty.
			if(numPlayers < 2){
				pSettingsSelectedPlayer = 0;
				((LudoGame)GetComponent(typeof(LudoGame))).playerCharacterName[0] = ((Tutorial)GameObject.Find("Tutorial").GetComponent(typeof(Tutorial))).tutorialChooseCharacters[1];
				selectPlayerType("Human");

				pSettingsSelectedPlayer = 1;
				selectPlayerType("None");

				pSettingsSelectedPlayer = 2;
				selectPlayerType("Computer");

				pSettingsSelectedPlayer = 3;
				selectPlayerType("None");
			}else
				for(i = 0; i < 4; i++){
					// selectPlayerType works on pSettingsSelectedPlayer, so the seat is set before
					// each call; calling it rebuilds each seat's label and 3D model from the
					// loaded data.
					pSettingsSelectedPlayer = i;
					if(((LudoGame)GetComponent(typeof(LudoGame))).playerCharacterName[i] != string.Empty){
						if(((LudoGame)GetComponent(typeof(LudoGame))).computerPlayer[i]) selectPlayerType("Computer");
						else selectPlayerType("Human");
					}else
						selectPlayerType("None");
				}
		}else{//show local game tutorial
			// tutor is raised to 99 while the seats are cleared so the selectPlayerType calls run,
			// then set to 0 to start the tutorial from its first step.
			Tutorial.tutor = 99;
			pSettingsSelectedPlayer = 0;
			selectPlayerType("None");
			
			pSettingsSelectedPlayer = 1;
			selectPlayerType("None");
			
			pSettingsSelectedPlayer = 2;
			selectPlayerType("None");
			
			pSettingsSelectedPlayer = 3;
			selectPlayerType("None");
			
			Tutorial.tutor = 0;
			tutorial.SendMessage("doTutorial");
		}
	}

	/// <summary>
	/// Showing turns on only seats that have a character; hiding turns off all four.
	/// </summary>
	public void showHideCharactersInPlayerSettings(bool show){
		for(int i = 0; i < 4; i++) 
			if(show){
				if(((LudoGame)GetComponent(typeof(LudoGame))).playerCharacterName[i] != string.Empty)
					playerCharacterVisual[i].SetActive(true);
			}else playerCharacterVisual[i].SetActive(false);
	}
	
	
	
	/// <summary>
	/// Opens the type panel (Computer, Human, None) for the seat named by the button, such as
	/// "Player3..." for seat 3.
	/// </summary>
	public void playerTypeSelectButton(string player){
		AudioController.Play("Button");
		pSettingsSelectedPlayer = UnityBuiltins.parseInt(player.Substring(6,1));
		// Outside free mode (99) only the tutorial steps that point at this seat can open the type
		// panel.
		if(Tutorial.tutor == 99 || (pSettingsSelectedPlayer==0 && Tutorial.tutor == 1) || (pSettingsSelectedPlayer==2 && Tutorial.tutor == 5)){
			tweenPlayerBoxes(false);
			tweenPlayerTypePanel(true);
			setPlayerTypePanelColors();
		}
		// The tutorial is told only on its own steps, after the panel has opened.
		if((pSettingsSelectedPlayer==0 && Tutorial.tutor == 1) || (pSettingsSelectedPlayer==2 && Tutorial.tutor == 5)) tutorial.SendMessage("doTutorial");
	}
	
	
	
	/// <summary>
	/// For a seat with a character the boxes slide out and the chooser opens; for an empty seat in
	/// free mode the type panel opens instead, since a type must be picked first.
	/// </summary>
	public void playerCharacterSelectButton(string player){
		AudioController.Play("Button");
		pSettingsSelectedPlayer = UnityBuiltins.parseInt(player.Substring(6,1));
		if(Tutorial.tutor == 99 || (pSettingsSelectedPlayer==0 && Tutorial.tutor == 3) || (pSettingsSelectedPlayer==2 && Tutorial.tutor == 7)) {
			
			// During tutorial steps 3 and 7 the seat already has a character, because steps 2 and
			// 6 gave it one through selectPlayerType.
			if(((LudoGame)GetComponent(typeof(LudoGame))).playerCharacterName[pSettingsSelectedPlayer] != string.Empty){
				tweenPlayerBoxes(false);
				StartCoroutine(playerCharacterSelectButton2());
			}
		}
		if((pSettingsSelectedPlayer==0 && Tutorial.tutor == 3) || (pSettingsSelectedPlayer==2 && Tutorial.tutor == 7)) tutorial.SendMessage("doTutorial");
		if(Tutorial.tutor == 99 && ((LudoGame)GetComponent(typeof(LudoGame))).playerCharacterName[pSettingsSelectedPlayer] == string.Empty){
			tweenPlayerBoxes(false);
			tweenPlayerTypePanel(true);
			setPlayerTypePanelColors();
		}
	}
	
	
	
	/// <summary>
	/// Waits 0.2 s, during which the seat boxes are sliding out, before the chooser slides in.
	/// </summary>
	public IEnumerator playerCharacterSelectButton2(){
		yield return new WaitForSeconds(0.2f);
		showCharacterChooser();
	}
	
	
	
	/// <summary>
	/// The panel starts at y -600, below the view, and slides up to 0 over 0.5 s; the scroll view
	/// is refreshed before it becomes visible.
	/// </summary>
	public void showCharacterChooser(){
		characterChooserPanel.SetActive(true);
		characterChooserPanel.transform.localPosition = new Vector3(characterChooserPanel.transform.localPosition.x, -600, characterChooserPanel.transform.localPosition.z);
		GameObject.Find("Panel-CharacterChooser/ScrollView-CMS").SendMessage("updateData");
		
		iTween.MoveTo(characterChooserPanel, new Hash{ {"y", 0}, {"time", 0.5f}, {"islocal", true}, {"easetype", "easeOutCubic"} });
		
	}
	
	public void selectPlayerTypeButton(string type){
		AudioController.Play("Button");
		
		selectPlayerType(type);
	}
	
	/// <summary>
	/// Sets the type of pSettingsSelectedPlayer's seat and updates its label and model, then closes
	/// the type panel and brings the boxes back.
	/// </summary>
	public void selectPlayerType(string type){
		int seat = pSettingsSelectedPlayer;
		// Outside free mode (99) only the tutorial steps that point at this seat may set its type.
		if(Tutorial.tutor == 99 || (seat == 0 && Tutorial.tutor == 2) || (seat == 2 && Tutorial.tutor == 6)){
			// "None" clears the character, the computer flag and the typed name, so
			// savePlayerPrefs later writes digit 0 for this seat.
			if(type == "None"){
				((LudoGame)GetComponent(typeof(LudoGame))).playerCharacterName[seat] = string.Empty;
				((LudoGame)GetComponent(typeof(LudoGame))).computerPlayer[seat] = false;
				playerNames[seat] = string.Empty;
				playerCharacterVisual[seat].SetActive(false);
				((UILabel)GameObject.Find("Player"+ seat +"/Offset/PlayerName").GetComponent(typeof(UILabel))).text = LocalizationManager.GetTermTranslation("NONE");
			}else{
				((LudoGame)GetComponent(typeof(LudoGame))).computerPlayer[seat] = (type == "Computer");
				// An empty seat gets a default owned character: the one the tutorial would pick for
				// seat 0 at step 2, otherwise the general default.
				if(((LudoGame)GetComponent(typeof(LudoGame))).playerCharacterName[seat] == string.Empty){
					if(Tutorial.tutor == 2) ((LudoGame)GetComponent(typeof(LudoGame))).playerCharacterName[seat] = ((Tutorial)GameObject.Find("Tutorial").GetComponent(typeof(Tutorial))).tutorialChooseCharacters[0];
					else ((LudoGame)GetComponent(typeof(LudoGame))).playerCharacterName[seat] = ((Tutorial)GameObject.Find("Tutorial").GetComponent(typeof(Tutorial))).tutorialChooseCharacters[1];
				}
				string charName = ((LudoGame)GetComponent(typeof(LudoGame))).playerCharacterName[seat];
				// A typed name wins over the character name; otherwise the localized character
				// name fills the field.
				if(playerNames[seat] != string.Empty) ((UIInput)GameObject.Find("Player"+ seat +"/Offset/PlayerName").GetComponent(typeof(UIInput))).value = playerNames[seat];
				else ((UIInput)GameObject.Find("Player"+ seat +"/Offset/PlayerName").GetComponent(typeof(UIInput))).value = getCharLangName(charName);
				playerCharacterVisual[seat].SetActive(true);
				// Uses pSettingsSelectedPlayer, which is this seat, to place the model in the
				// right box.
				setPlayerSettingsCharacter(charName);
			}
			// The panel closes and the boxes return for every type, including "None".
			tweenPlayerTypePanel(false);
			tweenPlayerBoxes(true);
		}
		if((seat == 0 && Tutorial.tutor == 2) || (seat == 2 && Tutorial.tutor == 6)) tutorial.SendMessage("doTutorial");
	}
	
	/// <summary>
	/// Starts a local game from the seat setup, in free mode or at tutorial step 10.
	/// </summary>
	public void playerSettingsStartButton(){
		AudioController.Play("Button");
		if(Tutorial.tutor == 99 || Tutorial.tutor == 10){
			// The setup is saved before the player count is checked, so even a refused setup is
			// kept for the next visit.
			savePlayerPrefs();
			int i;
			int numPlayers = 0;
			for(i = 0; i < 4; i++) if(((LudoGame)GetComponent(typeof(LudoGame))).playerCharacterName[i] != string.Empty) numPlayers++;
			// A game needs at least two seats with characters.
			if(numPlayers > 1){
				startGame();
			}else{
				StartCoroutine(showMessage(LocalizationManager.GetTermTranslation("NEED_MIN_2PLAYERS")));
			}
		}
		// At step 10 the tutorial is told after the game has started or the message has been
		// shown.
		if(Tutorial.tutor == 10) tutorial.SendMessage("doTutorial");
	}




	
	/// <summary>
	/// Offers AI levels 1 to 3 in the menu requester; the chosen index comes back through
	/// setComputerLevel.
	/// </summary>
	public void playerSettingsComputerLevelButton(){
		string txt = LocalizationManager.GetTermTranslation("LEVEL");
		// Builds a comma-separated list; for example, with "Level" as the translation it reads
		// "Level 1,Level 2,Level 3".
		string menu = txt + " 1," + txt + " 2," + txt + " 3";
		 
		GameObject.Find("Panel-RequesterMenu").SendMessage("open", new Hash{
				{"Header", LocalizationManager.GetTermTranslation("COMPUTER_DIFFICULTY")},
				{"Width", 550},
				{"Go", gameObject},
				{"Func", "setComputerLevel"},
				{"Menu", menu}});

		// The boxes slide away while the requester is open; setComputerLevel brings them back.
		tweenPlayerBoxes(false);
	}
	
	public void setComputerLevel(int menuId){
		// The requester's 0-based index becomes level 1 to 3; a cancel index of -1 gives 0 and is
		// ignored.
		menuId = menuId + 1;
		if(menuId > 0){
			((LudoGame)GetComponent(typeof(LudoGame))).AIDifficulty = menuId;
         	computerLevelLabel.text = string.Empty + menuId;
			PlayerPrefs.SetInt("ComputerAI", menuId);
			PlayerPrefs.Save();
		}
				
		tweenPlayerBoxes(true);
	}




	public void tweenPlayerBoxesTrue(){
		tweenPlayerBoxes(true);
	}



	/// <summary>
	/// Slides the four seat boxes in (y 0 over 0.4 s, easing out) or out (y +500 or -500 over 0.25
	/// s, easing in).
	/// </summary>
	public void tweenPlayerBoxes(bool show){
		int i;
		int yPos = 500;
		if(show) yPos = 0;
		
		// The setup buttons switch at once, without waiting for the boxes.
		playerSettingsButtons.SetActive(show);
		
		for(i = 0; i < 4; i++){
			if(show){
				iTween.MoveTo(playerObj[i], new Hash{ {"y", yPos}, {"time", 0.4f}, {"islocal", true}, {"easetype", "easeOutCubic"} });
			}else{
				iTween.MoveTo(playerObj[i], new Hash{ {"y", yPos}, {"time", 0.25f}, {"islocal", true}, {"easetype", "easeInCubic"} });
			}
			// After the first two boxes the target y is flipped, so the top pair moves up by 500
			// and the bottom pair down by 500 when hidden.
			if(i == 1) yPos = -yPos;
		}
	}
	

	/// <summary>
	/// Showing pops the panel from scale 0.1 to 1 with an overshoot; hiding shrinks it in 0.25 s
	/// and deactivates it only when the shrink ends.
	/// </summary>
	public void tweenPlayerTypePanel(bool show){
		if(show){
			// The panel is activated and reset to 0.1 before growing, so every opening starts
			// small.
			setPlayerTypePanel.SetActive(true);
			setPlayerTypePanel.transform.localScale = new Vector3(0.1f,0.1f,0.1f);
			iTween.ScaleTo(setPlayerTypePanel, new Hash{ {"scale", Vector3.one}, {"time", 0.5f}, {"islocal", true}, {"easetype", "easeOutBack"} });
			
		}else{
			// tweenPlayerTypePanelDone, called on this object when the tween ends, deactivates the
			// panel; until then it stays active while shrinking.
			iTween.ScaleTo(setPlayerTypePanel, new Hash{ {"scale", new Vector3(0.1f,0.1f,0.1f)}, {"time", 0.25f}, {"islocal", true}, {"easetype", "easeInBack"}, {"oncomplete", "tweenPlayerTypePanelDone"}, {"oncompleteTarget", gameObject} });
		}
	}
	
	
	public void tweenPlayerTypePanelDone(){
		setPlayerTypePanel.SetActive(false);
	}
	
	
	
	/// <summary>
	/// Tints the type panel in the selected seat's color: seat 0 and any other value red, 1 blue, 2
	/// yellow, 3 green; col fills the background and hover, btnCol is the lighter button color.
	/// </summary>
	public void setPlayerTypePanelColors(){
		Color col = new Color(202f/255f, 30f/255f, 30f/255f, 1.0f);
		Color btnCol = new Color(216f/255f, 98f/255f, 89f/255f, 1.0f);
		
		if(pSettingsSelectedPlayer == 1){
			col = new Color(1f/255f, 71f/255f, 184f/255f, 1.0f);
			btnCol = new Color(97f/255f, 132f/255f, 202f/255f, 1.0f);
		}else if(pSettingsSelectedPlayer == 2){
			col = new Color(179f/255f, 189f/255f, 1f/255f, 1.0f);
			btnCol = new Color(211f/255f, 218f/255f, 120f/255f, 1.0f);
		}else if(pSettingsSelectedPlayer == 3){
			col = new Color(6f/255f, 174f/255f, 42f/255f, 1.0f);
			btnCol = new Color(136f/255f, 206f/255f, 124f/255f, 1.0f);
		}
		
		//set mouse over color
		GameObject btn;
		((UIWidget)GameObject.Find("Panel-SetPlayerType/BG").GetComponent(typeof(UISprite))).color = col;
		btn = GameObject.Find("Panel-SetPlayerType/Computer");
		((UIWidget)btn.GetComponent(typeof(UISprite))).color = btnCol;
		((UIButtonColor)btn.GetComponent(typeof(UIButtonColor))).defaultColor = btnCol;
		((UIButtonColor)btn.GetComponent(typeof(UIButtonColor))).hover = col;
		((UIButtonColor)btn.GetComponent(typeof(UIButtonColor))).pressed = btnCol;
		btn = GameObject.Find("Panel-SetPlayerType/Human");
		((UIWidget)btn.GetComponent(typeof(UISprite))).color = btnCol;
		((UIButtonColor)btn.GetComponent(typeof(UIButtonColor))).defaultColor = btnCol;
		((UIButtonColor)btn.GetComponent(typeof(UIButtonColor))).hover = col;
		((UIButtonColor)btn.GetComponent(typeof(UIButtonColor))).pressed = btnCol;
		btn = GameObject.Find("Panel-SetPlayerType/None");
		((UIWidget)btn.GetComponent(typeof(UISprite))).color = btnCol;
		((UIButtonColor)btn.GetComponent(typeof(UIButtonColor))).defaultColor = btnCol;
		((UIButtonColor)btn.GetComponent(typeof(UIButtonColor))).hover = col;
		((UIButtonColor)btn.GetComponent(typeof(UIButtonColor))).pressed = btnCol;
	}
	
	
	/// <summary>
	/// Applies a character chosen in the chooser to pSettingsSelectedPlayer's seat, charging for a
	/// trial character, then closes the chooser and brings the boxes back.
	/// </summary>
	public void setCharacter(string charName, bool characterTry){
		// A trial character is charged 100 coins once per seat; tryCharPaid stops a second charge
		// for the same seat.
		if(characterTry && !((LudoGame)GetComponent(typeof(LudoGame))).tryCharPaid[pSettingsSelectedPlayer]){
			// The CoinHandler object takes 100 coins through its useCoins handler.
			GameObject.Find("CoinHandler").SendMessage("useCoins", 100);
			((LudoGame)GetComponent(typeof(LudoGame))).tryCharPaid[pSettingsSelectedPlayer] = true;
		}
		
		((UIInput)GameObject.Find("Player"+ pSettingsSelectedPlayer +"/Offset/PlayerName").GetComponent(typeof(UIInput))).value = getCharLangName(charName);
		//reset earlier set name so it gets updated
		if(playerNames[pSettingsSelectedPlayer] != string.Empty){
			((UIInput)GameObject.Find("Player"+ pSettingsSelectedPlayer +"/Offset/PlayerName").GetComponent(typeof(UIInput))).value = playerNames[pSettingsSelectedPlayer];
			((UILabel)GameObject.Find("Player"+ pSettingsSelectedPlayer +"/Offset/PlayerName").GetComponent(typeof(UILabel))).text = playerNames[pSettingsSelectedPlayer];
	
		}
		
		((LudoGame)GetComponent(typeof(LudoGame))).playerCharacterName[pSettingsSelectedPlayer] = charName;
		// The model is replaced after the name is stored, so the box shows the new character.
		setPlayerSettingsCharacter(charName);
		// The chooser is switched off at once, while the boxes slide back in.
		characterChooserPanel.SetActive(false);
		tweenPlayerBoxes(true);
	}
	
	
	/// <summary>
	/// Replaces the 3D character model in the holder: the online settings widget in online mode,
	/// otherwise the selected seat's box.
	/// </summary>
	public void setPlayerSettingsCharacter(string charName){
		GameObject holder = null;
		GameObject model = null;
		
		
		// In online mode the seat index is not used.
		if(((LudoGame)GetComponent(typeof(LudoGame))).playMode == "Online") holder = GameObject.Find("Panel-OnlineSettings/Offset/CharacterWidget/SelectCharacter");
		else holder = GameObject.Find("Player" + pSettingsSelectedPlayer + "/Offset/CharacterWidget/SelectCharacter");
		
		// Only the first child is removed; since Destroy takes effect at the end of the frame, the
		// old model is still a child when updateSantaHats runs below.
		if(holder.transform.childCount > 0){
			Destroy(holder.transform.GetChild(0).gameObject);
		}
		// An unknown name maps to id 0, because characterNameToId returns 0 when there is no
		// match.
		model = NGUITools.AddChild(holder, characterList.characterPrefabs[ characterNameToId(charName) ]);
		// The new model is moved onto the "NGUI" layer, the same layer as the UI it sits in.
		NGUITools.SetChildLayer(model.transform, LayerMask.NameToLayer("NGUI"));
		// Each new model gets its hat state straight away, since hats are chosen per model.
		updateSantaHats();

	}
	
	/// <summary>
	/// Shows or hides the Santa hat on each character model in the four seat boxes and the online
	/// settings widget.
	/// </summary>
	public void updateSantaHats(){
		// Each character model carries an inactive child "SantaHat"; it is shown only while the
		// Christmas options are on (the stored choice, before ChristmasSettings has read it).
		ChristmasSettings christmas = (ChristmasSettings)inGamePanels.GetComponent(typeof(ChristmasSettings));
		bool show = christmas.masterEnable && christmas.enableSantaHat;
		if(christmas.masterEnable && PlayerPrefs.HasKey("christmasSantaHat")) show = PlayerPrefs.GetInt("christmasSantaHat") == 1;
		
		// Slots 0 to 3 hold the seat holders and slot 4 holds the online holder; missing ones stay
		// null and are skipped.
		Transform[] holders = new Transform[5];
		// playerCharacterVisual is null until Start has run, so the loop is skipped before that.
		for(int i = 0; i < 4 && playerCharacterVisual != null; i++){
			if(playerCharacterVisual[i] == null) continue;
			for(int j = 0; j < playerCharacterVisual[i].transform.childCount; j++)
				if(playerCharacterVisual[i].transform.GetChild(j).name == "SelectCharacter") holders[i] = playerCharacterVisual[i].transform.GetChild(j);
		}
		// The online holder is found only while its panel is active.
		GameObject online = GameObject.Find("Panel-OnlineSettings/Offset/CharacterWidget/SelectCharacter");
		if(online != null) holders[4] = online.transform;
		
		for(int i = 0; i < 5; i++){
			if(holders[i] == null) continue;
			for(int j = 0; j < holders[i].childCount; j++){
				Transform model = holders[i].GetChild(j);
				for(int k = 0; k < model.childCount; k++)
					if(model.GetChild(k).name == "SantaHat") model.GetChild(k).gameObject.SetActive(show);
			}
		}
	}
	
	/// <summary>
	/// Returns the index of the character prefab whose name matches, for use with
	/// characterList.characterPrefabs.
	/// </summary>
	public int characterNameToId(string findName){
		int i;
		int id = 0;
		
		// The loop runs over the prefab count and reads characterNames at the same index, so both
		// lists must be at least that long.
		for(i = 0; i < characterList.characterPrefabs.Length; i++){
			// No break: with duplicate names the last match wins.
			if(findName == characterList.characterNames[i]) id = i;
		}
		
		return id;
	}
	
	
	/// <summary>
	/// Closes the character chooser in free mode, then returns either to the seat boxes or to the
	/// online settings panel.
	/// </summary>
	public void characterChooserBackButton(){
		if(Tutorial.tutor == 99){
			AudioController.Play("Button");
			characterChooserPanel.SetActive(false);
			GameObject go = GameObject.Find("Panel-HaveCoins");
			if(go != null) go.SetActive(false);
			
			// The online settings panel was moved to y 800 when the chooser opened, so it slides
			// back to 0 here.
			if(((LudoGame)GetComponent(typeof(LudoGame))).playMode == "Local") tweenPlayerBoxes(true);
			else iTween.MoveTo(onlineSettings, new Hash{ {"y", 0}, {"time", 0.5f}, {"islocal", true}, {"easetype", "easeOutCubic"} });
		}
	}
	
	
	
	/// <summary>
	/// Opens the online settings: loads the stored color and character once per session, clears all
	/// seats, shows the character model, and either asks for a login or shows the current username.
	/// </summary>
	public void showOnlineSettings(){
		((LudoGame)GetComponent(typeof(LudoGame))).playMode = "Online";
		
		BG.SetActive(true);
		onlineSettings.SetActive(true);

		int i;
		
		// This runs on the first visit only; later visits keep whatever the player chose in this
		// session.
		if(!onlinePrefsLoaded){
			onlinePrefsLoaded = true;
			if(PlayerPrefs.HasKey("onlineColorID")) onlineColorID = PlayerPrefs.GetInt("onlineColorID");
			
			onlineCharacterName = ((System.String)SIS.DBManager.GetPlayerData("onlineCharacterName"));
			Debug.Log("ShowOnlineSettings 1: onlineCharacterName: " + onlineCharacterName + " - onlineColorID: " + onlineColorID + " - SIS: " + ((System.String)SIS.DBManager.GetPlayerData("onlineCharacterName")));
			
			// A missing or empty stored character is replaced by the default character and saved,
			// so later reads find a name.
			if(onlineCharacterName == null){
				onlineCharacterName = ((Tutorial)GameObject.Find("Tutorial").GetComponent(typeof(Tutorial))).tutorialChooseCharacters[1];
				SIS.DBManager.SetPlayerData("onlineCharacterName", new SimpleJSON.JSONData(onlineCharacterName));
				SIS.DBManager.Save();
			}else if(onlineCharacterName == string.Empty){
				onlineCharacterName = ((Tutorial)GameObject.Find("Tutorial").GetComponent(typeof(Tutorial))).tutorialChooseCharacters[1];
				SIS.DBManager.SetPlayerData("onlineCharacterName", new SimpleJSON.JSONData(onlineCharacterName));
				SIS.DBManager.Save();
			}
		}
		// All seats are cleared so no local setup carries into an online game; startOnlineGame
		// fills opponents' seats from the online data.
		for(i = 0; i < 4; i++){
			((LudoGame)GetComponent(typeof(LudoGame))).playerCharacterName[i] = string.Empty;
			((LudoGame)GetComponent(typeof(LudoGame))).computerPlayer[i] = false;
		}
		
		// The color picker starts closed each time the panel opens.
		chooseOnlineColorActive = false;
		setOnlineColors();
		// If the stored character is not owned, it is reloaded from the player data, and the
		// tutorial default is used when that is empty.
		string tmpStr2 = onlineCharacterName.ToLower();
        tmpStr2 = tmpStr2.Replace(" ", string.Empty);
        if(!SIS.DBManager.isPurchased(tmpStr2)){
        	onlineCharacterName = ((System.String)SIS.DBManager.GetPlayerData("onlineCharacterName"));
        	if(onlineCharacterName == string.Empty) onlineCharacterName = ((Tutorial)GameObject.Find("Tutorial").GetComponent(typeof(Tutorial))).tutorialChooseCharacters[1];
        }
		// Shows the character in the online widget; in online mode the seat index is not used.
		setPlayerSettingsCharacter(onlineCharacterName);
		

		
		
		// With no username, a yes/no requester answers through exitUsernameAndUseGameServices.
		if(OnlinePlay.username == string.Empty){
			string txt = LocalizationManager.GetTermTranslation("GOOGLESERVICES_LOGIN");
			GameObject.Find("Panel-RequesterYesNo").SendMessage("open", new Hash {
				{"Info", txt},
				{"Go", gameObject},
				{"Func", "exitUsernameAndUseGameServices"}
			});
		}else{
			((UILabel)GameObject.Find("Panel-OnlineSettings/Offset/PlayerName").GetComponent(typeof(UILabel))).text = stripUsernameCode(OnlinePlay.username);
			// A known username is shown without its prefix and the field is locked, so it cannot
			// be changed here.
			disableUsernameEdit();
			
			userInfoLabel.text = stripUsernameCode(OnlinePlay.username) + "\nId: " + OnlinePlay.myPlayerId;
		}
	}
	
	
	/// <summary>
	/// Handles the answer to the login requester: yes returns to the main menu, no leaves the
	/// player on the panel with a prompt to type a username.
	/// </summary>
	public void exitUsernameAndUseGameServices(bool yes){
		Vector3 tmp;
		int ypos = 0;
			
		// The character holder is put back at y 0, where displayUsernameError may have moved it to
		// -5000.
		tmp = GameObject.Find("Panel-OnlineSettings/Offset/CharacterWidget/SelectCharacter").transform.localPosition;
		tmp.y = ypos;
		GameObject.Find("Panel-OnlineSettings/Offset/CharacterWidget/SelectCharacter").transform.localPosition = tmp;
		
		if(yes){ 
			gotoMainMenu();
		}else{ 
			((UILabel)GameObject.Find("Panel-OnlineSettings/Offset/PlayerName").GetComponent(typeof(UILabel))).text = LocalizationManager.GetTermTranslation("TYPEUSERNAME");
		}
		
	}
	
	
	
	
	
	/// <summary>
	/// Moves the online settings panel up to y 800 out of view while the chooser slides up from
	/// below.
	/// </summary>
	public void onlineSettingsCharacterButtonPressed(){
		AudioController.Play("Button");
		iTween.MoveTo(onlineSettings, new Hash{ {"y", 800}, {"time", 0.5f}, {"islocal", true}, {"easetype",  "easeOutCubic"} });
		showCharacterChooser();
	}



	
	public void onlineSettingsSetCharacter(string charName){
		// The choice is kept only in the field; saveOnlinePrefs stores it when OK is pressed.
		onlineCharacterName = charName;
		setPlayerSettingsCharacter(charName);
		characterChooserPanel.SetActive(false);

		iTween.MoveTo(onlineSettings, new Hash{ {"y", 0}, {"time", 0.5f}, {"islocal", true}, {"easetype",  "easeOutCubic"} });
	}




	public void onlineChangeColorButtonPressed(){
		AudioController.Play("Button");
		chooseOnlineColorActive = true;
		setOnlineColors();
	}
	
	/// <summary>
	/// The button name is the color index, so for example "2" picks yellow; the picker closes and
	/// the colors are redrawn.
	/// </summary>
	public void onlineChangeColorPanelPressed(string button){
		AudioController.Play("Button");

		onlineColorID = UnityBuiltins.parseInt(button);
		chooseOnlineColorActive = false;
		setOnlineColors();
		
		Dictionary<string,string> eventValue = new Dictionary<string,string>();
    	string colorName = "Red";
        if(onlineColorID == 1) colorName = "Blue";
        if(onlineColorID == 2) colorName = "Yellow";
        if(onlineColorID == 3) colorName = "Green";
        eventValue["Color"] = colorName;

	}
	
	/// <summary>
	/// Switches between the color picker and the normal settings view, then tints the panel in
	/// onlineColorID's color with the same palette as setPlayerTypePanelColors.
	/// </summary>
	public void setOnlineColors(){
		onlineChangeColorLabel.SetActive(!chooseOnlineColorActive);
		onlineChangeColorPanel.SetActive(chooseOnlineColorActive);
		onlineSettingButtons.SetActive(!chooseOnlineColorActive);
		
		Color col = new Color(202f/255f, 30f/255f, 30f/255f, 1.0f);
		Color btnCol = new Color(216f/255f, 98f/255f, 89f/255f, 1.0f);
		
		if(onlineColorID == 1){
			col = new Color(1f/255f, 71f/255f, 184f/255f, 1.0f);
			btnCol = new Color(97f/255f, 132f/255f, 202f/255f, 1.0f);
		}else if(onlineColorID == 2){
			col = new Color(179f/255f, 189f/255f, 1f/255f, 1.0f);
			btnCol = new Color(211f/255f, 218f/255f, 120f/255f, 1.0f);
		}else if(onlineColorID == 3){
			col = new Color(6f/255f, 174f/255f, 42f/255f, 1.0f);
			btnCol = new Color(136f/255f, 206f/255f, 124f/255f, 1.0f);
		}
		
		//set mouse over color
		GameObject btn;
		((UIWidget)GameObject.Find("Panel-OnlineSettings/Offset/BG").GetComponent(typeof(UISprite))).color = col;
		btn = GameObject.Find("Panel-OnlineSettings/Offset/BG-Character");
		((UIWidget)btn.GetComponent(typeof(UISprite))).color = btnCol;
		((UIButtonColor)btn.GetComponent(typeof(UIButtonColor))).defaultColor = btnCol;
		((UIButtonColor)btn.GetComponent(typeof(UIButtonColor))).hover = col;
		((UIButtonColor)btn.GetComponent(typeof(UIButtonColor))).pressed = btnCol;
		btn = GameObject.Find("Panel-OnlineSettings/Offset/BG-ChangeColor");
		((UIWidget)btn.GetComponent(typeof(UISprite))).color = btnCol;
		((UIButtonColor)btn.GetComponent(typeof(UIButtonColor))).defaultColor = btnCol;
		((UIButtonColor)btn.GetComponent(typeof(UIButtonColor))).hover = col;
		((UIButtonColor)btn.GetComponent(typeof(UIButtonColor))).pressed = btnCol;
	}
	
	
	/// <summary>
	/// Stores the online color in PlayerPrefs at once; the character is stored in the player data
	/// only if it is owned.
	/// </summary>
	public void saveOnlinePrefs(){
		PlayerPrefs.SetInt("onlineColorID", onlineColorID);
		PlayerPrefs.Save();
		
		int playerId = ((LudoGame)GetComponent(typeof(LudoGame))).myID;
		
		string prId = onlineCharacterName;
		prId = prId.Replace(" ", string.Empty);
		prId = prId.ToLower();
		Debug.Log("SaveOnlinePrefs: productId"+ prId + " - isPurchased: " + SIS.DBManager.isPurchased(prId));
		// The product id is the name without spaces in lower case, so "Santa Claus" becomes
		// "santaclaus", the same form savePlayerPrefs checks.
		if(SIS.DBManager.isPurchased(prId)){
			SIS.DBManager.SetPlayerData("onlineCharacterName", new SimpleJSON.JSONData(onlineCharacterName));
			SIS.DBManager.Save();
		}
	}
	
	public void onlineSettingsBackButtonPressed(){
		AudioController.Play("Button");
		gotoMainMenu();
	}
	
	/// <summary>
	/// Saves the choices, then enters the lobby if logged in, starts a login if a username exists
	/// but there is no session, or shows an error if there is no username.
	/// </summary>
	public void onlineSettingsOKButtonPressed(){
		AudioController.Play("Button");

 		saveOnlinePrefs();
		if(OnlinePlay.username != string.Empty){
			//username is set. Check if user is logged in
			if(ServerLogin.IsLoggedIn()){
				//user is logged in and all is OK
				onlineSettings.SetActive(false);
				if(!inLobby) showOnlineLobby();
				updateOnlineFriendList();
			}else{
				// The OK button is hidden while the login is pending; gotoLobbyAfterLogin or
				// afterLogin shows it again.
				onlineSettingsOKButton.SetActive(false);
				serverLoginUser("gotoLobbyAfterLogin");
			}
		}else{
			//username not set. Show error message.
			((UILabel)GameObject.Find("Panel-usernameError/Offset/Label").GetComponent(typeof(UILabel))).text = LocalizationManager.GetTermTranslation("TYPEUSERNAMEFIRST");
			displayUsernameError();
		}
		
	}
	
	/// <summary>
	/// Login callback passed as a name to serverLoginUser; on success it enters the lobby,
	/// otherwise it shows the OK button again and reports the error through afterLogin.
	/// </summary>
	public void gotoLobbyAfterLogin(){
		
		spinner.SetActive(false);
		
		if(ServerLogin.IsLoggedIn()){
			onlineSettings.SetActive(false);
			if(!inLobby) showOnlineLobby();
			updateOnlineFriendList();
			userInfoLabel.text = stripUsernameCode(OnlinePlay.username) + "\nId: " + OnlinePlay.myPlayerId;
		}else{
			Debug.Log("ONLINE: gotoLobbyAfterLogin, du ble ikke logget inn");
			onlineSettingsOKButton.SetActive(true);
			afterLogin();
		}
		
	}
	
	public string stripUsernameCode(string user){
		string stripped = user;
		// A username prefix is one character followed by "@_", as in "L@_name" -> "name". A string
		// shorter than three characters is kept as it is.
		if(user.Length > 2 && user.Substring(1,2) == "@_") stripped = user.Substring(3);
		
		return stripped;
	}
	
	/// <summary>
	/// Starts a login with the stored username when there is no session; it does nothing when
	/// already logged in or when no username is set.
	/// </summary>
	public void serverLoginUser(string afterloginFunc){
	
		if(!ServerLogin.IsLoggedIn()){
	        if(OnlinePlay.username != string.Empty){
	            OnlinePlay.afterLoginFunction = afterloginFunc;
	        	spinner.SetActive(true);
	        	// The spinner hides itself after two real-time seconds even if login never
	        	// answers; Update checks this.
	        	timeoutSpinner = Time.realtimeSinceStartup + 2.0f;
	        	checkSpinnerTimeOut = true;
	            gameObject.SendMessage("loginUser", OnlinePlay.username);
	        }else{
	            Debug.Log("ONLINE: serverLoginUser, username not set!");
	        }
		}
	}
	
	/// <summary>
	/// Login callback: it reports a stored login error or a taken username in the error panel,
	/// otherwise it locks the name field, and it hides the spinner in every case.
	/// </summary>
	public void afterLogin(){
		// In the lobby the OK button is shown again here, since onlineSettingsOKButtonPressed may
		// have hidden it.
		if(inLobby) onlineSettingsOKButton.SetActive(true);
		UILabel message = ((UILabel)GameObject.Find("Panel-usernameError/Offset/Label").GetComponent(typeof(UILabel)));
		// Known error codes are translated; any other text is shown as it is.
		if(OnlinePlay.loginError != string.Empty){
			if(OnlinePlay.loginError == "NoInternet") message.text = LocalizationManager.GetTermTranslation("NOINTERNET");
			else if(OnlinePlay.loginError == "ConnectionRefused") message.text = LocalizationManager.GetTermTranslation("SERVER_CONNECTION_ERROR");
			else message.text = OnlinePlay.loginError;
			
			// The error is cleared after it is shown, so the next callback does not report it
			// again.
			OnlinePlay.loginError = string.Empty;
			displayUsernameError();
		}else if(OnlinePlay.username == string.Empty){
			message.text = LocalizationManager.GetTermTranslation("USEREXISTS");
			displayUsernameError();
		}else	disableUsernameEdit();
		
		//close spinner
		spinner.SetActive(false);
	}
	
	/// <summary>
	/// The name field's collider is disabled so it can no longer be tapped and edited; the null
	/// check covers the panel being inactive.
	/// </summary>
	public void disableUsernameEdit(){
		if(GameObject.Find("Panel-OnlineSettings/Offset/PlayerName") != null) GameObject.Find("Panel-OnlineSettings/Offset/PlayerName").GetComponent<Collider>().enabled = false;
	}
	
	
	/// <summary>
	/// Hides the username error panel by moving it to y -5000, and restores the online settings
	/// panel behind it.
	/// </summary>
	public void usenameErrorMessageOKButton(){
		Vector3 tmp;
		int ypos = -5000;
			
		tmp = GameObject.Find("Panel-usernameError").transform.localPosition;
		tmp.y = ypos;
		GameObject.Find("Panel-usernameError").transform.localPosition = tmp;
		
		//if user pressed ok from the online settings screen
		if(onlineSettings.activeSelf){
			((UIPanel)onlineSettings.GetComponent(typeof(UIPanel))).alpha = 1.0f;
			onlineSettingButtons.SetActive(true);
			
			ypos = 0;
			
			tmp = GameObject.Find("Panel-OnlineSettings/Offset/CharacterWidget/SelectCharacter").transform.localPosition;
			tmp.y = ypos;
			GameObject.Find("Panel-OnlineSettings/Offset/CharacterWidget/SelectCharacter").transform.localPosition = tmp;
		}
	}

	public void displayUsernameError(){
		Vector3 tmp;
		int ypos = 0;
		
		//the callers put the message (afterLogin: the translated OnlinePlay.loginError) into the label first
		tmp = GameObject.Find("Panel-usernameError").transform.localPosition;
		tmp.y = ypos;
		GameObject.Find("Panel-usernameError").transform.localPosition = tmp;
		
		//the reverse of usenameErrorMessageOKButton: dim the online settings and move the 3D character out of view
		if(onlineSettings.activeSelf){
			((UIPanel)onlineSettings.GetComponent(typeof(UIPanel))).alpha = 0.3f;
			onlineSettingButtons.SetActive(false);
			
			ypos = -5000;
			
			tmp = GameObject.Find("Panel-OnlineSettings/Offset/CharacterWidget/SelectCharacter").transform.localPosition;
			tmp.y = ypos;
			GameObject.Find("Panel-OnlineSettings/Offset/CharacterWidget/SelectCharacter").transform.localPosition = tmp;
		}
	}






	/// <summary>
	/// Shows the lobby, decides whether the reward button may appear, hides the add-friend panel
	/// and points at the add-friend button when the friend list is empty.
	/// </summary>
	public void showOnlineLobby(){
		inLobby = true;
		onlineLobby.SetActive(true);
		
		
		// The reward button stays available until five friends have been rewarded.
		if(SIS.DBManager.GetPlayerData("friendsRewarded").AsInt < 5) showRewardButton = true;
		else showRewardButton = false;
		// The reward button is only switched on here; this method does not switch it off.
		if(showRewardButton) rewardButton.SetActive(true);
		
		addSearchFriend.SetActive(false);
		
		// The lobby is placed at y 0 so it shows in full when opened.
		onlineLobby.transform.localPosition = new Vector3(onlineLobby.transform.localPosition.x, 0, onlineLobby.transform.localPosition.z);
		
		
		if(((OnlinePlay)GetComponent(typeof(OnlinePlay))).numFriends == 0) arrowAddFriend.SetActive(true);
		else arrowAddFriend.SetActive(false);
	}
	
	
	
	
	/// <summary>
	/// Turns off the character name check in LudoOnlineMessages when the connection drops.
	/// </summary>
	public void iAmDisconnected(){
		((LudoOnlineMessages)GameObject.Find("LudoOnlineMessages").GetComponent(typeof(LudoOnlineMessages))).checkCharNames = false;
	}
	/// <summary>
	/// After a disconnect this leaves the lobby and, during an online game, returns to the main
	/// menu and ends the game.
	/// </summary>
	public void iAmDisconnected2(){
		
		// backFromLobby already calls gotoMainMenu, so in the lobby case the menu is built before
		// the game check.
		if(inLobby) backFromLobby();
		if(((LudoGame)GetComponent(typeof(LudoGame))).playMode == "Online" && LudoGame.gameActive){
			gotoMainMenu();
			((LudoGame)GetComponent(typeof(LudoGame))).exitGame();
		}
	}
	
	
	
	/// <summary>
	/// Leaves the lobby for the main menu, putting the friend search block back at y 0 for the next
	/// visit.
	/// </summary>
	public void backFromLobby(){
		Vector3 tmp;
		int ypos = 0;
			
		tmp = GameObject.Find("SearchNewFriends").transform.localPosition;
		tmp.y = ypos;
		GameObject.Find("SearchNewFriends").transform.localPosition = tmp;
		
        inLobby = false;
		onlineLobby.SetActive(false);
		gotoMainMenu();
	}
	
	
	public void showShareDialog(){
		GameObject.Find("tsFacebook").SendMessage("openNativeShare");
	}
	
	/// <summary>
	/// Starts matchmaking only when the player has at least one friend; otherwise an info requester
	/// suggests sharing, and its callback opens the share dialog.
	/// </summary>
	public void onlinePlayRandom(){
		if(((OnlinePlay)GetComponent(typeof(OnlinePlay))).numFriends > 0){
			findingOnlineGameScreen.SetActive(true);
			// The first child of the search screen is its exit button, hidden until
			// showExitRandomPlayButton turns it on.
			GameObject exitBtn = findingOnlineGameScreen.transform.GetChild(0).gameObject;
        	exitBtn.SetActive(false);
        	// Matchmaking is run by the initRandomPlayMode handler on this object;
        	// exitRandomPlayerSearch cancels it with cancelRandomPlay.
        	gameObject.SendMessage("initRandomPlay");
        	Analytics.CustomEvent("Lobby_RandomPlay");
		}else{
			GameObject.Find("Panel-RequesterInfoOK").SendMessage("open", new Hash{ 
				{"Info", LocalizationManager.GetTermTranslation("LOBBY_NOFRIENDS")},
				{"Go", gameObject},
				{"Func", "showShareDialog"},
				{"Width", 600},
				{"Height", 400}
			});
		}
	}
	
	public void showExitRandomPlayButton(){
		findingOnlineGameScreen.transform.GetChild(0).gameObject.SetActive(true);
	}
	
	public void exitRandomPlayerSearch(){
        findingOnlineGameScreen.SetActive(false);
        gameObject.SendMessage("cancelRandomPlay");
    }
	
	
	public void addFriendsLobby(){
		GameObject.Find("Panel-RequesterShare").SendMessage("open", new Hash{ 
				{"Header", LocalizationManager.GetTermTranslation("ADDFRIENDS")},
				{"Info", LocalizationManager.GetTermTranslation("LOBBY_SENDUSERNAME")}});
		Analytics.CustomEvent("Lobby_AddFriendButton");
	}
	
	public void showRewardRequester(){
		GameObject.Find("Panel-OnlineRewards").SendMessage("open", new Hash{ 
				{"Width", 600}});
		Analytics.CustomEvent("Lobby_Rewards");
	}
	
	/// <summary>
	/// Only the room creator picks the starting player and sends it to the room; the other clients
	/// start when that message arrives.
	/// </summary>
	public void initOnlineGame(){
		if(OnlinePlay.IAmRoomCreator){
				GameObject messageMain = GameObject.Find("LudoOnlineMessages");
				// Example: seat starts at 2 and onlineIds is [5,-1,-1,9]; seat 2 is -1 so the walk
				// moves to 3, which holds 9, so the game starts with id 9.
				int seat = UnityEngine.Random.Range(0,4);
				int startWithId = -1;
				int i;
				// The search starts at a random seat and walks forward, wrapping from 3 to 0,
				// until it reaches an occupied seat, whose id then starts the game. If every seat
				// is -1, startWithId stays -1.
				for(i = 0; i < 4; i++) if(startWithId == -1){
					if(((LudoOnlineMessages)messageMain.GetComponent(typeof(LudoOnlineMessages))).onlineIds[seat] == -1){
						seat += 1;
						if(seat > 3) seat = 0;
					}else startWithId = ((LudoOnlineMessages)messageMain.GetComponent(typeof(LudoOnlineMessages))).onlineIds[seat];
				}
			// The room is told first, then the creator starts locally with the same id, so every
			// client begins with the same player.
			ServerRoom.RoomMessage(OnlinePlay.myRoomId, "startgamewithplayerid", startWithId + string.Empty);
			startOnlineGame(startWithId);
		}
	}
	
	/// <summary>
	/// Starts an online game with the given player id moving first: it closes menus and requesters,
	/// copies opponents' characters and sets the current seat before startGame.
	/// </summary>
	public void startOnlineGame(int playerId){
		//menus off
		panelMainMenu.SetActive(false);
		panelGameName.SetActive(false);
		panelLogo.SetActive(false);
		((tsLanguage)GetComponent(typeof(tsLanguage))).showFlagButton(false);
		findingOnlineGameScreen.SetActive(false);
		BG.SetActive(false);
		resultsScreen.SetActive(false);
		
		// The dice control is moved up to y 1000, out of view, as gotoMainMenu also does.
		GameObject.Find("DiceControl").transform.position = new Vector3(GameObject.Find("DiceControl").transform.position.x, 1000, GameObject.Find("DiceControl").transform.position.z);
		//remove rematch requester
        ((LudoOnlineMessages)GameObject.Find("LudoOnlineMessages").GetComponent(typeof(LudoOnlineMessages))).rematchRequestSent = false;
        // A rematch can be requested again in the new game, and the rematch requester is parked at
        // y -5000.
        GameObject.Find("GameRematchRequester").transform.localPosition= new Vector3(GameObject.Find("GameRematchRequester").transform.localPosition.x, -5000, GameObject.Find("GameRematchRequester").transform.localPosition.z);
		
		
		int i;
		GameObject game = GameObject.Find("LudoGame");
		GameObject om = GameObject.Find("LudoOnlineMessages");
		// Only opponents' characters are copied from the online data; my own seat keeps the
		// character that was already set.
		for(i = 0; i < 4; i++) if(((LudoOnlineMessages)om.GetComponent(typeof(LudoOnlineMessages))).onlineIds[i] > -1 && ((LudoOnlineMessages)om.GetComponent(typeof(LudoOnlineMessages))).onlineIds[i] != (int)OnlinePlay.myPlayerId) ((LudoGame)game.GetComponent(typeof(LudoGame))).playerCharacterName[i] = ((LudoOnlineMessages)om.GetComponent(typeof(LudoOnlineMessages))).onlineCharacterName[i];
		// The seat whose online id equals playerId becomes curPlayer and its stripped name is
		// announced for 3 s; if no seat matches, curPlayer keeps its value and no message appears.
		for(i = 0; i < 4; i++) if(playerId == ((LudoOnlineMessages)om.GetComponent(typeof(LudoOnlineMessages))).onlineIds[i]){
			((LudoGame)game.GetComponent(typeof(LudoGame))).curPlayer = i;
			string msg = stripUsernameCode(((LudoOnlineMessages)om.GetComponent(typeof(LudoOnlineMessages))).onlineUsernames[i]) + " " + LocalizationManager.GetTermTranslation("ONLINE_BEGINS");
			GameObject.Find("Panel-QuickMessage").SendMessage("open", new Hash{ 
				{"Info", msg},
				{"Placement", "Top"},
				{"Duration", 3f}
			});
		}
		// In online mode startGame does not change curPlayer, so the seat set above is kept.
		startGame();
	}
	
		
		
	/// <summary>
	/// Searches for the typed name under three account prefixes at once; registerSearchResults
	/// collects the three answers.
	/// </summary>
	public void searchUsername(){
		int i;
		// Clear the three result slots first, because registerSearchResults treats an id of 0 as
		// an empty slot.
		for(i = 0; i < 3; i++) searchResultsId[i] = 0;
		serachResultsCounter = 0;
		searchFoundCounter = 0;
		
		addSearchFriend.SetActive(false);
		
		
		// The text is read from the label before the input is cleared, so the search uses what was
		// typed.
		searchFriend = ((UILabel)GameObject.Find("AddFriends/SearchNewFriends/Search-Username").GetComponent(typeof(UILabel))).text;
		((UIInput)GameObject.Find("AddFriends/SearchNewFriends/Search-Username").GetComponent(typeof(UIInput))).value = string.Empty;

		Debug.Log("Search for: " + searchFriend);
		// The three requests are not awaited in order, so their callbacks may arrive in any order.
		ServerPlayer.FindPlayer("I@_" + searchFriend, Protocol.AccountSource.ID, (uint? playerId) => {
				registerSearchResults(playerId, "I@_" + searchFriend);
		});
		ServerPlayer.FindPlayer("A@_" + searchFriend, Protocol.AccountSource.ID, (uint? playerId) => {
				registerSearchResults(playerId, "A@_" + searchFriend);
		});
		// The L@_ prefix is matched in lower case, the same form nameFieldDone registers; the
		// other two prefixes keep the typed case.
		ServerPlayer.FindPlayer("L@_" + searchFriend.ToLower(), Protocol.AccountSource.ID, (uint? playerId) => {
				registerSearchResults(playerId, "L@_" + searchFriend.ToLower());
		});
	}
	
	/// <summary>
	/// Callback for one prefixed search; it records a hit and, once all three have answered,
	/// reports none, one or several results.
	/// </summary>
	public void registerSearchResults(uint? playerId, object username){
		if(playerId.HasValue){
			// Hits are packed from slot 0 in arrival order, so the slots that stay empty keep id 0
			// from the reset in searchUsername.
			searchResultsId[searchFoundCounter] = playerId.Value;
			// The username arrives as object and is cast to string, keeping its prefix for later
			// display through stripUsernameCode.
			searchResultsUsernames[searchFoundCounter] = (string)username;
			searchFoundCounter++;
		}
		serachResultsCounter++;
		// Three searches run, one per prefix (I@_, A@_, L@_). Results are only evaluated once all
		// three callbacks have arrived, however many hits they returned.
		if(serachResultsCounter == 3){
			
				int i;
				// An id of 0 tells afterSearchUsername that nothing was found.
				if(searchFoundCounter == 0)
					//vis feilmelding med at s√∏ket gav ingen resultat
					afterSearchUsername(0, string.Empty);
				else if(searchFoundCounter == 1){
					//hvis bare en spiller ble funnet er det bare √• gi spilleren til afterSearchUsername()
					int hitSlot = 0;
					// With exactly one hit the loop picks the last slot whose id is non-zero,
					// which is the packed hit at index 0.
					for(i = 0; i < 3; i++) if(searchResultsId[i] > 0 ) hitSlot=i;
					 // Example: only the A@_ search finds id 77, so slot 0 holds 77 and its name,
					 // and that pair is passed on.
					 afterSearchUsername(searchResultsId[hitSlot], searchResultsUsernames[hitSlot]);
					
				}else{
					//hvis mer enn en er funnet m√• brukeren v√¶re med p√• √• velge
					GameObject.Find("Panel-MultipleUsers").SendMessage("showMultipleUser", new Hash{
						{"id0", searchResultsId[0]},
						{"id1", searchResultsId[1]},
						{"id2", searchResultsId[2]},
						{"name0", searchResultsUsernames[0]},
						{"name1", searchResultsUsernames[1]},
						{"name2", searchResultsUsernames[2]}
					});
				}
		}
	}
	
	/// <summary>
	/// Checks one search hit in this order: not found (id 0), the player's own id, already a
	/// friend; otherwise the hit waits in the add panel for confirmation.
	/// </summary>
	public void afterSearchUsername(uint playerId, string username){
		if(playerId == 0){
			//feilmelding, bruker ikke funnet
			StartCoroutine(showErrorMessage(LocalizationManager.GetTermTranslation("USERNOTFOUND")));
		}else if(OnlinePlay.myPlayerId == playerId){
			//brukeren skrev inn sitt eget brukernavn
			StartCoroutine(showErrorMessage(LocalizationManager.GetTermTranslation("YOURUSERNAME")));
		}else if(isUserInFriendsList((int)playerId)){
			//brukeren er allerede i din vennliste
			StartCoroutine(showErrorMessage(LocalizationManager.GetTermTranslation("USERALREADYINLIST")));
		}else{
			//funnet, vis ny spilleren i add screen
			searchFriendId = playerId;
			// The reward button is hidden while the add panel is shown; addSearchedFriend brings
			// it back.
			addSearchFriend.SetActive(true);
			rewardButton.SetActive(false);
			((UILabel)GameObject.Find("AddSearchFriend/username").GetComponent(typeof(UILabel))).text = stripUsernameCode(username);
		}
	}
	
	/// <summary>
	/// Callback from the multiple-users panel with the chosen slot index 0 to 2; a valid choice is
	/// added at once, without the add panel.
	/// </summary>
	public void afterMutipleUsersSelection(int id){
		if(OnlinePlay.myPlayerId == searchResultsId[id]){
			//brukeren skrev inn sitt eget brukernavn
			StartCoroutine(showErrorMessage(LocalizationManager.GetTermTranslation("YOURUSERNAME")));
		}else if(isUserInFriendsList((int)searchResultsId[id])){
			//brukeren er allerede i din vennliste
			StartCoroutine(showErrorMessage(LocalizationManager.GetTermTranslation("USERALREADYINLIST")));
		}else{
			//funnet, vis ny spilleren i add screen
			searchFriendId = searchResultsId[id];
			addSearchedFriend();
		}
	}
	
	
	
	/// <summary>
	/// Scans the first numFriends entries of OnlinePlay's friend ids and reports whether friendId
	/// is among them.
	/// </summary>
	public bool isUserInFriendsList(int friendId){
		int i;
		bool found;
		found = false;
		
		for(i = 0; i < ((OnlinePlay)GetComponent(typeof(OnlinePlay))).numFriends; i++) if(((OnlinePlay)GetComponent(typeof(OnlinePlay))).friendsIds[i] == friendId) found=true;
		return found;
	}
	
	
	
	public void addSearchedFriend(){
		//add user to friends list
		ServerPlayer.AddFriend(searchFriendId);
		// The add panel closes and the reward button returns if it is still allowed.
		addSearchFriend.SetActive(false);
		if(showRewardButton) rewardButton.SetActive(true);
		Analytics.CustomEvent("Lobby_FriendAdded");
		
		// Checks unlocks and rewards after the friend has been added.
		checkRewardsAndUnlocks();
	}
	
	/// <summary>
	/// Fetches the friend list from the server and, in its callback, applies the one-time unlock
	/// and updates the rewarded friend count.
	/// </summary>
	public void checkRewardsAndUnlocks(){
		
		ServerPlayer.GetFriends((System.Collections.Generic.List<uint> friends) => {
			Hashtable dialog = null;
			// The unlock fires once: CharLevel moves from 0 to 1 as soon as the player has at
			// least two friends.
			if(SIS.DBManager.GetPlayerData("CharLevel").AsInt == 0 && friends.Count >= 2){
				SIS.DBManager.SetPlayerData("CharLevel", new SimpleJSON.JSONData(1));
				dialog = new Hash{ 
					{"Header", LocalizationManager.GetTermTranslation("CONGRATULATIONS")},
					{"Info", LocalizationManager.GetTermTranslation("UNLOCKED_MORE_OPTIONS")}};
				GameObject.Find("Panel-RequesterInfoOK").SendMessage("open", dialog);
			}
			
			// friendsRewarded counts friends already handled; showOnlineLobby hides the reward
			// button once it reaches 5.
			int prevFriendsRewarded = SIS.DBManager.GetPlayerData("friendsRewarded").AsInt;
			// Rewards are counted against the highest friend count already stored, so removing
			// friends and adding them back does not raise the stored count again.
			if(prevFriendsRewarded < friends.Count) {
				// Example: with 3 friends stored and 4 on the server, the stored count becomes 4;
				// with 4 stored and 4 on the server nothing changes.
				int friendsRewarded = friends.Count;
				int coins = 0;
				SIS.DBManager.SetPlayerData("friendsRewarded", new SimpleJSON.JSONData(friendsRewarded));
			    SIS.DBManager.Save();
			    
			    if(coins > 0){
				    GameObject.Find("CoinHandler").SendMessage("addCoins", coins);
				    
				    string rewMsg = LocalizationManager.GetTermTranslation("REWARDED_COINS");
				    rewMsg = rewMsg.Replace("0", string.Empty + coins);
				    
				    GameObject.Find("Panel-QuickMessage").SendMessage("open", new Hash{ 
						{"Info", rewMsg},
						{"Placement", "Top"},
						{"Duration", 3f}
					});
				}
			}
		});
	}
	
	
	/// <summary>
	/// Shows a search error under the friend search for 3 s, with the reward button hidden while it
	/// shows.
	/// </summary>
	public IEnumerator showErrorMessage(string message){
		rewardButton.SetActive(false);
		((UILabel)GameObject.Find("AddFriends/SearchNewFriends/Error/Label-Error").GetComponent(typeof(UILabel))).text = message;
		yield return new WaitForSeconds(3.0f);
		((UILabel)GameObject.Find("AddFriends/SearchNewFriends/Error/Label-Error").GetComponent(typeof(UILabel))).text = string.Empty;
		// The reward button returns only if the add panel is not open and rewards are still
		// allowed.
		if(!addSearchFriend.activeInHierarchy && showRewardButton) rewardButton.SetActive(true);
	}
	
	
	
	/// <summary>
	/// Pushes every known friend to updateOnlineFriend as a Hashtable with id, name and online
	/// keys; outside the lobby it does nothing.
	/// </summary>
	public void updateOnlineFriendList(){
		if(inLobby){
			int i;
			for(i = 0; i < ((OnlinePlay)GetComponent(typeof(OnlinePlay))).numFriends; i++){
				Hashtable friend = new Hash {{"id", ((OnlinePlay)GetComponent(typeof(OnlinePlay))).friendsIds[i]},{"name", ((OnlinePlay)GetComponent(typeof(OnlinePlay))).friendsNames[i]},{"online", ((OnlinePlay)GetComponent(typeof(OnlinePlay))).friendsOnlineStatus[i]}};
				updateOnlineFriend(friend);
			}
		}
	}




	/// <summary>
	/// In the lobby this creates or updates the friend's row; outside the lobby it only shows a
	/// quick message when the friend comes online.
	/// </summary>
	public void updateOnlineFriend(Hashtable user){
		
		if(inLobby){
			// Rows are named after the full prefixed username, so the row can be found again by
			// name.
			GameObject go = GameObject.Find(user["name"] + "/username");
			if(go == null && ((OnlinePlay)GetComponent(typeof(OnlinePlay))).numFriends > 0){
				// A new row is added under the friends table and renamed, so the path lookups
				// below find it.
				go = NGUITools.AddChild(onlineFriendsTable, friendPrefab);
				go.name = (string)user["name"];

				((UILabel)GameObject.Find("friendsScrollView/Table/" + user["name"] + "/username").GetComponent(typeof(UILabel))).text = stripUsernameCode((string)user["name"]);
				((onlineFriendData)GameObject.Find("friendsScrollView/Table/" + user["name"]).GetComponent(typeof(onlineFriendData))).friendId = Convert.ToInt32(user["id"]);
			}
			
			// The status button is green with "INVITE" for online friends and red with "OFFLINE"
			// otherwise; the table is repositioned after each change.
			go = GameObject.Find(user["name"] + "/OnlineStatus");
			GameObject statusLabel = GameObject.Find(user["name"] + "/OnlineStatus/Label-OnlineStatus");
			if(go != null)
			if(Convert.ToBoolean(user["online"])){
				((UIWidget)go.GetComponent(typeof(UISprite))).color = new Color(6f/255f, 174f/255f, 42f/255f, 1.0f);
				((UIButtonColor)go.GetComponent(typeof(UIButtonColor))).defaultColor = new Color(6f/255f, 174f/255f, 42f/255f, 1.0f);
				((UILabel)statusLabel.GetComponent(typeof(UILabel))).text = LocalizationManager.GetTermTranslation("INVITE");
			}else{
				((UIWidget)go.GetComponent(typeof(UISprite))).color = new Color(202f/255f, 30f/255f, 30f/255f, 1.0f);
				((UIButtonColor)go.GetComponent(typeof(UIButtonColor))).defaultColor = new Color(202f/255f, 30f/255f, 30f/255f, 1.0f);
				((UILabel)statusLabel.GetComponent(typeof(UILabel))).text = LocalizationManager.GetTermTranslation("OFFLINE");
			}
			
			((UITable)onlineFriendsTable.GetComponent(typeof(UITable))).Reposition();
		}else{
			// Offline friends produce no message outside the lobby.
			if(Convert.ToBoolean(user["online"])) GameObject.Find("Panel-QuickMessage").SendMessage("open", new Hash{ 
				{"Info", "'" + stripUsernameCode((string)user["name"]) + "' " +  LocalizationManager.GetTermTranslation("IS_ONLINE")},
				{"Placement", "Top"},
				{"Height", 60}
			});
		}
	}
	
	
	/// <summary>
	/// Shows a short message: it pops in at y 30, waits about 1 s, then rises to y 320 over 1 s
	/// while fading out over 0.9 s; showMessage2 clears the busy flag afterwards.
	/// </summary>
	public IEnumerator showMessage(string message){
		// Only one message shows at a time; a call made while one is showing is dropped.
		if(!messageBusy){
			messageBusy = true;
			messagePanel.SetActive(true);
			((UILabel)GameObject.Find("Panel-Message/Label").GetComponent(typeof(UILabel))).text = message;
			((UIPanel)messagePanel.GetComponent(typeof(UIPanel))).alpha = 1.0f;
	
			// Position and scale are reset each time, so a new message never starts where the last
			// one ended.
			messagePanel.transform.localPosition = new Vector3(messagePanel.transform.localPosition.x, 30, messagePanel.transform.localPosition.z);
			messagePanel.transform.localScale = new Vector3(0.1f, 0.1f, 1);
			iTween.ScaleTo(messagePanel, new Hash{ {"scale", Vector3.one}, {"time", 0.4f}, {"islocal", true}, {"easetype",  "easeOutElastic"} });
			
			// cancelMessage is checked after each half second, so it hides the message within 0.5
			// s.
			yield return new WaitForSeconds(0.5f);
			if(cancelMessage) ((UIPanel)messagePanel.GetComponent(typeof(UIPanel))).alpha = 0.0f;
			yield return new WaitForSeconds(0.5f);
			if(cancelMessage) ((UIPanel)messagePanel.GetComponent(typeof(UIPanel))).alpha = 0.0f;
			// Both tweens start together; the move's completion calls showMessage2 and the fade
			// feeds each alpha value to fadeOutMessage.
			iTween.MoveTo(messagePanel, new Hash{ {"y", 320}, {"time", 1.0f}, {"islocal", true}, {"easetype", "easeInCubic"}, {"oncomplete", "showMessage2"}, {"oncompleteTarget", gameObject} });
			iTween.ValueTo(messagePanel, new Hash{ {"from", 1.0f}, {"to", 0.0f}, {"time", 0.9f}, {"islocal", true}, {"easetype", "easeInBack"}, {"onupdate", "fadeOutMessage"}, {"onupdateTarget", gameObject} });
		}
	}
	
	
	/// <summary>
	/// Waits 0.2 s after the move ends, then hides the panel and resets the flags so the next
	/// message can show.
	/// </summary>
	public IEnumerator showMessage2(){
		yield return new WaitForSeconds(0.2f);
		messagePanel.SetActive(false);
		messageBusy = false;
		cancelMessage = false;
	}
	
	/// <summary>
	/// Applies the fade value from the tween, or 0 while cancelMessage is set.
	/// </summary>
	public void fadeOutMessage(float alpha){
		if(cancelMessage) ((UIPanel)messagePanel.GetComponent(typeof(UIPanel))).alpha = 0.0f;
		else ((UIPanel)messagePanel.GetComponent(typeof(UIPanel))).alpha = alpha;
	}
	
	
	
	public void closeChatMessage(){
		chatMessage.SetActive(false);
	}
	
	/// <summary>
	/// Opens the chat input and slides it down from y 200 to 0 over 0.5 s.
	/// </summary>
	public void showInputChatMessage(){
		chatMessageInput.SetActive(true);
		GameObject go = GameObject.Find("Panel-ChatInput/Anchor-Top/Offset");
		go.transform.localPosition = new Vector3(go.transform.localPosition.x, 200, go.transform.localPosition.z);
		iTween.MoveTo(go, new Hash{ {"y", 0}, {"time", 0.5f}, {"islocal", true}, {"easetype",  "easeOutCubic"} });
	}
	
	/// <summary>
	/// Only "Button-Send" sends the typed text to the room as a chat message; any other button just
	/// closes the input.
	/// </summary>
	public void respondInputChatMessage(string button){
		if(button == "Button-Send"){
			string msg =  ((UILabel)GameObject.Find("Panel-ChatInput/Anchor-Top/Offset/Label-Input").GetComponent(typeof(UILabel))).text;
			ServerRoom.RoomMessage(OnlinePlay.myRoomId, "chat", msg);
		}
		
		chatMessageInput.SetActive(false);
	}
	
	/// <summary>
	/// Pauses the game and opens the camera panel in free mode or at tutorial step 20; the toggle
	/// shows the current free-camera setting.
	/// </summary>
	public void showCameraSettings(){
		if(Tutorial.tutor == 99 || Tutorial.tutor == 20){
			AudioController.Play("Button");
			((LudoGame)GetComponent(typeof(LudoGame))).gamePaused = true;
			((LudoGame)GetComponent(typeof(LudoGame))).turnOverOnExitPause = false;
			inGameMenu.SetActive(false);
			InGameCameraSettings.SetActive(true);
			freeCamModeToggle.value = ((LudoGame)GetComponent(typeof(LudoGame))).camFreeMoveEnable;
			InGameCameraSettings.transform.localScale = new Vector3(0.1f,0.1f,0.1f);
			iTween.ScaleTo(InGameCameraSettings, new Hash{ {"scale", Vector3.one}, {"time", 0.3f}, {"islocal", true}, {"easetype",  "easeOutCubic"} });
		}
		if(Tutorial.tutor == 20) tutorial.SendMessage("doTutorial");
	}
	
	/// <summary>
	/// Closes the camera panel; any mode button other than Exit is saved and applied to the orbit
	/// camera, then the game resumes.
	/// </summary>
	public void cameraSettingsAction(string button){
		AudioController.Play("Button");
		// The panel stays active during the 0.3 s shrink and disableGameObject switches it off at
		// the end, which is why the toggle check below still sees it active.
		iTween.ScaleTo(InGameCameraSettings, new Hash{ {"scale", new Vector3(0.1f,0.1f,0.1f)}, {"time", 0.3f}, {"islocal", true}, {"easetype",  "easeInCubic"}, {"oncomplete", "disableGameObject"}, {"oncompletetarget", gameObject}, {"oncompleteparams", InGameCameraSettings} });
		
		// Exit only closes the panel; any other button is saved as the camera mode.
		if(!string.Equals(button, "exit", StringComparison.OrdinalIgnoreCase)) {
			((LudoGame)GetComponent(typeof(LudoGame))).orbitCamMode = button;
			PlayerPrefs.SetString("orbitCamMode", button);
			PlayerPrefs.Save();
		}
		
		if(button == "Top"){
			((LudoGame)GetComponent(typeof(LudoGame))).orbitCam.Tilt = 90;
			((LudoGame)GetComponent(typeof(LudoGame))).orbitCam.Distance = 26;
			// The rotation turns with the seat about to move: seat 0 is -90, 1 is 0, 2 is 90 and 3
			// is 180, a quarter turn per seat.
			int playerId = ((LudoGame)GetComponent(typeof(LudoGame))).curPlayer;
			if(playerId == 0) ((LudoGame)GetComponent(typeof(LudoGame))).orbitCam.Rotation = -90;
			if(playerId == 1) ((LudoGame)GetComponent(typeof(LudoGame))).orbitCam.Rotation = 0;
			if(playerId == 2) ((LudoGame)GetComponent(typeof(LudoGame))).orbitCam.Rotation = 90;
			if(playerId == 3) ((LudoGame)GetComponent(typeof(LudoGame))).orbitCam.Rotation = 180;
			Analytics.CustomEvent("Ingame_CamTop");
		}else if(button == "Side" || button == "Corner"){
			// Side and Corner set the same tilt and distance here and differ only in the analytics
			// event and the saved mode.
			if(button == "Side")Analytics.CustomEvent("Ingame_CamSide");
			else Analytics.CustomEvent("Ingame_CamCorner");
			((LudoGame)GetComponent(typeof(LudoGame))).orbitCam.Tilt = 30;
			((LudoGame)GetComponent(typeof(LudoGame))).orbitCam.Distance = 20;
		}
		((LudoGame)GetComponent(typeof(LudoGame))).setCamPos();
		
		// The in-game menu returns and the game resumes for every button, including Exit.
		inGameMenu.SetActive(true);
		((LudoGame)GetComponent(typeof(LudoGame))).continueGameFromPause();
		
		
		// The panel is still active during its 0.3 s close tween, so the free-cam toggle is stored
		// here.
		if(InGameCameraSettings.activeInHierarchy){
			((LudoGame)GetComponent(typeof(LudoGame))).camFreeMoveEnable = freeCamModeToggle.value;
			if(freeCamModeToggle.value) PlayerPrefs.SetInt("camFreeMoveEnable", 1);
			else PlayerPrefs.SetInt("camFreeMoveEnable", 0);
			PlayerPrefs.Save();
		}
	}
	
	
	
	/// <summary>
	/// Opens the pause menu in free mode only, pausing the game and dismissing the settings hint
	/// arrow for good.
	/// </summary>
	public void showPauseMenu(){
		if(Tutorial.tutor == 99){
			AudioController.Play("Button");
			((LudoGame)GetComponent(typeof(LudoGame))).gamePaused = true;
			((LudoGame)GetComponent(typeof(LudoGame))).turnOverOnExitPause = false;
			inGameMenu.SetActive(false);
			inGamePauseMenu.SetActive(true);
			inGamePauseMenu.transform.localScale = new Vector3(0.1f,0.1f,0.1f);
			iTween.ScaleTo(inGamePauseMenu, new Hash{ {"scale", Vector3.one}, {"time", 0.3f}, {"islocal", true}, {"easetype",  "easeOutCubic"} });

			// Storing the key keeps startGame from showing the arrow again.
			setInGameSettingsArrow(false);
			PlayerPrefs.SetInt("inGameSettingsArrow", 1);
			PlayerPrefs.Save();

			// Without the premium board unlock, the pause menu shows how many board tests are
			// left.
			if(!SIS.DBManager.isPurchased("com.dormeza.ludo3d.unlockpremiumboards")){
				boardTestAmountBG.SetActive(true);
				// Example: a limit of 5 with 2 tests used shows "3".
				int count = LudoGame.boardMaxTestAmaount - SIS.DBManager.GetPlayerData("BoardTested").AsInt;
				boardTestAmountLabel.text = string.Empty + count;
			}else boardTestAmountBG.SetActive(false);
		}
	}

	public void setInGameSettingsArrow(bool on){
		inGameSettingsArrow.SetActive(on);
	}


	public void setCamFreeMode(bool freeEnable){
	}
	
	/// <summary>
	/// Target of the close tweens' oncomplete, which passes the panel to switch off as its
	/// parameter.
	/// </summary>
	public void disableGameObject(GameObject obj){
		obj.SetActive(false);
	}
	
	/// <summary>
	/// Starts the 0.3 s close animation and runs the chosen action in a coroutine once it has
	/// finished.
	/// </summary>
	public void pauseMenuAction(string button){
		AudioController.Play("Button");
		iTween.ScaleTo(inGamePauseMenu, new Hash{ {"scale", new Vector3(0.1f,0.1f,0.1f)}, {"time", 0.3f}, {"islocal", true}, {"easetype",  "easeInCubic"}, {"oncomplete", "disableGameObject"}, {"oncompletetarget", gameObject}, {"oncompleteparams", inGamePauseMenu} });
			
		StartCoroutine(doPauseMenuAction(button));
	}
	
	public IEnumerator doPauseMenuAction(string button){
		// Wait until the 0.3 s close animation of the pause menu has finished before acting.
		yield return new WaitForSeconds(0.4f);
		// MainMenu asks to save in local games that have progress and warns about disconnecting in
		// online games.
		if(button == "MainMenu"){
			if(((LudoGame)GetComponent(typeof(LudoGame))).playMode == "Local"){
				int count = 0;
				// The 16 pieces are checked; currentIndex -1 is counted for each piece.
				for(int i = 0; i < 16; i++) if(((characterController)((LudoGame)GetComponent(typeof(LudoGame))).allCharacters[i].GetComponent(typeof(characterController))).currentIndex == -1) count++;
				// count is the number of pieces with currentIndex -1 out of 16. If every piece has
				// that value, nothing is worth saving and the game exits directly.
				if(count < 16){
				GameObject.Find("Panel-RequesterYesNo").SendMessage("open", new Hash {
					{"Info", LocalizationManager.GetTermTranslation("SAVEGAME")},
					{"Go", gameObject},
					{"Func", "saveGameAnswer"}
				});
				}else{
					gotoMainMenu();
					((LudoGame)GetComponent(typeof(LudoGame))).exitGame();
				}
			}else{
				// The answer arrives in onlineGameGoMainMenuAnswer.
				GameObject.Find("Panel-RequesterYesNo").SendMessage("open", new Hash {
					{"Info", LocalizationManager.GetTermTranslation("ONLINE_YOUWILLDISCONNECT")},
					{"Go", gameObject},
					{"Func", "onlineGameGoMainMenuAnswer"}
				});
			}
		}if(button == "Restart"){
			// Restart asks for confirmation in local games; online games only show a message that
			// restarting is not possible.
			if(((LudoGame)GetComponent(typeof(LudoGame))).playMode == "Local"){
				GameObject.Find("Panel-RequesterYesNo").SendMessage("open", new Hash {
					{"Info", LocalizationManager.GetTermTranslation("SURE_GAME_LOST")},
					{"Go", gameObject},
					{"Func", "restartGameAnswer"}
				});
			}else{
				StartCoroutine(showMessage(LocalizationManager.GetTermTranslation("NORESTARTONLINE")));
			}
		}if(button == "SnowSettings"){
			// SnowSettings opens the settings panel through the InGame object.
			GameObject.Find("InGame").SendMessage("showSettings");
		}if(button == "Exit"){
			continueFromPause();
		}
	}
	
	/// <summary>
	/// Turns the in-game menu back on and lets LudoGame leave the pause.
	/// </summary>
	public void continueFromPause(){
		inGameMenu.SetActive(true);
		((LudoGame)GetComponent(typeof(LudoGame))).continueGameFromPause();
	}
	
	/// <summary>
	/// Answer to the save question: yes saves the local game first, and either answer returns to
	/// the main menu and ends the game.
	/// </summary>
	public void saveGameAnswer(bool yes){
		if(yes) ((LudoGame)GetComponent(typeof(LudoGame))).saveLocalGame();
		gotoMainMenu();
		((LudoGame)GetComponent(typeof(LudoGame))).exitGame();
	}
	
	/// <summary>
	/// Answer to the restart question: yes shows the game-over ad and starts again with the same
	/// seats; no resumes the game.
	/// </summary>
	public void restartGameAnswer(bool yes){
		if(yes) {
			GameObject.Find("GameFunctions").SendMessage("showAd", "GameOver");
			startGame();
		}else continueFromPause();
	}
	/// <summary>
	/// Answer to the disconnect warning: yes leaves the game and the room, no resumes.
	/// </summary>
	public void onlineGameGoMainMenuAnswer(bool yes){
		if(yes){
			gotoMainMenu();
			((LudoGame)GetComponent(typeof(LudoGame))).exitGame();
			// leaveMyRoom is also sent by gotoMainMenu for online games that pass its tutorial
			// check.
			gameObject.SendMessage("leaveMyRoom");
		}else continueFromPause();
	}
	
	/// <summary>
	/// Answer to the load question: yes starts the saved local game directly, without the seat
	/// setup; no removes the save flag and opens the seat setup.
	/// </summary>
	public void loadSavedGameAnswer(bool yes){
		if(yes){
			// The saved camera mode is applied first, as startGame does.
			cameraSettingsAction(((LudoGame)GetComponent(typeof(LudoGame))).orbitCamMode);
			((LudoGame)GetComponent(typeof(LudoGame))).playMode = "Local";
			((LudoGame)GetComponent(typeof(LudoGame))).myID = -1;
			setMusic("Island_GamePlay");
			gameObject.SendMessage("startLudoGame");
		}else{
			// Removing SG_Present keeps mmStartGame from asking about the saved game again.
			PlayerPrefs.DeleteKey("SG_Present");
			PlayerPrefs.Save();
			showPlayerSettings();
		}
	}
	
	
	
	
	
////////////////////MUSIC AND SFX	
	public void setMusic(string name){
		// The name is stored even while music is off, so switching music on later starts this
		// track.
		currMusic = name;
		if(musicState) AudioController.PlayMusic(currMusic);
	}
	
	/// <summary>
	/// Music button handler: flips the state, then redraws and saves it through setMusicButton.
	/// </summary>
	public void setMusicButtonPressed(){
		AudioController.Play("Button");
		musicState = !musicState;
		setMusicButton();
	}
	
	/// <summary>
	/// Colors and labels the music button green "ON" or red "OFF", starts or pauses the music, and
	/// saves the state.
	/// </summary>
	public void setMusicButton(){
		GameObject btn = GameObject.Find("Music");
		if(musicState){
			// On the first menu open nothing starts here; the main menu slide-in starts the music
			// instead.
			if(!firstTimeOpenMainMenu) AudioController.PlayMusic(currMusic);
			((UIWidget)btn.GetComponent(typeof(UISprite))).color = new Color(6f/255f, 174f/255f, 42f/255f, 1.0f);
			((UIButtonColor)btn.GetComponent(typeof(UIButtonColor))).defaultColor = new Color(6f/255f, 174f/255f, 42f/255f, 1.0f);
			((UILabel)GameObject.Find("Music/Label").GetComponent(typeof(UILabel))).text= LocalizationManager.GetTermTranslation("MUSIC") + ": " + LocalizationManager.GetTermTranslation("ON");
		}else{
			AudioController.PauseMusic(0);
			((UIWidget)btn.GetComponent(typeof(UISprite))).color = new Color(202f/255f, 30f/255f, 30f/255f, 1.0f);
			((UIButtonColor)btn.GetComponent(typeof(UIButtonColor))).defaultColor = new Color(202f/255f, 30f/255f, 30f/255f, 1.0f);
			((UILabel)GameObject.Find("Music/Label").GetComponent(typeof(UILabel))).text= LocalizationManager.GetTermTranslation("MUSIC") + ": " + LocalizationManager.GetTermTranslation("OFF");
		}

		// Saved as 1 for on and 0 for off, the values Start reads.
		PlayerPrefs.SetInt("Music", !musicState ? 0 : 1);
		PlayerPrefs.Save();
	}
	
	
	/// <summary>
	/// Sound button handler: the button sound plays before the state flips, so it is heard when
	/// turning sounds off.
	/// </summary>
	public void setSfxButton(){
		AudioController.Play("Button");
		sfxState = !sfxState;
		setSfx();
	}
	
	/// <summary>
	/// Sets the "Sfx" category volume to 1 or 0 and colors the button the same way as the music
	/// button, then saves the state.
	/// </summary>
	public void setSfx(){
		if(sfxState){
			AudioController.SetCategoryVolume("Sfx", 1.0f);
			((UIWidget)GameObject.Find("Sfx").GetComponent(typeof(UISprite))).color = new Color(6f/255f, 174f/255f, 42f/255f, 1.0f);
			((UIButtonColor)GameObject.Find("Sfx").GetComponent(typeof(UIButtonColor))).defaultColor = new Color(6f/255f, 174f/255f, 42f/255f, 1.0f);
			((UILabel)GameObject.Find("Sfx/Label").GetComponent(typeof(UILabel))).text = LocalizationManager.GetTermTranslation("SOUNDS") + ": " + LocalizationManager.GetTermTranslation("ON");
		}else{
			AudioController.SetCategoryVolume("Sfx", 0f);
			((UIWidget)GameObject.Find("Sfx").GetComponent(typeof(UISprite))).color = new Color(202f/255f, 30f/255f, 30f/255f, 1.0f);
			((UIButtonColor)GameObject.Find("Sfx").GetComponent(typeof(UIButtonColor))).defaultColor = new Color(202f/255f, 30f/255f, 30f/255f, 1.0f);
			((UILabel)GameObject.Find("Sfx/Label").GetComponent(typeof(UILabel))).text = LocalizationManager.GetTermTranslation("SOUNDS") + ": " + LocalizationManager.GetTermTranslation("OFF");
		}
		
		PlayerPrefs.SetInt("Sfx", !sfxState ? 0 : 1);
		PlayerPrefs.Save();
	}




	/// <summary>
	/// Shows who rolled and what for about 3 s; info must carry "num", "colorId" and "username".
	/// </summary>
	public IEnumerator showNewDiceInfo(Hashtable info){
		Vector3 tmp;
		int ypos = -80;
		
		// The panel is reset to y -80 first, so each roll slides in from the same place.
		tmp = onlineGameDiceInfo.transform.localPosition;
		tmp.y = ypos;
		onlineGameDiceInfo.transform.localPosition = tmp;
		
		string diceText = string.Empty + info["num"];
		// A dice value of 0 is shown as "X".
		if(object.Equals(info["num"], 0)) diceText = "X";
		// The dice background uses the roller's color from getColorFromId.
		Color colBG = getColorFromId(Convert.ToInt32(info["colorId"]));
		
		// If the label cannot be found, the roll is only logged and nothing is shown.
		if(GameObject.Find("OnlineDiceInfo/Label") == null){
			Debug.Log("CANNOT FIND: OnlineDiceInfo/Label");
		}else{
			((UILabel)GameObject.Find("OnlineDiceInfo/Label").GetComponent(typeof(UILabel))).text = stripUsernameCode((string)info["username"]);
			((UILabel)GameObject.Find("OnlineDiceInfo/Dice/Label-DiceNum").GetComponent(typeof(UILabel))).text = diceText;
			((UIWidget)GameObject.Find("OnlineDiceInfo/Dice/Dice-BG").GetComponent(typeof(UISprite))).color = colBG;
		
			// Slides in over 0.5 s, stays 2 s, then slides back to y -80.
			iTween.MoveTo(onlineGameDiceInfo, new Hash{ {"y", 0}, {"time", 0.5f}, {"islocal", true}, {"easetype",  "easeOutCubic"} });
			
			yield return new WaitForSeconds(2.0f);
			iTween.MoveTo(onlineGameDiceInfo, new Hash{ {"y", -80}, {"time", 0.5f}, {"islocal", true}, {"easetype",  "easeInCubic"} });
		}
	}

	/// <summary>
	/// Maps a color index to the seat palette: 1 blue, 2 yellow, 3 green, and red for 0 or any
	/// other value.
	/// </summary>
	public Color getColorFromId(int id){
		Color col = new Color(202f/255f, 30f/255f, 30f/255f, 1.0f);
        if(id == 1) col = new Color(1f/255f, 71f/255f, 184f/255f, 1.0f);
        if(id == 2) col = new Color(179f/255f, 189f/255f, 1f/255f, 1.0f);
        if(id == 3) col = new Color(6f/255f, 174f/255f, 42f/255f, 1.0f);
        return col;
	}
	
	
	public void cameraInfoButton(){
		GameObject.Find("Panel-RequesterInfoOK").SendMessage("open", new Hash{
			{"Info", LocalizationManager.GetTermTranslation("CAMERAINFO")},
			{"Height", 500},
			{"Width", 650}
		});
	}



	/// <summary>
	/// Runs after the intro or consent: it hides the skip button, sets the language flag, builds
	/// the main menu and, when allowed, logs in again.
	/// </summary>
	public void afterIntroDone(){
		skipButton.SetActive(false);
		((tsLanguage)GetComponent(typeof(tsLanguage))).setFlag();
		gotoMainMenu();
		
		// An automatic login is tried only when the "of" key exists and a username is known, with
		// afterLogin as its callback.
		if(PlayerPrefs.HasKey("of") && OnlinePlay.username != string.Empty) serverLoginUser("afterLogin");
		
		// The persistent news object is asked to show its campaign after the menu is up.
		GameObject.Find("GameNews-Persistent").SendMessage("showCampaign");
	}
	 
	public void skipIntroButtonPressed(){
		skipButton.SetActive(false);
		// The intro is stopped before the main menu is built.
		intro.SendMessage("Stop");
		afterIntroDone();
	}
	
	
	
	/// <summary>
	/// Builds the main menu: it closes other panels, leaves any online room, animates the title and
	/// buttons in and starts the menu music; outside free mode and step 0 it does nothing.
	/// </summary>
	public void gotoMainMenu(){
		if(Tutorial.tutor == 99 || Tutorial.tutor == 0) {
			
			// The mode is read from the LudoGame object found by name, and the room is left before
			// initGame hides the panels.
			if(((LudoGame)GameObject.Find("LudoGame").GetComponent(typeof(LudoGame))).playMode == "Online") gameObject.SendMessage("leaveMyRoom");
			initGame();
			
			
			//move dice 3d view up
			GameObject.Find("DiceControl").transform.position = new Vector3(GameObject.Find("DiceControl").transform.position.x, 1000, GameObject.Find("DiceControl").transform.position.z);
			
			
			// The menu is drawn without the full-screen background.
			BG.SetActive(false);
			panelMainMenu.SetActive(true);
			panelGameName.SetActive(true);
			// The title is rebuilt each time, so a language change shows up here.
			showGameName();
			panelLogo.SetActive(true);
			panelGameName.transform.localScale = new Vector3(0.1f,0.1f, 1);
			iTween.ScaleTo(panelGameName, new Hash{ {"scale", Vector3.one}, {"time", 0.8f}, {"islocal", true}, {"easetype", "easeOutBack"} });
			
			// The four buttons start off-screen at x -800 or +800, alternating sides, and slide to
			// x 0 over 0.8 s.
			GameObject go = GameObject.Find("StartGame-Button");
			go.transform.localPosition = new Vector3(-800, go.transform.localPosition.y, go.transform.localPosition.z);
			iTween.MoveTo(go, new Hash{ {"x", 0}, {"time", 0.8f}, {"islocal", true}, {"easetype",  "easeInCubic"} });
			
			go = GameObject.Find("OnlineGame-Button");
			go.transform.localPosition = new Vector3(800, go.transform.localPosition.y, go.transform.localPosition.z);
			iTween.MoveTo(go, new Hash{ {"x", 0}, {"time", 0.8f}, {"islocal", true}, {"easetype",  "easeInCubic"} });
			
			
			go = GameObject.Find("Instructions-Button");
			go.transform.localPosition = new Vector3(-800, go.transform.localPosition.y, go.transform.localPosition.z);
			iTween.MoveTo(go, new Hash{ {"x", 0}, {"time", 0.8f}, {"islocal", true}, {"easetype",  "easeInCubic"} });
			
			go = GameObject.Find("More-Button");
			go.transform.localPosition = new Vector3(800, go.transform.localPosition.y, go.transform.localPosition.z);
			// The last button's completion calls setMusic with the menu track, so the music starts
			// when the slide-in ends.
			iTween.MoveTo(go, new Hash{ {"x", 0}, {"time", 0.8f}, {"islocal", true}, {"easetype",  "easeInCubic"}, {"oncomplete", "setMusic"}, {"oncompleteTarget", gameObject}, {"oncompleteparams", "Island_MainMenu"} });
			
			((tsLanguage)GetComponent(typeof(tsLanguage))).showFlagButton(true);
			// On the first open the camera is left where it is; on later returns it goes back to
			// the menu position.
			if(!firstTimeOpenMainMenu){
				((OrbitCam)GameObject.Find("Main Camera").GetComponent(typeof(OrbitCam))).enabled = false;
				// The orbit camera is disabled so it does not move the camera away from the menu
				// position.
				Camera.main.transform.position = GameObject.Find("MMCamPos").transform.position;
				Camera.main.transform.localRotation = GameObject.Find("MMCamPos").transform.localRotation;
			}
			firstTimeOpenMainMenu = false;
			
			// Main menu ads appear only after the first minute of the session.
			if(Time.realtimeSinceStartup > 60 ) GameObject.Find("GameFunctions").SendMessage("showAd", "MainMenu");
			
			// The news icon is asked to show each time the menu opens.
			GameObject.Find("Panel-GameNews").SendMessage("showGameNewsIcon");
		}
	}
	
	
	
	
	
	
	
	/// <summary>
	/// Main menu Start: hides the menu and either asks to load the saved local game or opens the
	/// seat setup.
	/// </summary>
	public void mmStartGame(){//row1
		AudioController.Play("Button");
		GameObject.Find("Panel-GameNews").SendMessage("hideIcon");
		panelMainMenu.SetActive(false);
		panelGameName.SetActive(false);
		panelLogo.SetActive(false);
		((tsLanguage)GetComponent(typeof(tsLanguage))).showFlagButton(false);

		// SG_Present marks a saved local game; the answer goes to loadSavedGameAnswer.
		if(PlayerPrefs.HasKey("SG_Present")) {
			GameObject.Find("Panel-RequesterYesNo").SendMessage("open", new Hash {
				{"Info", LocalizationManager.GetTermTranslation("LOADGAME")},
				{"Go", gameObject},
				{"Func", "loadSavedGameAnswer"}
			});
		}else showPlayerSettings();
	}
	
	/// <summary>
	/// Main menu Online: allowed only in free mode, and blocked by an update notice when the
	/// required update type is "online".
	/// </summary>
	public void mmOnlineGame(){//row2
		AudioController.Play("Button");
		GameObject.Find("Panel-GameNews").SendMessage("hideIcon");
		if(Tutorial.tutor == 99){
			// The update type is compared in lower case, so "Online" and "ONLINE" also block.
			if(((RequesterUpdateAvailable)GameObject.Find("Panel-UpdateAvailable").GetComponent(typeof(RequesterUpdateAvailable))).updateType.ToLower() == "online") GameObject.Find("Panel-UpdateAvailable").SendMessage("open", new Hash{
					{"Info", LocalizationManager.GetTermTranslation("UPDATE_ONLINE")},
					{"Height", 360}
				 });
			else{
				panelMainMenu.SetActive(false);
				panelGameName.SetActive(false);
				panelLogo.SetActive(false);
				((tsLanguage)GetComponent(typeof(tsLanguage))).showFlagButton(false);
				showOnlineSettings();
				((OrbitCam)GameObject.Find("Main Camera").GetComponent(typeof(OrbitCam))).enabled = true;
			}
		}else{
			// Before the tutorial is finished, the player is told to complete it first.
			GameObject.Find("Panel-RequesterInfoOK").SendMessage("open", new Hash{
					{"Info", LocalizationManager.GetTermTranslation("ONLINE_DOTUTORIALFIRST")},
					{"Height", 360}
				 });
		}
	}
	
	public void mmInstructions(){//row3
		string menu =  LocalizationManager.GetTermTranslation("INSTRUCTIONS_GAMERULES") + "," + LocalizationManager.GetTermTranslation("INSTRUCTIONS_HOWTOPLAY");
        // With "NoClose" as CloseType the requester stays open after a choice, so both instruction
        // pages can be read in turn.
        GameObject.Find("Panel-RequesterMenu").SendMessage("open", new Hash{
				{"Header", LocalizationManager.GetTermTranslation("INSTRUCTIONS")},
				{"Go", gameObject},
				{"Func", "mmInstructionSelection"},
				{"Menu", menu},
				{"CloseType", "NoClose"}});
	}
	
	/// <summary>
	/// Index 0 opens the rules text in a scroll panel and 1 opens the how-to-play panel; other
	/// values do nothing.
	/// </summary>
	public void mmInstructionSelection(int menuId){
		 if(menuId == 0){
		  GameObject.Find("Panel-RequesterInfoOK-Scroll").SendMessage("open", new Hash{ 
					{"Header", LocalizationManager.GetTermTranslation("INSTRUCTIONS_GAMERULES")},
					{"Info", LocalizationManager.GetTermTranslation("INSTRUCTIONS_GAMERULES_BODY")},
					{"ScrollHeight", 600}});
		  
		 }else if(menuId == 1){
			GameObject.Find("Panel-RequesterInstructions-Scroll").SendMessage("open", new Hash());
		 }
	}
	
	/// <summary>
	/// Opens the More menu; the choice arrives in mmMoreSelection as an index.
	/// </summary>
	public void mmMore(){//row4
		string menu =  LocalizationManager.GetTermTranslation("RATE") + "," + LocalizationManager.GetTermTranslation("SHARE") + "," + LocalizationManager.GetTermTranslation("MOREGAMES") + "," + LocalizationManager.GetTermTranslation("REMOVE_ADS") + "," + LocalizationManager.GetTermTranslation("RESTOREPURCHASES");
		menu = LocalizationManager.GetTermTranslation("RATE") + "," + LocalizationManager.GetTermTranslation("SHARE") + "," + LocalizationManager.GetTermTranslation("MOREGAMES") + "," + LocalizationManager.GetTermTranslation("REMOVE_ADS");
		
		
    	// Indexes map as 0 rate, 1 share, 2 other games, 3 remove-ads purchase, matching
    	// mmMoreSelection.
    	GameObject.Find("Panel-RequesterMenu").SendMessage("open", new Hash{
				{"Header", LocalizationManager.GetTermTranslation("MENU")},
				{"Go", gameObject},
				{"Func", "mmMoreSelection"},
				{"Menu", menu}});
	}
	
	public void mmMoreSelection(int menuId){
		if(menuId==0) {
			GameObject.Find("GameFunctions").SendMessage("rateButtonPressed");
			Analytics.CustomEvent("MainMenu - Rate Button");
		}else if(menuId==1) {
			GameObject.Find("tsFacebook").SendMessage("openNativeShare");
			Analytics.CustomEvent("MainMenu - Share Button");
		}else if(menuId==2) GameObject.Find("GameFunctions").SendMessage("showOtherGames");
		else if(menuId==3) SIS.IAPManager.PurchaseProduct("com.dormeza.ludo3d.removeads");
		else if(menuId==4) {
			((CharacterIAPController)GameObject.Find("CharacterIAPController").GetComponent(typeof(CharacterIAPController))).restorePurchasesCalled = true;
			SIS.IAPManager.PurchaseProduct("restore");
		}
	}
	
	
	
	
	
	/// <summary>
	/// Builds the title as NGUI color-tagged text, one tag per letter, with "3D" appended after a
	/// space.
	/// </summary>
	public void showGameName(){
		string gameName = LocalizationManager.GetTermTranslation("GAMENAME");
		string coloredName = null;
		int i;
		// j is the color index for the next letter, from 0 to 3.
		int j = 0;
		string[] colId = new string[]{"6184CA", "88CE7C", "D86259", "D3DA78"};
		
		
		for(i = 0; i < gameName.Length; i++){
			// The letters cycle through four NGUI color tags, and "3D" takes the next color in the
			// cycle.
			coloredName += "[" + colId[j] + "]" + gameName.Substring(i,1) + "[-]";
			j += 1;
			if(j >= 4) j = 0;
		}
		// Example: a five-letter name takes colors 0, 1, 2, 3, 0, so j is 1 and "3D" gets the
		// second color.
		coloredName += " [" + colId[j] + "]3D[-]";
		
		((UILabel)panelGameName.transform.GetChild(0).GetComponent(typeof(UILabel))).text = coloredName;
	}
	
	
	
	
	/// <summary>
	/// Unlocks achievement 1 for a local game, 2 for an online game and 3 when four players were
	/// ranked, and counts distinct online opponents until five.
	/// </summary>
	public void checkAchievements(int numPlayers){
        GameObject achievements = GameObject.Find("GameServices");
        int i;
        if(((LudoGame)GetComponent(typeof(LudoGame))).playMode == "Local") achievements.SendMessage("unlockAchievement", 1);
        if(((LudoGame)GetComponent(typeof(LudoGame))).playMode == "Online"){
            achievements.SendMessage("unlockAchievement", 2);
            
            // Opponents are tracked only until the count reaches 5; after that this block is
            // skipped.
            int numFriends = SIS.DBManager.GetPlayerData("onlineFriendGames").AsInt;
			if(numFriends < 5){
				// A missing value starts an empty list, so the first opponent gives ",42,".
				string str = (string)SIS.DBManager.GetPlayerData("playedWithFriends");
				if(str == null) str = string.Empty;
				string friendId = null;
	
				GameObject menu2 = GameObject.Find("LudoOnlineMessages");
				// Seats with an id above -1 are counted, except the seat whose index equals myID.
				for(i = 0; i < 4; i++) if(((LudoOnlineMessages)menu2.GetComponent(typeof(LudoOnlineMessages))).onlineIds[i] > -1 && ((LudoGame)GetComponent(typeof(LudoGame))).myID != i){
					
					friendId = "," +  ((LudoOnlineMessages)menu2.GetComponent(typeof(LudoOnlineMessages))).onlineIds[i] + ",";
					// Ids are stored wrapped in commas, like ",42,", so a search for 4 does not
					// match 42.
					if(str.IndexOf(friendId) == -1){
						str += friendId;
						numFriends += 1;
					}
				}
				// Example: ",42," plus opponent 7 becomes ",42,,7," and the count rises by one; a
				// repeat of 42 changes nothing.
				SIS.DBManager.SetPlayerData("playedWithFriends", new SimpleJSON.JSONData( str ));
				SIS.DBManager.SetPlayerData("onlineFriendGames", new SimpleJSON.JSONData( numFriends ));
				// Once five distinct online opponents have been played, the premium boards are
				// unlocked.
				if(numFriends >= 5) SIS.DBManager.SetToPurchased("com.dormeza.ludo3d.unlockpremiumboards");
				SIS.DBManager.Save();
				Debug.Log("playedWithFriends: " + str + " - onlineFriendGames: " + numFriends);
			}
        }
        // Four ranked players, as passed from showResults2, unlocks the third achievement.
        if(numPlayers == 4) achievements.SendMessage("unlockAchievement", 3);
	}



	/// <summary>
	/// Counts the finished game, switches from the game view to the results screen with its buttons
	/// hidden, and starts the animated results.
	/// </summary>
	public void showResults(){
		int gamesPlayed = 0;
		// gamesPlayed is also read by showRateButton, so the count here decides when the rate
		// button appears.
		if(PlayerPrefs.HasKey("gamesPlayed")) gamesPlayed = PlayerPrefs.GetInt("gamesPlayed");
        gamesPlayed+= 1;
        PlayerPrefs.SetInt("gamesPlayed", gamesPlayed);
        PlayerPrefs.Save();

		inGameMenu.SetActive(false);
		onlineGameInfo.SetActive(false);
		
		BG.SetActive(true);
		resultsScreen.SetActive(true);
		// Buttons and the rate button stay hidden while the rows animate in.
		resultScreenButtons.SetActive(false);
		gameOverRateBtn.SetActive(false);
		
		if(((LudoGame)GetComponent(typeof(LudoGame))).playMode == "Online") Analytics.CustomEvent("EndGame Online"); 
		else Analytics.CustomEvent("EndGame Local");
		
		StartCoroutine(showResults2());
	}
	
	
	/// <summary>
	/// Slots in winSorted are filled from winPosition, which is 1-based; a player with winPosition
	/// 0 is left out and count covers only ranked players, so only the first count entries are read
	/// afterwards.
	/// </summary>
	public IEnumerator showResults2(){//execute from 1st to 4th player (winner sorting)
		int i;
		int j;
		int ypos = 120;
		int[] winSorted = new int[4];
		int count = 0;
		int winPos;
		
		GameObject[] rows = new GameObject[4];
		// Each player row is parked at x -1000, off-screen, and slides in later only if the player
		// was ranked.
		for(i = 0; i < 4; i++){
			rows[i] = GameObject.Find("Panel-Results/" + i);
			int xpos = -1000;
			rows[i].transform.localPosition = new Vector3(xpos, rows[i].transform.localPosition.y, rows[i].transform.localPosition.z);
		}
		
		//sort winners and goalChars
		string username;
		// Example: winPosition [2,0,1,3] fills winSorted with [2,0,3] and count becomes 3; seat 1
		// gets no row.
		for(i = 0; i < 4; i++){
			winPos = ((LudoGame)GetComponent(typeof(LudoGame))).winPosition[i];
			if(winPos > 0) {
				// winPosition 1 lands in slot 0, so winSorted[0] is the winner. If no player is
				// ranked, slot 0 keeps its default 0 and player 0 is treated as the winner when
				// coins are computed.
				winSorted[winPos-1] = i;
				count++;
			}
		}
		// The ranked count passed here decides the four-player achievement.
		checkAchievements(count);
		
		int giveCoins = 0;
		int computerPlayers = 0;
		
		// Computer seats are counted for both the local reward and the winner check.
		for(i = 0; i < 4; i++) if(((LudoGame)GetComponent(typeof(LudoGame))).computerPlayer[i]) computerPlayers++;
		bool youwin = false;
		if(((LudoGame)GetComponent(typeof(LudoGame))).playMode == "Local"){
			if(!((LudoGame)GetComponent(typeof(LudoGame))).computerPlayer[winSorted[0]]){
				// In a local game a human winner earns 10 plus 5 per computer player; with two
				// computer players that is 10 + 2*5 = 20 coins. A computer winner gives 4 plus 1
				// per computer player, so 4 + 2 = 6.
				giveCoins = 10 + (computerPlayers * 5);
				youwin = true;
			}else giveCoins = 4 + (computerPlayers * 1);
		}else{
			int myId = ((LudoGame)GetComponent(typeof(LudoGame))).myID;
			// In an online game where a player disconnected and none of my pieces reached the
			// goal, the reward is fixed at 10, and the win check below is skipped because
			// giveCoins is no longer 0.
			if(((LudoGame)GetComponent(typeof(LudoGame))).playerDisconnected && ((LudoGame)GetComponent(typeof(LudoGame))).charsInGoal[myId] == 0) giveCoins = 10;
			// The else binds to the inner win check, so an online player who is not first gets 10
			// and a winner gets 25.
			if(giveCoins == 0) if(((LudoGame)GetComponent(typeof(LudoGame))).winPosition[myId] == 1){
				giveCoins = 25;
				youwin = true;
			}else giveCoins = 10;
		}
		// The win effect gets one second before the result rows start sliding in.
		if(youwin){
			GameObject.Find("EffectController").SendMessage("playEffect", 2);
			yield return new WaitForSeconds(1.0f);
		}
		
		// Rows are placed in rank order at the current ypos, then slide in 0.2 s apart.
		for(i = 0; i < count; i++){
			j = i + 1;
			rows[ winSorted[i] ].transform.localPosition = new Vector3(rows[ winSorted[i] ].transform.localPosition.x, ypos, rows[ winSorted[i] ].transform.localPosition.z);
			// The nested if/else chain selects the name by player type: a computer or local player
			// shows the typed name, or the localized character name when none was typed; an online
			// player shows the server username without its prefix.
			if(((LudoGame)GetComponent(typeof(LudoGame))).computerPlayer[ winSorted[i]]) if(playerNames[ winSorted[i]] != string.Empty) ((UILabel)rows[ winSorted[i] ].transform.GetChild(0).GetComponent(typeof(UILabel))).text = playerNames[ winSorted[i] ];
				else ((UILabel)rows[ winSorted[i] ].transform.GetChild(0).GetComponent(typeof(UILabel))).text = getCharLangName(((LudoGame)GetComponent(typeof(LudoGame))).playerCharacterName[ winSorted[i] ]);
			else if(((LudoGame)GetComponent(typeof(LudoGame))).playMode == "Local")
				if(playerNames[ winSorted[i]] != string.Empty) ((UILabel)rows[ winSorted[i] ].transform.GetChild(0).GetComponent(typeof(UILabel))).text = playerNames[ winSorted[i] ];
				else ((UILabel)rows[ winSorted[i] ].transform.GetChild(0).GetComponent(typeof(UILabel))).text = getCharLangName(((LudoGame)GetComponent(typeof(LudoGame))).playerCharacterName[ winSorted[i] ]);
			else{
				username = ((LudoOnlineMessages)GameObject.Find("LudoOnlineMessages").GetComponent(typeof(LudoOnlineMessages))).onlineUsernames[ winSorted[i] ];
				((UILabel)rows[ winSorted[i] ].transform.GetChild(0).GetComponent(typeof(UILabel))).text = stripUsernameCode(username);
			}
			((UILabel)rows[ winSorted[i] ].transform.GetChild(1).GetComponent(typeof(UILabel))).text = j + ".";
			
			// Each row sits 80 units below the previous one, starting at 120: 120, 40, -40, -120.
			ypos -= 80;
			iTween.MoveTo(rows[winSorted[i]], new Hash{ {"x", 0}, {"time", 0.8f}, {"islocal", true}, {"easetype",  "easeOutCubic"} });
			yield return new WaitForSeconds(0.2f);
		}
		
		// Coins are handed to the CoinHandler after all rows have been placed.
		GameObject.Find("CoinHandler").SendMessage("resultAddCoins", giveCoins);
	}
	
	
	/// <summary>
	/// Shows the result buttons: it hides Chat or Restart where they cannot be used, raises the
	/// buttons from y -32 to 60 and registers online opponents with the character list.
	/// </summary>
	public IEnumerator showResults3(){
		resultScreenButtons.SetActive(true);
		int ypos = -32;
		resultScreenButtons.transform.localPosition = new Vector3(resultScreenButtons.transform.localPosition.x, ypos, resultScreenButtons.transform.localPosition.z);
		
		//hide chat button i offline game
			GameObject go = GameObject.Find("Panel-ResultButtons/Chat-Button");
			// Chat is shown only in online games where nobody disconnected; otherwise it is parked
			// at y -5000.
			if(((LudoGame)GetComponent(typeof(LudoGame))).playMode == "Online" && !((LudoGame)GetComponent(typeof(LudoGame))).playerDisconnected){
				ypos = 0;
				go.transform.localPosition = new Vector3(go.transform.localPosition.x, ypos, go.transform.localPosition.z);
			}
			else go.transform.localPosition = new Vector3(go.transform.localPosition.x, -5000, go.transform.localPosition.z);
			
			//hide restart button if an online game had playeroffline or server is not connected
			go = GameObject.Find("Panel-ResultButtons/Restart");
			// Restart is available in local games and in online games with nobody disconnected.
			if(((LudoGame)GetComponent(typeof(LudoGame))).playMode == "Local" || (((LudoGame)GetComponent(typeof(LudoGame))).playMode == "Online" && !((LudoGame)GetComponent(typeof(LudoGame))).playerDisconnected)){
				ypos = 0;
				go.transform.localPosition = new Vector3(go.transform.localPosition.x, ypos, go.transform.localPosition.z);
			}
			else go.transform.localPosition = new Vector3(go.transform.localPosition.x, -5000, go.transform.localPosition.z);
		
		// The rate button appears 0.3 s after the buttons start rising.
		yield return new WaitForSeconds(0.3f);
		
		showRateButton();
		
		iTween.MoveTo(resultScreenButtons, new Hash{ {"y", 60}, {"time", 2.15f}, {"islocal", true}, {"easetype",  "easeOutCubic"} });
		
		if(((LudoGame)GetComponent(typeof(LudoGame))).playMode == "Online"){
			//unsrestick charcter eggs
			int i;
			GameObject om = GameObject.Find("LudoOnlineMessages");
			// Each opponent seat with an id above -1, except the seat equal to myID, is reported
			// to the character list by online id.
			for(i = 0; i < 4; i++) if(((LudoOnlineMessages)om.GetComponent(typeof(LudoOnlineMessages))).onlineIds[i] > -1 && ((LudoGame)GetComponent(typeof(LudoGame))).myID != i) GameObject.Find("CharacterList").SendMessage("secretEggRegisterEvent", ((LudoOnlineMessages)om.GetComponent(typeof(LudoOnlineMessages))).onlineIds[i]);
		}
	}
	
	
	/// <summary>
	/// Handles the result buttons: an online Restart sends one rematch request per game; a local
	/// Restart checks the characters' ownership first; MainMenu leaves.
	/// </summary>
	public void resultButtonPressed(string button){
		if(button == "Restart" && ((LudoGame)GetComponent(typeof(LudoGame))).playMode == "Online"){
			// The flag keeps repeated presses from sending more requests; startOnlineGame and
			// gotoMainMenuFromResultScreen clear it.
			if(!((LudoOnlineMessages)GameObject.Find("LudoOnlineMessages").GetComponent(typeof(LudoOnlineMessages))).rematchRequestSent){
				ServerRoom.RoomMessage(OnlinePlay.myRoomId, "rematchrequest", string.Empty);
				StartCoroutine(showMessage(LocalizationManager.GetTermTranslation("INVITESENT")));
				((LudoOnlineMessages)GameObject.Find("LudoOnlineMessages").GetComponent(typeof(LudoOnlineMessages))).rematchRequestSent = true;
				GameObject.Find("GameFunctions").SendMessage("showAd", "GameOver");
			}
		}else{
			if(button == "MainMenu") gotoMainMenuFromResultScreen();
			if(button == "Restart"){
				int i;
				string tmpStr = null;
				int countChars = 0;
				string playerName = null;
				
				// Each character in use is checked for ownership; for unowned ones the count rises
				// and the last such seat and name are remembered.
				for(i = 0; i < 4; i++) if(((LudoGame)GetComponent(typeof(LudoGame))).playerCharacterName[i] != string.Empty){
					tmpStr = ((LudoGame)GetComponent(typeof(LudoGame))).playerCharacterName[i].ToLower();
		        	tmpStr = tmpStr.Replace(" ", string.Empty);
	        		
		        	if(!SIS.DBManager.isPurchased(tmpStr)){
	        			countChars++;
	        			playerName = ((LudoGame)GetComponent(typeof(LudoGame))).playerCharacterName[i];
	        			resultScreenTryCharacterPlayerId = i;
	        		}
	        	}
	        	
	        	// A restart goes ahead directly only when every character is owned; exactly one
	        	// trial character asks whether to buy or try again, and more than one sends the
	        	// player to the main menu.
	        	if(countChars == 0) {
	        		resultScreenTryCharacterPlayerId = -1;
	        		BG.SetActive(false);
					resultsScreen.SetActive(false);
					startGame();
					
					GameObject.Find("GameFunctions").SendMessage("showAd", "GameOver");
	        	}else if(countChars == 1){
	        		resultsScreen.SetActive(false);
	        		// The buy-or-try panel gets the character name and answers through
	        		// canGameBeRestartedWithSameCharacters.
	        		GameObject.Find("Panel-BuyOrTryAgain").SendMessage("open", new Hash { 
						{"charName", playerName},
						{"Go", gameObject},
						{"Func", "canGameBeRestartedWithSameCharacters"}
					});
					
	        	}else{
	        		resultScreenTryCharacterPlayerId = -1;
	        		GameObject.Find("Panel-RequesterInfoOK").SendMessage("open", new Hash{ 
						{"Info", LocalizationManager.GetTermTranslation("RESULT_MUST_GOTO_MAINMENU")},
						{"Go", gameObject},
						{"Func", "gotoMainMenuFromResultScreen"}
					});
	        	}
			}
		}
	}
	
	/// <summary>
	/// Parameterless form of the yes answer, for callers that cannot pass a bool.
	/// </summary>
	public void canGameBeRestartedWithSameCharactersYes(){
		canGameBeRestartedWithSameCharacters(true);
	}
	/// <summary>
	/// Answer from the buy-or-try panel: yes marks the trial seat as paid so setCharacter does not
	/// charge again, then restarts; no shows the results again.
	/// </summary>
	public void canGameBeRestartedWithSameCharacters(bool yes){
		if(yes){
			BG.SetActive(false);
			resultsScreen.SetActive(false);
			((LudoGame)GetComponent(typeof(LudoGame))).tryCharPaid[resultScreenTryCharacterPlayerId] = true;
			// The seat is cleared after use, so the next restart check starts with none
			// remembered.
			resultScreenTryCharacterPlayerId = -1;
			startGame();
		}else{
			resultsScreen.SetActive(true);
		}
	}
	
	/// <summary>
	/// Leaves the results for the main menu, moving the dice and the rematch requester out of view
	/// and leaving the online room.
	/// </summary>
	public void gotoMainMenuFromResultScreen(){
		BG.SetActive(false);
		resultsScreen.SetActive(false);
		
		// The dice control goes up to y 1000, out of view.
		GameObject.Find("DiceControl").transform.position = new Vector3(GameObject.Find("DiceControl").transform.position.x, 1000, GameObject.Find("DiceControl").transform.position.z);

		//remove rematch requester
        ((LudoOnlineMessages)GameObject.Find("LudoOnlineMessages").GetComponent(typeof(LudoOnlineMessages))).rematchRequestSent = false;
        GameObject.Find("GameRematchRequester").transform.localPosition= new Vector3(GameObject.Find("GameRematchRequester").transform.localPosition.x, -5000, GameObject.Find("GameRematchRequester").transform.localPosition.z);

		// gotoMainMenu itself sends leaveMyRoom for online games when its tutorial check passes,
		// so the room is asked to be left before the send below as well.
		gotoMainMenu();
		if(((LudoGame)GetComponent(typeof(LudoGame))).playMode == "Online") gameObject.SendMessage("leaveMyRoom");
	}
	
	
	/// <summary>
	/// Answer to a rematch request: yes starts a new game if none is running, no tells the room it
	/// was refused; the requester is parked at y -5000 either way.
	/// </summary>
	public void rematchRequesterButtonPressed(string button){
		if(button == "Yes"){
			//start new game
			if(!LudoGame.gameActive){
				// The room creator starts the rematch through initOnlineGame; other players ask
				// the room with "startRematch".
				if(OnlinePlay.IAmRoomCreator) initOnlineGame();
 				else ServerRoom.RoomMessage(OnlinePlay.myRoomId, "startRematch", string.Empty);
			}
		}else ServerRoom.RoomMessage(OnlinePlay.myRoomId, "infomessage", LocalizationManager.GetTermTranslation("REMATCH_DENIED"));
		GameObject.Find("GameRematchRequester").transform.localPosition= new Vector3(GameObject.Find("GameRematchRequester").transform.localPosition.x, -5000, GameObject.Find("GameRematchRequester").transform.localPosition.z);
	}
	
	
	
	
	/// <summary>
	/// Pops in the rate button on the results screen when the played-games count and the rated flag
	/// allow it.
	/// </summary>
	public void showRateButton(){
        bool showBtn = false;

        int gamesPlayed = 0;
        bool playerRated = false;
        if(PlayerPrefs.HasKey("gamesPlayed")) gamesPlayed = PlayerPrefs.GetInt("gamesPlayed");
        if(PlayerPrefs.HasKey("GO_Rated")) playerRated = true;
        // The rate button appears from the third finished game until the player has rated.
        if(gamesPlayed > 2 && !playerRated) showBtn = true;
        
        if(showBtn){
        	gameOverRateBtn.SetActive(true);
	        gameOverRateBtn.transform.localScale = new Vector3(0.1f,0.1f, 1);
			iTween.ScaleTo(gameOverRateBtn, new Hash{ {"scale", Vector3.one}, {"time", 1.0f}, {"islocal", true}, {"easetype", "easeOutBack"} });
        }else gameOverRateBtn.SetActive(false);
	}
	
	/// <summary>
	/// Setting GO_Rated hides the rate button in later results, since showRateButton only checks
	/// whether the key exists.
	/// </summary>
	public void gameOverRateButtonPressed(){
		PlayerPrefs.SetInt("GO_Rated", 1);
        PlayerPrefs.Save();
		GameObject.Find("GameFunctions").SendMessage("rateButtonPressed");
	}
	
	
	
	
	
	
	
	
	/// <summary>
	/// Turns a character name into its localized display name through the localization manager.
	/// </summary>
	public string getCharLangName(string langCharName){
		langCharName = langCharName.ToUpper();
		// Character names map to localization terms, for example "Santa Claus" ->
		// "CHARNAME_SANTA_CLAUS".
		langCharName = "CHARNAME_" + langCharName.Replace(" ","_");
		langCharName = LocalizationManager.GetTermTranslation(langCharName);
		return langCharName;
	}
}
