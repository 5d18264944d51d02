/*
 * Reuses the mentor talk but holds the trigger in IsNext until a click. It then redraws the line,
 * frame and emotion with the false flag instead of the true flag Init uses, and leaves the dialog
 * open.
 */
using UnityEngine;


/// <summary>
/// 멘토 출력후, 선택된 UI를 숨기지 않고 그대로 둔다.
/// </summary>
public class Action_QuestTalkWait : Action_QuestTalk
{
    public Action_QuestTalkWait() : base()
    {
    }

    public override bool IsNext()
    {
        if (_IsClick)
        {
            QuestTalkDlg Dlg = UIFormManager.Instance.OpenUIForm<QuestTalkDlg>("QuestTalk_Dialogue_New5");
            if (null != Dlg)
            {
                Dlg.SetTalk(TalkInfo[(int)TEXT_INFO.NAME], TalkInfo[(int)TEXT_INFO.TALK], false);
                Dlg.SetDialogue(Side, Dialogue, false);
                Dlg.SetEmotion(Side, Emotion, false);
            }
        }

        return _IsClick;
    }

    public override string GetComment()
    {
        return string.Format("{0} 멘토를 {1}에 띄운다.", TextKey, Side.ToString());
    }

}
