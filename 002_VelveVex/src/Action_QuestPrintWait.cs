/*
 * Runs a two-sided quest conversation in the scroll dialog until the player clicks through it.
 * OnActive splits each non-empty key's text on '^', and Init needs those arrays to fill portraits,
 * names and the first line after hiding the attack UI. Each click advances through extra lines or
 * ends the talk. IsNext then closes the scroll dialog and reopens the attack UI, and
 * QuestManager's skip flag cuts the wait short.
 */
using UnityEngine;
using ValtaNix;

public class Action_QuestPrintWait : EventTriggerSystem.Action
{

    public string LeftTextKey = string.Empty;
    public string RightTextKey = string.Empty;
    public string AddTextKey = string.Empty;

    /// <summary>
    /// Split texts are read from piece 1 (portrait), 2 (name) and 3 (line). Piece 0 is ignored, so
    /// each text must yield at least four pieces.
    /// </summary>
    enum TEXT_INFO
    {
        PORTRAIT = 1,
        NAME,
        TALK,
    }
    /// <summary>
    /// Becomes true through OnClick or the skip flag and marks the talk as done.
    /// </summary>
    private bool _IsClick = false;

    private string[] LeftTalkInfo = null;
    private string[] RightTalkInfo = null;
    private string[] AddTalkInfo = null;

    /// <summary>
    /// Next AddTalkInfo piece to display, reset to 1 in Init so piece 0 is never shown.
    /// </summary>
    private int AddTalkCount = 1;

    public Action_QuestPrintWait() : base()
    { 
    }

    public override void OnActive()
    {
        // Keys left empty keep their array null, which selects left-only, right-only or both-sides
        // layout in Init.
        if (LeftTextKey != string.Empty)
        {
            string strTalk = NTextManager.Instance.GetText("QuestTalk", LeftTextKey);
            LeftTalkInfo = strTalk.Split('^');
        }

        if (RightTextKey != string.Empty)
        {
            string strTalk = NTextManager.Instance.GetText("QuestTalk", RightTextKey);
            RightTalkInfo = strTalk.Split('^');
        }

        if (AddTextKey != string.Empty)
        {
            string strTalk = NTextManager.Instance.GetText("QuestTalk", AddTextKey);
            AddTalkInfo = strTalk.Split('^');
        }
    }

    public override void Init()
    {
        UIFormManager.Instance.CloseUIForm<AttackMainDlg>();

        QuestScrollDlg pQScrollDlg = UIFormManager.Instance.OpenUIForm<QuestScrollDlg>("QuestTalk_PrintUI_New3");
        if (null != pQScrollDlg)
            pQScrollDlg.SetSkipButton();

        AddTalkCount = 1;

        _IsClick = false;

        // 잘못된 사용이다. 텍스트가 존재하지 않아도 컨트롤 되게 만든것은 사용하는 사람의 문제.
        if (null != LeftTalkInfo && null == RightTalkInfo)
        {
            QuestScrollDlg Dlg = UIFormManager.Instance.GetUIForm<QuestScrollDlg>("QuestTalk_PrintUI_New3");
            if (null != Dlg)
            {
                Dlg.SetLeftChar(LeftTalkInfo[1]);
                Dlg.SetLeftName(LeftTalkInfo[2]);
                Dlg.SetTalk(LeftTalkInfo[3]);
            }
        }
        else if (null == LeftTalkInfo && null != RightTalkInfo)
        {
            QuestScrollDlg Dlg = UIFormManager.Instance.GetUIForm<QuestScrollDlg>("QuestTalk_PrintUI_New3");
            if (null != Dlg)
            {
                Dlg.SetRightChar(RightTalkInfo[1]);
                Dlg.SetRightName(RightTalkInfo[2]);
                Dlg.SetTalk(RightTalkInfo[3]);
            }
        }
        else if (null != LeftTalkInfo && null != RightTalkInfo)
        {
            QuestScrollDlg Dlg = UIFormManager.Instance.GetUIForm<QuestScrollDlg>("QuestTalk_PrintUI_New3");
            if (null != Dlg)
            {
                Dlg.SetCharAll(LeftTalkInfo[1], RightTalkInfo[1]);
                Dlg.SetNameAll(LeftTalkInfo[2], RightTalkInfo[2]);
                // When both sides are present, only the left text's line is spoken.
                Dlg.SetTalk(LeftTalkInfo[3]);
            }
        }

        // Clicks are wired even if no text was set, in which case the dialog shows nothing but
        // still waits.
        QuestScrollDlg pQScrollDlg2 = UIFormManager.Instance.GetUIForm<QuestScrollDlg>("QuestTalk_PrintUI_New3");
        if (null != pQScrollDlg2)
            pQScrollDlg2.Click = OnClick;
    }

    public override bool Execute()
    {
        if( NrTSingleton<QuestManager>.Instance.QuestTalkSkipButtonCheck )
        {
            _IsClick = true;
            // Returning here skips IsNext, so the scroll dialog is not closed on this path.
            return false;
        }

        return !IsNext();
    }

    public override bool IsNext()
    {
        if (_IsClick)
        {
            UIFormManager.Instance.CloseUIForm<QuestScrollDlg>();

            UIFormManager.Instance.OpenUIForm<AttackMainDlg>("AttackMain_New7");
        }

        return _IsClick;
    }

    public override string GetComment()
    {
        return string.Format("왼쪽에 {0}를 오른쪽에 {1}을 출력한다", LeftTextKey, RightTextKey);
    }

    public void OnClick()
    {
        if (null != AddTalkInfo)
        {
            QuestScrollDlg Dlg = UIFormManager.Instance.GetUIForm<QuestScrollDlg>("QuestTalk_PrintUI_New3");
            if (null != Dlg)
                Dlg.SetTalk(AddTalkInfo[AddTalkCount++]);

            if (AddTalkCount >= AddTalkInfo.Length )
            {
                _IsClick = true;

                Dlg = UIFormManager.Instance.GetUIForm<QuestScrollDlg>("QuestTalk_PrintUI_New3");
                if( null != Dlg )
                    Dlg.Click = null;
            }
            
        }
        else
        {
            // With no extra lines, one click finishes the talk.
            _IsClick = true;

            QuestScrollDlg Dlg = UIFormManager.Instance.GetUIForm<QuestScrollDlg>("QuestTalk_PrintUI_New3");
            if (null != Dlg)
                Dlg.Click = null;
        }
    }
}
