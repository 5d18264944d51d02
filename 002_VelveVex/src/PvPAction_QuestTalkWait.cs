/*
 * Shows the same talk line as PvPAction_QuestTalk, but IsNext holds until _IsClick is set. On that
 * call it sends the name, line, dialogue and emotion to the dialog again, with false as the last
 * argument instead of the true that Init passes.
 */
using EventTriggerSystem;

public class PvPAction_QuestTalkWait : PvPAction_QuestTalk
{
    public override bool IsNext()
    {
        if (_IsClick)
        {
            QuestTalkDlg talkDlg = UIFormManager.Instance.OpenUIForm<QuestTalkDlg>("QuestTalk_Dialogue_New5", TsLoadRequest.LoadType.None);
            if (null != talkDlg)
            {
                talkDlg.SetTalk(TalkInfo[(int)TEXT_INFO.NAME], TalkInfo[(int)TEXT_INFO.TALK], false);
                talkDlg.SetDialogue(Side, Dialogue, false);
                talkDlg.SetEmotion(Side, Emotion, false);
            }
        }

        return _IsClick;
    }
    public override string GetComment()
    {
        return string.Format("{0} 대사를 {1}에 출력 하고 클릭을 기다린다.", TextKey, Side.ToString());
    }
}
