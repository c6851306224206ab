// Stand-in for the SimpleJSON library: JSONNode tree (JSONData values, JSONClass objects,
// JSONArray lists) with Parse and ToString, as the scripts and the SIS stand-in use it.
// A missing key reads as a node that equals null, gives AsInt 0 and casts to a null string.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace SimpleJSON
{
	public class JSONNode
	{
		public virtual JSONNode this[string key] { get { return null; } set { } }
		public virtual string Value { get { return string.Empty; } set { } }
		public virtual void Add(string key, JSONNode item) { }
		public void Add(JSONNode item) { Add(null, item); }

		public virtual int AsInt
		{
			get { int r; return int.TryParse(Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out r) ? r : 0; }
			set { Value = value.ToString(CultureInfo.InvariantCulture); }
		}

		public static implicit operator JSONNode(string s) { return new JSONData(s); }
		public static implicit operator string(JSONNode d) { return d == null ? null : d.Value; }

		/// <summary>A missing-key node equals null; a string compares with the node's value.</summary>
		public static bool operator ==(JSONNode a, object b)
		{
			if (ReferenceEquals(a, b)) return true;
			bool aNull = ReferenceEquals(a, null) || a is JSONLazyCreator;
			if (b == null || b is JSONLazyCreator) return aNull;
			// A string matches here when a value node holds the same text, whereas SimpleJSON's
			// own operator compares references, so there `node == "abc"` is false unless both
			// sides are the same object.
			if (b is string s) return !aNull && a is JSONData && a.Value == s;
			return false;
		}

		public static bool operator !=(JSONNode a, object b) { return !(a == b); }
		public override bool Equals(object obj) { return this == obj; }
		public override int GetHashCode() { return base.GetHashCode(); }

		protected static string Quote(string s)
		{
			StringBuilder b = new StringBuilder("\"");
			foreach (char c in s)
			{
				switch (c)
				{
					case '"': b.Append("\\\""); break;
					case '\\': b.Append("\\\\"); break;
					case '\n': b.Append("\\n"); break;
					case '\r': b.Append("\\r"); break;
					case '\t': b.Append("\\t"); break;
					default: if (c < ' ') b.Append("\\u").Append(((int)c).ToString("x4")); else b.Append(c); break;
				}
			}
			return b.Append('"').ToString();
		}

		public static JSONNode Parse(string text)
		{
			int i = 0;
			JSONNode n = ParseValue(text, ref i);
			return n;
		}

		static void Skip(string t, ref int i)
		{
			while (i < t.Length && char.IsWhiteSpace(t[i])) i++;
		}

		static JSONNode ParseValue(string t, ref int i)
		{
			Skip(t, ref i);
			if (i >= t.Length) throw new FormatException("JSON: unexpected end");
			char c = t[i];
			if (c == '{')
			{
				JSONClass o = new JSONClass();
				i++; Skip(t, ref i);
				if (t[i] == '}') { i++; return o; }
				while (true)
				{
					Skip(t, ref i);
					string key = ParseString(t, ref i);
					Skip(t, ref i);
					if (t[i] != ':') throw new FormatException("JSON: ':' expected at " + i);
					i++;
					o.Add(key, ParseValue(t, ref i));
					Skip(t, ref i);
					if (t[i] == ',') { i++; continue; }
					if (t[i] == '}') { i++; return o; }
					throw new FormatException("JSON: ',' or '}' expected at " + i);
				}
			}
			if (c == '[')
			{
				JSONArray a = new JSONArray();
				i++; Skip(t, ref i);
				if (t[i] == ']') { i++; return a; }
				while (true)
				{
					a.Add(ParseValue(t, ref i));
					Skip(t, ref i);
					if (t[i] == ',') { i++; continue; }
					if (t[i] == ']') { i++; return a; }
					throw new FormatException("JSON: ',' or ']' expected at " + i);
				}
			}
			if (c == '"') return new JSONData(ParseString(t, ref i));
			int s = i;
			while (i < t.Length && ",}] \t\r\n".IndexOf(t[i]) < 0) i++;
			return new JSONData(t.Substring(s, i - s));
		}

		static string ParseString(string t, ref int i)
		{
			if (t[i] != '"') throw new FormatException("JSON: string expected at " + i);
			StringBuilder b = new StringBuilder();
			for (i++; t[i] != '"'; i++)
			{
				if (t[i] != '\\') { b.Append(t[i]); continue; }
				i++;
				switch (t[i])
				{
					case 'n': b.Append('\n'); break;
					case 'r': b.Append('\r'); break;
					case 't': b.Append('\t'); break;
					case 'b': b.Append('\b'); break;
					case 'f': b.Append('\f'); break;
					case 'u': b.Append((char)int.Parse(t.Substring(i + 1, 4), NumberStyles.HexNumber)); i += 4; break;
					default: b.Append(t[i]); break;
				}
			}
			i++;
			return b.ToString();
		}
	}

	public class JSONData : JSONNode
	{
		string value;

		public JSONData(string aData) { value = aData; }
		public JSONData(int aData) { AsInt = aData; }

		public override string Value { get { return value; } set { this.value = value; } }
		public override string ToString() { return Quote(value ?? string.Empty); }
	}

	public class JSONClass : JSONNode
	{
		readonly Dictionary<string, JSONNode> items = new Dictionary<string, JSONNode>();
		readonly List<string> order = new List<string>();

		public override JSONNode this[string key]
		{
			get { JSONNode n; return items.TryGetValue(key, out n) ? n : new JSONLazyCreator(this, key); }
			set { Add(key, value); }
		}

		public override void Add(string key, JSONNode item)
		{
			if (key == null) key = Guid.NewGuid().ToString();
			if (!items.ContainsKey(key)) order.Add(key);
			items[key] = item ?? new JSONData((string)null);
		}

		public override string ToString()
		{
			StringBuilder b = new StringBuilder("{");
			foreach (string k in order)
			{
				if (b.Length > 1) b.Append(',');
				b.Append(Quote(k)).Append(':').Append(items[k].ToString());
			}
			return b.Append('}').ToString();
		}
	}

	public class JSONArray : JSONNode
	{
		readonly List<JSONNode> list = new List<JSONNode>();

		public override void Add(string key, JSONNode item) { list.Add(item); }

		public override string ToString()
		{
			StringBuilder b = new StringBuilder("[");
			for (int i = 0; i < list.Count; i++) b.Append(i > 0 ? "," : string.Empty).Append(list[i].ToString());
			return b.Append(']').ToString();
		}
	}

	/// <summary>What a missing key reads as: equals null; assigning to it creates the key in its parent.</summary>
	public class JSONLazyCreator : JSONNode
	{
		readonly JSONNode parent;
		readonly string key;

		public JSONLazyCreator(JSONNode parent, string key)
		{
			this.parent = parent;
			this.key = key;
		}

		public override string Value
		{
			get { return null; }
			set { parent.Add(key, new JSONData(value)); }
		}

		public override JSONNode this[string aKey]
		{
			get { return new JSONLazyCreator(this, aKey); }
			set { JSONClass c = new JSONClass(); c.Add(aKey, value); parent.Add(key, c); }
		}

		public override int AsInt { get { return 0; } set { Value = value.ToString(CultureInfo.InvariantCulture); } }
		public override string ToString() { return string.Empty; }
	}
}
