/// <summary>
/// The archer tower of the territory (building kind 998) and the archer standing on it: the
/// archer is shown at the middle of the tower's footprint while the territory scene shows the
/// tower, and goes with it.
/// </summary>
public class CTerritoryTowerData
{
	private int m_iKind;
	private int m_iLevel;
	private int m_iCellX;
	private int m_iCellY;
	private CTerritoryUnit m_kArcher = null;

	public CTerritoryTowerData(int kind, int level, int x, int y)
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
	/// Shows the archer on the tower (a shown one is removed first).
	/// </summary>
	public void CreateObject()
	{
		Clear();

		float x = m_iCellX;
		float y = m_iCellY;
		BaseTable.NrBuildingInfo info = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.Get(m_iKind, m_iLevel, BaseTable.NrBuildingInfoType.Origin);
		if (info != null)
		{
			x += info.SizeX / 2f;
			y += info.SizeY / 2f;
		}

		TBaseObj obj = TObjectManager.CreateUnit(NrTSingleton<CUser>.Instance.UID, -1, x, y, GameDef.KIND_TOWERARCHER, 0, m_iLevel, true, true, 1);
		if (obj == null)
			return;

		m_kArcher = new CTerritoryUnit(GameDef.KIND_TOWERARCHER);
		m_kArcher.Create(obj);
	}

	public void Clear()
	{
		if (m_kArcher != null)
		{
			m_kArcher.Destroy();
			m_kArcher = null;
		}
	}
}
