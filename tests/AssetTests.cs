// Tests of the asset stand-ins that jobs rely on: iTween's end value and oncomplete, NGUI clicks.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class AssetReceiver : MonoBehaviour
{
	public List<object> got = new List<object>();
	public void done(object p) { got.Add(p); }
	public void picked(GameObject go) { got.Add(go); }
	public void setType(string t) { got.Add(t); }
}

[Collection("Engine")]
public class AssetTests
{
	[Fact]
	public void MoveToEndsExactlyAndSendsOncompleteWithParams()
	{
		Engine.Reset();
		GameObject panel = new GameObject("Panel");
		AssetReceiver r = new GameObject("Gui").AddComponent<AssetReceiver>();
		iTween.MoveTo(panel, new Hashtable { { "y", 60 }, { "time", 0.3f }, { "islocal", true }, { "oncomplete", "done" }, { "oncompleteTarget", r.gameObject }, { "oncompleteparams", 5 } });
		Engine.Run(0.15f);
		Assert.InRange(panel.transform.localPosition.y, 1f, 59f);
		Assert.Empty(r.got);
		// A second move replaces the first; only its oncomplete arrives.
		iTween.MoveTo(panel, iTween.Hash("x", -32, "time", 0.2, "ISLOCAL", true, "oncomplete", "done", "oncompletetarget", r.gameObject, "oncompleteparams", "second"));
		Engine.Run(1f);
		Assert.Equal(-32f, panel.transform.localPosition.x);
		Assert.Equal(new List<object> { "second" }, r.got);
	}

	[Fact]
	public void ClicksCallTheirTargetsByName()
	{
		Engine.Reset();
		AssetReceiver r = new GameObject("Gui").AddComponent<AssetReceiver>();
		GameObject character = new GameObject("Dog");
		UIButtonMessage msg = character.AddComponent<UIButtonMessage>();
		msg.target = r.gameObject;
		msg.functionName = "picked";
		GameObject human = new GameObject("Human");
		EventDelegate d = new EventDelegate(r, "setType");
		d.parameters[0].value = "Human";
		human.AddComponent<UIButton>().onClick.Add(d);
		character.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
		human.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
		Assert.Equal(new List<object> { character, "Human" }, r.got);
	}
}
