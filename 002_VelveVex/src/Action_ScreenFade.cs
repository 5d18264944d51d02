/*
 * Provides two overlay actions on the quest warning dialog. Action_ScreenFade hides the attack UI
 * and shows the overlay fully opaque for PlayTime seconds. It then makes the overlay transparent
 * and reopens the attack UI. Action_ScreenFadeInOut leaves the animation to the dialog's fade_in
 * or fade_out and only times it here.
 */
using UnityEngine;
using ValtaNix;
using System;

public class Action_ScreenFade : EventTriggerSystem.Action
{
    public float PlayTime = 0.0f;
    public float R = 0.0f;
    public float G = 0.0f;
    public float B = 0.0f;

    private float _StartTime = 0.0f;
    public float ScreenAlpha = 1.0f;


    public Action_ScreenFade() : base()
    { 
    }

    public override void Init()
    {
        UIFormManager.Instance.CloseUIForm<AttackMainDlg>();

        QuestWarningDlg Dlg = UIFormManager.Instance.OpenUIForm<QuestWarningDlg>("Quest_Warning_New");

        Dlg.selectPotrait_widget_color = new Color(R, G, B);
        // Starts fully opaque at once; nothing in this class ramps the alpha.
        Dlg.selectPotrait_widget_alpha = 1.0f;

        _StartTime = Time.realtimeSinceStartup;

    }

    public override bool Execute()
    {
        if (Math.Abs(_StartTime - Time.realtimeSinceStartup) >= PlayTime)
        {
            QuestWarningDlg Dlg = UIFormManager.Instance.GetUIForm<QuestWarningDlg>("Quest_Warning_New");
            // The overlay is made transparent rather than closed, so the warning dialog stays
            // open.
            Dlg.selectPotrait_widget_alpha = 0.0f;

            UIFormManager.Instance.OpenUIForm<AttackMainDlg>("AttackMain_New7");
            return false;
        }

        return true;
    }

    public override bool IsNext()
    {
        return true;
    }

    public override string GetComment()
    {
        return string.Format(" {0}초 동안 화면을 페이드 시킨다", PlayTime);
    }

  

}

public class Action_ScreenFadeInOut : EventTriggerSystem.Action
{
    public enum Type
    {
        FadeIn,
        FadeOut,
    }
    public Type FadeType = Type.FadeIn;

    public float PlayTime = 0.0f;
    public float ScreenAlpha = 0.0f;
    public float R = 0.0f;
    public float G = 0.0f;
    public float B = 0.0f;

    private float _StartTime = 0.0f;

    public Action_ScreenFadeInOut()
        : base()
    {
    }

    public override void OnActive()
    {
    }

    public override void Init()
    {
        UIFormManager.Instance.CloseUIForm<AttackMainDlg>();

        QuestWarningDlg Dlg = UIFormManager.Instance.OpenUIForm<QuestWarningDlg>("Quest_Warning_New");
        Dlg.selectPotrait_widget_color = new Color(R, G, B);

        _StartTime = Time.realtimeSinceStartup;

        if (FadeType == Type.FadeIn)
        {
            Dlg.fade_in(PlayTime, ScreenAlpha);
        }
        else
        {
            Dlg.fade_out(PlayTime, ScreenAlpha);
        }
    }

    public override bool Execute()
    {
        return !IsNext();
    }

    public override bool IsNext()
    {
        // Completion is timed here against PlayTime, so the action ends after PlayTime whatever
        // the dialog's own fade does.
        if (Math.Abs(_StartTime - Time.realtimeSinceStartup) >= PlayTime)
        {
            // Only a fade-out reopens the attack UI; after a fade-in it stays closed until another
            // action opens it.
            if (FadeType == Type.FadeOut)
            {
                UIFormManager.Instance.OpenUIForm<AttackMainDlg>("AttackMain_New7");
            }
            return true;
        }

        return false;
    }

    public override string GetComment()
    {
        if (FadeType == Type.FadeIn)
        {
            return string.Format(" {0}초 동안 화면을 페이드 인 시킨다", PlayTime);
        }
        else
        {
            return string.Format(" {0}초 동안 화면을 페이드 아웃 시킨다", PlayTime);
        }
    }

}
