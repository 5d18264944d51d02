/// <summary>
/// The doghouse of the territory (building kind 58) and its dog: while the territory scene shows
/// the doghouse, the dog is shown at its middle and wanders around it (TerritoryAIPoongSan).
/// </summary>
public class CTerritoryDogHouseData : CTerritoryBuildingUnitData
{
	private const int DOG_KIND = 58;

	private TerritoryPoongSanDog m_kDog = null;
	private TerritoryAIBehavior m_kAI = null;

	public CTerritoryDogHouseData(int kind, int level, int x, int y) : base(kind, level, x, y)
	{
	}

	/// <summary>
	/// Shows the dog at the doghouse and lets it wander (a shown one is removed first).
	/// </summary>
	public void CreateObject()
	{
		Clear();

		float x, y;
		TUnitObj obj = CreateUnitAtMiddle(DOG_KIND, out x, out y) as TUnitObj;
		if (obj == null)
			return;

		obj.doghouse_PosX = x;
		obj.doghouse_PosY = y;

		m_kDog = new TerritoryPoongSanDog(m_iLevel);
		m_kDog.baseObj = obj;
		m_kAI = new TerritoryAIBehavior();
		m_kAI.CreatePoongSanAI(m_kDog);
	}

	public void Update()
	{
		if (m_kAI != null)
		{
			m_kAI.Update();
		}
	}

	public void Clear()
	{
		if (m_kAI != null)
		{
			m_kAI.DeleteAI();
			m_kAI = null;
		}
		if (m_kDog != null)
		{
			if (m_kDog.baseObj != null)
			{
				m_kDog.baseObj.Remove();
			}
			m_kDog = null;
		}
	}
}
