/*
 * Runs a PvP mission step that succeeds once the isCancel flag is set on the object of the local
 * player's general of the configured kind. All setup happens in Init, which resets that flag so
 * that only a cancel after activation counts. Execute shows the label in green and returns false
 * once the flag is set, and IsNext advances PlayTime seconds later.
 */
using Simulator;
using ValtaNix;
using System;

public class PvPAction_Mission_CancelSelect : EventTriggerSystem.Action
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
		this.GeneralKind = NrTSingleton<BaseTable.TableUnitInfo>.Instance.FindKindByCode(this.GeneralCode, BaseTable.NrUnitInfoType.TYPE_ALL);
		this.player = SimBattleStage.battleRoom.GetPlayer(NrTSingleton<CUser>.Instance.UID);
		// Init dereferences GetGeneral's result without a check, so the general of this kind must
		// exist when the step starts.
		BattleUnit general = this.player.GetGeneral(this.GeneralKind);
		this.Tobj_General = BattleRoomViewer.viewer.GetUnit(general.ID).get_obj();
		this.dlg = UIFormManager.Instance.GetUIForm<AttackMainPvPDlg>("AttackMain_PVP11", "UI Root (2D)", TsLoadRequest.LoadType.None);
		this.TextMsgInfo = NTextManager.Instance.GetText("PvP", this.TextKey_Info, new object[]
		{
			string.Empty
		});
		this.Tobj_General.isCancel = false;
		this.dlg.set_mission_info_text(this.TextMsgInfo, this.Info_Active);
	}

	public override bool Execute()
	{
		string text;
		if (!this.Tobj_General.isCancel)
		{
			this.isComplete = false;
			text = NTextManager.Instance.GetText("pvp", 268);
			this.dlg.set_mission_text(text);
			return true;
		}
		this.isComplete = true;
		this._StartTime = UnityEngine.Time.realtimeSinceStartup;
		text = string.Format("[00FF00]{0}", NTextManager.Instance.GetText("pvp", 268));
		this.dlg.set_mission_text(text);
		this.dlg.Show_mission_success_eff();
		return false;
	}

	public override bool IsNext()
	{
		// Waits 0.8 real-time seconds after the success stamp before hiding the mission text, so
		// the success effect stays visible that long.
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
