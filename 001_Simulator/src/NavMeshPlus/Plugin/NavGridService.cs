/*
 * NavGridMain is a static front over one shared NavGridService. The service keeps named GridCells
 * maps, and all queries run against the current one. World positions become grid Points through
 * the current map's GetGridCoord, and cells are indexed with the row (from z) before the column
 * (from x). A map must first be registered with AddContext or AddContext4Server. Several queries
 * return a default value when no map is current, while others use it directly. Search-based checks
 * first hand the current map to the shared NavGridSearch. Path requests wait in a queue that
 * UpdateRequestProcess drains under a per-call token budget.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Simulator;
namespace NavMeshPlus.Plugin
{
    /// <summary>
    /// Pairs an obstacle's id with its grid cell; Get1stObstacle fills it in.
    /// </summary>
    public struct ObstacleInfo
    {
        public int battleID;
        public Point pntCell;
        public ObstacleInfo(int bid, Point pnt)
        {
            this.battleID=bid;
            this.pntCell=pnt;
        }
    }
    public static class NavGridMain
    {
        
        /// <summary>
        /// Every static call goes to this single instance, which is created when the class is first
        /// used.
        /// </summary>
        private static NavGridService ngService = new NavGridService();
        public static NavGridService GetService()
        {
            return ngService;
        }
		/// <summary>
		/// Returns null until a map has been registered.
		/// </summary>
		public static GridCells GetContext()
		{
			if (ngService == null || ngService.curContext == null)
				return null;

			return ngService.curContext;
		}
        public static int GetRequirePathCnt()
        {
            return ngService.GetRequestFindPathCount();
        }
        public static void SetLimitPathFindToken(int num)
        {
            ngService.SetLimitPathFindToken(num);
        }

		public static GridCell GetCell(Vector3d pos)
		{
			return ngService.GetCell(pos);
		}

		public static GridCell GetCell(Vector3 pos)
		{
			return ngService.GetCell(pos);
		}

        public static GridCell GetCell(int x, int z)
        {
            return ngService.GetCell(x, z);
        }

        public static Vector3d GetCenterWorldPos()
        {
            return ngService.GetCenterWorldPos();
        }

        public static int GetSize()
        {
            return ngService.GetSize();
        }

        public static double GetXOrigin()
        {
            return ngService.GetXOrigin();
        }

        public static double GetZOrigin()
        {
            return ngService.GetZOrigin();
        }

        public static bool IsNavigable(Vector3d pos)
        {
            return ngService.IsNavigable(pos);
        }

        public static bool GetGridCoord(Vector3d pos, out Point pnt)
        {
            return ngService.GetGridCoord(pos, out pnt);
        }

        public static void AddContext(string sid, GridCells context, int expectedSearchDepth)
        {
            ngService.AddContext(sid, context, expectedSearchDepth);
        }

        public static bool SwitchContext(string sid)
        {
            return ngService.SwitchContext(sid);
        }

        /// <summary>
        /// This front always passes -1 as the team id.
        /// </summary>
        public static void EnableObstacle(double x, double z, bool onOff, int battleid
            , byte weight)
        {
            ngService.EnableObstacle(x, z, onOff, battleid, -1, weight);
        }

        public static void ClearTemporalReturnValueBuffers()
        {
            ngService.ClearTemporalReturnValueBuffers();
        }

        public static void FillPath(System.Collections.Generic.Stack<Vector3d> detours)
        {
            ngService.FillPath(detours);
        }

        public static bool IsFowardBlocked(Vector3d pos, Vector3d foward, double fowardDist)
        {
            return ngService.IsFowardBlocked(pos, foward, fowardDist);
        }

        public static int CountObstacles(Vector3d beg, Vector3d end)
        {
            return ngService.CountObstacles(beg, end);
        }
        /// <summary>
        /// The answer depends on state left in the searcher by earlier searcher calls, not on new
        /// input.
        /// </summary>
        public static bool Get1stObstacle(ref ObstacleInfo obstacle)
        {
            return ngService.Get1stObstacle(ref obstacle);
        }

        public static int CountObstacles(Point beg, Point end)
        {
            return ngService.CountObstacles(beg, end);
        }

        public static Vector3d GetWorldPosition(Point pnt)
        {
            return ngService.GetWorldPosition(pnt);
        }

        public static void SetWeight(Point pnt,byte weight)
        {
            ngService.SetWeight(pnt, weight);
        }

        public static bool CanGo(Vector3d posStart, Vector3d posTarget)
        {
            return ngService.CanGo(posStart, posTarget);
        }
    }


    public class NavGridService
    {


        /// <summary>
        /// Registered maps by string id; curContext points to one of them.
        /// </summary>
        internal Dictionary<string, GridCells> contexts = new Dictionary<string, GridCells>();
        internal NavGridSearch navGridSearcher = new NavGridSearch();
        internal List<INavAgent> navAgentList = new List<INavAgent>();

        /// <summary>
        /// First-in, first-out list of agents waiting for a path search, drained by
        /// UpdateRequestProcess.
        /// </summary>
        private Queue<INavAgent> reqFPQ = new Queue<INavAgent>();
        /// <summary>
        /// Token budget per UpdateRequestProcess call; it defaults to 1 and is changed by
        /// SetLimitPathFindToken.
        /// </summary>
        private int LIMIT_TOKEN_PER_SIMFRRAME = 1;


		internal GridCells curContext { get; private set; }

        public bool isMapExist { get { return curContext != null; } }

        /// <summary>
        /// Requires a current map. It regenerates that map's hash key and returns it.
        /// </summary>
        public int GenHashKeyGridCells() {
            curContext.GenHashKeyGridCells();
            return curContext.hashKey;
        }
        public void AddNavAgent(INavAgent _agent)
        {
            if (_agent == null)
            {
                return;
            }

            navAgentList.Add(_agent);
        }

        /// <summary>
        /// Both null agents and agents whose Cell is null are left in the list.
        /// </summary>
        public void RemoveNavAgent(INavAgent _agent)
        {
            if ((_agent == null) || (_agent.Cell == null))
            {
                return;
            }

            navAgentList.Remove(_agent);
        }

        public void ClearNavAgent()
        {
            navAgentList.Clear();
        }

        /// <summary>
        /// The point's y (from world z) is the row index and its x the column, so the indexer is
        /// read as [y, x].
        /// </summary>
        public GridCell GetCell(Vector3d pos)
        {
			if (curContext == null) return null;
            Point pnt;
            if (curContext.GetGridCoord(pos.x, pos.z, out pnt))
            {
                return curContext[pnt.y, pnt.x];
            }
            return null;
        }

		public GridCell GetCell(Vector3 pos)
		{
			if (curContext == null) return null;
			Point pnt;
			if (curContext.GetGridCoord((double)pos.x, (double)pos.z, out pnt))
			{
				return curContext[pnt.y, pnt.x];
			}
			return null;
		}

		/// <summary>
		/// No coordinate conversion: x and z are already grid indices and are passed as [z, x].
		/// </summary>
		public GridCell GetCell(int x, int z)
		{
			if (curContext == null) return null;
			return curContext[z, x];
		}

		/// <summary>
		/// Returns 0 both with no map and off-grid, so those cases look the same as a real height
		/// of 0.
		/// </summary>
		public double GetHeight(Vector3d pos)
		{
			var cell = GetCell(pos);

			if (cell == null) return 0D;

			return cell.height;
		}

		public Vector3d GetCenterWorldPos()
        {
			if (curContext == null) return Vector3d.zero;
			return curContext.GetWorldCenterPosition();
        }

        public int GetSize()
        {
            // -1 is the sentinel for "no map" here and in the two origin getters below.
            if (curContext == null) return -1;
            return curContext.gridSize;
        }

        public double GetXOrigin()
        {
            if (curContext == null) return -1;
            return curContext.xOrigin;
        }

        public double GetZOrigin()
        {
            if (curContext == null) return -1;
            return curContext.zOrigin;
        }


        public bool IsNavigable(Vector3d pos)
        {
			if (curContext == null) return false;
			Point pnt;
			if (curContext.GetGridCoord(pos.x, pos.z, out pnt))
			{
				return curContext[pnt.y, pnt.x].isNavigable;
			}
			return false;
        }

        /// <summary>
        /// pnt is preset to (-1, -1) so the out value is defined even when there is no map.
        /// </summary>
        public bool GetGridCoord(Vector3d pos, out Point pnt)
        {
            pnt = new Point(-1, -1);
			if (curContext != null)
            return curContext.GetGridCoord( pos.x, pos.z, out pnt);
            return false;
        }
        /// <summary>
        /// The second coordinate goes into GetGridCoord's z slot, despite the name posY.
        /// </summary>
        public bool GetGridCoord(double posX, double posY, out Point pnt)
        {
            pnt = new Point(-1, -1);
            if (curContext != null)
                return curContext.GetGridCoord(posX, posY, out pnt);
            return false;
        }

        /// <summary>
        /// Null or empty ids are ignored. An existing id is overwritten with a warning. The map
        /// becomes current before the searcher pool is sized for it and before Initialize1stLoad
        /// runs. Any queued path requests are then discarded, so requests made against the previous
        /// map are dropped.
        /// </summary>
        public void AddContext(string sid, GridCells context , int expectedSerchDepth)
        {
            if (string.IsNullOrEmpty(sid))
            {
                return;
            }

            if (contexts.ContainsKey(sid))
            {
                MPLOG.LogWarning(string.Format("NavGridMain.AddContext({0}) is already exist. This operation overwrite old data.", sid));
            }

			curContext = contexts[sid] = context;
            navGridSearcher.InitailzePoolSize(expectedSerchDepth, curContext);
			curContext.Initialize1stLoad(false);
            ResetFindPathList();

        }

        /// <summary>
        /// Only changes the current map. It does not resize the searcher pool or clear queued
        /// requests. An unknown id returns false and keeps the old map.
        /// </summary>
        public bool SwitchContext(string sid)
        {

            if (string.IsNullOrEmpty(sid))
            {
                return false;
            }

            if (contexts.ContainsKey(sid))
            {
                curContext = contexts[sid];
                return true;
            }
            return false;
        }

        /// <summary>
        /// Builds a new GridCells filled by Clone from the cached map, rather than using the cached
        /// instance. It registers it as "default" with search depth 16, replacing any earlier
        /// "default".
        /// </summary>
        public void AddContext4Server(short mapUnique)
        {
            var oriGC = GridMapCache.GetGridMap(mapUnique);
            if(oriGC == null)
            {
                MPLOG.LogError(string.Format("Error! GridMapCache.GetGridMap({0}) return null!", mapUnique));
                return;
            }
            curContext = new GridCells();
            curContext.Clone( ref oriGC);
            AddContext("default", curContext, 16);
        }


        /// <summary>
        /// Turning off resets only the obstacle id to -1; the team id is still passed through.
        /// </summary>
        public void EnableObstacleBrricade(double x, double z, bool onOff, int obstacleId, int teamID,
            byte weight)
        {
            if (curContext != null)
            {
                if (!onOff) {
                    obstacleId = -1;
                }
                curContext.EnableObstacleBarricade(x, z, onOff, obstacleId, teamID, weight);
            }
        }

        /// <summary>
        /// Turning off resets both the obstacle id and the team id to -1 before the map is updated.
        /// </summary>
        public void EnableObstacle(double x, double z, bool onOff, int obstacleId, int teamID,
            byte weight)
        {
			if (curContext != null)
			{
				if (!onOff) {
					obstacleId = -1;
					teamID = -1;
				}
				curContext.EnableObstacle(x, z, onOff, obstacleId, teamID, weight);
			}
        }

        public void ClearTemporalReturnValueBuffers()
        {
			navGridSearcher.ClearTemporalReturnValueBuffers();
        }


        public void SetLimitPathFindToken(int num) { LIMIT_TOKEN_PER_SIMFRRAME = num; }
        public int GetRequestFindPathCount()
        {
            return reqFPQ.Count;
        }
        public void RequestFindPath(INavAgent agent)
        {
            reqFPQ.Enqueue(agent);
        }

        public void ResetFindPathList()
        {
            reqFPQ.Clear();
        }

        /// <summary>
        /// Dequeues agents while tokens used are below the limit, so the last agent may overshoot
        /// it. With limit 3 and agents costing 2 each: 0 &lt; 3 takes the first (total 2), 2 &lt; 3
        /// takes the second (total 4), then it stops.
        /// </summary>
        public void UpdateRequestProcess()
        {
            int curSimFrameToken =0;

            while (curSimFrameToken < LIMIT_TOKEN_PER_SIMFRRAME && reqFPQ.Count > 0)
            {
                INavAgent curAgent = reqFPQ.Dequeue();
                curSimFrameToken += curAgent.PathFindToken();
            }

        }
        /// <summary>
        /// Returns false with no map or when either end is off-grid. When both ends share a cell it
        /// returns true without searching.
        /// </summary>
        public bool FindPathBlindly(Vector3d pos, Vector3d target, int limitDepth, AgentSearchAlgorithm aalgo, INavAgent agent)
        {
            if (curContext == null)
            {
                return false;
            }

            navGridSearcher.SetContext(curContext);

            Point pntStart;
            Point pntEnd = new Point(0, 0);

            if ((!curContext.GetGridCoord(pos.x, pos.z, out pntStart)) ||
                (!curContext.GetGridCoord(target.x, target.z, out pntEnd)))
            {
                return false;
            }

            if (pntStart == pntEnd)
            {
                return true;
            }
            
            return navGridSearcher.GetDetourBlindly(pntStart, pntEnd, limitDepth, aalgo, agent);
        }

        public void FillPath(System.Collections.Generic.Stack<Vector3d> detours)
        {
            navGridSearcher.FillPath(detours);
        }
        /// <summary>
        /// Bridges Unity Vector3 stacks to the Vector3d search. Enumerating a Stack yields the top
        /// first, and pushing the list back from last to first restores the same order. For
        /// example, top A then B gives list [A, B]; pushing B then A leaves A on top again.
        /// </summary>
        public void FillPath(System.Collections.Generic.Stack<Vector3> detours)
        {
            System.Collections.Generic.Stack<Vector3d> vecStackBuf = new System.Collections.Generic.Stack<Vector3d>();
            System.Collections.Generic.List<Vector3d> vecListConver = new List<Vector3d>();
            // 변환
            foreach (Vector3 v in detours)
            {
                vecListConver.Add(Vector3d.Convert(v));
            }
            for (int i = vecListConver.Count - 1; i >= 0; --i)
            {
                vecStackBuf.Push(vecListConver[i]);
            }
            // Convert End
            
            navGridSearcher.FillPath(vecStackBuf);
            // The caller's stack is emptied and refilled from the searcher's result in the same
            // order.
            detours.Clear();
            vecListConver.Clear();
            // 변환
            foreach (Vector3d v in vecStackBuf)
            {
                vecListConver.Add(v);
            }
            for (int i = vecListConver.Count - 1; i >= 0; --i)
            {
                detours.Push(vecListConver[i].unityVector3);
            }
            //Convert End 
        }


        /// <summary>
        /// These pass-through calls use the current map directly, so one must already be
        /// registered.
        /// </summary>
        public bool CanGo(Vector3d start, Vector3d target)
        {
            return curContext.CanGo(start, target);
        }

        public Vector3d FindAttackablePosition(Vector3d start, Vector3d target, INavAgent agent, bool isMelee, double range)
        {
            return curContext.AdjustFinalPosition(start, target, agent);
        }

        public Vector3d AdjustDestinationPosition(Vector3d start, Vector3d target, INavAgent agent)
        {
            return curContext.AdjustFinalPosition(start, target, agent);
        }

        public Vector3d AdjustMovePosition(Vector3d start, Vector3d target, Vector3d goalPos, INavAgent agent)
        {
            return curContext.AdjustNextMovePosition(start, target, goalPos, agent);
        }

        public Vector3d AdjustMovePosition(Vector3 _start, Vector3 _target, Vector3 _goalPos, INavAgent agent)
        {
            Vector3d start = Vector3d.Convert(_start);
            Vector3d target = Vector3d.Convert(_target);
            Vector3d goalPos = Vector3d.Convert(_goalPos);

            return curContext.AdjustNextMovePosition(start, target, goalPos, agent);
        }

        public Vector3d AdjustMovePositionObstacle(Vector3d start, Vector3d target)
        {
            return curContext.AdjustNextMovePositionObstacle(start, target);
        }
        public Vector3d AdjustNextMovePositionWithSize(Vector3d start, Vector3d target, Vector3d goalPos, INavAgent agent)
        {
            return curContext.AdjustNextMovePositionWithSize(start, target, goalPos,agent);
        }

        /// <summary>
        /// Returns false, not blocked, when either point lies off the grid.
        /// </summary>
        public bool IsFowardBlocked(Vector3d pos, Vector3d target, double fowardDist)
        {
            navGridSearcher.SetContext(curContext);
            Point pntStart, pntEnd;
            if ((curContext.GetGridCoord(pos.x, pos.z, out pntStart)) &&
                (curContext.GetGridCoord(target.x, target.z, out pntEnd)))
            {
                return navGridSearcher.IsFowardBlocked(pntStart, pntEnd, fowardDist);
            }
            return false;
        }

        /// <summary>
        /// The target point is built only to confirm it lies on the grid. The searcher receives the
        /// start cell, the distance and dir, with dir passed by reference.
        /// </summary>
        public bool IsFlyFowardBlocked(Vector3d pos, double fowardDist, ref Vector3d dir)
        {
            Point pntStart, pntEnd;
            Vector3d target = pos + dir * fowardDist;
            navGridSearcher.SetContext(curContext);
            
            if ((curContext.GetGridCoord(pos.x, pos.z, out pntStart)) &&
                (curContext.GetGridCoord(target.x, target.z, out pntEnd)))
            {
                return navGridSearcher.IsFlyFowardBlocked(pntStart, fowardDist, ref dir);
            }

            return false;
        }

        public bool IsBlocked(Vector3d pos, double fowardDist, ref Vector3d dir, INavAgent agent)
        {
            Point pntStart, pntEnd;
            Vector3d target = pos + dir * fowardDist;

            // The target is rounded by SyncData.Round3 before it is mapped to a cell, so the
            // on-grid check uses the rounded point.
            SyncData.Round3(ref target);
            
            navGridSearcher.SetContext(curContext);
            if ((curContext.GetGridCoord(pos.x, pos.z, out pntStart)) &&
                (curContext.GetGridCoord(target.x, target.z, out pntEnd)))
            {
                return navGridSearcher.IsBlocked(pntStart, fowardDist, ref dir, agent);
            }

            return false;
        }

        /// <summary>
        /// Returns 0 when either end is off the grid.
        /// </summary>
        public int CountObstacles(Vector3d beg, Vector3d end)
        {
            int cnt = 0;
            navGridSearcher.SetContext(curContext);

            Point pntBeg, pntEnd;
            if ((curContext.GetGridCoord(beg.x, beg.z, out pntBeg)) && (curContext.GetGridCoord(end.x, end.z, out pntEnd)))
            {
                cnt = navGridSearcher.CountObstacles(pntBeg, pntEnd);
            }
            return cnt;
        }

        public bool Get1stObstacle(ref ObstacleInfo obstacle, INavAgent agent)
        {
            if(navGridSearcher.safeTargetObstacleCell==null)
            {
                return false;
            }
            // Reads the obstacle id stored on the searcher's recorded cell in the current map.
            Point pnt = navGridSearcher.safeTargetObstacleCell.coord;
            GridCell cellObstacle = curContext[pnt.y, pnt.x];
            obstacle.pntCell = pnt;
            obstacle.battleID = cellObstacle.obstacleID;
            return true;
        }
       
        public bool Get1stObstacle(ref ObstacleInfo obstacle)
        {
            if (navGridSearcher.safeTargetObstacleCell == null)
            {
                return false;
            }
            Point pnt = navGridSearcher.safeTargetObstacleCell.coord;
            GridCell cellObstacle = curContext[pnt.y, pnt.x];
            obstacle.pntCell = pnt;
            obstacle.battleID = cellObstacle.obstacleID;
            return true;
        }

        /// <summary>
        /// Unlike the Vector3d overload, this one does not call SetContext, so it uses whatever map
        /// the searcher last received.
        /// </summary>
        public int CountObstacles(Point beg, Point end)
        {
            return navGridSearcher.CountObstacles(beg, end);
        }

        public Vector3d GetWorldPosition(Point pnt)
        {
            return curContext.GetWorldPosition(pnt.x, pnt.y);
        }

        public void SetWeight(Point pnt, byte weight)
        {
            curContext.SetWeight(pnt, weight);
        }

        public List<Vector3d> SetSimplifyPath(List<Vector3d> pathList)
        {
            return navGridSearcher.SimplifyPath(pathList);
        }

        public bool CanClimb(GridCell from, GridCell to)
        {
            return curContext.CanClimb(from, to);
        }

        public bool CheckAgentCell(GridCell _cell, INavAgent _agent)
        {
            return curContext.CheckAgentCell(_cell, _agent);
        }

        public bool CanGoWidthSize(Vector3d start, Vector3d target, INavAgent _agent, bool ignoreUnit)
        {
            return curContext.CanGoWidthSize(start, target, _agent, ignoreUnit);
        }



    }
}
