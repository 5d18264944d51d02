using System.Collections.Generic;

/// <summary>
/// Guards PvP buttons against a second press while the request of the first is pending: each
/// function number has a check that a press sets and the server's answer (or the dialog closing)
/// releases.
/// </summary>
public class PVP_ButtonManager : NrTSingleton<PVP_ButtonManager>
{
	public enum E_FUNCTION
	{
		BUY_SHIFT_TICKET_ITEM = 10,
	}

	private HashSet<int> m_Checked = new HashSet<int>();

	private PVP_ButtonManager()
	{
	}

	public bool Is_ButtonCheck(int function)
	{
		return m_Checked.Contains(function);
	}

	public void Set_ButtonCheck(int function, bool bCheck)
	{
		if (bCheck)
			m_Checked.Add(function);
		else
			m_Checked.Remove(function);
	}

	public void Release_ButtonCheck(int function)
	{
		m_Checked.Remove(function);
	}

	/// <summary>
	/// True when the function is still waiting for its answer; otherwise the press is recorded
	/// and false lets it through.
	/// </summary>
	public bool Is_AlreadyClick(int function)
	{
		if (m_Checked.Contains(function))
			return true;

		m_Checked.Add(function);
		return false;
	}
}
