using System.Collections.Generic;
using GAME;
using PROTOCOL.COMMON;
using PROTOCOL.GAME;
using ValtaNix;

/// <summary>
/// The player's own guild as the guild packets bring it: its name and messages, its members and
/// the players waiting to join. A guild ID of 0 means the player belongs to no guild.
/// </summary>
public class NewGuildManager : NrTSingleton<NewGuildManager>
{
	/// <summary>
	/// How long (seconds) a member who joined stays a newbie, whose rank can't be raised yet.
	/// </summary>
	private const long NEWBIE_LIMIT_TIME = 24 * 60 * 60;

	private long m_i64GuildID = 0;
	private string m_strGuildName = string.Empty;
	private string m_strGuildMessage = string.Empty;
	private bool m_bRecruit = false;
	private string m_strRecruitMessage = string.Empty;
	private int m_i32MaxMemberNum = 0;
	private int m_i32DailySiegeBattleScore = 0;
	private bool m_bSiegeBattleApply = false;
	private long m_i64SendPushTime = 0;
	private int m_i32SendPushCount = 0;

	private List<NewGuildMember> m_MemberList = new List<NewGuildMember>();
	private List<NewGuildApplicant> m_ApplicantList = new List<NewGuildApplicant>();

	private NewGuildManager()
	{
	}

	public void Clear()
	{
		m_i64GuildID = 0;
		m_strGuildName = string.Empty;
		m_strGuildMessage = string.Empty;
		m_bRecruit = false;
		m_strRecruitMessage = string.Empty;
		m_i32MaxMemberNum = 0;
		m_i32DailySiegeBattleScore = 0;
		m_bSiegeBattleApply = false;
		m_i64SendPushTime = 0;
		m_i32SendPushCount = 0;

		m_MemberList.Clear();
		m_ApplicantList.Clear();
	}

	/// <summary>
	/// The player left the guild (or it was deleted): nothing of it calls for the player's
	/// attention any more.
	/// </summary>
	public void Leave()
	{
		NrTSingleton<MenuNoticeManager>.Instance.set_menu_notice(MenuNoticeManager.eNoticeType.GUILD, false);
	}

	/// <summary>
	/// The player's join request was approved: the new guild is asked for; its GS_NEWGUILD_INFO_ACK
	/// fills this manager.
	/// </summary>
	public void AddJoin()
	{
		GS_NEWGUILD_INFO_REQ sPacket = new GS_NEWGUILD_INFO_REQ();
		PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_NEWGUILD_INFO_REQ, sPacket);
	}

	public void AddGuildInfo(GS_NEWGUILD_INFO_ACK info)
	{
		m_i64GuildID = info.i64GuildID;
		m_strGuildName = TKString.NEWString(info.strGuildName);
		m_strGuildMessage = TKString.NEWString(info.strGuildMessage);
		m_bRecruit = (info.isRecruit > 0);
		m_strRecruitMessage = TKString.NEWString(info.szRecruitMessage);
		m_i32MaxMemberNum = info.i16MaxMemberNum;
		m_i32DailySiegeBattleScore = info.i32DailySiegeBattleScore;
		m_bSiegeBattleApply = (info.byIsSiegeBattleApply == 1);
		m_i64SendPushTime = info.sendPushTime;
		m_i32SendPushCount = info.sendPushCount;
	}

	/// <summary>
	/// Adds a member, or replaces the record of a member already listed.
	/// </summary>
	public void AddMemberInfo(NEWGUILDMEMBER_INFO info)
	{
		NewGuildMember member = new NewGuildMember(info);

		int index = m_MemberList.FindIndex(x => x.GetPersonID() == member.GetPersonID());
		if (index >= 0)
			m_MemberList[index] = member;
		else
			m_MemberList.Add(member);
	}

	public void RemoveGuildMember(long i64PersonID)
	{
		m_MemberList.RemoveAll(x => x.GetPersonID() == i64PersonID);
	}

	public void AddApplicantInfo(NEWGUILDMEMBER_APPLICANT_INFO info)
	{
		NewGuildApplicant applicant = new NewGuildApplicant(info);

		int index = m_ApplicantList.FindIndex(x => x.GetPersonID() == applicant.GetPersonID());
		if (index >= 0)
			m_ApplicantList[index] = applicant;
		else
			m_ApplicantList.Add(applicant);
	}

	public void RemoveApplicant(long i64PersonID)
	{
		m_ApplicantList.RemoveAll(x => x.GetPersonID() == i64PersonID);
	}

	public void ChangeGuildMessage(string strGuildMessage, bool bRecruit, string strRecruitMessage)
	{
		m_strGuildMessage = strGuildMessage;
		m_bRecruit = bRecruit;
		m_strRecruitMessage = strRecruitMessage;
	}

	public void ChangeMemberRank(long i64PersonID, NewGuildDefine.eNEWGUILD_MEMBER_RANK eRank)
	{
		NewGuildMember member = GetMemberInfoFromPersonID(i64PersonID);
		if (member != null)
			member.SetRank(eRank);
	}

	public void SetSendPushTime(long i64SendPushTime, int i32SendPushCount)
	{
		m_i64SendPushTime = i64SendPushTime;
		m_i32SendPushCount = i32SendPushCount;
	}

	/// <summary>
	/// Whether the guild as a whole signed up for the siege guild battle.
	/// </summary>
	public void SetSiegeBattleApply(bool bApply)
	{
		m_bSiegeBattleApply = bApply;
	}

	public void SetSiegeBattleMemberApply(long i64PersonID, bool bApply)
	{
		NewGuildMember member = GetMemberInfoFromPersonID(i64PersonID);
		if (member != null)
			member.SetSiegeBattleApply(bApply);
	}

	public bool IsSiegeBattleApply()
	{
		return m_bSiegeBattleApply;
	}

	public long GetGuildID()
	{
		return m_i64GuildID;
	}

	public string GetGuildName()
	{
		return m_strGuildName;
	}

	public string GetGuildMessage()
	{
		return m_strGuildMessage;
	}

	public bool isRecruit()
	{
		return m_bRecruit;
	}

	public string GetRecruitMessage()
	{
		return m_strRecruitMessage;
	}

	public int GetDailySiegeBattleScore()
	{
		return m_i32DailySiegeBattleScore;
	}

	public long GetSendPushTime()
	{
		return m_i64SendPushTime;
	}

	public int GetSendPushCount()
	{
		return m_i32SendPushCount;
	}

	public long GetNewbieLimitTime()
	{
		return NEWBIE_LIMIT_TIME;
	}

	public int GetMemberCount()
	{
		return m_MemberList.Count;
	}

	/// <summary>
	/// True while the guild has room for one more member.
	/// </summary>
	public bool CanAddMember()
	{
		return m_MemberList.Count < m_i32MaxMemberNum;
	}

	public NewGuildMember GetMemberInfoFromIndex(int index)
	{
		if (index < 0 || index >= m_MemberList.Count)
			return null;

		return m_MemberList[index];
	}

	public NewGuildMember GetMemberInfoFromPersonID(long i64PersonID)
	{
		return m_MemberList.Find(x => x.GetPersonID() == i64PersonID);
	}

	public int GetMemberNumByRank(NewGuildDefine.eNEWGUILD_MEMBER_RANK eRank)
	{
		return m_MemberList.FindAll(x => x.GetRank() == eRank).Count;
	}

	public int GetApplicantCount()
	{
		return m_ApplicantList.Count;
	}

	public NewGuildApplicant GetApplicantInfoFromIndex(int index)
	{
		if (index < 0 || index >= m_ApplicantList.Count)
			return null;

		return m_ApplicantList[index];
	}

	public NewGuildApplicant GetApplicantInfoFromPersonID(long i64PersonID)
	{
		return m_ApplicantList.Find(x => x.GetPersonID() == i64PersonID);
	}

	public bool IsMaster(long i64PersonID)
	{
		NewGuildMember member = GetMemberInfoFromPersonID(i64PersonID);
		return member != null && member.GetRank() == NewGuildDefine.eNEWGUILD_MEMBER_RANK.NGMR_MASTER;
	}

	/// <summary>
	/// True for an officer, a sub master or the master.
	/// </summary>
	public bool IsOverRank_Officer(long i64PersonID)
	{
		NewGuildMember member = GetMemberInfoFromPersonID(i64PersonID);
		return member != null && member.GetRank() >= NewGuildDefine.eNEWGUILD_MEMBER_RANK.NGMR_OFFICER;
	}

	/// <summary>
	/// The rank's name, from the text table's "GuildRank" group.
	/// </summary>
	public string GetRankText(NewGuildDefine.eNEWGUILD_MEMBER_RANK eRank)
	{
		return NTextManager.Instance.GetText("GuildRank", eRank.ToString());
	}

	/// <summary>
	/// Whether the guild menu shows its notice mark: the player has unread member news, or the
	/// player may answer join requests and someone is waiting.
	/// </summary>
	public bool showMenuNotice()
	{
		if (m_i64GuildID <= 0)
			return false;

		if (NrTSingleton<NewGuildNewsManager>.Instance.GetNewsNum() > 0)
			return true;

		return m_ApplicantList.Count > 0 && IsOverRank_Officer(NrTSingleton<CUser>.Instance.UID);
	}
}
