/*
 * Intro screen for a replay that shows the battle's date, the attacker's and defender's names and
 * their guild names. set_data writes to the labels bound in BindUIControls, so it has to run after
 * binding. The exit button leaves through a stage change to TerritoryStage.
 */
using UnityEngine;
using System;
using Teldetec.Framework.Stage;
using ValtaNix;

public class ReplayFirstDlg : UIForm
{
	private UILabel				lb_name_attack;
	private UISprite			spr_groupkind_attack;
	private UILabel				lb_guildname_attack;

	private UILabel				lb_name_defense;
	private UISprite			spr_groupkind_defense;
	private UILabel				lb_guildname_defense;

	private UILabel				lb_date;

	private UIButton			btn_exit;

	public override void BindUIControls ()
	{
		Transform obj_text = NkUtil.GetChildNoRecursive( UIObject.transform, "Text" );
		BindControl( obj_text, ref lb_date, "Label_Date" );

		Transform obj_attack = NkUtil.GetChildNoRecursive( obj_text, "AttackerInfo" );
		BindControl( obj_attack, ref lb_name_attack, "Label_Name" );
		BindControl( obj_attack, ref spr_groupkind_attack, "Sprite_AttackerBattleField" );
		BindControl( obj_attack, ref lb_guildname_attack, "Label_GuildName" );

		Transform obj_defense = NkUtil.GetChildNoRecursive( obj_text, "DefenderInfo" );
		BindControl( obj_defense, ref lb_name_defense, "Label_Name" );
		BindControl( obj_defense, ref spr_groupkind_defense, "Sprite_DefenderBattleField" );
		BindControl( obj_defense, ref lb_guildname_defense, "Label_GuildName" );

		BindControl( UIObject.transform, ref btn_exit, "Button_Back" );
		// The back button is forced active, whatever its state in the prefab.
		btn_exit.gameObject.SetActive(true);
	}

	public override void BindUIEvents()
	{
		BindEvent(btn_exit, OnClick_Exit);
	}
	
	public void set_data( DateTime date, string name_attack, string name_defense, string guildname_attack, string guildname_defense)
	{
		// The date text comes from System text 90, with param1 to param5 replaced by the year,
		// month, day, hour and minute.
		string format = ValtaNix.NTextManager.Instance.GetText("System", "90", string.Empty);
		string strLabel = string.Empty;
		NrTSingleton<CTextParser>.Instance.ReplaceParam(ref strLabel, format, "param1", date.Year, "param2", date.Month, "param3", date.Day, "param4", date.Hour, "param5", date.Minute);
		
		
		lb_date.text = strLabel;

		lb_name_attack.text = name_attack;
		lb_name_defense.text = name_defense;

		// A null or empty guild name hides its label.
		lb_guildname_attack.gameObject.SetActive( !string.IsNullOrEmpty(guildname_attack) );
		lb_guildname_attack.text = guildname_attack;
		lb_guildname_defense.gameObject.SetActive( !string.IsNullOrEmpty(guildname_defense) );
		lb_guildname_defense.text = guildname_defense;
	}

	private void OnClick_Exit()
	{
		// Leaves by reserving a move to TerritoryStage rather than closing only this form.
		Teldetec.Framework.Stage.StageSystem.ReserveMoveStage(new TerritoryStage());
	}
}
