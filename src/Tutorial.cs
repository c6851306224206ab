/*
 * Steps a player through the tutorial with a shared static step counter, where 99 means finished
 * or skipped. doTutorial is the entry point for each step: it shows a message at steps 11 and 13
 * and otherwise calls setNextTutorID, which hides the current arrow, advances the counter past the
 * unused steps and stores the new step in player data. Message popups call doneTutorMessage when
 * closed, which shows the arrow again and, at step 11, moves the tutorial on. skipTutorial jumps
 * straight to 99.
 */
using UnityEngine;
using System.Collections;
using Boo.Lang.Runtime;
using I2.Loc;
using SIS;
using SimpleJSON;
using UnityEngine.Analytics;

[System.Serializable]
public class Tutorial : MonoBehaviour
{
  /// <summary>
  /// Current step, shared by every instance.
  /// </summary>
  [System.NonSerialized]
  public static int tutor;
  public bool enableTutorial;
  public GameObject[] arrows;
  private bool messageActive;
  public string[] tutorialChooseCharacters;
  private int tutCounter;
  public GameObject tutorSkipButton;
  public Tutorial()
  {
    enableTutorial = true;
  }

  static Tutorial()
  {
  }

  public virtual void Start()
  {
    tutor = DBManager.GetPlayerData("Tutor").AsInt;
    // Any saved value other than 99 restarts the tutorial at step 0, so partial progress is not
    // resumed.
    if (tutor != 99)
      tutor = 0;
    if (!enableTutorial)
      tutor = 99;
  }

  public virtual void setNextTutorID()
  {
    if (arrows[tutor] != null)
      arrows[tutor].SetActive(false);
    tutor = tutor + 1;
    Debug.Log("TUTOR = " + tutor);
    // Steps 3–4 and 7–9 are never used, so 2 becomes 5 and 6 becomes 10.
    if (tutor == 3)
      tutor = 5;
    if (tutor == 7)
      tutor = 10;
    // Reaching step 14 completes the tutorial.
    if (tutor == 14)
    {
      Debug.Log("TUTOR COMPLETE");
      tutor = 99;
      setTutorialAchievement();
      Analytics.CustomEvent("TutorialDone");
      GameObject.Find("LudoGame").SendMessage("setInGameSettingsArrow", true);
    }
    else
      Debug.Log("TUTOR NEXT STEP");
    // While a message is open, the arrow stays hidden; doneTutorMessage shows it once the message
    // closes.
    if (tutor != 99 && !messageActive)
      showArrors();
    // The step is stored each time, but DBManager.Save is called only on completion.
    DBManager.SetPlayerData("Tutor", new JSONData(tutor));
    if (tutor == 99)
    {
      DBManager.Save();
      tutorSkipButton.SetActive(false);
    }
  }

  public virtual void doTutorial()
  {
    if (tutor == 0)
      tutorSkipButton.SetActive(true);
    if (tutor == 11)
      showTutorMessage();
    if (tutor == 13)
      showTutorMessage();
    // At step 11, advancing waits for the message to close; doneTutorMessage then sets 12 and
    // calls back here, which moves on to 13.
    if (tutor != 11)
      setNextTutorID();
  }

  public virtual void showTutorMessage()
  {
    messageActive = true;
    if (tutor < 10)
      GameObject.Find("LudoGame").SendMessage("showHideCharactersInPlayerSettings", false);
    // Padding to two digits makes step 5 look up TUTORIAL_05, while step 13 uses TUTORIAL_13.
    string step = string.Empty + tutor;
    if (step.Length == 1)
      step = "0" + step;
    tutCounter = tutCounter + 1;
    Hashtable args = new Hashtable();
    // The header counts messages shown by this instance against a fixed total of 2.
    args.Add("Header", LocalizationManager.GetTermTranslation("TUTORIAL") + " (" + tutCounter + "/2)");
    args.Add("Info", LocalizationManager.GetTermTranslation("TUTORIAL_" + step));
    args.Add("Go", this.gameObject);
    args.Add("Func", "doneTutorMessage");
    args.Add("Height", 360);
    GameObject.Find("Panel-RequesterInfoOK").SendMessage("open", args);
  }

  public virtual IEnumerator doneTutorMessage()
  {
    if (tutor < 11)
      GameObject.Find("LudoGame").SendMessage("showHideCharactersInPlayerSettings", true);
    showArrors();
    messageActive = false;
    if (tutor == 11)
    {
      tutor = 12;
      yield return new WaitForSeconds(0.6f);
      doTutorial();
    }
  }

  public virtual void showArrors()
  {
    // Only steps below 11 have arrows, indexed by step, so reaching step 10 needs at least 11
    // entries.
    if (tutor < 11 && arrows[tutor] != null)
      arrows[tutor].SetActive(true);
  }

  public virtual void skipTutorial()
  {
    if (arrows[tutor] != null)
      arrows[tutor].SetActive(false);
    if (tutor < 11)
      GameObject.Find("LudoGame").SendMessage("showHideCharactersInPlayerSettings", true);
    GameObject infoRequester = GameObject.Find("RequesterInfoOK");
    if (infoRequester != null)
      infoRequester.SetActive(false);
    Debug.Log("TUTOR SKIP");
    // Skipping sets 99 and saves immediately.
    tutor = 99;
    DBManager.SetPlayerData("Tutor", new JSONData(tutor));
    DBManager.Save();
    tutorSkipButton.SetActive(false);
    setTutorialAchievement();
    Analytics.CustomEvent("Tutorial-Skipped");
  }

  public virtual void setTutorialAchievement()
  {
    GameObject.Find("GameServices").SendMessage("unlockAchievement", (object) 0);
  }

  public virtual void Main()
  {
  }
}
