using UnityEngine;

/// <summary>
/// Sits on the scroll view of a CustomGrid and watches its clipping: when the view is pulled before
/// the first row the front callback runs, when it reaches the end of the last row the rear
/// callback (lists use it to ask for the next page). Each runs once per arrival; the rear one
/// again after the list has grown.
/// </summary>
public class ScrollViewLimitOverChecker : MonoBehaviour
{
	public delegate void FrontOverCallback();

	public delegate void RearOverCallback();

	private FrontOverCallback m_FrontCallback = null;
	private RearOverCallback m_RearCallback = null;
	private ScrollGrid.CustomGrid m_Grid = null;
	private UIPanel m_Panel = null;

	private bool m_bAtFront = false;
	private bool m_bAtRear = false;
	private float m_fRearLength = -1f;

	public void SetCallback(ScrollGrid.CustomGrid grid, FrontOverCallback frontCallback, RearOverCallback rearCallback)
	{
		m_Grid = grid;
		m_FrontCallback = frontCallback;
		m_RearCallback = rearCallback;
		m_Panel = GetComponent<UIPanel>();
	}

	void Update()
	{
		if (m_Grid == null || m_Panel == null)
			return;

		bool horizontal = m_Grid.IsHorizontalScroll();
		Vector4 clip = m_Panel.finalClipRegion;
		float viewLength = horizontal ? clip.z : clip.w;
		// How far the view has moved into the list (NGUI lists grow to the right and downwards).
		float scrolled = horizontal ? m_Panel.clipOffset.x : -m_Panel.clipOffset.y;
		float contentLength = m_Grid.GetContentLength();

		bool atFront = scrolled < 0f;
		if (atFront && !m_bAtFront && m_FrontCallback != null)
			m_FrontCallback();
		m_bAtFront = atFront;

		bool atRear = contentLength > viewLength && scrolled + viewLength >= contentLength;
		if (atRear && (!m_bAtRear || contentLength != m_fRearLength) && m_RearCallback != null)
		{
			m_fRearLength = contentLength;
			m_RearCallback();
		}
		m_bAtRear = atRear;
	}
}
