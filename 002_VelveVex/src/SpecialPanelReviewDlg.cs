/*
 * A review prompt with two button layouts. "Button_Type2" holds Yes and No, and "Button_Type1"
 * holds a single OK. SetContents sets the text and picks the layout. Yes opens the store page
 * through Application.OpenURL. It then fetches the "SpecialPanel_Review" form from the form
 * manager and reopens it with a follow-up message and the OK-only layout.
 */
using UnityEngine;

public class SpecialPanelReviewDlg : UIForm
{
	private UILabel _labelContents;

	private UISprite _spritePort;
	private UIButtonEx _buttonYes;
	private UIButtonEx _buttonNo;

	private UIButtonEx _buttonOk;

	/// <summary>
	/// The two containers are kept as fields so that SetContents can switch the active layout.
	/// </summary>
	private Transform _transButtonType1;
	private Transform _transButtonType2;

	public SpecialPanelReviewDlg()
	{

	}

	public override void BindUIControls()
	{
		_transButtonType2 = NkUtil.GetChildNoRecursive(UIObject.transform, "Button_Type2");
		if (null != _transButtonType2)
		{
			BindControl(_transButtonType2, ref _buttonYes, "Button_Yes");
			BindControl(_transButtonType2, ref _buttonNo, "Button_No");
		}

		_transButtonType1 = NkUtil.GetChildNoRecursive(UIObject.transform, "Button_Type1");
		if (null != _transButtonType1)
		{
			BindControl(_transButtonType1, ref _buttonOk, "Button_OK");
		}

		Transform transform = NkUtil.GetChildNoRecursive(UIObject.transform, "Contents_Type1");
		if (null != transform)
		{
			BindControl(transform, ref _labelContents, "Label_Contents");
		}

		BindControl(UIObject.transform, ref _spritePort, "Sprite_Port");
	}

	public override void BindUIEvents()
	{
		BindEvent(_buttonYes, OnClickYes);
		BindEvent(_buttonNo, OnClickNo);

		BindEvent(_buttonOk, OnClickOk);
	}

	public override void Open()
	{
		base.Open();

		// Open always sets the portrait sprite to "Img_google", replacing whatever sprite was
		// there before.
		_spritePort.spriteName = "Img_google";
	}

	private void OnClickYes()
	{
		Application.OpenURL("market://details?id=com.example.game");
		string message = ValtaNix.NTextManager.Instance.GetText("Interface", "2047");

		// This may be the same form instance. It is reconfigured in place rather than closed
		// first.
		SpecialPanelReviewDlg dlg = UIFormManager.Instance.GetUIForm<SpecialPanelReviewDlg>("SpecialPanel_Review");
		if (null != dlg)
		{
			dlg.SetContents(message, 1);
			dlg.Open();
		}
	}

	private void OnClickNo()
	{
		Close();
	}

	private void OnClickOk()
	{
		Close();
	}

	public void SetContents(string strContents, byte type)
	{		
		_labelContents.text = strContents;

		// Type 0 shows Yes and No. Type 1 shows only OK. Any other value changes the text and
		// leaves the visible layout as it was.
		if (type == 0)
		{
			_transButtonType2.gameObject.SetActive(true);
			_transButtonType1.gameObject.SetActive(false);
		}
		if (type == 1)
		{
			_transButtonType2.gameObject.SetActive(false);
			_transButtonType1.gameObject.SetActive(true);
		}
	}
}
