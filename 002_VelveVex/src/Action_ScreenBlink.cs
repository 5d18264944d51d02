/*
 * Blinks a colored overlay in the quest warning dialog for at least PlayTime seconds. Init sets
 * the color, starts the overlay transparent and computes the half-cycle length. Each Execute ramps
 * the alpha along a linear curve, flips direction every half-cycle, and closes the dialog once
 * PlayTime has passed.
 */
using UnityEngine;
using ValtaNix;
using System;


/// <summary>
/// 입력시간 만큼 화면에 깜빡임을 삽입한다.
/// </summary>
public class Action_ScreenBlink : EventTriggerSystem.Action
{
    // 깜박임이 작동할 시간 : 최소시간.
    public float PlayTime = 0.0f;

    // 초당 깜빡이는 횟수
    public float CountPerSecond = 0.0f;

    // 화면 출력 영역의 투명도
    public float ScreenAlpha = 0.0f;

    // 화면 출력 영역의 색상
    public float R = 0.0f;
    public float G = 0.0f;
    public float B = 0.0f;

    private float _StartTime = 0.0f;
    
    private float _CheckedTime = 0.0f;
    private float _RenderTime = 0.0f;
    private float _StarAlpha = 0.0f;
    private float _EndAlpha = 0.0f;
    private AnimationCurve _Alphalinear;

    private const float DivideTime = 2.0f;

    public Action_ScreenBlink() : base()
    { 
    }

    public override void Init()
    {
        QuestWarningDlg Dlg = UIFormManager.Instance.OpenUIForm<QuestWarningDlg>("Quest_Warning_New");

        Dlg.selectPotrait_widget_color = new Color(R, G, B);
        Dlg.selectPotrait_widget_alpha = 0.0f;

        // _StartTime : PlayTime 최소 시간 체크용.
        _StartTime = Time.realtimeSinceStartup;
        // One blink is a fade up plus a fade down, so each half gets 1 / (CountPerSecond * 2)
        // seconds; at 2 blinks per second that is 0.25 s.
        _RenderTime = 1.0f / (CountPerSecond * DivideTime);

    }

    public override bool Execute()
    {
        // 시간내에 종료되면 False를 돌려준다.
        if (Math.Abs(_StartTime - Time.realtimeSinceStartup) > PlayTime)
        {
            UIFormManager.Instance.CloseUIForm<QuestWarningDlg>();
            return false;
        }

        if (Math.Abs( _CheckedTime - Time.realtimeSinceStartup ) >= _RenderTime)
        {
            // Alternates between ramping 0 up to ScreenAlpha and back down. With ScreenAlpha 0
            // both ends are 0, so nothing shows.
            if (_EndAlpha != ScreenAlpha)
            {
                _StarAlpha = 0.0f;
                _EndAlpha = ScreenAlpha;
            }
            else
            {
                _StarAlpha = ScreenAlpha;
                _EndAlpha = 0.0f;
            }

            // The curve spans real time from now to the end of this half, so Evaluate below
            // returns the alpha for the current moment.
            _Alphalinear = AnimationCurve.Linear(Time.realtimeSinceStartup, _StarAlpha, Time.realtimeSinceStartup + _RenderTime, _EndAlpha);
            _CheckedTime = Time.realtimeSinceStartup;
        }

        QuestWarningDlg Dlg = UIFormManager.Instance.GetUIForm<QuestWarningDlg>("Quest_Warning_New");
        Dlg.selectPotrait_widget_alpha = _Alphalinear.Evaluate(Time.realtimeSinceStartup);

        // true를 리턴한다.
        return true;
    }

    public override bool IsNext()
    {
        return true;
    }

    public override string GetComment()
    {
        return string.Format(" {0}초 동안 화면을 1초에 {1}번 에 깜빡인다", PlayTime, CountPerSecond);
    }
}
