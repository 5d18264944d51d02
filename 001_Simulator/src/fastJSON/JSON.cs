/*
 * Reading runs text → JsonParser.Decode → ConvertValue, which walks the parsed tree of
 * dictionaries, lists and scalars and turns each node into the requested type, recursing into
 * elements, dictionary values and members; Reflection supplies each type's kind, element types and
 * setters. Writing is handed whole to JSONSerializer. The reader accepts the writer's forms: enum
 * names, base64 byte arrays, "$type" tags and {"k","v"} pair arrays.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

namespace fastJSON
{
	/// <summary>
	/// Writes objects as JSON text and reads them back into typed objects. An object written with
	/// "$type" (see JSONParameters.UseExtensions) reads back as that type, so lists of interfaces
	/// keep their classes.
	/// </summary>
	public static class JSON
	{
		/// <summary>
		/// The settings used when a call gives none.
		/// </summary>
		public static JSONParameters Parameters = new JSONParameters();

		public static string ToNiceJSON(object obj)
		{
			return ToNiceJSON(obj, Parameters);
		}

		public static string ToNiceJSON(object obj, JSONParameters param)
		{
			return new JSONSerializer(param).ConvertToJSON(obj);
		}

		public static T ToObject<T>(string json)
		{
			return (T)ToObject(json, typeof(T));
		}

		public static object ToObject(string json, Type type)
		{
			return ConvertValue(new JsonParser(json).Decode(), type);
		}

		private static object ConvertValue(object value, Type type)
		{
			if (value == null)
			{
				// JSON null gives the default of a non-nullable value type (0 for int, false for
				// bool) and null for anything else.
				return type.IsValueType && Nullable.GetUnderlyingType(type) == null ? Activator.CreateInstance(type) : null;
			}
			Dictionary<string, object> table = value as Dictionary<string, object>;
			object typeName;
			// A "$type" tag overrides the type the caller asked for, so an element declared as an
			// interface reads back as the class that was written.
			if (table != null && table.TryGetValue("$type", out typeName))
			{
				type = Reflection.Instance.GetTypeFromCache((string)typeName);
			}
			// With object as the target the parsed node is returned unconverted.
			if (type == typeof(object))
			{
				return value;
			}

			myPropInfo info = Reflection.Instance.CreateMyProp(type, null);
			switch (info.Type)
			{
			case myPropInfoType.Int:
				// Number conversions use the invariant culture, so text such as "1.5" never
				// depends on the machine's locale.
				return Convert.ToInt32(value, CultureInfo.InvariantCulture);
			case myPropInfoType.Long:
				return Convert.ToInt64(value, CultureInfo.InvariantCulture);
			case myPropInfoType.String:
				return Convert.ToString(value, CultureInfo.InvariantCulture);
			case myPropInfoType.Bool:
				return Convert.ToBoolean(value, CultureInfo.InvariantCulture);
			case myPropInfoType.DateTime:
				return DateTime.Parse((string)value, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
			case myPropInfoType.Enum:
				// Accepts both the name the serializer writes and a plain number.
				if (value is string)
				{
					return Enum.Parse(type, (string)value);
				}
				return Enum.ToObject(type, Convert.ToInt64(value, CultureInfo.InvariantCulture));
			case myPropInfoType.Guid:
				return new Guid((string)value);
			case myPropInfoType.ByteArray:
				return Convert.FromBase64String((string)value);
			case myPropInfoType.Array:
				{
					List<object> list = (List<object>)value;
					// info.bt is the element type; each item converts recursively, so an int[][]
					// fills inner arrays too.
					Array array = Array.CreateInstance(info.bt, list.Count);
					for (int i = 0; i < list.Count; i++)
					{
						array.SetValue(ConvertValue(list[i], info.bt), i);
					}
					return array;
				}
			case myPropInfoType.StringKeyDictionary:
				{
					// Needs table to be non-null, i.e. the JSON node must be an object; each value
					// converts to the dictionary's value type.
					IDictionary dic = (IDictionary)Reflection.Instance.FastCreateInstance(type);
					foreach (KeyValuePair<string, object> kv in table)
					{
						dic[kv.Key] = ConvertValue(kv.Value, info.bt);
					}
					return dic;
				}
			case myPropInfoType.Dictionary:
				{
					IDictionary dic = (IDictionary)Reflection.Instance.FastCreateInstance(type);
					// Other keys come as an array of {"k","v"} objects, the form the serializer
					// writes; k converts to the key type and v to the value type.
					foreach (object o in (List<object>)value)
					{
						Dictionary<string, object> pair = (Dictionary<string, object>)o;
						dic[ConvertValue(pair["k"], info.GenericTypes[0])] = ConvertValue(pair["v"], info.bt);
					}
					return dic;
				}
			}

			// When Reflection reports a different type to convert through, the value is converted
			// again as that type.
			if (info.changeType != type)
			{
				return ConvertValue(value, info.changeType);
			}
			if (type.IsPrimitive || type == typeof(decimal))
			{
				// A char was written as a one-character string, so its first character is taken.
				if (type == typeof(char))
				{
					return ((string)value)[0];
				}
				return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
			}
			// A collection other than an array: a new instance is filled item by item, each
			// converted to the element type.
			if (info.bt != null && value is List<object>)
			{
				IList list = (IList)Reflection.Instance.FastCreateInstance(type);
				foreach (object o in (List<object>)value)
				{
					list.Add(ConvertValue(o, info.bt));
				}
				return list;
			}
			if (table != null)
			{
				return ParseObject(table, type);
			}
			// A value already of the wanted type passes through; anything else cannot be read and
			// throws.
			if (type.IsInstanceOfType(value))
			{
				return value;
			}
			throw new Exception(string.Format("fastJSON: cannot read {0} as {1}", value, type));
		}

		/// <summary>
		/// Members the type does not have are skipped; members the text lacks keep the values the
		/// constructor gave them.
		/// </summary>
		private static object ParseObject(Dictionary<string, object> table, Type type)
		{
			object obj = Reflection.Instance.FastCreateInstance(type);
			Dictionary<string, myPropInfo> props = Reflection.Instance.Getproperties(type);
			foreach (KeyValuePair<string, object> kv in table)
			{
				myPropInfo p;
				if (props.TryGetValue(kv.Key, out p) && p.CanWrite)
				{
					// The setter's return value replaces obj, so the object returned is whatever
					// the setter hands back.
					obj = p.setter(obj, ConvertValue(kv.Value, p.pt));
				}
			}
			return obj;
		}
	}
}
