using UnityEngine;

/// <summary>
/// Types the text of the label on its object letter by letter (charsPerSecond). Enabling it (or
/// sending "OnEnable") starts over on the label's current text; a click ("OnClick") while typing
/// shows the whole text at once.
/// </summary>
public class CustomTypewriterEffect : MonoBehaviour
{
	public float charsPerSecond = 40f;

	private UILabel m_Label = null;
	private string m_FullText = string.Empty;
	private float m_fShown = 0f;
	private bool m_bEnd = true;

	void OnEnable()
	{
		m_Label = GetComponent<UILabel>();
		if (m_Label == null)
			return;

		m_FullText = m_Label.text ?? string.Empty;
		m_fShown = 0f;
		m_bEnd = m_FullText.Length == 0;
		m_Label.text = string.Empty;
	}

	void Update()
	{
		if (m_bEnd || m_Label == null)
			return;

		m_fShown += charsPerSecond * Time.deltaTime;
		int count = Mathf.Min((int)m_fShown, m_FullText.Length);
		m_Label.text = m_FullText.Substring(0, count);

		if (count >= m_FullText.Length)
			m_bEnd = true;
	}

	void OnClick()
	{
		if (m_bEnd || m_Label == null)
			return;

		m_Label.text = m_FullText;
		m_bEnd = true;
	}

	/// <summary>
	/// True once the whole text is shown.
	/// </summary>
	public bool IsTypewriteDirectionEnd()
	{
		return m_bEnd;
	}
}
