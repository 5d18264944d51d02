using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Builds the children a dialog's prefab lists in ndt/prefabcontrol.txt (TablePrefabControl):
/// Load makes, under the parent of that name in the dialog, one child a row (named ObjectName,
/// in Order), copied from the parent's first child, the template of the list; a button of the
/// child carries the row's TargetKind as its data and, on click (a toggle's, on change), sends the
/// event function to the dialog (or, when a scene object has that name, the row's EventReceiver
/// method to that object, which also receives the child's button messages).
/// UnLoad removes what Load made under one parent, Clear forgets all (a stage change destroys
/// the dialogs).
/// </summary>
public class PrefabControlSettings : NrTSingleton<PrefabControlSettings>
{
	private Dictionary<string, List<GameObject>> m_kMade = new Dictionary<string, List<GameObject>>();

	private PrefabControlSettings()
	{
	}

	static string Key( string prefabName, string parentName )
	{
		return prefabName + "/" + parentName;
	}

	static GameObject FindRoot( string prefabName )
	{
		UIForm kForm = UIFormManager.Instance.FindUIForm( prefabName );
		if ( kForm != null && kForm.UIObject != null )
			return kForm.UIObject;
		return GameObject.Find( prefabName );
	}

	public void Load( string prefabName, string parentName, string eventFunction = null, bool bReposition = false )
	{
		SortedDictionary<int, NrPrefabControlInfo> kRows = NrTSingleton<TablePrefabControl>.Instance.GetList( prefabName, parentName );
		if ( kRows == null )
			return;

		GameObject kRoot = FindRoot( prefabName );
		if ( kRoot == null )
		{
			NDebug.LogWarning( "PrefabControlSettings : no {0} for {1}", prefabName, parentName );
			return;
		}

		Transform kParent = NkUtil.GetChild( kRoot.transform, parentName );
		if ( kParent == null )
			return;

		UnLoad( prefabName, parentName );
		GameObject kTemplate = kParent.childCount > 0 ? kParent.GetChild( 0 ).gameObject : null;
		GameObject kReceiver = string.IsNullOrEmpty( eventFunction ) ? null : GameObject.Find( eventFunction );

		List<GameObject> kMade = new List<GameObject>();
		foreach ( NrPrefabControlInfo kRow in kRows.Values )
		{
			GameObject kChild = kTemplate != null ? (GameObject)Object.Instantiate( kTemplate ) : new GameObject();
			kChild.name = kRow.ObjectName;
			kChild.transform.parent = kParent;
			kChild.SetActive( true );
			kMade.Add( kChild );

			// A template that holds its button under its own name (a slot named as its button)
			// gives that button the row's name and kind too.
			for ( int i = 0; kTemplate != null && i < kChild.transform.childCount; ++i )
			{
				Transform kInner = kChild.transform.GetChild( i );
				UIButtonEx kInnerButton = kInner.name == kTemplate.name ? kInner.GetComponent<UIButtonEx>() : null;
				if ( kInnerButton == null )
					continue;
				kInner.name = kRow.ObjectName;
				kInnerButton.data = kRow.TargetKind;
			}

			// The messages the slot sends (a press, a release) go to the receiver, and a slot
			// that is a toggle (a unit of a deploy bar) is told of a tap by its change.
			UIToggle kToggle = null;
			foreach ( Component kPart in kChild.GetComponentsInChildren<Component>( true ) )
			{
				UIButtonMessage kMessage = kPart as UIButtonMessage;
				if ( kMessage != null && kMessage.target == null )
					kMessage.target = kReceiver;
				if ( kPart is UIToggle )
					kToggle = (UIToggle)kPart;
			}

			UIButtonEx kButton = kChild.GetComponent<UIButtonEx>();
			if ( kButton == null )
				continue;

			kButton.data = kRow.TargetKind;
			if ( string.IsNullOrEmpty( eventFunction ) )
				continue;

			GameObject kTarget = kReceiver != null ? kReceiver : kRoot;
			string strMethod = kReceiver != null ? kRow.EventReceiver : eventFunction;
			if ( string.IsNullOrEmpty( strMethod ) )
				continue;

			GameObject kSender = kChild;
			EventDelegate.Add( kToggle != null ? kToggle.onChange : kButton.onClick, () => kTarget.SendMessage( strMethod, kSender, SendMessageOptions.DontRequireReceiver ) );
		}

		if ( kTemplate != null )
			kTemplate.SetActive( false );

		m_kMade[Key( prefabName, parentName )] = kMade;

		if ( bReposition )
		{
			UIGrid kGrid = kParent.GetComponent<UIGrid>();
			if ( kGrid != null )
				kGrid.Reposition();
		}
	}

	public void UnLoad( string prefabName, string parentName )
	{
		List<GameObject> kMade;
		if ( !m_kMade.TryGetValue( Key( prefabName, parentName ), out kMade ) )
			return;

		foreach ( GameObject kChild in kMade )
		{
			if ( kChild != null )
				Object.Destroy( kChild );
		}
		m_kMade.Remove( Key( prefabName, parentName ) );
	}

	public void Clear()
	{
		m_kMade.Clear();
	}
}
