/*
 * Runs a PvP mission step that succeeds once the local player's qeust_RemoveBuildingCount reaches
 * RemoveNumber. OnActive loads the dialog and the info and title texts. Init zeroes the counter so
 * that only removals after activation count, and this class only reads it after that. Execute
 * shows the title with count/target progress, in green on success, and IsNext advances PlayTime
 * seconds later.
 */
using ValtaNix;
using Simulator;
using System;
using UnityEngine;

public class PvPAction_Mission_RemoveBuilding : EventTriggerSystem.Action
{
	public int RemoveNumber;

	public string TextKey_Info = string.Empty;

	private AttackMainPvPDlg dlg;

	public bool Info_Active;

	private string TextMsgInfo;

	private BattlePlayer player;

	private float _StartTime;

	private float PlayTime = 0.8f;

	private bool isComplete;

	public string TextTitle = string.Empty;

	private string TextMsgTitle;

	public override void OnActive()
	{
		this.dlg = UIFormManager.Instance.GetUIForm<AttackMainPvPDlg>("AttackMain_PVP11", "UI Root (2D)", TsLoadRequest.LoadType.None);
		this.TextMsgInfo = NTextManager.Instance.GetText("PvP", this.TextKey_Info, new object[]
		{
			string.Empty
		});
		this.TextMsgTitle = NTextManager.Instance.GetText("PvP", this.TextTitle, new object[]
		{
			string.Empty
		});
	}

	public override void Init()
	{
		this.player = SimBattleStage.battleRoom.GetPlayer(NrTSingleton<CUser>.Instance.UID);
		this.player.qeust_RemoveBuildingCount = 0;
		this.dlg.set_mission_info_text(this.TextMsgInfo, this.Info_Active);
	}

	public override bool Execute()
	{
		string text;
		// Example: RemoveNumber 3 and a count of 1 show the title followed by "1/3", and the step
		// stays pending; a count of 3 or more completes it.
		if (this.player.qeust_RemoveBuildingCount < this.RemoveNumber)
		{
			this.isComplete = false;
			text = string.Format("{0} {1}/{2}", this.TextMsgTitle, this.player.qeust_RemoveBuildingCount, this.RemoveNumber);
			this.dlg.set_mission_text(text);
			return true;
		}
		this.isComplete = true;
		this._StartTime = Time.realtimeSinceStartup;
		text = string.Format("[00FF00]{0} {1}/{2}", this.TextMsgTitle, this.player.qeust_RemoveBuildingCount, this.RemoveNumber);
		this.dlg.set_mission_text(text);
		this.dlg.Show_mission_success_eff();
		return false;
	}

	public override bool IsNext()
	{
		if (this.isComplete && Math.Abs(this._StartTime - Time.realtimeSinceStartup) >= this.PlayTime)
		{
			this.dlg.inactive_mission_text();
			return true;
		}
		return false;
	}

	public override string GetComment()
	{
		return string.Format("건물을 {0} 번 철거하는 미션을 추가", this.RemoveNumber);
	}
}
