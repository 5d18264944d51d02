/*
 * Fills one row per news entry and sends the delete request when the receive button is pressed.
 * SetRow stores the entry in the button's data, so OnClick_Receive reads back the pressed row's
 * entry through UIButton.current rather than from a field of the row.
 */
using UnityEngine;
using PROTOCOL.COMMON;

/// <summary>
/// Grid row of a guild member's news: the news text, when it happened and the gold and cash it
/// rewards. The receive button takes the reward and removes the news (GS_NEWGUILD_MEMBER_NEWS_DEL_REQ).
/// </summary>
public class CGF_GuildMemberNewsDlg_NewsList : CustomGridRow<NEWGUILD_MEMBER_NEWS_INFO>
{
	private UILabel		m_lb_news;
	private UILabel		m_lb_time;
	private UILabel		m_lb_gold;
	private UILabel		m_lb_cash;
	private UIButtonEx	m_btn_receive;

	protected override void BindControls()
	{
		base.BindControls();

		BindControl(base.transform, ref m_lb_news, "Label_News");
		BindControl(base.transform, ref m_lb_time, "Label_Time");
		BindControl(base.transform, ref m_lb_gold, "Label_Gold");
		BindControl(base.transform, ref m_lb_cash, "Label_Cash");
		BindControl(base.transform, ref m_btn_receive, "Button_Receive");
	}

	protected override void BindEvents()
	{
		base.BindEvents();

		BindEvent(m_btn_receive, OnClick_Receive);
	}

	protected override void SetRow(NEWGUILD_MEMBER_NEWS_INFO news)
	{
		m_lb_news.text = TKString.NEWString(news.szNewsMsg);
		// The format keeps the minute and drops seconds.
		m_lb_time.text = PublicMethod.GetDueDate(news.newsTime).ToString("yyyy-MM-dd HH:mm");
		// N0 groups thousands with no decimals, e.g. 12345 shows as 12,345 under an en-US culture.
		m_lb_gold.text = string.Format("{0:N0}", news.reward_gold);
		m_lb_cash.text = string.Format("{0:N0}", news.reward_cash);
		m_btn_receive.data = news;
	}

	private void OnClick_Receive()
	{
		NEWGUILD_MEMBER_NEWS_INFO news = (NEWGUILD_MEMBER_NEWS_INFO)(UIButton.current as UIButtonEx).data;

		PROTOCOL.GAME.GS_NEWGUILD_MEMBER_NEWS_DEL_REQ packet = new PROTOCOL.GAME.GS_NEWGUILD_MEMBER_NEWS_DEL_REQ();
		packet.newsID = news.newsID;
		packet.reward_gold = news.reward_gold;
		packet.reward_cash = news.reward_cash;
		// Besides the entry's own id, gold and cash, the request carries the news manager's
		// current reward base time and count as its old values.
		packet.old_reward_baseTime = NrTSingleton<NewGuildNewsManager>.Instance.GetRewardBaseTime();
		packet.old_reward_count = NrTSingleton<NewGuildNewsManager>.Instance.GetRewardCount();
		PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_NEWGUILD_MEMBER_NEWS_DEL_REQ, packet);

		GlobalFunc.ShowLoadingSpin(true, LoadingAniDlg.eMode.CENTER, false);
	}
}
