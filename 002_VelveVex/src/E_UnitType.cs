/// <summary>
/// What a PvP unit is, by the Type column of pvp_unit_basic (TablePvpUnitBasicInfo.eUnitType):
/// a soldier or a general (reinforcement) is bought from the PvP make-unit table, a building or a
/// defence tower (reinforced building) from the PvP building table.
/// </summary>
public enum E_UnitType
{
	E_UNIT_MONSTER = (int)BaseTable.TablePvpUnitBasicInfo.eUnitType.UT_SOLDIER,
	E_UNIT_REINFORCE = (int)BaseTable.TablePvpUnitBasicInfo.eUnitType.UT_GENERAL,
	E_UNIT_BUILDING = (int)BaseTable.TablePvpUnitBasicInfo.eUnitType.UT_BUILDING,
	E_UNIT_REINFORCE_BUILDING = (int)BaseTable.TablePvpUnitBasicInfo.eUnitType.UT_DEFENCETOWER,
}
