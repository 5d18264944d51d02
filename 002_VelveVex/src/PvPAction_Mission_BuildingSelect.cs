/*
 * Runs a PvP mission step that succeeds when the local player selects a building of the configured
 * kind that they own. OnActive resolves the building kind, its info row, the mission dialog, the
 * local player and the info text, and Init uses that dialog and text, so OnActive must run first.
 * Execute refreshes the mission line on each call, returning true while the mission is pending and
 * false once it is met. IsNext waits PlayTime seconds after success before hiding the text.
 */
using BaseTable;
using ValtaNix;
using Simulator;
using System;
using UnityEngine;

public class PvPAction_Mission_BuildingSelect : EventTriggerSystem.Action
{
	public string BuildngCode = string.Empty;

	public string TextKey_Info = string.Empty;

	private int BuildingKind;

	private AttackMainPvPDlg dlg;

	private NrBuildingInfo info;

	private BattlePlayer player;

	private float _StartTime;

	private float PlayTime = 0.8f;

	private bool isComplete;

	public bool Info_Active;

	private string TextMsgInfo;

	public override void OnActive()
	{
		this.BuildingKind = NrTSingleton<TableUnitInfo>.Instance.FindKindByCode(this.BuildngCode, NrUnitInfoType.TYPE_ALL);
		this.dlg = UIFormManager.Instance.GetUIForm<AttackMainPvPDlg>("AttackMain_PVP11", "UI Root (2D)", TsLoadRequest.LoadType.None);
		this.info = NrTSingleton<TableBuildingInfo>.Instance.Get(this.BuildingKind, NrBuildingInfoType.TYPE_ALL);
		this.player = SimBattleStage.battleRoom.GetPlayer(NrTSingleton<CUser>.Instance.UID);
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
		TBaseObj selectObj = NrTSingleton<TSelectBuildingManager>.Instance.SelectObj;
		// All three tests must hold: something is selected, its kind matches, and the player owns
		// at least one building of that kind. Otherwise the uncoloured label is shown and the step
		// stays pending.
		if (selectObj != null && selectObj.kind == this.BuildingKind && this.player.GetBuildingCount(selectObj.kind) > 0)
		{
			this.isComplete = true;
			// The success time stamped here is what IsNext measures PlayTime from.
			this._StartTime = Time.realtimeSinceStartup;
			text = string.Format("[00FF00]{0} {1}", NTextManager.Instance.GetText(this.info.LangType, this.info.LangIDX, new object[]
			{
				string.Empty
			}), NTextManager.Instance.GetText("Interface", 476));
			this.dlg.set_mission_text(text);
			this.dlg.Show_mission_success_eff();
			return false;
		}
		this.isComplete = false;
		text = string.Format("{0} {1}", NTextManager.Instance.GetText(this.info.LangType, this.info.LangIDX, new object[]
		{
			string.Empty
		}), NTextManager.Instance.GetText("Interface", 476));
		this.dlg.set_mission_text(text);
		return true;
	}

	public override bool IsNext()
	{
		// Math.Abs makes the elapsed check independent of subtraction order. With PlayTime 0.8, a
		// success stamped at 10.0 lets IsNext advance from 10.8 on.
		if (this.isComplete && Math.Abs(this._StartTime - Time.realtimeSinceStartup) >= this.PlayTime)
		{
			this.dlg.inactive_mission_text();
			return true;
		}
		return false;
	}

	public override string GetComment()
	{
		return string.Format("{0}를 클릭 하는 미션을 추가한다", this.BuildngCode);
	}
}
