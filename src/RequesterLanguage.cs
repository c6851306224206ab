/*
 * Shows a language picker dialog and applies the chosen language. Each language method, such as
 * de, passes three values to setLanguage: a flag sprite name, a display label and a localization
 * language name. setLanguage sets the current language, updates the language button, saves the
 * lowercased code and notifies an optional caller before closing the dialog. On the first scene,
 * Start sends the saved code back as a method name.
 */
using System;
using System.Collections;
using Boo.Lang;
using Boo.Lang.Runtime;

[Serializable]
public class RequesterLanguage : UnityEngine.MonoBehaviour
{
	private UnityEngine.GameObject returnGO;
	private string returnFunc;
	public UnityEngine.GameObject requesterGO;
	public UILabel headerText;
	public UnityEngine.GameObject languageButtonGO;
	public UISprite languageButtonFlag;
	public UILabel languageButtonLabel;
	public RequesterLanguage()
	{
		returnFunc = string.Empty;
	}

	public virtual void Start()
	{
		if (UnityEngine.Application.loadedLevel == 0)
		{
			if (UnityEngine.PlayerPrefs.HasKey("Lang"))
			{
				// A saved "de" calls de() on this object, which runs setLanguage and so also
				// starts the close animation.
				gameObject.SendMessage(UnityEngine.PlayerPrefs.GetString("Lang").ToLower());
			}
		}
	}

	public virtual void open(Hashtable @params)
	{
		// Hidden while the dialog is up; endCloseRequester shows it again once the close animation
		// ends.
		languageButtonGO.SetActive(false);
		if (@params["Header"] != null)
		{
			headerText.text = (string)(@params["Header"] is string ? @params["Header"] : RuntimeServices.Coerce(@params["Header"], typeof(string)));
		}
		// Go and Func name the object and method that setLanguage notifies with the chosen
		// language name.
		returnGO = (UnityEngine.GameObject)(@params["Go"] is UnityEngine.GameObject ? @params["Go"] : RuntimeServices.Coerce(@params["Go"], typeof(UnityEngine.GameObject)));
		returnFunc = (string)(@params["Func"] is string ? @params["Func"] : RuntimeServices.Coerce(@params["Func"], typeof(string)));
		requesterGO.SetActive(true);
		UnityEngine.GameObject background = UnityEngine.GameObject.Find("RequesterLanguage/Sprite-BG");
		if (@params["Width"] != null)
		{
			if (background != null)
			{
				((UISprite)background.GetComponent(typeof(UISprite))).width = RuntimeServices.UnboxInt32(@params["Width"]);
			}
		}
		if (@params["Height"] != null)
		{
			if (background != null)
			{
				((UISprite)background.GetComponent(typeof(UISprite))).height = RuntimeServices.UnboxInt32(@params["Height"]);
			}
		}
		// Starts at a tenth of full size and grows to full size over 0.6 seconds with a slight
		// overshoot.
		gameObject.transform.localScale = new UnityEngine.Vector3(0.1f, 0.1f, 0.1f);
		Hashtable tweenArgs = new Hash();
		tweenArgs.Add("scale", UnityEngine.Vector3.one);
		tweenArgs.Add("time", 0.6f);
		tweenArgs.Add("islocal", true);
		tweenArgs.Add("easetype", "easeOutBack");
		iTween.ScaleTo(gameObject, tweenArgs);
	}

	public virtual void en()
	{
		setLanguage("EN", "English", "English");
	}

	public virtual void de()
	{
		setLanguage("DE", "Deutsch", "German");
	}

	public virtual void fr()
	{
		setLanguage("FR", "Français", "French");
	}

	public virtual void es()
	{
		setLanguage("ES", "Español", "Spanish");
	}

	public virtual void it()
	{
		setLanguage("IT", "Italiano", "Italian");
	}

	public virtual void no()
	{
		setLanguage("NO", "Norsk", "Norwegian");
	}

	public virtual void se()
	{
		setLanguage("SE", "Svenska", "Swedish");
	}

	public virtual void dk()
	{
		setLanguage("DK", "Dansk", "Danish");
	}

	public virtual void setLanguage(string sp, string lbl, string lang)
	{
		I2.Loc.LocalizationManager.CurrentLanguage = lang;
		languageButtonFlag.spriteName = sp;
		languageButtonLabel.text = lbl;
		// Stored lowercase so Start can send it straight back as a method name; for example, "FR"
		// becomes "fr".
		UnityEngine.PlayerPrefs.SetString("Lang", sp.ToLower());
		UnityEngine.PlayerPrefs.Save();
		if (returnGO != null)
		{
			if (returnFunc != string.Empty)
			{
				returnGO.SendMessage(returnFunc, lang);
			}
		}
		closeRequester();
	}

	public virtual void languageButton()
	{
		Hash hash = new Hash();
		// Only a header is passed, so no Go or Func entry is supplied for a callback.
		hash.Add("Header", I2.Loc.LocalizationManager.GetTermTranslation("LANGUAGE"));
		open(hash);
	}

	public virtual void closeRequester()
	{
		Hashtable tweenArgs = new Hash();
		tweenArgs.Add("scale", new UnityEngine.Vector3(0.1f, 0.1f, 0.1f));
		tweenArgs.Add("time", 0.3f);
		tweenArgs.Add("islocal", true);
		tweenArgs.Add("easetype", "easeInQuad");
		tweenArgs.Add("oncompletetarget", gameObject);
		// iTween calls endCloseRequester on this object once the 0.3 second shrink ends.
		tweenArgs.Add("oncomplete", "endCloseRequester");
		iTween.ScaleTo(gameObject, tweenArgs);
	}

	public virtual void endCloseRequester()
	{
		requesterGO.SetActive(false);
		// Undoes the shrink so the object is back at full scale while hidden.
		gameObject.transform.localScale = UnityEngine.Vector3.one;
		languageButtonGO.SetActive(true);
	}

	public virtual void Main()
	{
	}
}
