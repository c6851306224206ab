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

	/// <summary>
	/// Test hook that shows a quick message at the bottom of the screen.
	/// </summary>
	public virtual void buttonPressed()
	{
		Hashtable hash3;
		Hashtable tempObject_8666;
		tempObject_8666 = (Hashtable)new Boo.Lang.Hash();
		tempObject_8666.Add("Info", "Test Message");
		tempObject_8666.Add("Placement", "Bottom");
		hash3 = tempObject_8666;
		GameObject.Find("Panel-QuickMessage").SendMessage("open", (object)hash3);
	}

	public virtual void button2Pressed()
	{
	}

	public virtual void button3Pressed()
	{
	}
}
