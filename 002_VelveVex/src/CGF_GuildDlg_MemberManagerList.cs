using UnityEngine;

/// <summary>
/// Grid row of the guild dialog's member management list: one NewGuildMember with its rank and
/// contribution; the position button opens the member's rank setting.
/// </summary>
public class CGF_GuildDlg_MemberManagerList : CustomGridRow<NewGuildMember>
{
	private UILabel		m_lb_name;
	private UILabel		m_lb_position;
	private UILabel		m_lb_contrbution;
	private UIButtonEx	m_btn_setPosition;

	protected override void BindControls()
	{
		base.BindControls();

		BindControl(base.transform, ref m_lb_name, "Label_Name");
		BindControl(base.transform, ref m_lb_position, "Label_Position");
		BindControl(base.transform, ref m_lb_contrbution, "Label_Contribution");
		BindControl(base.transform, ref m_btn_setPosition, "Button_SetPosition");
	}

	protected override void BindEvents()
	{
		base.BindEvents();

		BindEvent(m_btn_setPosition, OnClick_SetPosition);
	}

	protected override void SetRow(NewGuildMember member)
	{
		m_lb_name.text = member.GetCharName();
		m_lb_position.text = member.GetRankText();
		m_lb_contrbution.text = string.Format("{0:N0}", member.GetContribute());

		// Only the ranks above the member's may set it, so the button shows to officers and up.
		m_btn_setPosition.gameObject.SetActive(NrTSingleton<NewGuildManager>.Instance.IsOverRank_Officer(NrTSingleton<CUser>.Instance.UID)
			&& member.GetPersonID() != NrTSingleton<CUser>.Instance.UID);
		m_btn_setPosition.data = member;
	}

	private void OnClick_SetPosition()
	{
		NewGuildMember member = (NewGuildMember)(UIButton.current as UIButtonEx).data;

		GuildMemberSettingDlg dlg = UIFormManager.Instance.OpenUIForm<GuildMemberSettingDlg>("guild_membersetting2", TsLoadRequest.LoadType.None, "UI Root (2D)");
		if (null != dlg)
		{
			dlg.SetGuildMember(member);
		}
	}
}
