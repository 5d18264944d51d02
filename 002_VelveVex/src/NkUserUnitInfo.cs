/// <summary>
/// Unit types of the user's units as the unit table's Type column holds them.
/// </summary>
public class NkUserUnitInfo
{
	public enum eUNIT_TYPE
	{
		/// <summary>Hunting monsters (GameDef.eUnitType.Monster).</summary>
		Monster = GameDef.eUnitType.Monster,
		/// <summary>Ambush defence structures: monsters that wait hidden in a quest map.</summary>
		Ambush = 30,
	}
}
