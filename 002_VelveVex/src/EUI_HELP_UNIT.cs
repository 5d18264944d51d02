/// <summary>
/// Kinds whose help window HelpUnitUIManager.ShowUI opens from a news item.
/// </summary>
public static class EUI_HELP_UNIT
{
	/// <summary>The prison camp building (GameDef.KIND_PRISONCAMP).</summary>
	public const int EUI_HELP_UNIT_PRISON = 7;
}
