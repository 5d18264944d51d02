/*
 * Shows one mentor line in the quest talk dialog and waits until it is dismissed. OnActive splits
 * TextKey's text by '^'. Init indexes that array, so OnActive must have run first and produced at
 * least four pieces. Init closes the attack and selected-unit panels, fills the dialog and
 * registers OnClick. Execute ends on the quest skip flag, the dialog's next-button flag or a
 * click, and OnDeActive unregisters the handler.
 */
using UnityEngine;
using ValtaNix;
using System;


public class Action_QuestTalk : EventTriggerSystem.Action
{
    public string TextKey = string.Empty;
    public QuestTalkDlg._QUEST_TALK_SIDE Side;
    public QuestTalkDlg._QUEST_TALK_DIALOGUE Dialogue;
    public QuestTalkDlg._QUEST_TALK_EMOTION Emotion;

    protected string[] TalkInfo = null;

    protected enum TEXT_INFO
    {
        PORTRAIT = 1,
        NAME,
        TALK,
    }

    protected bool _IsClick = false;
    /// <summary>
    /// Clicks closer than this many seconds to the talk's start are ignored. At 0 no click is
    /// blocked, because the gap is never below zero. With 0.5, a click 0.3 s in is dropped.
    /// </summary>
    protected float _BlockClickTime = 0.0f;
    protected float _StartTalkTime = 0.0f;

    protected float _SkipTime = 5.0f;

    public Action_QuestTalk() : base()
    {
    }

    public override void OnActive()
    {
        string strTalk = NTextManager.Instance.GetText("QuestTalk", TextKey);
        TalkInfo = strTalk.Split('^');

    }

    public override void OnDeActive()
    {
        QuestTalkDlg Dlg = UIFormManager.Instance.GetUIForm<QuestTalkDlg>("QuestTalk_Dialogue_New5");
        if (null != Dlg)
        {
            Dlg.RemoveClickFunc(OnClick);
        }
    }

    public bool IsShow()
    {
        return true;
    }

    public override void Init()
    {
		UIFormManager.Instance.CloseUIForm<AttackMainDlg>();

        UIFormManager.Instance.CloseUIForm<SelectedUnitDlg>();

        QuestTalkDlg Q = UIFormManager.Instance.OpenUIForm<QuestTalkDlg>("QuestTalk_Dialogue_New5");
        if (null != Q)
            Q.SetSkipButton();

        _IsClick = false;
        _StartTalkTime = 0.0f;



        if (IsShow())
        {
            // Nothing is drawn when portrait, name and line are all empty, but the click handler
            // below is still added.
            if (!string.IsNullOrEmpty(TalkInfo[(int)TEXT_INFO.PORTRAIT]) || !string.IsNullOrEmpty(TalkInfo[(int)TEXT_INFO.NAME]) || !string.IsNullOrEmpty(TalkInfo[(int)TEXT_INFO.TALK]))
            {
                // A name alone is enough to set the portrait slot, using whatever portrait piece
                // exists.
                if (!string.IsNullOrEmpty(TalkInfo[(int)TEXT_INFO.PORTRAIT]) || !string.IsNullOrEmpty(TalkInfo[(int)TEXT_INFO.NAME]))
                {
                    QuestTalkDlg CharDlg = UIFormManager.Instance.OpenUIForm<QuestTalkDlg>("QuestTalk_Dialogue_New5");
                    CharDlg.SetChar(Side, TalkInfo[(int)TEXT_INFO.PORTRAIT]);
                }

                QuestTalkDlg TalkDlg = UIFormManager.Instance.OpenUIForm<QuestTalkDlg>("QuestTalk_Dialogue_New5");
                TalkDlg.SetTalk(TalkInfo[(int)TEXT_INFO.NAME], TalkInfo[(int)TEXT_INFO.TALK], true);
                TalkDlg.SetDialogue(Side, Dialogue, true);
                TalkDlg.SetEmotion(Side, Emotion, true);
                
              }


        }
        else
            _IsClick = true;


        QuestTalkDlg Dlg = UIFormManager.Instance.GetUIForm<QuestTalkDlg>("QuestTalk_Dialogue_New5");
        Dlg.AddClickFunc(OnClick);

        // Clears a next-button press left from an earlier talk so it cannot end this one at once.
        Dlg.QuestTalkNextButtonCheck = false;
        _StartTalkTime = Time.realtimeSinceStartup;


    }

    public override bool Execute()
    {
        if (NrTSingleton<QuestManager>.Instance.QuestTalkSkipButtonCheck)
        {
            _IsClick = true;
            return false;
        }

        QuestTalkDlg Dlg = UIFormManager.Instance.GetUIForm<QuestTalkDlg>("QuestTalk_Dialogue_New5");
        if (null != Dlg)
        {
            if (Dlg.QuestTalkNextButtonCheck == true)
            {
                _IsClick = true;
                return false;
            }
        }

        return !_IsClick;
    }

    /// <summary>
    /// Always true, because the wait lives in Execute; Action_QuestTalkWait instead waits here.
    /// </summary>
    public override bool IsNext()
    {
        return true;
    }

    private void OnClick(object sender, EventArgs e)
    {
        if (Math.Abs(_StartTalkTime - Time.realtimeSinceStartup) < _BlockClickTime)
            return;

        _IsClick = true;
    }

    public override string GetComment()
    {
        return string.Format("{0} 멘토를 {1}에 띄운다.", TextKey, Side.ToString());
    }
}
