using UnityEngine;
using System.Collections;
using Boo.Lang.Runtime;
using I2.Loc;
using SIS;
using SimpleJSON;
using UnityEngine.Analytics;

/// <summary>
/// Guided tutorial driven by the static step number tutor, where 99 means finished or skipped.
/// </summary>
[System.Serializable]
public class Tutorial : MonoBehaviour
{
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
    // A half-done tutorial always restarts from step 0; only 99 persists.
    tutor = DBManager.GetPlayerData("Tutor").AsInt;
    if (tutor != 99)
      tutor = 0;
    if (!enableTutorial)
      tutor = 99;
  }

  /// <summary>
  /// Steps 3-4, 7-9 and 14 are skipped, so the sequence is 0,1,2,5,6,10,11,12,13 then 99 as
  /// complete.
  /// </summary>
  public virtual void setNextTutorID()
  {
    if ((Object)arrows[tutor] != (Object)null)
      arrows[tutor].SetActive(false);
    tutor = tutor + 1;
    Debug.Log("TUTOR = " + tutor);
    if (tutor == 3)
      tutor = 5;
    if (tutor == 7)
      tutor = 10;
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
    // While a message is open, the arrow waits until doneTutorMessage shows it.
    if (tutor != 99 && !messageActive)
      showArrors();
    DBManager.SetPlayerData("Tutor", new JSONData(tutor));
    if (tutor == 99)
    {
      DBManager.Save();
      tutorSkipButton.SetActive(false);
    }
  }

  /// <summary>
  /// At step 11 the tutorial pauses for the message; doneTutorMessage moves it to 12 and calls back
  /// here.
  /// </summary>
  public virtual void doTutorial()
  {
    if (tutor == 0)
      tutorSkipButton.SetActive(true);
    if (tutor == 11)
      showTutorMessage();
    if (tutor == 13)
      showTutorMessage();
    if (tutor != 11)
      setNextTutorID();
  }

  public virtual void showTutorMessage()
  {
    messageActive = true;
    if (tutor < 10)
      GameObject.Find("LudoGame").SendMessage("showHideCharactersInPlayerSettings", false);
    // Pads the step to two digits, e.g. 11 gives term "TUTORIAL_11".
    string str = string.Empty + tutor;
    if (str.Length == 1)
      str = "0" + str;
    tutCounter = tutCounter + 1;
    Hashtable @params1 = new Hashtable();
    // The header counts to 2 because only steps 11 and 13 show messages.
    @params1.Add("Header", LocalizationManager.GetTermTranslation("TUTORIAL") + " (" + tutCounter + "/2)");
    @params1.Add("Info", LocalizationManager.GetTermTranslation("TUTORIAL_" + str));
    @params1.Add("Go", this.gameObject);
    @params1.Add("Func", "doneTutorMessage");
    @params1.Add("Height", 360);
    Hashtable @params2 = @params1;
    GameObject.Find("Panel-RequesterInfoOK").SendMessage("open", @params2);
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
      // The wait lets the message dialog finish closing before the next step.
      yield return new WaitForSeconds(0.6f);
      doTutorial();
    }
  }

  public virtual void showArrors()
  {
    // Only steps below 11 have arrows.
    if (tutor < 11 && (Object)arrows[tutor] != (Object)null)
      arrows[tutor].SetActive(true);
  }

  /// <summary>
  /// Skipping saves at once and still grants the completion achievement.
  /// </summary>
  public virtual void skipTutorial()
  {
    if ((Object)arrows[tutor] != (Object)null)
      arrows[tutor].SetActive(false);
    if (tutor < 11)
      GameObject.Find("LudoGame").SendMessage("showHideCharactersInPlayerSettings", true);
    GameObject gameObject = GameObject.Find("RequesterInfoOK");
    if ((Object)gameObject != (Object)null)
      gameObject.SetActive(false);
    Debug.Log("TUTOR SKIP");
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
