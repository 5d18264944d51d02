using System.Collections.Generic;
using PROTOCOL.COMMON;

/// <summary>
/// The detail info (siege and PvP grades and scores) of the guild members or applicants the guild
/// dialog asked for last, by person ID.
/// </summary>
public class GuildDlgHelper : NrTSingleton<GuildDlgHelper>
{
	private Dictionary<long, NEWGUID_MEMBER_DETAIL_INFO> m_DetailInfos = new Dictionary<long, NEWGUID_MEMBER_DETAIL_INFO>();

	private GuildDlgHelper()
	{
	}

	public void clear()
	{
		m_DetailInfos.Clear();
	}

	public void Add(NEWGUID_MEMBER_DETAIL_INFO info)
	{
		m_DetailInfos[info.i64PersonID] = info;
	}

	/// <summary>
	/// The person's detail info, or null when it did not come.
	/// </summary>
	public NEWGUID_MEMBER_DETAIL_INFO GetMemberDetailInfo(long i64PersonID)
	{
		NEWGUID_MEMBER_DETAIL_INFO info = null;
		m_DetailInfos.TryGetValue(i64PersonID, out info);
		return info;
	}
}
