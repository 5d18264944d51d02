/*
 * Tracks a kill-count mission for one battle player and shows its progress in the PvP main dialog.
 * OnActive fetches the dialog and the localized title and info strings. Init resolves the player,
 * zeroes its kill count and shows the info text. Execute redraws "title kills/target" on each
 * call, and IsNext ends the action 0.8 s after the target is met. Init and Execute use fields that
 * OnActive sets, so OnActive must run first.
 */
using EventTriggerSystem;
using System;

public class PvPAction_Mission_UnitKilling : EventTriggerSystem.Action
{
    /// <summary>
    /// Negated before the player lookup in Init, so the default 2 selects player id -2.
    /// </summary>
    public int UserNumber = 2;// 백제
    public int KillingNumber = 0;
    public string TextKey_Info = string.Empty;
    public string TextTitle = string.Empty;
    public bool Info_Active = false;

    private AttackMainPvPDlg dlg = null;
    private Simulator.BattlePlayer player = null;
    private float _StartTime = 0.0f;
    private bool isComplete = false;
    private float PlayTime = 0.8f;
    private string TextMsgInfo = null;
    private string TextMsgTitle = null;
    public override void OnActive()
    {
        dlg = UIFormManager.Instance.GetUIForm<AttackMainPvPDlg>("AttackMain_PVP11", "UI Root (2D)", TsLoadRequest.LoadType.None);
        TextMsgInfo = ValtaNix.NTextManager.Instance.GetText("PvP", TextKey_Info, string.Empty);
        TextMsgTitle = ValtaNix.NTextManager.Instance.GetText("PvP", TextTitle, string.Empty);
    }
    public override void Init()
    {
        player = SimBattleStage.battleRoom.GetPlayer(-UserNumber);
        // Zeroing here makes the mission count only kills made after the action starts, not kills
        // made earlier in the battle.
        player.ClearKillingCount();
        dlg.set_mission_info_text(TextMsgInfo, Info_Active);
    }

    public override bool Execute()
    {
        if (player.GetUnitKillingCount() < KillingNumber)
        {
            isComplete = false;
            // For example, title "Kill", 3 kills and target 5 give "Kill 3/5"; true is returned
            // while the count is below target.
            string text = string.Format("{0} {1}/{2}", TextMsgTitle, player.GetUnitKillingCount(), KillingNumber);
            dlg.set_mission_text(text);
            return true;
        }
        else
        {
            isComplete = true;
            // Restamped on every completing call, so IsNext measures PlayTime from the latest
            // completing Execute call.
            _StartTime = UnityEngine.Time.realtimeSinceStartup;
            // The same text with the [00FF00] tag prefixed marks the finished state, and the
            // success effect is played alongside it.
            string text = string.Format("[00FF00]{0} {1}/{2}", TextMsgTitle, player.GetUnitKillingCount(), KillingNumber);
            dlg.set_mission_text(text);
            dlg.Show_mission_success_eff();
            return false;
        }
    }
    public override bool IsNext()
    {
        // Math.Abs makes the elapsed check hold regardless of subtraction order; the mission text
        // is hidden only once the delay has passed.
        if (isComplete && Math.Abs(_StartTime - UnityEngine.Time.realtimeSinceStartup) >= PlayTime)
        {
            dlg.inactive_mission_text();
            return true;
        }
        return false;
    }

    public override string GetComment()
    {
        return string.Format("백제군 {0}명 죽이는 미션을 추가", KillingNumber);
    }
}
