using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace fastJSON
{
	/// <summary>
	/// Reads JSON text into plain values: Dictionary&lt;string, object&gt; for an object,
	/// List&lt;object&gt; for an array, string, long (whole numbers that fit), double, bool or null.
	/// </summary>
	internal sealed class JsonParser
	{
		private readonly string json;

		/// <summary>
		/// Position of the next unread character. Each Parse method leaves it just past the text it
		/// consumed.
		/// </summary>
		private int index;

		public JsonParser(string json)
		{
			this.json = json;
		}

		/// <summary>
		/// The whole text must be one value. Anything but white space after it throws, so "1 2"
		/// fails.
		/// </summary>
		public object Decode()
		{
			object value = ParseValue();
			SkipWhite();
			if (index < json.Length)
			{
				throw Error("text after the end of the value");
			}
			return value;
		}

		private object ParseValue()
		{
			SkipWhite();
			if (index >= json.Length)
			{
				throw Error("unexpected end of text");
			}
			char c = json[index];
			switch (c)
			{
			case '{':
				return ParseObject();
			case '[':
				return ParseArray();
			case '"':
				return ParseString();
			case 't':
				Expect("true");
				return true;
			case 'f':
				Expect("false");
				return false;
			case 'n':
				Expect("null");
				return null;
			default:
				// Only '-' or a digit starts a number, so a leading '+' or '.' is rejected here
				// even though ParseNumber would collect it.
				if (c == '-' || (c >= '0' && c <= '9'))
				{
					return ParseNumber();
				}
				throw Error("unexpected character '" + c + "'");
			}
		}

		private Dictionary<string, object> ParseObject()
		{
			Dictionary<string, object> table = new Dictionary<string, object>();
			// Steps over the '{' that ParseValue already saw.
			index++;
			SkipWhite();
			if (Peek() == '}')
			{
				index++;
				return table;
			}
			while (true)
			{
				SkipWhite();
				if (Peek() != '"')
				{
					throw Error("a name in quotes expected");
				}
				string name = ParseString();
				SkipWhite();
				if (Peek() != ':')
				{
					throw Error("':' expected");
				}
				index++;
				// A repeated name keeps its last value instead of throwing.
				table[name] = ParseValue();
				SkipWhite();
				char c = Peek();
				// The separator is consumed before it is checked, so the error position is one
				// past the bad character.
				index++;
				if (c == '}')
				{
					return table;
				}
				if (c != ',')
				{
					throw Error("',' or '}' expected");
				}
			}
		}

		private List<object> ParseArray()
		{
			List<object> array = new List<object>();
			index++;
			SkipWhite();
			if (Peek() == ']')
			{
				index++;
				return array;
			}
			while (true)
			{
				array.Add(ParseValue());
				SkipWhite();
				char c = Peek();
				index++;
				if (c == ']')
				{
					return array;
				}
				if (c != ',')
				{
					throw Error("',' or ']' expected");
				}
			}
		}

		private string ParseString()
		{
			index++;
			StringBuilder s = new StringBuilder();
			while (index < json.Length)
			{
				char c = json[index++];
				if (c == '"')
				{
					return s.ToString();
				}
				if (c != '\\')
				{
					s.Append(c);
					continue;
				}
				// A backslash at the very end falls through to the unterminated-string error.
				if (index >= json.Length)
				{
					break;
				}
				c = json[index++];
				switch (c)
				{
				case 'b': s.Append('\b'); break;
				case 'f': s.Append('\f'); break;
				case 'n': s.Append('\n'); break;
				case 'r': s.Append('\r'); break;
				case 't': s.Append('\t'); break;
				case 'u':
					// Fewer than four characters left throws here. A non-hex digit throws a
					// FormatException from int.Parse instead.
					if (index + 4 > json.Length)
					{
						throw Error("bad \\u escape");
					}
					s.Append((char)int.Parse(json.Substring(index, 4), NumberStyles.HexNumber, CultureInfo.InvariantCulture));
					index += 4;
					break;
				// Any other escaped character stands for itself, including '"', '\\' and '/'.
				default: s.Append(c); break;
				}
			}
			throw Error("unterminated string");
		}

		private object ParseNumber()
		{
			int start = index;
			// Collects a run of number characters without checking their order, so "1-2" is taken
			// whole and then fails in double.Parse.
			while (index < json.Length && "+-0123456789.eE".IndexOf(json[index]) >= 0)
			{
				index++;
			}
			string text = json.Substring(start, index - start);
			long l;
			// Whole numbers outside the long range fall back to double. For example,
			// 9223372036854775808 becomes about 9.22E+18.
			if (text.IndexOfAny(new char[] { '.', 'e', 'E' }) < 0 && long.TryParse(text, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out l))
			{
				return l;
			}
			return double.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture);
		}

		private void Expect(string word)
		{
			// The match is case-sensitive, so "True" throws. The character after the word is left
			// for the caller; "truex" fails in Decode.
			if (string.CompareOrdinal(json, index, word, 0, word.Length) != 0)
			{
				throw Error("'" + word + "' expected");
			}
			index += word.Length;
		}

		private char Peek()
		{
			if (index >= json.Length)
			{
				throw Error("unexpected end of text");
			}
			return json[index];
		}

		private void SkipWhite()
		{
			// A byte order mark left at the start of text read from a file counts as white space.
			while (index < json.Length && (char.IsWhiteSpace(json[index]) || json[index] == '\uFEFF'))
			{
				index++;
			}
		}

		private Exception Error(string what)
		{
			return new Exception(string.Format("fastJSON: {0} at {1}", what, index));
		}
	}
}
