/*
 * Extends MessageBoxDlg with a battle-field info button that opens Siege_RankinfoDlg under "UI
 * Root (2D)". The base bindings and events run first, and this class adds its own button after
 * them. SetMessge hides the close button once the base has set the text. close goes through
 * UIFormManager by the form object's name.
 */
using UnityEngine;
using System.Security.Cryptography;
using BaseTable;
using ValtaNix;

public class RankingBattleFieldNotifyDlg : MessageBoxDlg
{
	private UIButton btn_BattleFieldInfo;

	public override void BindUIControls()
	{
		base.BindUIControls();

		UIForm.BindControl<UIButton	>( UIObject.transform, ref btn_BattleFieldInfo	, "Button_BattleFieldInfo"); 
	}

	public override void BindUIEvents()
	{
		base.BindUIEvents ();
		
		UIForm.BindEvent(btn_BattleFieldInfo	, OnClick_BattleFieldInfo); 

	}

	void OnClick_BattleFieldInfo()
	{
		UIFormManager.Instance.OpenUIForm<Siege_RankinfoDlg>( "siege_rankinginfo", TsLoadRequest.LoadType.None,"UI Root (2D)");
	}

	public override void close()
	{
		// Closing goes through UIFormManager.Inst with this form object's name, not through a base
		// close.
		UIFormManager.Inst.CloseUIForm<RankingBattleFieldNotifyDlg>( UIObject.name );
	}

	public override void SetMessge(string title, string contents)
	{
		base.SetMessge(title, contents);

		// Runs after the base sets the text, so the close button stays hidden for every message.
		ActiveCloseButton(false);
	}
}
