/// <summary>
/// Quest groups whose completion opens a content; the value is the group's kind in the quest table.
/// </summary>
public enum eQUESTSI_GROUP
{
	GROUP_10002 = 10002,
}
