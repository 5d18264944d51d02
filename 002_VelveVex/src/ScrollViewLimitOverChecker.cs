using UnityEngine;

/// <summary>
/// Sits on a scroll view. When a drag ends with the content pulled past its first end the front
/// callback runs, past its last end the rear callback (lists use it to ask for the next page).
/// </summary>
public class ScrollViewLimitOverChecker : MonoBehaviour
{
	public delegate void FrontOverCallback();

	public delegate void RearOverCallback();

	private FrontOverCallback m_FrontCallback = null;
	private RearOverCallback m_RearCallback = null;
	private UIScrollView m_ScrollView = null;

	public void SetCallback(FrontOverCallback frontCallback, RearOverCallback rearCallback)
	{
		m_FrontCallback = frontCallback;
		m_RearCallback = rearCallback;

		if (m_ScrollView == null)
		{
			m_ScrollView = GetComponent<UIScrollView>();
			if (m_ScrollView != null)
				m_ScrollView.onDragFinished += OnDragFinished;
		}
	}

	private void OnDragFinished()
	{
		if (m_ScrollView == null || m_ScrollView.panel == null)
			return;

		Bounds b = m_ScrollView.bounds;
		Vector3 constraint = m_ScrollView.panel.CalculateConstrainOffset(b.min, b.max);

		// The offset is the move that brings the content back: content dragged past its last row
		// must come back down (vertical) or right (horizontal).
		float over = (m_ScrollView.movement == UIScrollView.Movement.Horizontal) ? -constraint.x : constraint.y;

		if (over > 0.001f)
		{
			if (m_FrontCallback != null)
				m_FrontCallback();
		}
		else if (over < -0.001f)
		{
			if (m_RearCallback != null)
				m_RearCallback();
		}
	}
}
