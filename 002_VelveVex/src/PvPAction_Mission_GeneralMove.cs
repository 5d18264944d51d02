/*
 * Runs a PvP mission step that counts how many times the local player's general of kind
 * GeneralCode has moved, and succeeds at ClickNumber moves. Init does all setup and zeroes the
 * object's MoveCount, so only moves after activation count. Execute shows a label with
 * count/target progress, in green on success, and IsNext advances PlayTime seconds later.
 */
using BaseTable;
using ValtaNix;
using Simulator;
using System;

public class PvPAction_Mission_GeneralMove : EventTriggerSystem.Action
{
	public string GeneralCode = string.Empty;

	public string TextKey_Info = string.Empty;

	public int ClickNumber;

	private int GeneralKind;

	private BattlePlayer player;

	private TBaseObj Tobj_General;

	private AttackMainPvPDlg dlg;

	private float _StartTime;

	private float PlayTime = 0.8f;

	private bool isComplete;

	public bool Info_Active;

	private string TextMsgInfo;

	public override void OnActive()
	{
	}

	public override void Init()
	{
		this.GeneralKind = NrTSingleton<TableUnitInfo>.Instance.FindKindByCode(this.GeneralCode, NrUnitInfoType.TYPE_ALL);
		this.player = SimBattleStage.battleRoom.GetPlayer(NrTSingleton<CUser>.Instance.UID);
		BattleUnit general = this.player.GetGeneral(this.GeneralKind);
		// The general must exist when Init runs, since its ID is read without a check.
		this.Tobj_General = BattleRoomViewer.viewer.GetUnit(general.ID).get_obj();
		this.dlg = UIFormManager.Instance.GetUIForm<AttackMainPvPDlg>("AttackMain_PVP11", "UI Root (2D)", TsLoadRequest.LoadType.None);
		this.TextMsgInfo = NTextManager.Instance.GetText("PvP", this.TextKey_Info, new object[]
		{
			string.Empty
		});
		this.Tobj_General.MoveCount = 0;
		this.dlg.set_mission_info_text(this.TextMsgInfo, this.Info_Active);
	}

	public override bool Execute()
	{
		string text;
		// Example: ClickNumber 3 and MoveCount 2 show the label followed by "2/3", and the step
		// stays pending; a count of 3 or more completes it. With ClickNumber 0, the first call
		// already completes.
		if (this.Tobj_General.MoveCount < this.ClickNumber)
		{
			this.isComplete = false;
			text = string.Format("{2} {0}/{1}", this.Tobj_General.MoveCount, this.ClickNumber, NTextManager.Instance.GetText("pvp", 263));
			this.dlg.set_mission_text(text);
			return true;
		}
		this.isComplete = true;
		this._StartTime = UnityEngine.Time.realtimeSinceStartup;
		text = string.Format("[00FF00]{2} {0}/{1}", this.Tobj_General.MoveCount, this.ClickNumber, NTextManager.Instance.GetText("pvp", 263));
		this.dlg.set_mission_text(text);
		this.dlg.Show_mission_success_eff();
		return false;
	}

	public override bool IsNext()
	{
		if (this.isComplete && Math.Abs(this._StartTime - UnityEngine.Time.realtimeSinceStartup) >= this.PlayTime)
		{
			this.dlg.inactive_mission_text();
			return true;
		}
		return false;
	}

	public override string GetComment()
	{
		return string.Format("{0}장수를 {1}번 이동시키는 미션을 추가한다", this.GeneralCode, this.ClickNumber);
	}
}
