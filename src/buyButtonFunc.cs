/*
 * Relays clicks on the assigned buy button to the IAP panel's buyAndClose handler.
 */
using UnityEngine;

public class buyButtonFunc : MonoBehaviour {
	public GameObject buyButton;
	// Use this for initialization
	void Start () {
		UIEventListener.Get(buyButton).onClick += closeIAP;
	}
	
	void closeIAP(GameObject button){
		// Find only sees active objects, so Panel-IAP must be active when clicked.
		GameObject.Find ("Panel-IAP").SendMessage("buyAndClose",button.name);
	}

}
