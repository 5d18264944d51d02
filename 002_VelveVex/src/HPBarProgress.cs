using UnityEngine;

/// <summary>
/// The head-up hit point bar of plain units and barricades: the "Foreground" bar shrinks along x
/// from its full width as value (0..1) falls.
/// </summary>
public class HPBarProgress : MonoBehaviour
{
	private float m_fValue = 1f;
	private float m_fFullScaleX = 1f;
	private bool m_bInit = false;

	public float value
	{
		get { return m_fValue; }
		set
		{
			InitScale();
			m_fValue = Mathf.Clamp01(value);

			Vector3 scale = transform.localScale;
			scale.x = m_fFullScaleX * m_fValue;
			transform.localScale = scale;
		}
	}

	public float GetHPValue()
	{
		return m_fValue;
	}

	private void Awake()
	{
		InitScale();
	}

	private void InitScale()
	{
		if (m_bInit)
			return;

		m_bInit = true;
		m_fFullScaleX = transform.localScale.x;
	}
}
