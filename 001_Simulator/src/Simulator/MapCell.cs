using NavMeshPlus.Plugin;

/// <summary>
/// One cell of the battle map as the room sees it: its place (X, Y), its navigation cell, its
/// tile attributes and what blocks it (a building on it, objects around it, rice nearby).
/// </summary>
public class MapCell
{
	/// <summary>The tile attributes: the bits of MAPCELLATB, as the room reads them from a cell.</summary>
	public enum eCELLATB : ushort
	{
		CELLATB_NONE = (ushort)MAPCELLATB.CELLATB_NONE,
		CELLATB_BUILD_LAND = (ushort)MAPCELLATB.CELLATB_BUILD_LAND,
		CELLATB_WATER = (ushort)MAPCELLATB.CELLATB_WATER,
		CELLATB_BUFF_OBJECT = (ushort)MAPCELLATB.CELLATB_BUFF_OBJECT,
		CELLATB_WALLFLOOR = (ushort)MAPCELLATB.CELLATB_WALLFLOOR,
		CELLATB_DEFENSETOWER = (ushort)MAPCELLATB.CELLATB_DEFENSETOWER,
		CELLATB_UNITDROPLIMIT = (ushort)MAPCELLATB.CELLATB_UNITDROPLIMIT,
		CELLATB_STREET = (ushort)MAPCELLATB.CELLATB_STREET,
		CELLATB_IGNOREOBSTACLE = (ushort)MAPCELLATB.CELLATB_IGNOREOBSTACLE,
		CELLATB_FOREST = (ushort)MAPCELLATB.CELLATB_FOREST,
		CELLATB_RICE = (ushort)MAPCELLATB.CELLATB_RICE,
		CELLATB_NOFLY_ZONE = (ushort)MAPCELLATB.CELLATB_NOFLY_ZONE,
		CELLATB_MOAT = (ushort)MAPCELLATB.CELLATB_MOAT,
		CELLATB_TESTSIGHT = (ushort)MAPCELLATB.CELLATB_TESTSIGHT,
		CELLATB_TESTSIGHT2 = (ushort)MAPCELLATB.CELLATB_TESTSIGHT2,
		CELLATB_BRRICADE = (ushort)MAPCELLATB.CELLATB_BRRICADE,
		CELLATB_BLOCK = (ushort)MAPCELLATB.CELLATB_BLOCK,

		// The names the territory scene reads its tile attributes by: the same 16 bits, each the
		// MAPCELLATB bit of the same use.
		/// <summary>Ground buildings may be put on (the building land).</summary>
		BUILDMASK = CELLATB_BUILD_LAND,
		/// <summary>Ground a player's building may go up on in a battle.</summary>
		UNIT_BUILD = CELLATB_BUILD_LAND,
		/// <summary>The spots of the castle's defence towers (the gates), where only towers stand.</summary>
		GATE = CELLATB_DEFENSETOWER,
		/// <summary>Ground no unit may enter.</summary>
		UNMOVEABLE = CELLATB_BLOCK,
		/// <summary>The fixed objects of the map (shrines and the like), which units go around.</summary>
		ENVIROMENT_BUILDING = CELLATB_BUFF_OBJECT,
		/// <summary>The plots of the fields, where the dog house may go.</summary>
		PLOTARIA = CELLATB_RICE,
		/// <summary>The road: the merchant comes in and walks on it, and the monsters enter the map by it.</summary>
		PASS_ATB = CELLATB_STREET,
		ESCAPE_ATB = CELLATB_STREET,
		MONSTER_START_POINT = CELLATB_STREET,
		/// <summary>The stair cells of the wall floor, where no unit is posted.</summary>
		CELLATR_NOT_BUILD = CELLATB_IGNOREOBSTACLE,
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

	/// <summary>Inside the castle or on its walls.</summary>
	public bool IsInside()
	{
		return IsBattleInsideWithWall();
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
