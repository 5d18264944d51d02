/// <summary>
/// Unit kinds the battle viewers treat apart: the catapult aims and blinks its target.
/// </summary>
public enum HeroKind
{
	Catapult = GameDef.KIND_CATAPULT,
}
