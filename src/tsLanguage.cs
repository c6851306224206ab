/*
 * Chooses the interface language and shows it as a flag. Start uses the code saved under the Lang
 * preference, or derives one from the system language. It applies the code through changeLanguage,
 * which upper-cases it, sets it on I2's LocalizationManager, saves it and uses it as the flag
 * button's sprite name. The selector panel takes turns with guiController's game-name panel.
 */
using System;
using Boo.Lang.Runtime;
using I2.Loc;
using UnityEngine;

[Serializable]
public class tsLanguage : MonoBehaviour
{
	public GameObject selectLanguagePanel;

	public GameObject flag;

	public GameObject flagButton;

	public virtual void Start()
	{
		string lang = "EN";
		if (PlayerPrefs.HasKey("Lang"))
		{
			lang = PlayerPrefs.GetString("Lang");
		}
		else
		{
			lang = detectLanguage();
		}
		changeLanguage(lang);
		selectLanguagePanel.SetActive(false);
	}

	public virtual string detectLanguage()
	{
		string lang = Application.systemLanguage.ToString();
		// These four names are mapped by hand because their first two letters (SP, DA, SW, GE)
		// differ from the codes used here.
		if (lang == "Spanish")
		{
			lang = "ES";
		}
		else if (lang == "Danish")
		{
			lang = "DK";
		}
		else if (lang == "Swedish")
		{
			lang = "SE";
		}
		else if (lang == "German")
		{
			lang = "DE";
		}
		else
		{
			// Other languages keep their first two letters only if those are listed: French
			// becomes FR, while Japanese gives JA and falls back to EN.
			lang = lang.Substring(0, 2);
			lang = lang.ToUpper();
			if (lang == "EN" || lang == "NO" || lang == "FR" || lang == "DE" || lang == "IT" || lang == "ES" || lang == "DK" || lang == "FI" || lang == "SE")
			{
				Debug.Log(RuntimeServices.op_Addition("Lang: ", lang));
			}
			else
			{
				lang = "EN";
			}
		}
		return lang;
	}

	public virtual void changeLanguageButton(string lang)
	{
		changeLanguage(lang);
		exitButton();
	}

	public virtual void changeLanguage(string lang)
	{
		// Upper-casing makes "de" and "DE" save and show the same flag.
		lang = lang.ToUpper();
		LocalizationManager.CurrentLanguage = lang;
		PlayerPrefs.SetString("Lang", lang);
		PlayerPrefs.Save();
		((UIButton)flagButton.GetComponent(typeof(UIButton))).normalSprite = lang;
	}

	public virtual void showLanguageSelectorButton()
	{
		AudioController.Play("Button");
		selectLanguagePanel.SetActive(true);
		((guiController)gameObject.GetComponent(typeof(guiController))).panelGameName.SetActive(false);
	}

	public virtual void exitButton()
	{
		selectLanguagePanel.SetActive(false);
		((guiController)gameObject.GetComponent(typeof(guiController))).panelGameName.SetActive(true);
		gameObject.SendMessage("showGameName");
	}

	public virtual void showFlagButton(bool show)
	{
		flag.SetActive(show);
	}

	public virtual void setFlag()
	{
		showFlagButton(true);
		((UIButton)flagButton.GetComponent(typeof(UIButton))).normalSprite = PlayerPrefs.GetString("Lang").ToUpper();
	}
}
