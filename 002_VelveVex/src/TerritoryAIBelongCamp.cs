/*
 * Steers a unit that belongs to a camp building through a state machine that acts at most every
 * half second. It first walks the unit to its own spot at the camp. Kind 1005 units then go to a
 * random wall-floor cell near the camp, while other units idle by drifting back to their spot.
 * Whenever the camp's cell changes, the unit is sent back toward the camp. Execute returns false
 * when the unit has no camp or is removed on arrival, and true otherwise.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using InHouse.Framework.ActiveState;

public class TerritoryAIBelongCamp : TerritoryAIOrder
{
	private enum eState
	{
		STATE_INITALIZE,
		STATE_INITIALZE_MOVEOTO_CAMP,
		STATE_MOVETO_CAMP,
		STATE_ARRIVED_CAMP,
		STATE_INITIALIZE_MOVETO_WALLFLOOR,
		STATE_MOVETO_WALLFLOOR,
		STATE_INITALIZE_WALLFLOOR_IDLE,
		STATE_WALLFLOOR_IDLE,
		STATE_INITALIZE_IDLE,
		STATE_IDLE
	}

	private eState state;

	private float _start;

	private int camp_x;

	private int camp_y;

	private float camp_moveto_x;

	private float camp_moveto_y;

	private Vector3 wallfloor_dest = default(Vector3);

	private float idle_dest_x;

	private float idle_dest_y;

	private float idle_update_time;

	public TerritoryAIBelongCamp(CTerritoryUnit unit, float interval)
	{
		_unit = unit;
		_interval = 0.5f;
		state = eState.STATE_INITALIZE;
	}

	public override bool Execute(IActiveStateContainer asc)
	{
		float num = Time.time;
		// _start starts at 0, so the first call acts once Time.time reaches 0.5. After that, each
		// acting call pushes the next one 0.5 seconds later.
		if (num < _start + _interval)
		{
			return true;
		}
		_start = num;
		CTerritoryBuilding camp = _unit.GetCamp();
		// With no camp there is nothing to follow, so false is returned before any state runs.
		if (camp == null)
		{
			return false;
		}
		switch (state)
		{
		case eState.STATE_INITALIZE:
			// The camp cell is recorded here so that check_camp_moved can later tell when the camp
			// has been relocated.
			camp_x = camp.cell.X;
			camp_y = camp.cell.Y;
			if (_unit.IsMoveCamp())
			{
				state = eState.STATE_INITIALZE_MOVEOTO_CAMP;
			}
			else if (_unit.Kind == 1005)
			{
				MOVETO_WALLFLOOR();
			}
			else
			{
				state = eState.STATE_INITALIZE_IDLE;
			}
			break;
		case eState.STATE_INITIALZE_MOVEOTO_CAMP:
			// GetCampUnitPos gives this unit's x and z spot at the camp. The unit's current height
			// is kept as y.
			camp.GetCampUnitPos(out camp_moveto_x, out camp_moveto_y, _unit);
			_unit.baseObj.Stop();
			_unit.MoveTo(new Vector3(camp_moveto_x, _unit.baseObj.Pos.y, camp_moveto_y), true);
			state = eState.STATE_MOVETO_CAMP;
			break;
		case eState.STATE_MOVETO_CAMP:
			// If the camp moved, the spot is recomputed on the next tick instead of walking on to
			// the old one.
			if (check_camp_moved())
			{
				state = eState.STATE_INITIALZE_MOVEOTO_CAMP;
			}
			else
			{
				if (isarrived(camp_moveto_x, camp_moveto_y))
				{
					state = eState.STATE_ARRIVED_CAMP;
				}
				break;
			}
			break;
		case eState.STATE_ARRIVED_CAMP:
			NrTSingleton<QuestManager>.Instance.TutorialInfo.UpdateCheckUnit();
			// A unit that disappears on arrival is destroyed, removed from the camp's data and
			// unlinked from the camp. It then ends its order by returning false.
			if (_unit.IsDisappearArriveCamp())
			{
				_unit.Destroy();
				camp.GetCampData().Remove(_unit);
				_unit.ResetCamp();
				return false;
			}
			if (_unit.Kind == 1005)
			{
				MOVETO_WALLFLOOR();
			}
			else
			{
				state = eState.STATE_INITALIZE_IDLE;
			}
			break;
		case eState.STATE_INITIALIZE_MOVETO_WALLFLOOR:
		{
			// Counts this unit as moving. It is decremented when the unit arrives, when the camp
			// moves during the walk, or when no wall-floor destination is found.
			NrTSingleton<TerritoryMap>.Instance.IncreaseMoveUnit();
			BaseTable.NrUnitInfo nrUnitInfo = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(camp.kind, BaseTable.NrUnitInfoType.BASE);
			MapCell mapCell;
			// Random wall-floor cells within the camp kind's AttackRangeMax are drawn until one
			// lacks the NOT_BUILD attribute. A null result stops the search.
			do
			{
				mapCell = NrTSingleton<TerritoryMap>.Instance.FindRandomWallFloor(camp.cell.X, camp.cell.Y, nrUnitInfo.AttackRangeMax);
				if (mapCell == null)
				{
					break;
				}
			}
			while (mapCell.IsATB(MapCell.eCELLATB.CELLATR_NOT_BUILD));
			if (mapCell != null)
			{
				NavMeshHit hit;
				// The sample starts at the cell centre (+0.5) at height 2 and must hit the Jump
				// nav layer within 3 units to give a destination.
				if (NavMesh.SamplePosition(new Vector3((float)mapCell.X + 0.5f, 2f, (float)mapCell.Y + 0.5f), out hit, 3f, 1 << NavMesh.GetNavMeshLayerFromName("Jump")))
				{
					wallfloor_dest = hit.position;
					_unit.MoveTo(wallfloor_dest, true);
					state = eState.STATE_MOVETO_WALLFLOOR;
				}
				else
				{
					state = eState.STATE_INITALIZE_IDLE;
					NrTSingleton<TerritoryMap>.Instance.DecreaseMoveUnit();
				}
			}
			else
			{
				state = eState.STATE_INITALIZE_IDLE;
				NrTSingleton<TerritoryMap>.Instance.DecreaseMoveUnit();
			}
			break;
		}
		case eState.STATE_MOVETO_WALLFLOOR:
			if (check_camp_moved())
			{
				state = eState.STATE_INITIALZE_MOVEOTO_CAMP;
				NrTSingleton<TerritoryMap>.Instance.DecreaseMoveUnit();
			}
			else
			{
				// isarrived treats a stopped unit as arrived, so a unit that halts short of the
				// spot also ends its walk here.
				if (isarrived(wallfloor_dest.x, wallfloor_dest.z))
				{
					state = eState.STATE_INITALIZE_WALLFLOOR_IDLE;
					_unit.baseObj.LookOut();
					NrTSingleton<TerritoryMap>.Instance.DecreaseMoveUnit();
				}
				break;
			}
			break;
		case eState.STATE_INITALIZE_WALLFLOOR_IDLE:
			state = eState.STATE_WALLFLOOR_IDLE;
			break;
		case eState.STATE_WALLFLOOR_IDLE:
			if (check_camp_moved())
			{
				state = eState.STATE_INITIALZE_MOVEOTO_CAMP;
			}
			break;
		case eState.STATE_INITALIZE_IDLE:
			// A value of 0 in both coordinates means no idle destination is set.
			idle_dest_x = 0f;
			idle_dest_y = 0f;
			// The first idle check comes 0 to 1 second later, so units do not all act on the same
			// tick.
			idle_update_time = num + UnityEngine.Random.Range(0f, 1f);
			state = eState.STATE_IDLE;
			break;
		case eState.STATE_IDLE:
			if (check_camp_moved())
			{
				state = eState.STATE_INITIALZE_MOVEOTO_CAMP;
			}
			else
			{
				if (idle_update_time < num)
				{
					idle_update_time = num + UnityEngine.Random.Range(4f, 7f);
					// A destination that has been reached is cleared so that a new one can be
					// chosen below.
					if (idle_dest_x != 0f && idle_dest_y != 0f && isarrived(idle_dest_x, idle_dest_y))
					{
						idle_dest_x = 0f;
						idle_dest_y = 0f;
					}
					if (idle_dest_x == 0f && idle_dest_y == 0f)
					{
						float x_pos;
						float y_pos;
						bool flag = true;
						camp.GetCampUnitPos(out x_pos, out y_pos, _unit);
						float num2 = _unit.baseObj.Pos.x - x_pos;
						float num3 = _unit.baseObj.Pos.z - y_pos;
						float num4 = (float)Math.Sqrt(num2 * num2 + num3 * num3);
						// A unit within 1 unit of its camp spot stays put. For example, an offset
						// of (0.6, 0.8) gives a distance of 1.0, so the unit does not move.
						if (num4 <= 1f)
						{
							flag = false;
						}
						if (flag)
						{
							idle_dest_x = x_pos;
							idle_dest_y = y_pos;
							_unit.baseObj.Stop();
							_unit.MoveTo(new Vector3(idle_dest_x, _unit.baseObj.Pos.y, idle_dest_y), true);
						}
					}
				}
				break;
			}
			break;
		}
		return true;
	}

	private void MOVETO_WALLFLOOR()
	{
		state = eState.STATE_INITIALIZE_MOVETO_WALLFLOOR;
	}

	private bool isarrived(float dest_x, float dest_y)
	{
		// A unit that is not moving counts as arrived wherever it is. A moving unit must be within
		// 0.1 of the destination on the x-z plane.
		if (!_unit.baseObj.IsMoving())
		{
			return true;
		}
		float x = _unit.baseObj.Pos.x;
		float z = _unit.baseObj.Pos.z;
		float num = x - dest_x;
		float num2 = z - dest_y;
		float num3 = (float)Math.Sqrt(num * num + num2 * num2);
		if (num3 <= 0.1f)
		{
			return true;
		}
		return false;
	}

	private bool check_camp_moved()
	{
		CTerritoryBuilding camp = _unit.GetCamp();
		// The stored cell is updated when a move is reported, so each relocation is reported only
		// once.
		if (camp_x != camp.cell.X || camp_y != camp.cell.Y)
		{
			camp_x = camp.cell.X;
			camp_y = camp.cell.Y;
			return true;
		}
		return false;
	}
}
