using System;
using System.Text;
using UnityEngine;

/// <summary>
/// Hierarchy and text helpers: finding children by name (directly under a transform, or anywhere
/// below it), setting the layer or scale of a whole hierarchy, making sure a component exists,
/// and filling "{param}" slots of a text.
/// </summary>
public static class NkUtil
{
	/// <summary>
	/// The direct child of the given name.
	/// </summary>
	public static Transform GetChildNoRecursive( Transform parent, string name )
	{
		if ( parent == null )
			return null;

		return parent.Find( name );
	}

	public static GameObject GetChildNoRecursive( GameObject parent, string name )
	{
		if ( parent == null )
			return null;

		Transform child = GetChildNoRecursive( parent.transform, name );
		return child != null ? child.gameObject : null;
	}

	/// <summary>
	/// The child of the given name anywhere below the parent, nearest levels first.
	/// </summary>
	public static Transform GetChild( Transform parent, string name )
	{
		if ( parent == null )
			return null;

		// The children that are there are searched before Find, which on the engine stand-in's
		// placeholder makes a missing child.
		Transform found = GetChildBelow( parent, name );
		return found != null ? found : parent.Find( name );
	}

	static Transform GetChildBelow( Transform parent, string name )
	{
		for ( int i = 0; i < parent.childCount; ++i )
		{
			if ( parent.GetChild( i ).name == name )
				return parent.GetChild( i );
		}

		for ( int i = 0; i < parent.childCount; ++i )
		{
			Transform found = GetChildBelow( parent.GetChild( i ), name );
			if ( found != null )
				return found;
		}

		return null;
	}

	public static GameObject GetChild( GameObject parent, string name )
	{
		if ( parent == null )
			return null;

		Transform child = GetChild( parent.transform, name );
		return child != null ? child.gameObject : null;
	}

	/// <summary>
	/// The first T on the parent or below it.
	/// </summary>
	public static T GetChild<T>( Transform parent ) where T : Component
	{
		if ( parent == null )
			return null;

		return parent.GetComponentInChildren<T>();
	}

	/// <summary>
	/// The first child below the parent whose name contains the text.
	/// </summary>
	public static Transform GetChildContains( Transform parent, string text )
	{
		if ( parent == null )
			return null;

		for ( int i = 0; i < parent.childCount; ++i )
		{
			Transform child = parent.GetChild( i );
			if ( child.name.Contains( text ) )
				return child;

			Transform found = GetChildContains( child, text );
			if ( found != null )
				return found;
		}

		return null;
	}

	/// <summary>
	/// As GetChildContains, comparing the names and the text in lower case.
	/// </summary>
	public static Transform GetChildContainsToLower( Transform parent, string text )
	{
		if ( parent == null )
			return null;

		string lower = text.ToLower();
		for ( int i = 0; i < parent.childCount; ++i )
		{
			Transform child = parent.GetChild( i );
			if ( child.name.ToLower().Contains( lower ) )
				return child;

			Transform found = GetChildContainsToLower( child, text );
			if ( found != null )
				return found;
		}

		return null;
	}

	public static void SetAllChildLayer( GameObject go, int layer )
	{
		if ( go == null )
			return;

		SetAllChildLayer( go.transform, layer );
	}

	/// <summary>
	/// Puts go and its children on layer, but for the children that are on exceptLayer (their 3D
	/// parts that another camera draws).
	/// </summary>
	public static void SetAllChildLayer( GameObject go, int layer, int exceptLayer )
	{
		if ( go == null )
			return;

		SetAllChildLayer( go.transform, layer, exceptLayer );
	}

	private static void SetAllChildLayer( Transform trans, int layer, int exceptLayer )
	{
		if ( trans.gameObject.layer != exceptLayer )
		{
			trans.gameObject.layer = layer;
		}
		for ( int i = 0; i < trans.childCount; ++i )
		{
			SetAllChildLayer( trans.GetChild( i ), layer, exceptLayer );
		}
	}

	public static void SetAllChildLayer( Transform trans, int layer )
	{
		if ( trans == null )
			return;

		trans.gameObject.layer = layer;
		for ( int i = 0; i < trans.childCount; ++i )
		{
			SetAllChildLayer( trans.GetChild( i ), layer );
		}
	}

	/// <summary>
	/// Gives the object and everything below it a uniform local scale.
	/// </summary>
	public static void SetAllChildScale( GameObject go, float scale )
	{
		if ( go == null )
			return;

		SetAllChildScale( go.transform, scale );
	}

	static void SetAllChildScale( Transform trans, float scale )
	{
		trans.localScale = new Vector3( scale, scale, scale );
		for ( int i = 0; i < trans.childCount; ++i )
		{
			SetAllChildScale( trans.GetChild( i ), scale );
		}
	}

	/// <summary>
	/// The T on the object, added first if it has none.
	/// </summary>
	public static T GuarranteeComponent<T>( GameObject go ) where T : Component
	{
		if ( go == null )
			return null;

		T component = go.GetComponent<T>();
		if ( component == null )
			component = go.AddComponent<T>();

		return component;
	}

	/// <summary>
	/// result = args[0] with each "{name}" slot filled: args continue as name, value pairs.
	/// For example ("Lv.{param}", "param", 3) gives "Lv.3".
	/// </summary>
	public static void TextRePlaceParam( ref string result, params object[] args )
	{
		if ( args == null || args.Length == 0 )
			return;

		StringBuilder text = new StringBuilder( args[0] != null ? args[0].ToString() : string.Empty );
		for ( int i = 1; i + 1 < args.Length; i += 2 )
		{
			string name = args[i] != null ? args[i].ToString() : string.Empty;
			string value = args[i + 1] != null ? args[i + 1].ToString() : string.Empty;
			text.Replace( "{" + name + "}", value );
		}

		result = text.ToString();
	}

	/// <summary>
	/// "hh:mm" (or plain minutes) to minutes; for example "01:30" gives 90.
	/// </summary>
	public static int StrTimeToMinTime( string strTime )
	{
		if ( string.IsNullOrEmpty( strTime ) )
			return 0;

		string[] parts = strTime.Trim().Split( ':' );
		int minutes = 0;
		if ( parts.Length >= 2 )
		{
			minutes = int.Parse( parts[0] ) * 60 + int.Parse( parts[1] );
		}
		else
		{
			minutes = int.Parse( parts[0] );
		}

		return minutes;
	}
}
