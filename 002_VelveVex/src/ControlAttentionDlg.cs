using UnityEngine;

/// <summary>
/// Tutorial overlay that dims the screen and points at the control the player must press. UnSet
/// takes the pointer away once the building is selected; while a building works, its
/// finish-now button on the overlay shows the cash it costs.
/// </summary>
public class ControlAttentionDlg : UIForm
{
	private GameObject m_Go_Arrow;
	private UIButtonEx m_Btn_Cash;
	private UILabel m_Label_Cash;

	public override void BindUIControls()
	{
		Transform arrow = NkUtil.GetChild(UIObject.transform, "Arrow");
		if (arrow != null)
			m_Go_Arrow = arrow.gameObject;

		BindControl<UIButtonEx>(UIObject.transform, ref m_Btn_Cash, "Button_Cash");
		if (m_Btn_Cash != null)
			BindControl<UILabel>(m_Btn_Cash.transform, ref m_Label_Cash, "Label_Cash");
	}

	public void UnSet()
	{
		if (m_Go_Arrow != null)
			m_Go_Arrow.SetActive(false);
	}

	public void UpdateSelectBuildingCashButton(long cash)
	{
		if (m_Label_Cash != null)
			m_Label_Cash.text = cash.ToString();
	}
}
