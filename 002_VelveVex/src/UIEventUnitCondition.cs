using UnityEngine;

/// <summary>
/// The unit condition window's buttons.
/// </summary>
public class UIEventUnitCondition : MonoBehaviour
{
	public void OnClickClose()
	{
		UIFormManager.Instance.CloseUIForm<UnitConditionDlg>("UnitCondition_New3");
	}
}
