/*
 * Asks whether to quit the application and can list other games by bundle id. Pressing Escape
 * opens the dialog while enableEscapeKeyChk is set. Yes quits immediately. No shrinks the dialog;
 * when the animation ends, the game entries and the dialog are hidden and the caller is notified
 * by SendMessage without an argument. Game buttons open a store page for the bundle id at their
 * index.
 */
using System;
using System.Collections;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityScript.Lang;

[Serializable]
public class RequesterQuitGame : UnityEngine.MonoBehaviour
{
	private UnityEngine.GameObject returnGO;
	private string returnFunc;
	public bool enableEscapeKeyChk;
	public UnityEngine.GameObject requesterGO;
	/// <summary>
	/// Indexed in step with GameBundleId; hideGames walks GameBundleId's length over this array, so
	/// it needs at least as many entries.
	/// </summary>
	public UnityEngine.GameObject[] gameGO;
	public string[] GameBundleId;
	private bool[] canShow;
	private int canShowCount;
	public RequesterQuitGame()
	{
		returnFunc = string.Empty;
		enableEscapeKeyChk = true;
	}

	public virtual void Start()
	{
		// Every bundle id starts with canShow set to true.
		canShowCount = GameBundleId.Length;
		canShow = new bool[GameBundleId.Length];
		int i = default(int);
		for (i = 0; i < GameBundleId.Length; i++)
		{
			canShow[i] = true;
		}
	}

	public virtual void Update()
	{
		if (enableEscapeKeyChk)
		{
			if (UnityEngine.Input.GetKeyDown(UnityEngine.KeyCode.Escape))
			{
				// Opened with an empty table, so no Go or Func entry is supplied.
				Hashtable @params = new Hash();
				open(@params);
			}
		}
	}

	public virtual void open(Hashtable @params)
	{
		returnGO = (UnityEngine.GameObject)(@params["Go"] is UnityEngine.GameObject ? @params["Go"] : RuntimeServices.Coerce(@params["Go"], typeof(UnityEngine.GameObject)));
		returnFunc = (string)(@params["Func"] is string ? @params["Func"] : RuntimeServices.Coerce(@params["Func"], typeof(string)));
		// Normalised to empty so the comparison with string.Empty in endCloseRequester skips the
		// callback.
		if (returnFunc == (string)null)
		{
			returnFunc = string.Empty;
		}
		requesterGO.SetActive(true);
		gameObject.transform.localScale = new UnityEngine.Vector3(0.1f, 0.1f, 0.1f);
		Hashtable tweenArgs = new Hash();
		tweenArgs.Add("scale", UnityEngine.Vector3.one);
		tweenArgs.Add("time", 0.6f);
		tweenArgs.Add("islocal", true);
		tweenArgs.Add("easetype", "easeOutBack");
		iTween.ScaleTo(gameObject, tweenArgs);
	}

	public virtual void hideGames()
	{
		for (int i = 0; i < GameBundleId.Length; i++)
		{
			gameGO[i].SetActive(false);
		}
	}

	public virtual void buttonYesPressed()
	{
		UnityEngine.Application.Quit();
	}

	public virtual void buttonNoPressed()
	{
		closeRequester();
	}

	public virtual void closeRequester()
	{
		Hashtable tweenArgs = new Hash();
		tweenArgs.Add("scale", new UnityEngine.Vector3(0.1f, 0.1f, 0.1f));
		tweenArgs.Add("time", 0.3f);
		tweenArgs.Add("islocal", true);
		tweenArgs.Add("easetype", "easeInQuad");
		tweenArgs.Add("oncompletetarget", gameObject);
		tweenArgs.Add("oncomplete", "endCloseRequester");
		iTween.ScaleTo(gameObject, tweenArgs);
	}

	public virtual void endCloseRequester()
	{
		// Runs after the shrink animation, so the caller is notified only once the dialog is fully
		// hidden.
		hideGames();
		requesterGO.SetActive(false);
		if (returnGO != null)
		{
			if (returnFunc != string.Empty)
			{
				returnGO.SendMessage(returnFunc);
			}
		}
	}

	public virtual void gameButtonPressed(string gameId)
	{
		// game_2 passes "2", which parses to index 2 in GameBundleId and is appended to the store
		// page address.
		int index = UnityBuiltins.parseInt(gameId);
		UnityEngine.Application.OpenURL(RuntimeServices.op_Addition("market://details?id=", GameBundleId[index]));
	}

	public virtual void game_0()
	{
		gameButtonPressed("0");
	}

	public virtual void game_1()
	{
		gameButtonPressed("1");
	}

	public virtual void game_2()
	{
		gameButtonPressed("2");
	}

	public virtual void game_3()
	{
		gameButtonPressed("3");
	}

	public virtual void Main()
	{
	}
}
