/*
 * Runs a PvP tutorial mission that counts the clicks tallied in the dialog's
 * quest_ClickCount_Minus until ClickNumber is reached. OnActive fetches the dialog and the info
 * text, so it must run before Init. Init resets the counter and shows the info text. Execute
 * refreshes the progress line on each call. IsNext returns true once PlayTime seconds have passed
 * after completion.
 */
using EventTriggerSystem;
using Simulator;
using BaseTable;
using ValtaNix;

public class PvPAction_Mission_UIBtn_Minus : EventTriggerSystem.Action
{
	public override void OnActive()
	{
		dlg = UIFormManager.Instance.GetUIForm<AttackMainPvPDlg>("AttackMain_PVP11", "UI Root (2D)", TsLoadRequest.LoadType.None);
		TextMsgInfo = ValtaNix.NTextManager.Instance.GetText ("PvP", TextKey_Info, string.Empty);
	}

	#region member Field
	public int ClickNumber = 0;
	public string TextKey_Info = string.Empty;
	private float PlayTime = 0.8f;
	public bool Info_Active = false;
	#endregion

	#region private
	private AttackMainPvPDlg dlg;
	private float _StartTime = 0f;
	private bool isComplete = false;
	
	private string TextMsgInfo;
	#endregion

	public override void Init ()
	{
		// The counter is zeroed so that clicks made before the mission are not counted.
		dlg.quest_ClickCount_Minus = 0;
		dlg.set_mission_info_text( TextMsgInfo, Info_Active);
	}

	public override bool Execute ()
	{
		string Meg;
		// Execute returns true while short of the target; count 2 with ClickNumber 5 shows "label
		// 2/5".
		if (dlg.quest_ClickCount_Minus < ClickNumber) {
			isComplete = false;
			Meg = string.Format ( "{2} {0}/{1}", dlg.quest_ClickCount_Minus, ClickNumber,
			                      ValtaNix.NTextManager.Instance.GetText("Interface", 2157));
			dlg.set_mission_text ( Meg );
			return true;
		}

		/// 완료밑 처리
		isComplete = true;
		// IsNext measures PlayTime from this moment.
		_StartTime = UnityEngine.Time.realtimeSinceStartup;
		Meg = string.Format ( "[00FF00]{2} {0}/{1}", dlg.quest_ClickCount_Minus, ClickNumber,
		                     ValtaNix.NTextManager.Instance.GetText("Interface", 2157));
		dlg.set_mission_text ( Meg );
		dlg.Show_mission_success_eff ();
		
		return false;
	}
	
	public override bool IsNext ()
	{
		if (isComplete == true) {
			// With PlayTime 0.8, a completion at 30.0 s lets this pass from 30.8 s onward and
			// hides the text.
			if (UnityEngine.Mathf.Abs (_StartTime - UnityEngine.Time.realtimeSinceStartup) >= PlayTime) {
				dlg.inactive_mission_text ();
				return true;
			}
		}
		return false;
	}

	public override string GetComment ()
	{
		return string.Format("Minus Button을 {0}번 클릭 하는 미션을 추가한다", ClickNumber);
	}
}
