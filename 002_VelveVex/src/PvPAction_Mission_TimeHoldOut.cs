/*
 * Runs a survival mission that counts down HoldOutTime seconds from Init, using real time since
 * startup. OnActive fetches the dialog and the info text first. Execute shows the remaining time
 * on each call and reports completion when it reaches zero. IsNext waits PlayTime seconds, and
 * when isBattleEnd is set it also sends the campaign battle result through QuestManager.
 */
using EventTriggerSystem;
using Simulator;
using BaseTable;
using ValtaNix;

public class PvPAction_Mission_TimeHoldOut : EventTriggerSystem.Action
{
	public override void OnActive()
	{
		dlg = UIFormManager.Instance.GetUIForm<AttackMainPvPDlg>("AttackMain_PVP11", "UI Root (2D)", TsLoadRequest.LoadType.None);
		TextMsgInfo = ValtaNix.NTextManager.Instance.GetText ("PvP", TextKey_Info, string.Empty);
	}

	#region member Field
	public int HoldOutTime = 0;
	public string TextKey_Info = string.Empty;
	public bool isBattleEnd = false;
	private float PlayTime = 0.8f;
	public bool Info_Active = false;
	#endregion

	#region private
	private AttackMainPvPDlg dlg;
	private float _StartTime = 0f;
	private bool isComplete = false;
	private float _HoldOutStartTime = 0.0f;
	private string TextMsgInfo;
	#endregion
	

	public override void Init ()
	{
		// This is the start of the countdown that Execute measures against.
		_HoldOutStartTime = UnityEngine.Time.realtimeSinceStartup;
		dlg.set_mission_info_text( TextMsgInfo, Info_Active);
	}

	public override bool Execute ()
	{
		string Meg;
		float BtweenTime = UnityEngine.Mathf.Abs( _HoldOutStartTime - UnityEngine.Time.realtimeSinceStartup );
		// For example, HoldOutTime 60 with 15.4 s elapsed gives t = 44.6, which is shown as 44
		// after the cast to long.
		float t = HoldOutTime - BtweenTime;
		// A t of exactly zero already counts as done.
		if (0f < t) {
			isComplete = false;
			Meg = string.Format ( "{1} {0}", PublicMethod.ConvertTimeDigitString( (long)t),
			                     ValtaNix.NTextManager.Instance.GetText("pvp", 124));
			dlg.set_mission_text ( Meg );
			return true;
		}
		
		/// 완료밑 처리
		isComplete = true;
		_StartTime = UnityEngine.Time.realtimeSinceStartup;
		// Here t is zero or negative; the cast truncates toward zero, so -0.3 is shown as 0.
		Meg = string.Format ( "[00FF00]{1} {0}", PublicMethod.ConvertTimeDigitString((long)t),
		                     ValtaNix.NTextManager.Instance.GetText("pvp", 124));
		dlg.set_mission_text ( Meg );
		dlg.Show_mission_success_eff ();
		
		return false;
	}
	
	public override bool IsNext ()
	{
		if (isComplete == true) {
			if (UnityEngine.Mathf.Abs (_StartTime - UnityEngine.Time.realtimeSinceStartup) >= PlayTime) {
				dlg.inactive_mission_text ();

				// The result is sent only after the success-effect delay, and only on the call
				// where IsNext first turns true.
				if ( isBattleEnd == true ) {
					SendResultPacket();
				}
				return true;
			}
		}
		return false;
	}
	
	public override string GetComment ()
	{
		return string.Format("{0} 시간동안 버티는 미션", HoldOutTime);
	}

	public void SendResultPacket()
	{
		// When it is called from IsNext, isComplete is always true, so Result is 1.
		byte Result = isComplete ? (byte)1 : (byte)0 ;
		
		NrTSingleton<QuestManager>.Instance.SendResult_CampainBattle ( Result );
	}
}
