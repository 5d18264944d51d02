/*
 * Base message box. BindUIControls finds the title and close button under "Win", and the contents
 * and yes button at the root. It binds the no button only if present, and remembers the yes
 * label's default text. SetMessge fills the texts, restores that default and shows the close
 * button. Each click closes the form, then tells the MessageBox singleton which button was
 * pressed.
 */
using UnityEngine;

public class MessageBoxDlg : UIForm
{
    protected UILabel lb_title;
    protected UILabel lb_contents;
    protected UIButton btn_yes;
    protected UIButton btn_no;
    protected UIButton btn_close;

    protected UILabel lb_yes;

    private string str_remember_yes = string.Empty;

	public MessageBoxDlg()
	{
	}

    public override void BindUIControls()
    {
        Transform tfFrame = NkUtil.GetChildNoRecursive(UIObject.transform, "Win");
        BindControl(tfFrame, ref lb_title, "Label_Title");
        BindControl(tfFrame, ref btn_close, "CloseButton");

        BindControl(UIObject.transform, ref lb_contents, "Label_Contents");
        BindControl(UIObject.transform, ref btn_yes, "Button_Yes");

        
        // The yes label is the Label child of Button_Yes.
        Transform tfChecker = UIObject.transform.FindChild("Button_Yes");
        BindControl(tfChecker, ref lb_yes, "Label");



        // The Transform converts to bool through UnityEngine.Object, which is true when the child
        // exists. Otherwise btn_no stays null, which BindUIEvents and ActiveAllButton check for.
        bool bCheck = NkUtil.GetChildNoRecursive(UIObject.transform, "Button_No");
        if (bCheck)
        {
            BindControl(UIObject.transform, ref btn_no, "Button_No");
        }
     
        // The default yes text comes from the localization keys when that component is present, or
        // else from the label's text at bind time.
        NTextKeyForUILabel str = lb_yes.GetComponent<NTextKeyForUILabel>();
        if(str != null)
        {   
            str_remember_yes = ValtaNix.NTextManager.Instance.GetText(str.GroupKey(), str.TextKey());
        }
        else
            str_remember_yes = lb_yes.text;
    }


    public override void BindUIEvents()
    {
        if (null != btn_yes)
        {
            BindEvent(btn_yes, OnClick_Yes);
        }

        if (null != btn_no)
        {
            BindEvent(btn_no, OnClick_No);
        }

        if (null != btn_close)
        {
            BindEvent(btn_close, OnClick_Close);
        }
           
    }

	/**
     * @brief  set message 
     */
    public virtual void SetMessge(string title, string contents)
	{
        lb_title.text = title;
        lb_contents.text = contents;
		// Restoring the default here means ChangeYesBtnLabel lasts only until the next SetMessge.
		lb_yes.text = str_remember_yes;
		btn_close.gameObject.SetActive(true);
	}

    public void SetContentsMessage(string contents)
    {
        lb_contents.text = contents;
    }

	public void ActiveAllButton(bool active)
	{
        if (null != btn_yes)
            btn_yes.gameObject.SetActive(active);

		if (null != btn_no)
			btn_no.gameObject.SetActive(active);

		if (null != btn_close)
			btn_close.gameObject.SetActive(active);
	}

	public void ActiveYesButton(bool active)
	{
		if (null != btn_yes)
			btn_yes.gameObject.SetActive(active);
	}

	public void ActiveCloseButton(bool active)
	{

        btn_close.gameObject.SetActive(active);
    }

	public void ChangeYesBtnLabel(string str)
	{
		lb_yes.text = str;
	}

	/**
     * @brief  Close the message box Ui 
     */
	public virtual void close()
	{
        // Closes this form by its UIObject name.
        UIFormManager.Inst.CloseUIForm<MessageBoxDlg>(this.UIObject.name);
    }

    /**
     * @brief  yes 에 대한 액션 처리 
     */
    public virtual void OnClick_Yes()
    {
        // The box is closed before the singleton is notified, so the callback runs with it already
        // gone.
        close();
        NrTSingleton<MessageBox>.Instance.OnYes();
    }

    /**
     * @brief no 에 대한 액션 처리 
     */
    public virtual void OnClick_No()
    {
        close();
        NrTSingleton<MessageBox>.Instance.OnNo();
    }


    /**
     * @brief 메시지 박스 클로즈 닫으라는 신호 닫기 버튼을 누르면 동작 
     */
    public virtual void OnClick_Close()
    {
        close();
        NrTSingleton<MessageBox>.Instance.OnClose();
    }
}
