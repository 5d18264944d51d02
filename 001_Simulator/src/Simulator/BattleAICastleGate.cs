/*
 * Fires a castle gate's defensive item at nearby enemies. Execute runs at most once per attack
 * interval and picks the highest-level usable item whose USE_TYPE is CASTLEGATE from the owning
 * player's item worker. It fires only when some soldier, general or mechanic within the gate's
 * sight stands on a cell where IsBattleOutside is true. It then damages every such enemy within
 * the item's RANGE, plays an effect and reports the use to the player. The player, sight and
 * interval are captured once in the constructor.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Simulator
{
	public class BattleAICastleGate : BattleAIOrder
	{
		/// <summary>
		/// Unit types that both enemy queries search. The list is built once in the static
		/// constructor and shared by every gate.
		/// </summary>
		private static List<GameDef.eUnitType> target_unit_types;

		private double sight;

		private double attackspeed;

		private BattlePlayer ally;

		private double time_attack;

		private double time_attack_interval;

		static BattleAICastleGate()
		{
			BattleAICastleGate.target_unit_types = new List<GameDef.eUnitType>
			{
				GameDef.eUnitType.Soldier,
				GameDef.eUnitType.General,
				GameDef.eUnitType.Mechanic
			};
		}

		public BattleAICastleGate(BattleUnit unit)
		{
			this._unit = unit;
			this._room = unit.BattleRoom;
			this._interval = 0.5;
			this.time_attack = 0.0;
			// Attack interval and sight are read once here, so later changes to the unit's
			// AttackSpeed or Sight do not reach this AI.
			this.time_attack_interval = unit.AttackSpeed;
			this.sight = unit.Info.Sight;
			this.ally = this._unit.BattleRoom.GetPlayer(this._unit.UID);
		}

		public override AiStateReturn Execute(IAiStateContainer asc)
		{
			if (this._unit.Dead)
			{
				return AiStateReturn.ReleaseState;
			}
			if (this._unit.CurPlayer != null)
			{
				if (this._unit.CurPlayer.PLAYERTYPE == BattlePlayer.eType.NATURAL)
				{
					return AiStateReturn.NoCountState;
				}
			}
			if (this._unit.IsBuild)
			{
				return AiStateReturn.ReleaseState;
			}
			if (this._unit.stopUpdate)
			{
				return AiStateReturn.NoCountState;
			}
			if (this.IsSkipByInterval())
			{
				return AiStateReturn.NoCountState;
			}
			// Throttle: nothing happens while time_attack plus the interval is still ahead of room
			// time. time_attack starts at 0, so the first check passes. For example, a last attack
			// at 20 with an interval of 3 blocks until about 23.
			if (SyncData.IsT1OverT2(this.time_attack + this.time_attack_interval, this._unit.BattleRoom.ElapsedTime))
			{
				return AiStateReturn.NoCountState;
			}
			// The timestamp is taken before the freeze and item checks, so a frozen gate, or one
			// without a usable item, still waits a full interval before trying again.
			this.time_attack = this._unit.BattleRoom.ElapsedTime;
			if (this._unit.BeFreezing)
			{
				return AiStateReturn.NoCountState;
			}
			ItemWorkerObject itemUsable = this.GetItemUsable();
			if (itemUsable == null)
			{
				return AiStateReturn.NoCountState;
			}
			BattleTeam team = this._unit.BattleRoom.GetTeam(this.ally.teamID);
			List<BattleUnit> enemyUnitList = this._unit.BattleRoom.GetEnemyUnitList(team.ID, BattleAICastleGate.target_unit_types, this._unit.CenterPos.x, this._unit.CenterPos.z, this.sight);
			for (int i = 0; i < enemyUnitList.Count; i++)
			{
				BattleUnit battleUnit = enemyUnitList[i];
				MapCell curCell = battleUnit.GetCurCell();
				// Keeps only enemies whose current cell IsBattleOutside. The index steps back
				// after RemoveAt so that the element shifted into this slot is not skipped.
				if (!curCell.IsBattleOutside())
				{
					enemyUnitList.RemoveAt(i);
					i--;
				}
			}
			if (enemyUnitList.Count <= 0)
			{
				return AiStateReturn.CountState;
			}
			// The damage query is separate: it uses the item's RANGE and does not apply the
			// outside-cell filter. The first list only decides whether to fire at all.
			List<BattleUnit> enemyUnitList2 = this._unit.BattleRoom.GetEnemyUnitList(team.ID, BattleAICastleGate.target_unit_types, this._unit.CenterPos.x, this._unit.CenterPos.z, (double)itemUsable.iteminfo.RANGE);
			if (enemyUnitList2.Count <= 0)
			{
				return AiStateReturn.CountState;
			}
			for (int j = 0; j < enemyUnitList2.Count; j++)
			{
				int damage = 0;
				// ATTACKTYPE 2 deals a percentage of the target's MaxHP, ATTACKTYPE 1 deals a flat
				// amount, and any other type deals 0. For example, MaxHP 2000 with ATTACKPOWER 15
				// gives 300.
				if (itemUsable.iteminfo.ATTACKTYPE == 2)
				{
					damage = (int)SyncData.Round3((double)enemyUnitList2[j].MaxHP * (double)itemUsable.iteminfo.ATTACKPOWER / 100.0);
				}
				else if (itemUsable.iteminfo.ATTACKTYPE == 1)
				{
					damage = (int)itemUsable.iteminfo.ATTACKPOWER;
				}
				enemyUnitList2[j].DamagedByItem(damage);
			}
			this._unit.simViewer.ShowLookDmAttackEffectForItem("Prefabs/Effects/eff_item_guardstone", "Etc/sfx_item_defendersstone", this._unit.CenterPos, 1f, 5f, -1);
			this.ally.OnItemUsed(itemUsable, this._unit.BattleRoom.ElapsedTime);
			return AiStateReturn.CountState;
		}

		/// <summary>
		/// Returns null when the player has no item worker or no CASTLEGATE item can be used at the
		/// current room time. Among usable items, the highest itemlevel wins, and on a tie the
		/// first one in the list is kept. Entries without iteminfo are logged and skipped.
		/// </summary>
		public ItemWorkerObject GetItemUsable()
		{
			ItemWorker itemworker = this.ally.get_itemworker();
			if (itemworker == null)
			{
				return null;
			}
			List<ItemWorkerObject> list = itemworker.get_objects();
			double elapsedTime = this._unit.BattleRoom.ElapsedTime;
			ItemWorkerObject itemWorkerObject = null;
			foreach (ItemWorkerObject current in list)
			{
				if (current.iteminfo == null)
				{
					MPLOG.LogError(string.Concat(new object[]
					{
						"CastleGateAI item kind:",
						current.itemkind,
						" lv:",
						current.itemlevel,
						" num:",
						current.itemnum,
						" is null"
					}), new object[0]);
					if (this._unit.BattleRoom.simulator.FrameHashLogger.active)
					{
						string message = string.Format("[CastleGateAI GetItemUsable : kind:{0} is null]", current.itemkind);
						this._unit.BattleRoom.simulator.FrameHashLogger.Log(this._unit.BattleRoom.SimFrame, this._unit.BattleRoom.ElapsedTime, message);
					}
				}
				else if (current.iteminfo.USE_TYPE == "CASTLEGATE")
				{
					if (itemworker.can_use_item(current, elapsedTime))
					{
						if (itemWorkerObject == null)
						{
							itemWorkerObject = current;
						}
						else if (itemWorkerObject.itemlevel < current.itemlevel)
						{
							itemWorkerObject = current;
						}
					}
				}
			}
			return itemWorkerObject;
		}
	}
}
