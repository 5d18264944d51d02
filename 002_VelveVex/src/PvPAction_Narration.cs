/*
 * Shows one localized narration line in the PvP main dialog and holds until the dialog's
 * IsNextNarration flag is set. Init clears that flag after setting the text, so a flag left over
 * from an earlier narration can't end this one at once. Execute returns the inverse of IsNext,
 * which hides the text when the flag is set.
 */
using EventTriggerSystem;
using System;

public class PvPAction_Narration : EventTriggerSystem.Action
{
    private AttackMainPvPDlg dlg = null;
    public string TextKey = string.Empty;
    private string Textmsg = string.Empty;

    public override void OnActive()
    {
        Textmsg = ValtaNix.NTextManager.Instance.GetText("PvP", TextKey, string.Empty);
    }

    public override void Init()
    {
        dlg = UIFormManager.Instance.GetUIForm<AttackMainPvPDlg>("AttackMain_PVP11", "UI Root (2D)", TsLoadRequest.LoadType.None);
        dlg.set_narration_text(Textmsg);
        dlg.IsNextNarration = false;
    }

    public override bool Execute()
    {
        return !IsNext();
    }

    public override bool IsNext()
    {
        if (dlg.IsNextNarration)
        {
            dlg.inactive_narration_text();
            return true;
        }
        return false;
    }

    public override string GetComment()
    {
        return string.Format("{0}자막을 출력 한다", TextKey);
    }
}
