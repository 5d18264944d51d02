/*
 * Runs a mission that completes when the current user has MakeNumber more buildings of kind
 * BuildCode than at quest start. OnActive resolves the kind, player, dialog and info text, and
 * Init shows the info text. Execute updates the progress text each call, and on reaching the
 * target shows the completed text and success effect. IsNext finishes PlayTime seconds later.
 */
using UnityEngine;
using Simulator;

public class PvPAction_Mission_BuildMake : EventTriggerSystem.Action
{
	public string BuildCode = string.Empty;
	public int MakeNumber = 0;
	int BuildKind = 0;

	BattlePlayer player;
	AttackMainPvPDlg dlg;

	public bool Info_Active = false;
	public string TextKey_Info = string.Empty;
	public string TextKey_Title = string.Empty;
	string TextMsgInfo;


	float PlayTime = 0.8f;
	float _StartTime;
	bool isComplete = false;


	public override void OnActive()
	{
		BuildKind = NrTSingleton<BaseTable.TableUnitInfo>.Instance.FindKindByCode(BuildCode, BaseTable.NrUnitInfoType.UNIT);
		player = SimBattleStage.battleRoom.GetPlayer(NrTSingleton<CUser>.Instance.UID);
		dlg = UIFormManager.Instance.GetUIForm<AttackMainPvPDlg>("AttackMain_PVP11", "UI Root (2D)", TsLoadRequest.LoadType.None);

		TextMsgInfo = ValtaNix.NTextManager.Instance.GetText("PvP", TextKey_Info, string.Empty);
	}

	public override void Init() {
		dlg.set_mission_info_text(TextMsgInfo, Info_Active);
	}

	public override bool Execute()
	{
		// Buildings present at quest start are subtracted: 2 at start and 5 now gives 3.
		int makeindex = player.GetBuildingCount(BuildKind) - NrTSingleton<QuestManager>.Instance.GetStartBuidingCount(BuildKind);

		if (makeindex < MakeNumber)
		{
			isComplete = false;

			string mission_text = string.Format("{0}/{1} {2}", makeindex, MakeNumber, ValtaNix.NTextManager.Instance.GetText("pvp", TextKey_Title, string.Empty));
			dlg.set_mission_text(mission_text);
			return true;
		}
		else
		{
			isComplete = true;
			// Start of the PlayTime wait that IsNext checks.
			_StartTime = Time.realtimeSinceStartup;

			string mission_text = string.Format("[00FF00] {0}/{1} {2}", makeindex, MakeNumber, ValtaNix.NTextManager.Instance.GetText("pvp", TextKey_Title, string.Empty));
			dlg.set_mission_text(mission_text);
			dlg.Show_mission_success_eff();
			return false;
		}
	}

	public override bool IsNext()
	{
		// Finishes only after completion and once PlayTime has elapsed, hiding the mission text at
		// that point.
		if (isComplete && System.Math.Abs(_StartTime - Time.realtimeSinceStartup) >= PlayTime)
		{
			dlg.inactive_mission_text();
			return true;
		}

		return false;
	}

	public override string GetComment() {
		return string.Format("{0}건물을 {1}개 건설하는 미션을 추가한다", BuildCode, MakeNumber);
	}
}
