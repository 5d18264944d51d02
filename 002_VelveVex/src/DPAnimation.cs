using UnityEngine;

/// <summary>
/// Disable pattern of a form: the form shrinks to nothing over playTime seconds when it closes;
/// then the object is deactivated, its scale restored for the next opening, and the end callback
/// runs (a stage move waits for it).
/// </summary>
public class DPAnimation : UIDisablePatternBase
{
	public delegate void EndCallback();

	public float playTime = 0.2f;

	private EndCallback m_EndCallback = null;
	private Vector3 m_OpenScale = Vector3.one;

	public void SetEndCallback(EndCallback callback)
	{
		m_EndCallback = callback;
	}

	public override void PlayDisablePattern()
	{
		m_OpenScale = transform.localScale;
		TweenScale.Begin(gameObject, playTime, Vector3.zero);

		CancelInvoke("OnPatternEnd");
		Invoke("OnPatternEnd", playTime);
	}

	private void OnPatternEnd()
	{
		NGUITools.SetActive(gameObject, false);
		transform.localScale = m_OpenScale;

		EndCallback callback = m_EndCallback;
		m_EndCallback = null;
		if (callback != null)
			callback();
	}
}
