/*
 * Yes/no dialog set up from a Hashtable with optional "Header", "Info", "Width", "Height" and "BG"
 * entries, plus "Go" and "Func" naming the callback. Opening shows the panel and scales it with
 * iTween from 0.1 up to full size. Either button sends true or false to the callback and then
 * closeRequester scales the panel down. iTween then calls endCloseRequester, which hides the panel
 * and the black backdrop. The callback stays stored until the next open.
 */
using UnityEngine;
using System.Collections;

public class RequesterYN : MonoBehaviour
{
	private GameObject returnGO;
	private string returnFunc = string.Empty;
	public GameObject requesterGO;
	public UILabel headerText;
	public UILabel infoText;
	public GameObject blackBG;
	
	public virtual void open(Hashtable parameters)
	{
		if(parameters["Header"] != null)
		{
			headerText.text = parameters["Header"] as string;
		}
		
		if(parameters["Info"] != null)
		{
			infoText.text = parameters["Info"] as string;
		}
		
		returnGO = parameters["Go"] as GameObject;
		// Without a "Go" entry the buttons close the dialog and call no one.
		returnFunc = parameters["Func"] as string;
		requesterGO.SetActive(true);
		
		GameObject yesNoSprite = GameObject.Find("RequesterYesNo/Sprite-BG");
		// Width and Height must be boxed ints, because an unboxing cast from any other numeric
		// type throws.
		if(parameters["Width"] != null && yesNoSprite != null) (yesNoSprite.GetComponent(typeof(UISprite)) as UISprite).width = (int) parameters["Width"];
		if(parameters["Height"] != null && yesNoSprite != null) (yesNoSprite.GetComponent(typeof(UISprite)) as UISprite).height = (int) parameters["Height"];
		
		// Any non-null "BG" value turns the backdrop on; leaving it out hides a backdrop left on
		// by an earlier call.
		if(parameters["BG"] != null) blackBG.SetActive(true);
		else blackBG.SetActive(false);
		
		gameObject.transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
		iTween.ScaleTo(gameObject, new Hashtable{{"scale", Vector3.one}, {"time", 0.6f}, {"islocal", true}, {"easetype", "easeOutBack"}});
	}
	
	public virtual void buttonYesPressed()
	{
		if(returnGO != null && returnFunc != string.Empty) returnGO.SendMessage(returnFunc, true);
		closeRequester();
	}
	
	public virtual void buttonNoPressed()
	{
		if(returnGO != null && returnFunc != string.Empty) returnGO.SendMessage(returnFunc, false);
		closeRequester();
	}
	
	public virtual void closeRequester()
	{
		iTween.ScaleTo(gameObject, 
		new Hashtable{{"scale", new Vector3(0.1f, 0.1f, 0.1f)}, {"time", 0.3f}, {"islocal", true}, {"easetype", "easeInQuad"}, 
		{"oncompletetarget", gameObject}, {"oncomplete", "endCloseRequester"}});
	}
	
	public virtual void endCloseRequester()
	{
		blackBG.SetActive(false);
		requesterGO.SetActive(false);
	}
	
	public void Main()
	{
	}
}
