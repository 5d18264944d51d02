/*
 * Wires the update notice buttons in SetControl, because BindUIControls and BindUIEvents are
 * empty. Both buttons call methods by name, OnClickUpdate and OnClickClose, on the first
 * MonoBehaviour of the scene object UIEventCommon, so the click handling lives on that object
 * rather than in this class.
 */
using UnityEngine;

public class UpdateNoticeDlg : UIForm
{
    const string UI_NAME = "UpdateNotify_New";

    UIButtonEx _buttonYes;
    UIButtonEx _buttonClose;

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
        BindControl<UIButtonEx>(UIObject.transform, ref _buttonYes, "Button_Yes");
        Transform win = NkUtil.GetChildNoRecursive(UIObject.transform, "Win");
        BindControl<UIButtonEx>(win, ref _buttonClose, "CloseButton");

        // GameObject.Find only finds an active object, so UIEventCommon must be active in the
        // scene when SetControl runs.
        GameObject obj = GameObject.Find("UIEventCommon");
        MonoBehaviour manager = obj.GetComponent<MonoBehaviour>();

        _buttonYes.onClick.Add(new EventDelegate(manager, "OnClickUpdate"));
        _buttonClose.onClick.Add(new EventDelegate(manager, "OnClickClose"));
    }

    public override void Update()
    {
    }

    public override void Open()
    {
        base.Open();
    }

    public override void Close()
    {
        base.Close();
    }

    public override void Show()
    {
        base.Show();
    }

    public override void Hide()
    {
        base.Hide();
    }
}
