/// <summary>
/// Nation of a general in the PvP ranking start dialog (1 to 3 are the playable nations), with the
/// values of GameDef.eNation.
/// </summary>
public enum E_NationType
{
	Natural = 0,
	Koguryu = 1,
	BaekJe = 2,
	SilLa = 3,
	HouYan = 4,
}
