// Stand-in for NGUI's UIPanel: the container that draws its widgets; keeps its alpha, depth and
// clipping rectangle.
using UnityEngine;

public class UIPanel : MonoBehaviour
{
	/// <summary>
	/// The camera that draws the panel; null lets the panel find one.
	/// </summary>
	public Camera mCamera;

	private float mAlpha = 1f;

	private int mDepth;

	private UIDrawCall.Clipping mClipping = UIDrawCall.Clipping.None;

	private Vector4 mClipRange = new Vector4(0f, 0f, 300f, 200f);

	private Vector2 mClipOffset = Vector2.zero;

	public float alpha
	{
		get { return mAlpha; }
		set { mAlpha = Mathf.Clamp01(value); }
	}

	public int depth
	{
		get { return mDepth; }
		set { mDepth = value; }
	}

	public UIDrawCall.Clipping clipping
	{
		get { return mClipping; }
		set { mClipping = value; }
	}

	/// <summary>
	/// The clipping rectangle as (centre x, centre y, width, height).
	/// </summary>
	public Vector4 baseClipRegion
	{
		get { return mClipRange; }
		set { mClipRange = value; }
	}

	public Vector2 clipOffset
	{
		get { return mClipOffset; }
		set { mClipOffset = value; }
	}

	/// <summary>
	/// The clipping rectangle moved by the clip offset.
	/// </summary>
	public Vector4 finalClipRegion
	{
		get { return new Vector4(mClipRange.x + mClipOffset.x, mClipRange.y + mClipOffset.y, mClipRange.z, mClipRange.w); }
	}

	/// <summary>
	/// The move that brings the rectangle min..max (in the panel's space) inside the clipping
	/// rectangle: a rectangle larger than the clipping one is moved until it covers it.
	/// </summary>
	public Vector3 CalculateConstrainOffset(Vector2 min, Vector2 max)
	{
		Vector4 cr = finalClipRegion;
		float hw = cr.z * 0.5f;
		float hh = cr.w * 0.5f;
		return new Vector3(Constrain(min.x, max.x, cr.x - hw, cr.x + hw), Constrain(min.y, max.y, cr.y - hh, cr.y + hh), 0f);
	}

	private static float Constrain(float cmin, float cmax, float amin, float amax)
	{
		if (cmax - cmin > amax - amin)
		{
			if (cmin > amin)
			{
				return amin - cmin;
			}
			if (cmax < amax)
			{
				return amax - cmax;
			}
			return 0f;
		}
		if (cmin < amin)
		{
			return amin - cmin;
		}
		if (cmax > amax)
		{
			return amax - cmax;
		}
		return 0f;
	}

	/// <summary>
	/// Rebuilds the draw calls; nothing is drawn here, so there is nothing to rebuild.
	/// </summary>
	public void Refresh()
	{
	}
}
