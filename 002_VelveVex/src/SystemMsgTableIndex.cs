/// <summary>
/// Keys of the "System" text group that the code names.
/// </summary>
public enum SystemMsgTableIndex
{
	REQUIRE_BUILDING_LEVEL = 65,
	COMMAND_CENTER_COMMAND = 221,
}
