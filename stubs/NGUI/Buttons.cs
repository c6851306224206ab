// Stand-in for NGUI's click handling (UIButtonColor, UIButton, UIButtonMessage, UIEventListener,
// EventDelegate). The host clicks with SendMessage("OnClick"); each component calls its target by name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class UIButtonColor : MonoBehaviour
{
	public Color defaultColor = Color.white;
	public Color hover = Color.white;
	public Color pressed = Color.white;
}

public class UIButton : UIButtonColor
{
	public List<EventDelegate> onClick = new List<EventDelegate>();
	string mNormalSprite;

	// The sprite shown in the normal state: also set on this object's UISprite.
	public string normalSprite
	{
		get { return mNormalSprite; }
		set
		{
			mNormalSprite = value;
			UISprite sprite = GetComponent<UISprite>();
			if (sprite != null) sprite.spriteName = value;
		}
	}

	public void OnClick()
	{
		if (enabled) EventDelegate.Execute(onClick);
	}
}

// Sends functionName to target (default: this object) with the clicked GameObject as argument.
public class UIButtonMessage : MonoBehaviour
{
	public GameObject target;
	public string functionName;

	public void OnClick()
	{
		if (!enabled || string.IsNullOrEmpty(functionName)) return;
		if (target == null) target = gameObject;
		target.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
	}
}

public class UIEventListener : MonoBehaviour
{
	public delegate void VoidDelegate(GameObject go);
	public VoidDelegate onClick;

	public static UIEventListener Get(GameObject go)
	{
		UIEventListener listener = go.GetComponent<UIEventListener>();
		if (listener == null) listener = go.AddComponent<UIEventListener>();
		return listener;
	}

	public void OnClick()
	{
		if (onClick != null) onClick(gameObject);
	}
}

// A method of a target script called by name with the parameters set in the inspector (or by the host).
[Serializable]
public class EventDelegate
{
	[Serializable]
	public class Parameter
	{
		public UnityEngine.Object obj;
		public string field;
		public object value;

		// As NGUI's inspector binds it: obj's field or property named field, read at the call; else the set value.
		public object Get()
		{
			if (obj == null || string.IsNullOrEmpty(field)) return value;
			FieldInfo f = obj.GetType().GetField(field);
			return f != null ? f.GetValue(obj) : obj.GetType().GetProperty(field).GetValue(obj);
		}
	}

	public MonoBehaviour target;
	public string methodName;
	public Parameter[] parameters;

	public EventDelegate(MonoBehaviour target, string methodName)
	{
		this.target = target;
		this.methodName = methodName;
		MethodInfo m = Find();
		parameters = new Parameter[m != null ? m.GetParameters().Length : 0];
		for (int i = 0; i < parameters.Length; i++) parameters[i] = new Parameter();
	}

	MethodInfo Find()
	{
		if (target == null) return null;
		int n = parameters != null ? parameters.Length : -1;
		MethodInfo found = null;
		foreach (MethodInfo m in target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
			if (m.Name == methodName && (found == null || m.GetParameters().Length == n)) found = m;
		return found;
	}

	public void Execute()
	{
		MethodInfo m = Find();
		if (m == null) { Debug.LogWarning("EventDelegate: no method " + methodName + " on " + (target == null ? "null" : target.name)); return; }
		ParameterInfo[] ps = m.GetParameters();
		object[] args = new object[ps.Length];
		for (int i = 0; i < ps.Length; i++)
		{
			object v = parameters != null && i < parameters.Length ? parameters[i].Get() : null;
			if (v is IConvertible && !ps[i].ParameterType.IsInstanceOfType(v)) v = Convert.ChangeType(v, ps[i].ParameterType);
			args[i] = v;
		}
		object r = m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
		if (r is IEnumerator) target.StartCoroutine((IEnumerator)r);
	}

	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		foreach (EventDelegate d in list.ToArray()) d.Execute();
	}
}
