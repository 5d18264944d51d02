/*
 * Builds and queries a square grid of MapCell objects that wraps a navigation grid, and answers
 * placement questions for buildings and units on it. LoadCellAtb must run first: it links each map
 * cell to its grid cell, offset by the grid origin, indexes wall-floor and warp cells, allocates
 * the PvP board, and records firstGridPosX/Y, which later turn grid indices back into map
 * coordinates. LoadCellBytes can then overwrite cell attributes from a resource file, and
 * AddBlock/RemoveBlock adjust per-cell counters around a footprint. For free-space search,
 * SetPvPEmptyBoard fills a summed-area table from a cell predicate so the GetPvPEmptyPos variants
 * can test each rectangle in constant time, while GetCloseATBPoint runs a breadth-first search
 * using one of the closeFunc_ predicates.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using NavMeshPlus.Plugin;

namespace Simulator
{
    public class CellManager
    {
        /// <summary>
        /// Element type of dummyFogSight; this class only allocates the array and never writes its
        /// entries.
        /// </summary>
        public struct dummyFogData
        {
            public int sight;
            public Vector3d position;
        }

        /// <summary>
        /// Side length of the square cellArray: the grid size plus the X origin on both sides, so a
        /// 100-cell grid with X origin 14 gives 128.
        /// </summary>
        public int mapSize;
        public int gridSize;

        /// <summary>
        /// Allocated at load time with one entry per 3-cell block of the grid along each axis,
        /// rounded up.
        /// </summary>
        public dummyFogData[,] dummyFogSight;
        public int dummyFogLength;

        /********************************
         *	private data member area
         ********************************/
        private MapCell[,] cellArray;
        /// <summary>
        /// Set by LoadCellAtb; every method that reads the grid size, origin or grid cells depends
        /// on it being assigned first.
        /// </summary>
        private NavGridService gridService;
        /// <summary>
        /// Used only for its simRandom, which drives the random choices in the PvP position
        /// searches.
        /// </summary>
        private SimBattleRoom battleRoom;

        /// <summary>
        /// Map coordinates of the first non-null grid cell found while loading; the PvP board is
        /// indexed in grid space, and adding these values converts a board index back to a map
        /// cell.
        /// </summary>
        private int firstGridPosX;
        private int firstGridPosY;

        /********************************
         *	PVP Build Check data
         ********************************/
        private int[,] emptyBoard;
        /// <summary>
        /// Bounds of the last rectangle filled by SetPvPEmptyBoard (min inclusive, max exclusive);
        /// the targeted GetPvPEmptyPos search stays inside them.
        /// </summary>
        private int findEmptyMinX;
        private int findEmptyMinY;
        private int findEmptyMaxX;
        private int findEmptyMaxY;
        /// <summary>
        /// Lists of cells keyed by attribute; AddATBCell currently files only wall-floor cells
        /// here, and lists are created on first use.
        /// </summary>
        private Dictionary<MapCell.eCELLATB, List<MapCell>> atbCellList = new Dictionary<MapCell.eCELLATB, List<MapCell>>();
        /// <summary>
        /// Reused scratch list for GetPvPEmptyRandomPos, cleared on each call so no allocation
        /// happens per search.
        /// </summary>
        private List<Point> availableList = new List<Point>(150 * 150);

        /// <summary>
        /// Cells whose grid cell carries flag 128, collected during load; IsWarpInMap reports
        /// whether any exist.
        /// </summary>
        private List<MapCell> warpList = new List<MapCell>();

        /// <summary>
        /// Only stores the room; no cells exist until LoadCellAtb is called.
        /// </summary>
        public CellManager(SimBattleRoom _battleRoom)
        {
            battleRoom = _battleRoom;
        }

		public static bool isQuestEditMode = false;
		/// <summary>
		/// Stores the service before building cells, because LoadCellNavGridPathFinder reads size,
		/// origin and cells from it.
		/// </summary>
		public bool LoadCellAtb(NavGridService service) {
			gridService = service;
			return LoadCellNavGridPathFinder();
		}
        
        bool LoadCellNavGridPathFinder()
        {
            // The square map is sized from the X origin alone; heightSpace is used only to offset
            // the Z lookup below.
            gridSize = gridService.GetSize();
            int widthSpace = (int)gridService.GetXOrigin();
            int heightSpace = (int)gridService.GetZOrigin();
            mapSize = gridSize + widthSpace*2;

            int x = 0;
            int y = 0;

            // Every map cell gets a MapCell, including the border cells that have no grid cell
            // behind them, so GetCell never returns null inside [0, mapSize).
            cellArray = new MapCell[mapSize, mapSize];
            for (int i = 0; i < mapSize; ++i)
            {
                for (int j = 0; j < mapSize; ++j)
                {
                    cellArray[i, j] = new MapCell(i, j);
                    cellArray[i, j].Init();
                }
            }

            // Cleared so that a reload does not keep cells from a previous map in the attribute
            // index or the warp list.
            atbCellList.Clear();
            warpList.Clear();

            bool first = false;
            try
            {
                // Rows are scanned outer and columns inner, so the first grid cell found is the
                // lowest-x cell in the lowest row that has any.
                for (y = 0; y < mapSize; ++y)
                {
                    for (x = 0; x < mapSize; ++x)
                    {
                        // Map coordinate (x, y) corresponds to grid coordinate (x - widthSpace, y
                        // - heightSpace); cells outside the grid get a null gridCell.
                        cellArray[x, y].gridCell = gridService.GetCell(x - widthSpace, y - heightSpace);
                        if (cellArray[x, y].gridCell != null)
                        {
                            if (first == false)
                            {
                                first = true;
                                firstGridPosX = x;
                                firstGridPosY = y;
                            }
                                
                            // Resets the obstacle id on every grid cell so no obstacle assignment
                            // survives from earlier use of the same service.
                            cellArray[x, y].gridCell.SetObstacleID(-1);
							// Flag 128 cells are made to ignore obstacles and recorded as warp
							// cells.
							if( cellArray[x, y].gridCell.GetFlagMask(128))
							{
                                cellArray[x, y].gridCell.isIgnoreObstacle = true;
								warpList.Add(cellArray[x, y]);
							}
							// Flag 1024 cells are marked as not flyable.
							if (cellArray[x,y].gridCell.GetFlagMask(1024) )
							{
                                cellArray[x, y].gridCell.isFlyable = false;
							}
                        }
						
						// Runs for every map cell, whether or not it has a grid cell; AddATBCell
						// keeps only wall-floor ones.
						AddATBCell(cellArray[x,y]);

                    }
                }
            }
            catch ( System.Exception e) 
            {
                // A failure mid-scan is logged with the coordinates reached and the sizes in use,
                // then loading continues with cells past that point left without their grid link.
                MPLOG.LogError(string.Format("로드셀 에러 : x - {0}, y - {1}, gridSize - {2}, widthspace - {3}, heightspace - {4}\r\n{5}",x,y,gridSize,widthSpace,heightSpace,e));
            } 
            
            // Allocates the PvP board only if none exists yet, so a second load keeps the first
            // board.
            InitPvPEmptyBoard();
            // Rounds the grid size up to whole 3-cell blocks: (100 + 2) / 3 = 34, so a 100-cell
            // grid gets a 34 by 34 array.
            dummyFogSight = new dummyFogData[(gridSize + 2) / 3, (gridSize + 2) / 3];
            dummyFogLength = dummyFogSight.GetLength(0);

            // Returns true even when the scan above threw and was caught.
            return true;
        }

        /// <summary>
        /// Reads per-cell attributes from a Unity TextAsset and applies them to cells already built
        /// by LoadCellAtb.
        /// </summary>
        public bool LoadCellBytes(string scenename)
        {
            const string path = "@server/tileinfo_";
            // For scene "stage1" this loads resource "Ndt/@server/tileinfo_stage1".
            string filepath = string.Format("Ndt/{0}{1}", path, scenename);

            TextAsset file = Resources.Load(filepath) as TextAsset;
             if (null == file)
            {
                MPLOG.LogError(string.Format("load file error path:{0}", filepath));
                return false;
            }

             MemoryStream ms = new MemoryStream(file.bytes);
             if (null == ms)
            {
                MPLOG.LogError(string.Format("memroy stream error:{0}", filepath));
                return false;
            }

            BinaryReader br = new BinaryReader(ms);
            if (null == br)
            {
                MPLOG.LogError(string.Format("binary reader error:{0}", filepath));
                return false;
            }

            int mapid = 0;
            int width = 0;
            int height = 0;

            // Header is three little-endian 32-bit ints read by BinaryReader: map id, width,
            // height; the id is only logged.
            mapid = br.ReadInt32();
            width = br.ReadInt32();
            height = br.ReadInt32();

            MPLOG.Log(string.Format(
				"map info. id:{0}, width:{1}, height{2}, scenename:{3}", 
				mapid, width, height, filepath));

            // Data follows as width*height unsigned 16-bit values, row by row; width and height
            // must not exceed mapSize or the cellArray index throws.
            for (int cy = 0; cy < height; ++cy) 
			{
				for (int cx = 0; cx < width; ++cx) 
				{
					// Overwrites the attribute set at construction, then re-files the cell in the
					// attribute index if it is now wall-floor.
					cellArray[cx, cy].ATB = br.ReadUInt16();
					AddATBCell(cellArray[cx, cy]);
				}
			}

            MPLOG.Log(string.Format(
                "Load Map Tile Atb successed. path:{0}", filepath));
            return true;
        }

		/// <summary>
		/// Only the wall-floor attribute is indexed; any other attribute leaves the cell out of
		/// atbCellList.
		/// </summary>
		void AddATBCell(MapCell cell)
		{
			if (cell.IsATB(MapCell.eCELLATB.CELLATB_WALLFLOOR))
			{
				AddATBCell(MapCell.eCELLATB.CELLATB_WALLFLOOR, cell);
			}
		}

        /// <summary>
        /// Creates the list for an attribute on first use; it does not check for a cell already in
        /// the list.
        /// </summary>
        void AddATBCell(MapCell.eCELLATB atb, MapCell cell)
        {
            if (!atbCellList.ContainsKey(atb))
            {
                atbCellList.Add(atb, new List<MapCell>());
            }

            atbCellList[atb].Add(cell);
        }

        // 모든셀을 리턴한다.
        public MapCell[,] GetCells()
        {
            return cellArray;
        }
        /// <summary>
        /// Out-of-range coordinates return null instead of throwing, which lets the block and
        /// search loops run past the map edge safely.
        /// </summary>
        public MapCell GetCell(int x, int y)
        {
            if (x < 0 || x >= mapSize || y < 0 || y >= mapSize)
            {
                return null;
            }
            return cellArray[x, y];
        }
        /// <summary>
        /// Uses the world x and z components; casting truncates toward zero, so x = -0.5 maps to
        /// cell 0 instead of being rejected.
        /// </summary>
        public MapCell GetCell(Vector3d pos)
        {
            return GetCell((int)pos.x, (int)pos.z);
        }

        public MapCell GetCell(double x, double y)
        {
            return GetCell((int)x, (int)y);
        }

        /// <summary>
        /// Exact complement of CheckExtraBlock: a kind gets either the neighbour count or the
        /// resource area count, never both.
        /// </summary>
        bool CheckResourceBlock(int kind)
        {
            if (GameDef.IsResourceObject(kind))
            {
                return true;
            }
            return false;
        }

        // 자원 오브젝트는 false 리턴
        bool CheckExtraBlock(int kind)
        {
            if (GameDef.IsResourceObject(kind))
            {
                return false;
            }
            return true;
        }


        /// <summary>
        /// Marks the sizeX by sizeY footprint starting at cell as blocked, then adds to one of two
        /// counters around it depending on kind; cells off the map are skipped in every loop.
        /// </summary>
        public void AddBlock(MapCell cell, int sizeX, int sizeY, int kind)
        {
            MapCell __cell = null;
            for (int dx = 0; dx < sizeX; ++dx)
                for (int dy = 0; dy < sizeY; ++dy)
                {
                    __cell = GetCell(cell.X + dx, cell.Y + dy);
                    if (__cell == null)
                    {
                        continue;
                    }
                    __cell.Block = true;
                }


            // Non-resource kinds raise BlockCount on the footprint plus a one-cell ring, a
            // (sizeX+2) by (sizeY+2) area.
            if (CheckExtraBlock(kind))
            {
                for (int dx = -1; dx < sizeX + 1; ++dx)
                    for (int dy = -1; dy < sizeY + 1; ++dy)
                    {
                        __cell = GetCell(cell.X + dx, cell.Y + dy);
                        if (__cell == null)
                        {
                            continue;
                        }

                        __cell.BlockCount++;
                    }
            }

            // Resource kinds raise RiceAreaCnt over a diamond of radius 8 around the footprint.
            if (CheckResourceBlock(kind))
            {
                int dist = 8;

                for (int dx = -dist; dx < sizeX + dist; ++dx)
                    for (int dy = -dist; dy < sizeY + dist; ++dy)
                    {
                        // The radius grows by one on each positive axis so the diamond stretches
                        // over the footprint: dx=0, dy=0 allows 8; dx=-8, dy=0 gives 8 and is
                        // kept; dx=5, dy=5 allows 10 and 10 is kept; dx=-5, dy=-5 allows 8 and 10
                        // is skipped.
                        int mysize = dist + ((dx > 0 ? 1 : 0) + (dy > 0 ? 1 : 0));
                        if (Mathd.Abs(dx) + Mathd.Abs(dy) > mysize)
                        {
                            continue;
                        }

                        __cell = GetCell(cell.X + dx, cell.Y + dy);
                        if (__cell == null)
                        {
                            continue;
                        }

                        __cell.RiceAreaCnt++;
                    }
            }
        }

        /// <summary>
        /// Mirror of AddBlock; it must be called with the same cell, size and kind so that
        /// BlockCount and RiceAreaCnt return to their earlier values.
        /// </summary>
        public void RemoveBlock(MapCell cell, int sizeX, int sizeY, int kind)
        {
            MapCell __cell = null;
            for (int dx = 0; dx < sizeX; ++dx)
                for (int dy = 0; dy < sizeY; ++dy)
                {
                    __cell = GetCell(cell.X + dx, cell.Y + dy);
                    if (__cell == null)
                    {
                        continue;
                    }
                    __cell.Block = false;
                }


            if (CheckExtraBlock(kind))
            {
                for (int dx = -1; dx < sizeX + 1; ++dx)
                    for (int dy = -1; dy < sizeY + 1; ++dy)
                    {
                        __cell = GetCell(cell.X + dx, cell.Y + dy);
                        if (__cell == null)
                        {
                            continue;
                        }

                        __cell.BlockCount--;
                    }
            }

            if (CheckResourceBlock(kind))
            {
                int dist = 8;

                for (int dx = -dist; dx < sizeX + dist; ++dx)
                    for (int dy = -dist; dy < sizeY + dist; ++dy)
                    {
                        int mysize = dist + ((dx > 0 ? 1 : 0) + (dy > 0 ? 1 : 0));
                        if (Mathd.Abs(dx) + Mathd.Abs(dy) > mysize)
                        {
                            continue;
                        }

                        __cell = GetCell(cell.X + dx, cell.Y + dy);
                        if (__cell == null)
                        {
                            continue;
                        }

                        __cell.RiceAreaCnt--;
                    }
            }
        }

        /// <summary>
        /// Returns the target cell if it has the attribute, otherwise searches squares of growing
        /// half-width 1..depth around it; a depth of 0 or less checks only the target.
        /// </summary>
        public MapCell FindNearestCell(Vector3d target, MapCell.eCELLATB atb, int depth)
        {
            MapCell m = GetCell(target.x, target.z);
            if (m != null && m.IsATB(atb))
            {
                return m;
            }
            int X = (int)target.x;
            int Y = (int)target.z;

            // Each pass scans the full (2*dist+1) square, inner cells included, so the match found
            // lies on the ring at distance dist, taking the lowest x and then the lowest y on that
            // ring.
            for (int dist = 1; dist <= depth; ++dist)
            {
                int bX = X - dist;
                int bY = Y - dist;

                for (int u = 0; u <= dist * 2; ++u)
                {
                    for (int v = 0; v <= dist * 2; ++v)
                    {
                        m = GetCell(bX + u, bY + v);
                        if (m == null)
                        {
                            continue;
                        }

                        if (m.IsATB(atb))
                        {
                            return m;
                        }
                    }
                }
            }
            

            return null;
        }


        // PVP 전용 빈셀 찾는 함수들

        public void InitPvPEmptyBoard()
        {
            // Sized to the grid, not the map, because the board is indexed by grid coordinates.
            int size = gridService.GetSize();

            if (emptyBoard == null)
            {
                emptyBoard = new int[size, size]; 
            }
        }

        /// <summary>
        /// The cell predicates below take map coordinates and return true when a cell cannot be
        /// used; SetPvPEmptyBoard counts only cells where they return false. Apart from
        /// IsBuffObjectCell they read gridCell without a null check, so they need cells that lie on
        /// the grid.
        /// </summary>
        public bool IsBlockCell(int x,int y)
        {
            if (cellArray[x, y].Block) return true;
            if (cellArray[x, y].gridCell.weight > 1) return true;
            if (cellArray[x, y].gridCell.GetFlagMask(8) == true) return true;
            if (cellArray[x, y].gridCell.GetFlagMask(1) == false) return true;
            if (cellArray[x, y].gridCell.cellAgentList.Count > 0) return true;
            return false;
        }

        //자원제외
        public bool IsWallCell(int x, int y)
        {
            // A cell is usable here only if it is unblocked, has weight at most 1, lacks flag 8,
            // carries flag 16 and holds no agent; every other path returns true.
            if (cellArray[x, y].Block) return true;
            if (cellArray[x, y].gridCell.weight > 1) return true;
            if (cellArray[x, y].gridCell.GetFlagMask(8) == true) return true;
            if (cellArray[x, y].gridCell.GetFlagMask(16) == true) return false;
            if (cellArray[x, y].gridCell.cellAgentList.Count > 0) return true;

            return true;
        }

        /// <summary>
        /// Same test as IsBlockCell but without the agent check, so occupied cells still count as
        /// usable.
        /// </summary>
        public bool IsNotTreeCell(int x, int y)
        {
            if (cellArray[x, y].Block) return true;
            if (cellArray[x, y].gridCell.weight > 1) return true;
            if (cellArray[x, y].gridCell.GetFlagMask(8) == true) return true;
            if (cellArray[x, y].gridCell.GetFlagMask(1) == false) return true;
            
            return false;
        }

        /// <summary>
        /// Like IsNotTreeCell, but requires flag 512 instead of flag 1.
        /// </summary>
        public bool IsNotRiceCell(int x, int y)
        {
            if (cellArray[x, y].Block) return true;
            if (cellArray[x, y].gridCell.weight > 1) return true;
            if (cellArray[x, y].gridCell.GetFlagMask(8) == true) return true;
            if (cellArray[x, y].gridCell.GetFlagMask(512) == false) return true;

            return false;
        }

        /// <summary>
        /// Usable only if unblocked, without flags 8 and 64, and with flag 1; weight and agents are
        /// not checked.
        /// </summary>
        public bool IsNotInsideCell(int x, int y)
        {
            if (cellArray[x, y].Block) return true;
            if (cellArray[x, y].gridCell.GetFlagMask(8) == true) return true;
            if (cellArray[x, y].gridCell.GetFlagMask(64) == true) return true;
            if (cellArray[x, y].gridCell.GetFlagMask(1) == true) return false;
            return true;
        }

        /// <summary>
        /// Usable only if unblocked, with a grid cell of weight at most 1, no agents and flag 4; a
        /// missing grid cell counts as unusable.
        /// </summary>
        public bool IsBuffObjectCell(int x, int y)
        {
            if( cellArray[x, y].Block) return true;
            if (cellArray[x, y].gridCell != null)
            {
                if (cellArray[x, y].gridCell.weight > 1 || cellArray[x,y].gridCell.cellAgentList.Count > 0) return true;
            }
            if (cellArray[x, y].gridCell != null && cellArray[x, y].gridCell.GetFlagMask(4) == true) return false;

            return true;
        }


        /// <summary>
        /// Fills the board over the whole grid.
        /// </summary>
        public void SetPvPEmptyBoard(CellCheckFuncDelegate func)
        {
            int size = gridService.GetSize();
            SetPvPEmptyBoard(func, 0, 0, size, size);
        }


        /// <summary>
        /// Builds a summed-area table: emptyBoard[i, j] is the number of usable cells (predicate
        /// false) in grid rectangle [minX..i] by [minY..j]. The predicate is called with map
        /// coordinates firstGridPos + grid index.
        /// </summary>
        public void SetPvPEmptyBoard(CellCheckFuncDelegate func, int minX, int minY, int maxX, int maxY)
        {
            int size = gridService.GetSize();

            // Clamps the rectangle to the grid; the bounds are saved so GetPvPEmptyPos searches
            // only cells this call filled.
            minX = minX < 0 ? 0 : minX;
            minY = minY < 0 ? 0 : minY;
            maxX = maxX > size ? size : maxX;
            maxY = maxY > size ? size : maxY;

            int i, j, bo;
            int x = firstGridPosX + minX;
            int y = firstGridPosY + minY;

            findEmptyMinX = minX;
            findEmptyMinY = minY;
            findEmptyMaxX = maxX;
            findEmptyMaxY = maxY;
            
            //++++++++++++++++
            //   첫번째 줄
            //++++++++++++++++
            emptyBoard[minX, minY] = (func(x,y) == true)? 0 : 1;

            // Fills the first row as a running sum along x, after the corner cell set just above.
            for (i = minX + 1; i < maxX; ++i)
            {
                bo = (func(firstGridPosX + i, y) == true) ? 0 : 1;
                emptyBoard[i, minY] = emptyBoard[i - 1, minY] + bo;
            }

            //++++++++++++++++
            //   첫번째 칸
            //++++++++++++++++
            for (i = minY + 1; i < maxY; ++i)
            {
                // Fills the first column as a running sum along y.
                bo = (func(x, firstGridPosY + i) == true) ? 0 : 1;
                emptyBoard[minX, i] = emptyBoard[minX, i - 1] + bo;
            }

            //++++++++++++++++
            //  나머지
            //++++++++++++++++
            for (i = minX + 1; i < maxX; ++i)
            {
                for (j = minY + 1; j < maxY; ++j )
                {
                    bo = (func(firstGridPosX + i, firstGridPosY + j) == true) ? 0 : 1;
                    // Inclusion-exclusion: left plus above minus their shared corner plus this
                    // cell; with all four cells of a 2 by 2 area usable, the corner entry is 1 + 1
                    // - 0 + 1... i.e. emptyBoard[1,1] = 2 + 2 - 1 + 1 = 4.
                    emptyBoard[i, j] = emptyBoard[i - 1, j] + emptyBoard[i, j - 1] - emptyBoard[i - 1, j - 1] + bo;
                }
            } 
        }

        /// <summary>
        /// Finds a top-left map cell where a sizeX by sizeY building with buildSpace margin on
        /// every side fits entirely on usable cells. A negative targetX takes the first fit in scan
        /// order; otherwise it prefers fits near the target, with a random band. Both outputs stay
        /// -1 when nothing fits.
        /// </summary>
        public void GetPvPEmptyPos(int sizeX, int sizeY ,int buildSpace,int targetX,int targetY,float randomRadious, int randomRate ,out int answerPosX, out int answerPosY, bool checkLine)
        {
            bool targetRange = (targetX < 0) ? false : true;
			int i, j;
			
			int widthSpace = (int)gridService.GetXOrigin();
			int heightSpace = (int)gridService.GetZOrigin();
			
			// The target arrives in map coordinates and is moved into grid space to match the
			// board indices.
			targetX = targetX - widthSpace;
			targetY = targetY - heightSpace;

            answerPosX = -1;
            answerPosY = -1;

            int x1,y1,xy,dist;

            // x2 and y2 are the offsets from a window's first to last cell, margin included: sizeX
            // 3 with buildSpace 1 gives 3 - 1 + 2 = 4, a 5-wide window.
            int x2 = sizeX - 1 + buildSpace * 2;        //뒷길이
            int y2 = sizeY - 1 + buildSpace * 2;
            // Limits the window's start so its last cell stays below the saved maximum.
            int maxI = findEmptyMaxX - sizeX + 1 - buildSpace * 2;
            int maxJ = findEmptyMaxY - sizeY + 1 - buildSpace * 2;
            int buildAreaSize = (sizeX + buildSpace * 2) * (sizeY + buildSpace * 2);
            float closeDist = 9999999.0f;


            for(i = findEmptyMinX;i < maxI;++i)
            {
                for(j = findEmptyMinY;j < maxJ; ++j)
                {
                    // dist - x1 - y1 + xy is the count of usable cells in the window; terms
                    // reaching before the saved minimum are 0, since the board's sums start there.
                    dist=emptyBoard[i + x2, j + y2];
                    y1=(j==findEmptyMinY?0:emptyBoard[i + x2, j - 1]);
                    x1=(i==findEmptyMinX?0:emptyBoard[i - 1, j + y2]);
                    xy=((i==findEmptyMinX||j==findEmptyMinY)?0:emptyBoard[i - 1, j - 1]);
                    // The window fits only if every cell in it is usable.
                    if (buildAreaSize == (dist - x1 - y1 + xy))
                    {
                        if (targetRange == false)
                        {
                            // The reported position skips the margin, so it is the building's own
                            // top-left cell in map coordinates.
                            answerPosX = (short)i + firstGridPosX + buildSpace;
                            answerPosY = (short)j + firstGridPosY + buildSpace;
                            return;
                        }
                        else
                        {
                            // Squared distance in grid cells from the target to the window centre,
                            // using integer halves of x2 and y2.
                            float tempDist = ((targetX - (i + x2 / 2)) * (targetX - (i + x2 / 2))) + ((targetY - (j + y2 / 2)) * (targetY - (j + y2 / 2)));
                            // randomRadious is compared against squared distances. With closeDist
                            // 100 and randomRadious 20: 70 is taken outright; 90 or even 115 is
                            // taken with a randomRate percent chance, which can raise closeDist;
                            // 130 is rejected.
                            if (tempDist - closeDist < -randomRadious)
                            {
                                closeDist = tempDist;
                                answerPosX = (short)i + firstGridPosX + buildSpace;
                                answerPosY = (short)j + firstGridPosY + buildSpace;
                            }
                            else if (tempDist - closeDist < randomRadious)
                            {
                                if (battleRoom.simRandom.Range(0, 100) < randomRate)
                                {
                                    closeDist = tempDist;
                                    answerPosX = (short)i + firstGridPosX + buildSpace;
                                    answerPosY = (short)j + firstGridPosY + buildSpace;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adds the map-coordinate top-left of every grid position where a plain sizeX by sizeY
        /// area fits. It reads the board from index 0, so the board must have been filled over the
        /// whole grid. Dictionary.Add throws if a point is already a key, so the dictionary must
        /// not already hold these points.
        /// </summary>
        public void GetPvPEmptyPos(Dictionary<Point, bool> availableList,int sizeX, int sizeY)
        {
            int x1,y1,xy,i,j,dist;
            Point target;
            int size = gridService.GetSize();
            int x2 = sizeX - 1;        //뒷길이
            int y2 = sizeY - 1;
            int maxI = size - sizeX + 1;
            int maxJ = size - sizeY + 1;
            int buildAreaSize = sizeX * sizeY;


            for(i = 0; i < maxI; ++i)
            {
                for(j = 0; j < maxJ; ++j)
                {
                    // Same rectangle sum as above, with the board origin fixed at 0.
                    dist=emptyBoard[i + x2, j + y2];
                    y1=(j==0?0:emptyBoard[i + x2, j - 1]);
                    x1=(i==0?0:emptyBoard[i - 1, j + y2]);
                    xy=((i==0||j==0)?0:emptyBoard[i - 1, j - 1]);
                    if (buildAreaSize == (dist-x1-y1+xy))
                    {
                        target.x = (short)(i + firstGridPosX);
                        target.y = (short)(j + firstGridPosY);

                        availableList.Add(target, true);
                    }
                }
            }
        }

        /// <summary>
        /// Collects every fitting top-left the same way and picks one with simRandom; randomPnt
        /// stays (-1, -1) when nothing fits.
        /// </summary>
        public void GetPvPEmptyRandomPos(int sizeX, int sizeY,out Point randomPnt)
        {
            randomPnt.x = -1;
            randomPnt.y = -1;

            // Clears the shared scratch list so results from an earlier call do not leak in.
            availableList.Clear();

            int x1, y1, x2, y2, xy, i, j, dist;
            Point target;
            int size = gridService.GetSize();
            x2 = sizeX - 1;        //뒷길이
            y2 = sizeY - 1;
            int maxI = size - sizeX + 1;
            int maxJ = size - sizeY + 1;
            int buildAreaSize = sizeX * sizeY;


            for (i = 0; i < maxI; ++i)
            {
                for (j = 0; j < maxJ; ++j)
                {
                    dist = emptyBoard[i + x2, j + y2];
                    y1 = (j == 0 ? 0 : emptyBoard[i + x2, j - 1]);
                    x1 = (i == 0 ? 0 : emptyBoard[i - 1, j + y2]);
                    xy = ((i == 0 || j == 0) ? 0 : emptyBoard[i - 1, j - 1]);
                    if (buildAreaSize == (dist - x1 - y1 + xy))
                    {
                        target.x = (short)(i + firstGridPosX);
                        target.y = (short)(j + firstGridPosY);

                        availableList.Add(target);
                    }
                }
            }

            if (availableList.Count>0)
            {
                // The index range is 0 to Count - 1 as passed to simRandom.Range; which ends are
                // reachable depends on that method.
                int rand = battleRoom.simRandom.Range(0, availableList.Count - 1);
                randomPnt = availableList[rand];
            }
        }

        /// <summary>
        /// Both outputs use the same value because the map is square; mapSize 129 gives 64.
        /// </summary>
        public void GetMapCenter(out int sizeX, out int sizeY)
        {
            sizeX = mapSize / 2;
            sizeY = mapSize / 2;
        }

        /// <summary>
        /// Null cells are reported as outside; the check is flag value 13, the same value used by
        /// IsUnitInCastle and closeFunc_closeOutSide.
        /// </summary>
        public bool IsCellInCastle(GridCell _cell)
        {
            const ushort flag = 13;
            if (_cell == null)
            {
                return false;
            }
            return _cell.GetFlagMask(flag);
        }

        /// <summary>
        /// Dead units and units without a grid cell count as outside.
        /// </summary>
        public bool IsUnitInCastle(BattleUnit _unit)
        {
            const ushort flag = 13;
            GridCell cell = _unit.GetGridCell();
            if (GameDef.IsTargetDead(_unit) || cell == null)
            {
                return false;
            }
            return cell.GetFlagMask(flag);
        }

		/// <summary>
		/// True once any wall-floor cell has been indexed by a load.
		/// </summary>
		public bool IsWallInMap()
		{
			List<MapCell> cellList = GetCellListByATB(MapCell.eCELLATB.CELLATB_WALLFLOOR);
			if (cellList == null || cellList.Count == 0)
				return false;

			return true;
		}

		/// <summary>
		/// True if the load found any flag 128 cell.
		/// </summary>
		public bool IsWarpInMap()
		{
			if (warpList == null || warpList.Count == 0)
				return false;

			return true;
		}

		/// <summary>
		/// Returns the live list held in the index, not a copy, or null if no cell with that
		/// attribute was indexed.
		/// </summary>
		public List<MapCell> GetCellListByATB(MapCell.eCELLATB atb)
		{
			if (!atbCellList.ContainsKey(atb))
				return null;

			return atbCellList[atb];
		}

		/// <summary>
		/// Euclidean distance in cells, so cells (0,0) and (3,4) are 5 apart; a null cell gives 0.
		/// </summary>
		public double Distance(MapCell src, MapCell target)
		{
			if (src == null || target == null)
				return 0;

			int dx = target.X - src.X;
			int dy = target.Y - src.Y;

			return Mathd.Sqrt(dx*dx + dy*dy);
		}
        // 건물짓기 전용 함수
        public bool closeFunc_Wall_Ignore(GridCell cell, int size)
        {
            if (cell == null)
            {
                return false;
            }

            int x = cell.coord.x;
            int y = cell.coord.y;

            // The closeFunc_ checks cover a size by size square of grid cells around the given
            // cell; starting at coord - (size-1)/2 centres odd sizes (3 spans -1..+1), while even
            // sizes reach one further on the positive side (4 spans -1..+2).
            x -= ((size - 1) / 2);
            y -= ((size - 1) / 2);

            for (int i = 0; i < size; ++i)
            {
                for (int j = 0; j < size; ++j)
                {
                    GridCell nextCell = gridService.GetCell(x + i, y + j);
                    if (nextCell == null || nextCell.weight > 1)
                    {
                        return false;
                    }

                    // The first cell in scan order with flag 8 and without flag 128 returns true;
                    // a missing or heavy cell met earlier in the scan returns false, so the result
                    // depends on scan order.
                    if (nextCell.GetFlagMask(8) == true && nextCell.GetFlagMask(128) == false)
                    {
                        return true;
                    }

                }
            }
            
            return false;
        }

        /// <summary>
        /// Passes only if every cell exists, has weight at most 1, is navigable, lies within 0.5 of
        /// the centre cell's height, and holds no agent of UnitType.Unit.
        /// </summary>
        public bool closeFunc_isWeight(GridCell cell, int size)
        {
            if (cell == null)
            {
                return false;
            }

            int x = cell.coord.x;
            int y = cell.coord.y;

            x -= ((size - 1) / 2);
            y -= ((size - 1) / 2);
            float height = cell.height;
            for (int i = 0; i < size; ++i)
            {
                for (int j = 0; j < size; ++j)
                {
                    GridCell nextCell = gridService.GetCell(x + i, y + j);
                    if (nextCell == null || nextCell.weight > 1 || nextCell.isNavigable == false ||
                        Mathd.Abs((double)(height - nextCell.height)) > 0.5)
                    {
                        return false;
                    }

                    if (nextCell.cellAgentList.Count > 0)
                    {
                        for (int k = 0; k < nextCell.cellAgentList.Count; ++k)
                        {
                            if (nextCell.cellAgentList[k].UnitType == UnitType.Unit)
                            {
                                return false;
                            }
                        }
                    }

                }
            }

            return true;
        }

        /// <summary>
        /// Passes only if every cell in the square exists, has weight at most 1 and is navigable;
        /// agents and height are not checked.
        /// </summary>
        public bool closeFunc_isNavigable(GridCell cell, int size)
        {
            if (cell == null)
            {
                return false;
            }

            int x = cell.coord.x;
            int y = cell.coord.y;

            x -= ((size - 1) / 2);
            y -= ((size - 1) / 2);

            for (int i = 0; i < size; ++i)
            {
                for (int j = 0; j < size; ++j)
                {
                    GridCell nextCell = gridService.GetCell(x + i, y + j);
                    if (nextCell == null)
                    {
                        return false;
                    }

                    if (nextCell.weight > 1 || nextCell.isNavigable == false)
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Like closeFunc_isWeight, but stricter about agents: any agent other than UnitType.Air
        /// fails the square.
        /// </summary>
        public bool closeFunc_isNavigableNoUnit(GridCell cell, int size)
        {
            if (cell == null)
            {
                return false;
            }

            int x = cell.coord.x;
            int y = cell.coord.y;

            x -= ((size - 1) / 2);
            y -= ((size - 1) / 2);

            float height = cell.height;

            for (int i = 0; i < size; ++i)
            {
                for (int j = 0; j < size; ++j)
                {
                    GridCell nextCell = gridService.GetCell(x + i, y + j);
                    if (nextCell == null)
                    {
                        return false;
                    }

                    if (nextCell.weight > 1 || nextCell.isNavigable == false ||
                        Mathd.Abs((double)(height - nextCell.height)) > 0.5)
                    {
                        return false;
                    }

                    // Air agents are skipped; the first non-air agent returns false.
                    if (nextCell.cellAgentList.Count > 0)
                    {
                        for (int k = 0; k < nextCell.cellAgentList.Count; ++k)
                        {
                            if (nextCell.cellAgentList[k].UnitType == UnitType.Air)
                            {
                                continue;
                            }

                            return false;
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Passes if every cell exists and no cell holds an agent of UnitType.Air; walkability is
        /// not checked.
        /// </summary>
        public bool closeFunc_isNoAir(GridCell cell, int size)
        {
            if (cell == null)
            {
                return false;
            }

            int x = cell.coord.x;
            int y = cell.coord.y;

            x -= ((size - 1) / 2);
            y -= ((size - 1) / 2);

            for (int i = 0; i < size; ++i)
            {
                for (int j = 0; j < size; ++j)
                {
                    GridCell nextCell = gridService.GetCell(x + i, y + j);
                    if (nextCell == null)
                    {
                        return false;
                    }

                    if (nextCell.cellAgentList.Count > 0)
                    {
                        for (int k = 0; k < nextCell.cellAgentList.Count; ++k)
                        {
                            if (nextCell.cellAgentList[k].UnitType == UnitType.Air)
                            {
                                return false;
                            }
                        }
                    }
                }
            }

            return true;
        }

		/// <summary>
		/// Returns true as soon as one cell in the square lacks flag 13 and has weight exactly 1; a
		/// missing cell met earlier in the scan returns false.
		/// </summary>
		public bool closeFunc_closeOutSide(GridCell cell, int size)
		{
			if (cell == null)
			{
				return false;
			}

            const ushort flag = 13;

			int x = cell.coord.x;
			int y = cell.coord.y;

			x -= ((size - 1) / 2);
			y -= ((size - 1) / 2);

			for (int i = 0; i < size; ++i)
			{
				for (int j = 0; j < size; ++j)
				{
					GridCell nextCell = gridService.GetCell(x + i, y + j);
					if (nextCell == null )
					{
						return false;
					}

					if (nextCell.GetFlagMask(flag) == false && nextCell.weight == 1 )
					{
						return true;
					}
				}
			}

			return false;
		}

        /// <summary>
        /// Signature shared by all closeFunc_ methods so GetCloseATBPoint can take any of them.
        /// </summary>
        public delegate bool CLOSEFUNCTOR(GridCell cell, int size);

        /// <summary>
        /// Queue entry for the breadth-first search; depth is the step count from the start.
        /// </summary>
        struct quePoint
        {
            public int x; public int y; public int depth;
        }
		// 특정 조건을 만족할 때까지 탐색
		public bool GetCloseATBPoint(Vector3d _pos, int depth, int size, out Point answer, CLOSEFUNCTOR closeFunc)
		{
			answer.x = -1;
			answer.y = -1;

			Point _point;
			// Converts a world position to grid coordinates and fails without searching when the
			// position is off the grid.
			if (gridService.GetGridCoord(_pos, out _point) == false)
				return false;

			return GetCloseATBPoint(_point, depth, size, out answer, closeFunc);
		}

        /// <summary>
        /// Breadth-first search over the four grid neighbours, up to depth steps from pos,
        /// returning the first cell accepted by closeFunc. The match is the one with the fewest
        /// steps, ties decided by the order of dir. Cells with no grid cell are neither tested nor
        /// expanded, so the search cannot pass through them.
        /// </summary>
        public bool GetCloseATBPoint(Point pos, int depth, int size, out Point answer, CLOSEFUNCTOR closeFunc)
        {
            // x, y
            int[,] dir = { { 0, 1}, { 0, -1}, { 1, 0}, { -1, 0} };

            answer.x = -1;
            answer.y = -1;

            quePoint q;
            q.x = 0;
            q.y = 0;
            q.depth = 0;

            quePoint temp;
            temp.x = 0;
            temp.y = 0;
            temp.depth = 0;

            int mapSize = gridService.GetSize();

            // edge and right are the grid coordinates of the visited array's [0,0]; with at most
            // depth steps every reached cell lies within depth of pos on each axis, so the
            // (2*depth+1) square array never overflows.
            int edge = pos.x - depth;
            int right = pos.y - depth;

            // The capacity is only a starting size; the queue grows as needed.
            Queue<quePoint> que = new Queue<quePoint>(depth * depth);

			//탐색 영역 2차원 배열
            bool[,] visited = new bool[(depth * 2)+1, (depth * 2)+1];

            q.x = pos.x;
            q.y = pos.y;
            que.Enqueue(q);
            
            while (que.Count > 0)
            {
                q = que.Dequeue();

                GridCell cell = gridService.GetCell(q.x, q.y);

                if (cell == null)
                {
                    continue;
                }

                // Each dequeued cell is tested before the depth limit, so cells exactly depth
                // steps away are still checked.
                if ( closeFunc(cell, size)==true )
                {
                    answer.x = (short)q.x;
                    answer.y = (short)q.y;
                    return true;
                }

                // Cells at the depth limit are tested but not expanded.
                if (q.depth >= depth)
                {
                    continue;
                }

                for (int i = 0; i < 4; ++i )
                {
                    temp.x = q.x + dir[i,0];
                    temp.y = q.y + dir[i,1];
                    temp.depth = q.depth + 1;
                    
                    // Bounds use the grid size, so neighbours outside the grid are never queued.
                    if (temp.x < 0 || temp.x >= mapSize || temp.y < 0 || temp.y >= mapSize)
                    {
                        continue;
                    }

                    // Marking on enqueue keeps each neighbour from being queued twice; the start
                    // cell itself is not marked.
                    if (visited[temp.x - edge, temp.y - right] == false)
                    {
                        visited[temp.x - edge, temp.y - right] = true;
                        que.Enqueue(temp);
                    }
                }
            }
            
            // Reached when no cell within depth steps passes; answer remains (-1, -1).
            return false;
        }
    }
}
