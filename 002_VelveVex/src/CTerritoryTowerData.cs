/// <summary>
/// The archer tower of the territory (building kind 998) and the archer standing on it: the
/// archer is shown at the middle of the tower's footprint while the territory scene shows the
/// tower, and goes with it.
/// </summary>
public class CTerritoryTowerData : CTerritoryBuildingUnitData
{
	private CTerritoryUnit m_kArcher = null;

	public CTerritoryTowerData(int kind, int level, int x, int y) : base(kind, level, x, y)
	{
	}

	/// <summary>
	/// Shows the archer on the tower (a shown one is removed first).
	/// </summary>
	public void CreateObject()
	{
		Clear();

		float x, y;
		TBaseObj obj = CreateUnitAtMiddle(GameDef.KIND_TOWERARCHER, out x, out y);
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
