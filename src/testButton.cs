/*
 * buttonPressed shows a fixed test text at the bottom through the object named Panel-QuickMessage;
 * Start and the other two button handlers do nothing.
 */
using System;
using System.Collections;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable] public class testButton : MonoBehaviour
{
	public UILabel
		testLabel;

	public Texture2D
		shareTexture;

	public virtual void Start()
	{
	}

	public virtual void buttonPressed()
	{
		Hashtable messageArgs = new Boo.Lang.Hash();
		messageArgs.Add("Info", "Test Message");
		messageArgs.Add("Placement", "Bottom");
		GameObject.Find("Panel-QuickMessage").SendMessage("open", messageArgs);
	}

	public virtual void button2Pressed()
	{
	}

	public virtual void button3Pressed()
	{
	}
}
