using NavMeshPlus.Plugin;

/// <summary>
/// One cell of the battle map as the room sees it: its place (X, Y), its navigation cell, its
/// tile attributes and what blocks it (a building on it, objects around it, rice nearby).
/// </summary>
public class MapCell
{
	/// <summary>The tile attributes, the same bits as MAPCELLATB.</summary>
	public enum eCELLATB : ushort
	{
		CELLATB_NONE = 0,
		CELLATB_BUILD_LAND = 1 << 0,
		CELLATB_WATER = 1 << 1,
		CELLATB_BUFF_OBJECT = 1 << 2,
		CELLATB_WALLFLOOR = 1 << 3,
		CELLATB_DEFENSETOWER = 1 << 4,
		CELLATB_UNITDROPLIMIT = 1 << 5,
		CELLATB_STREET = 1 << 6,
		CELLATB_IGNOREOBSTACLE = 1 << 7,
		CELLATB_FOREST = 1 << 8,
		CELLATB_RICE = 1 << 9,
		CELLATB_NOFLY_ZONE = 1 << 10,
		CELLATB_MOAT = 1 << 11,
		CELLATB_TESTSIGHT = 1 << 12,
		CELLATB_TESTSIGHT2 = 1 << 13,
		CELLATB_BRRICADE = 1 << 14,
		CELLATB_BLOCK = 1 << 15,
	}

	public GridCell gridCell;
	/// <summary>Attributes read from the map's tile file; the grid cell's own flags count too.</summary>
	public ushort ATB;
	/// <summary>A building or object stands on the cell.</summary>
	public bool Block;
	/// <summary>How many objects have the cell in the ring around them.</summary>
	public int BlockCount;
	/// <summary>How many rice objects have the cell in their area.</summary>
	public int RiceAreaCnt;
	/// <summary>How many units have picked the cell as their place on the wall (they spread out).</summary>
	public int cellValue;

	public MapCell(int x, int y)
	{
		X = x;
		Y = y;
	}

	public int X { get; private set; }
	public int Y { get; private set; }

	public void Init()
	{
		gridCell = null;
		ATB = 0;
		Block = false;
		BlockCount = 0;
		RiceAreaCnt = 0;
		cellValue = 0;
	}

	/// <summary>Inside the castle or on its walls: the castle's ground (where no unit may be dropped) and the wall floor.</summary>
	public bool IsBattleInsideWithWall()
	{
		return IsATB(eCELLATB.CELLATB_UNITDROPLIMIT) || IsATB(eCELLATB.CELLATB_WALLFLOOR);
	}

	/// <summary>Outside the castle and its walls.</summary>
	public bool IsBattleOutside()
	{
		return !IsBattleInsideWithWall();
	}

	public bool IsATB(eCELLATB atb)
	{
		if ((ATB & (ushort)atb) != 0)
		{
			return true;
		}
		return gridCell != null && gridCell.GetFlagMask((int)atb);
	}
}
