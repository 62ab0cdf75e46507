// A small replacement of the SimpleJSON library for running the scripts (not SimpleJSON itself):
// JSON.Parse and the node classes, with only the members the scripts use. The enums JSONNodeType
// and JSONTextMode stay in src/SimpleJSON/SimpleJSON.cs.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace SimpleJSON
{
	public abstract class JSONNode
	{
		public abstract JSONNodeType Tag { get; }
		public bool IsNull { get { return Tag == JSONNodeType.NullValue || Tag == JSONNodeType.None; } }
		public bool IsArray { get { return Tag == JSONNodeType.Array; } }
		public bool IsObject { get { return Tag == JSONNodeType.Object; } }
		public bool IsString { get { return Tag == JSONNodeType.String; } }
		public bool IsNumber { get { return Tag == JSONNodeType.Number; } }
		public bool IsBoolean { get { return Tag == JSONNodeType.Boolean; } }

		/// <summary>A missing index or key gives a null node (never an exception); setting a key is ignored except on objects.</summary>
		public virtual JSONNode this[int index] { get { return JSONNull.Missing; } }
		/// <summary>
		/// A missing key or index gives the shared Missing null node here, and setting a key on
		/// anything but an object does nothing. This is unlike SimpleJSON, which gives a lazy
		/// creator node that turns into an object or array once a value is assigned to it.
		/// </summary>
		public virtual JSONNode this[string key] { get { return JSONNull.Missing; } set { } }
		public virtual string Value { get { return ""; } }
		public virtual int Count { get { return 0; } }
		public virtual IEnumerable<JSONNode> Children { get { yield break; } }

		/// <summary>
		/// A node that is not an array gives a new empty array here, unlike SimpleJSON, where
		/// AsArray gives null.
		/// </summary>
		public JSONArray AsArray { get { return this as JSONArray ?? new JSONArray(); } }

		public virtual double AsDouble
		{
			get
			{
				double d;
				return double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? d : 0.0;
			}
		}
		public virtual bool AsBool
		{
			get
			{
				bool b;
				return bool.TryParse(Value, out b) ? b : !string.IsNullOrEmpty(Value);
			}
		}

		internal abstract void Write(StringBuilder sb);

		public override string ToString()
		{
			var sb = new StringBuilder();
			Write(sb);
			return sb.ToString();
		}

		internal static string Escape(string s)
		{
			var sb = new StringBuilder(s.Length + 2);
			foreach (char c in s)
			{
				switch (c)
				{
					case '"': sb.Append("\\\""); break;
					case '\\': sb.Append("\\\\"); break;
					case '\n': sb.Append("\\n"); break;
					case '\r': sb.Append("\\r"); break;
					case '\t': sb.Append("\\t"); break;
					case '\b': sb.Append("\\b"); break;
					case '\f': sb.Append("\\f"); break;
					default:
						if (c < ' ') sb.Append("\\u").Append(((int)c).ToString("x4"));
						else sb.Append(c);
						break;
				}
			}
			return sb.ToString();
		}

		// Conversions to plain values.
		public static implicit operator string(JSONNode n) { return n == null || n.IsNull ? null : n.Value; }
		public static implicit operator float(JSONNode n) { return n == null ? 0f : (float)n.AsDouble; }
		public static implicit operator int(JSONNode n) { return n == null ? 0 : (int)n.AsDouble; }
		public static implicit operator bool(JSONNode n) { return n != null && n.AsBool; }

		/// <summary>Compares with null, a string, a number, a bool or another node by value.</summary>
		public static bool operator ==(JSONNode a, object b)
		{
			// Compares by value here, including plain strings, numbers and bools, unlike
			// SimpleJSON, whose operator compares references and only treats its null and lazy
			// nodes as equal to null. So two separately parsed but equal nodes are equal here and
			// not there.
			if (ReferenceEquals(a, b)) return true;
			bool aNull = ReferenceEquals(a, null) || a.IsNull;
			var bNode = b as JSONNode;
			bool bNull = b == null || (!ReferenceEquals(bNode, null) && bNode.IsNull);
			if (aNull || bNull) return aNull && bNull;
			if (!ReferenceEquals(bNode, null))
				return a.Tag == bNode.Tag && a.ToString() == bNode.ToString();
			if (b is string) return !a.IsArray && !a.IsObject && a.Value == (string)b;
			if (b is bool) return a.IsBoolean && a.AsBool == (bool)b;
			if (b is int || b is long || b is float || b is double || b is decimal || b is short || b is byte || b is uint || b is ulong)
			{
				double d;
				return (a.IsNumber || a.IsString)
					&& double.TryParse(a.Value, NumberStyles.Float, CultureInfo.InvariantCulture, out d)
					&& d == Convert.ToDouble(b, CultureInfo.InvariantCulture);
			}
			return false;
		}

		public static bool operator !=(JSONNode a, object b) { return !(a == b); }
		public override bool Equals(object obj) { return this == obj; }
		public override int GetHashCode() { return IsNull ? 0 : ToString().GetHashCode(); }
	}

	public class JSONArray : JSONNode
	{
		readonly List<JSONNode> items = new List<JSONNode>();
		public override JSONNodeType Tag { get { return JSONNodeType.Array; } }
		public override int Count { get { return items.Count; } }
		/// <summary>The JSON text, so `"text" + node` (which goes through the string conversion) shows it.</summary>
		public override string Value { get { return ToString(); } }
		public override IEnumerable<JSONNode> Children { get { return items.ToArray(); } }

		public override JSONNode this[int index]
		{
			get { return index >= 0 && index < items.Count ? items[index] : JSONNull.Missing; }
		}

		public void Add(JSONNode item) { items.Add(item ?? new JSONNull()); }

		internal override void Write(StringBuilder sb)
		{
			sb.Append('[');
			for (int i = 0; i < items.Count; i++)
			{
				if (i > 0) sb.Append(',');
				items[i].Write(sb);
			}
			sb.Append(']');
		}
	}

	/// <summary>SimpleJSON's object node (a global-namespace JSONObject of another library also exists).</summary>
	public class JSONObject : JSONNode
	{
		readonly List<string> order = new List<string>();
		readonly Dictionary<string, JSONNode> fields = new Dictionary<string, JSONNode>();
		public override JSONNodeType Tag { get { return JSONNodeType.Object; } }
		public override int Count { get { return order.Count; } }
		public override string Value { get { return ToString(); } }
		public override IEnumerable<JSONNode> Children { get { return order.Select(k => fields[k]).ToArray(); } }

		public override JSONNode this[string key]
		{
			get { JSONNode n; return key != null && fields.TryGetValue(key, out n) ? n : JSONNull.Missing; }
			set
			{
				if (key == null) return;
				if (!fields.ContainsKey(key)) order.Add(key);
				fields[key] = value ?? new JSONNull();
			}
		}

		public override JSONNode this[int index]
		{
			get { return index >= 0 && index < order.Count ? fields[order[index]] : JSONNull.Missing; }
		}

		internal override void Write(StringBuilder sb)
		{
			sb.Append('{');
			for (int i = 0; i < order.Count; i++)
			{
				if (i > 0) sb.Append(',');
				sb.Append('"').Append(Escape(order[i])).Append("\":");
				fields[order[i]].Write(sb);
			}
			sb.Append('}');
		}
	}

	public class JSONString : JSONNode
	{
		string data;
		public JSONString(string value) { data = value ?? ""; }
		public override JSONNodeType Tag { get { return JSONNodeType.String; } }
		public override string Value { get { return data; } }
		internal override void Write(StringBuilder sb)
		{
			sb.Append('"').Append(Escape(data)).Append('"');
		}
	}

	public class JSONNumber : JSONNode
	{
		double data;
		public JSONNumber(double value) { data = value; }
		public override JSONNodeType Tag { get { return JSONNodeType.Number; } }
		public override double AsDouble { get { return data; } }
		public override bool AsBool { get { return data != 0; } }
		public override string Value
		{
			get { return data.ToString("R", CultureInfo.InvariantCulture); }
		}
		internal override void Write(StringBuilder sb) { sb.Append(Value); }
	}

	public class JSONBool : JSONNode
	{
		bool data;
		public JSONBool(bool value) { data = value; }
		public override JSONNodeType Tag { get { return JSONNodeType.Boolean; } }
		public override bool AsBool { get { return data; } }
		public override double AsDouble { get { return data ? 1 : 0; } }
		public override string Value { get { return data ? "true" : "false"; } }
		internal override void Write(StringBuilder sb) { sb.Append(Value); }
	}

	public class JSONNull : JSONNode
	{
		/// <summary>What a missing key or index gives: a null node whose own indexers give null nodes again.</summary>
		internal static readonly JSONNull Missing = new JSONNull();
		/// <summary>
		/// Value stays empty here, unlike SimpleJSON, where a null node's Value is the text null.
		/// </summary>
		public override JSONNodeType Tag { get { return JSONNodeType.NullValue; } }
		public override bool AsBool { get { return false; } }
		internal override void Write(StringBuilder sb) { sb.Append("null"); }
	}

	public static class JSON
	{
		/// <summary>
		/// Parses JSON text. Lenient, as the scripts need it: empty or missing text gives a null node,
		/// and text that is not JSON (a bare session token, say) gives a string node of the trimmed text.
		/// </summary>
		public static JSONNode Parse(string text)
		{
			if (string.IsNullOrWhiteSpace(text)) return new JSONNull();
			try
			{
				var p = new Parser(text);
				var node = p.ParseValue();
				p.SkipSpace();
				if (p.pos != text.Length) throw new FormatException("trailing text");
				return node;
			}
			catch (FormatException)
			{
				return new JSONString(text.Trim());
			}
		}

		class Parser
		{
			readonly string s;
			internal int pos;
			internal Parser(string text) { s = text; }

			internal void SkipSpace() { while (pos < s.Length && char.IsWhiteSpace(s[pos])) pos++; }

			char Next()
			{
				SkipSpace();
				if (pos >= s.Length) throw new FormatException("unexpected end");
				return s[pos];
			}

			void Expect(char c)
			{
				if (Next() != c) throw new FormatException("expected " + c + " at " + pos);
				pos++;
			}

			internal JSONNode ParseValue()
			{
				char c = Next();
				switch (c)
				{
					case '{':
					{
						pos++;
						var obj = new JSONObject();
						if (Next() == '}') { pos++; return obj; }
						while (true)
						{
							if (Next() != '"') throw new FormatException("expected key at " + pos);
							string key = ParseString();
							Expect(':');
							obj[key] = ParseValue();
							char d = Next();
							pos++;
							if (d == '}') return obj;
							if (d != ',') throw new FormatException("expected , or } at " + pos);
						}
					}
					case '[':
					{
						pos++;
						var arr = new JSONArray();
						if (Next() == ']') { pos++; return arr; }
						while (true)
						{
							arr.Add(ParseValue());
							char d = Next();
							pos++;
							if (d == ']') return arr;
							if (d != ',') throw new FormatException("expected , or ] at " + pos);
						}
					}
					case '"': return new JSONString(ParseString());
					case 't': Word("true"); return new JSONBool(true);
					case 'f': Word("false"); return new JSONBool(false);
					case 'n': Word("null"); return new JSONNull();
					default:
					{
						int start = pos;
						while (pos < s.Length && "+-0123456789.eE".IndexOf(s[pos]) >= 0) pos++;
						double d;
						if (pos == start || !double.TryParse(s.Substring(start, pos - start), NumberStyles.Float, CultureInfo.InvariantCulture, out d))
							throw new FormatException("bad value at " + start);
						return new JSONNumber(d);
					}
				}
			}

			void Word(string w)
			{
				if (string.CompareOrdinal(s, pos, w, 0, w.Length) != 0) throw new FormatException("bad literal at " + pos);
				pos += w.Length;
			}

			string ParseString()
			{
				pos++; // opening quote
				var sb = new StringBuilder();
				while (true)
				{
					if (pos >= s.Length) throw new FormatException("unterminated string");
					char c = s[pos++];
					if (c == '"') return sb.ToString();
					if (c != '\\') { sb.Append(c); continue; }
					if (pos >= s.Length) throw new FormatException("unterminated string");
					char e = s[pos++];
					switch (e)
					{
						case 'n': sb.Append('\n'); break;
						case 'r': sb.Append('\r'); break;
						case 't': sb.Append('\t'); break;
						case 'b': sb.Append('\b'); break;
						case 'f': sb.Append('\f'); break;
						case 'u':
							if (pos + 4 > s.Length) throw new FormatException("bad escape");
							sb.Append((char)int.Parse(s.Substring(pos, 4), NumberStyles.HexNumber, CultureInfo.InvariantCulture));
							pos += 4;
							break;
						default: sb.Append(e); break;
					}
				}
			}
		}
	}
}
