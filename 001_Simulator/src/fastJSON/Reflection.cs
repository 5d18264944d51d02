using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Xml.Serialization;

namespace fastJSON
{
	/// <summary>
	/// Reads and caches, per type, the members that JSON writes and reads: public instance fields and
	/// public read/write properties, without indexers and without members marked JsonIgnore or
	/// XmlIgnore.
	/// </summary>
	internal sealed class Reflection
	{
		public static readonly Reflection Instance = new Reflection();

		/// <summary>
		/// Sets one member and gives the target back; a struct target is boxed, so the box that comes
		/// back holds the change.
		/// </summary>
		public delegate object GenericSetter(object target, object value);

		public delegate object GenericGetter(object obj);

		private readonly SafeDictionary<Type, Getters[]> _getterscache = new SafeDictionary<Type, Getters[]>();

		private readonly SafeDictionary<Type, Dictionary<string, myPropInfo>> _propertycache = new SafeDictionary<Type, Dictionary<string, myPropInfo>>();

		private readonly SafeDictionary<string, Type> _typecache = new SafeDictionary<string, Type>();

		private Reflection()
		{
		}

		public Getters[] GetGetters(Type type)
		{
			Getters[] val;
			if (_getterscache.TryGetValue(type, out val))
			{
				return val;
			}
			List<Getters> list = new List<Getters>();
			foreach (MemberInfo m in GetMembers(type))
			{
				Getters g = new Getters();
				g.Name = m.Name;
				g.lcName = m.Name.ToLowerInvariant();
				g.Getter = CreateGetter(m);
				list.Add(g);
			}
			val = list.ToArray();
			_getterscache.Add(type, val);
			return val;
		}

		public Dictionary<string, myPropInfo> Getproperties(Type type)
		{
			Dictionary<string, myPropInfo> val;
			if (_propertycache.TryGetValue(type, out val))
			{
				return val;
			}
			val = new Dictionary<string, myPropInfo>();
			foreach (MemberInfo m in GetMembers(type))
			{
				Type t = m is FieldInfo ? ((FieldInfo)m).FieldType : ((PropertyInfo)m).PropertyType;
				myPropInfo d = CreateMyProp(t, m.Name);
				d.setter = CreateSetter(m);
				d.getter = CreateGetter(m);
				d.CanWrite = true;
				val[m.Name] = d;
			}
			_propertycache.Add(type, val);
			return val;
		}

		/// <summary>
		/// Describes a value of type t: its kind, its element type (bt) for arrays, lists and
		/// dictionaries, and its underlying type (changeType) for enums and nullables.
		/// </summary>
		public myPropInfo CreateMyProp(Type t, string name)
		{
			myPropInfo d = new myPropInfo();
			d.Name = name;
			d.pt = t;
			d.IsClass = t.IsClass;
			d.IsValueType = t.IsValueType;
			d.IsGenericType = t.IsGenericType;
			d.IsStruct = t.IsValueType && !t.IsPrimitive && !t.IsEnum && t != typeof(decimal);
			d.changeType = Nullable.GetUnderlyingType(t) ?? t;
			if (d.IsGenericType)
			{
				d.GenericTypes = t.GetGenericArguments();
			}

			if (t == typeof(int)) d.Type = myPropInfoType.Int;
			else if (t == typeof(long)) d.Type = myPropInfoType.Long;
			else if (t == typeof(string)) d.Type = myPropInfoType.String;
			else if (t == typeof(bool)) d.Type = myPropInfoType.Bool;
			else if (t == typeof(DateTime)) d.Type = myPropInfoType.DateTime;
			else if (t.IsEnum) d.Type = myPropInfoType.Enum;
			else if (t == typeof(Guid)) d.Type = myPropInfoType.Guid;
			else if (t == typeof(byte[])) d.Type = myPropInfoType.ByteArray;
			else if (t.IsArray)
			{
				d.Type = myPropInfoType.Array;
				d.bt = t.GetElementType();
			}
			else if (d.IsGenericType && typeof(IDictionary).IsAssignableFrom(t) && d.GenericTypes.Length == 2)
			{
				d.Type = d.GenericTypes[0] == typeof(string) ? myPropInfoType.StringKeyDictionary : myPropInfoType.Dictionary;
				d.bt = d.GenericTypes[1];
			}
			else
			{
				d.Type = myPropInfoType.Unknown;
				if (d.IsGenericType && typeof(IList).IsAssignableFrom(t))
				{
					d.bt = d.GenericTypes[0];
				}
			}
			return d;
		}

		/// <summary>
		/// Resolves an assembly-qualified name. The assembly named in the text is taken when it is
		/// loaded; otherwise the type is looked for in every loaded assembly, so data written by
		/// another build of the game still reads back.
		/// </summary>
		public Type GetTypeFromCache(string typename)
		{
			Type val;
			if (_typecache.TryGetValue(typename, out val))
			{
				return val;
			}
			val = Type.GetType(typename, FindAssembly, FindType, false);
			if (val == null)
			{
				throw new Exception("fastJSON: cannot find type " + typename);
			}
			_typecache.Add(typename, val);
			return val;
		}

		/// <summary>
		/// Makes an instance through the type's parameterless constructor (public or not).
		/// </summary>
		public object FastCreateInstance(Type objtype)
		{
			return Activator.CreateInstance(objtype, true);
		}

		private static Assembly FindAssembly(AssemblyName name)
		{
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				if (a.GetName().Name == name.Name)
				{
					return a;
				}
			}
			return typeof(Reflection).Assembly;
		}

		private static Type FindType(Assembly assembly, string name, bool ignoreCase)
		{
			Type t = assembly != null ? assembly.GetType(name, false, ignoreCase) : Type.GetType(name, false, ignoreCase);
			if (t != null)
			{
				return t;
			}
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				t = a.GetType(name, false, ignoreCase);
				if (t != null)
				{
					return t;
				}
			}
			return null;
		}

		private static List<MemberInfo> GetMembers(Type type)
		{
			List<MemberInfo> list = new List<MemberInfo>();
			foreach (FieldInfo f in type.GetFields(BindingFlags.Public | BindingFlags.Instance))
			{
				if (!IsIgnored(f))
				{
					list.Add(f);
				}
			}
			foreach (PropertyInfo p in type.GetProperties(BindingFlags.Public | BindingFlags.Instance))
			{
				if (p.GetIndexParameters().Length > 0 || p.GetGetMethod() == null || p.GetSetMethod() == null || IsIgnored(p))
				{
					continue;
				}
				list.Add(p);
			}
			return list;
		}

		private static bool IsIgnored(MemberInfo m)
		{
			return m.IsDefined(typeof(JsonIgnoreAttribute), true) || m.IsDefined(typeof(XmlIgnoreAttribute), true);
		}

		private static GenericGetter CreateGetter(MemberInfo m)
		{
			FieldInfo f = m as FieldInfo;
			if (f != null)
			{
				return delegate(object obj) { return f.GetValue(obj); };
			}
			PropertyInfo p = (PropertyInfo)m;
			return delegate(object obj) { return p.GetValue(obj, null); };
		}

		private static GenericSetter CreateSetter(MemberInfo m)
		{
			FieldInfo f = m as FieldInfo;
			if (f != null)
			{
				return delegate(object target, object value) { f.SetValue(target, value); return target; };
			}
			PropertyInfo p = (PropertyInfo)m;
			return delegate(object target, object value) { p.SetValue(target, value, null); return target; };
		}
	}
}
