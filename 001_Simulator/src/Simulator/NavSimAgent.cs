/*
 * Moves one simulated unit across a NavGridService grid. The constructor registers the agent with
 * the service, the Position setter keeps it listed in the cellAgentList of the grid cells it
 * occupies, and FixedUpdate advances it each tick. Every State_* method except the parameterless
 * State_Move() first checks the dontChangeState lock, sets up its own target data and flags, and
 * stores one Move_* routine in MoveStateFunc, which FixedUpdate then calls with the tick's
 * deltaTime. Routed moves keep waypoints in pathStack, filled by SetDestinationBlindly through the
 * service's search, and CheckNextPath pops each waypoint once it is reached or passed along the
 * facing. Timed motions (jump, stand jump, knockback, stair climb, forced move) keep their own
 * progress fields and hand control back through State_Move() when they finish.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using NavMeshPlus.Plugin;

namespace Simulator
{
    /// <summary>
    /// Both constructors need a NavGridService and a FrameHashLog; every State_* method that gets
    /// past its checks reads fhLogger.active without a null check, so the log must not be null.
    /// </summary>
    public class NavSimAgent : INavAgent
    {
        /// <summary>
        /// Callback signatures: the stop and move callbacks are fired by the State setter, and the
        /// path-find callback is invoked by PathFindToken, which returns its int result unchanged.
        /// </summary>
        public delegate void CALLBACK_STOP();
        public delegate void CALLBACK_MOVE();
        public delegate int CALLBACK_PATHFIND();

        /// <summary>
        /// Shared grid service that supplies cells, path search and collision adjustment, and holds
        /// the registry this agent joins in the constructor and leaves in RemoveNavAgent.
        /// </summary>
        internal NavGridService navService;
        internal FrameHashLog fhLogger = null;

        // Unit State Func Delegate
        private delegate void MoveStateDelegate(double deltaTime);
        /// <summary>
        /// Per-tick movement routine chosen by the last successful State_* call; AwakeInit sets it
        /// to Move_Normal, and FixedUpdate calls it after the stop and path checks.
        /// </summary>
        private MoveStateDelegate MoveStateFunc;

        // Move Options
        private bool dontStopUpdate = false;
        /// <summary>
        /// These flags are rewritten by each State_* call that gets past its lock. dontStopUpdate
        /// lets FixedUpdate keep moving after Stop(). dontUsePathStack makes CheckNextPath and
        /// steeringTarget ignore pathStack. dontCallBackState freezes State and the Position
        /// setter's move detection. dontChangeState makes every State_* call with arguments return
        /// at once.
        /// </summary>
        private bool dontUsePathStack = false;
        private bool dontCallBackState = false;
        private bool dontChangeState = false;

        /// <summary>
        /// This overload sets no position, so Cell stays null. The State setter returns early while
        /// Cell is null, so state keeps its default value. The agent is not added to any
        /// cellAgentList until AgentCellSetting runs.
        /// </summary>
        public NavSimAgent(NavGridService navSrvc, FrameHashLog fhl)
        {
            fhLogger = fhl;
            navService = navSrvc;
            navService.AddNavAgent(this);
            State = ActionState.Stop;
            AwakeInit();
        }

        /// <summary>
        /// Position is assigned before cell, so the setter finds no current Cell and only stores
        /// the coordinate; an off-grid pos is logged and leaves the default position. cell is then
        /// set directly, and listing in cellAgentList is left to AgentCellSetting.
        /// </summary>
        public NavSimAgent(NavGridService navSrvc, Vector3d pos, FrameHashLog fhl)
        {
            fhLogger = fhl;
            navService = navSrvc;
            Position = pos;
            cell = navService.GetCell(pos);
            State = ActionState.Stop;
            navService.AddNavAgent(this);
            AwakeInit();
        }

        // UnitAgent
        public double elapsedTime { get; set; }
        /// <summary>
        /// When true, Move_Normal faces its waypoint directly instead of steering, and may start
        /// State_Jump when the cell just ahead is weighted.
        /// </summary>
        public bool jumpAble { get; set; }

        // MoveSpeed
        private double _speed = 1;
        /// <summary>
        /// Setting speed also recomputes checkMovespeed as speed × 0.003, so 2 gives 0.006. Until
        /// the setter is first used, checkMovespeed stays 0 even though _speed starts at 1, so any
        /// position change counts as movement.
        /// </summary>
        public double speed
        {
            get { return _speed; }
            set
            {
                _speed = value;
                checkMovespeed = _speed * 0.003f;
            }
        }
        /// <summary>
        /// Displacement that a single Position assignment must exceed, per SyncData.IsT1OverT2, for
        /// the agent to be marked as moving.
        /// </summary>
        private double checkMovespeed = 0;
        /// <summary>
        /// elapsedTime of the last qualifying displacement or move order; FixedUpdate sets Stop
        /// once elapsedTime passes this value plus 0.2.
        /// </summary>
        private double lastPositionUpdate;

        // 통합지표 정보
        private int id = 0;         // 전역 카운터 아이디
        private int uid = 0;        // 게임 유닛 아이디
        private int teamId = 0;     // 팀 번호
        private int pathDepth = 0;  // 현재 패스파인드 깊이

        private Vector3d position;
        private ActionState state;
        private double radius;
        /// <summary>
        /// Footprint edge in cells. Values of 1 or less use single-cell bookkeeping in the Position
        /// setter; larger values use ChangeCellAgentList.
        /// </summary>
        private int size;
        private GridCell cell;
        private PathFindType pathFindType;
        private UnitType type;
        /// <summary>
        /// Read through Priority, which reports 0 instead while ignorePriority is set.
        /// </summary>
        private int priority = 0;
        private int ignoreObstacleID = 0;
        private bool useWeightValue = false;
        private int attackRange = 1;
        private bool useIgnoreOption = true;   // 체크시 장애물 처리 다시 계산 (false체크는 기존 로직 사용)
        /// <summary>
        /// Set only by State_StraightIgnoreUnit, and cleared by every other State_* call that gets
        /// past its lock, including State_Move().
        /// </summary>
        private bool ignorePriority = false;


        // 위치 정보
        public int Id { get { return id; } set { id = value; } }
        public int UId { get { return uid; } set { uid = value; } }
        public int TeamId { get { return teamId; } set { teamId = value; } }
        public int PathDepth { get { return pathDepth; } set { pathDepth = value; } }

        public Vector3d Position
        {
            get { return position; }
            // A dead agent takes any value raw, with no cell bookkeeping and no SyncData.Round3.
            // For other states an unchanged value is a no-op. A value with no grid cell is logged
            // and dropped, so position keeps its old value.
            set
            {
                if (state == ActionState.Die) // 사망 상태일 경우 멈춘다.
                {
                    position = value;
                }
                else if (position != value)
                {
                    GridCell new_cell = navService.GetCell(value);
                    if (new_cell == null)
                    {
                        MPLOG.LogError("이동할 수 없는 좌표로 변경됨 [" + Id + "] " + Position + " -> " + value);
                        return;
                    }
                    // A single-cell agent moves from one cellAgentList to the next only when both
                    // cells exist and differ. A larger agent drops its whole old footprint and
                    // adds the new one on every change, even inside the same cell.
                    if (Size <= 1)
                    {
                        if (Cell != null &&
                            new_cell != null &&
                            (Cell != new_cell))
                        {
                            Cell.cellAgentList.Remove(this);
                            new_cell.cellAgentList.Add(this);
                            Cell = new_cell;
                        }
                    }
                    else
                    {
                        ChangeCellAgentList(Cell, Position, Size, false);
                        ChangeCellAgentList(new_cell, value, Size, true);
                        Cell = new_cell;
                    }
                    // The check compares the unrounded new value with the old position. A step
                    // over checkMovespeed refreshes lastPositionUpdate and requests Move, which
                    // fires CallBack_Move if the agent was at Stop and has a Cell.
                    if (!dontCallBackState)
                    {
                        if (SyncData.IsT1OverT2((position - value).magnitude, checkMovespeed))
                        {
                            lastPositionUpdate = elapsedTime;
                            State = ActionState.Move;
                        }
                    }
                    // The stored value goes through SyncData.Round3 after assignment, as the
                    // targets set by the State_* methods do, so equality tests such as
                    // targetPosition == Position in the Move_* routines can hold.
                    position = value;
                    SyncData.Round3(ref position);
                }
            }
        }
        public ActionState State
        {
            get { return state; }
            // While dontCallBackState is set, every assignment is ignored, and a dead agent
            // accepts any value without callbacks. Otherwise a change is ignored when Cell is
            // null. Leaving Stop fires CallBack_Move, entering Stop fires CallBack_Stop, and a
            // change between two non-Stop states fires neither.
            set
            {
                // 상태 변경 불가능
                if (dontCallBackState) return;
                // 상태 변화 여부 확인 후 콜백 처리
                if (state == ActionState.Die) // 사망 상태일 경우 멈춘다.
                {
                    state = value;
                }
                else if (state != value)
                {
                    if (Cell == null) return;
                    if (state == ActionState.Stop)
                    {
                        /* 이동 시작했을 때 발생하는 이벤트가 있으면 등록 */
                        if (CallBack_Move != null)
                        {
                            CallBack_Move();
                        }
                    }
                    else if (value == ActionState.Stop)
                    {
                        /* 정지했을 때 발생하는 이벤트가 있으면 등록 */
                        if (CallBack_Stop != null)
                        {
                            CallBack_Stop();
                        }
                    }
                    state = value;
                }
            }
        }

        /// <summary>
        /// Adds or removes this agent in every cell of a _size × _size square starting at
        /// _cell.coord minus (_size - 1) / 2, with integer division. Size 3 at (10,4) covers x
        /// 9..11 and y 3..5. Size 2 has offset 0 and covers x 10..11 and y 4..5. Cells outside the
        /// grid are skipped, an add skips cells that already list the agent, and size 0 touches
        /// nothing.
        /// </summary>
        private void ChangeCellAgentList(GridCell _cell, Vector3d _pos, int _size, bool bAdd)
        {
            int index_x = _cell.coord.x;
            int index_y = _cell.coord.y;

            index_x -= (_size - 1) / 2;
            index_y -= (_size - 1) / 2;
            for (int i = 0; i < _size; i++)
            {
                for (int j = 0; j < _size; j++)
                {
                    GridCell next_cell = navService.GetCell(index_x + i, index_y + j);
                    if (next_cell == null) continue;
                    if (bAdd)
                    {
                        if (next_cell.cellAgentList.Contains(this) == false)
                        {
                            next_cell.cellAgentList.Add(this);
                        }
                    }
                    else
                    {
                        next_cell.cellAgentList.Remove(this);
                    }
                }
            }
        }


        // 인접거리 정보
        public double Radius { get { return radius; } set { radius = value; } }
        public int Size { get { return size; } set { size = value; } }
        public double SteerRange { get { return steerRange; } set { steerRange = value; } }
        /// <summary>
        /// _SteerMoveDir multiplies this by speed to get the largest turn per tick passed to
        /// RotateTowards; the default 1.75 at speed 2 gives 3.5.
        /// </summary>
        private double steerRange = 1.75f;

        public GridCell Cell { get { return cell; } set { cell = value; } }

        public PathFindType PathType { get { return pathFindType; } set { pathFindType = value; } }
        public UnitType UnitType { get { return type; } set { type = value; } }
        public int Priority { get { return ignorePriority ? 0 : priority; } set { priority = value; } }

        public int IgnoreObstacleID { get { return ignoreObstacleID; } set { ignoreObstacleID = value; } }
        public bool UseWeightValue { get { return useWeightValue; } set { useWeightValue = value; } }
        public bool UseIgnoreOption { get { return useIgnoreOption; } set { useIgnoreOption = value; } }
        public int AttackRange { get { return attackRange; } set { attackRange = value; } }


        // Nav 통합지표 확인
        public bool CheckBlock(GridCell _cell, INavAgent _agent, int type)
        {
            // Delegates unchanged to the service's current context; none of this agent's own
            // fields are consulted.
            return navService.curContext.CheckBlock(_cell, _agent, type);
        }

        // Nav 경로탐색 시스템
        private bool _requestPathFind = false;
        public CALLBACK_PATHFIND callbackPathFind = null;
        /// <summary>
        /// The service calls this for a queued request. It clears the pending flag before the
        /// callback, so a later RequestPathFind can queue again, then returns callbackPathFind's
        /// result. callbackPathFind must be assigned before any request is made.
        /// </summary>
        public int PathFindToken()
        {
            _requestPathFind = false;
            return callbackPathFind();
        }
        /// <summary>
        /// At most one request is pending at a time. Further calls are ignored until PathFindToken
        /// clears _requestPathFind, so Move_Normal and Move_Cell can call this every tick without
        /// queueing duplicates.
        /// </summary>
        public void RequestPathFind()
        {
            if (!_requestPathFind)
            {
                _requestPathFind = true;
                navService.RequestFindPath(this);
            }
        }


        /// <summary>
        /// algorithm and searchDepth are passed to FindPathBlindly on every SetDestinationBlindly
        /// call.
        /// </summary>
        public AgentSearchAlgorithm algorithm = AgentSearchAlgorithm.AStar;
        public int searchDepth = 10;

        #region PathFinding Values

        // 탐색된 경로 stack
        private Stack<Vector3d> pathStack = new Stack<Vector3d>();

        // 시작, 종료 위치
        public Vector3d startPosition { get; private set; }
        /// <summary>
        /// Set by the State_* methods and SetDestinationBlindly. CheckNextPath resets it to zero
        /// when the stack runs empty, and the timed motions set it to zero when they start.
        /// </summary>
        public Vector3d targetPosition { get; private set; }

        // 최종 목적지
        public Vector3d steeringTarget
        {
            // Returns the top waypoint, or targetPosition when the stack is ignored or empty.
            get
            {
                if (dontUsePathStack) return targetPosition;
                if (pathStack.Count == 0) return targetPosition;
                return pathStack.Peek();
            }
        }
        /// <summary>
        /// Current facing, recomputed by the steering helpers and the Move_* routines;
        /// CheckNextPath projects onto it to decide when a waypoint has been passed.
        /// </summary>
        public Vector3d faceDirection { get { return _faceDirection; } }

        private Vector3d _faceDirection;

        // 경로 정보
        public bool hasPath { get { return pathStack.Count > 0; } }
        public string pathInfo
        {
            get
            {
                return string.Format("PathStack C:{0} T:{1} D:{2}",
                    pathStack.Count,
                    pathStack.Count > 0 ? pathStack.Peek().ToString() : "-",
                    targetPosition);
            }
        }

        // DBG
        public ArrayList dbgEventList = null;
        public int dbgGizmosIndex = -1;
        public bool dbgSimplePath = false;

        #endregion

        /// <summary>
        /// Snaps pos to the height of its grid cell, then assigns it through the Position setter,
        /// so cell lists and move detection still run. pos must lie on the grid because GetCell's
        /// result is dereferenced.
        /// </summary>
        public void Warp(Vector3d pos)
        {
            pos.y = navService.GetCell(pos).height;
            Position = pos;
        }

        /// <summary>
        /// Relative move through the Position setter; the offset is not adjusted for obstacles or
        /// height.
        /// </summary>
        public void Move(Vector3d offset)
        {
            Position += offset;
        }

        public Vector3d GetTargetPoint()
        {
            return targetPosition;
        }

        public Vector3d GetStartPoint()
        {
            return startPosition;
        }


        // stop / resume
        private bool _stop;
        /// <summary>
        /// Fired by the State setter on transitions out of and into Stop; Stop() writes the state
        /// field directly and does not fire CallBack_Stop.
        /// </summary>
        public CALLBACK_STOP CallBack_Stop = null;
        public CALLBACK_MOVE CallBack_Move = null;

        /// <summary>
        /// Sets _stop and writes the state field directly, bypassing callbacks and
        /// dontCallBackState. FixedUpdate then holds the agent at Stop and skips movement until
        /// Resume, unless dontStopUpdate is set.
        /// </summary>
        public void Stop()
        {
            _stop = true;
            state = ActionState.Stop;
        }
        /// <summary>
        /// Only clears _stop. The routed and straight-line State_* methods call it; the timed
        /// motions set dontStopUpdate instead, so they run even while _stop is set.
        /// </summary>
        public void Resume()
        {
            _stop = false;
        }

        /// <summary>
        /// Collapses start and target onto the current position, empties the stack and stops, so
        /// the agent stays at Stop until a new order resumes it.
        /// </summary>
        public void ResetPath()
        {
            startPosition = Position;
            targetPosition = Position;
            pathStack.Clear();
            Stop();
        }

        /// <summary>
        /// Clears the footprint using the square rule even for size 1, where the offset is 0 and
        /// only Cell itself is touched. It then unregisters from the service and requests Die
        /// through the State setter.
        /// </summary>
        public void RemoveNavAgent()
        {
            if (Cell != null)
                ChangeCellAgentList(Cell, Position, Size, false);

            navService.RemoveNavAgent(this);
            State = ActionState.Die; // 사망 상태로 처리
        }

        /// <summary>
        /// Needed after construction, because neither constructor adds the agent to a
        /// cellAgentList. Building units are never listed here, and a null Cell leaves the lists
        /// untouched.
        /// </summary>
        public void AgentCellSetting()
        {
            if (UnitType == UnitType.Building)
                return;
            if (Cell != null)
                ChangeCellAgentList(Cell, Position, Size, true);
        }





        /// <summary>
        /// 목표 위치까지 장애물 고려해서 경로 생성(PathStack 반환)
        /// </summary>
        /// <param name="_target">목표 포인트</param>
        /// <param name="obstacleID">첫 장애물 아이디</param>
        /// <returns></returns>
        public Stack<Vector3d> GetTargetPath(Vector3d _target, out int obstacleID)
        {
            // Runs a full search to _target, overwriting this agent's start, target, facing and
            // waypoints. It returns the agent's own pathStack instance, so anything the caller
            // does to it changes the agent's route.
            SetDestinationBlindly(_target, out obstacleID, this);
            return pathStack;
        }
        /// <summary>
        /// 1포인트 앞에를 찾는다 2포인트 길은 PathStack 내부에 피킹/팝핑으로 확인
        /// </summary>
        public Vector3d GetNextPath()
        {
            // Returns the top waypoint without popping it, or Vector3d.zero when the stack is
            // empty, which looks the same as a real waypoint at the origin.
            Vector3d pos = Vector3d.zero;
            if (0 < pathStack.Count)
                return pathStack.Peek();
            return pos;
        }

        /// <summary>
        /// 목표 위치까지 장애물 고려해서 경로 생성
        /// </summary>
        /// <param name="newTarget">목표 포인트</param>
        /// <param name="obstacleID">첫 장애물 아이디</param>
        /// <param name="agent">길찾기 요청 유닛</param>
        private void SetDestinationBlindly(Vector3d newTarget, out int obstacleID, INavAgent agent)
        {
            // obstacleID ends as -1 when the target has no cell or the search found no obstacle.
            // It is the first obstacle's battleID after a successful search, or 100000000 when the
            // search fails.
            obstacleID = -1;
            // Facing is taken from the previous targetPosition, before the new target is stored;
            // State_Move(pos) recomputes it afterwards from the first waypoint.
            _faceDirection = targetPosition - Position;
            _faceDirection.Normalize();
            SyncData.Round3(ref _faceDirection);

            // The cell lookup uses newTarget before rounding, and the service's temporary return
            // buffers are cleared before any search runs.
            GridCell cell = navService.GetCell(newTarget);
            navService.ClearTemporalReturnValueBuffers();

            SyncData.Round3(ref newTarget);
            // With no cell at the target, the stack holds only the target, so the agent heads
            // straight for it.
            if (cell == null)
            {
                startPosition = Position;
                targetPosition = newTarget;
                pathStack.Clear();
                pathStack.Push(targetPosition);
            }
            else
            {
                startPosition = Position;
                targetPosition = newTarget;
                pathStack.Clear();

                bool findpath = navService.FindPathBlindly(Position, targetPosition, searchDepth, algorithm, agent);

                // On success, the first obstacle is read before FillPath copies the route into the
                // emptied stack; on failure, the stack again holds only the target.
                if (findpath)
                {
                    ObstacleInfo firstObstacleInfo = new ObstacleInfo(-1, new Point());
                    if (navService.Get1stObstacle(ref firstObstacleInfo, agent))
                        obstacleID = firstObstacleInfo.battleID;

                    navService.FillPath(pathStack);
                }
                else
                {
                    obstacleID = 100000000;

                    pathStack.Push(targetPosition);
                }
            }
        }


        #region Initialize

        /// <summary>
        /// Both constructors call this last, so a new agent starts with Move_Normal.
        /// </summary>
        public void AwakeInit()
        {
            MoveStateFunc = Move_Normal;
        }

        #endregion

        #region MonoBehaviour

        /// <summary>
        /// Each tick advances elapsedTime, even for dead agents, and then returns if the agent is
        /// dead. It switches to Stop when no qualifying move happened for over 0.2, and honours
        /// Stop() unless dontStopUpdate is set. CheckNextPath then pops reached waypoints before
        /// MoveStateFunc runs.
        /// </summary>
        public void FixedUpdate(double deltaTime)
        {
            elapsedTime += deltaTime;
            if (State == ActionState.Die)
                return;

            // 폈ㅓ다가 특정시간 지난 이후에도 움직임 체크 못 할 경우 정지상태로 변경
            if (SyncData.IsT1OverT2(elapsedTime, lastPositionUpdate + 0.2f))
            {
                // Example: a last qualifying move at 3.0 and elapsedTime 3.25 sets Stop. The
                // setter ignores this while dontCallBackState is set, so knockback and forced
                // moves keep their state.
                State = ActionState.Stop;
            }

            if (_stop && dontStopUpdate == false)
            {
                State = ActionState.Stop;
                return;
            }

            // NextPath 확인 (Block 처리 후 다음 Path 재계산)
            if (CheckNextPath() == false)
            {
                // Reached only with an empty stack while the stack is in use. MoveStateFunc still
                // runs afterwards, and most routines that follow the stack return at once when it
                // is empty.
                State = ActionState.Stop;
            }

            if (MoveStateFunc != null) MoveStateFunc(deltaTime);
        }

        #endregion

        public void OnDrawGizmosSelected()
        {
        }

        public void OnDrawGizmos()
        {
        }


        /// <summary>
        /// 도달지점 갱신(Peek로 계속 바라보기 때문에 갱신 뿐...)
        /// </summary>
        public bool CheckNextPath()
        {
            // Returns false only when the stack is in use and empty, after zeroing targetPosition;
            // otherwise it returns true and pops at most one waypoint per call.
            if (dontUsePathStack)
            {
                return true;
            }

            if (pathStack.Count == 0)
            {
                targetPosition = Vector3d.zero;
                return false;
            }

            // The waypoint is compared at its own height, so vertical offsets don't count. disV is
            // the signed distance to it along _faceDirection, and turns negative once the waypoint
            // is behind.
            Vector3d pathPos = Position;
            pathPos.y = pathStack.Peek().y;
            double disV = Vector3d.Dot(_faceDirection, pathStack.Peek() - pathPos);
            double distThreshold = 0f;

            // An intermediate waypoint pops within 0.05 × Size, the last one only within 0.05.
            // With Size 4 and a waypoint 0.15 ahead, the threshold is 0.2 and it pops; a final
            // waypoint at that distance stays.
            if (1 < pathStack.Count)
                distThreshold = 0.05f * Size;
            else
                distThreshold = 0.05f;

            if (SyncData.IsT1OverT2(distThreshold, disV))
            {
                pathStack.Pop();
            }
            return true;
        }

        // 조정.....
        public Vector3d AdjustPosition(Vector3d targetPos, Vector3d goalPos)
        {
            // Air units skip collision adjustment. Grid path types and size-1 agents use
            // AdjustMovePosition, larger agents on cell paths use the size-aware
            // AdjustNextMovePositionWithSize, and any other path type falls back to
            // AdjustMovePosition.
            if (UnitType == UnitType.Air)
            {
                return targetPos;
            }

            if (pathFindType == PathFindType.grid || Size == 1)
            {
                return navService.AdjustMovePosition(Position, targetPos, goalPos, this);
            }
            else if (pathFindType == PathFindType.cell)
            {
                return navService.AdjustNextMovePositionWithSize(Position, targetPos, goalPos, this);
            }
            else
            {
                return navService.AdjustMovePosition(Position, targetPos, goalPos, this);
            }
        }

        // 특정 위치까지 일직선으로 갈 수 있는지 확인후 아닐 경우 가능한 위치로 이동처리
        public Vector3d CanStraightMovePos(Vector3d _startPos, Vector3d _goalPos)
        {
            // A goal on a navigable cell with weight below 255 is returned unchanged. Otherwise
            // the goal backs toward _startPos in 0.3 steps until it reaches a cell with weight
            // below 255 that is not a same-team cell with weight over 1 and that passes
            // CheckAgentCell. This loop test does not look at isNavigable.
            GridCell goalcell = navService.GetCell(_goalPos);
            if (goalcell == null || goalcell.isNavigable == false || goalcell.weight >= 255)
            {
                Vector3d dir = (_goalPos - _startPos).normalized * 0.3f;
                SyncData.Round3(ref dir);
                if (dir != Vector3d.zero)
                {
                    int i = 0;
                    // Example: distance 1.0 gives 3 tries: the goal itself, then 0.3 and 0.6 back
                    // along the line. If all fail, Vector3d.down is returned as a failure marker.
                    // A distance under 0.3 gives no tries, and the original goal is returned.
                    int maxIdx = (int)(NkArithmeticD.Distance2DFromVec3(_goalPos, _startPos) / 0.3f);
                    for (i = 0; i < maxIdx; ++i)
                    {
                        bool targetOk = false;
                        if (goalcell != null)
                        {
                            if (goalcell.weight < 255)
                                targetOk = true;
                            if (goalcell.teamID == teamId && goalcell.weight > 1)
                                targetOk = false;

                            if (navService.curContext.CheckAgentCell(goalcell, this) == false)
                                targetOk = false;
                        }
                        if (targetOk)
                            break;

                        _goalPos -= dir;
                        goalcell = navService.GetCell(_goalPos);
                    }
                    if (i == maxIdx && maxIdx > 0)
                        return Vector3d.down;
                }
            }
            return _goalPos;
        }


        #region Unit State Func

        /// <summary>
        /// Returns to path following on the current stack without touching it or the targets, and
        /// restarts the stop timer. Unlike the other State_* methods it ignores dontChangeState and
        /// clears it, which is how the timed motions hand back control. It does not call Resume, so
        /// an earlier Stop() keeps the agent halted.
        /// </summary>
        public void State_Move()
        {
            lastPositionUpdate = elapsedTime;
            dontUsePathStack = false;
            dontStopUpdate = false;
            dontCallBackState = false;
            ignorePriority = false;
            dontChangeState = false;
            MoveStateFunc = Move_Normal;
            if (fhLogger.active)
            {
                string debugString = string.Format("[State_Move1] uid:{0} id:{1} type:{2} pos:{3}]", uid, id, UnitType.ToString(), Position);
                fhLogger.Log(0, 0d, debugString);
            }
        }

        /// <summary>
        /// Returns -1 without changing anything while dontChangeState is set; otherwise it returns
        /// the obstacle ID from SetDestinationBlindly. The destination is first pulled back to a
        /// reachable spot by CanStraightMovePos.
        /// </summary>
        public int State_Move(Vector3d pos)
        {
            if (dontChangeState) return -1;
            SyncData.Round3(ref pos);
            Resume();
            // Restarting the stop timer keeps FixedUpdate from setting Stop before the first step
            // is taken.
            lastPositionUpdate = elapsedTime;

            // pos가 갈수 없는 위치일 경우 갈수 있는 다른 가까운 위치로 변경하여 처리
            pos = CanStraightMovePos(position, pos);

            startPosition = Position;
            targetPosition = pos;
            int obstacleID;
            SetDestinationBlindly(pos, out obstacleID, this);
            // If the search left the stack empty, the target is pushed so there is always a
            // waypoint to follow. Facing now points at the first waypoint instead of the old
            // target.
            if (pathStack.Count > 0)
            {
                _faceDirection = pathStack.Peek() - Position;
            }
            else
            {
                _faceDirection = targetPosition - Position;
                pathStack.Push(targetPosition);
            }
            _faceDirection.Normalize();
            SyncData.Round3(ref _faceDirection);

            dontUsePathStack = false;
            dontStopUpdate = false;
            dontCallBackState = false;
            ignorePriority = false;
            dontChangeState = false;

            // Only grid and cell path types choose a routine; any other type keeps whichever
            // MoveStateFunc was active.
            if (pathFindType == PathFindType.grid)
                MoveStateFunc = Move_Normal;
            else if (pathFindType == PathFindType.cell)
                MoveStateFunc = Move_Cell;

            if (fhLogger.active)
            {
                string debugString = string.Format("[State_Move2] uid:{0} id:{1} type:{2} pos:{3} tpos:{4}]", uid, id, UnitType.ToString(), Position, targetPosition);
                fhLogger.Log(0, 0d, debugString);
            }
            return obstacleID;
        }

        /// <summary>
        /// A single-waypoint straight move that still steers and adjusts every tick through
        /// Move_Cell, whatever the path type.
        /// </summary>
        public void State_Line(Vector3d pos)
        {
            if (dontChangeState) return;
            SyncData.Round3(ref pos);
            Resume();

            pathStack.Clear();
            pathStack.Push(pos);

            startPosition = Position;
            targetPosition = pos;
            dontUsePathStack = false;
            dontStopUpdate = false;
            dontCallBackState = false;
            ignorePriority = false;
            dontChangeState = false;
            if (fhLogger.active)
            {
                string debugString = string.Format("[State_Line] uid:{0} id:{1} type:{2} pos:{3} tpos:{4}]", uid, id, UnitType.ToString(), Position, targetPosition);
                fhLogger.Log(0, 0d, debugString);
            }
            _faceDirection = targetPosition - Position;
            _faceDirection.Normalize();
            SyncData.Round3(ref _faceDirection);
            MoveStateFunc = Move_Cell;
        }



        /// <summary>
        /// A single-waypoint move through Move_NoAdjustMove, which steps directly at targetPosition
        /// and moves only when CanGoWidthSize allows the whole step.
        /// </summary>
        public void State_Straight(Vector3d pos)
        {
            if (dontChangeState) return;
            SyncData.Round3(ref pos);
            Resume();

            pathStack.Clear();
            pathStack.Push(pos);

            startPosition = Position;
            targetPosition = pos;
            dontUsePathStack = false;
            dontStopUpdate = false;
            dontCallBackState = false;
            ignorePriority = false;
            dontChangeState = false;
            if (fhLogger.active)
            {
                string debugString = string.Format("[State_Line] uid:{0} id:{1} type:{2} pos:{3} tpos:{4}]", uid, id, UnitType.ToString(), Position, targetPosition);
                fhLogger.Log(0, 0d, debugString);
            }
            _faceDirection = targetPosition - Position;
            _faceDirection.Normalize();
            SyncData.Round3(ref _faceDirection);
            MoveStateFunc = Move_NoAdjustMove;
        }

        /// <summary>
        /// Same as State_Straight, but sets ignorePriority, so Priority reads 0, and the move
        /// routine passes true to CanGoWidthSize.
        /// </summary>
        public void State_StraightIgnoreUnit(Vector3d pos)
        {
            if (dontChangeState) return;
            SyncData.Round3(ref pos);
            Resume();

            pathStack.Clear();
            pathStack.Push(pos);

            startPosition = Position;
            targetPosition = pos;
            dontUsePathStack = false;
            dontStopUpdate = false;
            dontCallBackState = false;
            ignorePriority = true;
            dontChangeState = false;
            if (fhLogger.active)
            {
                string debugString = string.Format("[State_Line] uid:{0} id:{1} type:{2} pos:{3} tpos:{4}]", uid, id, UnitType.ToString(), Position, targetPosition);
                fhLogger.Log(0, 0d, debugString);
            }
            _faceDirection = targetPosition - Position;
            _faceDirection.Normalize();
            SyncData.Round3(ref _faceDirection);
            MoveStateFunc = Move_NoAdjustMoveIgnoreUnit;
        }

        /// <summary>
        /// Leaves pathStack untouched and sets dontUsePathStack, so CheckNextPath neither pops nor
        /// stops and Move_NoPathMove heads straight for targetPosition.
        /// </summary>
        public void State_NoPathMove(Vector3d pos)
        {
            if (dontChangeState) return;
            SyncData.Round3(ref pos);
            Resume();
            startPosition = Position;
            targetPosition = pos;
            dontUsePathStack = true;
            dontStopUpdate = false;
            dontCallBackState = false;
            ignorePriority = false;
            dontChangeState = false;
            if (fhLogger.active)
            {
                string debugString = string.Format("[State_NoPathMove] uid:{0} id:{1} type:{2} pos:{3} tpos:{4}]", uid, id, UnitType.ToString(), Position, targetPosition);
                fhLogger.Log(0, 0d, debugString);
            }
            MoveStateFunc = Move_NoPathMove;
        }

        /// <summary>
        /// Same setup as State_NoPathMove, but with Move_NoPathMoveForLift, which refuses ground
        /// steps onto cells of weight 5 or more.
        /// </summary>
        public void State_NoPathMoveForLift(Vector3d pos)
        {
            if (dontChangeState) return;
            SyncData.Round3(ref pos);
            Resume();
            startPosition = Position;
            targetPosition = pos;
            dontUsePathStack = true;
            dontStopUpdate = false;
            dontCallBackState = false;
            ignorePriority = false;
            dontChangeState = false;
            if (fhLogger.active)
            {
                string debugString = string.Format("[State_NoPathMove] uid:{0} id:{1} type:{2} pos:{3} tpos:{4}]", uid, id, UnitType.ToString(), Position, targetPosition);
                fhLogger.Log(0, 0d, debugString);
            }
            MoveStateFunc = Move_NoPathMoveForLift;
        }

        /// <summary>
        /// Same setup again, with Move_OverLapMove, which checks each step only with
        /// CheckSizeCanMoveWeight for the agent's Size.
        /// </summary>
        public void State_OverLapMove(Vector3d pos)
        {
            if (dontChangeState) return;
            SyncData.Round3(ref pos);

            Resume();
            startPosition = Position;
            targetPosition = pos;
            dontUsePathStack = true;
            dontStopUpdate = false;
            dontCallBackState = false;
            ignorePriority = false;
            dontChangeState = false;
            if (fhLogger.active)
            {
                string debugString = string.Format("[State_OverLapMove] uid:{0} id:{1} type:{2} pos:{3} tpos:{4}]", uid, id, UnitType.ToString(), Position, targetPosition);
                fhLogger.Log(0, 0d, debugString);
            }
            MoveStateFunc = Move_OverLapMove;
        }

        /// <summary>
        /// Destination read by Move_Ignore and Move_Fly, kept apart from targetPosition.
        /// </summary>
        private Vector3d ignorePosition = Vector3d.zero;
        /// <summary>
        /// Unlike the other setters, this one calls Resume last, after choosing Move_Fly or
        /// Move_Ignore. The single pushed waypoint only keeps those routines from returning early,
        /// because dontUsePathStack stops CheckNextPath from popping it.
        /// </summary>
        public void State_IgnoreMove(Vector3d pos, bool fly)
        {
            if (dontChangeState) return;
            SyncData.Round3(ref pos);
            dontUsePathStack = true;
            dontStopUpdate = false;
            dontCallBackState = false;
            ignorePriority = false;
            dontChangeState = false;
            startPosition = Position;
            ignorePosition = pos;
            targetPosition = pos;
            pathStack.Clear();
            pathStack.Push(pos);
            if (fhLogger.active)
            {
                string debugString = string.Format("[State_IgnoreMove] uid:{0} id:{1} type:{2} pos:{3} tpos:{4}]", uid, id, UnitType.ToString(), Position, targetPosition);
                fhLogger.Log(0, 0d, debugString);
            }
            if (fly)
            {
                GridCell cell = navService.GetCell(pos);
                // When flying, a destination outside the flyable area for the agent's Size is
                // pulled back toward the agent in 0.3 steps, at most floor(2D distance / 0.3)
                // times.
                if (!navService.navGridSearcher.IsFlyableArea(pos, Size))
                {
                    Vector3d dir = (pos - Position).normalized * 0.3f;
                    SyncData.Round3(ref dir);
                    if (dir != Vector3d.zero)
                    {
                        int i = 0;
                        int maxIdx = (int)(NkArithmeticD.Distance2DFromVec3(pos, position) / 0.3f);
                        for (i = 0; i < maxIdx; ++i)
                        {
                            if (navService.navGridSearcher.IsFlyableArea(pos, Size))
                                break;
                            pos -= dir;
                        }

                        // When a flyable point is found, it snaps to the world position of the
                        // neighbouring cell one further back along the dominant axis. A dir of
                        // (0.3, 0, 0.1) moves one cell to lower x, and (0.1, 0, 0.25) one cell to
                        // lower y. When |x| does not exceed |z| and |z| does not exceed 0.2, the
                        // found cell itself is used. If no point is found, the original target
                        // stays.
                        if (i != maxIdx)
                        {
                            cell = navService.GetCell(pos);
                            Point cellPoint = cell.coord;
                            if (Math.Abs(dir.x) > Math.Abs(dir.z))
                            {
                                if (dir.x > 0f)
                                    cellPoint.x--;
                                else
                                    cellPoint.x++;
                            }
                            else if (Math.Abs(dir.z) > 0.2f)
                            {
                                if (dir.z > 0f)
                                    cellPoint.y--;
                                else
                                    cellPoint.y++;
                            }
                            pos = navService.GetWorldPosition(cellPoint);
                            SyncData.Round3(ref pos);
                            ignorePosition = pos;
                            targetPosition = pos;

                            pathStack.Clear();
                            pathStack.Push(pos);
                        }
                    }
                }
                // Initial facing runs from the start to the final target; Move_Fly then steers it
                // every tick.
                _faceDirection = targetPosition - startPosition;
                _faceDirection.Normalize();
                SyncData.Round3(ref _faceDirection);
                MoveStateFunc = Move_Fly;
            }
            else
            {
                MoveStateFunc = Move_Ignore;
            }
            Resume();
        }

        /// <summary>
        /// Sets up an arc covering at most moveDist horizontally. jump_Distance is clamped to the
        /// horizontal distance to the landing point when IsT1OverT2 says it exceeds that distance,
        /// and is then halved. jump_Progress runs from minus that half to plus it.
        /// </summary>
        public void State_Jump(Vector3d jumpPosition, double moveDist = 1.3f, double revisionHeight = 1.7f)
        {
            if (dontChangeState) return;
            SyncData.Round3(ref jumpPosition);
            dontUsePathStack = false;
            // dontStopUpdate keeps the jump running even if Stop() is called, and dontChangeState
            // stays false, so another State_* call can cut the jump short.
            dontStopUpdate = true;
            dontCallBackState = false;
            ignorePriority = false;
            dontChangeState = false;
            targetPosition = Vector3d.zero;
            jump_Position = jumpPosition;
            jump_Distance = moveDist;
            jump_Revision = revisionHeight;

            // 점프력 초기화
            jump_Speed = speed;

            double distance = NkArithmeticD.Distance2DFromVec3(jump_Position, Position);
            if (SyncData.IsT1OverT2(jump_Distance, distance))
            {
                jump_Distance = distance;
            }
            jump_Distance /= 2;

            jump_Progress = -jump_Distance;

            // jump_Beta is (half × revision)², the arc's peak above the cell. With moveDist 1.3
            // and a farther landing point, half is 0.65, 0.65 × 1.7 = 1.105, and the peak is about
            // 1.221; the height is back at 0 at both ends.
            jump_Beta = SyncData.Round3(jump_Distance * jump_Revision * (jump_Distance * jump_Revision));
            if (fhLogger.active)
            {
                string debugString = string.Format("[State_Jump] uid:{0} id:{1} type:{2} pos:{3} tpos:{4}]", uid, id, UnitType.ToString(), Position, jump_Position);
                fhLogger.Log(0, 0d, debugString);
            }
            MoveStateFunc = Move_Jump;
        }

        /// <summary>
        /// An in-place jump timed by deltaTime. jump_Distance becomes jumpTime × 0.25, so the arc
        /// lasts half of jumpTime. For example, jumpTime 1 with height 4 gives half 0.25, a peak of
        /// (0.25 × 4)² = 1, and an arc of 0.5 time units.
        /// </summary>
        public void State_StandJump(double height, double jumpTime)
        {
            if (dontChangeState) return;
            dontUsePathStack = false;
            dontStopUpdate = true;
            dontCallBackState = false;
            ignorePriority = false;
            dontChangeState = false;
            targetPosition = Vector3d.zero;
            jump_Distance = jumpTime * 0.5;
            jump_Revision = height;

            jump_Distance *= 0.5;

            jump_Progress = -jump_Distance;

            jump_Beta = SyncData.Round3(jump_Distance * jump_Revision * (jump_Distance * jump_Revision));
            if (fhLogger.active)
            {
                string debugString = string.Format("[State_StandJump] uid:{0} id:{1} type:{2} pos:{3}]", uid, id, UnitType.ToString(), Position);
                fhLogger.Log(0, 0d, debugString);
            }
            MoveStateFunc = Move_StandJump;
        }

        //==============================================>>
        private double jump_Revision = 0;
        /// <summary>
        /// Shared by both jumps: jump_Revision scales progress into the parabola, jump_Distance is
        /// the half-width, jump_Progress the position in [-half, half], jump_Beta the peak height,
        /// and jump_Speed the horizontal rate copied from speed. Move_Normal also compares
        /// jump_Progress with jump_Distance before starting another jump.
        /// </summary>
        private double jump_Distance = 0;
        private double jump_Progress = 0;
        private double jump_Beta = 0;
        private double jump_Speed = 0;
        private Vector3d jump_Position = Vector3d.zero;

        /// <summary>
        /// Pushes the agent away from knockbackPosition over knockbackTime with decreasing speed,
        /// moving moveDist in total if nothing blocks it. Stop() writes Stop directly.
        /// dontCallBackState then freezes the state and the Position setter's move detection, and
        /// dontStopUpdate keeps the motion running despite _stop.
        /// </summary>
        public void State_KnockBack(Vector3d knockbackPosition, double moveDist = 2f, double knockbackTime = 1f)
        {
            if (dontChangeState) return;
            SyncData.Round3(ref knockbackPosition);
            targetPosition = Vector3d.zero;
            dontUsePathStack = true;
            dontStopUpdate = true;
            dontCallBackState = true;
            ignorePriority = false;
            dontChangeState = false;
            KnockBack_Position = knockbackPosition;
            KnockBack_Distance = moveDist;
            KnockBack_Time = knockbackTime;
            KnockBack_Progress = 0;
            Stop();
            State = ActionState.Stop;
            if (fhLogger.active)
            {
                string debugString = string.Format("[State_Jump] uid:{0} id:{1} type:{2} pos:{3} tpos:{4}]", uid, id, UnitType.ToString(), Position, knockbackPosition);
                fhLogger.Log(0, 0d, debugString);
            }
            MoveStateFunc = Move_KnockBack;
        }

        /// <summary>
        /// KnockBack_Position is the point the agent is pushed away from; the other fields hold
        /// total distance, elapsed time and total time, and all four are reset when the knockback
        /// ends.
        /// </summary>
        private Vector3d KnockBack_Position = Vector3d.zero;
        private double KnockBack_Distance = 0;
        private double KnockBack_Progress = 0;
        private double KnockBack_Time = 0;

        /// <summary>
        /// The only setter that sets dontChangeState. It locks out every State_* call with
        /// arguments until Move_ClimbStair finishes after climb_WaitTime (0.8) and releases the
        /// lock. climb_startCell must be non-null, because Move_ClimbStair reads it every tick.
        /// </summary>
        public void State_ClimbStair(Vector3d climbTargetPos)
        {
            if (dontChangeState) return;
            SyncData.Round3(ref climbTargetPos);
            targetPosition = Vector3d.zero;
            dontUsePathStack = false;
            dontStopUpdate = true;
            dontCallBackState = true;
            ignorePriority = false;
            dontChangeState = true;
            climb_WaitTime = 0.8f;
            climb_Progress = 0;
            climb_TargetPos = climbTargetPos;
            climb_startCell = navService.GetCell(Position);
            if (fhLogger.active)
            {
                string debugString = string.Format("[State_ClimbStair] uid:{0} id:{1} type:{2} pos:{3} tpos:{4}]", uid, id, UnitType.ToString(), Position, climbTargetPos);
                fhLogger.Log(0, 0d, debugString);
            }
            MoveStateFunc = Move_ClimbStair;
        }

        private double climb_WaitTime = 0.8f;
        private double climb_Progress = 0;
        private Vector3d climb_TargetPos = Vector3d.zero;
        private GridCell climb_startCell = null;

        /// <summary>
        /// Moves moveDist along the horizontal direction toward ForceMovePosition at a constant
        /// rate over moveTime. The direction is normalized before y is zeroed, so a vertical
        /// component shortens the horizontal step.
        /// </summary>
        public void State_ForceMove(Vector3d ForceMovePosition, double moveDist = 2f, double moveTime = 1f)
        {
            if (dontChangeState) return;
            SyncData.Round3(ref ForceMovePosition);
            targetPosition = Vector3d.zero;
            dontUsePathStack = true;
            dontStopUpdate = true;
            dontCallBackState = true;
            ignorePriority = false;
            dontChangeState = false;
            ForceMove_Direction = (ForceMovePosition - Position).normalized;
            ForceMove_Direction.y = 0;
            ForceMove_Distance = moveDist;
            ForceMove_Time = moveTime;
            ForceMove_Progress = 0;

            if (fhLogger.active)
            {
                string debugString = string.Format("[State_ForceMove] uid:{0} id:{1} type:{2} pos:{3} tpos:{4}]", uid, id, UnitType.ToString(), Position, ForceMovePosition);
                fhLogger.Log(0, 0d, debugString);
            }
            MoveStateFunc = Move_ForceMove;
        }


        private double ForceMove_Distance = 0;
        private double ForceMove_Progress = 0;
        private double ForceMove_Time = 0;
        private Vector3d ForceMove_Direction = Vector3d.zero;

        #endregion



        #region Unit State Move Func

        private void Move_Cell(double deltaTime)
        {
            // Steers toward the top waypoint and steps by speed × deltaTime, or straight onto the
            // waypoint when it is closer than that. The service then pushes the step out of
            // obstacles, using the size-aware version for larger agents on cell paths.
            if (pathStack.Count == 0) return;
            Vector3d cellPos = pathStack.Peek();
            Vector3d targetPos = cellPos;
            SyncData.Round3(ref targetPos);
            _SteerMoveDir(targetPos);

            double goalDistance = SyncData.Round3(NkArithmeticD.Distance2DFromVec3(targetPos, Position));
            double moveDistance = speed * deltaTime;
            if (moveDistance < goalDistance)
            {
                targetPos = Position + (_faceDirection * moveDistance);
            }

            Vector3d adjustPos = targetPos;

            if (pathFindType == PathFindType.grid || Size == 1)
            {
                adjustPos = navService.AdjustMovePosition(Position, targetPos, cellPos, this);
            }
            else if (pathFindType == PathFindType.cell)
            {
                adjustPos = navService.AdjustNextMovePositionWithSize(Position, targetPos, cellPos, this);
            }

            // When a cell-path agent more than 2 from the waypoint is deflected by the adjustment,
            // a new search is queued; RequestPathFind ignores repeats.
            if (pathFindType == PathFindType.cell && SyncData.IsT1OverT2(goalDistance, 2f) && targetPos != adjustPos)
            {
                RequestPathFind();
            }

            // A step onto a point with no cell is dropped for this tick.
            GridCell cell = navService.GetCell(adjustPos);
            if (cell == null)
            {
                adjustPos = Position;
                return;
            }
            // Height moves toward the cell's height in proportion to the step length: y 0, cell
            // height 1 and a 0.1 step give y 0.1, while a step of 1 or more reaches or overshoots
            // it.
            double _height = cell.height;
            _height = (_height - Position.y) * moveDistance;
            adjustPos.y += _height;

            Position = adjustPos;
        }

        private void Move_Normal(double deltaTime)
        {
            // Like Move_Cell, but it always uses AdjustMovePosition whatever the Size, and
            // jumpAble agents face the waypoint directly instead of steering.
            if (pathStack.Count == 0) return;
            Vector3d targetPos = pathStack.Peek();
            SyncData.Round3(ref targetPos);
            if (jumpAble)
            {
                _faceDirection = targetPos - Position;
                _faceDirection.Normalize();
                SyncData.Round3(ref _faceDirection);
            }
            else
            {
                _SteerMoveDir(targetPos);
            }

            double goalDistance = SyncData.Round3(NkArithmeticD.Distance2DFromVec3(targetPos, Position));
            double ifGoalPos = speed * deltaTime;
            // The step is clamped to speed × deltaTime only when the remaining distance exceeds
            // it; otherwise targetPos stays on the waypoint.
            if (SyncData.IsT1OverT2(goalDistance, ifGoalPos))
            {
                targetPos = Position + (_faceDirection * ifGoalPos);
            }

            // A new jump starts when the cell 0.1 ahead has weight over 1 and, per IsT1MoreT2,
            // jump_Progress has reached jump_Distance. The landing aim is 10 ahead, or the last
            // waypoint when only one remains.
            GridCell for_area = navService.GetCell(Position + _faceDirection * 0.1f);
            if (jumpAble && for_area != null && for_area.weight > 1 && SyncData.IsT1MoreT2(jump_Progress, jump_Distance))
            {
                Vector3d jp = Position + _faceDirection * 10f;
                if (pathStack.Count == 1)
                    jp = pathStack.Peek();
                State_Jump(jp, 1.3f, 1.7f);
                return;
            }

            Vector3d adjustPos = targetPos;

            adjustPos = navService.AdjustMovePosition(Position, targetPos, pathStack.Peek(), this);

            if (pathFindType == PathFindType.cell && SyncData.IsT1OverT2(goalDistance, 2f) && targetPos != adjustPos)
            {
                RequestPathFind();
            }
            Position = adjustPos;
        }

        private void Move_Ignore(double deltaTime)
        {
            // Heads straight for ignorePosition with no obstacle checks, finishing exactly on it
            // with a clamped last step. The stack is only tested here, never popped.
            if (pathStack.Count == 0) return;
            _faceDirection = ignorePosition - Position;
            _faceDirection.Normalize();
            SyncData.Round3(ref _faceDirection);
            double remainDis = NkArithmeticD.Distance2DFromVec3(ignorePosition, Position);
            double movePosition = speed * deltaTime;
            if (SyncData.IsT1OverT2(remainDis, movePosition))
            {
                Position = Position + faceDirection * movePosition;
            }
            else
            {
                Position = Position + faceDirection * remainDis;
            }
        }

        private void Move_Fly(double deltaTime)
        {
            // Steers with an antenna of Size + 1 and a turn limit of 5. It finishes by clearing
            // the stack, after which this routine returns at once.
            if (pathStack.Count == 0) return;
            _SteerFlyDir(Size + 1, 5f);

            double remainDis = NkArithmeticD.Distance2DFromVec3(ignorePosition, Position);
            double v = Vector3d.Dot(_faceDirection, ignorePosition - Position);
            double movePosition = speed * deltaTime;
            // Finishes when one step would reach ignorePosition, or when ignorePosition is less
            // than 0.005 ahead along the facing and within Size × 0.75 (&& binds before ||). On
            // the finishing tick no step is taken, so the agent stops short instead of landing on
            // ignorePosition.
            if (SyncData.IsT1OverT2(movePosition, remainDis) || SyncData.IsT1OverT2(0.005f, v) && SyncData.IsT1OverT2(Size * 0.75f, remainDis))
            {
                pathStack.Clear(); // 사이즈에 따른 거리값 감소비교로 종료
            }
            else
            {
                Position = Position + faceDirection * movePosition;
            }
        }

        private void _SteerFlyDir(double AntennaLength, double steerAngleMax)
        {
            // If the probe ahead is blocked, IsFlyFowardBlocked supplies a direction in dir, and
            // the facing turns toward it by at most steerAngleMax. Otherwise the facing turns
            // toward the target in the horizontal plane, but keeps its old value if that new
            // direction is blocked.
            Vector3d dir = _faceDirection;

            if (navService.IsFlyFowardBlocked(Position, AntennaLength, ref dir))
            {
                dir = NkArithmeticD.RotateTowards(_faceDirection, dir, steerAngleMax);
            }
            else
            {
                dir = ignorePosition - Position;
                dir.y = 0;
                dir.Normalize();
                SyncData.Round3(ref dir);
                dir = NkArithmeticD.RotateTowards(_faceDirection, dir, steerAngleMax);

                if (navService.IsFlyFowardBlocked(Position, AntennaLength, ref dir))
                {
                    dir = _faceDirection;
                }
            }

            _faceDirection = dir;
        }

        private void _SteerMoveDir(Vector3d targetPos)
        {
            // Agents of size 1 or less face the top waypoint directly, with no blocking checks.
            if (Size <= 1)
            {
                _faceDirection = pathStack.Peek() - Position;
                _faceDirection.Normalize();
                SyncData.Round3(ref _faceDirection);
                return;
            }
            // Larger agents steer: the turn limit is SteerRange × speed (1.75 × 2 = 3.5), the
            // probe length is half the Size, and a zero facing is first seeded toward targetPos.
            double antennalength = SyncData.Round3(SteerRange*speed);
            double selfLength = SyncData.Round3(Size*0.5);
            if (_faceDirection == Vector3d.zero)
            {
                _faceDirection = targetPos - Position;
            }
            _faceDirection.y = 0;
            _faceDirection.Normalize();
            SyncData.Round3(ref _faceDirection);
            Vector3d dir = _faceDirection;

            // Same blocked and unblocked logic as _SteerFlyDir, with IsBlocked probing on behalf
            // of this agent.
            if (navService.IsBlocked(Position, selfLength, ref dir, this))
            {
                dir = NkArithmeticD.RotateTowards(_faceDirection, dir, antennalength);
            }
            else
            {
                dir = targetPos - Position;
                dir.y = 0;
                dir.Normalize();
                SyncData.Round3(ref dir);
                dir = NkArithmeticD.RotateTowards(_faceDirection, dir, antennalength);

                if (navService.IsBlocked(Position, selfLength, ref dir, this))
                {
                    dir = _faceDirection;
                }
            }

            _faceDirection = dir;
        }

        #region Jump

        private void Move_Jump(double deltaTime)
        {
            Vector3d goalPos = jump_Position;

            // While jump_Distance still exceeds progress, the agent moves horizontally toward
            // jump_Position at jump_Speed. Its height is -(progress × revision)² + beta above the
            // current cell, using progress from the start of the tick, so progress 0 gives height
            // beta.
            if (SyncData.IsT1OverT2(jump_Distance, jump_Progress))
            {

                Vector3d directionVec = jump_Position - Position;
                directionVec = jump_Position - Position;
                directionVec.Normalize();
                double distanceValue = NkArithmeticD.Distance2DFromVec3(jump_Position, Position);
                double distanceSpeed = jump_Speed * deltaTime;
                // Within one step of the landing point, goalPos stays at the landing point
                // horizontally and only its height is set.
                if (SyncData.IsT1OverT2(distanceValue, distanceSpeed))
                {
                    goalPos = Position + (directionVec * distanceSpeed);
                }

                // Position must lie on a cell during the arc, because curCell is dereferenced
                // without a check.
                GridCell curCell = navService.GetCell(Position);

                double temp_pos = jump_Progress * jump_Revision;
                jump_Progress += distanceSpeed;
                goalPos.y = (-(temp_pos * temp_pos)) + jump_Beta + curCell.height;

                // The arc point still goes through AdjustMovePosition, with itself as the goal.
                Position = navService.AdjustMovePosition(Position, goalPos, goalPos, this);
            }
            else
            {
                // On landing the agent snaps to the cell height when there is a cell, then resumes
                // path following through State_Move, which restarts the stop timer and keeps the
                // current stack.
                GridCell curCell = navService.GetCell(Position);
                if (curCell != null)
                {
                    goalPos = Position;
                    goalPos.y = curCell.height;
                    Position = goalPos;
                }
                State_Move();
            }
        }

        private void Move_StandJump(double deltaTime)
        {
            // Progress advances by time, not distance. Only position.y is written, through the
            // field, which bypasses the Position setter, so cell lists and move detection are
            // untouched.
            if (SyncData.IsT1OverT2(jump_Distance, jump_Progress))
            {
                double temp_pos = jump_Progress * jump_Revision;
                GridCell curCell = navService.GetCell(Position);
                jump_Progress += deltaTime;
                position.y = (-(temp_pos * temp_pos)) + jump_Beta + curCell.height;
            }
            else
            {
                // Landing snaps y to the cell height and hands back to State_Move; Position must
                // be on a cell here as well.
                GridCell curCell = navService.GetCell(Position);
                position.y = curCell.height;
                State_Move();
            }
        }
        #endregion

        #region KnockBack
        // KnockBack Collider 스타일의 진행
        private void Move_KnockBack(double deltaTime)
        {
            // Ends when KnockBack_Time no longer exceeds the elapsed progress, or when the agent
            // is within 0.05 of the source point horizontally. It then snaps to cell height,
            // clears the fields and calls Stop() before State_Move, so the agent stays halted
            // until a later order calls Resume.
            if (!SyncData.IsT1OverT2(KnockBack_Time, KnockBack_Progress) ||
                !SyncData.IsT1OverT2(NkArithmeticD.Distance2DFromVec3(KnockBack_Position, Position), 0.05f))
            {
                GridCell curCell = navService.GetCell(Position);
                if (curCell != null)
                {
                    Vector3d goalPos = Position;
                    goalPos.y = curCell.height;
                    Position = goalPos;
                }
                KnockBack_Position = Vector3d.zero;
                KnockBack_Distance = 0;
                KnockBack_Progress = 0;
                KnockBack_Time = 0;
                Stop();
                State_Move();
                return;
            }

            // 넉백 대상을 향한 벡터로 이동 하는 방식 (방향 초기화)
            Vector3d targetPos = KnockBack_Position;
            Vector3d knockbackDir = targetPos - Position;
            knockbackDir.y = 0;
            knockbackDir.Normalize();
            SyncData.Round3(ref knockbackDir);
            // An agent exactly on the source point gets the x axis as its direction.
            if (knockbackDir == Vector3d.zero)
            {
                knockbackDir.x = 1;
                knockbackDir.z = 0;
            }

            // 넉백 이동 거리
            double distance = KnockBack_Distance;

            // 넉백 이후 시간
            KnockBack_Progress += deltaTime;

            // 넉백 진행 비율
            double time1 = 1.0 - SyncData.Round3(KnockBack_Progress / KnockBack_Time);
            // Per-tick distance is KnockBack_Distance × ((1 - p)² - (1 - p_prev)²), where p is the
            // rounded fraction of time elapsed, so steps shrink and add up to KnockBack_Distance
            // over the whole time. With time 1, distance 2 and deltaTime 0.1, the first tick gives
            // 2 × (0.81 - 1) = -0.38.
            double time2 = 1.0 - SyncData.Round3((KnockBack_Progress - deltaTime) / KnockBack_Time);
            double sqrDelta = (time1 * time1) - (time2 * time2);
            distance = SyncData.Round3(distance * sqrDelta);

            // 역으로 처리되는 경우는 뒤로 체크해준다.
            double multiCalcCheck = 1;
            // The negative result becomes a positive distance with a -1 multiplier, so the step
            // runs opposite knockbackDir, away from the source point.
            if (SyncData.IsT1OverT2(0, distance))
            {
                distance *= -1;
                multiCalcCheck = -1;
            }

            // 장애물 체크가 빠른 이동체크보다 정밀도가 중요하기 때문에 분할처리 (가능한 통과할 이동거리를 기준으로 0.2로 처리)
            while (distance > 0.2f)
            {
                // The move is split into 0.2 sub-steps, each checked with CanGo. The first blocked
                // sub-step ends this tick's motion, and the time already added to
                // KnockBack_Progress is not given back. The 0.38 example makes one 0.2 sub-step
                // and then a 0.18 remainder.
                targetPos = Position + ((knockbackDir * (float)0.2f) * multiCalcCheck);

                // 통과 할 수 없다면 바로 종료
                if (navService.CanGo(Position, targetPos) == false)
                {
                    return;
                }

                Position = AdjustPosition(targetPos, Vector3d.zero);
                distance -= (float)0.2f;
            }

            targetPos = Position + ((knockbackDir * distance) * multiCalcCheck);
            if (navService.CanGo(Position, targetPos) == false)
            {
                return;
            }
            Position = AdjustPosition(targetPos, Vector3d.zero);
        }
        #endregion

        #region ClimbStair

        private void Move_ClimbStair(double deltatime)
        {
            // For climb_WaitTime (0.8), the agent creeps along its facing. When the start cell's
            // GetFlagMask(8) is set, it moves at 0.2 × speed and sinks by deltatime × that cell's
            // height each tick; otherwise it moves at 0.5 × speed with y forced to 0.
            if (SyncData.IsT1OverT2(climb_WaitTime, climb_Progress))
            {
                climb_Progress += deltatime;

                if (climb_startCell.GetFlagMask(8)) // 충돌체 포함
                {
                    Vector3d pos = Position;
                    pos += faceDirection * speed * deltatime * 0.2f;
                    pos.y -= deltatime * climb_startCell.height;
                    Position = pos;
                }
                else // 순수 셀
                {
                    Vector3d pos = Position;
                    pos += faceDirection * speed * deltatime * 0.5f;
                    pos.y = 0;
                    Position = pos;
                }
            }
            else
            {
                // It then warps to climb_TargetPos at that cell's height, releases dontChangeState
                // and returns to path following.
                Warp(climb_TargetPos);
                climb_Progress = 0;
                dontChangeState = false;
                State_Move();
            }
        }
        #endregion

        #region ForceMove

        private void Move_ForceMove(double deltaTime)
        {
            // Each tick moves ForceMove_Distance × deltaTime / ForceMove_Time in 0.2 sub-steps,
            // each checked by CanGo and adjusted by AdjustMovePosition. Distance 2, time 1 and
            // deltaTime 0.15 give 0.3: one 0.2 sub-step and a 0.1 remainder. A blocked sub-step
            // ends the tick's motion, but the time still counts.
            if (SyncData.IsT1OverT2(ForceMove_Time, ForceMove_Progress))
            {
                Vector3d targetPos = Vector3d.zero;
                ForceMove_Progress += deltaTime;
                double moveValue = SyncData.Round3(ForceMove_Distance * (deltaTime / ForceMove_Time));

                while (SyncData.IsT1OverT2(moveValue, 0.2f))
                {
                    targetPos = Position + ((ForceMove_Direction * (float)0.2f));

                    SyncData.Round3(ref targetPos);
                    if (navService.CanGo(Position, targetPos) == false)
                    {
                        return;
                    }
                    Position = navService.AdjustMovePosition(Position, targetPos, targetPos, this);
                    moveValue -= 0.2f;
                }

                targetPos = Position + ((ForceMove_Direction * moveValue));
                SyncData.Round3(ref targetPos);

                if (navService.CanGo(Position, targetPos) == false)
                {
                    return;
                }
                Position = navService.AdjustMovePosition(Position, targetPos, targetPos, this);
            }
            else
            {
                // After ForceMove_Time, the agent snaps to its cell height, the fields are
                // cleared, and State_Move restores path following and the flags.
                GridCell curCell = navService.GetCell(Position);
                if (curCell != null)
                {
                    Vector3d goalPos = Position;
                    goalPos.y = curCell.height;
                    Position = goalPos;
                }
                ForceMove_Direction = Vector3d.zero;
                ForceMove_Distance = 0;
                ForceMove_Progress = 0;
                ForceMove_Time = 0;
                State_Move();
            }
        }
        #endregion

        #region NoPath (직진만)
        private void Move_NoPathMove(double deltaTime)
        {
            // 목표 위치까지 왔다.
            if (targetPosition == Position) return;

            // Each step is speed × deltaTime straight at targetPosition, without steering. The
            // routine goes idle once Position equals targetPosition exactly, which the clamped
            // last step reaches when the adjustment leaves it unchanged.
            Vector3d targetPos = targetPosition;
            _faceDirection = targetPos - Position;
            _faceDirection.Normalize();

            double goalDistance = NkArithmeticD.Distance2DFromVec3(targetPos, Position);
            double moveDistance = speed * deltaTime;
            if (moveDistance < goalDistance)
            {
                targetPos = Position + (_faceDirection * moveDistance);
            }

            SyncData.Round3(ref targetPos);
            Vector3d adjustPos = Vector3d.zero;
            if (UnitType == UnitType.Air)
            {
                // 공중 유닛의 경우 이동 가능여부를 체크해서 이동 가능하면 바로 이동
                // 서있는 곳은 장애물을 피해서 서있는게 아니라 공중에 있기 때문
                adjustPos = targetPos;
            }
            else
            {
                // Ground steps go through AdjustMovePosition with no agent passed.
                adjustPos = navService.AdjustMovePosition(Position, targetPos, targetPosition, null);
            }

            Position = adjustPos;
        }

        // 운송기 포함
        private void Move_NoPathMoveForLift(double deltaTime)
        {
            // 목표 위치까지 왔다.
            if (targetPosition == Position) return;

            Vector3d targetPos = targetPosition;
            _faceDirection = targetPos - Position;
            _faceDirection.Normalize();

            double goalDistance = NkArithmeticD.Distance2DFromVec3(targetPos, Position);
            double moveDistance = speed * deltaTime;
            if (moveDistance < goalDistance)
            {
                targetPos = Position + (_faceDirection * moveDistance);
            }
            SyncData.Round3(ref targetPos);

            Vector3d adjustPos = Vector3d.zero;
            if (UnitType == UnitType.Air)
            {
                // 공중 유닛의 경우 이동 가능여부를 체크해서 이동 가능하면 바로 이동
                // 서있는 곳은 장애물을 피해서 서있는게 아니라 공중에 있기 때문
                adjustPos = targetPos;
            }
            else
            {
                // Ground steps are adjusted only when the destination cell exists and has weight
                // below 5; otherwise the agent holds still this tick.
                GridCell dbgCell = navService.GetCell(targetPos);
                if (dbgCell != null && dbgCell.weight < 5)
                {
                    adjustPos = navService.AdjustMovePosition(Position, targetPos, targetPosition, null);
                }
                else
                {
                    adjustPos = Position;
                }
            }

            Position = adjustPos;
        }
        #endregion

        #region NoAdjustMove (충돌회피없고 직선 도착지전까지)
        private void Move_NoAdjustMove(double deltaTime)
        {
            // 목표 위치까지 왔다.
            if (targetPosition == Position) return;

            Vector3d targetPos = targetPosition;
            _faceDirection = targetPos - Position;
            _faceDirection.Normalize();

            double goalDistance = NkArithmeticD.Distance2DFromVec3(targetPos, Position);
            double moveDistance = speed * deltaTime;
            if (moveDistance < goalDistance)
            {
                targetPos = Position + (_faceDirection * moveDistance);
            }
            SyncData.Round3(ref targetPos);

            Vector3d adjustPos = Vector3d.zero;
            if (UnitType == UnitType.Air)
            {
                // 공중 유닛의 경우 이동 가능여부를 체크해서 이동 가능하면 바로 이동
                // 서있는 곳은 장애물을 피해서 서있는게 아니라 공중에 있기 때문
                adjustPos = targetPos;
            }
            else
            {
                // Ground steps are all-or-nothing: the whole clamped step is taken when
                // CanGoWidthSize accepts it for this agent, otherwise the agent stays put, with no
                // sliding along obstacles.
                if (navService.CanGoWidthSize(Position, targetPos, this, false))
                {
                    adjustPos = targetPos;
                }
                else
                {
                    adjustPos = Position;
                }
            }

            Position = adjustPos;
        }


        /// <summary>
        /// Also goes idle when targetPosition is zero. CheckNextPath sets that after popping the
        /// single waypoint, because dontUsePathStack is false for this routine. Unlike
        /// Move_NoAdjustMove, it passes true as the last argument of CanGoWidthSize.
        /// </summary>
        private void Move_NoAdjustMoveIgnoreUnit(double deltaTime)
        {
            // 목표 위치까지 왔다.
            if (targetPosition == Position || targetPosition == Vector3d.zero)
                return;

            Vector3d targetPos = targetPosition;
            _faceDirection = targetPos - Position;
            _faceDirection.Normalize();

            double goalDistance = NkArithmeticD.Distance2DFromVec3(targetPos, Position);
            double moveDistance = speed * deltaTime;
            if (moveDistance < goalDistance)
            {
                targetPos = Position + (_faceDirection * moveDistance);
            }
            SyncData.Round3(ref targetPos);

            Vector3d adjustPos = Vector3d.zero;
            if (UnitType == UnitType.Air)
            {
                // 공중 유닛의 경우 이동 가능여부를 체크해서 이동 가능하면 바로 이동
                // 서있는 곳은 장애물을 피해서 서있는게 아니라 공중에 있기 때문
                adjustPos = targetPos;
            }
            else
            {
                if (navService.CanGoWidthSize(Position, targetPos, this, true))
                {
                    adjustPos = targetPos;
                }
                else
                {
                    adjustPos = Position;
                }
            }

            Position = adjustPos;
        }
        #endregion

        #region OverLap Position를 향해 무조건 이동 (겹치는 위치를 빠져나가기 위함)
        private void Move_OverLapMove(double deltaTime)
        {
            // 목표 위치까지 왔다.
            if (targetPosition == Position) return;

            Vector3d goalPos = targetPosition;
            _faceDirection = goalPos - Position;
            _faceDirection.Normalize();

            double goalDistance = NkArithmeticD.Distance2DFromVec3(goalPos, Position);
            double moveDistance = speed * deltaTime;
            if (moveDistance < goalDistance)
            {
                goalPos = Position + (_faceDirection * moveDistance);
            }
            SyncData.Round3(ref goalPos);

            Vector3d adjustPos = Vector3d.zero;
            if (UnitType == UnitType.Air)
            {
                // 공중 유닛의 경우 이동 가능여부를 체크해서 이동 가능하면 바로 이동
                // 서있는 곳은 장애물을 피해서 서있는게 아니라 공중에 있기 때문
                adjustPos = goalPos;
            }
            else
            {
                // Ground steps are taken whenever CheckSizeCanMoveWeight allows moving from
                // Position to the step for this Size; no collision adjustment is applied.
                if (navService.curContext.CheckSizeCanMoveWeight(Position, goalPos, Size))
                {
                    adjustPos = goalPos;
                }
                else
                {
                    adjustPos = Position;
                }
            }

            Position = adjustPos;
        }
        #endregion

        #endregion
    }
}
