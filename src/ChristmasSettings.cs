/*
 * Controls seasonal snow and santa-hat options, stored in PlayerPrefs as 0 or 1 and shown through
 * three UIToggles. With masterEnable off, Start does nothing and the toggles are left unsynced. On
 * first run Start seeds the three keys, then reads them back into the bool fields, applies the
 * snow objects and syncs the checkboxes. Each toggle handler copies its checkbox value, saves it
 * and reapplies; the hat is applied by messaging ludoGO, not by setStates.
 */
using System;
using UnityEngine;

[Serializable]
public class ChristmasSettings : MonoBehaviour
{
	public bool masterEnable;

	public GameObject settingsPanel;

	public GameObject snow;

	public GameObject snowGround;

	public GameObject inGameSantaHatButton;

	public GameObject ludoGO;

	public GameObject inGameMenu;

	public UIToggle checkBoxSnow;

	public UIToggle checkBoxSnowGround;

	public UIToggle checkBoxSantaHat;

	public bool enableSnow;

	public bool enableSnowGround = true;

	public bool enableSantaHat;

	public virtual void Start()
	{
		if (masterEnable)
		{
			if (!PlayerPrefs.HasKey("christmasSnow"))
			{
				// If the in-game santa-hat button is already active on first run, all three
				// options start on; otherwise snow follows the inspector defaults and the hat
				// starts off.
				if (inGameSantaHatButton.activeSelf)
				{
					PlayerPrefs.SetInt("christmasSnow", 1);
					PlayerPrefs.SetInt("christmasSnowGround", 1);
					PlayerPrefs.SetInt("christmasSantaHat", 1);
				}
				else
				{
					PlayerPrefs.SetInt("christmasSnow", (!enableSnow) ? 0 : 1);
					PlayerPrefs.SetInt("christmasSnowGround", (!enableSnowGround) ? 0 : 1);
					PlayerPrefs.SetInt("christmasSantaHat", 0);
				}
				PlayerPrefs.Save();
			}
			if (PlayerPrefs.HasKey("christmasSnow"))
			{
				if (PlayerPrefs.GetInt("christmasSnow") == 0)
				{
					enableSnow = false;
				}
				else
				{
					enableSnow = true;
				}
			}
			if (PlayerPrefs.HasKey("christmasSnowGround"))
			{
				if (PlayerPrefs.GetInt("christmasSnowGround") == 0)
				{
					enableSnowGround = false;
				}
				else
				{
					enableSnowGround = true;
				}
			}
			if (PlayerPrefs.HasKey("christmasSantaHat"))
			{
				if (PlayerPrefs.GetInt("christmasSantaHat") == 0)
				{
					enableSantaHat = false;
				}
				else
				{
					enableSantaHat = true;
				}
			}
			// Objects are applied before the checkboxes are set, so the scene matches the saved
			// values even before any toggle fires.
			setStates();
			checkBoxSnow.value = enableSnow;
			checkBoxSnowGround.value = enableSnowGround;
			checkBoxSantaHat.value = enableSantaHat;
		}
	}

	public virtual void setStates()
	{
		snow.SetActive(enableSnow);
		snowGround.SetActive(enableSnowGround);
	}

	public virtual void snowOnOff()
	{
		enableSnow = checkBoxSnow.value;
		saveState(enableSnow, "christmasSnow");
		setStates();
	}

	public virtual void snowGroundOnOff()
	{
		enableSnowGround = checkBoxSnowGround.value;
		saveState(enableSnowGround, "christmasSnowGround");
		setStates();
	}

	public virtual void santaHatOnOff()
	{
		enableSantaHat = checkBoxSantaHat.value;
		saveState(enableSantaHat, "christmasSantaHat");
		ludoGO.SendMessage("updateSantaHats");
	}

	public virtual void saveState(bool state, string item)
	{
		if (state)
		{
			PlayerPrefs.SetInt(item, 1);
		}
		else
		{
			PlayerPrefs.SetInt(item, 0);
		}
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Pauses LudoGame and stops the turn from passing when the pause ends.
	/// </summary>
	public virtual void showSettings()
	{
		settingsPanel.SetActive(true);
		((LudoGame)ludoGO.GetComponent(typeof(LudoGame))).gamePaused = true;
		((LudoGame)ludoGO.GetComponent(typeof(LudoGame))).turnOverOnExitPause = false;
	}

	/// <summary>
	/// Brings the in-game menu back and lets LudoGame resume from its pause.
	/// </summary>
	public virtual void hideSettings()
	{
		settingsPanel.SetActive(false);
		inGameMenu.SetActive(true);
		ludoGO.SendMessage("continueGameFromPause");
	}
}
