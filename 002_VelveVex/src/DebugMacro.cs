/// <summary>
/// The ranking battle macro the game server starts for a test account
/// (GS_PVP_MACRO_ALLMASTER_RANKINGBATTLE_NFY): whether it runs, and where it stands in its
/// cycle of matching, starting and ending a ranking battle.
/// </summary>
public class DebugMacro
{
	public enum E_MacroState
	{
		E_None,
		E_MATCHING_RANKINGBATTLE,
		E_START_RANKINGBATTLE,
		E_END_RANKINGBATTLE,
	}

	private static DebugMacro m_Inst = null;

	private bool m_bMacro = false;
	private E_MacroState m_eState = E_MacroState.E_None;

	public static DebugMacro Instance
	{
		get
		{
			if (m_Inst == null)
			{
				m_Inst = new DebugMacro();
			}
			return m_Inst;
		}
	}

	public void Set_Macro_Start(bool bStart)
	{
		m_bMacro = bStart;
	}

	public bool Get_IsMacro()
	{
		return m_bMacro;
	}

	public void Set_State(E_MacroState eState)
	{
		NDebug.Log("DebugMacro state {0} -> {1}", m_eState, eState);
		m_eState = eState;
	}
}
