/*
 * Shows a rewards popup that grows into view when opened and reports back to a caller when closed.
 * open stores the caller object and method name from its Hashtable, sizes the background, starts
 * an iTween scale-up and sets each reward's check mark from saved player data. closeButton shrinks
 * the panel, and iTween then calls endCloseRequester, which hides it and sends the stored method
 * name to the caller.
 */
using UnityEngine;
using System.Collections;
using I2.Loc;
using SIS;
using SimpleJSON;

[System.Serializable]
public class Rewards : MonoBehaviour
{
  private GameObject returnGO;
  /// <summary>
  /// Method name sent to returnGO once the panel has closed; empty means no callback.
  /// </summary>
  private string returnFunc;
  public GameObject requesterGO;
  public GameObject[] rewardCheckMarks;
  public UILabel[] rewardLabels;
  public GameObject rewardCounter2GO;
  public UILabel rewardCounter2;
  public Rewards()
  {
    returnFunc = string.Empty;
  }

  public virtual void open(Hashtable @params)
  {
    returnGO = @params["Go"] as GameObject;
    returnFunc = @params["Func"] as string;
    requesterGO.SetActive(true);
    GameObject background = GameObject.Find("RequesterRewards/Sprite-BG");
    // When present, Width and Height must be boxed ints, because the cast throws on any other
    // type; a missing key leaves that sprite size unchanged.
    if (@params["Width"] != null && background != null)
      background.GetComponent<UISprite>().width = (int)@params["Width"];
    if (@params["Height"] != null && background != null)
      background.GetComponent<UISprite>().height = (int)@params["Height"];
    // Starting at a tenth of full size lets the tween grow the panel to full scale, with
    // easeOutBack overshooting slightly before it settles.
    this.gameObject.transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
    Hashtable tweenArgs = new Hashtable();
    tweenArgs.Add("scale", Vector3.one);
    tweenArgs.Add("time", 0.6f);
    tweenArgs.Add("islocal", true);
    tweenArgs.Add("easetype", "easeOutBack");
    iTween.ScaleTo(this.gameObject, tweenArgs);
    int friendsRewarded = DBManager.GetPlayerData("friendsRewarded").AsInt;
    if (friendsRewarded >= 2)
      this.rewardCheckMarks[0].SetActive(true);
    else
      this.rewardCheckMarks[0].SetActive(false);
    int onlineFriendGames = DBManager.GetPlayerData("onlineFriendGames").AsInt;
    // For example, 3 games shows the counter "3" with no check mark, while 5 or more hides the
    // counter and ticks the second reward.
    if (onlineFriendGames >= 5)
    {
      this.rewardCounter2GO.SetActive(false);
      this.rewardCheckMarks[1].SetActive(true);
    }
    else
    {
      this.rewardCounter2.text = string.Empty + onlineFriendGames;
      this.rewardCheckMarks[1].SetActive(false);
    }
    this.rewardLabels[0].text = LocalizationManager.GetTermTranslation("LOBBY_REWARDS_WHENADDED") + " 2" + " " + LocalizationManager.GetTermTranslation("FRIENDS");
  }

  public virtual void closeButton()
  {
    Hashtable tweenArgs = new Hashtable();
    tweenArgs.Add("scale", new Vector3(0.1f, 0.1f, 0.1f));
    tweenArgs.Add("time", 0.3f);
    tweenArgs.Add("islocal", true);
    tweenArgs.Add("easetype", "easeInQuad");
    // iTween calls endCloseRequester by name on this object when the shrink finishes, so renaming
    // that method stops the close from completing.
    tweenArgs.Add("oncompletetarget", this.gameObject);
    tweenArgs.Add("oncomplete", "endCloseRequester");
    iTween.ScaleTo(this.gameObject, tweenArgs);
  }

  public virtual void endCloseRequester()
  {
    requesterGO.SetActive(false);
    // The callback fires only after the panel is hidden.
    if (returnGO != null && returnFunc != string.Empty)
      returnGO.SendMessage(returnFunc);
  }

  public virtual void Main()
  {
  }
}
