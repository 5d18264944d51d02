using UnityEngine;

/// <summary>
/// The line the player drags from a controllable unit to where it is sent: while a target is
/// set, an object under the unit is stretched from the unit to the target along the ground and
/// turned toward it; onAttack marks a target that is an enemy to attack rather than ground to
/// walk to. reset_target hides it, Die removes it with the unit.
/// </summary>
public class UnitControlTrailer
{
	private Transform m_kOwner;
	private GameObject m_kTrailer;
	private Vector3 m_vTarget = Vector3.zero;
	private bool m_bHasTarget = false;
	private bool m_bOnAttack = false;

	public UnitControlTrailer(Transform owner)
	{
		m_kOwner = owner;
		m_kTrailer = new GameObject("UnitControlTrailer");
		m_kTrailer.transform.parent = owner;
		m_kTrailer.transform.localPosition = Vector3.zero;
	}

	public bool OnAttack
	{
		get { return m_bOnAttack; }
	}

	public void set_target(Vector3 target, bool onAttack)
	{
		m_vTarget = target;
		m_bOnAttack = onAttack;
		m_bHasTarget = true;
		if (m_kTrailer != null)
		{
			m_kTrailer.SetActive(true);
		}
		update();
	}

	public void reset_target()
	{
		m_bHasTarget = false;
		m_bOnAttack = false;
		if (m_kTrailer != null)
		{
			m_kTrailer.SetActive(false);
		}
	}

	/// <summary>
	/// Keeps the line from the unit, where it now stands, to the target.
	/// </summary>
	public void update()
	{
		if (!m_bHasTarget || m_kTrailer == null || m_kOwner == null)
			return;

		Vector3 from = m_kOwner.position;
		Vector3 to = new Vector3(m_vTarget.x, from.y, m_vTarget.z);
		Vector3 line = to - from;
		float length = line.magnitude;

		m_kTrailer.transform.position = from + line * 0.5f;
		if (length > 0f)
		{
			m_kTrailer.transform.rotation = Quaternion.LookRotation(line);
		}
		m_kTrailer.transform.localScale = new Vector3(1f, 1f, length);
	}

	public void Die()
	{
		m_bHasTarget = false;
		if (m_kTrailer != null)
		{
			Object.Destroy(m_kTrailer);
			m_kTrailer = null;
		}
	}
}
