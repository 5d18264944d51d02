/*
 * Counts how often one general, picked by GeneralCode, has been ordered to move, using
 * AttackMoveCount on that general's view object, until ClickNumber is reached. OnActive is empty,
 * so Init does every lookup. It resolves the code to a unit kind, finds the local user's general
 * of that kind in the battle room, reaches the viewer object for that unit, resets its counter and
 * shows the info text. Execute then updates the progress line on each call. IsNext returns true
 * PlayTime seconds after completion.
 */
using EventTriggerSystem;
using Simulator;
using BaseTable;
using ValtaNix;

public class PvPAction_Mission_TargetingMove : EventTriggerSystem.Action
{
	public override void OnActive()
	{

	}

	#region member Field
	public string GeneralCode = string.Empty;
	public int ClickNumber = 0;
	public string TextKey_Info = string.Empty;

	private float PlayTime = 0.8f;
	public bool Info_Active = false;
	#endregion

	#region Private
	private int GeneralKind = 0;
	private Simulator.BattlePlayer player;
	private TBaseObj Tobj_General;

	private AttackMainPvPDlg dlg;
	private float _StartTime = 0f;
	private bool isComplete = false;

	private string TextMsgInfo;

	#endregion

	public override void Init ()
	{
		// FindKindByCode turns the configured code string into the numeric kind that GetGeneral
		// expects.
		GeneralKind = NrTSingleton<TableUnitInfo>.Instance.FindKindByCode( GeneralCode, NrUnitInfoType.MAX );
		player = SimBattleStage.battleRoom.GetPlayer (NrTSingleton<CUser>.Instance.UID);
		Simulator.BattleUnit bu = player.GetGeneral ( GeneralKind );
		// The simulator unit ID is mapped to the viewer's object, because the move counter lives
		// on that object rather than on the simulator unit.
		Tobj_General = BattleRoomViewer.viewer.GetUnit ( bu.ID ).get_obj();

		dlg = UIFormManager.Instance.GetUIForm<AttackMainPvPDlg>("AttackMain_PVP11", "UI Root (2D)", TsLoadRequest.LoadType.None);
		TextMsgInfo = ValtaNix.NTextManager.Instance.GetText ("PvP", TextKey_Info, string.Empty);

		// The counter is reset so that moves made before the mission starts are not counted.
		Tobj_General.AttackMoveCount = 0;
		dlg.set_mission_info_text( TextMsgInfo, Info_Active);
	}
	
	public override bool Execute ()
	{
		string Meg;
		if (Tobj_General.AttackMoveCount < ClickNumber) {
			isComplete = false;
			// The placeholders put the text first; for example, count 1 with ClickNumber 4 gives
			// "text 1/4".
			Meg = string.Format ( "{2} {0}/{1}", Tobj_General.AttackMoveCount, ClickNumber,
			                     NTextManager.Instance.GetText("pvp", 262)
			                     );
			dlg.set_mission_text ( Meg );
			return true;
		}
		
		/// 완료밑 처리
		isComplete = true;
		// IsNext measures PlayTime from this moment.
		_StartTime = UnityEngine.Time.realtimeSinceStartup;
		Meg = string.Format ( "[00FF00]{2} {0}/{1}", Tobj_General.AttackMoveCount, ClickNumber,
		                     NTextManager.Instance.GetText("pvp", 262)
		                     );
		dlg.set_mission_text ( Meg );
		dlg.Show_mission_success_eff ();
		
		return false;
	}
	
	public override bool IsNext ()
	{
		if (isComplete == true) {
			// After 0.8 s the mission text is hidden and the trigger may advance.
			if (UnityEngine.Mathf.Abs (_StartTime - UnityEngine.Time.realtimeSinceStartup) >= PlayTime) {
				dlg.inactive_mission_text ();
				return true;
			}
		}
		return false;
	}

	public override string GetComment ()
	{
		return string.Format("{0}장수를 {1}번 이동시키는 미션을 추가한다", GeneralCode, ClickNumber);
	}
}
