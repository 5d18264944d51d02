using UnityEngine;

/// <summary>
/// Moves a vertical list's clipping so that the selected row sits at the middle of the view.
/// </summary>
public class UIPanelPositionSetter : NrTSingleton<UIPanelPositionSetter>
{
	private UIPanelPositionSetter()
	{
	}

	public void PanelPositionSetting_AccordingTo_SelectedItem(UIScrollView scrollView, GameObject selectedItem)
	{
		if (scrollView == null || selectedItem == null || scrollView.panel == null)
			return;

		UIPanel panel = scrollView.panel;
		Vector3 itemPos = scrollView.transform.InverseTransformPoint(selectedItem.transform.position);

		Vector2 offset = panel.clipOffset;
		offset.y = itemPos.y - panel.baseClipRegion.y;
		panel.clipOffset = offset;
	}
}
