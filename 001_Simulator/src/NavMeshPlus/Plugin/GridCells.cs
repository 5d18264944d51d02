/*
 * Keeps a square grid of gridSize×gridSize cells in one row-major array, maps world x/z positions
 * to cells through xOrigin, zOrigin and cellSize, and answers walkability and movement questions
 * for agents. Bake builds the cells and runs the height and boundary passes. During those passes
 * climbHeight comes from boundarySlope, and at the end it is reset from climbSlope.
 * InitializeRuntimeData must run after the cells exist so that coords, weights and pathCache are
 * ready for searches. At runtime, obstacle toggles rewrite a cell's navigability, weight and the
 * boundary flags around it, and the Adjust/CanGo helpers clamp a proposed step to a reachable
 * cell. InitAStarNeighbor fills a static neighbor buffer and stamps cells with visitIndex, and
 * GenHashKeyGridCells folds every cell's flags and height into hashKey.
 */
using System;
using System.IO;
using System.Text;
using UnityEngine;
using fastJSON;


namespace NavMeshPlus.Plugin
{
	[Serializable]
	public class GridCells
	{
        public GridCells() { }

		[JsonIgnore]
		private static GridCell[] neighbor = new GridCell[ 8 ];

		//---------------------------------------------------
		// Serialize Values
		public bool heightCheck 			= true;
        public bool erodeBorder 			= false;            
        public bool boundaryCheck			= false;

        public bool useOverWallDetour       = false;


        public SearchAlgorithm	algorithm 			= SearchAlgorithm.ASTAR;

		/// <summary>
		/// cells holds gridSize*gridSize entries, and the cell at column x, row y sits at index
		/// y*gridSize + x.
		/// </summary>
		public int 		gridSize 			= 16;

		/// <summary>
		/// With the defaults (cellSize 1, origins -8, gridSize 16) the grid spans world x and z
		/// from -8 to 8.
		/// </summary>
		public float 	cellSize 			= 1f;
		public float 	xOrigin 			= -8;				// 맨왼쪽 아래 좌표 
		public float 	zOrigin 			= -8;				// 맨왼쪽 아래 좌표 
		
		public float 	groundOrigin		= -0.1f;
		public float 	groundHeight 		= 10f;				// 경사로 확인 높이 
		/// <summary>
		/// Both slopes are in degrees and are turned into climbHeight = cellSize*tan(slope). With
		/// cellSize 1, 40° gives about 0.84 and 60° gives about 1.73.
		/// </summary>
		public int 		boundarySlope 		= 40;				// 기본 좌표 경계
		public int 		climbSlope 			= 60;				// 오르기 가능한 경
		

        public float 	navMeshDistance		= 0.25f;			// 높이 떨어진 장애물 메쉬좌표와 cell 계산시 길위치를 조정한다   
        
        
        public int      mapID               = 0;

		public int 		mapWidth 			= 0;			        // 행수 
		public int 		mapHeight 			= 0;			        // 열수 

		public LayerMask staticMask;
		public LayerMask dynamicMask;
		public LayerMask navMask 			= 5;


        [SerializeField]        
		[HideInInspector]
		public GridCell[] cells;

        [NonSerialized]
        [fastJSON.JsonIgnore]
        [HideInInspector]
        public GridCell[] tmpCells;

        [SerializeField]
        [HideInInspector]
        [fastJSON.JsonIgnore]
        public MAPCELLATBINFO[] mapATBInfo;

		// Non-Serialized
		[NonSerialized]
		[JsonIgnore]
		[HideInInspector]
		public int 		visitIndex 			= 0;

		BoxCollider[] BoxColArray;

		// 1stLoad 한번만 초기화 :  즉 cells가 없을때만 초기화된다. 

		[JsonIgnore]	
		public PathCache	pathCache { get; private set; }
		[JsonIgnore]
		public GridCell[]	astarNeighbor { get { return neighbor; } }
		[JsonIgnore]
		public float     climbHeight { get; private set; }

        [JsonIgnore]
		[HideInInspector]
        public int      hashKey { get; private set; }



		[JsonIgnore]	
		public bool  loadStartup { get { return cells!=null && cells.Length==gridSize*gridSize; } }
		[JsonIgnore]	
		public int gridArrayCount { get { return cells!=null? cells.Length : 0; } }

		[JsonIgnore]	
		public GridCell this[int y, int x] {
			get {
				if (x >= 0 && x < gridSize && y >= 0 && y < gridSize) {
                    return cells[y*gridSize+x];
				} else {
					return null;
				}
			}
			set{
				if(x >= 0 && x < gridSize && y >= 0 && y < gridSize) {
                    cells[y * gridSize + x] = value;
				}
			}
		}

		/// <summary>
		/// Afterwards loadStartup is false, and the next InitializeGridCell bakes a fresh grid.
		/// </summary>
		public void RemoveGridCell() { cells = null;}

		/// <summary>
		/// Returns the center of the cell in world space with the cell's height as y. For example,
		/// coord (3,5) with cellSize 1 and origins -8 gives x = 3-8+0.5 = -4.5 and z = 5-8+0.5 =
		/// -2.5.
		/// </summary>
		public Vector3d GetWorldPosition(GridCell cell)
		{
			float halfCellSize = cellSize * 0.5f;
            return new Vector3d(cell.coord.x * cellSize + xOrigin + halfCellSize, cell.height, cell.coord.y * cellSize + zOrigin + halfCellSize);
		}

		/// <summary>
		/// Argument order is (x, y) but the indexer takes [y, x]; the point must be inside the
		/// grid, because the indexer returns null outside it.
		/// </summary>
		public Vector3d GetWorldPosition(int x, int y) {
			return GetWorldPosition(this[y,x]);
		}

		/// <summary>
		/// Uses cell (gridSize/2, gridSize/2); for gridSize 16 that is cell (8,8), whose world
		/// center is (0.5, h, 0.5) with the defaults.
		/// </summary>
		public Vector3d GetWorldCenterPosition()
		{
			int halfCellSize = gridSize / 2;

			return GetWorldPosition( this[ halfCellSize, halfCellSize ] );
		}

		/// <summary>
		/// Floor rather than truncation, so a position just left of the origin maps to -1 and is
		/// rejected: x = -8.5 gives floor(-0.5) = -1. pnt is still filled in when the method
		/// returns false.
		/// </summary>
		public bool GetGridCoord( float x, float z, out Point pnt )
		{
			pnt = new Point(0,0);

			pnt.x = (short)Math.Floor( (x-xOrigin)/cellSize );
			pnt.y = (short)Math.Floor( (z-zOrigin)/cellSize );

			if( pnt.x<0 || pnt.x>=gridSize || pnt.y<0 || pnt.y>=gridSize ) {
				return false;
			}

			return true;
		}

		/// <summary>
		/// Double overload with the same rounding and range rules as the float version.
		/// </summary>
		public bool GetGridCoord( double x, double z, out Point pnt )
		{
			pnt = new Point(0,0);

			pnt.x = (short)Math.Floor( (x-xOrigin)/cellSize );
			pnt.y = (short)Math.Floor( (z-zOrigin)/cellSize );

			if( pnt.x<0 || pnt.x>=gridSize || pnt.y<0 || pnt.y>=gridSize ) {
				return false;
			}

			return true;
		}

        /// <summary>
        /// Symmetric test on absolute height difference, strictly below climbHeight, so two cells
        /// exactly climbHeight apart are not climbable.
        /// </summary>
        public bool CanClimb(GridCell from, GridCell to)
        {
            return Math.Abs( from.height - to.height ) < climbHeight;
        }

        /// <summary>
        /// Uses a fixed 0.3 height tolerance, independent of climbHeight and the slope settings.
        /// </summary>
        public bool CanView(GridCell from, GridCell to)
        {
           return Math.Abs( from.height - to.height ) < 0.3f;
        }

		/// <summary>
		/// Agents that are null or not of PathType cell always pass. Other occupants block only
		/// when they are stopped Units that either outrank or tie a positive-priority agent with a
		/// different Id, or belong to another team. An occupant whose Id equals
		/// agent.IgnoreObstacleID never blocks. After the occupant loop, a cell with weight above 1
		/// blocks unless its obstacleID equals IgnoreObstacleID.
		/// </summary>
		public bool CheckAgentCelltoIgnoreID(GridCell cell, INavAgent agent)
		{
			if(agent == null || agent.PathType != PathFindType.cell)
				return true;

			for(int i=0; i<cell.cellAgentList.Count; i++)
			{
				if((cell.cellAgentList[i].Priority >= agent.Priority && agent.Priority > 0 && cell.cellAgentList[i].Id != agent.Id) ||
					cell.cellAgentList[i].TeamId != agent.TeamId)
				{
					if(cell.cellAgentList[i].UnitType == UnitType.Unit && cell.cellAgentList[i].State == ActionState.Stop)
					{
						if(cell.cellAgentList[i].Id != agent.IgnoreObstacleID) 
						{
							return false;
						}
					}
				}
			}

			if(cell.weight > 1 && cell.obstacleID != agent.IgnoreObstacleID)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Checks a size×size footprint whose samples are offset by whole world units i and j, not
		/// by cellSize. Size 2 tests offsets (0,0), (0,1), (1,0) and (1,1). It fails as soon as a
		/// sample leaves the grid, lands on a weight-255 cell, or has a height step that is too
		/// steep.
		/// </summary>
		public bool CheckSizeCanMoveWeight(Vector3d nowPos, Vector3d targetPos, int size)
		{
			double simX, simZ, simTargetX, simTargetZ;
			Point simNow, simTarget; 
			GridCell simCell, simTargetCell;
			

			for(int i=0; i< size; i++)
			{
				for(int j=0; j< size; j++)
				{
					simX = nowPos.x + i;
					simZ = nowPos.z + j;

					simTargetX = targetPos.x + i;
					simTargetZ = targetPos.z + j;

					if(!GetGridCoord(simX, simZ, out simNow) || !GetGridCoord(simTargetX, simTargetZ, out simTarget))
						return false;


					simCell = this[simNow.y, simNow.x];
					simTargetCell = this[simTarget.y, simTarget.x];

					if( simTargetCell.weight >= 255 )
						return false;
					
					if(!CanClimb(simCell, simTargetCell))
						return false;

				}
			}
				
			return true;
		}
        
		/// <summary>
		/// Unlike CheckAgentCelltoIgnoreID, occupant state is ignored. The agent itself, compared
		/// by reference, and priority-0 Units are skipped. An occupant blocks if it outranks or
		/// ties a positive-priority agent with a different Id, or if it is an enemy Unit with
		/// positive priority. Obstacle weight is then tested the same way as in
		/// CheckAgentCelltoIgnoreID.
		/// </summary>
		public bool CheckAgentCell(GridCell cell, INavAgent agent)
		{
			if(agent == null || agent.PathType != PathFindType.cell)
				return true;
			
			for(int i=0; i<cell.cellAgentList.Count; i++)
			{
				if(cell.cellAgentList[i] == agent)
					continue;

				if(cell.cellAgentList[i].Priority == 0 && cell.cellAgentList[i].UnitType == UnitType.Unit)
					continue;


				if(cell.cellAgentList[i].Priority >= agent.Priority && agent.Priority > 0 && cell.cellAgentList[i].Id != agent.Id)
				{
					return false;
				}

				if(cell.cellAgentList[i].Priority > 0 && cell.cellAgentList[i].TeamId != agent.TeamId && cell.cellAgentList[i].UnitType == UnitType.Unit)
				{
					return false;
				}
			}

			if(cell.weight > 1 && cell.obstacleID != agent.IgnoreObstacleID)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Looser test in which only enemy Units block; occupants of the agent's own team never
		/// block, whatever their priority.
		/// </summary>
		public bool CheckAgentCellforWorker(GridCell cell, INavAgent agent)
		{
			if(agent == null || agent.PathType != PathFindType.cell)
				return true;
			
			for(int i=0; i<cell.cellAgentList.Count; i++)
			{
				if(cell.cellAgentList[i].Id == agent.Id)
					continue;

				if(cell.cellAgentList[i].TeamId != agent.TeamId && cell.cellAgentList[i].UnitType == UnitType.Unit)
				{
					return false;
				}
			}

			if(cell.weight > 1 && cell.obstacleID != agent.IgnoreObstacleID)
			{
				return false;
			}

			return true;
		}


		/// <summary>
		/// On the clone path the cells already came from Clone, so only runtime data and tile info
		/// are built. Otherwise the grid is baked if needed first, and runtime data comes last
		/// because InitializeGridCoord walks the cells.
		/// </summary>
		public void Initialize1stLoad(bool clone)
		{
			if( clone == true )
			{
				InitializeRuntimeData();
				InitializeTileInfo();
			} else {
				InitializeGridCell();
				InitializeTileInfo();
				InitializeRuntimeData();
			}
		}

        /// <summary>
        /// Bakes only when cells are missing or the wrong size, so serialized cells are kept as
        /// they are.
        /// </summary>
        public void InitializeGridCell()
        {
            climbHeight = cellSize * (float)Math.Tan( climbSlope * Math.PI / 180 );                

			// GridCells 순역 초기화
            if( cells == null || cells.Length != gridSize*gridSize ) {      
				Bake( true );
			}			

        }

		/// <summary>
		/// With newData false the old array is kept in tmpCells so InitOldData can copy
		/// navigability, weight and flags onto the rebuilt cells. The height and boundary passes
		/// call CanClimb with the boundarySlope value (about 0.84 for 40° and cellSize 1).
		/// climbHeight is restored from climbSlope (about 1.73 for 60°) before Bake returns.
		/// </summary>
		public void Bake( bool newData )
		{
            if( newData == false ) {
                // old data store
				tmpCells = cells;
            }

			climbHeight = cellSize * (float)Math.Tan( boundarySlope * Math.PI / 180 );                

			InitCreateGridCell_();

			ObstacleSetting();
            InitCheckNavigable_();
			
			if( heightCheck ) InitCheckNavigableHeight_();
			if( boundaryCheck ) InitCheckBoundary_();
            
			NoFlyZoneSetting();

			climbHeight = cellSize * (float)Math.Tan( climbSlope * Math.PI / 180 );                
			ObstacleRelease();

            InitOldData( newData );
		}

        /// <summary>
        /// Resets the runtime state. Every cell must exist, since InitializeGridCoord dereferences
        /// each one.
        /// </summary>
        public void InitializeRuntimeData()
        {        
			climbHeight = cellSize * (float)Math.Tan( climbSlope * Math.PI / 180 );             

			if( pathCache == null ) {
				pathCache = new PathCache(gridSize*4);
			}
			pathCache.Clear();
			InitializeGridCoord();
        }

		/// <summary>
		/// Rewrites every coord, which matters because Clone builds cells with only bitFlag and
		/// height. It also resets weight from isNavigable (1 or 255), so any weights set by
		/// obstacle calls are lost.
		/// </summary>
		public void InitializeGridCoord()
		{
			GridCell cell;

            for( short z=0; z<gridSize; z++ ) {
                for( short x=0; x<gridSize; x++ ) {
                    cell = this[z,x];
                    cell.coord.x = x;
                    cell.coord.y = z;

					if( cell.isNavigable ) {
						cell.SetWeight(1);
					} else {
						cell.SetWeight(255);
					}
                }
            }
		}

		/// <summary>
		/// A point outside the grid makes the indexer return null before SetWeight is called.
		/// </summary>
		public void SetWeight( Point pnt, byte weight )
		{
            this[pnt.y, pnt.x].SetWeight( weight );
		}


		/// <summary>
		/// Copies settings and, per cell, only bitFlag and height. Coords and weights are filled in
		/// later by Initialize1stLoad(true) through InitializeRuntimeData. A null source only logs,
		/// leaving this grid untouched, and gridCache.cells must be non-null.
		/// </summary>
		public void Clone( ref GridCells gridCache )
		{
			if( gridCache == null ) {
				MPLOG.LogError("Error! GridCells.Clone(gridCache) gridCache is null!");
				return;
			}

			erodeBorder 		= gridCache.erodeBorder;
			heightCheck 		= gridCache.heightCheck;
			boundaryCheck 		= gridCache.boundaryCheck;
			algorithm 			= gridCache.algorithm;

            useOverWallDetour   = gridCache.useOverWallDetour;
            

            mapID               = gridCache.mapID;
			mapWidth 			= gridCache.mapWidth;
            mapHeight 			= gridCache.mapHeight;
			gridSize 			= gridCache.gridSize;
			cellSize 			= gridCache.cellSize;
			xOrigin 			= gridCache.xOrigin;
            zOrigin 			= gridCache.zOrigin;

			groundOrigin 		= gridCache.groundOrigin;
			groundHeight 		= gridCache.groundHeight;
			boundarySlope 		= gridCache.boundarySlope;
			climbSlope 			= gridCache.climbSlope;
			// climbHeight is copied here but recomputed from climbSlope by InitializeRuntimeData.
			// climbSlope is copied above so that recomputation matches the source.
			climbHeight 		= gridCache.climbHeight;
			navMeshDistance		= gridCache.navMeshDistance;
			staticMask 			= gridCache.staticMask;
            dynamicMask 		= gridCache.dynamicMask;
            navMask 			= gridCache.navMask;

			// Fresh GridCell objects, so later changes to one grid never show up in the other.
			cells = new GridCell[gridCache.cells.Length];
			for(int i=0; i<gridCache.cells.Length; i++)
			{
				cells[i] = new GridCell();
				cells[i].bitFlag = gridCache.cells[i].bitFlag;
				cells[i].height  = gridCache.cells[i].height;
			}

		}


        //----------------------------------------

		public void EnableObstacleBarricade(double x, double z, bool enableObstacle, int obstacleID, int teamID, byte weight)
		{
			Point pnt;

			if( GetGridCoord(x, z, out pnt) ) {

                GridCell curCell = this[pnt.y, pnt.x];
                pnt = SetObstacle_(enableObstacle, pnt, curCell);
                curCell.SetWeight(weight);
                curCell.SetObstacleID(obstacleID);
				curCell.SetTeamID(teamID);

				curCell.SetBarricade( enableObstacle );
			}
		}

		/// <summary>
		/// Caller chooses the weight; the barricade flag is only ever cleared here, never set.
		/// </summary>
		public void EnableObstacle(double x, double z, bool enableObstacle, int obstacleID, int teamID, byte weight)
        {
            Point pnt;

            if( GetGridCoord(x, z, out pnt) ) {

                GridCell curCell = this[pnt.y, pnt.x];
                pnt = SetObstacle_(enableObstacle, pnt, curCell);
				curCell.SetWeight(weight);
                curCell.SetObstacleID(obstacleID);
				curCell.SetTeamID(teamID);

				if( !enableObstacle ) {
					curCell.SetBarricade( enableObstacle );
				}
			}
		}

		/// <summary>
		/// Weight is fixed at 255 when blocking and 1 when clearing.
		/// </summary>
		public void EnableObstacle(double x, double z, bool enableObstacle, int obstacleID, int teamID)
		{
			Point pnt;

			if( GetGridCoord(x, z, out pnt) ) {

				GridCell curCell = this[pnt.y, pnt.x];
				pnt = SetObstacle_(enableObstacle, pnt, curCell);
                curCell.SetWeight( enableObstacle ? (byte)255 : (byte)1 );
				curCell.SetObstacleID(obstacleID);
				curCell.SetTeamID(teamID);

				if( !enableObstacle ) {
					curCell.SetBarricade( enableObstacle );
				}
			}
		}



		/// <summary>
		/// Flips navigability and then refreshes the boundary flags of the surrounding 3×3 block.
		/// pnt is returned unchanged.
		/// </summary>
		private Point SetObstacle_( bool enableObstacle, Point pnt, GridCell curCell )
		{
			curCell.isNavigable = !enableObstacle;
			
			Vector3d position = GetWorldPosition(curCell);
			position.y = groundOrigin + groundHeight;

			// When clearing, each of the nine cells gets its boundary flag recomputed from its own
			// neighbors.
			if(!enableObstacle) {
				int ix=pnt.x;
				int iz=pnt.y;
				
				SelfCheckCellBoundary_(ix-1, iz-1);
				SelfCheckCellBoundary_(ix  , iz-1);
				SelfCheckCellBoundary_(ix+1, iz-1);

				SelfCheckCellBoundary_(ix-1, iz  );
				SelfCheckCellBoundary_(ix  , iz  );
				SelfCheckCellBoundary_(ix+1, iz  );

				SelfCheckCellBoundary_(ix-1, iz+1);
				SelfCheckCellBoundary_(ix  , iz+1);
				SelfCheckCellBoundary_(ix+1, iz+1);	

			} else {
				// When blocking, the eight neighbors are marked as boundary and the blocked cell
				// itself is marked non-boundary.
				int ix=pnt.x;
				int iz=pnt.y;
				
				this[iz-1, ix-1].SelfCheckBoundary(true);
				this[iz  , ix-1].SelfCheckBoundary(true);
				this[iz+1, ix-1].SelfCheckBoundary(true);
			
				this[iz-1, ix  ].SelfCheckBoundary(true);
				this[iz  , ix  ].SelfCheckBoundary(false);
				this[iz+1, ix  ].SelfCheckBoundary(true);

				this[iz-1, ix+1].SelfCheckBoundary(true);
				this[iz  , ix+1].SelfCheckBoundary(true);
				this[iz+1, ix+1].SelfCheckBoundary(true);
			}

			return pnt;
		}

		// 특정 셀만 순환					x,z는 중심좌표          limit은 반경 (ix, iz) 이 0,0이면 limit는 1이다 8방향만 체크한다 
		public void ClearVisitedMark(int x, int z, int limit)
		{
			if( limit > 16 ) {
				for(int i=0; i<cells.Length; i++)
				{
					cells[i].VisitedMark(0);
				}
			} else {
				int ix1 = x-limit;
				int ix2 = x+limit+1;
				int iz1 = z-limit;
				int iz2 = z+limit+1;
				
				if( ix1 < 1 ) ix1 = 1;
				if( ix2 >= gridSize ) ix2 = gridSize-1;
				if( iz1 < 1 ) iz1 = 1;
				if( iz2 >= gridSize ) iz2 = gridSize-1;

				int n1 = 0;
				int n2 = 0;

				// Rows run from iz1 to iz2 inclusive, and each row clears columns ix1 to ix2-1 by
				// stepping n1 through the row-major array.
				for(int iz = iz1;   iz <= iz2;  iz++ ) {
					n1 = iz*gridSize + ix1;    
					n2 = ix2-ix1;              
                
					for(; n2>0; n2-- ) {
						cells[n1].VisitedMark(0);
						n1++;     
					}
				}
			}

		}

		/// <summary>
		/// Tests 4 orthogonal neighbors when erodeBorder is set and 8 neighbors otherwise. With
		/// erodeBorder, an unclimbable neighbor blocks this cell with weight 255; without it, the
		/// cell is only marked as boundary. InitCheckNavigableHeight_ calls this only for cells off
		/// the outer ring, so every neighbor exists.
		/// </summary>
		public void DisableWithHeight( int x, int y, float climbHeight )
		{
			InitNeighbor_(x, y, true);

			int cnt = erodeBorder ? 4 : 8;
			GridCell origin = this[y, x];

			for(int i=0; i < cnt; i++)
			{
				if(!CanClimb(origin, neighbor[i]))
				{
					if(erodeBorder) {
						origin.isNavigable = false;
						origin.weight = 255;
					} else {
						origin.isBoundary = true;
					}
				}
			}
		}



        #region SizeCheckingBlock

		/// <summary>
		/// The footprint is centered on the cell by shifting back (Size-1)/2 using integer
		/// division. Size 3 shifts by 1 and covers x-1..x+1, while size 2 shifts by 0 and covers
		/// x..x+1. Any footprint cell outside the grid fails. checkType 0, 1 and 2 pick the
		/// occupancy test; any other value leaves only the bounds check.
		/// </summary>
		public bool CheckBlock(GridCell _cell, INavAgent agent, int checkType)
		{
			if(agent == null || agent.PathType != PathFindType.cell)
				 return true;

			int ix = _cell.coord.x;
			int iz = _cell.coord.y;

			ix -= (agent.Size-1)/2;
			iz -= (agent.Size-1)/2;

			for(int y=0; y < agent.Size; y++)
			{
				for(int x=0; x < agent.Size; x++)
				{
					GridCell cell = this[iz + y, ix + x];

					if(cell != null)
					{
						if(checkType == 0 && !CheckAgentCelltoIgnoreID(cell, agent))
							return false;

						if(checkType == 1 && !CheckAgentCell(cell, agent))
							return false;

						if(checkType == 2 && !CheckAgentCellforWorker(cell, agent))
							return false;
					}
					else {
						return false;
					}
				}
			}
			return true;
		}

		// size 1에 그대로 CheckBlock적용			
		public bool CheckBlockSize1( GridCell _cell, INavAgent agent, int checkType )
		{
			if(agent == null || agent.PathType != PathFindType.cell)
				 return true;

			GridCell cell = this[_cell.coord.y, _cell.coord.x];
			if(cell != null) {
				if(checkType == 0 && !CheckAgentCelltoIgnoreID(cell, agent))
					return false;

				if(checkType == 1 && !CheckAgentCell(cell, agent))
					return false;

				if(checkType == 2 && !CheckAgentCellforWorker(cell, agent))
					return false;
			} else {
				return false;
			}

			return true;
		}
        #endregion

        /// <summary>
        /// Rules for entering a neighbor: it must be navigable, climbable, not isIgnoreObstacle,
        /// and have weight 1 or less.
        /// </summary>
        public bool CanOverNeighbor(GridCell start, GridCell neighbor)
        {
            // search에서 현재 searching 중인 셀들 검사! astar때문에 별도로 필요함
            if( neighbor.isNavigable == false ) return false;

            // 높이에 따른 경사로 좌표 검사!
            if( CanClimb(start, neighbor) == false ) return false;

            // 무적, 무적 선언으로 IgnoreObstacle 일 경우는 그냥 패스!
            if( neighbor.isIgnoreObstacle == true ) return false;

            // obstacle 검사!
            if( neighbor.weight > 1 ) return false;

            // 내림길 에서 한칸 띄고 대각선 일때는 제일 가까운 좌표가 사용 불가능하면 이동 불가이다? <= 문제 이동불가 처리사항 그런 예외 지형 만들면 안됨 난 하드코딩(X)
			Point d = neighbor.coord - start.coord;
			// A diagonal step such as d = (1,1) has sqrtMagnitude 2; both orthogonal cells beside
			// it must pass the same tests, so a move cannot cut a blocked corner.
			if(d.sqrtMagnitude == 2)
			{
                GridCell cell = this[start.coord.y, start.coord.x + d.x];
                GridCell cell2 = this[start.coord.y + d.y, start.coord.x];

				if(cell == null || !cell.isNavigable || cell2 == null || !cell2.isNavigable || !CanClimb(start, cell) || !CanClimb(start, cell2) || cell.isIgnoreObstacle || cell2.isIgnoreObstacle || cell.weight > 1 || cell2.weight > 1)
					return false;
            }

            return true;
        }

        #region Target over Detour
		/// <summary>
		/// Only the target cell is tested, for navigability and climb from the start cell; cells
		/// between the two points are not checked. A start and target in the same cell return true
		/// with no checks.
		/// </summary>
		public bool CanGo(Vector3d start, Vector3d target)
		{
			Point startPnt, endPnt;

			if(!GetGridCoord(start.x, start.z, out startPnt) || !GetGridCoord(target.x, target.z, out endPnt))
				return false;
			// 타겟 높이 변경
			target.y = this[endPnt.y, endPnt.x].height;

			if(endPnt == startPnt) {
				return true;
			}

			GridCell start2 = this[startPnt.y, startPnt.x];
			GridCell target2 = this[endPnt.y, endPnt.x];

			if(!target2.isNavigable || !CanClimb(start2, target2))
				return false;

			return true;
		}

		/// <summary>
		/// Returns target unchanged; none of the other arguments are used.
		/// </summary>
		public Vector3d FindAttackablePosition(Vector3d start, Vector3d target, INavAgent agent, bool isMelee, float range)
		{
			return target;
		}

		// A*에서 최종위치 보정용
		public Vector3d AdjustFinalPosition(Vector3d start, Vector3d target, INavAgent agent)
		{
			// 장애물 무시
			Point pnt;
			// A target outside the grid falls back to start; any in-grid target is accepted as is.
			if(!GetGridCoord(target.x, target.z, out pnt))
				return start;

            return target;
		}

		// 회피, 닫혔다의 이동
		public Vector3d AdjustMoveAvoidancePosition(Vector3d start, Vector3d target, INavAgent agent)
		{
			// Falls back to start when either point is outside the grid; otherwise target is
			// returned unchanged.
			Point startPnt, endPnt;
			if(!GetGridCoord(start.x, start.z, out startPnt) || !GetGridCoord(target.x, target.z, out endPnt))
				return start;

			if(!GetGridCoord(target.x, target.z, out endPnt))
				return start;

			return target;
		}

		/// <summary>
		/// agent must be non-null because agent.Size is read. The footprint shift uses integer
		/// division, so size 3 samples -1..+1 around each point in world units. ignoreUnit skips
		/// the occupancy check but keeps the terrain checks.
		/// </summary>
		public bool CanGoWidthSize(Vector3d start, Vector3d target, INavAgent agent, bool ignoreUnit)
		{	
			int size = agent.Size;			
			Point startPnt, endPnt;
			
			Vector3d startPos = Vector3d.zero;
			Vector3d targetPos = Vector3d.zero;

			start.x -= (agent.Size-1)/2;
			start.z -= (agent.Size-1)/2;

			target.x -= (agent.Size-1)/2;
			target.z -= (agent.Size-1)/2;

			for(int i = 0; i < size; i ++)
			{
				for(int k = 0; k < size; k ++)
				{
					startPos.x = start.x + i;
					startPos.z = start.z + k;

					targetPos.x = target.x + i;
					targetPos.z = target.z + k;

					if(!GetGridCoord(startPos.x, startPos.z, out startPnt))
						return false;
					
					if(!GetGridCoord(targetPos.x, targetPos.z, out endPnt))
						return false;

					GridCell curCell = this[startPnt.y, startPnt.x];
					GridCell targetCell = this[endPnt.y, endPnt.x];

					if(!targetCell.isNavigable || !CanClimb(curCell, targetCell))
						return false;

					if(!ignoreUnit)
					{
						if(!CheckAgentCell(targetCell, agent))
							return false;
					}
				}
			}
			return true;
		}
		/// <summary>
		/// Adjusts every footprint sample on its own with AdjustNextMovePosition. If any sample
		/// cannot move, or two samples slide in different directions, the agent stays at start. A
		/// null agent falls back to the single-point version.
		/// </summary>
		public Vector3d AdjustNextMovePositionWithSize(Vector3d start, Vector3d target, Vector3d goalPos, INavAgent agent)
		{	
			if(agent == null)
				return AdjustNextMovePosition(start, target, goalPos, agent);

			int size = agent.Size;	
			Vector3d startPos = Vector3d.zero;
			Vector3d targetPos = Vector3d.zero;
			Vector3d goalPoint = Vector3d.zero;
			Vector3d realTarget = start;

			Vector3d tmpStart = start;
			Vector3d tmpTarget = target;
			Vector3d tmpGoalPos = goalPos;

			// (Size-1)/2 is integer division done before the float conversion, so size 2 gives 0
			// and size 3 gives 1.
			float offset = (agent.Size-1) / 2;
			tmpStart.x -= offset;
			tmpStart.z -= offset;

			tmpTarget.x -= offset;
			tmpTarget.z -= offset;
			
			int dirCheck = 0;

			for(int i = 0; i < size; i ++)
			{
				for(int k = 0; k < size; k ++)
				{
					startPos.x = tmpStart.x + i;
					startPos.z = tmpStart.z + k;

					targetPos.x = tmpTarget.x + i;
					targetPos.z = tmpTarget.z + k;

					// goalPoint stays zero when no goal is given, which AdjustNextMovePosition
					// treats as having no goal.
					if( tmpGoalPos != Vector3d.zero )
					{
						goalPoint.x = tmpGoalPos.x + i;
						goalPoint.z = tmpGoalPos.z + k;
					}

					Vector3d newTarget = AdjustNextMovePosition(startPos, targetPos, goalPoint, agent);

					if(newTarget == startPos)
						return start;

					if(newTarget.x != targetPos.x || newTarget.z != targetPos.z)
					{
						// Slide directions are 1 for +x, 2 for -x, 3 for +z and 4 for -z, and the
						// first non-zero one is remembered in dirCheck.
						int dir = 0;
						if(newTarget.x != targetPos.x)
						{
							if(newTarget.x > targetPos.x)
								dir = 1;
							else
								dir = 2;
						}
						else if(newTarget.z > targetPos.z)
							dir = 3;
						else
							dir = 4;

						if(dirCheck == 0)
						{
							dirCheck = dir;
						}
						// 방향이 다르면 start위치에서 움직이지 않는다
						else if(dirCheck != dir) 
						{
							return start;
						}

						// 오프셋 제거된 targetpos
						newTarget.x = newTarget.x - i + offset;
						newTarget.z = newTarget.z - k + offset;

						target = newTarget;
					}
				}
			}

			// 이동하려는 곳은 이동할수 있어야 한다
			for(int i = 0; i < size; i ++)
			{
				for(int k = 0; k < size; k ++)
				{
					targetPos.x = target.x + i - offset;
					targetPos.z = target.z + k - offset;

					Point pnt;
					GetGridCoord(targetPos.x, targetPos.z, out pnt);
					GridCell cell = this[pnt.y, pnt.x];

					// obstacle이 있으면 startPos에서 아무행동도 하지 않는다
					if(!cell.isNavigable || !CheckAgentCell(cell, agent))
						return start;
				}
			}

			return target;
		}

		/// <summary>
		/// Moves one step toward target. It goes diagonally only when both side cells and the
		/// target are passable, otherwise slides along one axis, and stays put if neither side is
		/// open. A null agent is fine, because CheckAgentCell passes null agents and only terrain
		/// is tested.
		/// </summary>
		public Vector3d AdjustNextMovePosition(Vector3d start, Vector3d target, Vector3d goalPos, INavAgent agent)
		{
			Point startPnt, endPnt;
			
			if(!GetGridCoord(start.x, start.z, out startPnt) || !GetGridCoord(target.x, target.z, out endPnt))
				return start;

			GridCell start2 = this[startPnt.y, startPnt.x];
			GridCell target2 = this[endPnt.y, endPnt.x];

			// 타겟 높이 변경
			target.y = target2.height;
			
			// Same cell: the target is returned with only its height updated.
			if(endPnt == startPnt)
				return target;

			if(agent != null)
			{
				// A barricade of the agent's own team is always enterable, with no terrain or
				// occupancy checks.
				if( target2.isBarricade && target2.teamID == agent.TeamId)
				return target;
			}

			// 스타트옆에 있는 셀 2개 체크
			bool xMove = false;
			bool zMove = false;
			
			// When there is no x difference, xDir is -1, so the side cell on the negative side is
			// tested.
			int xDir = target.x - start.x > 0 ? 1 : -1;
			int yDir = target.z - start.z > 0 ? 1 : -1;

			GridCell xCell = this[startPnt.y, startPnt.x + xDir];
			GridCell yCell = this[startPnt.y + yDir, startPnt.x];

			if(xCell != null && xCell.isNavigable && CanClimb(start2, xCell) && CheckAgentCell(xCell, agent))
			{
				xMove = true;

				// 원래 타겟에 도착 if(xCell == target2)
				if(xCell == target2)
					return target;
			}

			if(yCell != null && yCell.isNavigable && CanClimb(start2, yCell) && CheckAgentCell(yCell, agent))
			{
				zMove = true;

				// 원래 타겟에 도착 if(yCell == target2)
				if(yCell == target2)
					return target;
			}

			if(target2 != null && target2.isNavigable && CanClimb(start2, target2) && CheckAgentCell(target2, agent))
			{
				if(xMove && zMove)
					return target;
			}

			double distance = NkArithmeticD.Distance2DFromVec3( target, start );

			if(xMove)
			{								
				double oldTargetX = target.x;

				// agent의 시작점과 이동점의 방향에서 벗어나 역주행 하지 않는다.
				if( goalPos != Vector3d.zero )
				{
					// The slide keeps full step length only when both IsT1OverT2 tests against
					// goalPos agree; otherwise target.x keeps its requested value. z is then
					// pinned to start.z.
					if(Simulator.SyncData.IsT1OverT2( goalPos.x, start.x ) && Simulator.SyncData.IsT1OverT2( goalPos.x, start.x+distance) )
					{
						target.x = start.x + distance;
					}
					else if(Simulator.SyncData.IsT1OverT2( start.x, goalPos.x ) && Simulator.SyncData.IsT1OverT2( start.x-distance, goalPos.x) )
					{
						target.x = start.x - distance;
					}
				}

				target.z = start.z;
				GetGridCoord(target.x, target.z, out endPnt);
				GridCell cell = this[endPnt.y, endPnt.x];

				// If the slid-to cell is blocked, only x is restored, so the result keeps the
				// original target.x with start.z.
				if(!cell.isNavigable || !CanClimb(start2, cell) || !CheckAgentCell(cell, agent))
				{
					target.x = oldTargetX;
				}
			}
			else if(zMove)
			{
				double oldTargetZ = target.z;

				if( goalPos != Vector3d.zero )
				{
					if(Simulator.SyncData.IsT1OverT2( goalPos.z, start.z ) && Simulator.SyncData.IsT1OverT2( goalPos.z, start.z+distance) )
					{
						target.z = start.z + distance;
					}
					else if(Simulator.SyncData.IsT1OverT2( start.z, goalPos.z ) && Simulator.SyncData.IsT1OverT2( start.z-distance, goalPos.z) )
					{
						target.z = start.z - distance;
					}
				}

				target.x = start.x;

				GetGridCoord(target.x, target.z, out endPnt);
				GridCell cell = this[endPnt.y, endPnt.x];

				if(!cell.isNavigable || !CanClimb(start2, cell) || !CheckAgentCell(cell, agent))
				{
					target.z = oldTargetZ;
				}
			}
			else {
				// Neither side cell is open, so the agent keeps its start x and z.
				target.x = start.x;
				target.z = start.z;
			}

			GetGridCoord(target.x, target.z, out endPnt);
			target.y = this[endPnt.y, endPnt.x].height;
			return target;
		}

		// Obstacle용
		public Vector3d AdjustNextMovePositionObstacle(Vector3d start, Vector3d target)
		{
			Point startPnt, endPnt;
			
			if(!GetGridCoord(start.x, start.z, out startPnt) || !GetGridCoord(target.x, target.z, out endPnt))
				return start;

			GridCell start2 = this[startPnt.y, startPnt.x];
			GridCell target2 = this[endPnt.y, endPnt.x];
			
			target.y = this[endPnt.y, endPnt.x].height;

			if(endPnt == startPnt)
				return target;

			if(target2.weight < 255)
			{
				if(CanClimb(start2, target2))
				return target;
			}
			
			Point d = endPnt - startPnt;

			if(d.sqrtMagnitude == 2)
			{
                GridCell cell = this[startPnt.y, startPnt.x + d.x];
                GridCell cell2 = this[startPnt.y + d.y, startPnt.x];
				
				// The z-side cell is passable, so d.y is cleared; the code below then resets x to
				// start and keeps the z movement.
				if(cell2 != null && cell2.weight< 255 && CanClimb(this[startPnt.y, startPnt.x], cell2))
				{
					target.y = cell2.height;
					d.y = 0;
				}
				else if(cell != null && cell.weight< 255 && CanClimb(this[startPnt.y, startPnt.x], cell))
				{
					target.y = cell.height;
					d.x = 0;
				} else {
                    // Both side cells are blocked, so both components are reset below and x and z
                    // stay at start.
                    short one = 1;
                    d.y = one;
                    d.x = one;
                }

			}
			else if(d.sqrtMagnitude> 2)	// d.sqrtMagnitude가 0이면 동일
			{
				MPLOG.LogError("버그 발생 : x" + d.x + " y " + d.y + " start " + start + " target " + target );
			}

			// Each component still set in d is reset to start; jumps larger than one cell are
			// logged and handled the same way.
			if(d.x != 0)
			{
				target.x = start.x;
			}
			if(d.y != 0)
			{
				target.z = start.z;
			}

			GetGridCoord(target.x, target.z, out endPnt);
			target.y = this[endPnt.y, endPnt.x].height;

			return target;
		}
        #endregion

		#region Gizmos
		public void OnDrawGizmosGridCell( bool dbgViewR, bool dbgViewG, bool dbgViewB )
		{
		}

		/// <summary>
		/// Replaces any existing table with 16 new entries, each built from its index.
		/// </summary>
		public void InitializeTileInfo()
		{
			mapATBInfo = new MAPCELLATBINFO[16];

			for(int i=0; i<16; i++)
			{
				mapATBInfo[i] = new MAPCELLATBINFO( i );		
			}
		}

		public void OnDrawGizmosTileInfo( ushort drawTileInfo )
		{
		}
        

		// Debug Brush
		public void DrawGizmosBrush( int brushSize, Vector3 brushPosition )
		{
		}
		#endregion
		//---------------------------------
		// private function
		//---------------------------------

        private void InitCreateGridCell_()
		{
			MPLOG.Log( string.Format("Create GridCell[{0},{0}]", gridSize) );
			cells = new GridCell[ gridSize*gridSize ];
			
			for( short z=0; z<gridSize; z++ ) {
				for( short x=0; x<gridSize; x++ ) {
					this[z,x] = new GridCell();
					this[z,x].coord.x = x;
					this[z,x].coord.y = z;
				}
			}

		}
        
        private void InitCheckNavigable_() {

        }

        private void ObstacleSetting()
        {
		}

        private void ObstacleRelease()
        {
        
        }

		private void NoFlyZoneSetting()
		{
		}

        /// <summary>
        /// The outer ring is forced navigable with weight 1 and marked as boundary, and it is
        /// skipped by the slope test. Skipping it also keeps DisableWithHeight from ever seeing
        /// null neighbors. Interior cells are tested only while still navigable.
        /// </summary>
        private void InitCheckNavigableHeight_()
        {
            
			int last = gridSize-1;

			for(int z=0; z < gridSize; z++) {
                for(int x=0; x < gridSize; x++) {
                    GridCell cell = this[z, x];

                    if(x == 0 || z == 0 || x == last || z == last){
                        cell.weight = 1;
                        cell.isNavigable = true;
                        cell.isBoundary  = true;
                        continue;
                    } 
					
					if( cell.isNavigable ) {
                        DisableWithHeight(x, z, climbHeight);
					}
                }
            }
        }

		/// <summary>
		/// Recomputes boundary flags for interior cells, then blocks the whole outer ring with
		/// weight 255 and no boundary flag. This runs after the height pass, so it overrides that
		/// pass's ring settings.
		/// </summary>
		private void InitCheckBoundary_()
		{
            // 내측으로 한줄 들어가서 적용 되지만 boundary 가 설정되면 true을 오염시킨다 
            int last = gridSize-1;
			for(int z=1; z<last; z++) {
                for(int x=1; x<last; x++) {
                    SelfCheckCellBoundary_(x, z);
                }
            }

            // 가로 처리
            for(int x=0; x<gridSize; x++) {
                this[0, x].isNavigable  = false;
                this[0, x].isBoundary   = false;
                this[0, x].weight       = 255;

                this[x, 0].isNavigable  = false;
                this[x, 0].isBoundary   = false;
                this[x, 0].weight       = 255;

                this[gridSize-1, x].isNavigable = false;
                this[gridSize-1, x].isBoundary = false;
                this[gridSize-1, x].weight = 255;
                this[x, gridSize-1].isNavigable = false;
                this[x, gridSize-1].isBoundary = false;
                this[x, gridSize-1].weight = 255;
            }
		}

        /// <summary>
        /// A blocked cell is never a boundary. A navigable cell is non-boundary only if all eight
        /// neighbors exist, are navigable and are climbable, so any navigable cell next to the grid
        /// edge becomes a boundary.
        /// </summary>
        private void SelfCheckCellBoundary_(int ix, int iz)
        {
            if( this[iz, ix].isNavigable == false ) {
                this[iz, ix].SelfCheckBoundary(false);
            }
            else { 
                // 좌표계 제일 안쪽으로 높이 체크 하지 않는다 
                bool _NonBoundary = 
                                    ( this[iz  , ix-1] != null && this[iz-1, ix  ] != null &&  this[iz+1, ix  ] != null && this[iz  , ix+1] != null && 
                                      this[iz-1, ix-1] != null && this[iz+1, ix-1] != null && this[iz-1, ix+1] != null && this[iz+1, ix+1] != null &&
                                     
                                      this[iz  , ix-1].isNavigable && this[iz-1, ix  ].isNavigable && this[iz+1, ix  ].isNavigable && this[iz  , ix+1].isNavigable &&
                                      this[iz-1, ix-1].isNavigable && this[iz+1, ix-1].isNavigable && this[iz-1, ix+1].isNavigable && this[iz+1, ix+1].isNavigable &&
                                                                      
                                      CanClimb(this[iz,ix], this[iz  , ix-1]) && CanClimb(this[iz,ix], this[iz-1, ix  ]) && CanClimb(this[iz,ix], this[iz+1, ix  ]) && CanClimb(this[iz,ix], this[iz  , ix+1])                                                              &&
                                      CanClimb(this[iz,ix], this[iz-1, ix-1]) && CanClimb(this[iz,ix], this[iz+1, ix-1]) && CanClimb(this[iz,ix], this[iz-1, ix+1]) && CanClimb(this[iz,ix], this[iz+1, ix+1])
                                  );

                if(_NonBoundary) {
                    this[iz, ix].SelfCheckBoundary(false);
                } else {
                    this[iz, ix].SelfCheckBoundary(true);
                }	
            }
        }
        
		/// <summary>
		/// Runs only for a rebake with newData false and a tile table present, and tmpCells must be
		/// at least as long as cells. A full collection is forced right after the old array is
		/// released.
		/// </summary>
		private void InitOldData( bool newData )
		{
			if( newData ) return;
			if( mapATBInfo == null || cells == null || cells.Length==0 ) return;

			for(int i=0; i<cells.Length; i++) {
				cells[i].isNavigable = tmpCells[i].isNavigable;
				cells[i].weight = tmpCells[i].weight;
				cells[i].bitFlag = tmpCells[i].bitFlag;
			}

			tmpCells = null;
            GC.Collect();
        }

        /// <summary>
        /// Slots 0-3 hold the left, right, lower and upper neighbors, and slots 4-7 the diagonals
        /// only when initN8 is set; otherwise 4-7 keep their previous contents. Out-of-grid
        /// neighbors are stored as null.
        /// </summary>
        private void InitNeighbor_( int x, int y, bool initN8 )
        {
            neighbor[0] = this[y, x-1];   // 2
            neighbor[1] = this[y, x+1];   // 7
            neighbor[2] = this[y-1, x];   // 5
            neighbor[3] = this[y+1, x];   // 4

            if(initN8) {
                neighbor[4] = this[y-1, x-1]; // 1
                neighbor[5] = this[y-1, x+1]; // 6
                neighbor[6] = this[y+1, x-1]; // 3
                neighbor[7] = this[y+1, x+1]; // 8
            }
        }

		/// <summary>
		/// Fills only slots 0-3 (left, right, lower, upper), clearing each first; slots 4-7 are not
		/// touched. A neighbor is taken if it is not yet stamped with visitIndex and is either
		/// passable by weight and climb, or both cells are isIgnoreObstacle and the agent allows
		/// that (a null agent does). An accepted neighbor is stamped at once so later expansions
		/// skip it, and cameFrom records its direction.
		/// </summary>
		public void InitAStarNeighbor(GridCell cell, INavAgent agent)
		{
			bool useIgnoreOption = true;

			if( agent != null )
				useIgnoreOption = agent.UseIgnoreOption;

			bool isIgnoreObstacle = cell.isIgnoreObstacle;
			// 2
			GridCell neigh = this[cell.coord.y, cell.coord.x - 1];
			
			neighbor[0] = null;
			if( neigh != null && !neigh.VisitedCheck(visitIndex) ) {
				if( ( neigh.isNavigableWeight && CanClimb(cell, neigh) ) || 
					(useIgnoreOption && isIgnoreObstacle && neigh.isIgnoreObstacle)
				  )
				{
					neigh.VisitedMark( visitIndex );
					neighbor[0] = neigh;
					neigh.cameFrom = NeighborIndex.XP;
				}
			}

			//7
			neigh = this[cell.coord.y, cell.coord.x + 1];
			
			neighbor[1] = null;
			if( neigh != null && !neigh.VisitedCheck(visitIndex) ) {
				if( ( neigh.isNavigableWeight && CanClimb(cell, neigh) ) || 
					(useIgnoreOption && isIgnoreObstacle && neigh.isIgnoreObstacle)
				  )
				{
					neigh.VisitedMark( visitIndex );
					neighbor[1] = neigh;
					neigh.cameFrom = NeighborIndex.XM;
				}
			}

			//5
			neigh = this[cell.coord.y - 1, cell.coord.x];
			
			neighbor[2] = null;
			if( neigh != null && !neigh.VisitedCheck(visitIndex) ) {
				if( ( neigh.isNavigableWeight && CanClimb(cell, neigh) ) || 
					(useIgnoreOption && isIgnoreObstacle && neigh.isIgnoreObstacle)
				  )
				{
					neigh.VisitedMark( visitIndex );
					neighbor[2] = neigh;
					neigh.cameFrom = NeighborIndex.YP;
				}
			}
			// 4
			neigh = this[cell.coord.y + 1, cell.coord.x];
			
			neighbor[3] = null;
			if( neigh != null && !neigh.VisitedCheck(visitIndex) ) {
				if( ( neigh.isNavigableWeight && CanClimb(cell, neigh) ) || 
					(useIgnoreOption && isIgnoreObstacle && neigh.isIgnoreObstacle)
				  )
				{
					neigh.VisitedMark( visitIndex );
					neighbor[3] = neigh;
					neigh.cameFrom = NeighborIndex.YM;
				}
			}
		}

		/// <summary>
		/// Every cell without flag mask 1 is blocked with weight 255 and no boundary flag; nothing
		/// happens while mapATBInfo is null.
		/// </summary>
		public void SetAutomaticNonNavigable()
		{
			if( mapATBInfo == null || cells == null || cells.Length==0 ) return;

			for(int i=0; i<cells.Length; i++)
			{
					if(cells[i].GetFlagMask( 1 ) ) continue;
					cells[i].SetNavigable( false );
					cells[i].SetWeight( 255 );
					cells[i].isBoundary = false;
			}

		}

        public void DbgSave(string filename)
        {
            // Overwrites the file in UTF-16, writing one text line per row z with the cells'
            // ToString values separated by spaces.
            using(StreamWriter writer = new StreamWriter(filename, false, Encoding.Unicode))
            {
                for(int z=0; z < gridSize; z++ ) {
                    for(int x=0; x < gridSize; x++ ) {
                        writer.Write( this[z,x].ToString() );
                        writer.Write(" ");
                    }
                    writer.WriteLine();
                }
            }
        }

        /// <summary>
        /// Starts from 0 and folds every cell in array order, so the result depends on cell order,
        /// bitFlag and height to four decimals. The rolling poly value carries over from one cell
        /// to the next.
        /// </summary>
        public void GenHashKeyGridCells()
        {
            hashKey = 0;
            int i = cells.Length;
            uint poly = unchecked( (uint)3988292384 );

            for(i=0; i<cells.Length; i++)
            {
                AddHashKeyGridCell( cells[i].bitFlag, cells[i].height, ref poly );
            }
        }

        private void AddHashKeyGridCell(int bflag, float height, ref uint poly)
        {
            int ih=0;
            // Height scaled to an integer so small float noise below 1e-4 does not change the
            // hash; for example, 1.5 becomes 15000.
            ih = (int)Mathd.Round(height*10000d);

            if(poly == 0)
                poly = unchecked( (uint)3988292384 );

            // Bytes go in most significant first, four from bflag and then four from ih. Each step
            // sets hashKey to poly*hashKey plus the byte and then rotates poly left by one bit.
            // uint times int widens to long, and in the default unchecked context the cast to int
            // keeps the low 32 bits.
            hashKey = (int)(poly*hashKey + (byte)((bflag & 0xff000000) >> 24)); poly = poly<<1 | poly>>31;
            hashKey = (int)(poly*hashKey + (byte)((bflag & 0x00ff0000) >> 16)); poly = poly<<1 | poly>>31;
            hashKey = (int)(poly*hashKey + (byte)((bflag & 0x0000ff00) >>  8)); poly = poly<<1 | poly>>31;
            hashKey = (int)(poly*hashKey + (byte)((bflag & 0x000000ff) >>  0)); poly = poly<<1 | poly>>31;
                                                                                                        
            hashKey = (int)(poly*hashKey + (byte)((ih    & 0xff000000) >> 24)); poly = poly<<1 | poly>>31;
            hashKey = (int)(poly*hashKey + (byte)((ih    & 0x00ff0000) >> 16)); poly = poly<<1 | poly>>31;
            hashKey = (int)(poly*hashKey + (byte)((ih    & 0x0000ff00) >>  8)); poly = poly<<1 | poly>>31;
            hashKey = (int)(poly*hashKey + (byte)((ih    & 0x000000ff) >>  0)); poly = poly<<1 | poly>>31;
        }
	}
}
