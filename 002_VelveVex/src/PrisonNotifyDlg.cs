/*
 * 황궁에서 포로를 먼저 사용하고 건물을 건설하려고 할때 나오는 메세지 다이얼로그
 */


using UnityEngine;
using System.Security.Cryptography;

using BaseTable;
using ValtaNix;
using Teldetec.Framework.Stage;

public class PrisonNotifyDlg : UIForm
{
    private const string UI_NAME = "PrisonNotice_New";

    private UIButtonEx _buttonYes;
    private UIButtonEx _buttonNo;
    private UIButtonEx _buttonClose;
	private	UILabel		_labelRequireNum;
	private	UILabel		_labelHaveNum;

	/// <summary>
	/// The close button is looked up under the direct child "Win". The two count labels are looked
	/// up on the root.
	/// </summary>
	public override void BindUIControls()
	{
		BindControl<UIButtonEx>(UIObject.transform, ref _buttonYes, "Button_Yes");
		BindControl<UIButtonEx>(UIObject.transform, ref _buttonNo, "Button_No");
		Transform win = NkUtil.GetChildNoRecursive(UIObject.transform, "Win");
		BindControl<UIButtonEx>(win, ref _buttonClose, "CloseButton");
		BindControl<UILabel>(UIObject.transform,ref _labelRequireNum,"Label_PrisonRequireNum");
		BindControl<UILabel>(UIObject.transform,ref _labelHaveNum,"Label_PrisonHaveNum");
	}
	
	public override void BindUIEvents()
	{
		BindEvent(_buttonYes, OnClickUsePrisonerYes);
		BindEvent(_buttonNo, OnClickUsePrisonerNo);
		// The close button shares the No handler, so dismissing the dialog cancels in the same way
		// as pressing No.
		BindEvent(_buttonClose, OnClickUsePrisonerNo);
    }

    public override void Init()
    {
    }

    public override void SetControl()
    {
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

	/// <summary>
	/// contents1 fills the required-count label and contents2 the owned-count label. Both are shown
	/// as given, without formatting.
	/// </summary>
	public void SetMessage(string contents1,string contents2)
	{
		_labelRequireNum.text = contents1;
		_labelHaveNum.text = contents2;
	}
    
    /// <summary>
    /// Tells TerritoryWorker the prisoners are to be used, then closes. The building state is left
    /// as it is.
    /// </summary>
    private void OnClickUsePrisonerYes()
    {
        NrTSingleton<TerritoryWorker>.Instance.on_prisoner_use_yes();
        Close();
    }

    /// <summary>
    /// Besides notifying TerritoryWorker, this clears the selected building and deletes the
    /// temporary building in CTerritory before closing.
    /// </summary>
    private void OnClickUsePrisonerNo()
    {
		NrTSingleton<TerritoryWorker>.Instance.on_prisoner_use_no();

		NrTSingleton<CTerritory>.Instance.ReleaseSelectedBuilding();
        NrTSingleton<CTerritory>.Instance.DeleteTempBuilding();

		Close();
    }
}
