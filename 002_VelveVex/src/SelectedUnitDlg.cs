/*
 * Wraps a selected-unit panel: BindUIControls finds a sprite and a population label by child name,
 * and the setters then change the sprite's name, the label's text or whether the label is shown;
 * the other overrides do nothing.
 */
using UnityEngine;
using ValtaNix;
public class SelectedUnitDlg : UIForm
{
	private UISprite Sprite_SelectedUnit;
	private UILabel Label_UsePopulationNum;
	
	
	
	
	
	public override void BindUIControls()
	{
		BindControl<UISprite>(UIObject.transform, ref Sprite_SelectedUnit, 		"Sprite_SelectedUnit");
		BindControl<UILabel>(UIObject.transform, ref Label_UsePopulationNum, 	"Label_UsePopulationNum");
	}
	
	public override void BindUIEvents()
	{
	}
	
	public override void Init()
	{
	}
	
	public override void SetControl ()
	{
	}
	
	public override void Update()
	{
	}
	
	
	public UIPanel GetPanel()
	{
		return UIObject.GetComponent<UIPanel>();
	}
	
	public void SetSprite(string code)
	{
		// The sprite name is built from the code, e.g. code "12" gives "Pot_12_attackMain".
		Sprite_SelectedUnit.spriteName = string.Format("Pot_{0}_attackMain",code);
	}
	
	public void SetUsePopulationNum(string strNum)
	{
		Label_UsePopulationNum.text = strNum;
	}
	
	public void SetUsePopulationNum(bool bActive)
	{
		Label_UsePopulationNum.gameObject.SetActive(bActive);
	}
}
