/*
 * Runs a PvP mission step that succeeds once the local player has at least one unit of kind 9998.
 * Init does all setup. Execute returns true while the count is zero or less, and false with a
 * green label and success effect once it is positive. IsNext advances PlayTime seconds after that.
 */
using ValtaNix;
using Simulator;
using System;
using UnityEngine;

public class PvPAction_Mission_Recon : EventTriggerSystem.Action
{
	private BattlePlayer player;

	private AttackMainPvPDlg dlg;

	private float _StartTime;

	private float PlayTime = 0.8f;

	private bool isComplete;

	public bool Info_Active;

	private string TextMsgInfo;

	public string TextKey_Info = string.Empty;

	public override void OnActive()
	{
	}

	public override void Init()
	{
		this.player = SimBattleStage.battleRoom.GetPlayer(NrTSingleton<CUser>.Instance.UID);
		this.dlg = UIFormManager.Instance.GetUIForm<AttackMainPvPDlg>("AttackMain_PVP11", "UI Root (2D)", TsLoadRequest.LoadType.None);
		this.TextMsgInfo = NTextManager.Instance.GetText("PvP", this.TextKey_Info, new object[]
		{
			string.Empty
		});
		this.dlg.set_mission_info_text(this.TextMsgInfo, this.Info_Active);
	}

	public override bool Execute()
	{
		string text;
		if (this.player.GetUnitCount(9998) <= 0)
		{
			this.isComplete = false;
			text = string.Format("{0}", NTextManager.Instance.GetText("pvp", 264));
			this.dlg.set_mission_text(text);
			return true;
		}
		this.isComplete = true;
		this._StartTime = Time.realtimeSinceStartup;
		text = string.Format("[00FF00]{0}", NTextManager.Instance.GetText("pvp", 264));
		this.dlg.set_mission_text(text);
		this.dlg.Show_mission_success_eff();
		return false;
	}

	public override bool IsNext()
	{
		// The stamp from the successful Execute call starts the 0.8-second wait.
		if (this.isComplete && Math.Abs(this._StartTime - Time.realtimeSinceStartup) >= this.PlayTime)
		{
			this.dlg.inactive_mission_text();
			return true;
		}
		return false;
	}

	public override string GetComment()
	{
		return string.Format("오서방 정찰 미션", new object[0]);
	}
}
