/*
 * Hides the talk dialog's character for one side or both, then restores the battle UI. For ALL,
 * Init hides both character controllers and closes the talk dialog. For LEFT or RIGHT it opens the
 * talk dialog and hides that side only, leaving the dialog open. In every case it then closes the
 * selected-unit dialog, opens the PvP main dialog and refreshes its general-side UI. Execute and
 * IsNext carry no condition, returning false and true.
 */
using EventTriggerSystem;
using System;

public class PvPAction_QuestTalkHide : EventTriggerSystem.Action
{        
    public QuestTalkDlg._QUEST_TALK_SIDE Direction = QuestTalkDlg._QUEST_TALK_SIDE.ALL;
   
    public override void Init()
    {
        // A side value that matches no case skips the hiding, and only the UI restore below runs.
        switch (Direction)
        {
            case QuestTalkDlg._QUEST_TALK_SIDE.ALL:
                {
                    QuestTalkDlg dlg = UIFormManager.Instance.GetUIForm<QuestTalkDlg>("QuestTalk_Dialogue_New5", "UI Root (2D)", TsLoadRequest.LoadType.None);
                    if (null != dlg)
                    {
                        dlg.ShowCharController(QuestTalkDlg._QUEST_TALK_SIDE.LEFT, false);
                        dlg.ShowCharController(QuestTalkDlg._QUEST_TALK_SIDE.RIGHT, false);
                    }

                    UIFormManager.Instance.CloseUIForm<QuestTalkDlg>(string.Empty);
                }
                break;
            case QuestTalkDlg._QUEST_TALK_SIDE.LEFT:
            case QuestTalkDlg._QUEST_TALK_SIDE.RIGHT:
                {
                    QuestTalkDlg dlg = UIFormManager.Instance.OpenUIForm<QuestTalkDlg>("QuestTalk_Dialogue_New5", TsLoadRequest.LoadType.None);
                    if (null != dlg)
                    {
                        dlg.ShowCharController(Direction, false);
                    }
                }
                break;
        }

        UIFormManager.Instance.CloseUIForm<SelectedUnitDlg>(string.Empty);

        UIFormManager.Instance.OpenUIForm<AttackMainPvPDlg>("AttackMain_PVP11", TsLoadRequest.LoadType.None);
        // The dialog is fetched after the open so that UpdateGeneralSideUI acts on the main dialog
        // just reopened.
        UIFormManager.Instance.GetUIForm<AttackMainPvPDlg>("AttackMain_PVP11", "UI Root (2D)", TsLoadRequest.LoadType.None).UpdateGeneralSideUI();
    }
    public override bool Execute()
    {
        return false;
    }
    public override bool IsNext()
    {
        return true;
    }
    public override string GetComment()
    {
        return string.Format("{0} 대사창을 숨긴다.", Direction.ToString());
    }
}
