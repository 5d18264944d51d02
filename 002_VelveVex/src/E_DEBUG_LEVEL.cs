/// <summary>
/// Index of the easy, normal and hard entries in the battle result's debug figures.
/// </summary>
public enum E_DEBUG_LEVEL
{
	EASY = 0,
	NORMAL,
	HARD,
}
