using UnityEngine;

/// <summary>
/// Open and close animation of a form without pattern components: plays the clip named
/// "{object name}_{open|close}" when the object's Animation holds it. After a close clip the
/// object is deactivated.
/// </summary>
public class UIAnimation : MonoBehaviour
{
	private GameObject m_CloseTarget = null;

	public bool UIAnimationCheck(GameObject obj, string aniType, TsLoadRequest.LoadType eLoadType)
	{
		if (obj == null)
			return false;

		Animation ani = obj.GetComponent<Animation>();
		if (ani == null)
			return false;

		string clipName = string.Format("{0}_{1}", obj.name, aniType);
		AnimationClip clip = ani.GetClip(clipName);
		if (clip == null)
			return false;

		ani.Play(clipName);

		if (aniType == "close")
		{
			m_CloseTarget = obj;
			Invoke("OnCloseAnimationEnd", clip.length);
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
