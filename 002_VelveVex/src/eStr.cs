using System;

/// <summary>
/// Gives an enum member the name of the scene object or child it stands for, e.g.
/// [eStr("lobby_table")] Table. eString.Get reads it back.
/// </summary>
[AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
public class eStr : Attribute
{
	private string m_strValue;

	public eStr(string value)
	{
		m_strValue = value;
	}

	public string Value
	{
		get { return m_strValue; }
	}
}
