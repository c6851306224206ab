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
		// Same hashtable keys as purchaseCharacter ("Go", "Func", "id"), but no price or yes/no
		// choice.
		returnGO = (GameObject)RuntimeServices.Coerce(@params["Go"], typeof(GameObject));
		returnFunc = (string)RuntimeServices.Coerce(@params["Func"], typeof(string));
		requesterGO.SetActive(true);
		setCharacter(RuntimeServices.UnboxInt32(@params["id"]));
		// characterNames and characterPrefabs must be indexed by the same id.
		characterName.text = characterList.characterNames[RuntimeServices.UnboxInt32(@params["id"])];
		// Pop-in from a tenth of full size, like purchaseCharacter.
		gameObject.transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
		Hashtable hash;
		Hashtable tempObject_8351;
		tempObject_8351 = (Hashtable)new Boo.Lang.Hash();
		tempObject_8351.Add("scale", Vector3.one);
		tempObject_8351.Add("time", 0.6f);
		tempObject_8351.Add("islocal", (bool)true);
		tempObject_8351.Add("easetype", (string)"easeOutBack");
		tempObject_8351.Add("oncompletetarget", (GameObject)gameObject);
		tempObject_8351.Add("oncomplete", (string)"animCharacter");
		hash = tempObject_8351;
		iTween.ScaleTo(gameObject, (Hashtable)hash);
	}

	public virtual void setCharacter(int id)
	{
		GameObject charSelectGO;
		GameObject charactertGo;
		charSelectGO = null;
		charactertGo = null;
		charSelectGO = GameObject.Find("UnlockCharacter/CharacterWidget/SelectCharacter");
		if (charSelectGO.transform.childCount > 0)
		{
			// Removes the previously shown character so only one is displayed.
			UnityEngine.Object.Destroy(charSelectGO.transform.GetChild(0).gameObject);
		}
		charactertGo = NGUITools.AddChild(charSelectGO, characterList.characterPrefabs[id]);
		NGUITools.SetChildLayer(charactertGo.transform, LayerMask.NameToLayer("NGUI"));
		((Animator)(charactertGo.GetComponent(typeof(Animator)))).runtimeAnimatorController = animalAnimations;
		charactertGo.AddComponent(typeof(animationControllerCharChooser));
		charactertGo.transform.localPosition = new Vector3(charactertGo.transform.localPosition.x, charactertGo.transform.localPosition.y, (float)2);
	}

	public virtual void animCharacter()
	{
	}

	public virtual void buttonOKPressed()
	{
		// The caller gets the callback with no argument, unlike purchaseCharacter, which passes
		// the choice.
		if ((returnGO != null) && (returnFunc != string.Empty))
		{
			returnGO.SendMessage(returnFunc);
		}
		closeRequester();
	}

	public virtual void closeRequester()
	{
		Hashtable hash3;
		Hashtable tempObject_8452;
		tempObject_8452 = (Hashtable)new Boo.Lang.Hash();
		tempObject_8452.Add("scale", new UnityEngine.Vector3(0.1f, 0.1f, 0.1f));
		tempObject_8452.Add("time", 0.3f);
		tempObject_8452.Add("islocal", (bool)true);
		tempObject_8452.Add("easetype", (string)"easeInQuad");
		tempObject_8452.Add("oncompletetarget", (GameObject)gameObject);
		tempObject_8452.Add("oncomplete", (string)"endCloseRequester");
		hash3 = tempObject_8452;
		// Shrinks the panel; endCloseRequester then deactivates it.
		iTween.ScaleTo(gameObject, (Hashtable)hash3);
	}

	public virtual void endCloseRequester()
	{
		requesterGO.SetActive(false);
	}
}
