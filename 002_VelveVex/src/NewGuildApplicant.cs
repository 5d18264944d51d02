using PROTOCOL.COMMON;

/// <summary>
/// One player waiting for the guild's answer to a join request.
/// </summary>
public class NewGuildApplicant
{
	private long m_i64PersonID = 0;
	private string m_strCharName = string.Empty;

	public NewGuildApplicant(NEWGUILDMEMBER_APPLICANT_INFO info)
	{
		m_i64PersonID = info.i64PersonID;
		m_strCharName = TKString.NEWString(info.strCharName);
	}

	public long GetPersonID()
	{
		return m_i64PersonID;
	}

	public string GetCharName()
	{
		return m_strCharName;
	}
}
