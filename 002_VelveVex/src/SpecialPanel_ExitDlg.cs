/*
 * Asks the player to confirm quitting: the Yes button calls Application.Quit and the No button
 * just closes the form. Controls are found by fixed child paths, and the three labels are refilled
 * from the Systemlogin text table on every OpenInitialize.
 */
using ValtaNix;
using UnityEngine;


public class SpecialPanel_ExitDlg : UIForm
{
    public const string FORM_NAME = "SpecialPanel_Exit";

    UIButtonEx m_BtnYes;
    UIButtonEx m_BtnNo;

    UILabel m_LabelContents;
    UILabel m_Label_Yes;
    UILabel m_Label_No;

    public override void BindUIControls()
    {
        base.BindUIControls();

        // Find takes slash-separated child paths and returns null when a path is missing, and
        // GetComponent on null throws, so these names must match the UI object's hierarchy.
        m_BtnYes = UIObject.transform.Find("Button_Type2/Button_Yes").GetComponent<UIButtonEx>(); // 예 btn
        m_BtnNo = UIObject.transform.Find("Button_Type2/Button_No").GetComponent<UIButtonEx>();    // 아니오 btn

        m_LabelContents = UIObject.transform.Find("Contents_Type1/Label_Contents").GetComponent<UILabel>();
        m_Label_Yes = UIObject.transform.Find("Button_Type2/Button_Yes/Label_yes").GetComponent<UILabel>();
        m_Label_No = UIObject.transform.Find("Button_Type2/Button_No/Label_no").GetComponent<UILabel>();
    }

    public override void BindUIEvents()
    {
        base.BindUIEvents();

        BindEvent(m_BtnNo, Close);
        BindEvent(m_BtnYes, OnClickYes);
    }

    public override void OpenInitialize()
    {
        base.OpenInitialize();

        m_LabelContents.text = NTextManager.Instance.GetText("Systemlogin", "16");
        m_Label_Yes.text = NTextManager.Instance.GetText("Systemlogin", "18");
        m_Label_No.text = NTextManager.Instance.GetText("Systemlogin", "19");
    }

    public override void Close()
    {
        base.Close();
    }

    void OnClickYes()
    {
        Application.Quit();
    } // OnClickYes()
}
