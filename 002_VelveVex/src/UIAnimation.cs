using UnityEngine;

/// <summary>
/// Open and close animation of a form without pattern components. The prefab names the open and
/// close states of the form's Animator; a form without them plays nothing. After the close
/// animation (closeTime seconds) the object is deactivated.
/// </summary>
public class UIAnimation : MonoBehaviour
{
	public string openState = string.Empty;
	public string closeState = string.Empty;
	public float closeTime = 0f;

	private GameObject m_CloseTarget = null;

	/// <summary>
	/// Plays the form's "open" or "close" state; false when the form has none for that type.
	/// </summary>
	public bool UIAnimationCheck(GameObject obj, string aniType, TsLoadRequest.LoadType eLoadType)
	{
		if (obj == null)
			return false;

		string state = (aniType == "close") ? closeState : ((aniType == "open") ? openState : string.Empty);
		if (string.IsNullOrEmpty(state))
			return false;

		Animator animator = obj.GetComponent<Animator>();
		if (animator == null)
			return false;

		animator.Play(state, 0);

		if (aniType == "close")
		{
			m_CloseTarget = obj;
			Invoke("OnCloseAnimationEnd", closeTime);
		}

		return true;
	}

	private void OnCloseAnimationEnd()
	{
		if (m_CloseTarget != null)
			NGUITools.SetActive(m_CloseTarget, false);

		m_CloseTarget = null;
	}
}
