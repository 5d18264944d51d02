using System;
using System.Reflection;

/// <summary>
/// Reads the object name an enum member carries in its eStr attribute. A member without the
/// attribute gives its own name.
/// </summary>
public static class eString
{
	public static string Get<T>(T value) where T : struct, IConvertible
	{
		string name = value.ToString();
		FieldInfo field = typeof(T).GetField(name, BindingFlags.Public | BindingFlags.Static);
		if (field == null)
			return name;

		object[] attrs = field.GetCustomAttributes(typeof(eStr), false);
		if (attrs.Length == 0)
			return name;

		return ((eStr)attrs[0]).Value;
	}
}
