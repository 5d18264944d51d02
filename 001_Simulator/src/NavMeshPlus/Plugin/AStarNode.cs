using System;

namespace NavMeshPlus.Plugin
{
	/// <summary>
	/// A node of the A* open list: the cell, its cost so far (g, the sum of the cell weights on
	/// the way), its step count (d) and its priority f. A* orders by g plus the Manhattan distance
	/// to the goal; the breadth search orders by the parent's straight distance to the goal.
	/// </summary>
	public class AStarNode : IComparable<AStarNode>
	{
		public GridCell cell;
		public int g;
		public int d;
		public float f;

		public void SetData(GridCell cell, Point end, INavAgent agent, int g, int d)
		{
			this.cell = cell;
			this.g = g + cell.weight;
			this.d = d;
			this.f = this.g + Math.Abs(end.x - cell.coord.x) + Math.Abs(end.y - cell.coord.y);
		}

		public void SetData(GridCell cell, Point end, INavAgent agent, float dist, int g, int d)
		{
			this.cell = cell;
			this.g = g + cell.weight;
			this.d = d;
			this.f = dist;
		}

		public int CompareTo(AStarNode other)
		{
			int c = f.CompareTo(other.f);
			if (c != 0) return c;
			return d.CompareTo(other.d);
		}
	}
}
