/*
 * Minimal form that binds one label under Center/OtherObj through the nested CenterCtrl, routes
 * that label's click to OnClickEvent, and runs a close callback once. Binding, event hookup and
 * Init each catch any exception, log it and print it on screen instead of letting it propagate.
 */
using System;
using UnityEngine;
using ValtaNix;



////////////////////////////////////////////////////////////////////
//////////////////////////////////////////////////////////////////// ExampleDlg
////////////////////////////////////////////////////////////////////
public class ExampleDlg : UIForm
{
    private ExampleDlg.CenterCtrl centerCtrl;
    public static string UI_NAME = "Example";


    #region Ctrl
    /// <summary>
    /// Looks up Center and then OtherObj below it; a missing Center makes the constructor throw,
    /// and BindUIControls catches that.
    /// </summary>
    public class CenterCtrl
    {
        public GameObject Obj;

        public UILabel LbEexample;

        public CenterCtrl(GameObject uiObject)
        {
            Transform trans_Center = NkUtil.GetChildNoRecursive(uiObject.transform, "Center");
            Obj = trans_Center.gameObject;

            Transform trans_Other = NkUtil.GetChildNoRecursive(trans_Center, "OtherObj");
            BindControl(trans_Other, ref LbEexample, "Label");
        }

        public void Initialize()
        {

        }

        public void Release()
        {

        }
    }
    #endregion

    #region Event
    public override void OpenInitialize()
    {
    }

    public override void BindUIControls()
    {
        try
        {
            // If the constructor throws, centerCtrl stays null, so BindUIEvents and Init then
            // throw too, and those exceptions are caught and logged as well.
            centerCtrl = new CenterCtrl(UIObject);
        }
        catch (Exception se)
        {
            NDebug.LogError(se);
            ScreenPrinter.Print(se.ToString());
        }
    }

    public override void BindUIEvents()
    {
        try
        {
            BindEvent(centerCtrl.LbEexample, OnClickEvent);
        }
        catch (Exception se)
        {
            NDebug.LogError(se);
            ScreenPrinter.Print(se.ToString());
        }
    }

    public override void Init()                 /// 최초생성시 한번 호출 된다
    {
        try
        {
            centerCtrl.Initialize();
        }
        catch (Exception se)
        {
            NDebug.LogError(se);
            ScreenPrinter.Print(se.ToString());
        }
    }

    public override void Open()
    {
        base.Open();
    }

    public override void Close()
    {
        base.Close();
    }

    public UIForm.CallBackClose callBackCloseEvent;
    /// <summary>
    /// The callback runs at most once per assignment, because it is cleared right after it is
    /// invoked.
    /// </summary>
    public override void CloseProcess()
    {
        if (callBackCloseEvent != null)
        {
            callBackCloseEvent();
            callBackCloseEvent = null;
        }
    }

    public override void Hide()
    {
        base.Hide();
    }

    public override void Show()
    {
        base.Show();
    }

    public void OnClickEvent()
    {
      
    }
    #endregion
}
