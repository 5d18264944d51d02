// Stand-in for the fog of war revealer (FOWRevealer of the Tasharen fog-of-war asset): uncovers
// the fog within its sight around its object while it is active and enabled.
using System.Collections.Generic;
using UnityEngine;

public class FOWRevealer : MonoBehaviour
{
	/// <summary>
	/// The enabled revealers.
	/// </summary>
	public static readonly List<FOWRevealer> revealers = new List<FOWRevealer>();

	public bool isActive = true;

	private float mSight;

	private float mMargin;

	private float mMinimum;

	/// <summary>
	/// How far it sees: the sight, but never less than the minimum.
	/// </summary>
	public float radius
	{
		get { return Mathf.Max(mSight, mMinimum); }
	}

	/// <summary>
	/// Sight, the soft edge beyond it, and the least radius.
	/// </summary>
	public void SetRange(float sight, float margin, float minimum)
	{
		mSight = sight;
		mMargin = margin;
		mMinimum = minimum;
	}

	private void OnEnable()
	{
		if (!revealers.Contains(this))
		{
			revealers.Add(this);
		}
	}

	private void OnDisable()
	{
		revealers.Remove(this);
	}
}
