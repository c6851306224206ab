// Menus through the start program's scene: game setup (J2), camera (J7), music and sound (J8),
// boards (J9), Christmas settings (J10), tutorial (J11) and language (J12).
using System;
using System.IO;
using Host;
using I2.Loc;
using SIS;
using SimpleJSON;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// Tests in the "Engine" collection never run in parallel with each other under xUnit, which
/// matters because they share the scene, PlayerPrefs and static fields such as LudoGame.gameActive
/// and Tutorial.tutor.
/// </summary>
[Collection("Engine")]
public class MenuTests
{
	/// <summary>
	/// Each call yields a new, empty data directory path (a GUID in the name), so every test starts
	/// with no saved seats, language or tutorial progress.
	/// </summary>
	static string NewData()
	{
		return Path.Combine(Path.GetTempPath(), "menus-" + Guid.NewGuid().ToString("N"));
	}

	// Boots (tutorial done unless firstStart) and skips the intro to the main menu.
	static GameObject Boot(string data, bool firstStart = false)
	{
		// PlayerPrefs.json in the data directory marks data already used: then nothing is seeded
		// and what earlier boots stored (seats, language, tutorial step) is kept.
		if (!firstStart && !File.Exists(Path.Combine(data, "PlayerPrefs.json")))
		{
			// A first build gives DBManager data to write to; Tutor 99 is the value the tutorial
			// tests treat as finished, so ordinary boots skip the tutorial.
			MainScene.Build(data);
			DBManager.SetPlayerData("Tutor", new JSONData(99));
			DBManager.Save();
		}
		// The second build starts from the saved data; the returned object carries LudoGame,
		// guiController and tsLanguage.
		GameObject lg = MainScene.Build(data);
		// The first wait lets the intro show its SkipButton, the second lets the main menu come
		// up.
		Run("wait 1", "click SkipButton", "wait 1");
		return lg;
	}

	/// <summary>
	/// Lines run strictly in order, so a "wait" between clicks gives a panel time to open before
	/// the next click looks for it.
	/// </summary>
	static void Run(params string[] lines)
	{
		foreach (string l in lines) Runner.Execute(l);
	}

	/// <summary>
	/// Opens seat i's type chooser and picks the button named by type ("Human", "Computer" or
	/// "None"); the waits let the panel open and close again.
	/// </summary>
	static void Seat(int i, string type)
	{
		Run("click Player" + i + "/Offset/PlayerType", "wait 1", "click Panel-SetPlayerType/" + type, "wait 1");
	}

	// A game with the default seats: human at 0, computer at 2.
	static LudoGame Play(string data)
	{
		GameObject lg = Boot(data);
		Run("click StartGame-Button", "wait 1", "click Panel-PlayerSettings/Buttons/Start", "wait 2");
		Assert.NotNull(GameObject.Find("InGame/InGameMenu"));
		Assert.Null(GameObject.Find("Panel-Results"));   // its buttons would leave the running game
		return lg.GetComponent<LudoGame>();
	}

	[Fact]
	public void J2_SeatsAreStoredRestoredAndOneSeatDoesNotStart()
	{
		string data = NewData();
		Boot(data);
		// With seat 1 Computer and seats 0 and 2 None, only one seat is filled, so Start is
		// refused, the settings panel stays and the message shows.
		Run("click StartGame-Button", "wait 1");
		Seat(1, "Computer");
		Seat(0, "None");
		Seat(2, "None");
		Run("click Panel-PlayerSettings/Buttons/Start", "wait 1");
		Assert.NotNull(GameObject.Find("Panel-PlayerSettings"));
		Assert.Equal(LocalizationManager.GetTermTranslation("NEED_MIN_2PLAYERS"), GameObject.Find("Panel-Message/Label").GetComponent<UILabel>().text);

		Seat(3, "Human");
		// The first entry of the level menu gives level 2, as the stored ComputerAI and
		// AIDifficulty show below.
		Run("click Panel-PlayerSettings/Buttons/ComputerLevel", "wait 1", "send Panel-RequesterMenu menu1Pressed", "wait 1");
		Run("click Panel-PlayerSettings/Buttons/Start", "wait 2");
		Assert.Null(GameObject.Find("Panel-PlayerSettings"));
		// One character per seat: None, Computer, None, Human gives "0102", so 0 is None, 1
		// Computer and 2 Human.
		Assert.Equal("0102", PlayerPrefs.GetString("Type"));
		Assert.Equal(2, PlayerPrefs.GetInt("ComputerAI"));

		// The next start shows the same seats and level.
		LudoGame game = Boot(data).GetComponent<LudoGame>();
		Run("click StartGame-Button", "wait 1");
		// A restored empty seat has an empty character name; a taken seat gets "Owl".
		Assert.Equal(new[] { "", "Owl", "", "Owl" }, game.playerCharacterName);
		Assert.Equal(new[] { false, true, false, false }, game.computerPlayer);
		Assert.Equal(2, game.AIDifficulty);
		Assert.Equal("2", GameObject.Find("Buttons/ComputerLevel/Label").GetComponent<UILabel>().text);
	}

	[Fact]
	public void J7_CameraModeIsStoredAndSwipesTurnOnlyAFreeUnpausedCamera()
	{
		LudoGame game = Play(NewData());
		OrbitCam cam = game.mainCamera.GetComponent<OrbitCam>();
		// Top mode gives a tilt of 90, and without free move a swipe leaves the yaw unchanged.
		Run("click InGame/InGameMenu/Camera-Button", "wait 1", "click InGame/Panel-CameraSettings/Top", "wait 1");
		Assert.Equal("Top", PlayerPrefs.GetString("orbitCamMode"));
		Assert.Equal(90f, cam.Tilt);
		float yaw = cam.Rotation;
		Run("swipe 100 0");
		Assert.Equal(yaw, cam.Rotation);

		// FreeCam turns free movement on (camFreeMoveEnable 1) before Corner sets a tilt of 30.
		Run("click InGame/InGameMenu/Camera-Button", "wait 1", "click InGame/Panel-CameraSettings/FreeCam", "click InGame/Panel-CameraSettings/Corner", "wait 1");
		Assert.Equal("Corner", PlayerPrefs.GetString("orbitCamMode"));
		Assert.Equal(1, PlayerPrefs.GetInt("camFreeMoveEnable"));
		Assert.Equal(30f, cam.Tilt);
		yaw = cam.Rotation;
		Run("swipe 100 0");
		// A horizontal swipe of 100 turns the yaw by 100 × Runner.Frame × 6; a swipe of -20 on the
		// vertical axis raises the tilt by 20 × Runner.Frame × 6.
		Assert.Equal(yaw + 100 * Runner.Frame * 6, cam.Rotation, 3);
		Run("swipe 0 -20");
		Assert.Equal(30f + 20 * Runner.Frame * 6, cam.Tilt, 3);

		// Paused (camera panel open): no turn.
		yaw = cam.Rotation;
		// Opening the camera panel pauses the game, and a paused camera does not turn.
		Run("click InGame/InGameMenu/Camera-Button", "wait 1", "swipe 100 0");
		Assert.Equal(yaw, cam.Rotation);
		Run("click InGame/Panel-CameraSettings/Exit", "wait 1");
		Assert.Equal("Corner", PlayerPrefs.GetString("orbitCamMode"));
	}

	[Fact]
	public void J8_MusicAndSoundTogglesAreStored()
	{
		Play(NewData());
		// Each click flips one setting: both off store 0, pause the music and set the Sfx volume
		// to 0; the second clicks store 1 and undo it.
		Run("key Escape", "wait 1", "click InGame/Panel-Pause/Music", "click InGame/Panel-Pause/Sfx");
		Assert.Equal(0, PlayerPrefs.GetInt("Music"));
		Assert.Equal(0, PlayerPrefs.GetInt("Sfx"));
		Assert.True(AudioController.musicPaused);
		Assert.Equal(0f, AudioController.GetCategoryVolume("Sfx"));
		Run("click InGame/Panel-Pause/Music", "click InGame/Panel-Pause/Sfx");
		Assert.Equal(1, PlayerPrefs.GetInt("Music"));
		Assert.Equal(1, PlayerPrefs.GetInt("Sfx"));
		Assert.False(AudioController.musicPaused);
		Assert.Equal(1f, AudioController.GetCategoryVolume("Sfx"));
	}

	[Fact]
	public void J9_TenthTrialRoundIsTheLastThenBuyPanelUntilBought()
	{
		string data = NewData();
		MainScene.Build(data);
		// Starting at 8 counted trial rounds, this round becomes the ninth and the round after it
		// the tenth.
		DBManager.SetPlayerData("BoardTested", new JSONData(8));
		DBManager.SetPlayerData("Tutor", new JSONData(99));
		DBManager.Save();
		Play(data);
		const string pause = "key Escape";
		string[] restart = { "click InGame/Panel-Pause/Restart", "wait 0.5", "send Panel-RequesterYesNo buttonYesPressed", "wait 1" };
		// One count per round, however many premium boards are tried in it.
		Run(pause, "click Boards/CandyLand", "wait 1", "click Boards/Ruins", "wait 1");
		// Scene index 1 is the loaded board; the last board tried, Ruins, is build index 3.
		Assert.Equal(3, SceneManager.GetSceneAt(1).buildIndex);
		Assert.Equal(9, DBManager.GetPlayerData("BoardTested").AsInt);
		// The next round falls back to board 1; the tenth trial round is the last.
		Run(restart);
		Assert.Equal(1, SceneManager.GetSceneAt(1).buildIndex);
		Run(pause, "click Boards/SnowLand", "wait 1");
		Assert.Equal(4, SceneManager.GetSceneAt(1).buildIndex);
		Assert.Equal(10, DBManager.GetPlayerData("BoardTested").AsInt);

		Run(restart);
		Run(pause, "click Boards/CandyLand", "wait 1");
		// Past the tenth trial round a premium board opens the buy panel and the board stays at
		// build index 1.
		Assert.NotNull(GameObject.Find("Panel-BuyPremiumBoards/BuyPremiumBoards"));
		Assert.Equal(1, SceneManager.GetSceneAt(1).buildIndex);
		// PumpkinFarm still loads with trials used up, so the limit does not apply to it.
		Run("click Boards/PumpkinFarm", "wait 1");
		Assert.Equal(5, SceneManager.GetSceneAt(1).buildIndex);

		// Once the purchase completes, the chosen premium board survives a restart (build index 2)
		// instead of falling back to board 1.
		IAPManager.CompletePurchaseForTest(MainScene.Prefix + ".unlockpremiumboards");
		Run("click Boards/CandyLand", "wait 1");
		Run(restart);
		Assert.Equal(2, SceneManager.GetSceneAt(1).buildIndex);
	}

	[Fact]
	public void J10_SantaHatChoiceIsStoredAndApplied()
	{
		LudoGame game = Play(NewData());
		// Reads the SantaHat child of pawn 0's animation object, so the check follows what is
		// shown, not the stored setting.
		Func<bool> hatOn = () => game.allCharacters[0].GetComponent<characterController>().animationGO.transform.Find("SantaHat").gameObject.activeSelf;
		// Christmas time (the hat button shows): all options start on.
		Assert.True(hatOn());
		Run("key Escape", "wait 1", "click Boards/Original", "wait 1", "click InGame/Panel-Pause/Exit", "wait 1");
		Assert.NotNull(GameObject.Find("ChristmasSnow"));   // a board change leaves the Christmas snow on
		// Each toggle click flips its option and stores 0 or 1; switching snow off removes the
		// ChristmasSnow object.
		Run("click InGame/InGameMenu/SantaHatButton", "wait 1", "click InGame/ChristmasSettings/SantaHat", "click InGame/ChristmasSettings/Snow");
		Assert.Equal(0, PlayerPrefs.GetInt("christmasSantaHat"));
		Assert.False(hatOn());
		Assert.Equal(0, PlayerPrefs.GetInt("christmasSnow"));
		Assert.Null(GameObject.Find("ChristmasSnow"));
		Run("click InGame/ChristmasSettings/SantaHat");
		Assert.Equal(1, PlayerPrefs.GetInt("christmasSantaHat"));
		Assert.True(hatOn());
	}

	[Fact]
	public void J11_TutorialForcesASixAndReaches99()
	{
		string data = NewData();
		// firstStart skips the Tutor seeding, so this boot runs the tutorial from its start.
		LudoGame game = Boot(data, true).GetComponent<LudoGame>();
		Run("click StartGame-Button", "wait 1");
		Assert.NotNull(GameObject.Find("TutorialArrows/Arrow1"));
		Seat(0, "Human");
		Seat(2, "Computer");
		Assert.NotNull(GameObject.Find("TutorialArrows/Arrow10"));
		Run("click Panel-PlayerSettings/Buttons/Start", "wait 2");
		Assert.Equal(11, Tutorial.tutor);

		// Asking for a 3 gives a 6: the tutorial overrides the requested roll.
		Run("send LudoGame setDiceNum 3", "wait 1");
		Assert.Equal(6, game.diceNum);
		Assert.Equal(LocalizationManager.GetTermTranslation("TUTORIAL_11"), GameObject.Find("RequesterInfoOK/Info").GetComponent<UILabel>().text);
		// Tapping pawn 01 after the OK finishes the tutorial (99) and unlocks achievement 0.
		Run("send Panel-RequesterInfoOK buttonOKPressed", "wait 2", "tap 01", "wait 1");
		Assert.Equal(99, Tutorial.tutor);
		Assert.Contains(0, GameObject.Find("GameServices").GetComponent<AchievementsService>().unlocked);
		Run("send Panel-RequesterInfoOK buttonOKPressed", "wait 1", "tap 01", "wait 3");
		// The next tap moves pawn 1 onto index 0, its first board field.
		Assert.Equal(0, game.allCharacters[1].GetComponent<characterController>().currentIndex);

		// Stored: the next start skips the tutorial.
		Boot(data);
		Assert.Equal(99, Tutorial.tutor);
	}

	[Fact]
	public void J11_SkipEndsTheTutorialAtOnce()
	{
		string data = NewData();
		Boot(data, true);
		// Skipping ends the tutorial at once with the same result as finishing it: step 99 and
		// achievement 0.
		Run("click StartGame-Button", "wait 1", "click TutorialArrows/SkipTutorial", "wait 1");
		Assert.Equal(99, Tutorial.tutor);
		Assert.Null(GameObject.Find("TutorialArrows/Arrow1"));
		Assert.Contains(0, GameObject.Find("GameServices").GetComponent<AchievementsService>().unlocked);
		Boot(data);
		Assert.Equal(99, Tutorial.tutor);
	}

	[Fact]
	public void J12_NorwegianIsChosenKeptAndDetected()
	{
		string data = NewData();
		GameObject lg = Boot(data);
		// Choosing NO changes the language, the translations, the flag sprite, and closes the
		// panel.
		Run("click Panel-MainMenu/Language/FlagButton", "wait 1", "click Panel-SelectLanguage/NO", "wait 1");
		Assert.Equal("NO", LocalizationManager.CurrentLanguage);
		Assert.Equal("Ingen", LocalizationManager.GetTermTranslation("NONE"));
		Assert.Equal("NO", lg.GetComponent<tsLanguage>().flagButton.GetComponent<UISprite>().spriteName);
		Assert.Null(GameObject.Find("Panel-SelectLanguage"));

		Boot(data);
		Assert.Equal("NO", LocalizationManager.CurrentLanguage);
		Assert.Equal("NO", PlayerPrefs.GetString("Lang"));

		// A first start takes the system language.
		try
		{
			// Each boot here uses fresh data, so the language comes from the system setting:
			// Norwegian gives NO, Unknown falls back to EN.
			Application.systemLanguage = SystemLanguage.Norwegian;
			Boot(NewData());
			Assert.Equal("NO", PlayerPrefs.GetString("Lang"));
			Application.systemLanguage = SystemLanguage.Unknown;
			Boot(NewData());
			Assert.Equal("EN", LocalizationManager.CurrentLanguage);
		}
		finally
		{
			// Both statics outlive the test, so they are reset even after a failed assert, leaving
			// later tests in English.
			Application.systemLanguage = SystemLanguage.English;
			LocalizationManager.CurrentLanguage = "EN";
		}
	}
}
