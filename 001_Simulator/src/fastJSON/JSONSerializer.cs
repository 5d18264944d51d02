/*
 * Writes one value as indented JSON by recursing through WriteValue, which picks a form from the
 * runtime type and calls WriteObject, WriteDictionary or WriteArray for containers, which call
 * WriteValue again for each member or element. The declared type passed along lets WriteObject
 * decide whether a "$type" tag is needed. _indent is shared state: each container raises it before
 * its entries and lowers it before its closing line, and NewLine turns it into tabs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace fastJSON
{
	/// <summary>
	/// Writes one value as indented JSON. Objects give their public fields and read/write
	/// properties (see Reflection); enums are written by name, byte arrays in base64, dictionaries
	/// with string keys as objects and other dictionaries as arrays of {"k", "v"} pairs.
	/// </summary>
	internal sealed class JSONSerializer
	{
		private readonly StringBuilder _output = new StringBuilder();

		private readonly JSONParameters _params;

		private int _indent;

		public JSONSerializer(JSONParameters param)
		{
			_params = param;
		}

		public string ConvertToJSON(object obj)
		{
			// The root is declared as object, so a root of any other class is tagged with "$type"
			// when UseExtensions is set.
			WriteValue(obj, typeof(object));
			return _output.ToString();
		}

		private void WriteValue(object obj, Type declared)
		{
			if (obj == null)
			{
				_output.Append("null");
				return;
			}
			Type t = obj.GetType();
			// Order matters: string comes before IEnumerable because a string is enumerable; bool
			// comes before IsPrimitive so it writes true rather than True; byte[] and IDictionary
			// come before IEnumerable so they get their own forms instead of plain arrays.
			if (obj is string || obj is char)
			{
				WriteString(obj.ToString());
			}
			else if (obj is bool)
			{
				_output.Append((bool)obj ? "true" : "false");
			}
			else if (t.IsEnum)
			{
				WriteString(obj.ToString());
			}
			else if (obj is float)
			{
				// "R" with the invariant culture gives text that parses back to the same number
				// and always uses '.' as the decimal point, e.g. 0.1 is written as 0.1.
				_output.Append(((float)obj).ToString("R", CultureInfo.InvariantCulture));
			}
			else if (obj is double)
			{
				_output.Append(((double)obj).ToString("R", CultureInfo.InvariantCulture));
			}
			else if (t.IsPrimitive || obj is decimal)
			{
				_output.Append(Convert.ToString(obj, CultureInfo.InvariantCulture));
			}
			else if (obj is DateTime)
			{
				WriteString(((DateTime)obj).ToString("o", CultureInfo.InvariantCulture));
			}
			else if (obj is Guid)
			{
				WriteString(obj.ToString());
			}
			else if (obj is byte[])
			{
				WriteString(Convert.ToBase64String((byte[])obj));
			}
			else if (obj is IDictionary)
			{
				WriteDictionary((IDictionary)obj, t);
			}
			else if (obj is IEnumerable)
			{
				// Items of arrays and single-argument generics get their element type as declared
				// type; items of any other collection are declared as object, so each object item
				// is tagged with "$type" when extensions are on.
				Type element = typeof(object);
				if (t.IsArray)
				{
					element = t.GetElementType();
				}
				else if (t.IsGenericType && t.GetGenericArguments().Length == 1)
				{
					element = t.GetGenericArguments()[0];
				}
				WriteArray((IEnumerable)obj, element);
			}
			else
			{
				WriteObject(obj, t, declared);
			}
		}

		private void WriteObject(object obj, Type t, Type declared)
		{
			Getters[] getters = Reflection.Instance.GetGetters(t);
			Dictionary<string, myPropInfo> props = Reflection.Instance.Getproperties(t);
			// A tag is written only when the runtime class differs from the declared one, e.g. a
			// subclass stored in a field of its base type.
			bool writeType = _params.UseExtensions && t != declared;
			// With no members and no tag the object is written compactly as {}.
			if (getters.Length == 0 && !writeType)
			{
				_output.Append("{}");
				return;
			}
			_output.Append('{');
			_indent++;
			bool first = true;
			if (writeType)
			{
				WriteName("$type", ref first);
				WriteString(t.AssemblyQualifiedName);
			}
			for (int i = 0; i < getters.Length; i++)
			{
				WriteName(getters[i].Name, ref first);
				// Each getter name must also be a key of Getproperties(t); the member's declared
				// type is passed on so nested values are tagged only when they differ from it.
				WriteValue(getters[i].Getter(obj), props[getters[i].Name].pt);
			}
			// Lowered before the closing line so the brace aligns with the line that opened it.
			_indent--;
			NewLine();
			_output.Append('}');
		}

		private void WriteDictionary(IDictionary dic, Type t)
		{
			Type[] args = t.IsGenericType ? t.GetGenericArguments() : new Type[] { typeof(object), typeof(object) };
			if (dic.Count == 0)
			{
				// An empty dictionary keeps the shape the reader expects for its key type: {} for
				// string keys, [] for others.
				_output.Append(args[0] == typeof(string) ? "{}" : "[]");
				return;
			}
			bool first = true;
			if (args[0] == typeof(string))
			{
				_output.Append('{');
				_indent++;
				foreach (DictionaryEntry e in dic)
				{
					WriteName((string)e.Key, ref first);
					WriteValue(e.Value, args[1]);
				}
				_indent--;
				NewLine();
				_output.Append('}');
				return;
			}
			// Other keys cannot be JSON names, so Dictionary<int,string> {1:"a"} becomes [ { "k" :
			// 1, "v" : "a" } ].
			_output.Append('[');
			_indent++;
			foreach (DictionaryEntry e in dic)
			{
				if (!first)
				{
					_output.Append(',');
				}
				first = false;
				NewLine();
				_output.Append('{');
				_indent++;
				bool firstPair = true;
				WriteName("k", ref firstPair);
				WriteValue(e.Key, args[0]);
				WriteName("v", ref firstPair);
				WriteValue(e.Value, args[1]);
				_indent--;
				NewLine();
				_output.Append('}');
			}
			_indent--;
			NewLine();
			_output.Append(']');
		}

		private void WriteArray(IEnumerable array, Type element)
		{
			bool first = true;
			_output.Append('[');
			_indent++;
			foreach (object o in array)
			{
				if (!first)
				{
					_output.Append(',');
				}
				first = false;
				NewLine();
				WriteValue(o, element);
			}
			_indent--;
			// An empty collection writes [] with no line break inside.
			if (!first)
			{
				NewLine();
			}
			_output.Append(']');
		}

		private void WriteName(string name, ref bool first)
		{
			// Every entry after the first is preceded by a comma, and each starts on its own line.
			if (!first)
			{
				_output.Append(',');
			}
			first = false;
			NewLine();
			WriteString(name);
			_output.Append(" : ");
		}

		private void NewLine()
		{
			// CRLF followed by one tab per nesting level.
			_output.Append("\r\n");
			_output.Append('\t', _indent);
		}

		private void WriteString(string s)
		{
			_output.Append('"');
			foreach (char c in s)
			{
				switch (c)
				{
				case '"': _output.Append("\\\""); break;
				case '\\': _output.Append("\\\\"); break;
				case '\n': _output.Append("\\n"); break;
				case '\r': _output.Append("\\r"); break;
				case '\t': _output.Append("\\t"); break;
				case '\b': _output.Append("\\b"); break;
				case '\f': _output.Append("\\f"); break;
				default:
					if (c < ' ')
					{
						_output.Append("\\u").Append(((int)c).ToString("x4", CultureInfo.InvariantCulture));
					}
					else
					{
						_output.Append(c);
					}
					break;
				}
			}
			_output.Append('"');
		}
	}
}
