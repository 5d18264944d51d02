using UnityEngine;

/// <summary>
/// The line a battle unit draws to what it attacks: set_target stretches it from the unit's
/// attack point to the target for a moment (time seconds); update keeps it on both as they
/// move, and hides it when the time is over or the target is gone. An enemy's line is drawn as
/// an enemy's (isEnemy).
/// </summary>
public class TargetTrailer
{
	private Transform m_kFrom;
	private GameObject m_kTrailer;
	private Transform m_kTarget;
	private float m_fEndTime;

	public TargetTrailer(Transform from, bool isEnemy)
	{
		m_kFrom = from;
		m_kTrailer = new GameObject(isEnemy ? "TargetTrailer_Enemy" : "TargetTrailer");
		m_kTrailer.SetActive(false);
	}

	public void set_target(GameObject target, float time)
	{
		if (target == null || m_kTrailer == null)
			return;

		m_kTarget = target.transform;
		m_fEndTime = Time.time + time;
		m_kTrailer.SetActive(true);
		update();
	}

	public void update()
	{
		if (m_kTrailer == null || !m_kTrailer.activeSelf)
			return;

		if (m_kTarget == null || m_kFrom == null || Time.time >= m_fEndTime)
		{
			m_kTarget = null;
			m_kTrailer.SetActive(false);
			return;
		}

		Vector3 from = m_kFrom.position;
		Vector3 line = m_kTarget.position - from;
		float length = line.magnitude;
		m_kTrailer.transform.position = from + line * 0.5f;
		if (length > 0f)
		{
			m_kTrailer.transform.rotation = Quaternion.LookRotation(line);
		}
		m_kTrailer.transform.localScale = new Vector3(1f, 1f, length);
	}
}
