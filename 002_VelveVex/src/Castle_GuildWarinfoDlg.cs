/*
 * An information dialog opened by the rival-select Help button. It binds an OK button at the form
 * root and a close button under the "Win" child, and both call Close.
 */
using UnityEngine;
using ValtaNix;

public class Castle_GuildWarinfoDlg : UIForm
{
    public const string FORM_NAME = "castle_guildwarinfo";

    UIButtonEx m_Btn_OK;
    UIButtonEx m_Btn_Close;

    public override void BindUIControls()
    {
        base.BindUIControls();

        BindControl<UIButtonEx>(UIObject.transform, ref m_Btn_OK, "Button_OK");

        Transform win = UIObject.transform.FindChild("Win");
        BindControl<UIButtonEx>(win, ref m_Btn_Close, "CloseButton");
    }

    public override void BindUIEvents()
    {
        base.BindUIEvents();
        BindEvent(m_Btn_OK, Close);
        BindEvent(m_Btn_Close, Close);
    }
}
