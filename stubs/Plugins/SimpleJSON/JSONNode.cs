// Stand-in for SimpleJSON's JSONNode (a single-file JSON parser for Unity): parses real JSON and
// gives back the members the game calls (the string indexer, AsInt, the string conversion and
// ToString as JSON text).
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace SimpleJSON
{
	public class JSONNode
	{
		private enum Kind { Null, Object, Array, String, Number, Bool }

		private Kind m_Kind;

		// The text of a string, number or bool.
		private string m_Value;

		private Dictionary<string, JSONNode> m_Members;

		private List<JSONNode> m_Items;

		/// <summary>
		/// Parses JSON text; malformed text throws.
		/// </summary>
		public static JSONNode Parse(string aJSON)
		{
			int i = 0;
			JSONNode node = ParseValue(aJSON, ref i);
			SkipWhite(aJSON, ref i);
			if (i < aJSON.Length)
			{
				throw new System.FormatException("JSON: text after the end of the value at " + i);
			}
			return node;
		}

		/// <summary>
		/// The member of an object by name. A missing member, or any member of a node that is not an
		/// object, is an empty node: its string is null and AsInt is 0.
		/// </summary>
		public JSONNode this[string aKey]
		{
			get
			{
				JSONNode node;
				if (m_Members != null && m_Members.TryGetValue(aKey, out node))
				{
					return node;
				}
				return new JSONNode();
			}
		}

		/// <summary>
		/// The string, number or bool as text; null for an empty node, an object or an array.
		/// </summary>
		public string Value
		{
			get { return m_Value; }
		}

		/// <summary>
		/// The number (or numeric string) as an int, truncating a fraction; 0 when it is not a number.
		/// </summary>
		public int AsInt
		{
			get
			{
				double d;
				if (m_Value != null && double.TryParse(m_Value, NumberStyles.Float, CultureInfo.InvariantCulture, out d))
				{
					return (int)d;
				}
				return 0;
			}
		}

		public static implicit operator string(JSONNode d)
		{
			return d == null ? null : d.m_Value;
		}

		/// <summary>
		/// The node written back as compact JSON text.
		/// </summary>
		public override string ToString()
		{
			StringBuilder sb = new StringBuilder();
			Write(sb);
			return sb.ToString();
		}

		private void Write(StringBuilder sb)
		{
			switch (m_Kind)
			{
			case Kind.Null:
				sb.Append("null");
				break;
			case Kind.String:
				WriteString(sb, m_Value);
				break;
			case Kind.Number:
			case Kind.Bool:
				sb.Append(m_Value);
				break;
			case Kind.Array:
				sb.Append('[');
				for (int i = 0; i < m_Items.Count; i++)
				{
					if (i > 0)
					{
						sb.Append(',');
					}
					m_Items[i].Write(sb);
				}
				sb.Append(']');
				break;
			case Kind.Object:
				sb.Append('{');
				bool first = true;
				foreach (KeyValuePair<string, JSONNode> kv in m_Members)
				{
					if (!first)
					{
						sb.Append(',');
					}
					first = false;
					WriteString(sb, kv.Key);
					sb.Append(':');
					kv.Value.Write(sb);
				}
				sb.Append('}');
				break;
			}
		}

		private static void WriteString(StringBuilder sb, string s)
		{
			sb.Append('"');
			foreach (char c in s)
			{
				switch (c)
				{
				case '"': sb.Append("\\\""); break;
				case '\\': sb.Append("\\\\"); break;
				case '\n': sb.Append("\\n"); break;
				case '\r': sb.Append("\\r"); break;
				case '\t': sb.Append("\\t"); break;
				default:
					if (c < ' ')
					{
						sb.Append("\\u").Append(((int)c).ToString("x4"));
					}
					else
					{
						sb.Append(c);
					}
					break;
				}
			}
			sb.Append('"');
		}

		private static JSONNode ParseValue(string s, ref int i)
		{
			SkipWhite(s, ref i);
			if (i >= s.Length)
			{
				throw new System.FormatException("JSON: unexpected end of text");
			}
			JSONNode node = new JSONNode();
			char c = s[i];
			if (c == '{')
			{
				node.m_Kind = Kind.Object;
				node.m_Members = new Dictionary<string, JSONNode>();
				i++;
				SkipWhite(s, ref i);
				if (i < s.Length && s[i] == '}')
				{
					i++;
					return node;
				}
				while (true)
				{
					SkipWhite(s, ref i);
					string key = ParseString(s, ref i);
					SkipWhite(s, ref i);
					Expect(s, ref i, ':');
					node.m_Members[key] = ParseValue(s, ref i);
					SkipWhite(s, ref i);
					if (i < s.Length && s[i] == ',')
					{
						i++;
						continue;
					}
					Expect(s, ref i, '}');
					return node;
				}
			}
			if (c == '[')
			{
				node.m_Kind = Kind.Array;
				node.m_Items = new List<JSONNode>();
				i++;
				SkipWhite(s, ref i);
				if (i < s.Length && s[i] == ']')
				{
					i++;
					return node;
				}
				while (true)
				{
					node.m_Items.Add(ParseValue(s, ref i));
					SkipWhite(s, ref i);
					if (i < s.Length && s[i] == ',')
					{
						i++;
						continue;
					}
					Expect(s, ref i, ']');
					return node;
				}
			}
			if (c == '"')
			{
				node.m_Kind = Kind.String;
				node.m_Value = ParseString(s, ref i);
				return node;
			}
			int start = i;
			while (i < s.Length && (char.IsLetterOrDigit(s[i]) || s[i] == '-' || s[i] == '+' || s[i] == '.'))
			{
				i++;
			}
			string word = s.Substring(start, i - start);
			double d;
			if (word == "true" || word == "false")
			{
				node.m_Kind = Kind.Bool;
				node.m_Value = word;
			}
			else if (word == "null")
			{
				node.m_Kind = Kind.Null;
			}
			else if (double.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out d))
			{
				node.m_Kind = Kind.Number;
				node.m_Value = word;
			}
			else
			{
				throw new System.FormatException("JSON: unexpected '" + word + "' at " + start);
			}
			return node;
		}

		private static string ParseString(string s, ref int i)
		{
			Expect(s, ref i, '"');
			StringBuilder sb = new StringBuilder();
			while (i < s.Length)
			{
				char c = s[i++];
				if (c == '"')
				{
					return sb.ToString();
				}
				if (c != '\\' || i >= s.Length)
				{
					sb.Append(c);
					continue;
				}
				c = s[i++];
				switch (c)
				{
				case 'n': sb.Append('\n'); break;
				case 'r': sb.Append('\r'); break;
				case 't': sb.Append('\t'); break;
				case 'b': sb.Append('\b'); break;
				case 'f': sb.Append('\f'); break;
				case 'u':
					sb.Append((char)int.Parse(s.Substring(i, 4), NumberStyles.HexNumber, CultureInfo.InvariantCulture));
					i += 4;
					break;
				default: sb.Append(c); break;
				}
			}
			throw new System.FormatException("JSON: unterminated string");
		}

		private static void Expect(string s, ref int i, char c)
		{
			if (i >= s.Length || s[i] != c)
			{
				throw new System.FormatException("JSON: '" + c + "' expected at " + i);
			}
			i++;
		}

		private static void SkipWhite(string s, ref int i)
		{
			while (i < s.Length && char.IsWhiteSpace(s[i]))
			{
				i++;
			}
		}
	}
}
