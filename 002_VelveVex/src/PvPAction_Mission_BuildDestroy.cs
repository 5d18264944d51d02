/*
 * Runs a mission that completes when a chosen player has destroyed DestroyNumber buildings of kind
 * BuildCode. OnActive resolves the kind, the player, the PvP attack dialog and the info text, and
 * Init shows the info text. Each Execute call refreshes the progress text. Once the target is met,
 * Execute switches to a completed text and plays a success effect. IsNext then waits PlayTime
 * seconds before hiding the text and finishing.
 */
using UnityEngine;
using Simulator;

public class PvPAction_Mission_BuildDestroy : EventTriggerSystem.Action
{
	public string BuildCode = string.Empty;
	public int DestroyNumber = 0;
	public int UserNumber = 0;
	int BuildKind = 0;

	BattlePlayer player;
	AttackMainPvPDlg dlg;

	public bool Info_Active = false;
	public string TextKey_Info = string.Empty;
	public string TextKey_Title = string.Empty;
	string TextMsgInfo;
	
	
	/// <summary>
	/// Seconds the completed text stays on screen before IsNext hides it.
	/// </summary>
	float PlayTime = 0.8f;
	float _StartTime;
	bool isComplete = false;


	public override void OnActive() {
		BuildKind = NrTSingleton<BaseTable.TableUnitInfo>.Instance.FindKindByCode(BuildCode, BaseTable.NrUnitInfoType.UNIT);

		// With the default UserNumber 0 no case matches and UID stays 1.
		long UID = 1;
		switch (UserNumber)
		{
			case 1: UID = NrTSingleton<CUser>.Instance.UID; break;
			case 2: UID = -2; break;
			case 3: UID = -3; break;
			case 4: UID = -4; break;
		}

		player = SimBattleStage.battleRoom.GetPlayer(UID);
		dlg = UIFormManager.Instance.GetUIForm<AttackMainPvPDlg>("AttackMain_PVP11", "UI Root (2D)", TsLoadRequest.LoadType.None);

		TextMsgInfo = ValtaNix.NTextManager.Instance.GetText("PvP", TextKey_Info,string.Empty);

	}

	public override void Init() {
		dlg.set_mission_info_text(TextMsgInfo, Info_Active);
	}

	public override bool Execute()
	{
		// Example: DestroyNumber 3 with 2 destroyed shows "2/3" after the title and returns true.
		// A third destruction shows the tagged completed text and returns false.
		if (player.GetBuildDestroyCount(BuildKind) < DestroyNumber)
		{
			isComplete = false;

			string mission_text = string.Format("{2} {0}/{1}", player.GetBuildDestroyCount(BuildKind), DestroyNumber, ValtaNix.NTextManager.Instance.GetText("pvp", TextKey_Title, string.Empty));
			dlg.set_mission_text(mission_text);
			return true;
		}
		else
		{
			isComplete = true;
			// Start of the PlayTime wait that IsNext checks.
			_StartTime = Time.realtimeSinceStartup;

			string mission_text = string.Format("[00FF00]{2} {0}/{1}", player.GetBuildDestroyCount(BuildKind), DestroyNumber, ValtaNix.NTextManager.Instance.GetText("pvp", TextKey_Title, string.Empty));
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
		return string.Format("{0}유저의 {1}건물을 {2}개 파괴하는 미션을 추가한다", UserNumber,BuildCode, DestroyNumber);
	}
}
