/*
 * Shows a ranking reset notice: the battle field group's name in a label and its image as a sprite
 * name, both set by SetMessage. The info button opens Siege_RankinfoDlg under "UI Root (2D)" and
 * leaves this notice open. The close button and the cash button share one handler, which closes
 * this form through UIFormManager with an empty name. The close button is found under the "Win"
 * child, and the other controls directly under the root.
 */
using UnityEngine;
using Teldetec.Framework.Stage;
using System.Security.Cryptography;
using BaseTable;
using ValtaNix;

public class RankingResetNoticeDlg : UIForm
{
	UIButtonEx _buttonInfo;
	UIButton _buttonCash;

	UILabel    _labelBattleField;
	UISprite   _spriteBattleFieldImage;

	UIButtonEx _buttonClose;

	//------------------------------------------------------------------------
	public override void BindUIControls()
	{
		BindControl<UIButtonEx>(UIObject.transform, ref _buttonInfo, "Button_Info");
		BindControl<UIButton>(UIObject.transform, ref _buttonCash, "CashButton");

		
		// The child name is spelled "Lable_BattleField" and must match the prefab exactly.
		BindControl<UILabel> (UIObject.transform, ref _labelBattleField			, "Lable_BattleField");
		BindControl<UISprite>(UIObject.transform, ref _spriteBattleFieldImage	, "Sprite_BattleFieldImage");

		Transform Trans_Win = NkUtil.GetChildNoRecursive(UIObject.transform, "Win");
		BindControl<UIButtonEx>(Trans_Win, ref _buttonClose, "CloseButton");
	}
	
	//------------------------------------------------------------------------
	public override void BindUIEvents()
	{
		BindEvent(_buttonInfo, OnClick_RankingInfo);
		BindEvent(_buttonClose, OnClick_Close);
		// The cash button only closes the notice. It runs the same handler as the close button.
		BindEvent(_buttonCash, OnClick_Close);
	}

	//------------------------------------------------------------------------
	public void SetMessage(string groupName,string groupImage)
	{
		_labelBattleField.text  = groupName;
		// groupImage is used as a sprite name in the sprite's current atlas. It must exist there
		// to be shown.
		_spriteBattleFieldImage.spriteName = groupImage;
	}
	
	void OnClick_RankingInfo()
	{
		UIFormManager.Instance.OpenUIForm<Siege_RankinfoDlg>(  "siege_rankinginfo", TsLoadRequest.LoadType.None,"UI Root (2D)");
	}


	void OnClick_Close()
	{
		// An empty name is passed. UIFormManager then identifies the form by the
		// RankingResetNoticeDlg type argument.
		UIFormManager.Instance.CloseUIForm<RankingResetNoticeDlg>(string.Empty );
	}
}
