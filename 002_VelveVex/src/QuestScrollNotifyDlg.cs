/*
 * Shows one notification string: SetControl binds the Label_Notify label under the form root, and
 * SetMessage writes text into it, so SetControl must run first.
 */
using UnityEngine;

public class QuestScrollNotifyDlg : UIForm
{
    UILabel _labelNotify;

	public override void BindUIControls()
	{
	}

	public override void BindUIEvents()
	{

	}

	public override void Init() {}

	public override void SetControl()
    {
        BindControl(UIObject.transform, ref _labelNotify, "Label_Notify");
	}

	public override void Update() { }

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

    public void SetMessage(string notifyMsg)
	{
		_labelNotify.text = notifyMsg;
	}
}
