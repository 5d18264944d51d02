using UnityEngine;

/// <summary>
/// Full screen "finding an enemy" cover shown while the battle stage searches for a target; its
/// start and close clips are played by name.
/// </summary>
public class FindingEnemyDlg : UIForm
{
	public static string UI_NAME = "FindingEnemy";

	private Animation m_Animation;

	public override void BindUIControls()
	{
		m_Animation = UIObject.GetComponent<Animation>();
	}

	public void PlayAnimation(string clipName)
	{
		if (m_Animation == null || m_Animation.GetClip(clipName) == null)
		{
			Debug.LogWarning(string.Format("FindingEnemyDlg: no clip {0}", clipName));
			return;
		}

		m_Animation.Play(clipName);
	}
}
