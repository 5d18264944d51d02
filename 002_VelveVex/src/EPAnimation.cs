using UnityEngine;

/// <summary>
/// Enable pattern of a form: the form grows from zero to its scale over playTime seconds when it
/// opens, then the end callback runs.
/// </summary>
public class EPAnimation : UIEnablePatternBase
{
	public delegate void EndCallback();

	public float playTime = 0.2f;

	private EndCallback m_EndCallback = null;

	public void SetEndCallback(EndCallback callback)
	{
		m_EndCallback = callback;
	}

	public override void PlayEnablePattern()
	{
		TweenScale tween = TweenScale.Begin(gameObject, playTime, transform.localScale);
		tween.from = Vector3.zero;

		CancelInvoke("OnPatternEnd");
		Invoke("OnPatternEnd", playTime);
	}

	private void OnPatternEnd()
	{
		if (m_EndCallback != null)
			m_EndCallback();
	}
}
