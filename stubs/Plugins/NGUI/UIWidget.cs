// Stand-in for NGUI's UIWidget: the base of every drawn element. It keeps what the game sets
// (colour, alpha, depth, size, pivot) and gives it back; nothing is drawn.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public enum Pivot
	{
		TopLeft,
		Top,
		TopRight,
		Left,
		Center,
		Right,
		BottomLeft,
		Bottom,
		BottomRight
	}

	protected Color mColor = Color.white;

	protected Pivot mPivot = Pivot.Center;

	protected int mWidth = 100;

	protected int mHeight = 100;

	protected int mDepth;

	public Color color
	{
		get { return mColor; }
		set { mColor = value; }
	}

	public virtual float alpha
	{
		get { return mColor.a; }
		set { mColor.a = value; }
	}

	public int depth
	{
		get { return mDepth; }
		set { mDepth = value; }
	}

	public Pivot pivot
	{
		get { return mPivot; }
		set { mPivot = value; }
	}

	public int width
	{
		get { return mWidth; }
		set { mWidth = value < 2 ? 2 : value; }
	}

	public int height
	{
		get { return mHeight; }
		set { mHeight = value < 2 ? 2 : value; }
	}

	public Vector2 localSize
	{
		get { return new Vector2(mWidth, mHeight); }
	}

	/// <summary>
	/// The pivot as fractions of the size: (0, 0) at the bottom left, (1, 1) at the top right.
	/// </summary>
	public Vector2 pivotOffset
	{
		get
		{
			int p = (int)mPivot;
			return new Vector2((p % 3) * 0.5f, 1f - (p / 3) * 0.5f);
		}
	}

	/// <summary>
	/// The centre of the widget's rectangle in world space, from its size and pivot.
	/// </summary>
	public Vector3 worldCenter
	{
		get
		{
			Vector2 po = pivotOffset;
			return transform.TransformPoint(new Vector3((0.5f - po.x) * mWidth, (0.5f - po.y) * mHeight, 0f));
		}
	}

	public void SetDimensions(int w, int h)
	{
		width = w;
		height = h;
	}
}
