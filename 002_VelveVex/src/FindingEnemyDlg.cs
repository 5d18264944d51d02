using UnityEngine;

/// <summary>
/// Full screen "finding an enemy" cover shown while the battle stage searches for a target; the
/// start and close states of its Animator are played by name.
/// </summary>
public class FindingEnemyDlg : UIForm
{
	public static string UI_NAME = "FindingEnemy";

	private Animator m_Animator;

	public override void BindUIControls()
	{
		m_Animator = UIObject.GetComponent<Animator>();
	}

	public void PlayAnimation(string stateName)
	{
		if (m_Animator != null)
			m_Animator.Play(stateName, 0);
	}
}
