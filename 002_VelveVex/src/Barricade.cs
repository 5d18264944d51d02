using UnityEngine;

/// <summary>
/// A barricade building laid on the territory map: it holds the cells of its footprint in the
/// BarricadeManager, so a line of barricades can be picked up together, and joins its look to the
/// barricades next to it. OnChanged(x, y) is told for each of its cells when the barricades
/// around changed: the parts "Link_XP", "Link_XM", "Link_ZP", "Link_ZM" of the building show
/// where a neighbour stands.
/// </summary>
public class Barricade
{
	public TBuildingObj buildingobj;

	private int m_iX;
	private int m_iY;

	public Barricade(TBuildingObj building)
	{
		buildingobj = building;
		m_iX = (int)building.Pos.x;
		m_iY = (int)building.Pos.z;
		ChangeCells(true);
		NrTSingleton<BarricadeManager>.Instance.ResetBarricade();
	}

	public void Remove()
	{
		ChangeCells(false);
		NrTSingleton<BarricadeManager>.Instance.ResetBarricade();
	}

	private void ChangeCells(bool add)
	{
		int sizeX = Mathf.Max(1, buildingobj.sizeX);
		int sizeY = Mathf.Max(1, buildingobj.sizeY);
		for (int dx = 0; dx < sizeX; ++dx)
		{
			for (int dy = 0; dy < sizeY; ++dy)
			{
				NrTSingleton<BarricadeManager>.Instance.ChangeBarricade(m_iX + dx, m_iY + dy, add, this);
			}
		}
	}

	public void OnChanged(int x, int y)
	{
		BarricadeManager manager = NrTSingleton<BarricadeManager>.Instance;
		SetLink("Link_XP", IsOther(manager.GetBarricade(x + 1, y)));
		SetLink("Link_XM", IsOther(manager.GetBarricade(x - 1, y)));
		SetLink("Link_ZP", IsOther(manager.GetBarricade(x, y + 1)));
		SetLink("Link_ZM", IsOther(manager.GetBarricade(x, y - 1)));
	}

	private bool IsOther(Barricade neighbour)
	{
		return neighbour != null && neighbour != this;
	}

	private void SetLink(string name, bool show)
	{
		if (buildingobj == null || buildingobj.baseGO == null)
			return;

		Transform link = NkUtil.GetChild(buildingobj.baseGO.transform, name);
		if (link != null)
		{
			link.gameObject.SetActive(show);
		}
	}
}
