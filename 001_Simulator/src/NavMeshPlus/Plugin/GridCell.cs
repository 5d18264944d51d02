using System;
using System.Collections.Generic;

namespace NavMeshPlus.Plugin
{
	/// <summary>
	/// One cell of the navigation grid. Only bitFlag and height are kept in a map's grid file:
	/// the low 16 bits of bitFlag are the cell's MAPCELLATB attributes, the bits above them the
	/// navigable and boundary marks. coord, weight and the rest are rebuilt at run time.
	/// </summary>
	[Serializable]
	public class GridCell
	{
		/// <summary>Attribute bits a unit checks on the cell it stands on: forest hides, a moat traps.</summary>
		public enum eFlag
		{
			hide = 1 << 8,
			trap = 1 << 11,
		}

		public const int FLAG_NAVIGABLE = 1 << 16;
		public const int FLAG_BOUNDARY = 1 << 17;

		public int bitFlag = FLAG_NAVIGABLE;
		public float height;

		[NonSerialized]
		[fastJSON.JsonIgnore]
		public Point coord;

		/// <summary>1 is free ground, above 1 an obstacle the agents may still cross, 255 closed.</summary>
		[NonSerialized]
		[fastJSON.JsonIgnore]
		public byte weight = 1;

		[NonSerialized]
		[fastJSON.JsonIgnore]
		public int obstacleID = -1;

		[NonSerialized]
		[fastJSON.JsonIgnore]
		public int teamID = -1;

		[NonSerialized]
		[fastJSON.JsonIgnore]
		public bool isBarricade;

		/// <summary>The side of the neighbour that the search reached this cell from.</summary>
		[NonSerialized]
		[fastJSON.JsonIgnore]
		public NeighborIndex cameFrom;

		/// <summary>The agents standing in this cell.</summary>
		[NonSerialized]
		[fastJSON.JsonIgnore]
		public List<INavAgent> cellAgentList = new List<INavAgent>();

		[NonSerialized]
		private int visitIndex;

		[fastJSON.JsonIgnore]
		public bool isNavigable
		{
			get { return (bitFlag & FLAG_NAVIGABLE) != 0; }
			set { if (value) bitFlag |= FLAG_NAVIGABLE; else bitFlag &= ~FLAG_NAVIGABLE; }
		}

		[fastJSON.JsonIgnore]
		public bool isBoundary
		{
			get { return (bitFlag & FLAG_BOUNDARY) != 0; }
			set { if (value) bitFlag |= FLAG_BOUNDARY; else bitFlag &= ~FLAG_BOUNDARY; }
		}

		/// <summary>Navigable and not closed by an obstacle.</summary>
		[fastJSON.JsonIgnore]
		public bool isNavigableWeight { get { return isNavigable && weight < 255; } }

		/// <summary>A warp cell (CELLATB_IGNOREOBSTACLE) that the map loader marked: agents on it may cross into others like it.</summary>
		[NonSerialized]
		[fastJSON.JsonIgnore]
		public bool isIgnoreObstacle;

		/// <summary>Air units may cross every cell but those the map loader marked as a no-fly zone.</summary>
		[NonSerialized]
		[fastJSON.JsonIgnore]
		public bool isFlyable = true;

		public bool GetFlagMask(int mask)
		{
			return (bitFlag & mask) != 0;
		}

		public bool GetFlagMask(eFlag flag)
		{
			return GetFlagMask((int)flag);
		}

		public bool GetFlagMask(NavMeshFlags flag)
		{
			return GetFlagMask((int)flag);
		}

		/// <summary>Sets the cell's 16 attribute bits (MAPCELLATB), keeping its navigation marks.</summary>
		public void SetFlagMask(ushort mask)
		{
			bitFlag = (bitFlag & ~0xFFFF) | mask;
		}

		/// <summary>What units put on the cell: 1 when a building or obstacle holds it, 2 when it is a barricade, else 0.</summary>
		public int GetUserInfoFlag()
		{
			if (isBarricade)
			{
				return 2;
			}
			return obstacleID >= 0 ? 1 : 0;
		}

		public void SetNavigable(bool navigable)
		{
			isNavigable = navigable;
		}

		public void SetWeight(byte w)
		{
			weight = w;
		}

		public void SetObstacleID(int id)
		{
			obstacleID = id;
		}

		public void SetTeamID(int id)
		{
			teamID = id;
		}

		public void SetBarricade(bool barricade)
		{
			isBarricade = barricade;
		}

		public void SelfCheckBoundary(bool boundary)
		{
			isBoundary = boundary;
		}

		public void VisitedMark(int index)
		{
			visitIndex = index;
		}

		public bool VisitedCheck(int index)
		{
			return visitIndex == index;
		}

		/// <summary>The coordinate of the neighbour the search came from.</summary>
		public Point GetCameFrom()
		{
			switch (cameFrom)
			{
				case NeighborIndex.XP: return new Point(coord.x + 1, coord.y);
				case NeighborIndex.XM: return new Point(coord.x - 1, coord.y);
				case NeighborIndex.YP: return new Point(coord.x, coord.y + 1);
				default: return new Point(coord.x, coord.y - 1);
			}
		}

		public override string ToString()
		{
			return isNavigable ? (weight > 1 ? "w" : ".") : "#";
		}
	}
}
