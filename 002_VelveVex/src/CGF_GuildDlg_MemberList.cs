/*
 * Shows one guild member per grid row, on one of two prepared lines. BindControls builds a
 * MemberLine from each of the "Mine" and "Other" children, and BindEvents then wires both news
 * buttons to the same handler, so it relies on BindControls having run first. SetGridData turns on
 * only the line that fits the member and fills it. It also stores the member on that line's
 * button, which is where OnClick_News reads it back.
 */
using UnityEngine;

/// <summary>
/// Grid row of the guild dialog's member list: one NewGuildMember, drawn on the "Mine" line for
/// the player and on the "Other" line for everyone else, with the member's rank, contribution
/// (castle and league points) and unread news count. The news button opens the member's news.
/// </summary>
public class CGF_GuildDlg_MemberList : CustomGridFunction
{
	/// <summary>
	/// Both lines have children with the same names, so BindLine binds either one the same way.
	/// </summary>
	class MemberLine
	{
		public Transform	trans;
		public UILabel		lb_name;
		public UILabel		lb_position;
		public UILabel		lb_contrbution;
		public UILabel		lb_contrbution2;
		public UISprite		spr_boss;
		public Transform	trans_news_available;
		public UILabel		lb_news_available;
		public UIButtonEx	btn_news;
	}

	private MemberLine m_Mine = null;
	private MemberLine m_Other = null;
	private NewGuildMember m_Member = null;

	protected override void BindControls()
	{
		base.BindControls();

		m_Mine = BindLine("Mine");
		m_Other = BindLine("Other");
	}

	private MemberLine BindLine(string name)
	{
		MemberLine line = new MemberLine();
		line.trans = NkUtil.GetChildNoRecursive(base.transform, name);
		BindControl(line.trans, ref line.lb_name, "Label_Name");
		BindControl(line.trans, ref line.lb_position, "Label_Position");
		BindControl(line.trans, ref line.lb_contrbution, "Label_Contribution");
		BindControl(line.trans, ref line.lb_contrbution2, "Label_Contribution2");
		BindControl(line.trans, ref line.spr_boss, "Sprite_Boss");
		line.trans_news_available = NkUtil.GetChild(line.trans, "Available");
		// The count label is looked up under the "Available" badge, so turning the badge off hides
		// the count as well.
		BindControl(line.trans_news_available, ref line.lb_news_available, "Label_Complete");
		BindControl(line.trans, ref line.btn_news, "Button_News");
		return line;
	}

	protected override void BindEvents()
	{
		base.BindEvents();

		BindEvent(m_Mine.btn_news, OnClick_News);
		BindEvent(m_Other.btn_news, OnClick_News);
	}

	public override void SetGridData(object[] obj)
	{
		base.SetGridData(obj);

		m_Member = obj[1] as NewGuildMember;
		// On null data the row returns before any line is touched, so it keeps what it showed
		// last.
		if (m_Member == null)
		{
			NDebug.LogError("NewGuildMember data is null");
			return;
		}

		// A member is "mine" only when its person id equals the user's UID, so exactly one of the
		// two lines is active.
		bool bMine = (m_Member.GetPersonID() == NrTSingleton<CUser>.Instance.UID);
		m_Mine.trans.gameObject.SetActive(bMine);
		m_Other.trans.gameObject.SetActive(!bMine);

		MemberLine line = bMine ? m_Mine : m_Other;
		line.lb_name.text = m_Member.GetCharName();
		line.lb_position.text = m_Member.GetRankText();
		line.lb_contrbution.text = string.Format("{0:N0}", m_Member.GetContribute());
		line.lb_contrbution2.text = string.Format("{0:N0}", m_Member.GetContributeLP());
		line.spr_boss.gameObject.SetActive(m_Member.GetRank() == GAME.NewGuildDefine.eNEWGUILD_MEMBER_RANK.NGMR_MASTER);

		// The badge is capped at 99, as the dialog's own news badge.
		int newsNum = System.Math.Min(NrTSingleton<NewGuildNewsManager>.Instance.GetNewsNum(m_Member.GetPersonID()), 99);
		// For example, 150 news shows "99", and 0 news hides the badge while the label still gets
		// "0".
		line.trans_news_available.gameObject.SetActive(newsNum > 0);
		line.lb_news_available.text = newsNum.ToString();

		// The click reads the member from the button and not from m_Member, so each button opens
		// its own member's news.
		line.btn_news.data = m_Member;
	}

	private void OnClick_News()
	{
		NewGuildMember member = (NewGuildMember)(UIButton.current as UIButtonEx).data;

		GuildMemberNewsDlg dlg = UIFormManager.Instance.OpenUIForm<GuildMemberNewsDlg>("Guild_MemberNews2", TsLoadRequest.LoadType.None, "UI Root (2D)");
		// If the form does not open, the click does nothing.
		if (null != dlg)
		{
			dlg.setUser(member.GetPersonID(), member.GetCharName());
		}
	}
}
