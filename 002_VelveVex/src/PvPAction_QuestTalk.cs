/*
 * Shows one quest-talk line in the QuestTalk dialog and ends on a click, the skip button or the
 * dialog's next button. OnActive loads a '^'-separated text entry and pads it so that slots 1 to 3
 * (portrait, name, talk) exist. Init closes the PvP main and selected-unit dialogs, opens the talk
 * dialog, fills it, and registers OnClick, which OnDeActive removes again. Execute polls the end
 * conditions on each call.
 */
using EventTriggerSystem;
using ValtaNix;
using System;

public class PvPAction_QuestTalk : EventTriggerSystem.Action
{
    public QuestTalkDlg._QUEST_TALK_SIDE Side;
    public QuestTalkDlg._QUEST_TALK_DIALOGUE Dialogue;
    public QuestTalkDlg._QUEST_TALK_EMOTION Emotion;
    /// <summary>
    /// Pieces of the split text entry; TEXT_INFO gives the meaning of slots 1 to 3, and slot 0 is
    /// not read by these classes.
    /// </summary>
    protected string[] TalkInfo = null;
    protected enum TEXT_INFO
    {
        PORTRAIT = 1,
        NAME = 2,
        TALK = 3,
    }

    /// <summary>
    /// Set by OnClick, or by Execute on skip or next. PvPAction_QuestTalkWait reads it to decide
    /// when to move on.
    /// </summary>
    protected bool _IsClick = false;
    /// <summary>
    /// Seconds after the talk starts during which OnClick ignores clicks; at 0.0 no click is
    /// dropped.
    /// </summary>
    protected float _BlockClickTime = 0.0f;
    protected float _StartTalkTime = 0.0f;


    public string TextKey = string.Empty;
    protected float _SkipTime = 7.0f;



    public override void OnActive()
    {
        string str = NTextManager.Instance.GetText("PvPQuestTalk", TextKey, string.Empty);
        TalkInfo = str.Split(new char[] { '^' });
        // An entry of 3 or fewer pieces lacks slot 3. For example, "a^b^c" splits into 3 pieces
        // and is copied into a 4-slot array with slot 3 empty, so the later reads by TEXT_INFO
        // index stay in range.
        if (3 >= TalkInfo.Length)
        {
            UnityEngine.Debug.LogError("QuestTalk Text정보가 부족합니다. key:" + TextKey + " text:" + str);
            string[] talkInfo = new string[(int)TEXT_INFO.TALK + 1];
            int i = 0;
            for (i = 0; i < TalkInfo.Length; i++)
                talkInfo[i] = TalkInfo[i];
            for (; i < talkInfo.Length; i++)
                talkInfo[i] = string.Empty;
            TalkInfo = talkInfo;
        }
    }
    public override void OnDeActive()
    {
        QuestTalkDlg uiform = UIFormManager.Instance.GetUIForm<QuestTalkDlg>("QuestTalk_Dialogue_New5", "UI Root (2D)", TsLoadRequest.LoadType.None) as QuestTalkDlg;

        if (null != uiform)
            uiform.RemoveClickFunc(OnClick);
    }
    /// <summary>
    /// Returns true, so Init always fills the dialog; a false here would mark the talk as clicked
    /// straight away.
    /// </summary>
    public bool IsShow()
    {
        return true;
    }
    public override void Init()
    {
        UIFormManager.Instance.CloseUIForm<AttackMainPvPDlg>("AttackMain_PVP11");
        UIFormManager.Instance.CloseUIForm<SelectedUnitDlg>(string.Empty);

        QuestTalkDlg dlg = UIFormManager.Instance.OpenUIForm<QuestTalkDlg>("QuestTalk_Dialogue_New5", TsLoadRequest.LoadType.None) as QuestTalkDlg;
        if (null != dlg)
            dlg.SetSkipButton();

        //  퀘스트 처리가 끝나면 _IsClick을 true로 바꿔준다.
        _IsClick = false;
        _StartTalkTime = 0.0f;
        if (IsShow())
        {
            // 캐릭터 이미지와 이름 설정만 해준다.
            if (!string.IsNullOrEmpty(TalkInfo[(int)TEXT_INFO.PORTRAIT]) || !string.IsNullOrEmpty(TalkInfo[(int)TEXT_INFO.NAME]) || !string.IsNullOrEmpty(TalkInfo[(int)TEXT_INFO.TALK]))
            {
                if (!string.IsNullOrEmpty(TalkInfo[(int)TEXT_INFO.PORTRAIT]) || !string.IsNullOrEmpty(TalkInfo[(int)TEXT_INFO.NAME]))
                {
                    QuestTalkDlg CharSetting_Dlg = UIFormManager.Instance.OpenUIForm<QuestTalkDlg>("QuestTalk_Dialogue_New5", TsLoadRequest.LoadType.None);
                    CharSetting_Dlg.SetChar(Side, TalkInfo[(int)TEXT_INFO.PORTRAIT]);
                }
                QuestTalkDlg talkDlg = UIFormManager.Instance.OpenUIForm<QuestTalkDlg>("QuestTalk_Dialogue_New5", TsLoadRequest.LoadType.None);
                // These calls pass true as the last argument; PvPAction_QuestTalkWait repeats them
                // with false once the click arrives.
                talkDlg.SetTalk(TalkInfo[(int)TEXT_INFO.NAME], TalkInfo[(int)TEXT_INFO.TALK], true);
                talkDlg.SetDialogue(Side, Dialogue, true);
                talkDlg.SetEmotion(Side, Emotion, true);
            }
        }
        else
            _IsClick = true;

        QuestTalkDlg clickAddDlg = UIFormManager.Instance.GetUIForm<QuestTalkDlg>("QuestTalk_Dialogue_New5", "UI Root (2D)", TsLoadRequest.LoadType.None) as QuestTalkDlg;
        // The handler is added on every Init and removed in OnDeActive through RemoveClickFunc.
        clickAddDlg.AddClickFunc(OnClick);

        // Cleared before Execute polls it, so a next press left over from an earlier talk can't
        // finish this one at once.
        clickAddDlg.QuestTalkNextButtonCheck = false;
        // Marks the start of the click-block window that OnClick measures against.
        _StartTalkTime = UnityEngine.Time.realtimeSinceStartup;
    }
    public override bool Execute()
    {
        // 클릭해서 스킵할 경우를 판단합니다.
        if (NrTSingleton<QuestManager>.Instance.QuestTalkSkipButtonCheck)
        {
            // 스킵 버튼인 경우, 바로 종료시킵니다.
            _IsClick = true;
            return false;
        }

        // 넥스트 버튼인 경우도 있으므로, 한번 더 체크합니다.
        QuestTalkDlg dlg = UIFormManager.Instance.GetUIForm<QuestTalkDlg>("QuestTalk_Dialogue_New5", "UI Root (2D)", TsLoadRequest.LoadType.None) as QuestTalkDlg;
        if (null != dlg && dlg.QuestTalkNextButtonCheck)
        {
            _IsClick = true;
            return false;
        }

        // Returns true while no click has arrived yet.
        return !_IsClick;
    }
    public override bool IsNext()
    {
        // The base talk moves on as soon as Execute stops; QuestTalkWait overrides this to wait on
        // _IsClick.
        return true;
    }
    private void OnClick(object sender, EventArgs e)
    {
        // 특정 시간 안에는 클릭이 안되게 해준다.
        if (Math.Abs(_StartTalkTime - UnityEngine.Time.realtimeSinceStartup) < _BlockClickTime)
            return;
        _IsClick = true;
    }
    public override string GetComment()
    {
        return string.Format("{0} 대사를 {1}에 출력 한다.", TextKey, Side.ToString());
    }
}
