using UnityEngine;

/// <summary>
/// Full screen "finding an enemy" cover shown while the battle stage searches for a target; the
/// start and close states of its Animator are played by name. Its label tells what is searched
/// for, over a frame.
/// </summary>
public class FindingEnemyDlg : UIForm
{
	public static string UI_NAME = "FindingEnemy";

	private Animator m_Animator;
	private UILabel m_Label;
	private Transform m_Frame;

	public override void BindUIControls()
	{
		m_Animator = UIObject.GetComponent<Animator>();
		BindControl<UILabel>(UIObject.transform, ref m_Label, "Label_Text");
		BindControl<Transform>(UIObject.transform, ref m_Frame, "Frame");
	}

	public void SetLabel(string text)
	{
		if (m_Label != null)
			m_Label.text = text;
	}

	public void ShowLabel(bool show)
	{
		if (m_Label != null)
			m_Label.gameObject.SetActive(show);
	}

	public void ShowFrame(bool show)
	{
		if (m_Frame != null)
			m_Frame.gameObject.SetActive(show);
	}

	public void PlayAnimation(string stateName)
	{
		if (m_Animator != null)
			m_Animator.Play(stateName, 0);
	}
}
