/*
 * Confirmation window for buying a unit. SetControl binds the name, description and portrait, plus
 * three buttons. It routes yes to OnClickGeneralBuyOK on UIEventBuildSelect, and no and close to
 * handlers on UIEventCommon, by method name. SetMessage fills the labels, stores the unit kind on
 * the yes button and picks a portrait from the unit table.
 */
using UnityEngine;

public class GeneralBuyNotifyDlg : UIForm
{
	private const string UI_NAME = "GeneralBuyNotify_New";

	private UIButtonEx _buttonYes;
	private UIButtonEx _buttonNo;

	private UILabel _labelName;
	private UILabel _labeExplain;


	private UIButtonEx _buttonClose;

	private UISprite _spriteFace;
	
	public GeneralBuyNotifyDlg()
	{}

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
		BindControl(UIObject.transform, ref _buttonNo, "Button_No");

		BindControl(UIObject.transform, ref _labelName, "Label_GeneralName");
		BindControl(UIObject.transform, ref _labeExplain, "Label_GeneralExplain");

		BindControl(UIObject.transform, ref _spriteFace, "Sprite_PortUnit");

		// Win 안에 있는 버튼 처리 
		Transform TF_Frame = NkUtil.GetChildNoRecursive(UIObject.transform, "Win");
		BindControl(TF_Frame, ref _buttonClose, "CloseButton");

		GameObject MainSystems = GameObject.Find("UIEventBuildSelect");
		MonoBehaviour mb = MainSystems.GetComponent<MonoBehaviour>();
        _buttonYes.onClick.Add(new EventDelegate(mb, "OnClickGeneralBuyOK"));

		GameObject MainSystems2 = GameObject.Find("UIEventCommon");
		MonoBehaviour mb2 = MainSystems2.GetComponent<MonoBehaviour>();
		_buttonNo.onClick.Add(new EventDelegate(mb2, "OnClickNo"));
		
		_buttonClose.onClick.Add(new EventDelegate(mb2, "OnClickClose"));
	}
	public override void Update()
	{}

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

	public void SetMessage( int kind, string contents1, string contents2 )
	{
		// The yes button carries the kind as data, so the buy handler can tell which unit was
		// confirmed.
		_buttonYes.data = kind;

		_labelName.text = contents1;
		_labeExplain.text =  contents2;

		// Looks up the unit with the MINE info type. When no entry is found the labels keep their
		// new text, but the portrait keeps its previous sprite.
		BaseTable.NrUnitInfo ui = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(kind, BaseTable.NrUnitInfoType.MINE);
		if (ui == null)
		{
			return;
		}

		// For example, a unit whose Code is 12 gets the sprite Pot_12_attackMain.
		string specName = string.Format("Pot_{0}_attackMain", ui.Code);
		_spriteFace.spriteName = specName;
	}
}
