/// <summary>
/// Levels of a unit's rows in the unit table.
/// </summary>
public class NrCelestialLvInfo
{
	public enum CELESTIAL_LEVEL
	{
		/// <summary>The first row of a kind, the one a unit is bought at.</summary>
		BASIC_LEVEL = 1,
	}
}
