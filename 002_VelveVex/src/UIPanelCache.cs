using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Finds the UI panels by name under a UI root once and keeps them, so later look-ups skip the
/// search (a destroyed panel is searched again); opens and closes them by activating their
/// objects. Closing with bRelease destroys the panel instead.
/// </summary>
public static class UIPanelCache
{
	private static Dictionary<string, UIPanel> m_kPanels = new Dictionary<string, UIPanel>();

	public static UIPanel GetPanel( string name, string uiRoot )
	{
		string key = uiRoot + "/" + name;
		UIPanel panel = null;
		if ( m_kPanels.TryGetValue( key, out panel ) && panel != null )
			return panel;

		GameObject root = GameObject.Find( uiRoot );
		if ( root == null )
			return null;

		panel = GetPanel( root, name );
		if ( panel != null )
			m_kPanels[key] = panel;
		else
			m_kPanels.Remove( key );

		return panel;
	}

	/// <summary>
	/// The panel of the given name anywhere below the object.
	/// </summary>
	public static UIPanel GetPanel( GameObject obj, string name )
	{
		if ( obj == null )
			return null;

		Transform child = NkUtil.GetChild( obj.transform, name );
		if ( child == null )
			return null;

		return child.GetComponent<UIPanel>();
	}

	public static UIPanel OpenPanel( string name )
	{
		UIPanel panel = GetPanel( name, "UI Root (2D)" );
		OpenPanel( panel );
		return panel;
	}

	public static void OpenPanel( UIPanel panel )
	{
		if ( panel != null )
			panel.gameObject.SetActive( true );
	}

	/// <summary>
	/// Opens the panel and gives its child of the given name.
	/// </summary>
	public static GameObject OpenPanel( string name, string name_child )
	{
		UIPanel panel = OpenPanel( name );
		if ( panel == null )
			return null;

		Transform child = NkUtil.GetChild( panel.transform, name_child );
		return child != null ? child.gameObject : null;
	}

	public static void ClosePanel( string name, bool bRelease )
	{
		ClosePanel( GetPanel( name, "UI Root (2D)" ), bRelease );
	}

	public static void ClosePanel( UIPanel panel, bool bRelease )
	{
		if ( panel == null )
			return;

		if ( bRelease )
			Object.Destroy( panel.gameObject );
		else
			panel.gameObject.SetActive( false );
	}

	/// <summary>
	/// Closes the panel the sender (a button) belongs to, and gives it.
	/// </summary>
	public static UIPanel ClosePanel( GameObject sender, bool bRelease )
	{
		if ( sender == null )
			return null;

		UIPanel panel = sender.GetComponentInParent<UIPanel>();
		ClosePanel( panel, bRelease );
		return panel;
	}
}
