using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The marks of the player's drops on the battle ground. A building dragged onto the ground keeps
/// a mark where it was dropped until the simulator places it (or refuses it); a unit that lands
/// shows the drop effect where it lands.
/// </summary>
public class UnitDrop
{
	private const string DROP_EFFECT = "Prefabs/Effects/eff_FingerDrop";
	/// <summary>
	/// How long a building's mark may wait for the simulator's answer, in seconds.
	/// </summary>
	private const float BUILD_MARK_TIME = 10f;
	private const float UNIT_MARK_TIME = 2f;

	private class BuildMark
	{
		public Vector3 pos;
		public GameObject effect;
	}

	private static UnitDrop m_Inst = null;

	private List<BuildMark> m_BuildMarks = new List<BuildMark>();

	public static UnitDrop Instance
	{
		get
		{
			if (m_Inst == null)
			{
				m_Inst = new UnitDrop();
			}
			return m_Inst;
		}
	}

	public void BuildDropStart(Vector3 pos, int kind, long idx)
	{
		BuildMark mark = new BuildMark();
		mark.pos = pos;
		mark.effect = InstantObjectManager.Make(DROP_EFFECT, pos, BUILD_MARK_TIME, null);
		m_BuildMarks.Add(mark);
	}

	/// <summary>
	/// The simulator gives the building's own position, which need not be the point it was
	/// dropped on, so the mark nearest to it on the ground is the one that ends.
	/// </summary>
	public void BuildDropEnd(Vector3 pos)
	{
		int found = -1;
		float best = float.MaxValue;
		for (int i = 0; i < m_BuildMarks.Count; i++)
		{
			Vector3 d = m_BuildMarks[i].pos - pos;
			float dist = d.x * d.x + d.z * d.z;
			if (dist < best)
			{
				best = dist;
				found = i;
			}
		}
		if (found < 0)
		{
			return;
		}

		BuildMark mark = m_BuildMarks[found];
		m_BuildMarks.RemoveAt(found);
		if (mark.effect != null)
		{
			InstantObjectManager.Remove(DROP_EFFECT, mark.effect);
		}
	}

	public void UnitDropEnd(Vector3 pos, int kind, long uid, GameObject go)
	{
		InstantObjectManager.Make(DROP_EFFECT, pos, UNIT_MARK_TIME, null);
	}
}
