using System;

/// <summary>
/// The name an enum value stands for ([eStr("TopLeft")]): the name of the scene object or
/// control that the value picks.
/// </summary>
[AttributeUsage( AttributeTargets.Field, AllowMultiple = false )]
public class eStrAttribute : Attribute
{
	private readonly string m_strValue;

	public eStrAttribute( string strValue )
	{
		m_strValue = strValue;
	}

	public string Value
	{
		get { return m_strValue; }
	}
}
