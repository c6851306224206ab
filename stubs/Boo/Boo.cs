// Stand-in for the Boo runtime (Boo.Lang) that the UnityScript-compiled scripts call:
// Hash and RuntimeServices (dynamic equality, unboxing, coercion, string concatenation).
using System;
using System.Collections;
using System.Globalization;
using System.Reflection;

namespace Boo.Lang
{
	/// <summary>Boo's hash literal: a plain Hashtable.</summary>
	[Serializable]
	public class Hash : Hashtable
	{
	}
}

namespace Boo.Lang.Runtime
{
	public static class RuntimeServices
	{
		static bool IsNumber(object o)
		{
			return o is sbyte || o is byte || o is short || o is ushort || o is int || o is uint || o is long || o is ulong || o is float || o is double || o is decimal || o is char;
		}

		/// <summary>Boo's ==: numbers compare by value across types, everything else by Equals.</summary>
		public static bool EqualityOperator(object lhs, object rhs)
		{
			if (lhs == rhs) return true;
			if (lhs == null || rhs == null)
			{
				// a destroyed engine object compares equal to null through its own operator
				object o = lhs ?? rhs;
				MethodInfo eq = null;
				for (Type t = o.GetType(); t != null && eq == null; t = t.BaseType)
					eq = t.GetMethod("op_Equality", BindingFlags.Public | BindingFlags.Static | BindingFlags.DeclaredOnly, null, new[] { t, t }, null);
				return eq != null && (bool)eq.Invoke(null, new object[] { lhs, rhs });
			}
			if (IsNumber(lhs) && IsNumber(rhs))
			{
				if (lhs is decimal || rhs is decimal) return Convert.ToDecimal(lhs, CultureInfo.InvariantCulture) == Convert.ToDecimal(rhs, CultureInfo.InvariantCulture);
				return Convert.ToDouble(lhs, CultureInfo.InvariantCulture) == Convert.ToDouble(rhs, CultureInfo.InvariantCulture);
			}
			return lhs.Equals(rhs);
		}

		public static int UnboxInt32(object value)
		{
			return Convert.ToInt32(value, CultureInfo.InvariantCulture);
		}

		public static float UnboxSingle(object value)
		{
			return Convert.ToSingle(value, CultureInfo.InvariantCulture);
		}

		public static bool ToBool(object value)
		{
			if (value == null) return false;
			if (value is bool b) return b;
			if (IsNumber(value)) return Convert.ToDouble(value, CultureInfo.InvariantCulture) != 0;
			if (value is string s) return s.Length > 0;
			return !EqualityOperator(value, null);
		}

		/// <summary>Converts value to toType: null stays null, instances pass, numbers and strings convert, else an implicit operator.</summary>
		public static object Coerce(object value, Type toType)
		{
			if (value == null || toType.IsInstanceOfType(value)) return value;
			foreach (MethodInfo m in value.GetType().GetMethods(BindingFlags.Public | BindingFlags.Static))
				if ((m.Name == "op_Implicit" || m.Name == "op_Explicit") && m.ReturnType == toType && m.GetParameters().Length == 1 && m.GetParameters()[0].ParameterType.IsInstanceOfType(value))
					return m.Invoke(null, new[] { value });
			if (value is IConvertible && (toType.IsPrimitive || toType == typeof(decimal) || toType == typeof(string)))
				return Convert.ChangeType(value, toType, CultureInfo.InvariantCulture);
			throw new InvalidCastException("Cannot coerce " + value.GetType() + " to " + toType);
		}

		static string Str(object o)
		{
			return o is IFormattable f ? f.ToString(null, CultureInfo.InvariantCulture) : (o == null ? string.Empty : o.ToString());
		}

		public static string op_Addition(string lhs, string rhs)
		{
			return lhs + rhs;
		}

		public static string op_Addition(string lhs, object rhs)
		{
			return lhs + Str(rhs);
		}

		public static string op_Addition(object lhs, string rhs)
		{
			return Str(lhs) + rhs;
		}
	}
}
