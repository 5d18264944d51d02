/// <summary>
/// The screen a siege target search was started from (GS_SIEGEGUILDBATTLE_TARGET_SEARCH_REQ.Type).
/// </summary>
public enum eSEARCH_UIFORM
{
	SU_RIBAL_SELECT_DLG = 1,
}
