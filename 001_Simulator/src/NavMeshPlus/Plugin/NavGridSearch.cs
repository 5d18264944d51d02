namespace NavMeshPlus.Plugin
{	
	using System.Collections.Generic;
	using Core.Memory;
	
	public class NavGridSearch
	{
		/// <summary>
		/// Grid being searched; every query indexes it as [y, x].
		/// </summary>
		private GridCells gridCells;
		
		/// <summary>
		/// Depth cap for the current search, set by ReadyToSearch_; a caller value of 0 or less
		/// becomes gridSize squared.
		/// </summary>
		private int limitDepth;//max depth
		/// <summary>
		/// Start and goal of the current search; endPnt and endCell can later be moved onto a
		/// blocked cell by Find1stObstacle.
		/// </summary>
		private Point     begPnt;
		private Point     endPnt;
		private GridCell  endCell;
		/// <summary>
		/// Raw cell path of the last search, goal first and start last, filled by SearchAStar_ or
		/// SearchIDAStar_ and read by SimplifyGridPath_.
		/// </summary>
		private List<Point>  resultPathPoint;
		/// <summary>
		/// World-space waypoints of the last search, ordered from the goal end back toward the
		/// start.
		/// </summary>
		private List<UnityEngine.Vector3d> simplePaths;
		
		/// <summary>
		/// Open list for SearchAStar_; its nodes come from astarNodePool and go back to it when
		/// dequeued or cleared.
		/// </summary>
		private PriorityQueue<AStarNode> prioQueue;
		private ObjectPool<AStarNode>    astarNodePool;
		/// <summary>
		/// Only ever raised by InitailzePoolSize, never lowered.
		/// </summary>
		private int expectedSearchDepth;
		
		public NavGridSearch()
		{
		}
		
		/// <summary>
		/// Binds the grid and allocates every search buffer; sizes come from gridSize, not from
		/// depth, which only updates expectedSearchDepth. Queue and pool capacity are gridSize
		/// squared, e.g. a 64-wide grid gives 4096, one node per cell. Neighbor.Initialize replaces
		/// static buffers that every NavGridSearch instance shares.
		/// </summary>
		public void InitailzePoolSize(int depth, GridCells gcells)
		{
			SetContext(gcells);
			
			if(depth > expectedSearchDepth)
			{
				expectedSearchDepth = depth;
			}
			
			int aCacheDepthSize = gridCells.gridSize;
			resultPathPoint = new List<Point>(aCacheDepthSize);
			simplePaths = new List<UnityEngine.Vector3d>(aCacheDepthSize);
			
			Neighbor.Initialize(aCacheDepthSize);
			
			prioQueue = new PriorityQueue<AStarNode>(aCacheDepthSize * aCacheDepthSize);
			astarNodePool = new ObjectPool<AStarNode>(aCacheDepthSize * aCacheDepthSize);	
		}

		public void SetContext(GridCells gridCells)
		{
			this.gridCells = gridCells;
		}
				
		/// <summary>
		/// Finds a path from beg to end and leaves it in simplePaths; returns true for a cache hit,
		/// a full path, or a partial path to the closest reached cell. When beg equals end nothing
		/// is searched: endPnt and endCell are still set so GetAdjustedEndPosition works, and false
		/// is returned.
		/// </summary>
		public bool GetDetourBlindly(Point beg, Point end, int limitDepth, AgentSearchAlgorithm aalgo, INavAgent agent)
		{			
			// ReadyToSearch_ only sets limitDepth and returns true, so this branch is taken
			// exactly when beg == end.
			if(!ReadyToSearch_(ref beg, ref end, limitDepth, false) || beg == end)
			{	
				endPnt = end;
				endCell = gridCells[end.y, end.x];
				return false;
			}
			
			ResetRuntimeVariables_(beg, end);
			
		    // A cached list is appended to simplePaths rather than replacing it, so
		    // ClearTemporalReturnValueBuffers must run before each search.
		    var cachedPaths = gridCells.pathCache.TryGet(begPnt, endPnt);
			if(cachedPaths != null)
			{
				simplePaths.AddRange(cachedPaths);
				return true;
			}

			bool arrived = SearchAStar_(aalgo, agent);

			// An empty cell path leaves nothing to simplify, so simplePaths stays as it was.
			if(resultPathPoint.Count > 0)
			{
				SimplifyGridPath_(ref simplePaths, false, agent);
			}

			return arrived;
		}
								
		/// <summary>
		/// Because simplePaths runs from goal to start, pushing in order leaves the waypoint
		/// nearest the start on top, so Pop returns it first. The current top is dropped first only
		/// when the stack holds more than one point.
		/// </summary>
		public void FillPath(Stack<UnityEngine.Vector3d> detours)
		{						
			if(detours.Count > 1)
			{
				detours.Pop(); // remove first path. alaready contained in previous searching
			}
			
			if(simplePaths.Count > 0)
			{
				for(int i = 0; i < simplePaths.Count; ++i)
				{
					detours.Push(simplePaths[i]); 
				}
			}
		}
		
		public UnityEngine.Vector3d GetAdjustedEndPosition()
		{
			// World centre of the goal cell with its stored height: xOrigin 0, cellSize 2 and
			// endPnt.x 3 give x = 0 + 1 + 6 = 7.
			GridCell tgtCell = gridCells[endPnt.y, endPnt.x];
			return new UnityEngine.Vector3d(gridCells.xOrigin+gridCells.cellSize/2.0f + endPnt.x*gridCells.cellSize, 
				tgtCell.height, 
				gridCells.zOrigin+gridCells.cellSize/2.0f + endPnt.y*gridCells.cellSize);
		}		
	
//A* 과 IDA*알고리즘의 convig 설정에 따라 검색할 알고리즘과 미로 후보를 결정해줌
		private void SelectSearchAlgorithm_(AgentSearchAlgorithm aalgo, out bool onlyBoundarySearch, out SearchAlgorithm searchMethod)
		{
			// An explicit agent algorithm overrides the grid default; only when none of the four
			// match does the grid's algorithm stay, and a grid default of BOUNDARY then also turns
			// on boundary-only search.
			onlyBoundarySearch = false;
			searchMethod   = gridCells.algorithm;	
			
			if(aalgo == AgentSearchAlgorithm.Boundary)
			{
				onlyBoundarySearch = true;
				searchMethod = SearchAlgorithm.BOUNDARY;
			}
			else
			if (aalgo == AgentSearchAlgorithm.IDAStar)
			{
				searchMethod = SearchAlgorithm.IDASTAR;
			}
			else
			if (aalgo == AgentSearchAlgorithm.AStar)
			{
				searchMethod = SearchAlgorithm.ASTAR;
			}
			else
			if (aalgo == AgentSearchAlgorithm.Bfs)
			{
				searchMethod = SearchAlgorithm.BFS;
			}
			else
			if (gridCells.algorithm == SearchAlgorithm.BOUNDARY)
			{
				onlyBoundarySearch = true;
			}	
		}
		
		/// <summary>
		/// True when every consecutive pair of cells on the rasterized line from beg to end passes
		/// CanOverNeighbor and each cell passes CheckBlockSize1 for the agent; the first failure
		/// returns false.
		/// </summary>
		public bool CanViewTarget(Point beg, Point end, INavAgent agent)
		{
			GridCell cur = null;
			GridCell pev = gridCells[beg.y, beg.x];
			var prev = beg;
			
			//목적지 까지 가는 도중 한부분이 개방되지 않음.
			foreach (var pnt in DDALine.Rasterize(beg, end))
			{
				cur = gridCells[pnt.y, pnt.x];
				pev = gridCells[prev.y, prev.x];
				
				if(!gridCells.CanOverNeighbor(pev, cur))
				{
					return false;
				}
				
				if(gridCells.CheckBlockSize1(cur, agent, 0)==false)
				{
					return false;
				}
				prev = pnt;
			}

			return true;
		}

		/// <summary>
		/// Walks the line from beg toward end but only as far as fowardDist world units, measured
		/// as cells from beg times cellSize. Blocked means a non-navigable cell, a failed climb
		/// from the previous cell, or on a diagonal step a side cell failing the same tests.
		/// </summary>
		public bool IsFowardBlocked(Point beg, Point end, double fowardDist)
		{
			GridCell cur = gridCells[beg.y, beg.x];
			GridCell pev = null;

			// With no direction to walk, the start cell alone decides.
			if(beg == end)
			{
				if(!cur.isNavigable)
				{
					return true;
				}
				return false;
			}
			var prev = beg;
			Point dp;
			float curDist;

			//목적지 까지 가는 도중 한부분이 개방되지 않음.
			foreach (var pnt in DDALine.Rasterize(beg, end))
			{
				cur = gridCells[pnt.y, pnt.x];
				pev = gridCells[prev.y, prev.x];
				dp = pnt - prev;
				Point toBeg = beg - pnt;
				curDist = toBeg.magnitude * gridCells.cellSize;
				
				// Passing the look-ahead distance without meeting a block counts as clear.
				if((Simulator.SyncData.IsT1OverT2((double)curDist, fowardDist)))  
				{
					return false;
				}
				// 막혀있는곳이면 true
				if(!cur.isNavigable || !gridCells.CanClimb(pev, cur))
				{
					return true;
				}

				// Corner 쪽 까지 검사 한다
				if(dp.sqrtMagnitude == 2)
				{
					GridCell gCurCellHor = gridCells[prev.y, prev.x + dp.x];
					GridCell gCurCellVer = gridCells[prev.y + dp.y, prev.x];

					if(!gCurCellHor.isNavigable || !gCurCellVer.isNavigable 
						|| !gridCells.CanClimb(pev, gCurCellHor) || !gridCells.CanClimb(pev, gCurCellVer))
					{
						return true;
					}
				}
				prev = pnt;
			}

			return false;
		}
		
		// beg 를 기준으로 전방에 장애물이 있는가.
		public bool IsFlyFowardBlocked(Point beg, double fowardDist, ref UnityEngine.Vector3d _facedir)
		{	
			// Probes straight along the z column and the x row from beg in the sign direction of
			// _facedir, one cell per cellSize of fowardDist: fowardDist 5 with cellSize 2 runs
			// three steps (5, 3, 1), the first at beg itself. A null or non-flyable cell rewrites
			// _facedir x and z to a unit slide along the other axis and returns true; _facedir.y
			// is untouched.
			short x = 0, y = 0;
			if( _facedir.x > 0)
				x = 1;
			else if(_facedir.x < 0)
				x = -1;
			
			if(_facedir.z > 0)
				y = 1;
			else if(_facedir.z < 0)
				y = -1;

			//목적지 까지 가는 도중 한부분이 개방되지 않음.
			var beg1 = beg;
			GridCell cur;
			int adder = 0;
			while(fowardDist > 0)
			{
				cur = gridCells[beg.y+adder*y, beg1.x];

				// A block ahead on the z column leaves only the x direction to slide along.
				if(cur == null || !cur.isFlyable)
				{
					_facedir.x = x;
					_facedir.z = 0;
					return true;
				}
				cur = gridCells[beg.y, beg1.x+adder*x];
				if(cur == null || !cur.isFlyable)
				{
					_facedir.x = 0;
					_facedir.z = y;
					return true;
				}
				fowardDist -= gridCells.cellSize;
				adder++;
			}		

			return false;
		}
		
		/// <summary>
		/// Same probe as IsFlyFowardBlocked for walking agents, but it starts one cell out,
		/// requires CanClimb from the previous cell on the same axis and CheckAgentCell for the
		/// agent, and writes the slide direction by the same rule.
		/// </summary>
		public bool IsBlocked(Point beg, double fowardDist, ref UnityEngine.Vector3d _facedir, INavAgent agent)
		{	
			short x = 0, y = 0;
			if( _facedir.x > 0)
				x = 1;
			else if(_facedir.x < 0)
				x = -1;
			
			if(_facedir.z > 0)
				y = 1;
			else if(_facedir.z < 0)
				y = -1;

			//목적지 까지 가는 도중 한부분이 개방되지 않음.
			var beg1 = beg;
			GridCell cur, pev = gridCells[beg.y, beg.x];
			int adder = 1;
			while(fowardDist > 0)
			{
				pev = gridCells[beg.y + (adder-1) * y, beg.x];
				cur = gridCells[beg.y + adder * y, beg1.x];

				if(cur == null || !cur.isNavigable || ! gridCells.CanClimb(pev, cur) || gridCells.CheckAgentCell(cur, agent)==false)
				{
					_facedir.x = x;
					_facedir.z = 0;
					return true;
				}
				pev = gridCells[beg.y, beg.x + (adder-1) * x];
				cur = gridCells[beg.y, beg1.x + adder * x];
				if(cur == null || !cur.isNavigable || ! gridCells.CanClimb(pev, cur) || gridCells.CheckAgentCell(cur, agent)==false)
				{
					_facedir.x = 0;
					_facedir.z = y;
					return true;
				}
				fowardDist -= gridCells.cellSize;
				adder++;
			}		

			return false;
		}
		
		/// <summary>
		/// Checks a size × size block of cells at the world position; positions off the grid fail.
		/// The block starts at pnt + size/2, one cell back for even sizes: size 3 covers x from
		/// pnt.x+1 to pnt.x+3, size 2 covers pnt.x to pnt.x+1. Any null, non-navigable or weight ≥
		/// 255 cell fails.
		/// </summary>
		public bool IsNavigableArea(UnityEngine.Vector3d pos, int size)
		{
			Point pnt;
			if(!gridCells.GetGridCoord(pos.x, pos.z, out pnt))
			{
				return false;
			}
			if(size == 1)
			{
				// A single cell passes if it is navigable and its weight is below 255.
				return gridCells[pnt.y, pnt.x].isNavigable && gridCells[pnt.y, pnt.x].weight < 255;
			}

			Point begPnt = pnt;
			Point endPnt;
			short half = (short)(size / 2);
			begPnt.x += half;
			begPnt.y += half;
			if(size % 2 == 0)
			{
				begPnt.x--;
				begPnt.y--;
			}
			endPnt = begPnt;
			endPnt.x += (short)size;
			endPnt.y += (short)size;
			
			for(int y = begPnt.y; y < endPnt.y; ++y)
			{
				for(int x = begPnt.x; x < endPnt.x; ++x)
				{
					var gc = gridCells[y, x];
					if(gc==null || !gc.isNavigable || gc.weight >= 255)
					{
						return false;
					}
				}
			}
			return true;
		}

		/// <summary>
		/// Same footprint rule as IsNavigableArea, testing only isFlyable; weight is not checked
		/// here.
		/// </summary>
		public bool IsFlyableArea(UnityEngine.Vector3d pos, int size)
		{
			Point pnt;
			if(!gridCells.GetGridCoord(pos.x, pos.z, out pnt))
			{
				return false;
			}
			if(size == 1)
			{
				return gridCells[pnt.y, pnt.x].isFlyable;
			}

			Point begPnt = pnt;
			Point endPnt;
			short half = (short)(size / 2);
			begPnt.x += half;
			begPnt.y += half;
			if(size % 2 == 0)
			{
				begPnt.x--;
				begPnt.y--;
			}
			endPnt = begPnt;
			endPnt.x += (short)size;
			endPnt.y += (short)size;
			
			for(int y = begPnt.y; y < endPnt.y; ++y)
			{
				for(int x = begPnt.x; x < endPnt.x; ++x)
				{
					var gc = gridCells[y, x];
					if(gc==null || !gc.isFlyable)
					{
						return false;
					}
				}
			}
			return true;
		}
		
		
		/// <summary>
		/// Reports the first non-navigable cell on the line, or on a diagonal step the blocked side
		/// cell (horizontal one first); obstaclePnt is left unchanged when false is returned.
		/// </summary>
		public bool FindObstacle(Point beg, Point end, ref Point obstaclePnt)
		{
			GridCell cur = gridCells[beg.y, beg.x];
			var prev = beg;
			Point dp;
			
			//목적지 까지 가는 도중 한부분이 개방되지 않음.
			foreach (var pnt in DDALine.Rasterize(beg, end))
			{
				cur = gridCells[pnt.y, pnt.x];
				dp = pnt - prev;
				
				if(!cur.isNavigable)
				{
					obstaclePnt = pnt;
					return true;
				}
				
				if(dp.sqrtMagnitude == 2)
				{
					GridCell gCurCellHor = gridCells[prev.y, prev.x + dp.x];
					GridCell gCurCellVer = gridCells[prev.y + dp.y, prev.x];

					if(!gCurCellHor.isNavigable || !gCurCellVer.isNavigable)
					{
						if(!gCurCellHor.isNavigable)
						{
							obstaclePnt = gCurCellHor.coord;
						}
						else
						{
							obstaclePnt = gCurCellVer.coord;
						}
						return true;
					}
				}
				
				prev = pnt;
			}
			
			return false;
			
		}
		
		//목적지 까지 가는도중 만나는 장애물 개수
		public int CountObstacles(Point beg, Point end)
		{
			// Counts every non-navigable cell on the line, so a wall two cells thick counts 2;
			// unlike FindObstacle, corner cells beside diagonal steps are not counted.
			int cnt = 0;
			GridCell cur = gridCells[beg.y, beg.x];
			
			//목적지 까지 가는 도중 한부분이 개방되지 않음.
			foreach (var pnt in DDALine.Rasterize(beg, end))
			{
				cur = gridCells[pnt.y, pnt.x];

				if(!cur.isNavigable)
				{
					cnt++;
				}
			}
			return cnt;
		}

#region PathSearch
	
		/// <summary>
		/// Resets the per-search outputs; needed because GetDetourBlindly appends to simplePaths on
		/// a cache hit.
		/// </summary>
		public void ClearTemporalReturnValueBuffers()
		{
			resultPathPoint.Clear();
			simplePaths.Clear();
			safeTargetObstacleCell = null;
		}
		
		// gridcell 검색 전 사전 준비
		private bool ReadyToSearch_(ref Point beg, ref Point end, int limitDepth, bool onlyBoundarySearch)
		{			
			//로밍한다
			if(limitDepth <= 0)
			{
				// No real limit: gridSize squared is the cell count, e.g. 64 × 64 = 4096.
				this.limitDepth = gridCells.gridSize * gridCells.gridSize;
			}
			else
			{
				this.limitDepth = limitDepth;
			}
			// beg, end and onlyBoundarySearch are not used, so the search always goes ahead.
			return true;
		}

		public int Abs(int num)
		{
			return (num > -1) ? num : - num;
		}

		/// <summary>
		/// Example: (1,5) to (4,1) gives 3 + 4 = 7.
		/// </summary>
		public int GetManhattansDist(Point p1, Point p2)
		{
			return Abs(p1.x - p2.x) + Abs(p1.y - p2.y);
		}

		//pnt로부터 목적지 까지 ida* 알고리즘으로 경로 노드 확장한다.
		private bool SearchIDAStar_(Point pnt, bool onlyBoundarySearch, ref int searchDepth)
		{
			// Depth-first recursion toward endPnt, trying neighbours in GetHighPriorityNeighbor
			// order. On success each level appends while unwinding, so resultPathPoint runs from
			// goal toward start; the goal coordinate is added twice and the start is not added,
			// and SimplifyGridPath_ skips the repeat.
			GridCell curCell = gridCells[pnt.y, pnt.x];

			if(limitDepth < searchDepth 
				|| !curCell.isNavigableWeight)
			{
				return false;
			}
			
			if(onlyBoundarySearch && !curCell.isBoundary)
			{
				return false;
			}

			if(pnt == endPnt)
			{
				resultPathPoint.Add(pnt);
				return true;
			}
			
			bool arrived = false;
			// Raised for the children and lowered again after them, so sibling branches see the
			// same depth.
			searchDepth = searchDepth + 1;
			// The using block pops this level's shared neighbour buffer, keeping the static buffer
			// stack in step with the recursion.
			using (Neighbor neighbors = new Neighbor(pnt, gridCells))
			{
				foreach(var cell in neighbors.GetHighPriorityNeighbor(begPnt, endPnt, searchDepth))
				{
					if (cell != null
						&& cell.isNavigableWeight 
						&& gridCells.CanClimb(curCell, cell)
						&& SearchIDAStar_(cell.coord, onlyBoundarySearch, ref searchDepth))
					{
						resultPathPoint.Add(cell.coord);
						arrived = true;
						break;
					}
				}
			}
			searchDepth = searchDepth - 1;
			return arrived;
		}
		
		//begPnt 로부터 endPnt까지 A* 알고리즘으로 경로 노드를 확장. 성공하면 true 반환. 실패하면 endPnt에서 가장 가까운 노드를 찾아 경로를 확장한다.
		private bool SearchAStar_(AgentSearchAlgorithm aalgo, INavAgent agent)
		{
			// Best-first search from begPnt with pooled nodes; the start node gets the start
			// cell's weight as g and depth 1. For AStar the depth checked is the node's d; for Bfs
			// searchDepth grows once per enqueued neighbour, so limitDepth caps total expansions.
			// The cell nearest endPnt by Manhattan distance is tracked in farthestCell for a
			// partial path.
			gridCells.visitIndex++;
			gridCells[begPnt.y, begPnt.x].VisitedMark(gridCells.visitIndex);
			
			int searchDepth = 0;
			
			// Sentinel above any grid distance; the fallback below runs only once a dequeued node
			// has lowered it.
			var minDistance = 100000000;
			GridCell farthestCell = null;
			
			bool founded = false;
			
			AStarNode node = astarNodePool.Acquire();
			node.SetData(gridCells[begPnt.y, begPnt.x], endPnt, agent, (int)gridCells[begPnt.y, begPnt.x].weight, 1);
		
			
			prioQueue.Clear();
			prioQueue.Enqueue(node);		
			//open queue가 없을 때 까지 반복.
			while (prioQueue.Count > 0)
			{
				node = prioQueue.Dequeue(); //open 큐에서 우선순위가 가장 높은 노드를 꺼냄. 
			
				if(aalgo == AgentSearchAlgorithm.AStar)
				{
					searchDepth = node.d;
				}
				
				int dist = GetManhattansDist(node.cell.coord, endPnt);
				
				if(dist<minDistance)
				{
					minDistance = dist;
					farthestCell = node.cell;
				}

				// Past the depth limit: the node returns to the pool without being expanded.
				if(limitDepth < searchDepth)
				{
					astarNodePool.Release(node);
				}
				else
				{
					// SpecialGoalCheck can end the search early near the goal, so the path may
					// stop short of endPnt.
					if(node.cell.coord == endPnt || SpecialGoalCheck(agent, dist))
					{ 
						// Follows GetCameFrom links back toward begPnt, adding at most limitDepth
						// + 1 points; index 0 is the reached cell and the last entry is begPnt
						// when the chain reaches it.
						int adder = limitDepth;
						farthestCell = node.cell;
						var prev = farthestCell.coord;
						while (adder >= 0)
						{
							resultPathPoint.Add(prev); // 연결 리스트 역순이니까 
							if (prev == begPnt)
								break;			
							prev = farthestCell.GetCameFrom();
							farthestCell = gridCells[prev.y, prev.x];
							--adder;
						}

						founded = true;
						
						astarNodePool.Release(node);
						
						if(agent != null)
						{
							agent.PathDepth = node.d;
						}					
						break;			
					}
					
					// InitAStarNeighbor fills gridCells.astarNeighbor, the four-slot buffer both
					// AstarNeighborCheck overloads read; null slots are skipped there.
					gridCells.InitAStarNeighbor(node.cell, agent);
					
					if (aalgo == AgentSearchAlgorithm.AStar)
					{
						AstarNeighborCheck(node, agent);
					}
					else
					if(aalgo == AgentSearchAlgorithm.Bfs)
					{
						AstarNeighborCheck(node, ref searchDepth, agent);
					}
					
					astarNodePool.Release(node);
				}
			}
			
			// Goal not reached: build the same back-chain from the closest cell, so callers get a
			// partial path and true.
			if(founded == false && minDistance<10000000)
			{
				int adder = limitDepth;
				var prev = farthestCell.coord;
				while (adder>=0)
				{
					resultPathPoint.Add(prev); // 연결 리스트 역순이니까 
					if (prev == begPnt)
						break;			
	
					prev = farthestCell.GetCameFrom();
					farthestCell = gridCells[prev.y, prev.x];
					--adder;
				}

				founded = true;
				
				if(agent != null)
				{
					agent.PathDepth = node.d;
				}		
			}

			// Nodes still queued after a break go back to the pool.
			prioQueue.ClearAction((n)=>astarNodePool.Release(n));
			return founded;
		}
		
		

		/// <summary>
		/// Enqueues a pooled node for each non-null neighbour slot, carrying the parent's g and
		/// depth + 1.
		/// </summary>
		private void AstarNeighborCheck(AStarNode node, INavAgent agent)
		{
			for (int i=0; i<4; ++i)
			{
				var nCell = gridCells.astarNeighbor[i];
				
				if (nCell != null)
				{
					AStarNode newNode = astarNodePool.Acquire();					
					newNode.SetData(nCell, endPnt, agent, node.g, node.d + 1);
					prioQueue.Enqueue(newNode);
				}
			}
			
		}
		
		/// <summary>
		/// Bfs variant: skips isIgnoreObstacle cells when an agent searches, passes the
		/// straight-line distance from the parent to endPnt into SetData, and raises searchDepth
		/// once per enqueued node.
		/// </summary>
		private void AstarNeighborCheck(AStarNode node, ref int searchDepth, INavAgent agent) // Search All
		{
			float dist = (endPnt - node.cell.coord).magnitude;
			for (int i=0; i<4; ++i)
			{
				var cell = gridCells.astarNeighbor[i];
				if (cell != null)
				{
			        if(agent!=null && cell.isIgnoreObstacle)
			           continue;
					searchDepth = searchDepth + 1;
					AStarNode newNode = astarNodePool.Acquire();						
					newNode.SetData(cell, endPnt, agent, dist, node.g, node.d + 1);
					prioQueue.Enqueue(newNode);
				}
			}
		}
		
		
		//boundary를 찾은 경우 end를 거리가 가장 가까운 boundary로 설정. 
		private bool FindNeareastBoundary_(ref Point beg, Point end)
		{
			// Moves beg to the first boundary cell on the line toward end. Six navigable
			// non-boundary cells may pass first (netCnt 0 to 5); a seventh, or any non-navigable
			// cell, sets result false even if a boundary follows.
			bool result = true;
			int netCnt = 0;
			foreach (var pnt in DDALine.Rasterize(beg, end))
			{
				if(gridCells[pnt.y, pnt.x].isBoundary)
				{
					beg = pnt;
					break;
				}
				
				if(gridCells[pnt.y, pnt.x].isNavigable)
				{
					if(netCnt++ <= 5)
						continue; //max 5 grids
				}
				result = false;
			}
			return result;
		}
		
		//미로안에 갖힌 경우 미로에서 거리가가장가까운 밖의 지점을 end로 재조정
		private void AdjustEndPosition_(Point beg, ref Point end)
		{
			// Walks back from end toward beg and moves end to the first navigable cell, checking
			// at most four cells (magin 0 to 3); end stays unchanged if none qualifies.
			int magin = 0;
			foreach (var pnt in DDALine.Rasterize(end, beg))
			{
				if(magin++ > 3)
					break;
				
				if(gridCells[pnt.y, pnt.x].isNavigable)
				{
					end = pnt;
					break;
				}			
			}
		}
				
		//global 맴버들을 초기화 한다.
		private void ResetRuntimeVariables_(Point beg, Point end)
		{
			//global 변수를 초기화 한다.
			begPnt = beg;
			// endCell must follow endPnt because SpecialGoalCheck reads its flags.
			endPnt = end;
			endCell = gridCells[end.y, end.x];

		}
		
		//직선단축 알고리즘을 이용하여 path point를 단순화. 
		private void SimplifyGridPath_(ref List<UnityEngine.Vector3d> spaths, bool stopObstacle, INavAgent agent)
		{
			// Shortens resultPathPoint by line of sight from index cnt1: a point is passed over
			// while source still sees it; when it cannot, source is emitted and the previous point
			// becomes the new source. The first emitted point is the agent's target point at y =
			// 0, or the source cell's world position without an agent. A last point is added if
			// the previous source cannot see the final entry.
			var cnt1 = 0;
			
			if(stopObstacle)
			{
				cnt1 = Find1stObstacle(agent);
			}
			else
			{
				// Called even though its index is unused here, because it also sets
				// safeTargetObstacleCell and may move endPnt and endCell onto a blocked cell.
				Find1stObstacle(agent);				
			}	

			var source = resultPathPoint[cnt1];
			var target = resultPathPoint[resultPathPoint.Count - 1];
			var priv = source;
			// Clear previous result
			spaths.Clear();
			UnityEngine.Vector3d worldPosition = gridCells.GetWorldPosition(source.x, source.y);
			UnityEngine.Vector2d left3dPos = new UnityEngine.Vector2d(worldPosition.x, worldPosition.z);
			if(agent != null)
			{
				left3dPos = new UnityEngine.Vector2d(
					(float)agent.GetTargetPoint().x,
					(float)agent.GetTargetPoint().z);				
			}
			bool bDirectEnd = (target - endPnt).sqrtMagnitude > 2;
			if(resultPathPoint.Count > 1 
				&& bDirectEnd)
			{
			}
			
			var p1 = source;
			for(int i = cnt1 + 1;i < resultPathPoint.Count;++i)
			{
				// Consecutive repeats, such as the doubled goal from SearchIDAStar_, are skipped.
				if(p1 == resultPathPoint[i]) continue; // bypass overlapped
				if(!CheckSimplifyCanViewTarget(source, resultPathPoint[i], agent))
				{
					if(spaths.Count == 0)
					{
						// Initial point
						spaths.Add(new UnityEngine.Vector3d(left3dPos.x, 0, left3dPos.y));
					}
					else
					{
						spaths.Add(gridCells.GetWorldPosition(source.x, source.y));
					}
					priv = source;
					source = p1;
				}				
				else
				{
				}

				p1 = resultPathPoint[i];
			}
			//마지막 위치를 넣어준다.
			if(spaths.Count > 0 && source != target 
				&& false == CheckSimplifyCanViewTarget(priv, target, agent))
			{
				spaths.Add(gridCells.GetWorldPosition(source.x, source.y));
			}
			

			// An agent whose path produced no waypoints still gets its own target point.
			if(spaths.Count == 0 && agent != null)
			{
				spaths.Add(agent.GetTargetPoint());
			}
		}

		
		/// <summary>
		/// Agents bigger than one cell using PathType cell must see along four parallel lines from
		/// the footprint corners (0,0), (half,0), (half,half) and (0,half); Size 3 gives half 2.
		/// Every other case uses one CanViewTarget line.
		/// </summary>
		public bool CheckSimplifyCanViewTarget(Point pnt, Point resultPathPnt, INavAgent agent)
		{
			if(agent == null || agent.Size<=1 || agent.PathType!=PathFindType.cell)
			{
				return CanViewTarget(pnt, resultPathPnt, agent);
			}
			short half = (short)(agent.Size-1); // 1x1 : 0, 2x2 : 1, 3x3 : 2, 4x4 : 3
			
			if(!CanViewTarget(pnt, resultPathPnt, agent))
				return false;
			pnt.x += half;
			resultPathPnt.x += half;
			
			if(!CanViewTarget(pnt, resultPathPnt, agent))
				return false;
			pnt.y += half;
			resultPathPnt.y += half;

			if(!CanViewTarget(pnt, resultPathPnt, agent))
				return false;
			pnt.x -= half;
			resultPathPnt.x -= half;
						
			if(!CanViewTarget(pnt, resultPathPnt, agent))
				return false;
			
			return true;
		}
		
		/// <summary>
		/// Blocked cell found by the last Find1stObstacle, or null; also cleared by
		/// ClearTemporalReturnValueBuffers.
		/// </summary>
		public GridCell safeTargetObstacleCell
		{
			get;
			private set;
		}

		
		/// <summary>
		/// Scans from the last entry (the start side) toward index 0 and returns the index of the
		/// first non-navigable cell, skipping barricades of the agent's own team. That cell becomes
		/// safeTargetObstacleCell and the new endPnt and endCell; with none found it returns 0.
		/// </summary>
		private int Find1stObstacle(INavAgent agent)
		{		
			safeTargetObstacleCell = null;
			var cnt1 = resultPathPoint.Count - 1;
			for(; cnt1>=0; cnt1--)
			{
				var safeTargetPoint = resultPathPoint[cnt1];
				GridCell safeTargetObstacle = gridCells[safeTargetPoint.y, safeTargetPoint.x];
				if(agent != null)
				{
					if(safeTargetObstacle.isBarricade && agent.TeamId == safeTargetObstacle.teamID)
					{	
						continue;
					}
				}
							
				if(!safeTargetObstacle.isNavigable)
				{
					safeTargetObstacleCell = safeTargetObstacle;
					endPnt = safeTargetObstacle.coord;
					endCell = safeTargetObstacle;
					break;
				}
			}
			if(cnt1 < 0) 
				return 0;
			
			return cnt1;

		}
		
		private Point OverWallDetour_(Point pnt)
		{

			// Returns the point where the line toward endPnt makes its second navigability change,
			// the first navigable cell past a wall; a blocked pnt already counts as one change, so
			// the first navigable cell is returned. With fewer changes pnt itself comes back.
			bool bObstacle = gridCells[pnt.y, pnt.x].isNavigable;
			int collisioncount = bObstacle ? 0 : 1;
			foreach(var p in DDALine.Rasterize(pnt, endPnt))
			{
				if(gridCells[p.y, p.x].isNavigable != bObstacle)
				{
					if(++collisioncount > 1)
					{
						return p;
					}
					bObstacle = gridCells[p.y, p.x].isNavigable;
				}
			}
			
			return pnt;
		}
		
		public bool SpecialGoalCheck(INavAgent agent, float dist)
		{
			// Accepts a node as the goal early for an agent not using the ignore option with
			// AttackRange above 2, when the node is within Manhattan distance 2 of endPnt and
			// endCell has flag 8 set.
			if(agent!=null && agent.UseIgnoreOption==false && agent.AttackRange > 2 && dist < 3 && endCell.GetFlagMask(8))
			{
				return true;
			}
			return false;
		}

		#endregion
		
		
		//return simplified path-list
		public List<UnityEngine.Vector3d> SimplifyPath(List<UnityEngine.Vector3d> pathList)
		{
			// Converts the world path to grid points, dropping any off the grid, simplifies it in
			// place without an agent, then puts the original first point back at the front. The
			// returned list is pathList itself; pathList must be non-empty.
			resultPathPoint.Clear();
			for(int i = 0;i < pathList.Count;++i)
			{
				Point p;
				if(gridCells.GetGridCoord(pathList[i].x, pathList[i].z, out p))
				{
					resultPathPoint.Add(p);
				}
			}
			//keep origin path
			var org = pathList[0];
			// With no agent, the first emitted point is the world position of resultPathPoint[0].
			SimplifyGridPath_(ref pathList, false, null);

			// simplyfied path has first path inserted
			pathList.Insert(0, org);

			return pathList;
		}
	}
}
