using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using EventTriggerSystem;

/// <summary>
/// The event triggers of a quest battle, of QuestManager: read from the quest's trigger file
/// ("ndt/questtrigger/{code}.txt" under the data folder). "[Trigger] name" starts a trigger; each
/// line after it is one item, its class name (Event_*, State_*, Action_*) then its fields as
/// name=value, separated by tabs. Lines starting with '#' are notes.
/// </summary>
public partial class QuestManager
{
	public const string TRIGGER_FOLDER = "ndt/questtrigger/";

	/// <summary>
	/// Drops the triggers running and starts those of the quest (code "ppp.gg.kkk"); false when the
	/// quest has no trigger file.
	/// </summary>
	public bool LoadEventTrigger( string code )
	{
		foreach ( EventTrigger kOld in new List<EventTrigger>( EventTriggerManager.Instance.Triggers ) )
			EventTriggerManager.Instance.RemoveTrigger( kOld );

		string path = TsLoader.GetDataFilePath( TRIGGER_FOLDER + code + ".txt" );
		if ( string.IsNullOrEmpty( code ) || !File.Exists( path ) )
		{
			NDebug.Log( "[Quest] no event triggers for {0}", code );
			return false;
		}

		List<EventTrigger> kTriggers = ParseEventTriggers( File.ReadAllLines( path ) );
		foreach ( EventTrigger kTrigger in kTriggers )
			EventTriggerManager.Instance.AddTrigger( kTrigger );
		NDebug.Log( "[Quest] {0} event triggers for {1}", kTriggers.Count, code );
		return true;
	}

	/// <summary>
	/// The triggers of the lines of a trigger file; an item of an unknown class, or a field it has
	/// not, is logged and left out.
	/// </summary>
	public static List<EventTrigger> ParseEventTriggers( IEnumerable<string> lines )
	{
		List<EventTrigger> kTriggers = new List<EventTrigger>();
		EventTrigger kCurrent = null;
		foreach ( string line in lines )
		{
			string text = line.Trim();
			if ( text.Length == 0 || text.StartsWith( "#" ) )
				continue;

			if ( text.StartsWith( "[Trigger]" ) )
			{
				kCurrent = new EventTrigger( text.Substring( "[Trigger]".Length ).Trim() );
				kTriggers.Add( kCurrent );
				continue;
			}
			if ( kCurrent == null )
				continue;

			TriggerItem kItem = MakeTriggerItem( text.Split( '\t' ) );
			if ( kItem != null )
				kCurrent.AddItem( kItem );
		}
		return kTriggers;
	}

	static TriggerItem MakeTriggerItem( string[] parts )
	{
		string strClass = parts[0].Trim();
		Type kType = typeof( QuestManager ).Assembly.GetType( strClass ) ?? typeof( QuestManager ).Assembly.GetType( "EventTriggerSystem." + strClass );
		if ( kType == null || !typeof( TriggerItem ).IsAssignableFrom( kType ) || kType.IsAbstract )
		{
			NDebug.LogWarning( "[Quest] unknown trigger item {0}", strClass );
			return null;
		}

		TriggerItem kItem = (TriggerItem)UnityEngine.ScriptableObject.CreateInstance( kType );
		for ( int i = 1; i < parts.Length; ++i )
		{
			int eq = parts[i].IndexOf( '=' );
			if ( eq <= 0 )
				continue;

			string strName = parts[i].Substring( 0, eq ).Trim();
			string strValue = parts[i].Substring( eq + 1 ).Trim();
			FieldInfo kField = kType.GetField( strName, BindingFlags.Public | BindingFlags.Instance );
			if ( kField == null )
			{
				NDebug.LogWarning( "[Quest] {0} has no field {1}", strClass, strName );
				continue;
			}

			object value = kField.FieldType.IsEnum
				? Enum.Parse( kField.FieldType, strValue, true )
				: Convert.ChangeType( strValue, kField.FieldType, System.Globalization.CultureInfo.InvariantCulture );
			kField.SetValue( kItem, value );
		}
		return kItem;
	}
}
