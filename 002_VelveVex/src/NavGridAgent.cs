using System;
using System.Collections.Generic;
using UnityEngine;
using NavMeshPlus.Plugin;

/// <summary>
/// Walks a scene object over the navigation grid of the current map (NavGridMain's service): a
/// destination set through SetDestinationBlindly is searched on the grid and followed waypoint by
/// waypoint; one set through destination is walked in a straight line. Each frame the agent
/// speeds up by acceleration to speed, turns toward its way at angularSpeed, and stops on the last
/// waypoint (stoppingDistance). An agent that is held back (it moves slower than
/// blockedSqrtVelocity of its speed for checkBlockingTime seconds, or the grid ahead is closed
/// within chkeckFowardDist) searches a detour when autoDetour is set. The other states move it
/// outside the path: flying in a straight line, knocked back, pushed, or climbing a castle stair.
/// </summary>
public class NavGridAgent : MonoBehaviour, INavAgent
{
	private delegate void MoveStateFunc(float deltaTime);

	/// <summary>The first obstacle id SetDestinationBlindly reports when no way to the target was found.</summary>
	public const int PATH_FAIL = 100000000;

	private static List<NavGridAgent> s_Agents = new List<NavGridAgent>();

	public NavGridService navService;

	public AgentSearchAlgorithm algorithm = AgentSearchAlgorithm.LOCAL;
	public int searchDepth;
	public bool useAvoidancePriority;
	public float blockedSqrtVelocity = 0.975f;
	public float checkBlockingTime = 3f;
	public bool autoDetour = true;
	public BlockCondition blockCondition = BlockCondition.NONE;
	public float chkeckFowardDist = 2.75f;
	public float radius = 0.5f;
	public ObstacleAvoidanceType obstacleAvoidanceType = ObstacleAvoidanceType.NoObstacleAvoidance;
	public float acceleration = 8f;
	public float speed = 3.5f;
	public bool updateRotation = true;
	public bool updatePosition = true;
	public bool autoBreaking = true;
	public float stoppingDistance;
	public float angularSpeed = 120f;
	public bool jumpAble;

	public Action<NavGridAgent> callbackInterruptedness;
	public Action<NavGridAgent> callbackDetourStart;
	public Action<NavGridAgent> callbackDetourEnd;
	public Action<NavGridAgent> callbackPathComplete;
	public Action<NavGridAgent, NavGridObstacle> callbackFail;

	private Stack<Vector3> m_PathStack = new Stack<Vector3>();
	private Vector3 m_Destination;
	private Vector3 m_FaceDirection = Vector3.forward;
	private Vector3 m_NextPosition;
	private bool m_Stop;
	private bool m_Detouring;
	private float m_CurSpeed;
	private float m_BlockedTime;

	private MoveStateFunc m_MoveState;
	private MoveStateFunc m_PathMoveState;

	private Vector3 m_ForceDir;
	private float m_ForceRemain;
	private float m_ForceSpeed;
	private Vector3 m_ClimbTarget;

	private int m_Id;
	private int m_TeamId = -1;
	private int m_Size = 1;
	private int m_Priority;
	private int m_IgnoreObstacleID = -1;
	private bool m_UseIgnoreOption;
	private int m_AttackRange = 1;
	private int m_PathDepth;
	private GridCell m_Cell;
	private PathFindType m_PathType = PathFindType.grid;
	private UnitType m_UnitType = UnitType.Unit;
	private ActionState m_State = ActionState.Stop;

	public Vector3 destination
	{
		get { return m_Destination; }
		set
		{
			Resume();
			m_Destination = value;
			m_PathStack.Clear();
			m_PathStack.Push(value);
			SetDetouring(false);
			m_BlockedTime = 0f;
		}
	}

	/// <summary>The point the agent walks to now: its next waypoint, or where it stands when it has no path.</summary>
	public Vector3 steeringTarget
	{
		get
		{
			if (m_PathStack.Count > 0)
				return m_PathStack.Peek();
			return AgentPosition;
		}
	}

	/// <summary>The flat unit direction the agent last walked (or was turned) in.</summary>
	public Vector3 faceDirection
	{
		get { return m_FaceDirection; }
	}

	public bool hasPath
	{
		get { return m_PathStack.Count > 0; }
	}

	public bool isDetouring
	{
		get { return m_Detouring; }
	}

	private Vector3 AgentPosition
	{
		get { return updatePosition ? transform.position : m_NextPosition; }
	}

	private void Awake()
	{
		m_NextPosition = transform.position;
		if (m_MoveState == null)
			State_Move();
	}

	private void OnEnable()
	{
		if (!s_Agents.Contains(this))
			s_Agents.Add(this);
	}

	private void OnDisable()
	{
		s_Agents.Remove(this);
	}

	/// <summary>Ground walk along the searched path (the default).</summary>
	public void State_Move()
	{
		m_UnitType = UnitType.Unit;
		m_PathMoveState = Move_Path;
		m_MoveState = m_PathMoveState;
	}

	/// <summary>A bird: flies straight to its destination over everything, no grid search.</summary>
	public void State_BirdFlyMove()
	{
		m_UnitType = UnitType.Air;
		m_PathMoveState = Move_Fly;
		m_MoveState = m_PathMoveState;
	}

	/// <summary>
	/// Throws the agent distance away from _pos (the hitter) at speed, then goes back to its way.
	/// </summary>
	public void State_KnockBack(Vector3 _pos, float distance, float speed)
	{
		Vector3 dir = AgentPosition - _pos;
		StartForceMove(dir, distance, speed);
	}

	/// <summary>Pushes the agent distance toward _pos at speed, then goes back to its way.</summary>
	public void State_ForceMove(Vector3 _pos, float distance, float speed)
	{
		Vector3 dir = _pos - AgentPosition;
		StartForceMove(dir, distance, speed);
	}

	/// <summary>Climbs straight to the stair cell at pos (the grid has no way up there), then walks on.</summary>
	public void State_ClimbStair(Vector3 pos)
	{
		m_ClimbTarget = pos;
		m_MoveState = Move_Climb;
	}

	private void StartForceMove(Vector3 dir, float distance, float speed)
	{
		dir.y = 0f;
		if (dir.sqrMagnitude <= 0f || distance <= 0f || speed <= 0f)
			return;
		m_ForceDir = dir.normalized;
		m_ForceRemain = distance;
		m_ForceSpeed = speed;
		m_MoveState = Move_Force;
	}

	/// <summary>
	/// Searches the grid from where the agent stands to pos and walks it. result is -1 on a free
	/// way, the id of the first obstacle the way meets, or PATH_FAIL when no way reaches pos (the
	/// agent then walks as near as the search came, or straight at pos). Returns whether a way
	/// reaches pos.
	/// </summary>
	public bool SetDestinationBlindly(Vector3 pos, out int result)
	{
		Resume();
		m_Destination = pos;
		SetDetouring(false);
		m_BlockedTime = 0f;
		return SearchPath(pos, out result);
	}

	private bool SearchPath(Vector3 pos, out int result)
	{
		result = -1;
		m_PathStack.Clear();

		Vector3d start = Vector3d.Convert(AgentPosition);
		Vector3d target = Vector3d.Convert(pos);
		if (m_UnitType == UnitType.Air || navService == null || navService.GetCell(target) == null || navService.GetCell(start) == null)
		{
			m_PathStack.Push(pos);
			return true;
		}

		// BV walks straight where the grid shows the line free, and searches only around what is in the way.
		if (algorithm == AgentSearchAlgorithm.BV && navService.CanGo(start, target) && !navService.IsFowardBlocked(start, target, (target - start).magnitude + 1.0))
		{
			m_PathStack.Push(pos);
			return true;
		}

		navService.ClearTemporalReturnValueBuffers();
		bool found = navService.FindPathBlindly(start, target, searchDepth, GetSearch(), this);
		Stack<Vector3d> detours = new Stack<Vector3d>();
		if (found)
		{
			ObstacleInfo obstacle = new ObstacleInfo(-1, new Point());
			if (navService.Get1stObstacle(ref obstacle, this))
				result = obstacle.battleID;
		}
		else
		{
			result = PATH_FAIL;
		}
		navService.FillPath(detours);

		// FillPath leaves the next waypoint on top and the end of the way at the bottom; a way
		// that reaches the target ends on the exact target, not on its cell's centre.
		List<Vector3d> points = new List<Vector3d>(detours);
		for (int i = points.Count - 1; i >= 0; --i)
		{
			Vector3 p = points[i].unityVector3;
			if (i == points.Count - 1 && found)
				p = pos;
			m_PathStack.Push(p);
		}
		if (m_PathStack.Count == 0)
			m_PathStack.Push(pos);

		if (!found && callbackFail != null)
			callbackFail(this, null);
		return found;
	}

	/// <summary>
	/// The grid search the agent's algorithm runs: LOCAL and BV take the one the map is set to.
	/// </summary>
	private AgentSearchAlgorithm GetSearch()
	{
		if (algorithm != AgentSearchAlgorithm.LOCAL && algorithm != AgentSearchAlgorithm.BV)
			return algorithm;
		if (navService.curContext.algorithm == SearchAlgorithm.BFS)
			return AgentSearchAlgorithm.Bfs;
		return AgentSearchAlgorithm.AStar;
	}

	public void Stop()
	{
		m_Stop = true;
		m_CurSpeed = 0f;
		m_State = ActionState.Stop;
	}

	public void Resume()
	{
		m_Stop = false;
	}

	public void ResetPath()
	{
		m_PathStack.Clear();
		m_Destination = AgentPosition;
		SetDetouring(false);
		m_BlockedTime = 0f;
	}

	/// <summary>Puts the agent at pos at once, on the grid's height there, and drops its way.</summary>
	public void Warp(Vector3 pos)
	{
		GridCell cell = navService != null ? navService.GetCell(pos) : null;
		if (cell != null && m_UnitType != UnitType.Air)
			pos.y = cell.height;
		m_PathStack.Clear();
		m_CurSpeed = 0f;
		SetPosition(pos);
	}

	/// <summary>Moves the agent by offset without touching its way.</summary>
	public void Move(Vector3 offset)
	{
		SetPosition(AgentPosition + offset);
	}

	private void SetPosition(Vector3 pos)
	{
		m_NextPosition = pos;
		if (updatePosition)
			transform.position = pos;
		m_Cell = navService != null ? navService.GetCell(pos) : null;
	}

	private void Update()
	{
		float deltaTime = Time.deltaTime;
		if (deltaTime <= 0f || m_MoveState == null)
			return;
		if (m_Stop && m_MoveState == m_PathMoveState)
			return;
		m_MoveState(deltaTime);
	}

	private void Move_Path(float deltaTime)
	{
		if (m_PathStack.Count == 0)
			return;

		Vector3 pos = AgentPosition;
		if (autoDetour && IsForwardClosed(pos))
		{
			Detour();
			if (m_PathStack.Count == 0)
				return;
		}

		Vector3 before = pos;
		if (!StepToward(ref pos, deltaTime))
			return;
		pos = Avoid(pos);
		SetPosition(pos);
		CheckBlocked(before, pos, deltaTime);
	}

	private void Move_Fly(float deltaTime)
	{
		if (m_PathStack.Count == 0)
			return;
		Vector3 pos = AgentPosition;
		if (StepToward(ref pos, deltaTime))
			SetPosition(pos);
	}

	/// <summary>
	/// Walks pos toward the top waypoint: speeds up by acceleration, slows down on the last
	/// waypoint when autoBreaking, turns by angularSpeed. Returns false when the way is done.
	/// </summary>
	private bool StepToward(ref Vector3 pos, float deltaTime)
	{
		Vector3 target = m_PathStack.Peek();
		Vector3 to = target - pos;
		if (m_UnitType != UnitType.Air)
			to.y = 0f;
		float dist = to.magnitude;
		bool last = m_PathStack.Count == 1;

		if (dist <= (last ? stoppingDistance : 0f) + 0.0001f)
		{
			m_PathStack.Pop();
			if (m_PathStack.Count == 0)
			{
				ArriveEnd();
				return false;
			}
			return true;
		}

		m_CurSpeed = Mathf.Min(speed, m_CurSpeed + acceleration * deltaTime);
		if (last && autoBreaking && acceleration > 0f)
		{
			// Speed that still stops on the point at this deceleration: v = sqrt(2 a d).
			m_CurSpeed = Mathf.Min(m_CurSpeed, Mathf.Sqrt(2f * acceleration * dist));
		}

		Vector3 dir = to / dist;
		Turn(new Vector3(dir.x, 0f, dir.z), deltaTime);

		float step = m_CurSpeed * deltaTime;
		if (step >= dist)
		{
			pos = target;
			m_PathStack.Pop();
			if (m_PathStack.Count == 0)
			{
				if (m_UnitType != UnitType.Air)
					pos.y = GroundHeight(pos);
				SetPosition(pos);
				ArriveEnd();
				return false;
			}
		}
		else
		{
			pos += dir * step;
			if (m_UnitType != UnitType.Air)
				pos.y = GroundHeight(pos);
		}
		m_State = ActionState.Move;
		return true;
	}

	private void Turn(Vector3 dir, float deltaTime)
	{
		if (dir.sqrMagnitude <= 0f)
			return;
		dir.Normalize();
		if (angularSpeed > 0f)
		{
			Quaternion from = Quaternion.LookRotation(m_FaceDirection);
			Quaternion to = Quaternion.LookRotation(dir);
			m_FaceDirection = Quaternion.RotateTowards(from, to, angularSpeed * deltaTime) * Vector3.forward;
		}
		else
		{
			m_FaceDirection = dir;
		}
		if (updateRotation)
			transform.rotation = Quaternion.LookRotation(m_FaceDirection);
	}

	private float GroundHeight(Vector3 pos)
	{
		GridCell cell = navService != null ? navService.GetCell(pos) : null;
		if (cell == null)
			return pos.y;
		return cell.height;
	}

	private void ArriveEnd()
	{
		m_CurSpeed = 0f;
		m_BlockedTime = 0f;
		m_State = ActionState.Stop;
		if (m_Detouring)
			SetDetouring(false);
		if (callbackPathComplete != null)
			callbackPathComplete(this);
	}

	/// <summary>
	/// Keeps agents that avoid one another from standing in each other: the step is pushed out of
	/// the circle (radius plus the other's radius) of every other avoiding agent.
	/// </summary>
	private Vector3 Avoid(Vector3 pos)
	{
		if (obstacleAvoidanceType == ObstacleAvoidanceType.NoObstacleAvoidance)
			return pos;
		for (int i = 0; i < s_Agents.Count; ++i)
		{
			NavGridAgent other = s_Agents[i];
			if (other == this || other.obstacleAvoidanceType == ObstacleAvoidanceType.NoObstacleAvoidance)
				continue;
			// With priorities, the one that moves yields only to those standing still.
			if (useAvoidancePriority && other.hasPath)
				continue;
			Vector3 away = pos - other.AgentPosition;
			away.y = 0f;
			float min = radius + other.radius;
			float d = away.magnitude;
			if (d >= min || d <= 0.0001f)
				continue;
			pos += away / d * (min - d);
		}
		return pos;
	}

	/// <summary>Whether the grid within chkeckFowardDist on the way to the next waypoint is closed.</summary>
	private bool IsForwardClosed(Vector3 pos)
	{
		if (navService == null || !navService.isMapExist || chkeckFowardDist <= 0f)
			return false;
		if (blockCondition == BlockCondition.NONE)
			return false;
		return navService.IsFowardBlocked(Vector3d.Convert(pos), Vector3d.Convert(m_PathStack.Peek()), chkeckFowardDist);
	}

	/// <summary>
	/// An agent that keeps moving slower than blockedSqrtVelocity of its speed for
	/// checkBlockingTime seconds is held back: it is told so and, with autoDetour, searches anew.
	/// </summary>
	private void CheckBlocked(Vector3 before, Vector3 after, float deltaTime)
	{
		if (m_PathStack.Count == 0 || checkBlockingTime <= 0f)
		{
			m_BlockedTime = 0f;
			return;
		}
		Vector3 moved = after - before;
		moved.y = 0f;
		float velocity = moved.magnitude / deltaTime;
		if (m_CurSpeed < speed || velocity >= speed * blockedSqrtVelocity)
		{
			m_BlockedTime = 0f;
			return;
		}
		m_BlockedTime += deltaTime;
		if (m_BlockedTime < checkBlockingTime)
			return;
		m_BlockedTime = 0f;
		if (callbackInterruptedness != null)
			callbackInterruptedness(this);
		if (autoDetour)
			Detour();
	}

	private void Detour()
	{
		SetDetouring(true);
		int result;
		SearchPath(m_Destination, out result);
	}

	private void SetDetouring(bool detouring)
	{
		if (m_Detouring == detouring)
			return;
		m_Detouring = detouring;
		if (detouring)
		{
			if (callbackDetourStart != null)
				callbackDetourStart(this);
		}
		else if (callbackDetourEnd != null)
		{
			callbackDetourEnd(this);
		}
	}

	private void Move_Force(float deltaTime)
	{
		float step = Mathf.Min(m_ForceRemain, m_ForceSpeed * deltaTime);
		Vector3 pos = AgentPosition + m_ForceDir * step;
		GridCell cell = navService != null ? navService.GetCell(pos) : null;
		// A push stops at a closed cell instead of carrying the agent into a wall.
		if (navService != null && navService.isMapExist && (cell == null || !cell.isNavigableWeight))
		{
			m_ForceRemain = 0f;
		}
		else
		{
			if (cell != null)
				pos.y = cell.height;
			SetPosition(pos);
			m_ForceRemain -= step;
		}
		if (m_ForceRemain <= 0f)
			EndSpecialMove();
	}

	private void Move_Climb(float deltaTime)
	{
		Vector3 pos = AgentPosition;
		Vector3 to = m_ClimbTarget - pos;
		float dist = to.magnitude;
		float step = speed * deltaTime;
		if (dist <= step || dist <= 0.0001f)
		{
			SetPosition(m_ClimbTarget);
			EndSpecialMove();
			return;
		}
		Turn(new Vector3(to.x, 0f, to.z), deltaTime);
		SetPosition(pos + to / dist * step);
	}

	private void EndSpecialMove()
	{
		m_MoveState = m_PathMoveState;
		if (m_PathStack.Count > 0 && m_UnitType != UnitType.Air)
		{
			int result;
			SearchPath(m_Destination, out result);
		}
	}

	#region INavAgent
	int INavAgent.Id { get { return m_Id; } set { m_Id = value; } }
	int INavAgent.TeamId { get { return m_TeamId; } set { m_TeamId = value; } }
	int INavAgent.Size { get { return m_Size; } set { m_Size = value; } }
	int INavAgent.Priority { get { return m_Priority; } set { m_Priority = value; } }
	int INavAgent.IgnoreObstacleID { get { return m_IgnoreObstacleID; } set { m_IgnoreObstacleID = value; } }
	bool INavAgent.UseIgnoreOption { get { return m_UseIgnoreOption; } set { m_UseIgnoreOption = value; } }
	int INavAgent.AttackRange { get { return m_AttackRange; } set { m_AttackRange = value; } }
	int INavAgent.PathDepth { get { return m_PathDepth; } set { m_PathDepth = value; } }
	GridCell INavAgent.Cell { get { return m_Cell; } set { m_Cell = value; } }
	Vector3d INavAgent.Position { get { return Vector3d.Convert(AgentPosition); } }
	PathFindType INavAgent.PathType { get { return m_PathType; } set { m_PathType = value; } }
	UnitType INavAgent.UnitType { get { return m_UnitType; } set { m_UnitType = value; } }
	ActionState INavAgent.State { get { return m_State; } set { m_State = value; } }

	int INavAgent.PathFindToken()
	{
		int result;
		SearchPath(m_Destination, out result);
		return 1;
	}

	Vector3d INavAgent.GetTargetPoint()
	{
		return Vector3d.Convert(m_Destination);
	}
	#endregion
}
