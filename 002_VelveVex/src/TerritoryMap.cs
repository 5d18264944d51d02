using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// The cell map of the territory scene (CELL_NUM x CELL_NUM cells, one world unit each): the tile
/// attributes of the territory (wall floor, castle ground, water, ...) read from its tile file,
/// and what stands on each cell. Buildings and natural objects block their footprint and raise
/// BlockCount in a one-cell ring around it (resource objects mark the rice area around them
/// instead), as the battle's cell manager does. Units spread over the wall floor by cellValue.
/// HuntMap holds the spots where hunt creatures appear; spot 0 is the map centre and is not
/// used for them.
/// </summary>
public class TerritoryMap : NrTSingleton<TerritoryMap>
{
	public const int CELL_NUM = 128;
	private const int RICE_AREA_DIST = 8;
	private const int HUNT_SPOT_STEP = 8;

	private MapCell[,] m_kCells = new MapCell[CELL_NUM, CELL_NUM];
	private Dictionary<MapCell, int> m_kBlockKind = new Dictionary<MapCell, int>();
	private List<MapCell> m_kWallFloorCells = new List<MapCell>();
	private int m_iMoveUnitCount = 0;

	public List<Vector3> HuntMap = new List<Vector3>();

	private TerritoryMap()
	{
		for (int x = 0; x < CELL_NUM; ++x)
		{
			for (int y = 0; y < CELL_NUM; ++y)
			{
				m_kCells[x, y] = new MapCell(x, y);
			}
		}
	}

	public int CELL_Num
	{
		get { return CELL_NUM; }
	}

	/// <summary>
	/// Clears every cell: no attribute, nothing on it.
	/// </summary>
	public void Initialize()
	{
		foreach (MapCell cell in m_kCells)
		{
			cell.Init();
		}
		m_kBlockKind.Clear();
		m_kWallFloorCells.Clear();
		HuntMap.Clear();
		m_iMoveUnitCount = 0;
	}

	/// <summary>
	/// Drops the cells' links to the battle's navigation grid.
	/// </summary>
	public void GridCellClear()
	{
		foreach (MapCell cell in m_kCells)
		{
			cell.gridCell = null;
		}
	}

	/// <summary>
	/// Reads the tile attributes of the territory from Ndt/@server/tileinfo_{name}: the map id,
	/// width and height (int32 each), then one uint16 attribute a cell, row by row.
	/// </summary>
	public bool LoadCellAtb(string territoryname)
	{
		string filepath = string.Format("Ndt/@server/tileinfo_{0}", territoryname);
		TextAsset file = Resources.Load(filepath) as TextAsset;
		if (file == null || file.bytes == null || file.bytes.Length < 12)
		{
			NDebug.LogError("TerritoryMap : can't read the tile file {0}", filepath);
			return false;
		}

		m_kWallFloorCells.Clear();
		using (BinaryReader br = new BinaryReader(new MemoryStream(file.bytes)))
		{
			br.ReadInt32();
			int width = br.ReadInt32();
			int height = br.ReadInt32();
			for (int cy = 0; cy < height; ++cy)
			{
				for (int cx = 0; cx < width; ++cx)
				{
					if (br.BaseStream.Position + 2 > br.BaseStream.Length)
						return false;

					ushort atb = br.ReadUInt16();
					MapCell cell = GetCell(cx, cy);
					if (cell == null)
						continue;

					cell.ATB = atb;
					if (cell.IsATB(MapCell.eCELLATB.CELLATB_WALLFLOOR))
					{
						m_kWallFloorCells.Add(cell);
					}
				}
			}
		}
		return true;
	}

	public MapCell GetCell(int x, int y)
	{
		if (x < 0 || x >= CELL_NUM || y < 0 || y >= CELL_NUM)
			return null;

		return m_kCells[x, y];
	}

	public MapCell GetCell(float x, float y)
	{
		return GetCell((int)x, (int)y);
	}

	public void AddBlock(MapCell cell, int sizeX, int sizeY, int kind)
	{
		if (cell == null)
			return;

		m_kBlockKind[cell] = kind;
		ChangeBlock(cell, sizeX, sizeY, kind, 1);
	}

	/// <summary>
	/// Undoes the AddBlock made on this cell, with the kind it was made with.
	/// </summary>
	public void RemoveBlock(MapCell cell, int sizeX, int sizeY)
	{
		if (cell == null)
			return;

		int kind = 0;
		if (!m_kBlockKind.TryGetValue(cell, out kind))
			return;

		m_kBlockKind.Remove(cell);
		ChangeBlock(cell, sizeX, sizeY, kind, -1);
	}

	private void ChangeBlock(MapCell cell, int sizeX, int sizeY, int kind, int add)
	{
		MapCell around = null;
		for (int dx = 0; dx < sizeX; ++dx)
		{
			for (int dy = 0; dy < sizeY; ++dy)
			{
				around = GetCell(cell.X + dx, cell.Y + dy);
				if (around != null)
				{
					around.Block = (add > 0);
				}
			}
		}

		if (GameDef.IsResourceObject(kind))
		{
			for (int dx = -RICE_AREA_DIST; dx < sizeX + RICE_AREA_DIST; ++dx)
			{
				for (int dy = -RICE_AREA_DIST; dy < sizeY + RICE_AREA_DIST; ++dy)
				{
					int mysize = RICE_AREA_DIST + ((dx > 0 ? 1 : 0) + (dy > 0 ? 1 : 0));
					if (Mathf.Abs(dx) + Mathf.Abs(dy) > mysize)
						continue;

					around = GetCell(cell.X + dx, cell.Y + dy);
					if (around != null)
					{
						around.RiceAreaCnt += add;
					}
				}
			}
		}
		else
		{
			for (int dx = -1; dx < sizeX + 1; ++dx)
			{
				for (int dy = -1; dy < sizeY + 1; ++dy)
				{
					around = GetCell(cell.X + dx, cell.Y + dy);
					if (around != null)
					{
						around.BlockCount += add;
					}
				}
			}
		}
	}

	/// <summary>
	/// Whether a cell of the sizeX x sizeY footprint from cell has the attribute.
	/// </summary>
	public static bool IsAtbCell(MapCell cell, int sizeX, int sizeY, MapCell.eCELLATB atb)
	{
		if (cell == null)
			return false;

		for (int dx = 0; dx < sizeX; ++dx)
		{
			for (int dy = 0; dy < sizeY; ++dy)
			{
				MapCell footprint = Instance.GetCell(cell.X + dx, cell.Y + dy);
				if (footprint != null && footprint.IsATB(atb))
					return true;
			}
		}
		return false;
	}

	/// <summary>
	/// The cell nearest to start (in rings out to depth) where a sizeX x sizeY footprint lies on
	/// the map with nothing on it; null when there is none.
	/// </summary>
	public MapCell FindEmptyCell(MapCell start, int sizeX, int sizeY, int kind, int depth)
	{
		if (start == null)
			return null;

		for (int d = 0; d <= depth; ++d)
		{
			for (int dx = -d; dx <= d; ++dx)
			{
				for (int dy = -d; dy <= d; ++dy)
				{
					if (Mathf.Abs(dx) != d && Mathf.Abs(dy) != d)
						continue;

					MapCell cell = GetCell(start.X + dx, start.Y + dy);
					if (cell != null && IsEmptyFootprint(cell, sizeX, sizeY))
						return cell;
				}
			}
		}
		return null;
	}

	private bool IsEmptyFootprint(MapCell cell, int sizeX, int sizeY)
	{
		for (int dx = 0; dx < sizeX; ++dx)
		{
			for (int dy = 0; dy < sizeY; ++dy)
			{
				MapCell footprint = GetCell(cell.X + dx, cell.Y + dy);
				if (footprint == null || footprint.Block)
					return false;
				if (footprint.IsATB(MapCell.eCELLATB.CELLATB_WATER) || footprint.IsATB(MapCell.eCELLATB.CELLATB_WALLFLOOR))
					return false;
			}
		}
		return true;
	}

	/// <summary>
	/// A random cell that has the attribute and nothing on it; null when there is none.
	/// </summary>
	public MapCell GetRandomCell(MapCell.eCELLATB atb)
	{
		List<MapCell> cells = new List<MapCell>();
		foreach (MapCell cell in m_kCells)
		{
			if (!cell.Block && cell.IsATB(atb))
			{
				cells.Add(cell);
			}
		}

		if (cells.Count == 0)
			return null;

		return cells[Random.Range(0, cells.Count)];
	}

	/// <summary>
	/// A wall floor cell within range of (x, y), taken at random among the least taken ones; it
	/// counts as taken once more. Null when no wall floor is in range.
	/// </summary>
	public MapCell FindRandomWallFloor(int x, int y, float range)
	{
		List<MapCell> best = new List<MapCell>();
		int bestValue = int.MaxValue;
		float range2 = range * range;
		foreach (MapCell cell in m_kWallFloorCells)
		{
			float dx = cell.X - x;
			float dy = cell.Y - y;
			if (dx * dx + dy * dy > range2)
				continue;

			if (cell.cellValue < bestValue)
			{
				best.Clear();
				bestValue = cell.cellValue;
			}
			if (cell.cellValue == bestValue)
			{
				best.Add(cell);
			}
		}

		if (best.Count == 0)
			return null;

		MapCell picked = best[Random.Range(0, best.Count)];
		picked.cellValue++;
		return picked;
	}

	/// <summary>
	/// Frees the wall floor: no cell counts as taken.
	/// </summary>
	public void ClearWallCell()
	{
		foreach (MapCell cell in m_kWallFloorCells)
		{
			cell.cellValue = 0;
		}
		m_iMoveUnitCount = 0;
	}

	public void IncreaseMoveUnit()
	{
		++m_iMoveUnitCount;
	}

	public void DecreaseMoveUnit()
	{
		if (m_iMoveUnitCount > 0)
		{
			--m_iMoveUnitCount;
		}
	}

	/// <summary>
	/// Whether (x, y) keeps its distance: no castle ground or wall floor cell within range and
	/// nothing standing within space.
	/// </summary>
	public bool IsWallNearbyCell(float x, float y, float range, float space)
	{
		int cx = (int)x;
		int cy = (int)y;
		int reach = (int)System.Math.Ceiling(Mathf.Max(range, space));
		for (int dx = -reach; dx <= reach; ++dx)
		{
			for (int dy = -reach; dy <= reach; ++dy)
			{
				MapCell cell = GetCell(cx + dx, cy + dy);
				if (cell == null)
					continue;

				float dist = Mathf.Sqrt(dx * dx + dy * dy);
				if (dist <= range && cell.IsBattleInsideWithWall())
					return false;
				if (dist <= space && cell.Block)
					return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Sets the hunt spots: the map centre first, then one spot every HUNT_SPOT_STEP cells on
	/// open natural ground away from the castle.
	/// </summary>
	public void HuntMapSetting()
	{
		HuntMap.Clear();
		HuntMap.Add(new Vector3(CELL_NUM / 2, 0f, CELL_NUM / 2));

		for (int x = HUNT_SPOT_STEP / 2; x < CELL_NUM; x += HUNT_SPOT_STEP)
		{
			for (int y = HUNT_SPOT_STEP / 2; y < CELL_NUM; y += HUNT_SPOT_STEP)
			{
				MapCell cell = GetCell(x, y);
				if (cell.Block || cell.IsATB(MapCell.eCELLATB.CELLATB_WATER))
					continue;
				if (!IsWallNearbyCell(x + 0.5f, y + 0.5f, 4f, 2f))
					continue;

				HuntMap.Add(new Vector3(x + 0.5f, 0f, y + 0.5f));
			}
		}
	}
}
