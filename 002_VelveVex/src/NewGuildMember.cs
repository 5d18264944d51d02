using GAME;
using PROTOCOL.COMMON;

/// <summary>
/// One member of the player's guild, as the guild info and join packets bring it.
/// </summary>
public class NewGuildMember
{
	private long m_i64PersonID = 0;
	private string m_strCharName = string.Empty;
	private NewGuildDefine.eNEWGUILD_MEMBER_RANK m_eRank = NewGuildDefine.eNEWGUILD_MEMBER_RANK.NGMR_NONE;
	private long m_i64JoinDate = 0;
	private int m_i32Contribute = 0;
	private int m_i32ContributeLP = 0;
	private bool m_bSiegeBattleApply = false;

	public NewGuildMember(NEWGUILDMEMBER_INFO info)
	{
		m_i64PersonID = info.i64PersonID;
		m_strCharName = TKString.NEWString(info.strCharName);
		m_eRank = (NewGuildDefine.eNEWGUILD_MEMBER_RANK)info.ui8MemberRank;
		m_i64JoinDate = info.i64JoinDate;
		m_i32Contribute = info.i32Contribute;
		m_i32ContributeLP = info.i32ContributeLP;
		m_bSiegeBattleApply = (info.byIsSiegeBattleApply == 1);
	}

	public long GetPersonID()
	{
		return m_i64PersonID;
	}

	public string GetCharName()
	{
		return m_strCharName;
	}

	public NewGuildDefine.eNEWGUILD_MEMBER_RANK GetRank()
	{
		return m_eRank;
	}

	public void SetRank(NewGuildDefine.eNEWGUILD_MEMBER_RANK eRank)
	{
		m_eRank = eRank;
	}

	public string GetRankText()
	{
		return NrTSingleton<NewGuildManager>.Instance.GetRankText(m_eRank);
	}

	/// <summary>
	/// Server time (seconds) at which the member joined the guild.
	/// </summary>
	public long GetJoinDate()
	{
		return m_i64JoinDate;
	}

	/// <summary>
	/// The member's contribution to the guild's castle score.
	/// </summary>
	public int GetContribute()
	{
		return m_i32Contribute;
	}

	/// <summary>
	/// The member's contribution to the guild's league points.
	/// </summary>
	public int GetContributeLP()
	{
		return m_i32ContributeLP;
	}

	public bool IsSiegeBattleApply()
	{
		return m_bSiegeBattleApply;
	}

	public void SetSiegeBattleApply(bool bApply)
	{
		m_bSiegeBattleApply = bApply;
	}
}
