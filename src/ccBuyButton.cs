/*
 * Button handlers that message the character chooser's scroll view with the grandparent's name or
 * object.
 */
using UnityEngine;

public class ccBuyButton : MonoBehaviour {
	
	public virtual void buyButton() {
		GameObject.Find("Panel-CharacterChooser/ScrollView-CMS").SendMessage("buyCharacter", transform.parent.parent.name);
	}
	
	public virtual void unlock() {
		GameObject.Find("Panel-CharacterChooser/ScrollView-CMS").SendMessage("chooseCharacterButtonPressed", transform.parent.parent.gameObject);
	}
}
