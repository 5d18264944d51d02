/*
 * Notice dialog whose text depends on CUser's isDayPlayTimeOverPopup flag. The Yes and close
 * buttons both just close it. Closing also resets IdleTimeChecker.
 */
using UnityEngine;
using ValtaNix;

public class NetworkNotifyDlg : UIForm
{
    protected UILabel		lb_contents;
    
    protected UIButton btn_yes		    = null;
    protected UIButton btn_close        = null;

    public override void BindUIControls()
    {
        Transform winRoot = NkUtil.GetChildNoRecursive( UIObject.transform, "Win" );
        BindControl<UIButton>(winRoot, ref btn_close, "CloseButton");

        BindControl<UILabel>(UIObject.transform, ref lb_contents, "Label_Contents");
        BindControl<UIButton>(UIObject.transform, ref btn_yes, "Button_Yes");
    }

    public override void BindUIEvents()
    {
        if( btn_yes != null)
            UIForm.BindEvent(btn_yes, new EventDelegate.Callback(OnClick_Yes));

        // The close button uses the same handler as Yes, so both paths end in Close and the idle
        // reset.
        if (btn_close != null)
            UIForm.BindEvent(btn_close, new EventDelegate.Callback(OnClick_Yes));
    }

    public override void Open()
    {
        base.Open();

        // Logs the flag through the error log on every opening.
        NDebug.LogError("CUser.Instance.isDayPlayTimeOverPopup = {0}", new object[] { NrTSingleton<CUser>.Instance.isDayPlayTimeOverPopup });

        if (NrTSingleton<CUser>.Instance.isDayPlayTimeOverPopup == true)
        {
            lb_contents.text = NTextManager.Instance.GetText("Interface", 510);
        }
        else
        {
            lb_contents.text = NTextManager.Instance.GetText("Interface", 504);
        }
    }

    public override void Close()
    {
        base.Close();
        // Runs after the base close, so the idle timer restarts however the dialog was dismissed.
        NrTSingleton<IdleTimeChecker>.Instance.Reset();
    }

    public void OnClick_Yes()
    {
        Close();
    }
}
