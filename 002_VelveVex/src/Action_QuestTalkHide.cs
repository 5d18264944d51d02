/*
 * Hides quest talk portraits for one side or both, then reopens the attack UI and closes the
 * selected-unit panel. All work is done in Init, and Execute finishes at once.
 */
using UnityEngine;

public class Action_QuestTalkHide : EventTriggerSystem.Action
{
    public QuestTalkDlg._QUEST_TALK_SIDE Direction = QuestTalkDlg._QUEST_TALK_SIDE.ALL;

    public Action_QuestTalkHide()
        : base()
    {
    }

    public override void Init()
    {
        switch (Direction)
        {
            case QuestTalkDlg._QUEST_TALK_SIDE.ALL:
                {
                    // ALL looks up the dialog without opening it, hides both portraits and closes
                    // the whole dialog.
                    QuestTalkDlg Dlg = UIFormManager.Instance.GetUIForm<QuestTalkDlg>("QuestTalk_Dialogue_New5");
                    if (null != Dlg)
                    {
                        Dlg.ShowCharController(QuestTalkDlg._QUEST_TALK_SIDE.LEFT, false);
                        Dlg.ShowCharController(QuestTalkDlg._QUEST_TALK_SIDE.RIGHT, false);
                    }

                    UIFormManager.Instance.CloseUIForm<QuestTalkDlg>();
                }
                break;
            case QuestTalkDlg._QUEST_TALK_SIDE.LEFT:
            case QuestTalkDlg._QUEST_TALK_SIDE.RIGHT:
                {
                    // A single side goes through OpenUIForm, and only that side's portrait is
                    // hidden while the dialog stays open.
                    QuestTalkDlg Dlg = UIFormManager.Instance.OpenUIForm<QuestTalkDlg>("QuestTalk_Dialogue_New5");
                    if (null != Dlg)
                    {
                        Dlg.ShowCharController(Direction, false);
                    }
                }
                break;
        }

        // Runs for every Direction, including values the switch does not handle.
        UIFormManager.Instance.OpenUIForm<AttackMainDlg>("AttackMain_New7");

        UIFormManager.Instance.CloseUIForm<SelectedUnitDlg>();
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
        return string.Format("{0} 퀘스트창을 숨긴다.", Direction.ToString());
    }
}
