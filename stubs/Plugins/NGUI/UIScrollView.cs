// Stand-in for NGUI's UIScrollView: a dragged panel. Nobody drags here; resetting puts the content
// back where it started.
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
	public enum Movement
	{
		Horizontal,
		Vertical,
		Unrestricted,
		Custom
	}

	public delegate void OnDragNotification();

	public Movement movement = Movement.Horizontal;

	public UIWidget.Pivot contentPivot = UIWidget.Pivot.TopLeft;

	/// <summary>
	/// Runs when the player lets go of a drag.
	/// </summary>
	public OnDragNotification onDragFinished;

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
	/// The box around every widget under the scroll view, in the scroll view's own space; an
	/// empty box at its origin when it holds none.
	/// </summary>
	public Bounds bounds
	{
		get
		{
			Transform t = transform;
			UIWidget[] widgets = GetComponentsInChildren<UIWidget>();
			bool any = false;
			Vector3 min = Vector3.zero;
			Vector3 max = Vector3.zero;
			for (int i = 0; i < widgets.Length; i++)
			{
				UIWidget w = widgets[i];
				Vector2 po = w.pivotOffset;
				float x0 = -po.x * w.width;
				float y0 = -po.y * w.height;
				for (int c = 0; c < 4; c++)
				{
					Vector3 corner = new Vector3(x0 + ((c & 1) != 0 ? w.width : 0f), y0 + ((c & 2) != 0 ? w.height : 0f), 0f);
					Vector3 p = t.InverseTransformPoint(w.transform.TransformPoint(corner));
					if (!any)
					{
						min = max = p;
						any = true;
					}
					else
					{
						min = Vector3.Min(min, p);
						max = Vector3.Max(max, p);
					}
				}
			}
			Bounds b = new Bounds();
			b.SetMinMax(min, max);
			return b;
		}
	}

	/// <summary>
	/// Moves the content by relative and the panel's clip offset the other way, as a drag does.
	/// </summary>
	public void MoveRelative(Vector3 relative)
	{
		transform.localPosition += relative;
		if (panel != null)
		{
			Vector2 co = panel.clipOffset;
			co.x -= relative.x;
			co.y -= relative.y;
			panel.clipOffset = co;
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
