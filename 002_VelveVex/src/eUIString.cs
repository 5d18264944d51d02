/// <summary>
/// Text keys the build list reads by name: "System" keys (level requirements, limits) and
/// "Interface" keys. The level requirements are the "System" texts the territory shows for the
/// same CanBuild answers: 65 the castle (palace) level, 127 and 128 the levels of the two
/// buildings it also asks for. The interface file keys carry their number in their names. No
/// caller writes the number of the limits and of the protection car: they take "System" numbers
/// no other text uses (71, 72) and "Interface" 330, the row before its day limit text 331.
/// </summary>
public static class eUIString
{
	public const int eUISTRING_CASTLELEVEL_LV = 65;
	public const int eUISTRING_CASTERBUILDING_LV = 127;
	public const int eUISTRING_TECHNOLOGY_LV = 128;
	public const int eUISTRING_MAKELIMIT = 71;
	public const int eUISTRING_RICELIMITBUY = 72;

	public const int eUISTRING_PROTECTIONCAR = 330;
	public const int eUISTRING_UI_INTERFACE_FILE_BUILDSELECTDLG_316 = 316;
	public const int eUISTRING_UI_INTERFACE_FILE_BUILDSELECTDLG_331 = 331;
}
