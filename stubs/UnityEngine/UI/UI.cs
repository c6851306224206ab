// Stand-in for Unity's UnityEngine.UI Text and InputField and the UnityEvent they raise: they hold
// their values; typed text (set_text) is kept within characterLimit and reported to onValueChanged.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public class Text : Behaviour
	{
		public string text = "";
	}

	public class InputField : MonoBehaviour
	{
		string mText = "";
		public int characterLimit;
		public UnityEvent<string> onValueChanged = new UnityEvent<string>();

		public string text
		{
			get { return mText; }
			set
			{
				string v = value ?? "";
				if (characterLimit > 0 && v.Length > characterLimit) v = v.Substring(0, characterLimit);
				if (v == mText) return;
				mText = v;
				onValueChanged.Invoke(v);
			}
		}
	}
}

namespace UnityEngine.Events
{
	public delegate void UnityAction<T0>(T0 arg0);

	public class UnityEvent<T0>
	{
		readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();

		public void AddListener(UnityAction<T0> call) { calls.Add(call); }

		public void Invoke(T0 arg0) { foreach (UnityAction<T0> call in calls.ToArray()) call(arg0); }
	}
}
