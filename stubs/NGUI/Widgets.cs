// Stand-in for the NGUI widgets (UIWidget, UILabel, UISprite, UIPanel, UIRoot, UITable, UIScrollView,
// UIProgressBar, UIScrollBar, UIInput, UIToggle): they hold the values the scripts set and read.
using System;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public Color color = Color.white;
	public int width = 100;
	public int height = 100;
}

public class UILabel : UIWidget
{
	string mText = "";
	public string text { get { return mText; } set { mText = value ?? ""; } }
}

public class UISprite : UIWidget
{
	public string spriteName;
}

public class UIPanel : MonoBehaviour
{
	float mAlpha = 1f;
	public float alpha { get { return mAlpha; } set { mAlpha = Mathf.Clamp01(value); } }
}

public class UIRoot : MonoBehaviour
{
	// Virtual screen height; the real screen is scaled to it.
	public int manualHeight = 720;
	public float pixelSizeAdjustment { get { return manualHeight / NGUITools.screenSize.y; } }
}

// Layout containers: nothing is drawn, so arranging and scrolling have no visible effect.
public class UITable : MonoBehaviour
{
	public void Reposition() { }
}

public class UIScrollView : MonoBehaviour
{
	public void ResetPosition() { }
}

public class UIProgressBar : MonoBehaviour
{
	float mValue = 1f;
	public float value { get { return mValue; } set { mValue = Mathf.Clamp01(value); } }
}

public class UIScrollBar : UIProgressBar { }

public class UIInput : MonoBehaviour
{
	// The label showing the text; when unset, the UILabel on this object or below it.
	public UILabel label;
	// PlayerPrefs key: the value is loaded from it on Start and saved to it on every change.
	public string savedAs;
	string mValue = "";

	public string value
	{
		get { return mValue; }
		set
		{
			mValue = value ?? "";
			if (label == null) label = GetComponentInChildren<UILabel>();
			if (label != null) label.text = mValue;
			if (!string.IsNullOrEmpty(savedAs)) PlayerPrefs.SetString(savedAs, mValue);
		}
	}

	public void Start()
	{
		if (!string.IsNullOrEmpty(savedAs) && PlayerPrefs.HasKey(savedAs)) value = PlayerPrefs.GetString(savedAs);
	}
}

public class UIToggle : MonoBehaviour
{
	public System.Collections.Generic.List<EventDelegate> onChange = new System.Collections.Generic.List<EventDelegate>();
	bool mValue;

	// A change runs the onChange delegates.
	public bool value
	{
		get { return mValue; }
		set { if (mValue == value) return; mValue = value; EventDelegate.Execute(onChange); }
	}

	public void OnClick()
	{
		if (enabled) value = !value;
	}
}
