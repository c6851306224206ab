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

	/// <summary>
	/// A saved choice always wins over the device language; detection only runs on first launch.
	/// </summary>
	public virtual void Start()
	{
		string text = "EN";
		if (PlayerPrefs.HasKey("Lang"))
		{
			text = PlayerPrefs.GetString("Lang");
		}
		else
		{
			text = detectLanguage();
		}
		changeLanguage(text);
		selectLanguagePanel.SetActive(false);
	}

	public virtual string detectLanguage()
	{
		string text = Application.systemLanguage.ToString();
		if (text == "Spanish")
		{
			text = "ES";
		}
		else if (text == "Danish")
		{
			text = "DK";
		}
		else if (text == "Swedish")
		{
			text = "SE";
		}
		else if (text == "German")
		{
			text = "DE";
		}
		else
		{
			// Any other system language name falls back to its first two letters upper-cased, kept
			// only if it is in the supported list, otherwise English.
			text = text.Substring(0, 2);
			text = text.ToUpper();
			if (text == "EN" || text == "NO" || text == "FR" || text == "DE" || text == "IT" || text == "ES" || text == "DK" || text == "FI" || text == "SE")
			{
				Debug.Log(RuntimeServices.op_Addition("Lang: ", text));
			}
			else
			{
				text = "EN";
			}
		}
		return text;
	}

	public virtual void changeLanguageButton(string lang)
	{
		changeLanguage(lang);
		exitButton();
	}

	/// <summary>
	/// Upper-cases the code, then applies, persists and shows it; the flag button sprite must be
	/// named after the same code, for example "DE".
	/// </summary>
	public virtual void changeLanguage(string lang)
	{
		lang = lang.ToUpper();
		LocalizationManager.CurrentLanguage = lang;
		PlayerPrefs.SetString("Lang", lang);
		PlayerPrefs.Save();
		((UIButton)(object)flagButton.GetComponent(typeof(UIButton))).normalSprite = lang;
	}

	public virtual void showLanguageSelectorButton()
	{
		AudioController.Play("Button");
		selectLanguagePanel.SetActive(true);
		((guiController)(object)((Component)this).gameObject.GetComponent(typeof(guiController))).panelGameName.SetActive(false);
	}

	public virtual void exitButton()
	{
		selectLanguagePanel.SetActive(false);
		((guiController)(object)((Component)this).gameObject.GetComponent(typeof(guiController))).panelGameName.SetActive(true);
		((Component)this).gameObject.SendMessage("showGameName");
	}

	public virtual void showFlagButton(bool show)
	{
		flag.SetActive(show);
	}

	/// <summary>
	/// Reads the stored code rather than the current language, so it reflects whatever Start or
	/// changeLanguage last saved.
	/// </summary>
	public virtual void setFlag()
	{
		showFlagButton(true);
		string text = PlayerPrefs.GetString("Lang").ToUpper();
		((UIButton)(object)flagButton.GetComponent(typeof(UIButton))).normalSprite = text;
	}
}
