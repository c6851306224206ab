// The game's main scene ("LudoGame") built in code, as Unity would load it from the scene file: every
// object the scripts find by name or reach through inspector fields, with its components and inspector
// values. Art is a blank placeholder. The board scenes 1..5 hold the start squares.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Host
{
	/// <summary>
	/// Static builder with no instances; every helper below reads the four collections that Build
	/// resets, so they must not be called before Build, and a second Build starts from an empty
	/// registry instead of adding to the old one.
	/// </summary>
	public static class MainScene
	{
		/// <summary>
		/// Handed to GameFunctions as its bundleIdentifier in BuildGame; nothing else here reads
		/// it.
		/// </summary>
		public const string Prefix = "com.dormeza.ludo3d";
		// Free ones first (CharacterIAPController.Start), then the paid ones (unlockAll), then the secret egg.
		public static readonly string[] Characters = { "Leo", "Owl", "Gorilla", "Rhino", "Bunny", "Turtle",
			"Badger", "Bear", "Beaver", "Bull", "Chicken", "Croc", "Fox", "Tiger", "Kitten", "Penguin Girl",
			"Penguin Boy", "Platypus", "Polar Bear", "Puppy", "Snowman", "Egg" };
		/// <summary>
		/// Index i of this array is board scene i + 1 in RegisterBoards and the pause-menu board
		/// button Boards[i] in Buttons.
		/// </summary>
		public static readonly string[] Boards = { "Original", "CandyLand", "Ruins", "SnowLand", "PumpkinFarm" };
		/// <summary>
		/// Colours, FieldColours and Paints are parallel: seat s (0..3) uses entry s of each, so
		/// their order must stay the same.
		/// </summary>
		public static readonly string[] Colours = { "Red", "Blue", "Yellow", "Green" };
		/// <summary>
		/// Seat s's start is ring field 13 * s, so this order also fixes which colour owns which
		/// quarter of the ring.
		/// </summary>
		static readonly fieldColorEnum[] FieldColours = { fieldColorEnum.Red, fieldColorEnum.Blue, fieldColorEnum.Yellow, fieldColorEnum.Green };
		/// <summary>
		/// Pure red, blue, yellow and green, painted onto the decal materials and the start squares
		/// of each board scene.
		/// </summary>
		static readonly Color[] Paints = { new Color(1f, 0f, 0f), new Color(0f, 0f, 1f), new Color(1f, 1f, 0f), new Color(0f, 1f, 0f) };
		/// <summary>
		/// Radius is the ring's distance from the centre; Step is the gap between home-lane fields
		/// going inwards.
		/// </summary>
		const float Radius = 10f, Step = 1.2f;

		/// <summary>
		/// Maps every "/"-path built so far to its object; O fills it, and Build, PathOf and most
		/// Set calls read it.
		/// </summary>
		static Dictionary<string, GameObject> paths;
		/// <summary>
		/// Scene roots in creation order; Build switches them on in this order at the end.
		/// </summary>
		static List<GameObject> roots;
		/// <summary>
		/// Roots passed to Off, which Build leaves switched off.
		/// </summary>
		static HashSet<GameObject> inactiveRoots;
		/// <summary>
		/// Game-assembly scripts added through O, each later given serializer defaults by Fill.
		/// </summary>
		static List<MonoBehaviour> scripts;

		/// <summary>Forgets the engine state, builds the scene in dataPath's PlayerPrefs world and returns "LudoGame".</summary>
		public static GameObject Build(string dataPath, string serverAddress = "127.0.0.1", int serverPort = 30100)
		{
			// The folder must exist before it becomes the save location the game writes to.
			Directory.CreateDirectory(dataPath);
			// The full path keeps the save location fixed if the working directory changes later.
			Application.persistentDataPath = Path.GetFullPath(dataPath);
			// The engine reset and the fresh collections together make each Build a clean scene;
			// paths left from an earlier build would point at discarded objects.
			Engine.Reset();
			paths = new Dictionary<string, GameObject>();
			roots = new List<GameObject>();
			inactiveRoots = new HashSet<GameObject>();
			scripts = new List<MonoBehaviour>();

			// The order matters: BuildGame and BuildEffects read paths the earlier steps create
			// through the dictionary indexer, which throws KeyNotFoundException for a path not yet
			// built.
			BuildBoard();
			BuildPrefabs();
			BuildWorld();
			BuildGui();
			BuildGame(serverAddress, serverPort);
			BuildEffects();
			RegisterBoards();

			// Runs after every Set, so only slots still null get defaults, and before activation,
			// so no Awake sees them null. Fill adds only non-game components, so scripts never
			// grows while this loop walks it.
			foreach (MonoBehaviour mb in scripts) Fill(mb);
			// Unity wakes the scene once it is whole: Awake/OnEnable of active objects now, Start before the first Update.
			foreach (GameObject r in roots) if (!inactiveRoots.Contains(r)) r.SetActive(true);
			// The object carrying LudoGame, guiController, OnlinePlay, tsLanguage and, from
			// BuildEffects, gestureController.
			return paths["LudoGame"];
		}

		// ---- the board: 52 ring fields, per colour 5 safe + goal and 4 home fields ----
		static void BuildBoard()
		{
			// One material per colour, shared by the decalFlash of every ring and lane field.
			Material[] decals = Materials(4);
			for (int s = 0; s < 4; s++) decals[s].color = Paints[s];
			// Ring fields are named Field00..Field51 through the "00" format.
			for (int r = 0; r < 52; r++)
			{
				// Every 13th field is a start: r = 0, 13, 26, 39 give r / 13 = 0..3, so Field13 is
				// Blue's start.
				bool start = r % 13 == 0;
				Field("Fields/Field" + r.ToString("00"), Polar(Radius, r), start ? fieldTypeEnum.Start : fieldTypeEnum.Normal,
					fieldColorEnum.Neutral, start ? FieldColours[r / 13] : fieldColorEnum.Neutral, decals);
			}
			// For each colour, six lane fields towards the centre and four home fields outside the
			// ring.
			for (int s = 0; s < 4; s++)
			{
				// The home lane runs inwards at the ring field just before this colour's start (which its path skips).
				for (int k = 1; k <= 6; k++)
					Field("Fields/Lane " + Colours[s] + " " + k, Polar(Radius - Step * k, 13 * s - 1), k == 6 ? fieldTypeEnum.Goal : fieldTypeEnum.Safe,
						fieldColorEnum.Neutral, FieldColours[s], decals);
				// Four home fields in a 2 × 2 block outside this colour's start.
				for (int j = 0; j < 4; j++)
				{
					// The chord from this start to the next start, normalized below, gives the
					// sideways direction across the block.
					Vector3 side = Polar(1f, 13 * s + 13) - Polar(1f, 13 * s); // along the ring, roughly
					// j / 2 picks the row (radius 12 or 12.8), j % 2 the side (−0.4 or +0.4); for
					// Blue (s = 1), j = 3 sits 12.8 out from field 13, 0.4 towards field 26.
					Field("Fields/Home " + Colours[s] + " " + j, Polar(Radius + 2f + 0.8f * (j / 2), 13 * s) + side.normalized * (j % 2 == 0 ? -0.4f : 0.4f),
						fieldTypeEnum.Home, FieldColours[s], FieldColours[s], null);
				}
			}
		}

		/// <summary>
		/// Index 0 lies on +x and rising indices go round through −z (13), −x (26) and +z (39); −1
		/// lands where 51 does, which the lanes rely on.
		/// </summary>
		static Vector3 Polar(float radius, int ringIndex)
		{
			// With a = −2π · 13 / 52 = −π/2, index 13 at radius 10 gives (0, 0, −10).
			float a = -2f * Mathf.PI * ringIndex / 52f;
			return new Vector3(radius * Mathf.Cos(a), 0f, radius * Mathf.Sin(a));
		}

		/// <summary>
		/// colour goes to fieldColor (Neutral except on home fields) and boardColour to
		/// gameBoardColor; decals is null only for home fields, which get no Decal child.
		/// </summary>
		static void Field(string path, Vector3 pos, fieldTypeEnum type, fieldColorEnum colour, fieldColorEnum boardColour, Material[] decals)
		{
			// The collider comes from O here and is made a trigger next.
			GameObject f = O(path, typeof(FieldStatus), typeof(BoxCollider));
			f.transform.position = pos;
			// Ring fields are about 1.21 apart (2π · 10 / 52) and lane fields 1.2, so a 0.1-unit
			// trigger only meets a pawn standing on this field.
			Trigger(f);
			// Set throws MissingFieldException if FieldStatus lacks any of these public fields.
			Set(f.GetComponent<FieldStatus>(), "fieldType", type, "fieldColor", colour, "gameBoardColor", boardColour);
			// Home fields take no decal; every other field gets a Decal child whose decalFlash
			// shares the four colour materials.
			if (type != fieldTypeEnum.Home)
				Set(O(path + "/Decal", typeof(MeshRenderer), typeof(decalFlash)).GetComponent<decalFlash>(), "decalMaterials", decals);
		}

		/// <summary>
		/// Makes the field's box a 0.1-unit trigger, so pawns pass through it and it fires trigger
		/// events instead of blocking them.
		/// </summary>
		static void Trigger(GameObject go)
		{
			BoxCollider c = go.GetComponent<BoxCollider>();
			c.isTrigger = true;
			c.size = new Vector3(0.1f, 0.1f, 0.1f);
		}

		// ---- prefabs ("Prefabs/X" is the engine's prefab X: an asset that never runs and Find does not see) ----
		static void BuildPrefabs()
		{
			// The pawn meets the fields' triggers through its body collider (the engine tests the pawn's position).
			GameObject pawn = O("Prefabs/Pawn", typeof(characterController));
			O("Prefabs/Pawn/0", typeof(BoxCollider));                       // [0] body, tapped as "NN"
			O("Prefabs/Pawn/Arrow/Arrow", typeof(BoxCollider));             // [1] movable marker, tapped as "ArrowNN"
			O("Prefabs/Pawn/Particles", typeof(ParticleEmitter));           // [2] selection sparkle
			O("Prefabs/Pawn/Model");                                        // [3] named after the attached model
			O("Prefabs/Pawn/Shadow");                                       // [4]
			// DeadEffect is a prefab of its own, one level under Prefabs, so O fetches it from the
			// engine.
			Set(pawn.GetComponent<characterController>(), "deadPrefab", O("Prefabs/DeadEffect", typeof(ParticleSystem)));

			// Each character model is an Animator prefab with a Body and a Santa hat that starts
			// hidden.
			foreach (string name in Characters)
			{
				O("Prefabs/" + name, typeof(Animator));
				O("Prefabs/" + name + "/Body", typeof(MeshRenderer));
				O("Prefabs/" + name + "/SantaHat", typeof(MeshRenderer)).SetActive(false);
			}

			// A character button of the chooser: <name>/{SelectCharacter, Price/Label-Price, Unlock, Lock, Outfit}.
			GameObject entry = O("Prefabs/SelectCharacter", typeof(UILabel), typeof(UIButtonMessage), typeof(BoxCollider), typeof(TutorialSelectCharacter));
			// Fill later gives the entry's other empty string and array slots "" and empty arrays,
			// since it is not under UI Root.
			Set(entry.GetComponent<UIButtonMessage>(), "functionName", "chooseCharacterButtonPressed");
			O("Prefabs/SelectCharacter/SelectCharacter");
			O("Prefabs/SelectCharacter/Price/Label-Price", typeof(UILabel));
			// the store button sits under Unlock: ccBuyButton names the entry two levels up
			Set(C<UIButtonMessage>("Prefabs/SelectCharacter/Unlock/BuyButton"), "functionName", "buyButton");
			// The same BuyButton object as above; O adds ccBuyButton and the collider next to the
			// UIButtonMessage already there.
			O("Prefabs/SelectCharacter/Unlock/BuyButton", typeof(ccBuyButton), typeof(BoxCollider));
			O("Prefabs/SelectCharacter/Lock");
			O("Prefabs/SelectCharacter/Outfit");
			// The tutorial arrow starts hidden inside every copy of the entry.
			Set(entry.GetComponent<TutorialSelectCharacter>(), "arrows", Off("Prefabs/SelectCharacter/TutorialArrow"));

			// A row of the friend list: onlineFriendData, username, OnlineStatus/Label-OnlineStatus.
			O("Prefabs/FriendRow", typeof(onlineFriendData), typeof(onlineUserEdit), typeof(UIButtonMessage), typeof(BoxCollider));
			O("Prefabs/FriendRow/username", typeof(UILabel));
			O("Prefabs/FriendRow/OnlineStatus", typeof(UISprite), typeof(UIButton), typeof(BoxCollider));
			O("Prefabs/FriendRow/OnlineStatus/Label-OnlineStatus", typeof(UILabel));
			// its delete button, bound as in NGUI's inspector: deleteFriend(the row's name, its username label's text)
			EventDelegate delete = new EventDelegate(C<onlineUserEdit>("Prefabs/FriendRow"), "deleteFriend");
			// The row already exists from the line above, so the dictionary can be read directly.
			delete.parameters[0].obj = paths["Prefabs/FriendRow"];
			delete.parameters[0].field = "name";
			delete.parameters[1].obj = C<UILabel>("Prefabs/FriendRow/username");
			delete.parameters[1].field = "text";
			O("Prefabs/FriendRow/Delete", typeof(UISprite), typeof(BoxCollider), typeof(UIButton)).GetComponent<UIButton>().onClick.Add(delete);
			// its invite (OnlineStatus) and chat buttons: sendInvite / friendChat(the row's friendId)
			foreach (string[] b in new[] { new[] { "OnlineStatus", "sendInvite" }, new[] { "Chat", "friendChat" } })
			{
				// One delegate per button; OnlineStatus already has its UIButton and O only adds
				// what is absent.
				EventDelegate d = new EventDelegate(C<onlineUserEdit>("Prefabs/FriendRow"), b[1]);
				d.parameters[0].obj = C<onlineFriendData>("Prefabs/FriendRow");
				d.parameters[0].field = "friendId";
				O("Prefabs/FriendRow/" + b[0], typeof(UISprite), typeof(BoxCollider), typeof(UIButton)).GetComponent<UIButton>().onClick.Add(d);
			}
		}

		// ---- the 3D world: camera, die, snow ----
		static void BuildWorld()
		{
			// The main camera starts at (0, 12, −18), the same spot as MMCamPos.
			GameObject cam = O("Main Camera", typeof(Camera), typeof(OrbitCam));
			cam.transform.position = new Vector3(0f, 12f, -18f);
			// A bare marker object holding the camera's main-menu position.
			O("MMCamPos").transform.position = new Vector3(0f, 12f, -18f);
			// The die; DiceCam is its child camera and diceColors four fresh materials.
			GameObject dice = O("DiceControl", typeof(MeshRenderer), typeof(diceControl));
			Set(dice.GetComponent<diceControl>(), "diceCam", O("DiceControl/DiceCam", typeof(Camera)).GetComponent<Camera>(), "diceColors", Materials(4));
			// A root passed to Off, so it is still inactive after Build; LudoGame gets it as
			// snowParticleGO.
			Off("SnowParticles", typeof(ParticleSystem));
		}

		// ---- the NGUI tree under "UI Root" ----
		static void BuildGui()
		{
			// The root of the whole NGUI tree; Fill gives placeholders only to scripts at paths
			// under "UI Root/".
			O("UI Root", typeof(UIRoot), typeof(UIPanel));
			O("UI Root/Camera", typeof(Camera));
			O("UI Root/BG", typeof(UISprite));
			O("UI Root/Intro");
			O("UI Root/IntroShort");
			// Wired to skipIntroButtonPressed in Buttons.
			O("UI Root/SkipButton", typeof(UISprite), typeof(BoxCollider));
			// the intro plays first: the menu, game name and logo appear with gotoMainMenu
			Off("UI Root/Panel-GameName");
			// Panel-GameName is a child, so Off deactivates it at once; the label inside keeps its
			// own active flag.
			O("UI Root/Panel-GameName/Label", typeof(UILabel));
			Off("UI Root/Panel-Logo", typeof(UISprite));
			Off("UI Root/Panel-MainMenu");
			foreach (string b in new[] { "StartGame-Button", "OnlineGame-Button", "Instructions-Button", "More-Button" })
				O("UI Root/Panel-MainMenu/" + b, typeof(UISprite), typeof(BoxCollider));
			O("UI Root/Panel-MainMenu/Language/Flag", typeof(UISprite));
			O("UI Root/Panel-MainMenu/Language/FlagButton", typeof(UISprite), typeof(UIButton), typeof(BoxCollider));
			O("UI Root/Panel-SelectLanguage");
			// Creates Panel-Message through its child; the next line adds the panel component to
			// the same object.
			O("UI Root/Panel-Message/Label", typeof(UILabel));
			O("UI Root/Panel-Message", typeof(UIPanel));

			// local game settings: Player0..3 boxes, the type panel, the chooser (inactive at load)
			for (int i = 0; i < 4; i++)
			{
				string p = "UI Root/Panel-PlayerSettings/Player" + i;
				O(p + "/Offset/CharacterWidget/SelectCharacter");
				O(p + "/Offset/PlayerName", typeof(UILabel), typeof(UIInput), typeof(BoxCollider));
				O(p + "/Offset/PlayerType", typeof(UISprite), typeof(BoxCollider));
			}
			O("UI Root/Panel-PlayerSettings/Buttons/Start", typeof(UISprite), typeof(BoxCollider));
			O("UI Root/Panel-PlayerSettings/Buttons/Back", typeof(UISprite), typeof(BoxCollider));
			O("UI Root/Panel-PlayerSettings/Buttons/ComputerLevel/Label", typeof(UILabel));
			O("UI Root/Panel-SetPlayerType/BG", typeof(UISprite));
			foreach (string t in new[] { "Human", "Computer", "None" })
				O("UI Root/Panel-SetPlayerType/" + t, typeof(UISprite), typeof(UIButtonColor), typeof(BoxCollider));
			// The chooser panel starts inactive; characterChooser, HaveCoins and BuyAllCharacters
			// all hold it as chooserPanel.
			GameObject chooser = Off("UI Root/Panel-CharacterChooser");
			O("UI Root/Panel-CharacterChooser/ScrollView-CMS", typeof(UIPanel), typeof(UIScrollView), typeof(characterChooser));
			O("UI Root/Panel-CharacterChooser/ScrollBar-CMS", typeof(UIScrollBar));
			O("UI Root/Panel-CharacterChooser/Back", typeof(UISprite), typeof(BoxCollider));
			O("UI Root/Panel-HaveCoins/Label", typeof(UILabel), typeof(coinLabelCounter));
			O("UI Root/Panel-HaveCoins", typeof(HaveCoins));
			// secretMaterial is a fresh material; the other slots point at the entry template and
			// the coin panel built just above.
			Set(C<characterChooser>("UI Root/Panel-CharacterChooser/ScrollView-CMS"), "selectCharacterPrefab", paths["Prefabs/SelectCharacter"],
				"chooserPanel", chooser, "haveCoinsPanel", paths["UI Root/Panel-HaveCoins"],
				"haveCoinsLabel", C<UILabel>("UI Root/Panel-HaveCoins/Label"), "secretMaterial", new Material());
			Set(C<HaveCoins>("UI Root/Panel-HaveCoins"), "chooserPanel", chooser);

			// online settings, lobby, chat, in-game online info
			string os = "UI Root/Panel-OnlineSettings/Offset/";
			foreach (string n in new[] { "BG", "BG-Character", "BG-ChangeColor" }) O(os + n, typeof(UISprite));
			// These two BG sprites also work as buttons: the same objects gain a colour tint and a
			// collider.
			foreach (string n in new[] { "BG-Character", "BG-ChangeColor" }) O(os + n, typeof(UIButtonColor), typeof(BoxCollider));
			O("UI Root/Panel-OnlineSettings", typeof(UIPanel));
			O(os + "PlayerName", typeof(UILabel), typeof(UIInput), typeof(BoxCollider));
			O(os + "CharacterWidget/SelectCharacter");
			O(os + "UserInfo", typeof(UILabel));
			O(os + "ChangeColorLabel", typeof(UILabel));
			O(os + "ChangeColorPanel");
			O(os + "Buttons/OK", typeof(UISprite), typeof(BoxCollider));
			O("UI Root/Panel-usernameError/Offset/Label", typeof(UILabel));
			// The table the friend rows are laid out in; guiController gets it as
			// onlineFriendsTable.
			O("UI Root/Panel-OnlineLobby/friendsScrollView/Table", typeof(UITable));
			O("UI Root/Panel-OnlineLobby/friendsScrollView", typeof(UIScrollView));
			O("UI Root/Panel-OnlineLobby/AddFriends/SearchNewFriends/Search-Username", typeof(UILabel), typeof(UIInput), typeof(BoxCollider));
			O("UI Root/Panel-OnlineLobby/AddFriends/SearchNewFriends/Error/Label-Error", typeof(UILabel));
			O("UI Root/Panel-OnlineLobby/AddSearchFriend/username", typeof(UILabel));
			O("UI Root/Panel-OnlineLobby/RewardButton", typeof(UISprite), typeof(BoxCollider));
			O("UI Root/Panel-OnlineLobby/ArrowAddFriend");
			O("UI Root/FindingOnlineGame/Spinner");
			O("UI Root/Panel-Chat/Label-Header", typeof(UILabel));
			O("UI Root/Panel-Chat/Label-Message", typeof(UILabel));
			O("UI Root/Panel-ChatInput/Anchor-Top/Offset/Label-Input", typeof(UILabel), typeof(UIInput));
			O("UI Root/OnlineGameInfo/OnlineDiceInfo/Label", typeof(UILabel));
			O("UI Root/OnlineGameInfo/OnlineDiceInfo/Dice/Dice-BG", typeof(UISprite));
			O("UI Root/OnlineGameInfo/OnlineDiceInfo/Dice/Label-DiceNum", typeof(UILabel));
			O("UI Root/GameRematchRequester/Label", typeof(UILabel));

			// in game: menu, pause (Music/Sfx), camera settings, Christmas settings, results
			O("UI Root/InGame", typeof(ChristmasSettings));
			O("UI Root/InGame/InGameMenu/Chat-Button", typeof(UISprite), typeof(BoxCollider));
			O("UI Root/InGame/InGameMenu/SettingsArrow");
			O("UI Root/InGame/InGameMenu/SantaHatButton");
			O("UI Root/InGame/InGameMenu/BoardTestAmount/Label", typeof(UILabel));
			// The Christmas settings panel starts hidden; showSettings and hideSettings are wired
			// to it in Buttons.
			Off("UI Root/InGame/ChristmasSettings");
			foreach (string n in new[] { "Snow", "SnowGround", "SantaHat" }) O("UI Root/InGame/ChristmasSettings/" + n, typeof(UIToggle), typeof(BoxCollider));
			foreach (string n in new[] { "Music", "Sfx" })
			{
				O("UI Root/InGame/Panel-Pause/" + n, typeof(UISprite), typeof(UIButtonColor), typeof(BoxCollider));
				O("UI Root/InGame/Panel-Pause/" + n + "/Label", typeof(UILabel));
			}
			O("UI Root/InGame/Panel-CameraSettings/FreeCam", typeof(UIToggle), typeof(BoxCollider));
			for (int i = 0; i < 4; i++)
			{
				// Result rows 0..3, each with a name and a place label.
				O("UI Root/Panel-Results/" + i + "/Name", typeof(UILabel));
				O("UI Root/Panel-Results/" + i + "/Place", typeof(UILabel));
			}
			foreach (string n in new[] { "Restart", "Chat-Button", "MainMenu", "Rate" })
				O("UI Root/Panel-Results/Panel-ResultButtons/" + n, typeof(UISprite), typeof(BoxCollider));
			O("UI Root/Panel-Results/CoinsWon/Label", typeof(UILabel));
			// The parent is switched off after its children are built; the children's own flags
			// stay on.
			Off("UI Root/Panel-Results");                      // showResults switches them on
			// Switched off separately, so showing the results panel alone leaves its buttons
			// hidden.
			Off("UI Root/Panel-Results/Panel-ResultButtons");
			O("UI Root/CoinLabel", typeof(UILabel), typeof(coinLabelCounter));
			O("UI Root/Panel-GameNews");
			O("GameNews-Persistent");

			// The dialogs hang under UI Root too, so Fill gives them widget placeholders as well.
			BuildRequesters();
		}

		// ---- dialogs: an always-active "Panel-X" holding the script, its requesterGO child "X" with Sprite-BG ----
		static void BuildRequesters()
		{
			Requester("Panel-RequesterInfoOK", "RequesterInfoOK", typeof(RequesterInfoOK));
			Requester("Panel-RequesterYesNo", "RequesterYesNo", typeof(RequesterYN));
			Requester("Panel-RequesterTimer", "RequesterTimer", typeof(RequesterTimer));
			Requester("Panel-RequesterInfoOK-Scroll", "RequesterInfoOK-Scroll", typeof(ScrollableInfoRequester));
			Requester("Panel-RequesterInstructions-Scroll", "RequesterInstructions-Scroll", typeof(ScrollableInfoRequester));
			Requester("Panel-QuickMessage", "QuickMessage", typeof(QuickMessage));
			Requester("Panel-RequesterShare", "RequesterShare", typeof(RequesterShare));
			Requester("Panel-UpdateAvailable", "RequesterUpdateAvailable", typeof(RequesterUpdateAvailable));
			Requester("Panel-RequesterLanguage", "RequesterLanguage", typeof(RequesterLanguage));
			Requester("Panel-RequesterComingSoon", "RequesterComingSoon", typeof(RequesterComingSoon));
			Requester("Panel-RequesterFan", "RequesterFan", typeof(RequesterFan));
			Requester("Panel-MultipleUsers", "MultipleUsers", typeof(LobbyMultipleUsers));
			Requester("Panel-OnlineRewards", "RequesterRewards", typeof(Rewards));
			Requester("Panel-BuyOrTryAgain", "BuyOrTryAgain", typeof(BuyOrTryAgain));
			// Both section objects are created here as children of the dialog built by the line
			// above.
			string bt = "UI Root/Panel-BuyOrTryAgain/BuyOrTryAgain/";
			Set(C<BuyOrTryAgain>("UI Root/Panel-BuyOrTryAgain"), "coinSection", O(bt + "coinSection"), "videoSection", O(bt + "videoSection"));
			Requester("Panel-BuyPremiumBoards", "BuyPremiumBoards", typeof(BuyPremiumBoards));
			// enabled last of the three, it answers a failed purchase last: its dialog's OK brings the chooser back
			Requester("Panel-BuyAllCharacters", "BuyAllCharacters", typeof(BuyAllCharacters));
			Requester("Panel-UnlockCharacter", "UnlockCharacter", typeof(unlockedCharacter));
			Requester("Panel-Purchase", "PurchaseCharacter", typeof(purchaseCharacter));
			// Each panel's dialog gets a character widget; "PurchaseCharacter" sits under
			// "Panel-Purchase", so it maps to "UI
			// Root/Panel-Purchase/PurchaseCharacter/CharacterWidget/SelectCharacter".
			foreach (string n in new[] { "BuyAllCharacters", "BuyOrTryAgain", "UnlockCharacter", "PurchaseCharacter" })
				O("UI Root/Panel-" + (n == "PurchaseCharacter" ? "Purchase" : n) + "/" + n + "/CharacterWidget/SelectCharacter");
			// The quit dialog is built by hand rather than through Requester: only its background,
			// with the script and two slots set next.
			O("UI Root/Panel-RequesterQuitGame/RequesterQuitGame/Sprite-BG");
			// guiController.Update opens it on Escape in the main menu; its own Escape check would also fire in game.
			Set(C<RequesterQuitGame>("UI Root/Panel-RequesterQuitGame"), "requesterGO", Off("UI Root/Panel-RequesterQuitGame/RequesterQuitGame"), "enableEscapeKeyChk", false);

			// RequesterMenu's six item labels, under MenuItems/0 to MenuItems/5.
			string m = "UI Root/Panel-RequesterMenu/RequesterMenu";
			Requester("Panel-RequesterMenu", "RequesterMenu", typeof(RequesterMenu));
			for (int i = 0; i < 6; i++) O(m + "/MenuItems/" + i + "/Label", typeof(UILabel));

			// The panel built by the Requester call above.
			GameObject multi = paths["UI Root/Panel-MultipleUsers"];
			// Labels gives User0..User2; user2GO is the same object as the User2 label, so it
			// holds both.
			Set(multi.GetComponent<LobbyMultipleUsers>(), "userLabels", Labels("UI Root/Panel-MultipleUsers/MultipleUsers/User", 3),
				"user2GO", O("UI Root/Panel-MultipleUsers/MultipleUsers/User2"), "spriteBG", C<UISprite>("UI Root/Panel-MultipleUsers/MultipleUsers/Sprite-BG"));
			// Reward0 and Reward1 labels, plus two check-mark objects.
			Set(C<Rewards>("UI Root/Panel-OnlineRewards"), "rewardLabels", Labels("UI Root/Panel-OnlineRewards/RequesterRewards/Reward", 2),
				"rewardCheckMarks", new[] { O("UI Root/Panel-OnlineRewards/RequesterRewards/Check0"), O("UI Root/Panel-OnlineRewards/RequesterRewards/Check1") });
			// The dialog holds two button groups, YesNo and OK, as separate objects.
			Set(C<RequesterUpdateAvailable>("UI Root/Panel-UpdateAvailable"), "yesNoButtons", O("UI Root/Panel-UpdateAvailable/RequesterUpdateAvailable/YesNo"),
				"okButton", O("UI Root/Panel-UpdateAvailable/RequesterUpdateAvailable/OK"));
			// the coming-soon pages fade through their panels; the how-to-play page carries its own text (the game's terms)
			string cs = "UI Root/Panel-RequesterComingSoon/RequesterComingSoon/", hp = "UI Root/Panel-RequesterInstructions-Scroll/RequesterInstructions-Scroll/";
			// Each page is its own UIPanel child.
			Set(C<RequesterComingSoon>("UI Root/Panel-RequesterComingSoon"), "page1", O(cs + "Page1", typeof(UIPanel)), "page2", O(cs + "Page2", typeof(UIPanel)));
			// The translation is looked up now, in the language the localization manager holds at
			// build time.
			C<UILabel>(hp + "Header").text = I2.Loc.LocalizationManager.GetTermTranslation("INSTRUCTIONS_HOWTOPLAY");
			// The three translated terms joined by blank lines, in this order.
			C<UILabel>(hp + "Info").text = string.Join("\n\n", Array.ConvertAll(new[] { "CLICK_DIE", "TUTORIAL_11", "TUTORIAL_13" }, I2.Loc.LocalizationManager.GetTermTranslation));

			// coin shop
			O("UI Root/Panel-IAP/IAP-Full/Offset", typeof(UIPanel));
			// Three packs at "IAPItem 000" to "IAPItem 002", each with a title and a buy button.
			for (int i = 0; i < 3; i++)
			{
				string item = "UI Root/Panel-IAP/IAP-Full/Offset/IAPItem 00" + i;
				O(item + "/Title", typeof(UILabel));
				// C adds buyButtonFunc to the item object itself.
				Set(C<buyButtonFunc>(item), "buyButton", O(item + "/BuyButton", typeof(BoxCollider))); // a pack's buy button closes the shop
			}
			O("UI Root/Panel-IAP/FreeOffersOnly");
			O("UI Root/Panel-IAP/ScrollBar", typeof(UIScrollBar));
			// IAP gets the scroll offset, the scroll bar and the free-offers object built just
			// above.
			Set(C<IAP>("UI Root/Panel-IAP"), "offset", paths["UI Root/Panel-IAP/IAP-Full/Offset"], "scrollBar", C<UIScrollBar>("UI Root/Panel-IAP/ScrollBar"),
				"freeOffersGO", paths["UI Root/Panel-IAP/FreeOffersOnly"]);

			// the uGUI text input dialog sits under a canvas that plays the dialog sounds
			O("UI Root/Canvas", typeof(AudioSource), typeof(RequesterController));
			O("UI Root/Canvas/Panel-Requester-InputText", typeof(RequesterInputText));
			// typed text (set_text) reaches the characters-left counter, as the inspector binds the field's value change
			RequesterInputText requester = C<RequesterInputText>("UI Root/Canvas/Panel-Requester-InputText");
			Set(requester, "inputField", C<InputField>("UI Root/Canvas/Panel-Requester-InputText/Content/InputField"));
			// The listener drops the new text and only calls inputFieldUpdated, which reads the
			// field itself.
			requester.inputField.onValueChanged.AddListener(delegate { requester.inputFieldUpdated(); });
			// Content is built by the lines above and only switched off here.
			Off("UI Root/Canvas/Panel-Requester-InputText/Content");   // open switches them on
			Off("UI Root/Canvas/Panel-Requester-InputText/blackBG");
		}

		/// <summary>
		/// Builds panel "UI Root/&lt;panel&gt;" with the script and a child dialog with Sprite-BG,
		/// Header, Info, plus a hidden BlackBG, then wires whichever of the four slots the script
		/// declares.
		/// </summary>
		static void Requester(string panel, string child, Type script)
		{
			string p = "UI Root/" + panel;
			// O returns the object, so the script component is fetched back from it.
			MonoBehaviour mb = (MonoBehaviour)O(p, script).GetComponent(script);
			// The three widgets are built for every dialog, used or not.
			O(p + "/" + child + "/Sprite-BG", typeof(UISprite));
			O(p + "/" + child + "/Header", typeof(UILabel));
			O(p + "/" + child + "/Info", typeof(UILabel));
			// Set only the slots this dialog has (a toast has no header, the fan page only requesterGO).
			object[] slots = { "requesterGO", paths[p + "/" + child], "headerText", C<UILabel>(p + "/" + child + "/Header"),
				"infoText", C<UILabel>(p + "/" + child + "/Info"), "blackBG", Off(p + "/BlackBG", typeof(UISprite)) };
			// Steps over the pairs; a slot is set only when the script declares a public field of
			// that name.
			for (int i = 0; i < slots.Length; i += 2)
				if (script.GetField((string)slots[i]) != null) Set(mb, slots[i], slots[i + 1]);
			// Only the dialog child is hidden; the panel stays active so its script runs and can
			// show the dialog.
			paths[p + "/" + child].SetActive(false);
		}

		// ---- the game objects and their inspector values ----
		static void BuildGame(string serverAddress, int serverPort)
		{
			// One object carries the four core scripts; BuildEffects adds a fifth.
			GameObject lg = O("LudoGame", typeof(LudoGame), typeof(guiController), typeof(OnlinePlay), typeof(tsLanguage));
			O("CharacterList", typeof(CharacterList));
			// models[i] is the prefab of Characters[i], so characterPrefabs and characterNames
			// line up by index.
			GameObject[] models = new GameObject[Characters.Length];
			for (int i = 0; i < models.Length; i++) models[i] = paths["Prefabs/" + Characters[i]];
			// One controller shared by LudoGame, the four purchase dialogs and the chooser.
			RuntimeAnimatorController anim = new RuntimeAnimatorController();
			CharacterList list = C<CharacterList>("CharacterList");
			// Clone hands the list its own array, so changes to characterNames leave Characters
			// alone.
			Set(list, "characterPrefabs", models, "characterNames", (string[])Characters.Clone());
			Set(lg.GetComponent<LudoGame>(), "characterPrefab", paths["Prefabs/Pawn"], "mainCamera", paths["Main Camera"], "dice", paths["DiceControl"],
				"characterList", list, "snowParticleGO", paths["SnowParticles"], "animalAnimations", anim);
			Set(lg.GetComponent<OnlinePlay>(), "serverAddress", serverAddress, "serverPort", serverPort);
			// The flag and its button come from the main menu, and the picker panel from UI Root.
			Set(lg.GetComponent<tsLanguage>(), "selectLanguagePanel", paths["UI Root/Panel-SelectLanguage"], "flag", paths["UI Root/Panel-MainMenu/Language/Flag"],
				"flagButton", paths["UI Root/Panel-MainMenu/Language/FlagButton"]);

			O("Tutorial", typeof(Tutorial));
			// Sixteen tutorial arrows, Arrow0..Arrow15, each switched off on creation.
			GameObject[] arrows = new GameObject[16];
			for (int i = 0; i < arrows.Length; i++) arrows[i] = Off("UI Root/TutorialArrows/Arrow" + i);
			// The tutorial uses the first two characters of the list.
			Set(C<Tutorial>("Tutorial"), "arrows", arrows, "tutorialChooseCharacters", new[] { "Leo", "Owl" },
				"tutorSkipButton", Off("UI Root/TutorialArrows/SkipTutorial", typeof(UISprite), typeof(BoxCollider)));

			string ui = "UI Root/";
			// Any name here that is not a public guiController field makes Set throw
			// MissingFieldException, so renaming a field there breaks Build.
			Set(lg.GetComponent<guiController>(),
				"BG", paths[ui + "BG"], "characterChooserPanel", paths[ui + "Panel-CharacterChooser"], "messagePanel", paths[ui + "Panel-Message"],
				"playerSettings", paths[ui + "Panel-PlayerSettings"], "setPlayerTypePanel", paths[ui + "Panel-SetPlayerType"],
				"playerSettingsButtons", paths[ui + "Panel-PlayerSettings/Buttons"], "pSettingsBackBtn", paths[ui + "Panel-PlayerSettings/Buttons/Back"],
				"pSettingsComputerLevelBtn", paths[ui + "Panel-PlayerSettings/Buttons/ComputerLevel"],
				"computerLevelLabel", C<UILabel>(ui + "Panel-PlayerSettings/Buttons/ComputerLevel/Label"),
				"onlineSettings", paths[ui + "Panel-OnlineSettings"], "onlineSettingsOKButton", paths[ui + "Panel-OnlineSettings/Offset/Buttons/OK"],
				"userInfoLabel", C<UILabel>(ui + "Panel-OnlineSettings/Offset/UserInfo"), "onlineChangeColorLabel", paths[ui + "Panel-OnlineSettings/Offset/ChangeColorLabel"],
				"onlineChangeColorPanel", paths[ui + "Panel-OnlineSettings/Offset/ChangeColorPanel"], "onlineSettingButtons", paths[ui + "Panel-OnlineSettings/Offset/Buttons"],
				"onlineLobby", paths[ui + "Panel-OnlineLobby"], "onlineFriendsTable", paths[ui + "Panel-OnlineLobby/friendsScrollView/Table"],
				"friendPrefab", paths["Prefabs/FriendRow"], "addSearchFriend", paths[ui + "Panel-OnlineLobby/AddSearchFriend"],
				"rewardButton", paths[ui + "Panel-OnlineLobby/RewardButton"], "arrowAddFriend", paths[ui + "Panel-OnlineLobby/ArrowAddFriend"],
				"chatMessage", paths[ui + "Panel-Chat"], "chatMessageInput", paths[ui + "Panel-ChatInput"],
				"onlineGameInfo", paths[ui + "OnlineGameInfo"], "onlineGameDiceInfo", paths[ui + "OnlineGameInfo/OnlineDiceInfo"],
				"findingOnlineGameScreen", paths[ui + "FindingOnlineGame"], "spinner", paths[ui + "FindingOnlineGame/Spinner"],
				"inGamePanels", paths[ui + "InGame"], "inGameMenu", paths[ui + "InGame/InGameMenu"], "inGameChatButton", paths[ui + "InGame/InGameMenu/Chat-Button"],
				"inGamePauseMenu", paths[ui + "InGame/Panel-Pause"], "InGameCameraSettings", paths[ui + "InGame/Panel-CameraSettings"],
				"freeCamModeToggle", C<UIToggle>(ui + "InGame/Panel-CameraSettings/FreeCam"), "inGameSettingsArrow", paths[ui + "InGame/InGameMenu/SettingsArrow"],
				"boardTestAmountBG", paths[ui + "InGame/InGameMenu/BoardTestAmount"], "boardTestAmountLabel", C<UILabel>(ui + "InGame/InGameMenu/BoardTestAmount/Label"),
				"resultsScreen", paths[ui + "Panel-Results"], "resultScreenButtons", paths[ui + "Panel-Results/Panel-ResultButtons"],
				"gameOverRateBtn", paths[ui + "Panel-Results/Panel-ResultButtons/Rate"],
				"panelMainMenu", paths[ui + "Panel-MainMenu"], "panelGameName", paths[ui + "Panel-GameName"], "panelLogo", paths[ui + "Panel-Logo"],
				"intro", paths[ui + "Intro"], "introShort", paths[ui + "IntroShort"], "skipButton", paths[ui + "SkipButton"],
				"tutorial", paths["Tutorial"], "characterList", list);
			// ChristmasSnow is a root passed to Off, so it stays inactive; SnowGround is a root
			// made by O and is switched on with the rest.
			Set(C<ChristmasSettings>(ui + "InGame"), "settingsPanel", paths[ui + "InGame/ChristmasSettings"], "snow", Off("ChristmasSnow", typeof(ParticleSystem)),
				"snowGround", O("SnowGround"), "inGameSantaHatButton", paths[ui + "InGame/InGameMenu/SantaHatButton"], "ludoGO", lg,
				"inGameMenu", paths[ui + "InGame/InGameMenu"], "checkBoxSnow", C<UIToggle>(ui + "InGame/ChristmasSettings/Snow"),
				"checkBoxSnowGround", C<UIToggle>(ui + "InGame/ChristmasSettings/SnowGround"), "checkBoxSantaHat", C<UIToggle>(ui + "InGame/ChristmasSettings/SantaHat"));

			// Gets the LudoGame object as ludoGameGO.
			O("LudoOnlineMessages", typeof(LudoOnlineMessages));
			Set(C<LudoOnlineMessages>("LudoOnlineMessages"), "ludoGameGO", lg);
			O("CoinHandler", typeof(coinHandler));
			// coinLabels holds both the top coin label and the coin panel's label.
			Set(C<coinHandler>("CoinHandler"), "panelAddCoins", paths[ui + "Panel-Results/CoinsWon"], "coinLabel", paths[ui + "CoinLabel"],
				"coinLabels", new[] { paths[ui + "CoinLabel"], paths[ui + "Panel-HaveCoins/Label"] }, "youWon", C<UILabel>(ui + "Panel-Results/CoinsWon/Label"));
			O("EffectController", typeof(EffectController));
			// Four effects, each with one particle child and a particle count of 20.
			GameObject[] effects = new GameObject[4];
			for (int i = 0; i < 4; i++)
			{
				effects[i] = O("EffectController/Effect" + i, typeof(EffectParticlePlay));
				Set(effects[i].GetComponent<EffectParticlePlay>(), "emitters", new[] { O("EffectController/Effect" + i + "/Particles", typeof(ParticleSystem)) },
					"numParticles", new[] { 20 });
			}
			// Four clip slots, all null here; EffectCamera starts inactive.
			Set(C<EffectController>("EffectController"), "effects", effects, "sound", new AudioClip[4],
				"effectCamera", Off("EffectController/EffectCamera", typeof(Camera)));
			O("GameFunctions", typeof(GameFunctions));
			// Online version checking is switched off.
			Set(C<GameFunctions>("GameFunctions"), "bundleIdentifier", Prefix, "gameName", "Ludo 3D", "versionCheckOnline", false);
			// Both store scripts share one object, which SaveGameDataOnline receives as dbManager.
			O("Store", typeof(SIS.DBManager), typeof(SIS.IAPManager));
			O("ExportGooglePlayIAP", typeof(ExportGooglePlayIAP)); // the store-list export tool, idle until startExport is ticked
			// Three scripts share one object.
			O("GameServices", typeof(GameSevicesController), typeof(SaveGameDataOnline), typeof(AchievementsService));
			Set(C<SaveGameDataOnline>("GameServices"), "dbManager", paths["Store"]);
			O("CharacterIAPController", typeof(CharacterIAPController));
			O("GleyAdsController", typeof(GleyAdsController));
			// Five ad objects each get an AdNetworkReceiver; the next three lines add a network
			// script to three of them.
			foreach (string n in new[] { "tsChartBoost", "tsRevMob", "tsAdMob", "EasyAmazonAdsManager", "tsAppLovin" }) O(n, typeof(AdNetworkReceiver));
			O("tsChartBoost", typeof(tsChartBoost));
			O("tsAdMob", typeof(tsAdMob));
			O("EasyAmazonAdsManager", typeof(tsAmazon));
			// C creates the AdController object here; tsAppLovin is the receiver object from the
			// loop above.
			Set(C<AdController>("AdController"), "gameName", "Ludo3D", "tsAppLovin", paths["tsAppLovin"]);
			O("tsFacebook", typeof(Social));
			// Each of these panels carries just the one script Requester added, so
			// GetComponent<MonoBehaviour> finds it, and all four need both fields.
			foreach (string p in new[] { "Panel-BuyAllCharacters", "Panel-BuyOrTryAgain", "Panel-UnlockCharacter", "Panel-Purchase" })
				Set(paths[ui + p].GetComponent<MonoBehaviour>(), "characterList", list, "animalAnimations", anim);
			Set(C<BuyAllCharacters>(ui + "Panel-BuyAllCharacters"), "chooserPanel", paths[ui + "Panel-CharacterChooser"]);
			// The chooser script also gets the list and the shared controller.
			Set(C<characterChooser>(ui + "Panel-CharacterChooser/ScrollView-CMS"), "characterList", list, "animalAnimations", anim);

			// Runs after every target script and button object above exists.
			Buttons(lg);
		}

		// The NGUI buttons of the menus, wired to their handlers by name as in the scene (host "click" sends OnClick).
		static void Buttons(GameObject lg)
		{
			// Most buttons below send to this script's object.
			guiController gc = lg.GetComponent<guiController>();
			string ui = "UI Root/";
			// With no argument, Button adds a UIButtonMessage naming the method.
			Button(ui + "SkipButton", gc, "skipIntroButtonPressed");
			Button(ui + "Panel-MainMenu/StartGame-Button", gc, "mmStartGame");
			Button(ui + "Panel-MainMenu/OnlineGame-Button", gc, "mmOnlineGame");
			Button(ui + "Panel-MainMenu/Instructions-Button", gc, "mmInstructions");
			Button(ui + "Panel-MainMenu/More-Button", gc, "mmMore");
			for (int i = 0; i < 4; i++)
			{
				// The seat name, e.g. "Player2", is the handler's only argument.
				Button(ui + "Panel-PlayerSettings/Player" + i + "/Offset/PlayerType", gc, "playerTypeSelectButton", "Player" + i);
				Button(ui + "Panel-PlayerSettings/Player" + i + "/Offset/CharacterWidget/SelectCharacter", gc, "playerCharacterSelectButton", "Player" + i);
				// Button built this object without a collider; this adds one.
				O(ui + "Panel-PlayerSettings/Player" + i + "/Offset/CharacterWidget/SelectCharacter", typeof(BoxCollider));
			}
			foreach (string t in new[] { "Human", "Computer", "None" }) Button(ui + "Panel-SetPlayerType/" + t, gc, "selectPlayerTypeButton", t);
			Button(ui + "Panel-PlayerSettings/Buttons/Start", gc, "playerSettingsStartButton");
			Button(ui + "Panel-PlayerSettings/Buttons/Back", gc, "gotoMainMenu");
			Button(ui + "Panel-PlayerSettings/Buttons/ComputerLevel", gc, "playerSettingsComputerLevelButton");
			Button(ui + "Panel-CharacterChooser/Back", gc, "characterChooserBackButton");
			Button(ui + "InGame/Panel-Pause/Music", gc, "setMusicButtonPressed");
			Button(ui + "InGame/Panel-Pause/Sfx", gc, "setSfxButton");
			// One handler, pauseMenuAction, takes the action name as its argument.
			foreach (string b in new[] { "MainMenu", "Restart", "SnowSettings", "Exit" }) Button(ui + "InGame/Panel-Pause/" + b, gc, "pauseMenuAction", b);
			// This button sends to the BuyOrTryAgain panel rather than to guiController.
			Button(ui + "Panel-BuyOrTryAgain/BuyOrTryAgain/coinSection/Use100Coins", C<BuyOrTryAgain>(ui + "Panel-BuyOrTryAgain"), "buttonUse100Coins");
			Button(ui + "Panel-Results/Panel-ResultButtons/Restart", gc, "resultButtonPressed", "Restart");
			Button(ui + "Panel-Results/Panel-ResultButtons/MainMenu", gc, "gotoMainMenuFromResultScreen");
			// menus: camera panel, boards, Christmas settings, tutorial skip, language flags
			Button(ui + "InGame/InGameMenu/Camera-Button", gc, "showCameraSettings");
			foreach (string c in new[] { "Top", "Side", "Corner", "Exit" }) Button(ui + "InGame/Panel-CameraSettings/" + c, gc, "cameraSettingsAction", c);
			LudoGame game = lg.GetComponent<LudoGame>();
			// i = 4 gives "changeBoardToPumpkinFarm"; the first four use the prefix
			// "chageBoardTo", e.g. "chageBoardToRuins", matching LudoGame's method names.
			for (int i = 0; i < Boards.Length; i++) Button(ui + "InGame/Panel-Pause/Boards/" + Boards[i], game, (i == 4 ? "changeBoardTo" : "chageBoardTo") + Boards[i]);
			ChristmasSettings xmas = C<ChristmasSettings>(ui + "InGame");
			// The Christmas features are switched on here.
			xmas.masterEnable = true;
			Button(ui + "InGame/InGameMenu/SantaHatButton", xmas, "showSettings");
			Button(ui + "InGame/ChristmasSettings/Close", xmas, "hideSettings");
			// Each toggle's change calls its handler with no arguments.
			xmas.checkBoxSnow.onChange.Add(new EventDelegate(xmas, "snowOnOff"));
			xmas.checkBoxSnowGround.onChange.Add(new EventDelegate(xmas, "snowGroundOnOff"));
			xmas.checkBoxSantaHat.onChange.Add(new EventDelegate(xmas, "santaHatOnOff"));
			Button(ui + "TutorialArrows/SkipTutorial", C<Tutorial>("Tutorial"), "skipTutorial");
			tsLanguage lang = lg.GetComponent<tsLanguage>();
			Button(ui + "Panel-MainMenu/Language/FlagButton", lang, "showLanguageSelectorButton");
			// Nine language buttons; the code, e.g. "DE", is passed to changeLanguageButton.
			foreach (string code in new[] { "EN", "DE", "FR", "ES", "IT", "NO", "SE", "DK", "FI" }) Button(ui + "Panel-SelectLanguage/" + code, lang, "changeLanguageButton", code);
		}

		/// <summary>
		/// Wires a button at path: with no arg, by message name; with an arg, through an
		/// EventDelegate whose first parameter is fixed to arg.
		/// </summary>
		static void Button(string path, MonoBehaviour target, string method, object arg = null)
		{
			// O reuses the object if it exists, so earlier components on it stay.
			GameObject b = O(path);
			if (arg == null)
			{
				UIButtonMessage m = b.AddComponent<UIButtonMessage>();
				// The message goes to the target's GameObject, not just the one component given.
				m.target = target.gameObject;
				m.functionName = method;
				// A button wired here gets no UIButton, only the message component.
				return;
			}
			// The named method must take at least one parameter, since parameters[0] is set next.
			EventDelegate d = new EventDelegate(target, method);
			// A fixed value, not read from an object at click time like the friend-row bindings.
			d.parameters[0].value = arg;
			(b.GetComponent<UIButton>() ?? b.AddComponent<UIButton>()).onClick.Add(d);
		}

		// ---- the effects not reached through the fields above: frame-rate labels, gestures, platform objects, outfits ----
		static void BuildEffects()
		{
			// Label-FPS gets FPS first, then its own UILabel as myLabel.
			Set(C<FPS>("UI Root/Label-FPS"), "myLabel", C<UILabel>("UI Root/Label-FPS"));
			// Text-FPS under the canvas gets FpsDisplay and its own Text.
			Set(C<FpsDisplay>("UI Root/Canvas/Text-FPS"), "fpsText", C<Text>("UI Root/Canvas/Text-FPS"));
			// Added to the existing LudoGame root, which is still inactive, so this script wakes
			// with the others.
			O("LudoGame", typeof(gestureController));
			// Only AndroidOnly is listed, hidden for now; PlatformEnebleObjects decides when it
			// shows.
			Set(C<PlatformEnebleObjects>("UI Root"), "Android", true, "GO", new[] { Off("UI Root/Panel-MainMenu/AndroidOnly") });
			// The GameNews-Persistent root built in BuildGui gets DontDestroy.
			O("GameNews-Persistent", typeof(DontDestroy));
			// Each character gets its own one-material array, shared by its Body renderer and its
			// outfitController.
			foreach (string name in Characters)
			{
				Material[] skin = Materials(1);
				C<MeshRenderer>("Prefabs/" + name + "/Body").sharedMaterials = skin;
				Set(C<outfitController>("Prefabs/" + name), "characterMaterials", skin);
			}
		}

		// ---- board scenes 1..5: each holds the four start squares ----
		static void RegisterBoards()
		{
			// Registers board scene i (1..5) under the name Boards[i − 1].
			for (int i = 1; i <= Boards.Length; i++)
				SceneManager.Register(i, Boards[i - 1], delegate (Scene scene)
				{
					// Four start squares, one per seat, named e.g. "start_square_blue".
					for (int s = 0; s < 4; s++)
					{
						GameObject sq = new GameObject("start_square_" + Colours[s].ToLower());
						// At each ring start (0, 13, 26, 39), 0.01 below the board plane.
						sq.transform.position = Polar(Radius, 13 * s) + new Vector3(0f, -0.01f, 0f);
						// Each square is painted its seat's colour and gets a homeFlash.
						sq.AddComponent<MeshRenderer>().material.color = Paints[s];
						sq.AddComponent<homeFlash>();
					}
					// the board's animated surfaces: scrolling water, a scrolling band, a fading rim glow
					foreach (Type t in new[] { typeof(AnimateUV2), typeof(SM_UVScroller), typeof(SM_TransRimShaderFader) })
						new GameObject(t.Name, typeof(MeshRenderer), t);
				});
		}

		// ---- helpers ----
		// The object at a "/"-path, created (with missing parents) on first use; components added if absent.
		// Root objects stay inactive until the scene is whole.
		static GameObject O(string path, params Type[] components)
		{
			// O is the only place objects are made for paths; everything built here goes through
			// it.
			GameObject go;
			// A path already built returns the same object, so repeated calls only add absent
			// components.
			if (!paths.TryGetValue(path, out go))
			{
				// "Prefabs" is 7 characters, so cut == 7 means exactly one level under Prefabs,
				// e.g. "Prefabs/Pawn".
				int cut = path.LastIndexOf('/');
				// That comes from Engine.Prefab and is not a root; "Prefabs/Pawn/0" has a later
				// cut and becomes a child of that prefab.
				if (path.StartsWith("Prefabs/") && cut == 7) go = Engine.Prefab(path.Substring(8));
				else if (cut < 0)
				{
					// A root starts inactive, so no script on it wakes before Build is done.
					go = new GameObject(path);
					go.SetActive(false);
					// Only roots made here are listed, so Build activates them in creation order.
					roots.Add(go);
				}
				else
				{
					// The child takes the last segment as its name, and the parent path is built
					// first by recursion, so "A/B/C" creates A, then A/B.
					go = new GameObject(path.Substring(cut + 1));
					go.transform.parent = O(path.Substring(0, cut)).transform;
				}
				// Recorded under the full path, which is what PathOf and the indexers look up.
				paths[path] = go;
			}
			// Only component types the object lacks are added.
			foreach (Type t in components)
				if (go.GetComponent(t) == null)
				{
					Component c = go.AddComponent(t);
					// Only game scripts are listed for Fill; library widgets such as UILabel are
					// not.
					if (c is MonoBehaviour && t.Assembly == typeof(LudoGame).Assembly) scripts.Add((MonoBehaviour)c);
				}
			return go;
		}

		/// <summary>
		/// Builds as O does, then marks the object to stay off after Build.
		/// </summary>
		static GameObject Off(string path, params Type[] components)
		{
			GameObject go = O(path, components);
			// A root is already inactive and Build would switch it on, so it is recorded instead;
			// a child is switched off at once.
			if (go.transform.parent == null) inactiveRoots.Add(go);
			else go.SetActive(false);
			// Returns the object so callers can assign it directly.
			return go;
		}

		/// <summary>
		/// Adds T to the object at path if it lacks one and returns it, so C both builds and
		/// fetches.
		/// </summary>
		static T C<T>(string path) where T : Component
		{
			return (T)O(path, typeof(T)).GetComponent(typeof(T));
		}

		/// <summary>
		/// Builds n labels at prefix + i, e.g. "…/Reward" with 2 gives Reward0 and Reward1.
		/// </summary>
		static UILabel[] Labels(string prefix, int n)
		{
			UILabel[] a = new UILabel[n];
			for (int i = 0; i < n; i++) a[i] = C<UILabel>(prefix + i);
			return a;
		}

		/// <summary>
		/// Returns n separate new materials; no two slots share one.
		/// </summary>
		static Material[] Materials(int n)
		{
			Material[] a = new Material[n];
			for (int i = 0; i < n; i++) a[i] = new Material();
			return a;
		}

		// Inspector values: public fields by name.
		static void Set(object target, params object[] nameValues)
		{
			// nameValues must alternate name and value; an odd count throws
			// IndexOutOfRangeException at the last value.
			for (int i = 0; i < nameValues.Length; i += 2)
			{
				// Only public instance fields are found; properties and private fields count as
				// absent.
				FieldInfo f = target.GetType().GetField((string)nameValues[i], BindingFlags.Public | BindingFlags.Instance);
				// A misspelt or renamed slot fails Build at once, with the type and field names.
				if (f == null) throw new MissingFieldException(target.GetType().Name, (string)nameValues[i]);
				// A value of the wrong type makes SetValue throw ArgumentException.
				f.SetValue(target, nameValues[i + 1]);
			}
		}

		// What Unity's serializer gives a slot the scene leaves empty: "" for strings, empty arrays. The dialogs
		// and panels under "UI Root" also get a placeholder for each widget slot not wired above: a child named
		// after the field, with the component the slot asks for (their art: labels, sprites, buttons).
		static void Fill(MonoBehaviour mb)
		{
			// PathOf throws if this script's object was not built through O.
			string path = PathOf(mb.gameObject);
			foreach (FieldInfo f in mb.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
			{
				// Fields marked NonSerialized, and those Set already filled, are left alone.
				if (f.IsNotSerialized || f.GetValue(mb) != null) continue;
				Type t = f.FieldType;
				// Strings and arrays get defaults wherever the script sits, prefabs included.
				if (t == typeof(string)) f.SetValue(mb, "");
				else if (t.IsArray) f.SetValue(mb, Array.CreateInstance(t.GetElementType(), 0));
				else if (!path.StartsWith("UI Root/")) continue;
				else if (t == typeof(GameObject)) f.SetValue(mb, O(path + "/" + f.Name));
				else if (typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && t.Assembly != typeof(LudoGame).Assembly)
					f.SetValue(mb, O(path + "/" + f.Name, t).GetComponent(t));
			}
		}

		/// <summary>
		/// Searches the dictionary by value, one entry at a time; objects made outside O, such as
		/// the start squares, are never found and throw.
		/// </summary>
		static string PathOf(GameObject go)
		{
			foreach (KeyValuePair<string, GameObject> kv in paths) if (kv.Value == go) return kv.Key;
			throw new InvalidOperationException("not built here: " + go.name);
		}
	}
}
