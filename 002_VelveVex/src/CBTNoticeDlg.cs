/*
 * Shows a notice window whose buttons are handled outside this class. SetControl binds Button_Yes
 * from the root and CloseButton from the "Win" child. It then routes their clicks by method name
 * to OnClickPhoneNumber and OnClickClose on the first MonoBehaviour of the scene object
 * UIEventCommon. The lifecycle overrides only forward to UIForm.
 */
using UnityEngine;

public class CBTNoticeDlg : UIForm
{
    private const string UI_NAME = "CBTNotice_New";

    private UIButtonEx _buttonYes;
    private UIButtonEx _buttonClose;

    public CBTNoticeDlg()
    { }

    public override void BindUIControls()
    {
    }

    public override void BindUIEvents()
    {
    }

    public override void Init()
    {
    }

    public override void SetControl()
    {
        BindControl(UIObject.transform, ref _buttonYes, "Button_Yes");

        // Win 안에 있는 버튼 처리 
        Transform TF_Frame = NkUtil.GetChildNoRecursive(UIObject.transform, "Win");
        BindControl(TF_Frame, ref _buttonClose, "CloseButton");

        // An active UIEventCommon object must exist in the scene, since GameObject.Find returns
        // null when it finds none.
        GameObject MainSystems = GameObject.Find("UIEventCommon");
        MonoBehaviour mb = MainSystems.GetComponent<MonoBehaviour>();
        _buttonYes.onClick.Add(new EventDelegate(mb, "OnClickPhoneNumber"));        
        _buttonClose.onClick.Add(new EventDelegate(mb, "OnClickClose"));
    }
    public override void Update()
    { }

    public override void Open()
    {
        base.Open();
    }

    public override void Close()
    {
        base.Close();
    }
    public override void Hide()
    {
        base.Hide();
    }

    public override void Show()
    {
        base.Show();
    }
}
