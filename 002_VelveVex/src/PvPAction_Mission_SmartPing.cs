/*
 * Runs a PvP tutorial mission that counts the clicks tallied in the dialog's
 * quest_ClickCount_SmartPing until ClickNumber is reached. OnActive must run before Init because
 * it fetches the dialog and the texts that Init and Execute use. Init resets the counter and shows
 * the info text. Execute refreshes the progress line on each call. IsNext lets the trigger advance
 * once PlayTime seconds have passed after completion.
 */
using EventTriggerSystem;
using Simulator;
using BaseTable;
using ValtaNix;

/// <summary>
/// Trigger action whose Execute returns false only once the click target is met.
/// </summary>
public class PvPAction_Mission_SmartPing : EventTriggerSystem.Action
{
	public override void OnActive()
	{
		dlg = UIFormManager.Instance.GetUIForm<AttackMainPvPDlg>("AttackMain_PVP11", "UI Root (2D)", TsLoadRequest.LoadType.None);
		TextMsgInfo = NTextManager.Instance.GetText ("PvP", TextKey_Info, string.Empty);
		TextMsgTitle = NTextManager.Instance.GetText ("PvP", TextTitle, string.Empty);
	}
	#region member Field
	public int ClickNumber = 0;
	public string TextKey_Info = string.Empty;
	public string TextTitle = string.Empty;
	/// <summary>
	/// Delay in seconds between completion and IsNext returning true, so the success effect can
	/// play.
	/// </summary>
	private float PlayTime = 0.8f;
	public bool Info_Active = false;
	#endregion

	#region private
	private AttackMainPvPDlg dlg;
	private float _StartTime = 0f;
	private bool isComplete = false;

	private string TextMsgInfo;
	private string TextMsgTitle;
	#endregion
	

	public override void Init ()
	{
		// The counter is zeroed so that clicks made before Init do not count toward ClickNumber.
		dlg.quest_ClickCount_SmartPing = 0;
		dlg.set_mission_info_text( TextMsgInfo, Info_Active);
	}

	public override bool Execute ()
	{
		string Meg;
		// Execute returns true while the target is not reached; for example, count 2 with
		// ClickNumber 3 shows "title 2/3".
		if (dlg.quest_ClickCount_SmartPing < ClickNumber) {
			isComplete = false;
			Meg = string.Format ( "{0} {1}/{2}", TextMsgTitle,
			                     dlg.quest_ClickCount_SmartPing, ClickNumber);
			dlg.set_mission_text ( Meg );
			return true;
		}

		/// 완료밑 처리
		isComplete = true;
		// The completion time is the reference from which IsNext measures PlayTime.
		_StartTime = UnityEngine.Time.realtimeSinceStartup;
		Meg = string.Format ( "[00FF00]{0} {1}/{2}", TextMsgTitle,
		                     dlg.quest_ClickCount_SmartPing, ClickNumber);
		dlg.set_mission_text ( Meg );
		dlg.Show_mission_success_eff ();

		return false;
	}

	public override bool IsNext ()
	{
		if (isComplete == true) {
			// With PlayTime 0.8, a completion at 10.0 s lets IsNext return true from 10.8 s
			// onward, and hides the mission text when it does.
			if (UnityEngine.Mathf.Abs (_StartTime - UnityEngine.Time.realtimeSinceStartup) >= PlayTime) {
				dlg.inactive_mission_text ();
				return true;
			}
		}
		return false;
	}

	public override string GetComment ()
	{
		return string.Format("스마트핑을 {0} 번 클릭하는 미션", ClickNumber);
	}
}
