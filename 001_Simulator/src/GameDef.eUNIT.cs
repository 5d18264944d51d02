/// <summary>
/// Unit kinds the territory's natural objects are told apart by.
/// </summary>
public static partial class GameDef
{
	public enum eUNIT
	{
		/// <summary>The first kind of a walking unit: kinds below it are buildings and objects, which get no agent.</summary>
		eUNIT_LANCER = 1000,
		/// <summary>The crow, which flies over the territory.</summary>
		eUNIT_CROW = 6010,
	}
}
