using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// The settings a build was made with, read from the text resource "buildsettings": one
/// "Applier.field = value" line each (for example "BS_PlayerSettings.bundleVersion = 1313"),
/// '#' starting a comment. GetApplier&lt;T&gt; gives the T holding the fields of that applier.
/// </summary>
public class NBuildSettings
{
	public const string RESOURCE_NAME = "buildsettings";

	private static NBuildSettings s_kInstance = null;

	private Dictionary<Type, object> m_kAppliers = new Dictionary<Type, object>();
	private Dictionary<string, Dictionary<string, string>> m_kValues = new Dictionary<string, Dictionary<string, string>>();

	public static NBuildSettings Instance
	{
		get
		{
			if ( s_kInstance == null )
			{
				s_kInstance = new NBuildSettings();
				s_kInstance.Load();
			}
			return s_kInstance;
		}
	}

	private NBuildSettings()
	{
	}

	private void Load()
	{
		TextAsset kText = Resources.Load( RESOURCE_NAME, typeof(TextAsset) ) as TextAsset;
		if ( kText == null || string.IsNullOrEmpty( kText.text ) )
		{
			NDebug.LogError( "NBuildSettings : no build settings ({0})", RESOURCE_NAME );
			return;
		}

		foreach ( string strRawLine in kText.text.Split( '\n' ) )
		{
			string strLine = strRawLine.Trim();
			if ( strLine.Length == 0 || strLine.StartsWith( "#" ) )
				continue;

			int iEqual = strLine.IndexOf( '=' );
			int iDot = strLine.IndexOf( '.' );
			if ( iEqual < 0 || iDot < 0 || iDot > iEqual )
				continue;

			string strApplier = strLine.Substring( 0, iDot ).Trim();
			string strField = strLine.Substring( iDot + 1, iEqual - iDot - 1 ).Trim();
			string strValue = strLine.Substring( iEqual + 1 ).Trim();

			Dictionary<string, string> kFields = null;
			if ( !m_kValues.TryGetValue( strApplier, out kFields ) )
			{
				kFields = new Dictionary<string, string>();
				m_kValues.Add( strApplier, kFields );
			}
			kFields[strField] = strValue;
		}
	}

	/// <summary>
	/// The applier of type T, its public fields set from the settings; fields the settings do not
	/// name keep their defaults.
	/// </summary>
	public T GetApplier<T>() where T : class, new()
	{
		object kApplier = null;
		if ( m_kAppliers.TryGetValue( typeof(T), out kApplier ) )
			return (T)kApplier;

		T kNew = new T();
		Dictionary<string, string> kFields = null;
		if ( m_kValues.TryGetValue( typeof(T).Name, out kFields ) )
		{
			foreach ( KeyValuePair<string, string> kPair in kFields )
			{
				FieldInfo kField = typeof(T).GetField( kPair.Key, BindingFlags.Public | BindingFlags.Instance );
				if ( kField == null )
				{
					NDebug.LogWarning( "NBuildSettings : {0} has no field {1}", typeof(T).Name, kPair.Key );
					continue;
				}

				kField.SetValue( kNew, Convert.ChangeType( kPair.Value, kField.FieldType ) );
			}
		}

		m_kAppliers.Add( typeof(T), kNew );
		return kNew;
	}
}
