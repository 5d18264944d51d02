using UnityEngine;

/// <summary>
/// Counts the number on its label up from zero to the number the label held when the component
/// was enabled, over duration seconds; disabling it during the count shows the full number.
/// </summary>
public class UILabelStepByStepAni : MonoBehaviour
{
	public float duration = 1f;

	private UILabel m_Label = null;
	private long m_lTarget = 0;
	private float m_fElapsed = 0f;
	private bool m_bPlaying = false;

	void OnEnable()
	{
		m_Label = GetComponent<UILabel>();
		m_bPlaying = m_Label != null && long.TryParse(m_Label.text, out m_lTarget);
		m_fElapsed = 0f;

		if (m_bPlaying)
			m_Label.text = "0";
	}

	void Update()
	{
		if (!m_bPlaying)
			return;

		m_fElapsed += Time.deltaTime;
		float rate = (duration <= 0f) ? 1f : Mathf.Clamp01(m_fElapsed / duration);
		m_Label.text = ((long)(m_lTarget * rate)).ToString();

		if (rate >= 1f)
			m_bPlaying = false;
	}

	void OnDisable()
	{
		if (m_bPlaying && m_Label != null)
			m_Label.text = m_lTarget.ToString();

		m_bPlaying = false;
	}
}
