/*
 * Runs a PvP mission step that succeeds once the local player's GetAmount reaches RiceAmount.
 * OnActive resolves the player, dialog and info text, and Init shows that text. Execute returns
 * true while below the target and false once it is met. IsNext advances PlayTime seconds later and
 * reports the result when isBattleEnd is set.
 */
using ValtaNix;
using Simulator;
using System;
using UnityEngine;

public class PvPAction_Mission_Harvest : EventTriggerSystem.Action
{
	public int RiceAmount;

	public bool isBattleEnd;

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
		this.player = SimBattleStage.battleRoom.GetPlayer(NrTSingleton<CUser>.Instance.UID);
		this.dlg = UIFormManager.Instance.GetUIForm<AttackMainPvPDlg>("AttackMain_PVP11", "UI Root (2D)", TsLoadRequest.LoadType.None);
		this.TextMsgInfo = NTextManager.Instance.GetText("PvP", this.TextKey_Info, new object[]
		{
			string.Empty
		});
	}

	public override void Init()
	{
		this.dlg.set_mission_info_text(this.TextMsgInfo, this.Info_Active);
	}

	public override bool Execute()
	{
		string text;
		// Reaching the amount exactly completes the step: with RiceAmount 500, an amount of 500
		// passes and 499 keeps it pending.
		if (this.player.GetAmount() < this.RiceAmount)
		{
			this.isComplete = false;
			text = string.Format("{1} {0}", this.RiceAmount, NTextManager.Instance.GetText("pvp", 265));
			this.dlg.set_mission_text(text);
			return true;
		}
		this.isComplete = true;
		this._StartTime = Time.realtimeSinceStartup;
		text = string.Format("[00FF00]{1} {0}", this.RiceAmount, NTextManager.Instance.GetText("pvp", 265));
		this.dlg.set_mission_text(text);
		this.dlg.Show_mission_success_eff();
		return false;
	}

	public override bool IsNext()
	{
		if (this.isComplete && Math.Abs(this._StartTime - Time.realtimeSinceStartup) >= this.PlayTime)
		{
			this.dlg.inactive_mission_text();
			if (this.isBattleEnd)
			{
				this.SendResultPacket();
			}
			return true;
		}
		return false;
	}

	public override string GetComment()
	{
		return string.Format("자원을 {0}만큼 획득하는 미션", this.RiceAmount);
	}

	public void SendResultPacket()
	{
		// When called from IsNext, isComplete is already true, so that path reports 1.
		byte result = (!this.isComplete) ? (byte)0 : (byte)1;
		NrTSingleton<QuestManager>.Instance.SendResult_CampainBattle(result);
	}
}
