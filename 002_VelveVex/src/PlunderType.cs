/// <summary>
/// The kind of a plunder target search (GS_PLUNDER_TARGET_SEARCH_REQ.Type).
/// </summary>
public enum PlunderType
{
	/// <summary>A target to attack in the simulated battle.</summary>
	SIMULATOR_ATTACK = 3,
}
