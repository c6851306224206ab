// Stand-in for the UnityScript runtime library (UnityScript.Lang): the dynamic Array,
// UnityBuiltins parse functions and UnityRuntimeServices as the scripts call them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;

namespace UnityScript.Lang
{
	/// <summary>UnityScript's growable Array.</summary>
	[Serializable]
	public class Array : CollectionBase
	{
		public int Push(object value)
		{
			List.Add(value);
			return Count;
		}

		/// <summary>Stable sort by the given comparison.</summary>
		public void Sort(Comparison<object> comparison)
		{
			List<object> sorted = InnerList.Cast<object>().OrderBy(x => x, Comparer<object>.Create(comparison)).ToList();
			InnerList.Clear();
			InnerList.AddRange(sorted);
		}

		/// <summary>Copies the items into a typed array, e.g. Transform[].</summary>
		public System.Array ToBuiltin(Type type)
		{
			System.Array a = System.Array.CreateInstance(type, Count);
			InnerList.CopyTo(a);
			return a;
		}
	}

	public static class UnityBuiltins
	{
		public static int parseInt(string value)
		{
			return int.Parse(value, CultureInfo.InvariantCulture);
		}

		public static int parseInt(double value)
		{
			return (int)value;
		}

		public static float parseFloat(string value)
		{
			return float.Parse(value, CultureInfo.InvariantCulture);
		}
	}

	public static class UnityRuntimeServices
	{
		public static IEnumerator GetEnumerator(object obj)
		{
			if (obj == null) return new object[0].GetEnumerator();
			if (obj is IEnumerable e) return e.GetEnumerator();
			if (obj is IEnumerator r) return r;
			return new[] { obj }.GetEnumerator();
		}
	}
}
