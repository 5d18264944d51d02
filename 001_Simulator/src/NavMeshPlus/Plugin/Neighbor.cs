/*
 * Gives the four orthogonal neighbours of a grid cell without allocating per call. GridCell[4] and
 * int[4] buffers sit in static lists and are handed out by stack depth: a new Neighbor reuses the
 * cached buffer at the current depth or adds one, and Dispose pops it. Instances must therefore be
 * disposed in reverse order of creation, as the recursive IDA* search does with using. Initialize
 * must run first and replaces all static buffers.
 */
namespace NavMeshPlus.Plugin
{
	using System;
	using System.Collections.Generic;
	
	public struct Neighbor : IDisposable
	{

		public Neighbor(Point pnt, GridCells gCell)
		{
			if (Neighbor.s_cacheNodes.Count > Neighbor.s_stackNodes.Count)
			{
				neighbor = Neighbor.s_cacheNodes[Neighbor.s_stackNodes.Count];
				Neighbor.s_stackNodes.Push(neighbor);
			}
			else
			{
				neighbor = new GridCell[N4];
				Neighbor.s_cacheNodes.Add(neighbor);
				Neighbor.s_stackNodes.Push(neighbor);
			}
			
			for (int i=0;i<N4;++i)
			{
				var pt = pnt + zero[i];
				// Positions outside 0..gridSize-1 stay null.
				if (pt.x < 0 || pt.y < 0 || pt.x >= gCell.gridSize || pt.y >= gCell.gridSize)
				{
					neighbor[i] = null;
				}
				else
				{
					neighbor[i] = gCell[pt.y, pt.x];
				}
			}
		}
		
		private const int N4 = 4;
		
		/// <summary>
		/// Offsets in slot order: x-1, x+1, y-1, y+1.
		/// </summary>
		private static readonly Point[] zero = {new Point(-1, 0), new Point(1, 0), new Point(0, -1), new Point(0, 1)};

		private GridCell[] neighbor;
		
		private static List<GridCell[]> s_cacheNodes = null;
		private static Stack<GridCell[]> s_stackNodes = null;
		private static List<int[]> s_cacheOrder = null;
		private static Stack<int[]> s_stackOrder = null;
		public static void Initialize(int cacheDepthSize)
		{
			var nodeBuffersCapacity = cacheDepthSize * cacheDepthSize;
			Neighbor.s_cacheNodes = new List<GridCell[]>(nodeBuffersCapacity);
			Neighbor.s_stackNodes = new Stack<GridCell[]>(nodeBuffersCapacity);
			
			var orderBuffersCapacity = cacheDepthSize * cacheDepthSize * N4;
			Neighbor.s_cacheOrder = new List<int[]>(orderBuffersCapacity);
			Neighbor.s_stackOrder = new Stack<int[]>(orderBuffersCapacity);
		}
		
		public void Dispose()
		{
			Neighbor.s_stackNodes.Pop(); // removes peek buffer
		}
				
		public IEnumerable<GridCell> GetOrderedNeighbor()
		{
			yield return neighbor[0];
			yield return neighbor[1];
			yield return neighbor[2];
			yield return neighbor[3];
		}
		
		/// <summary>
		/// Yields neighbours best first by round(distance to target × 100) + depth × 100; a
		/// neighbour 1.5 cells away at depth 2 scores 150 + 200 = 350. Null slots score
		/// int.MaxValue and come last. The sort reorders the cached neighbour array itself.
		/// </summary>
		public IEnumerable<GridCell> GetHighPriorityNeighbor(Point begPnt, Point target, int depth)
		{
			int[] heuristic = GetOrderArray_();
			try
			{
				for (int i=0; i<4; ++i)
				{
					if(neighbor[i] == null)
					{
						heuristic[i] = int.MaxValue;
					}
					else
					{
						heuristic[i] = (int)Math.Round((target - neighbor[i].coord).magnitude*100, MidpointRounding.AwayFromZero)  + depth * 100;
					}
				}
				
				// Insertion sort over four entries; prev and j always differ by one, so the XOR
				// swaps are valid, and each swap moves the cell along with its score.
				int sortLimit = 3;
				for (int i = 0; i < sortLimit; ++i)
				{
					int j = i + 1;
					int prev = i;
					while (j > 0 && heuristic[prev] > heuristic[j])
					{
						heuristic[prev] ^= heuristic[j];
						heuristic[j] ^= heuristic[prev];
						heuristic[prev] ^= heuristic[j];

						var gc = neighbor[j];
						neighbor[j] = neighbor[prev];
						neighbor[prev] = gc;

						j--;
						prev--;
					}
				}
				for (int i=0; i<4; ++i)
				{
					yield return neighbor[i];
				}
			}
			finally
			{
				// Runs when enumeration ends or is disposed, returning the score buffer taken by
				// GetOrderArray_.
				s_stackOrder.Pop();
			}
		}
		
		private static int[] GetOrderArray_()
		{
			int[] order = null;
			if (Neighbor.s_cacheOrder.Count > Neighbor.s_stackOrder.Count)
			{
				order = Neighbor.s_cacheOrder[Neighbor.s_stackOrder.Count];
				Neighbor.s_stackOrder.Push(order);
			}
			else
			{
				order = new int[4];
				Neighbor.s_cacheOrder.Add(order);
				Neighbor.s_stackOrder.Push(order);
			}

			return order;
		}
	}
}
