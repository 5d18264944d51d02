/*
 * Runs in-battle cheat purchases and item use for one simulated battle room. BattleCheat picks a
 * cheat set from the room type and map name when it is built. UseCheat then checks that set and
 * the player, charges the cost through SpendCost, applies the effect through UseOption, sends an
 * optional notice and stores the player's use count for that option. ItemWorkerObject holds one
 * item's stock, use count and cooldown. ItemWorker finds these by kind, level and supported flag,
 * decides whether one may be used at a given time, and consumes it while telling the viewer.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using BaseTable;

namespace Simulator
{
	public class BattleCheat
	{
		SimBattleRoom battleRoom;
		BaseTable.NrCheatSet cheatSet;
		string mapUnique;
		/// <summary>
		/// The room type picks the table key: PVP_QUEST uses QUEST, USEMAP uses USEMAP, and every
		/// other type uses NORMAL. Together with the map name this selects cheatSet. UseCheat
		/// checks cheatSet for null before using it.
		/// </summary>
		public BattleCheat(SimBattleRoom _battleRoom, string _mapUniQueName)
		{
			this.battleRoom = _battleRoom;
			this.mapUnique = _mapUniQueName;

			string Type = "NORMAL";
			if (this.battleRoom.Type == SimBattleRoom.eType.PVP_QUEST)
				Type = "QUEST";
			else if (this.battleRoom.Type == SimBattleRoom.eType.USEMAP)
				Type = "USEMAP";

			cheatSet = NrTSingleton<TableCheatSet>.Instance.Get(Type, this.mapUnique);
		}

		/// <summary>
		/// cheatKind is used directly as an index into CHEAT_SET, so it must be within that array's
		/// range.
		/// </summary>
		public int GetCheatRepeatCount(int cheatKind)
		{
			return cheatSet.CHEAT_SET[cheatKind].CHEAT_REPEAT;
		}

		/// <summary>
		/// The cost is charged before the effect, so a failed gold payment returns without applying
		/// the effect, sending a notice or recording use. A costValue of zero or less skips
		/// charging. A cheatKind of zero or less applies no effect but still notifies and records.
		/// A notify of zero or less sends nothing.
		/// </summary>
		public void UseCheat(long targetUID, int notify, int cheatKind, string cheatValue, int cheatSetOptionIdx, int costType, int costValue, int useCount)
		{
			if(cheatSet == null)
			{
				MPLOG.LogServerError(string.Format("[UseCheat] CHEATSET 데이터가 없어 치트를 실행시킬 수 없습니다. battleType:{0} mapUniQue:{1} targetUID:{2} notify:{3} cheatKind:{4} cheatValue:{5} costType:{6}, costValue:{7} ", battleRoom.Type,mapUnique,targetUID,notify,cheatKind,cheatValue,costType,costValue));
				return;
			}
			BattlePlayer targetPlayer = battleRoom.GetPlayer(targetUID);
			if(targetPlayer == null )
			{
				MPLOG.LogServerError(string.Format("[UseCheat] CHEAT를 사용한 유저가 게임상에 존재하지 않습니다. battleType:{0} mapUniQue:{1} targetUID:{2} notify:{3} cheatKind:{4} cheatValue:{5} costType:{6}, costValue:{7} ", battleRoom.Type,mapUnique,targetUID,notify,cheatKind,cheatValue,costType,costValue));
				return;
			}

			if(costValue > 0)
			{
				if( SpendCost(targetPlayer,costType,costValue) == false)
					return;
			}

			if (cheatKind > 0)
				UseOption(targetPlayer,notify, cheatKind, cheatValue);


			if (notify > 0)
			{
				battleRoom.simBattleViewer.SetSystemNotifyMessage(notify, string.Empty, string.Empty, targetPlayer.uid);
			}

			if(targetPlayer.useCheatCount.ContainsKey(cheatSetOptionIdx) == false)
				targetPlayer.useCheatCount.Add(cheatSetOptionIdx, 0);
			
			// The caller supplies the count, and it replaces the stored value rather than being
			// added to it.
			targetPlayer.useCheatCount[cheatSetOptionIdx] = useCount;
		}

		/// <summary>
		/// Kind 1 adds gold parsed from cheatValue, kind 2 heals every unit by a percentage, and
		/// kind 3 summons units. Any other kind does nothing. The notify argument is not read here.
		/// </summary>
		public void UseOption(BattlePlayer targetPlayer, int notify, int cheatKind, string cheatValue)
		{
			if (cheatKind == 1)
			{
				int _gold = int.Parse(cheatValue);
				targetPlayer.AddAmount(_gold);

			}
			else if (cheatKind == 2)
			{
				List<BattleUnit> units = targetPlayer.GetUnitList();
				if (units != null)
				{
					int percent = int.Parse(cheatValue);
					for (int i = 0; i < units.Count; i++)
					{
						// Integer math truncates. A MaxHP of 250 at 30 percent gives 7500 / 100 =
						// 75 HP.
						int healHP = (units[i].MaxHP * percent) / 100;
						units[i].StatusChange_Hp(healHP, targetPlayer, true);
					}
				}
			}
			else if (cheatKind == 3)
			{
				// Entries are separated by '_' and each has the form x;z;kind;count. For example,
				// "10.5;20;300;2_-1;-1;301;1" makes two kind-300 units at (10.5, 20) and one
				// kind-301 unit at the home position. A malformed entry logs and returns, so the
				// entries before it are already summoned and the entries after it are not.
				string[] Info = cheatValue.Split('_');
				for(int idx = 0; idx < Info.Length; ++idx)
				{
					
					string[] split = Info[idx].Split(';');

				
					if(split.Length != 4)
					{
						MPLOG.LogError("CHEAT UNIT_SUMMON 파싱값이 이상합니다. " + cheatValue + " " + split);
						return;
					}
					
					// InvariantCulture makes '.' the decimal separator whatever the server locale
					// is.
					double x = double.Parse(split[0], System.Globalization.CultureInfo.InvariantCulture);
					double z = double.Parse(split[1], System.Globalization.CultureInfo.InvariantCulture);
					int Kind = int.Parse(split[2]);
					int memberCount = int.Parse(split[3]);
					 
					// A negative x or z means "at home": the palace centre if the palace is alive,
					// otherwise the first living building. If none of these is alive, the negative
					// values stay as parsed.
					if (0 > x || 0 > z)
					{
						if (GameDef.IsTargetLive(targetPlayer.playerPalace))
						{
							x = targetPlayer.playerPalace.CenterPos.x;
							z = targetPlayer.playerPalace.CenterPos.z;
						}
						else
						{
							List<BattleUnit> blds = targetPlayer.GetBuildingList();
							if (blds != null)
							{
								for (int j = 0; j < blds.Count; j++)
								{
									if (GameDef.IsTargetLive(blds[j]))
									{
										x = blds[j].CenterPos.x;
										z = blds[j].CenterPos.z;
										break;
									}
								}
							}
						}
					}
					

					for (int i = 0; i < memberCount; i++)
						battleRoom.CreateUnit(targetPlayer.uid, Kind, 1, x, z,false);

				}


			}
		}

		/// <summary>
		/// Only GOLD is charged. Any other costType counts as paid and returns true. A false result
		/// from SubtractAmount makes UseCheat stop.
		/// </summary>
		public bool SpendCost(BattlePlayer targetPlayer, int costType, int costValue)
		{
			if(costType == (int)eCheatCostType.GOLD)
			{
				if(targetPlayer.SubtractAmount(costValue) == false)
					return false;
			}
			return true;
		}
	}

	/// <summary>
	/// itemnum is the stock and itemUseCnt counts uses in this battle. reuse_time is the absolute
	/// time the item becomes usable again, where 0 means it has not been used yet. cooltime is
	/// added on each use.
	/// </summary>
	public class ItemWorkerObject
	{
		public int itemkind;
		public int itemlevel;
		public int itemnum;
		public int itemUseCnt;
		public bool supported;
		public double reuse_time;
		public double cooltime;
		public NrItemInfo iteminfo;
		public ItemWorkerObject(int _itemkind, int _itemlevel, int _itemnum, bool _supported, float _cooltime = 0f)
		{
			itemkind = _itemkind;
			itemlevel = _itemlevel;
			itemnum = _itemnum;
			supported = _supported;
			reuse_time = 0.0f;
			cooltime = _cooltime;
			// A missing kind and level row is logged, but the object is still built with a null
			// iteminfo, which SetAllItemCoolTime checks for.
			iteminfo = NrTSingleton<BaseTable.TableItem>.Instance.Get(itemkind, itemlevel);
			if (iteminfo == null)
			{
				MPLOG.LogError("해당 아이템은 존재하지 않습니다. kind:" + _itemkind + " lv:" + _itemlevel);
			}
		}

		/// <summary>
		/// Returns the remaining cooldown as a fraction of cooltime. With reuse_time 15, now 12 and
		/// cooltime 5 it returns 3 / 5 = 0.6, and it goes below zero once the cooldown has passed.
		/// </summary>
		public double cooltime_progressed(double now)
		{
			double curtime = reuse_time - now;
			double ret = curtime * 1.0f / cooltime;
			return ret;
		}
	}

	public class ItemWorker
	{
		SimBattleRoom battleRoom;
		BattlePlayer player;
		List<ItemWorkerObject> objects = new List<ItemWorkerObject>();

		/// <summary>
		/// Stores the caller's list itself, so later changes to that list show up here.
		/// </summary>
		public ItemWorker(List<ItemWorkerObject> _objects, SimBattleRoom _battleRoom, BattlePlayer _player)
		{
			objects = _objects;
			battleRoom = _battleRoom;
			player = _player;
		}

		public List<ItemWorkerObject> get_objects()
		{
			return objects;
		}

		/// <summary>
		/// Returns the first object matching all three keys, or null.
		/// </summary>
		public ItemWorkerObject get_object(int itemkind, int itemLevel, bool supported)
		{
			for (int i = 0; i < objects.Count; i++)
			{
				if (objects[i].itemkind == itemkind && objects[i].itemlevel == itemLevel && objects[i].supported == supported)
				{
					return objects[i];
				}
			}
			return null;
		}

		public bool can_use_item(ItemWorkerObject itemobject, double time_now)
		{
			if (itemobject == null)
			{
				MPLOG.Log("itemobject == null");
				if (battleRoom.simulator.FrameHashLogger.active)
				{
					string msg = string.Format("[can_use_item itemobject == null : time_now = {0}]", time_now);
					battleRoom.simulator.FrameHashLogger.Log(battleRoom.SimFrame, battleRoom.ElapsedTime, msg);
				}
				return false;
			}

			// This lookup is by kind only, while the object's own iteminfo was looked up by kind
			// and level.
			NrItemInfo itemInfo = NrTSingleton<TableItem>.Instance.Get(itemobject.itemkind);

			if(itemInfo == null)
			{
				MPLOG.Log("itemkind " + itemobject.itemkind + " is null");
				if (battleRoom.simulator.FrameHashLogger.active)
				{
					string msg = string.Format("[can_use_item itemInfo : kind:{0} is null]", itemobject.itemkind);
					battleRoom.simulator.FrameHashLogger.Log(battleRoom.SimFrame, battleRoom.ElapsedTime, msg);
				}
				return false;
			}

			// Once a positive BATTLEROOM_USE limit is reached, stock no longer matters. With a
			// limit of 2 and itemUseCnt 2, an item with itemnum 0 still goes on to the cooldown
			// check. Below the limit, or when there is no limit, itemnum must be positive. After
			// that, reuse_time must be 0 or not later than time_now.
			bool battleUseOver = itemInfo.BATTLEROOM_USE > 0 && itemInfo.BATTLEROOM_USE <= itemobject.itemUseCnt;
			if (!battleUseOver && itemobject.itemnum <= 0)
				return false;

			if (itemobject.reuse_time != 0 && itemobject.reuse_time > time_now)
				return false;

			return true;
		}

		public bool can_use_item(int kind, int level, bool supported, double time_now)
		{
			ItemWorkerObject itemobject = get_object(kind, level, supported);
			if (itemobject == null)
				return false;
			else
				return can_use_item(itemobject, time_now);
		}

		/// <summary>
		/// Starts the cooldown first. If the battle limit has been reached, only the use count
		/// rises: no stock is spent and the viewer is not told. Otherwise the viewer receives
		/// SendItemUse and both the count and the stock change. It does not call can_use_item, so
		/// callers check that first.
		/// </summary>
		public void use_item(ItemWorkerObject item, double time_now, bool supported)
		{
			item.reuse_time = time_now + item.cooltime;

			NrItemInfo itemInfo = NrTSingleton<TableItem>.Instance.Get(item.itemkind);
			if(itemInfo.BATTLEROOM_USE > 0 && itemInfo.BATTLEROOM_USE <= item.itemUseCnt)
			{
				item.itemUseCnt++;
				return;
			}

			battleRoom.simBattleViewer.SendItemUse(player.uid, item.itemkind, item.itemlevel, supported);
			item.itemUseCnt++;
			item.itemnum--;
		}

		public void use_item(int kind, int level, bool supported, double time_now)
		{
			ItemWorkerObject itemobject = get_object(kind, level, supported);
			if (itemobject == null)
				return;

			use_item(itemobject, time_now, supported);
		}

		/// <summary>
		/// Appends to the caller's list without clearing it. It adds the kind of each stocked item
		/// whose USE_TYPE is CASTLEGATE, and cooldowns are not checked.
		/// </summary>
		public void get_usable_autouseitem(List<int> itemkinds) 
		{
			for (int i = 0; i < objects.Count; i++)
			{
				ItemWorkerObject itemInfo = objects[i];

				if (itemInfo.itemnum <= 0)
					continue;

				if (itemInfo.iteminfo.USE_TYPE != "CASTLEGATE")
					continue;

				itemkinds.Add(itemInfo.itemkind);
			}
		}

		/// <summary>
		/// Restarts the cooldown of every stocked item except CASTLEGATE ones, as though each had
		/// just been used. Rows with null iteminfo are logged to the error log, and to the frame
		/// hash log when it is active, then skipped.
		/// </summary>
		public void SetAllItemCoolTime(double elpasedTime)
		{
			for (int i = 0; i < objects.Count; i++)
			{
				ItemWorkerObject itemInfo = objects[i];

				if (itemInfo == null)
					continue;

				if (itemInfo.itemnum <= 0)
					continue;

				if (itemInfo.iteminfo == null)
				{
					if (battleRoom.simulator.FrameHashLogger.active)
					{
						string msg = string.Format("[SetAllItemCoolTime: itemInfo is null. kind:{0} level:{1}]", itemInfo.itemkind, itemInfo.itemlevel);
						battleRoom.simulator.FrameHashLogger.Log(battleRoom.SimFrame, battleRoom.ElapsedTime, msg);
					}
					MPLOG.LogError(string.Format("[SetAllItemCoolTime: itemInfo is null. kind:{0} level:{1}]", itemInfo.itemkind, itemInfo.itemlevel));
					continue;
				}

				if (itemInfo.iteminfo.USE_TYPE == "CASTLEGATE")
					continue;

				itemInfo.reuse_time = elpasedTime + itemInfo.cooltime;
			}
		}
	}
}
