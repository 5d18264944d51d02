/// <summary>
/// "Interface" text keys the build list reads by name: the line shown for a general that is not
/// for sale, the row after the quest condition text 316.
/// </summary>
public static class e_Interface_String_ID
{
	public const int eSTR_QUEST_NOSALE = 317;
}
