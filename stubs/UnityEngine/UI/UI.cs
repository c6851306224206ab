// Stand-in for Unity's UnityEngine.UI Text and InputField: they hold their values.
namespace UnityEngine.UI
{
	public class Text : Behaviour
	{
		public string text = "";
	}

	public class InputField : Behaviour
	{
		public string text = "";
		public int characterLimit;
	}
}
