/// <summary>
/// A territory building that shows a unit of its own at the middle of its footprint (the
/// doghouse's dog, the archer tower's archer): the building's kind, level and cell, and the
/// making of that unit.
/// </summary>
public abstract class CTerritoryBuildingUnitData
{
	protected int m_iLevel;
	private int m_iKind;
	private int m_iCellX;
	private int m_iCellY;

	protected CTerritoryBuildingUnitData(int kind, int level, int x, int y)
	{
		m_iKind = kind;
		m_iLevel = level;
		m_iCellX = x;
		m_iCellY = y;
	}

	public void ChangePosition(int x, int y)
	{
		m_iCellX = x;
		m_iCellY = y;
	}

	/// <summary>
	/// The unit of unitKind made at the middle of the building's footprint (x, y), at the
	/// building's level; null when it cannot be made.
	/// </summary>
	protected TBaseObj CreateUnitAtMiddle(int unitKind, out float x, out float y)
	{
		x = m_iCellX;
		y = m_iCellY;
		BaseTable.NrBuildingInfo info = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.Get(m_iKind, m_iLevel, BaseTable.NrBuildingInfoType.Origin);
		if (info != null)
		{
			x += info.SizeX / 2f;
			y += info.SizeY / 2f;
		}

		return TObjectManager.CreateUnit(NrTSingleton<CUser>.Instance.UID, -1, x, y, unitKind, 0, m_iLevel, true, true, 1);
	}
}
