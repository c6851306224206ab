/*
 * Shows a pop-up announcing a newly unlocked character. open takes the caller's object, method and
 * character id from a hashtable, places the character model, shows its name and scales the panel
 * in. The OK button calls the caller's method with no argument, then the panel shrinks and hides
 * itself.
 */
using System;
using System.Collections;
using Boo.Lang.Runtime;
using I2.Loc;
using UnityEngine;

[Serializable] public class unlockedCharacter : MonoBehaviour
{
	private GameObject
		returnGO;

	private string
		returnFunc;

	public GameObject
		requesterGO;

	public UILabel
		characterName;

	public CharacterList
		characterList;

	public RuntimeAnimatorController
		animalAnimations;

	public unlockedCharacter()
	{
		returnFunc = string.Empty;
	}

	public virtual void open(Hashtable @params)
	{
		returnGO = (GameObject)RuntimeServices.Coerce(@params["Go"], typeof(GameObject));
		returnFunc = (string)RuntimeServices.Coerce(@params["Func"], typeof(string));
		requesterGO.SetActive(true);
		setCharacter(RuntimeServices.UnboxInt32(@params["id"]));
		// The name comes straight from characterNames, whereas purchaseCharacter translates its
		// header; id must be in range of both lists.
		characterName.text = characterList.characterNames[RuntimeServices.UnboxInt32(@params["id"])];
		gameObject.transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
		Hashtable args;
		args = new Boo.Lang.Hash();
		args.Add("scale", Vector3.one);
		args.Add("time", 0.6f);
		args.Add("islocal", true);
		args.Add("easetype", "easeOutBack");
		args.Add("oncompletetarget", gameObject);
		args.Add("oncomplete", "animCharacter");
		iTween.ScaleTo(gameObject, args);
	}

	public virtual void setCharacter(int id)
	{
		GameObject charSelectGO;
		GameObject characterGo;
		charSelectGO = null;
		characterGo = null;
		// Same model swap as purchaseCharacter, under the UnlockCharacter widget path; the old
		// first child is destroyed after the current update.
		charSelectGO = GameObject.Find("UnlockCharacter/CharacterWidget/SelectCharacter");
		if (charSelectGO.transform.childCount > 0)
		{
			UnityEngine.Object.Destroy(charSelectGO.transform.GetChild(0).gameObject);
		}
		characterGo = NGUITools.AddChild(charSelectGO, characterList.characterPrefabs[id]);
		NGUITools.SetChildLayer(characterGo.transform, LayerMask.NameToLayer("NGUI"));
		((Animator)(characterGo.GetComponent(typeof(Animator)))).runtimeAnimatorController = animalAnimations;
		characterGo.AddComponent(typeof(animationControllerCharChooser));
		characterGo.transform.localPosition = new Vector3(characterGo.transform.localPosition.x, characterGo.transform.localPosition.y, 2);
	}

	public virtual void animCharacter()
	{
	}

	public virtual void buttonOKPressed()
	{
		// Without a stored caller, the button only closes the panel.
		if ((returnGO != null) && (returnFunc != string.Empty))
		{
			returnGO.SendMessage(returnFunc);
		}
		closeRequester();
	}

	public virtual void closeRequester()
	{
		Hashtable args;
		args = new Boo.Lang.Hash();
		args.Add("scale", new UnityEngine.Vector3(0.1f, 0.1f, 0.1f));
		args.Add("time", 0.3f);
		args.Add("islocal", true);
		args.Add("easetype", "easeInQuad");
		args.Add("oncompletetarget", gameObject);
		args.Add("oncomplete", "endCloseRequester");
		iTween.ScaleTo(gameObject, args);
	}

	public virtual void endCloseRequester()
	{
		requesterGO.SetActive(false);
	}
}
