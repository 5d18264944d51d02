// Stand-in for the fog of war system (FOWSystem of the Tasharen fog-of-war asset). Nothing is
// drawn; a point is visible when an active revealer covers it, and explored once one has.
// The system's object stands at the centre of a square world worldSize wide.
using System.Collections.Generic;
using UnityEngine;

public class FOWSystem : MonoBehaviour
{
	public static FOWSystem instance;

	/// <summary>
	/// False turns the fog off: everything is visible.
	/// </summary>
	public bool activateFog = true;

	/// <summary>
	/// 0 lifts the fog (everything visible), 1 keeps it.
	/// </summary>
	public int FlagFOW = 1;

	public float worldSize = 256f;

	/// <summary>
	/// How far past its sight a revealer's soft edge reaches.
	/// </summary>
	public float revealMargin = 1f;

	public Color unexploredColor = new Color(0.05f, 0.05f, 0.05f, 1f);

	// The circles (x, z, radius) that revealers have covered.
	private readonly List<Vector3> mExplored = new List<Vector3>();

	private void Awake()
	{
		instance = this;
	}

	private void OnDestroy()
	{
		if (instance == this)
		{
			instance = null;
		}
	}

	private void Update()
	{
		List<FOWRevealer> revealers = FOWRevealer.revealers;
		for (int i = 0; i < revealers.Count; i++)
		{
			FOWRevealer r = revealers[i];
			if (r.isActive && r.radius > 0f)
			{
				Vector3 p = r.transform.position;
				MarkExplored(new Vector3(p.x, p.z, r.radius));
			}
		}
	}

	private void MarkExplored(Vector3 circle)
	{
		for (int i = 0; i < mExplored.Count; i++)
		{
			Vector3 c = mExplored[i];
			float dx = c.x - circle.x;
			float dz = c.y - circle.y;
			if (c.z >= circle.z && dx * dx + dz * dz < 1f)
			{
				return;
			}
		}
		mExplored.Add(circle);
	}

	private bool FogLifted
	{
		get { return !activateFog || FlagFOW == 0; }
	}

	/// <summary>
	/// True when an active revealer covers the point now (or there is no fog).
	/// </summary>
	public bool IsVisible(Vector3 pos)
	{
		if (FogLifted)
		{
			return true;
		}
		List<FOWRevealer> revealers = FOWRevealer.revealers;
		for (int i = 0; i < revealers.Count; i++)
		{
			FOWRevealer r = revealers[i];
			if (!r.isActive)
			{
				continue;
			}
			Vector3 p = r.transform.position;
			float dx = p.x - pos.x;
			float dz = p.z - pos.z;
			if (dx * dx + dz * dz <= r.radius * r.radius)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// True when a revealer covers or has covered the point (or there is no fog).
	/// </summary>
	public bool IsExplored(Vector3 pos)
	{
		if (IsVisible(pos))
		{
			return true;
		}
		for (int i = 0; i < mExplored.Count; i++)
		{
			Vector3 c = mExplored[i];
			float dx = c.x - pos.x;
			float dz = c.y - pos.z;
			if (dx * dx + dz * dz <= c.z * c.z)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Visible, or no fog system at all.
	/// </summary>
	public static bool IsActiveVisible(Vector3 pos)
	{
		return instance == null || instance.IsVisible(pos);
	}

	/// <summary>
	/// A world point as a fraction of the world (-0.5 to 0.5 on x and y), for a map drawn
	/// around its centre.
	/// </summary>
	public Vector3 WorldToLocalUIPosition(Vector3 wpos)
	{
		Vector3 origin = transform.position;
		return new Vector3((wpos.x - origin.x) / worldSize, (wpos.z - origin.z) / worldSize, 0f);
	}

	/// <summary>
	/// The other way: a fraction of the world back to a world point on the system's height.
	/// </summary>
	public Vector3 LocalUIToWorldPosition(Vector3 local)
	{
		Vector3 origin = transform.position;
		return new Vector3(origin.x + local.x * worldSize, origin.y, origin.z + local.y * worldSize);
	}
}
