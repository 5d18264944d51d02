// Stand-in for NGUI's UIScrollView: a dragged panel. Nobody drags here; resetting puts the content
// back where it started.
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
	public UIWidget.Pivot contentPivot = UIWidget.Pivot.TopLeft;

	private UIPanel mPanel;

	private bool mStarted;

	private Vector3 mStartPosition;

	public UIPanel panel
	{
		get
		{
			if (mPanel == null)
			{
				mPanel = GetComponent<UIPanel>();
			}
			return mPanel;
		}
	}

	private void Awake()
	{
		Remember();
	}

	private void Remember()
	{
		if (!mStarted)
		{
			mStarted = true;
			mStartPosition = transform.localPosition;
		}
	}

	/// <summary>
	/// Moves the content back to its first position and the panel's clip offset back to zero.
	/// </summary>
	public void ResetPosition()
	{
		Remember();
		transform.localPosition = mStartPosition;
		if (panel != null)
		{
			panel.clipOffset = Vector2.zero;
		}
	}

	/// <summary>
	/// Brings the content back inside the panel; true when it had to move. The content never
	/// leaves the panel here, as nothing drags it.
	/// </summary>
	public bool RestrictWithinBounds(bool instant)
	{
		return false;
	}
}
