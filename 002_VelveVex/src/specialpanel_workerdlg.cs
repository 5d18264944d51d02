/*
 * A panel whose only control is a close button. Closing it opens the "Mail_New" mail box form. It
 * also closes the "Menu" panel when the click came from a button under "Menu", and it clears the
 * mail menu notice.
 */
using UnityEngine;


public class SpecialPanel_WorkerDlg : UIForm
{
    public static string FORM_NAME = "specialPanel_worker";

    private UIButtonEx m_CloseButton;

    public override void BindUIControls()
    {
        base.BindUIControls();
        m_CloseButton = UIObject.transform.Find("Button_Type2/Button_No").GetComponent<UIButtonEx>();
    }

    public override void BindUIEvents()
    {
        base.BindUIEvents();
        BindEvent(m_CloseButton, Close);
    }

    public override void Open()
    {
        base.Open();
    }

    public override void Close()
    {
        base.Close();

        // The base close runs first. The mail box is then opened every time this panel closes,
        // whichever path triggered the close.
        UIFormManager.Instance.OpenUIForm<MailBoxDlg>("Mail_New", TsLoadRequest.LoadType.None);

        // 설정창에서 바로 들어온 경우
        if (null != UIButton.current && null != UIButton.current.transform.parent && "Menu" == UIButton.current.transform.parent.name)
            UITool.ClosePanel("Menu");

        NrTSingleton<MenuNoticeManager>.Instance.set_menu_notice(MenuNoticeManager.eNoticeType.MAIL, false);
    }
}
