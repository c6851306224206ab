using UnityEngine;
using Boo.Lang.Runtime;
using SIS;
using SimpleJSON;
using UnityEngine.Analytics;

/// <summary>
/// Keeps saved progress in step with the server for signed-in players; "nso" set to 1 marks local
/// data that has not reached the server, 2 a device that has never synced.
/// </summary>
[System.Serializable]
public class SaveGameDataOnline : MonoBehaviour
{
  public GameObject dbManager;
  private bool loadingFromServer;
  public SaveGameDataOnline()
  {
  }

  public virtual void Start()
  {
    // Starts with "nso" at 2 so a fresh install takes server data at its first login; saves made
    // before its first sync keep the 2.
    if (!PlayerPrefs.HasKey("nso"))
    {
      PlayerPrefs.SetInt("nso", 2);
      PlayerPrefs.Save();
    }
  }

  public virtual void OnEnable()
  {
    DBManager.updatedDataEvent += new System.Action(updatedDataEvent);
  }

  public virtual void OnDisable()
  {
    DBManager.updatedDataEvent -= new System.Action(updatedDataEvent);
  }

  public virtual void saveData()
  {
    if (ServerLogin.IsLoggedIn())
      if (OnlinePlay.username.Substring(0, 3) == "A@_" || OnlinePlay.username.Substring(0, 3) == "I@_")
      {
        PlayerPrefs.SetInt("nso", 0);
        ServerPlayer.SetValue("sis", PlayerPrefs.GetString("data"));
      }
      else
        PlayerPrefs.SetInt("nso", PlayerPrefs.GetInt("nso", 2) == 2 ? 2 : 1);
    else
      PlayerPrefs.SetInt("nso", PlayerPrefs.GetInt("nso", 2) == 2 ? 2 : 1);
    PlayerPrefs.Save();
  }

  public virtual void loadData()
  {
    bool shouldSave = false;
    Debug.Log("LOAD_DATA: Start");
    bool loggedIn = ServerLogin.IsLoggedIn();
    bool validUser = OnlinePlay.username.Substring(0, 3) == "A@_" || OnlinePlay.username.Substring(0, 3) == "I@_";
    // Server data replaces local data when nothing is pending or the device has never synced; with
    // "nso" at 1, local data is pushed instead.
    if (loggedIn & validUser)
    {
      Debug.Log("LOAD_DATA: username check OK");
      loadingFromServer = true;
      ServerPlayer.GetValue("sis", delegate(string sis)
        {
          if (sis != null)
          {
            Debug.Log("LOAD_DATA: SIS=" + sis);
            // Values of 50 characters or fewer are not treated as a save.
            if (sis.Length > 50)
            {
              Debug.Log("LOAD_DATA: nso=" + PlayerPrefs.GetInt("nso"));
              if (PlayerPrefs.GetInt("nso") == 1)
              {
                shouldSave = true;
              }
              else
              {
                PlayerPrefs.SetString("data", sis);
                PlayerPrefs.SetInt("nso", 0);
                PlayerPrefs.Save();
                dbManager.SendMessage("Init");
              }
            }
          }
          // Cleared on every reply so local edits start syncing again.
          loadingFromServer = false;
          if (shouldSave)
            saveData();
        });
    }
  }

  /// <summary>
  /// Changes made while server data is loading are not saved back, so the Init they cause does not
  /// echo to the server.
  /// </summary>
  public virtual void updatedDataEvent()
  {
    if (!loadingFromServer)
      saveData();
  }

  public virtual void registerDeviceId()
  {
  }

  public virtual void Main()
  {
  }
}
