using UnityEngine;

/// <summary>
/// Makes the widget on its object blink (alpha fading between 1 and minAlpha, one cycle every
/// period seconds) while the component is enabled; disabling it shows the widget fully again.
/// </summary>
public class UIBlink : MonoBehaviour
{
	public float period = 1f;
	public float minAlpha = 0.2f;

	private UIWidget m_Widget = null;
	private float m_fStartTime = 0f;

	void OnEnable()
	{
		m_Widget = GetComponent<UIWidget>();
		m_fStartTime = Time.time;
	}

	void Update()
	{
		if (m_Widget == null || period <= 0f)
			return;

		// 0 -> 1 -> 0 over one period.
		float t = ((Time.time - m_fStartTime) % period) / period;
		float wave = (t < 0.5f) ? t * 2f : (1f - t) * 2f;
		m_Widget.alpha = Mathf.Lerp(1f, minAlpha, wave);
	}

	void OnDisable()
	{
		if (m_Widget != null)
			m_Widget.alpha = 1f;
	}
}
