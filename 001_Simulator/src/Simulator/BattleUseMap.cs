/*
 * Runs a scripted battle map inside the simulation. It loads player slots, groups, map rectangles
 * and triggers from the usemap tables, spawns the map's starting units and effects, and then
 * checks triggers a few at a time each frame. Each trigger is copied per player; UpdateTrigger
 * walks a cursor of player slot and trigger index, calls CheckCondition, and PlayAction hands this
 * object to each of the trigger's actions, while Wait and PreserveTrigger read that same cursor.
 * Players are addressed by one integer: a slot, then a group, then the all-players group, and
 * anything beyond means the player whose trigger is running. GetBattlePlayer and GetUnitInLocation
 * return shared buffers overwritten by the next call, and LoadUnit must run before Update because
 * it fills the player list the triggers read.
 */
using NTextManager = ValtaNix.NTextManager;
using System;
using System.Collections.Generic;
using UnityEngine;
namespace Simulator
{
	public class BattleUseMap
	{
		/// <summary>
		/// As a player selector it lies past every player and group index, as long as there are
		/// fewer than that many, so GetBattlePlayer resolves it to the player whose trigger is
		/// running; several actions also pass it as a unit cap, where it only serves as a large
		/// limit.
		/// </summary>
		private const int CURRENT_PLAYER = 1000000;
		public UsemapData usemapData;
		/// <summary>
		/// One entry per player slot, indexed the same way as playerList and playerTriggerList;
		/// groupID picks the slot's group and startPosX/startPosZ its camera start.
		/// </summary>
		private List<BaseTable.NrTableUsemapPlayerSetting> playerSetting;
		/// <summary>
		/// Total trigger copies handed out across all players, so a trigger sent to three players
		/// counts three times; SetTriggerRepeatCycle sizes each frame's batch from it.
		/// </summary>
		private int triggerNum;
		private List<BattlePlayer> playerList;
		/// <summary>
		/// One list per group ID that appears in the settings, plus a final list that receives
		/// every player. LoadUnit indexes this list directly by group ID, so group g lands in list
		/// g only when the IDs in use run from 0 without gaps.
		/// </summary>
		private List<List<BattlePlayer>> groupList;
		private SimBattleRoom battleRoom;
		/// <summary>
		/// Simulation time passed to the last Update; trigger waits and the pause between trigger
		/// passes are measured against it.
		/// </summary>
		private double elapsedTime;
		/// <summary>
		/// Cursor over (player, trigger) pairs that survives between frames, so one pass over all
		/// triggers can be spread across several Update calls. Wait and PreserveTrigger read it to
		/// find the trigger that is running.
		/// </summary>
		private int triggerIdx;
		private int triggerPlayerIdx;
		/// <summary>
		/// Elapsed time at which the current pass began; the next pass may not start until
		/// PROCESS_TRIGGER_TIME after it.
		/// </summary>
		private double lastCompleteTrigger;
		/// <summary>
		/// True once the cursor has wrapped past the last player; UpdateTrigger then idles until
		/// the pass interval has elapsed.
		/// </summary>
		private bool triggerUpdateComplete;
		/// <summary>
		/// Index of the action PlayAction is running; Wait stores one past it so the trigger can
		/// resume with the following action.
		/// </summary>
		private int actionIdx;
		private List<UsemapLocation> locationList = new List<UsemapLocation>();
		private List<List<UsemapTrigger>> playerTriggerList = new List<List<UsemapTrigger>>();
		/// <summary>
		/// Reused result buffer of GetBattlePlayer. Each call clears it, so callers that need two
		/// player selections at once copy the first into their own list with AddRange.
		/// </summary>
		private List<BattlePlayer> tmpBattlePlayerList = new List<BattlePlayer>();
		/// <summary>
		/// Reused result buffer of GetUnitInLocation, cleared on every call; a caller must be done
		/// with one result before asking for another.
		/// </summary>
		private List<BattleUnit> tmpLocationUnitList = new List<BattleUnit>();
		/// <summary>
		/// Starting values only; LoadTrigger calls SetTriggerRepeatCycle, which recomputes all
		/// three from the trigger count.
		/// </summary>
		private int PROCESS_TRIGGER_FRAMEPERSEC = 3;
		private int PROCESS_TRIGGER_FRAMECOUNT = 30;
		private double PROCESS_TRIGGER_TIME = 0.3333f;
		/// <summary>
		/// Loads the map setup at once; units and effects are created later by LoadUnit and
		/// LoadEffect, once the room has its players.
		/// </summary>
		public BattleUseMap(SimBattleRoom _battleRoom, int _useMapKind)
		{
			this.battleRoom = _battleRoom;
			this.InitUseMapSetting();
		}
		/// <summary>
		/// Fetches the usemap data from the table singleton's context and, only when it exists,
		/// loads players before triggers, because LoadTrigger reads both playerSetting and
		/// groupList that LoadPlayer fills.
		/// </summary>
		public void InitUseMapSetting()
		{
			UsemapDataHelper.UseMapLoadInContext(NrTSingleton<BaseTable.TableUsemapControl>.Instance.GetUsemapContext(), out this.usemapData);
			if (this.usemapData != null)
			{
				this.LoadPlayer();
				this.LoadLocation(this.usemapData.locationList);
				this.LoadTrigger(this.usemapData.triggerList);
			}
		}
		/// <summary>
		/// Builds the empty group lists from the player settings; players are added to them later
		/// by LoadUnit. Group IDs must lie in 0..9 because they index a ten-entry array. Example:
		/// group IDs 0, 0 and 1 mark two groups, giving three lists: group 0, group 1 and the
		/// all-players list appended last.
		/// </summary>
		public void LoadPlayer()
		{
			this.playerSetting = NrTSingleton<BaseTable.TableUsemapPlayerSetting>.Instance.GetPlayerSettingList();
			int num = 0;
			bool[] array = new bool[10];
			for (int i = 0; i < this.playerSetting.Count; i++)
			{
				array[this.playerSetting[i].groupID] = true;
				if (this.playerSetting[i].groupID > num)
				{
					num = this.playerSetting[i].groupID;
				}
			}
			this.groupList = new List<List<BattlePlayer>>();
			for (int j = 0; j < array.Length; j++)
			{
				if (array[j])
				{
					this.groupList.Add(new List<BattlePlayer>());
				}
			}
			// This last list is the all-players group: LoadUnit adds every player to it and
			// LoadTrigger treats its bit as selecting every slot.
			this.groupList.Add(new List<BattlePlayer>());
		}
		/// <summary>
		/// Copies each rectangle into a new UsemapLocation with an empty name, so MoveLocation can
		/// move entries here without touching usemapData.locationList.
		/// </summary>
		public void LoadLocation(List<UsemapLocation> _locationList)
		{
			this.locationList.Clear();
			for (int i = 0; i < _locationList.Count; i++)
			{
				UsemapLocation item = new UsemapLocation(_locationList[i].x, _locationList[i].y, _locationList[i].width, _locationList[i].height, string.Empty);
				this.locationList.Add(item);
			}
		}
		/// <summary>
		/// Gives each slot its own copy of every trigger aimed at it, so per-player state such as a
		/// pending wait or the fired flag never leaks between players. Bit k of selPlayer selects
		/// slot k; bit l of selGroup selects every slot whose groupID is l, and the last group's
		/// bit selects all slots. Example: groups [0,0,1] make three group lists; selPlayer 1 with
		/// selGroup 2 gives copies to slots 0 and 2 and adds 2 to triggerNum. A slot matched by
		/// both masks gets two copies.
		/// </summary>
		public void LoadTrigger(List<UsemapTrigger> _triggerList)
		{
			this.playerTriggerList.Clear();
			for (int i = 0; i < this.playerSetting.Count; i++)
			{
				this.playerTriggerList.Add(new List<UsemapTrigger>());
			}
			for (int j = 0; j < _triggerList.Count; j++)
			{
				for (int k = 0; k < this.playerSetting.Count; k++)
				{
					if ((_triggerList[j].selPlayer & 1 << k) > 0)
					{
						this.playerTriggerList[k].Add(_triggerList[j].Copy());
						this.triggerNum++;
					}
				}
				for (int l = 0; l < this.groupList.Count; l++)
				{
					if ((_triggerList[j].selGroup & 1 << l) > 0)
					{
						for (int m = 0; m < this.playerSetting.Count; m++)
						{
							if (this.playerSetting[m].groupID == l || l == this.groupList.Count - 1)
							{
								this.playerTriggerList[m].Add(_triggerList[j].Copy());
								this.triggerNum++;
							}
						}
					}
				}
			}
			// Batch sizing depends on the final triggerNum, so this has to follow the loops; the
			// cursor then restarts at the first trigger.
			this.SetTriggerRepeatCycle(this.PROCESS_TRIGGER_FRAMEPERSEC);
			this.triggerIdx = 0;
		}
		/// <summary>
		/// Sets how many full trigger passes run per second. One pass gets SIMULATOR_FPS /
		/// repeatNum frames, and each frame checks triggerNum divided by that frame count plus 1
		/// triggers, so a pass ends within its frames. If SIMULATOR_FPS were 30 and repeatNum 3, a
		/// pass gets 10 frames; with 45 triggers each frame checks 45 / 10 + 1 = 5, finishing in 9
		/// frames, and passes start a third of a second apart. repeatNum must be positive and no
		/// larger than SIMULATOR_FPS, or an integer division by zero throws.
		/// </summary>
		public void SetTriggerRepeatCycle(int repeatNum)
		{
			this.PROCESS_TRIGGER_FRAMEPERSEC = repeatNum;
			int num = GameDef.SIMULATOR_FPS / this.PROCESS_TRIGGER_FRAMEPERSEC;
			this.PROCESS_TRIGGER_FRAMECOUNT = this.triggerNum / num + 1;
			this.PROCESS_TRIGGER_TIME = 1f / this.PROCESS_TRIGGER_FRAMEPERSEC;
		}
		/// <summary>
		/// Binds room players to slots by position: room player i uses playerSetting[i], so both
		/// lists must be in the same order and the settings at least as long. It fills the groups,
		/// places each camera at its slot start, seeds the per-player values, then spawns the map's
		/// units. It has to run once, before Update, because triggers index playerList; a second
		/// call would add every player to its groups again.
		/// </summary>
		public void LoadUnit()
		{
			// Overwrites the shared static GameDef.PLAYTIME_SEC_PVP, so the new value stays for
			// anything else that reads it later.
			GameDef.PLAYTIME_SEC_PVP = 1E+08f;
			this.playerList = this.battleRoom.GetPlayerList();
			for (int i = 0; i < this.playerList.Count; i++)
			{
				this.groupList[this.playerSetting[i].groupID].Add(this.playerList[i]);
				this.groupList[this.groupList.Count - 1].Add(this.playerList[i]);
				// Location index -1 makes UseMap_MoveCamera use the slot's raw start coordinates
				// instead of a location centre.
				this.UseMap_MoveCamera(this.playerList[i].uid, -1, (float)this.playerSetting[i].startPosX, (float)this.playerSetting[i].startPosZ);
				for (int j = 0; j < this.usemapData.playerValues.Length; j++)
				{
					this.playerList[i].usemapValues[j] = this.usemapData.playerValues[j].value;
				}
			}
			for (int k = 0; k < this.usemapData.unitList.Count; k++)
			{
				UsemapUnit usemapUnit = this.usemapData.unitList[k];
				// A unit's properties are one space-separated string, split into tokens for the
				// room.
				string[] properties = usemapUnit.properties.Split(new char[]
				{
					' '
				});
				// playerNum indexes playerList directly; units of a player already out of the game
				// are not spawned.
				if (!this.playerList[(int)usemapUnit.playerNum].GameOver)
				{
					float num = usemapUnit.scale;
					// Only an exact 0 falls back to 1; any other scale, negatives included, is
					// passed through.
					if (num == 0f)
					{
						num = 1f;
					}
					this.battleRoom.CreateUnitUsemapSetting(this.playerList[(int)usemapUnit.playerNum].uid, usemapUnit.kind, usemapUnit.subkind, usemapUnit.level, usemapUnit.posX, usemapUnit.posZ, num, properties);
				}
			}
		}
		/// <summary>
		/// Spawns the map's placed effects; like LoadUnit it needs playerList, so it belongs after
		/// LoadUnit. Only the last path segment of prefName is kept, so a name such as a/b/fx loads
		/// Preffabs/Effects/fx. Effects owned by players already out are skipped.
		/// </summary>
		public void LoadEffect()
		{
			for (int i = 0; i < this.usemapData.effectList.Count; i++)
			{
				UsemapEffect usemapEffect = this.usemapData.effectList[i];
				string[] array = usemapEffect.prefName.Split(new char[]
				{
					'/'
				});
				if (!this.playerList[(int)usemapEffect.playerNum].GameOver)
				{
					string path = string.Format("Preffabs/Effects/{0}", array[array.Length - 1]);
					this.battleRoom.simBattleViewer.MakeInstantObjectForEndPlayForce(path, usemapEffect.pos, usemapEffect.scale, usemapEffect.time, usemapEffect.endtime);
				}
			}
		}
		/// <summary>
		/// Resolves a trigger's player selector. With 4 players and 3 group lists, 0-3 pick one
		/// player, 4-6 pick group 0, group 1 and the all-players list, and 7 or more pick the
		/// player whose trigger is running. A single-player pick is returned even if that player is
		/// out, while group picks leave out GameOver players and can come back empty. The result is
		/// the shared buffer and is overwritten by the next call.
		/// </summary>
		public List<BattlePlayer> GetBattlePlayer(int player)
		{
			this.tmpBattlePlayerList.Clear();
			if (player < this.playerList.Count)
			{
				this.tmpBattlePlayerList.Add(this.playerList[player]);
			}
			else
			{
				if (player < this.playerList.Count + this.groupList.Count)
				{
					for (int i = 0; i < this.groupList[player - this.playerList.Count].Count; i++)
					{
						if (!this.groupList[player - this.playerList.Count][i].GameOver)
						{
							this.tmpBattlePlayerList.Add(this.groupList[player - this.playerList.Count][i]);
						}
					}
				}
				else
				{
					// Also reached for the CURRENT_PLAYER selector; triggerPlayerIdx is the slot
					// of the trigger being checked or played.
					this.tmpBattlePlayerList.Add(this.playerList[this.triggerPlayerIdx]);
				}
			}
			return this.tmpBattlePlayerList;
		}
		public List<UsemapLocation> GetLocationList()
		{
			return this.locationList;
		}
		/// <summary>
		/// Owner-mask form used by trigger actions and conditions. A mask of 0, which
		/// MakePlayerBitFlag returns when every selected player is out or none was selected, yields
		/// an empty list instead of an unfiltered search. Otherwise it passes a uid below -10000
		/// and team -1, so the search starts from all units and only the mask narrows owners.
		/// </summary>
		public List<BattleUnit> GetUnitInLocation(int bitPlayer, int kind, int unitNum, int locationIndex)
		{
			if (bitPlayer == 0)
			{
				this.tmpLocationUnitList.Clear();
				return this.tmpLocationUnitList;
			}
			return this.GetUnitInLocation(-1000000L, -1, bitPlayer, kind, unitNum, locationIndex);
		}
		/// <summary>
		/// Collects live units that pass the source, kind, count cap, owner mask and rectangle
		/// tests into the shared buffer. A locationIndex of 0 or less means no rectangle: the
		/// source is the team when teamId is 0 or more, else the user's units when uid is -10000 or
		/// more, else all units. A positive index starts from the room's spatial query on that
		/// rectangle, ignoring uid and teamId, and then re-checks each position exactly. Location 0
		/// is therefore never used as a rectangle.
		/// </summary>
		public List<BattleUnit> GetUnitInLocation(long uid, int teamId, int bitPlayer, int kind, int unitNum, int locationIndex)
		{
			List<BattleUnit> list = null;
			this.tmpLocationUnitList.Clear();
			UsemapLocation location = null;
			// Right and bottom edges of the rectangle; the -1 values are placeholders, read only
			// when a location is set.
			float right = -1f;
			float bottom = -1f;
			if (locationIndex <= 0)
			{
				if (teamId >= 0)
				{
					list = this.battleRoom.GetTeamUnitList(teamId);
				}
				else
				{
					if (uid >= -10000L)
					{
						list = this.battleRoom.GetUserUnitList(uid);
					}
					else
					{
						list = this.battleRoom.GetAllUnitList();
					}
				}
			}
			else
			{
				location = this.locationList[locationIndex];
				list = this.battleRoom.GetUnitInDivideDist((double)location.x, (double)location.y, (double)location.width, (double)location.height);
				right = location.x + location.width;
				bottom = location.y + location.height;
			}
			for (int i = 0; i < list.Count; i++)
			{
				BattleUnit battleUnit = list[i];
				// Dead units are skipped before the cap is checked, so they never use up the cap.
				if (GameDef.IsTargetDead(battleUnit))
				{
					continue;
				}
				// A kind of 0 or more selects that exact unit kind; the negative codes -2 to -7
				// below select by Info.Type instead, and any other negative value, such as -1,
				// applies no kind filter.
				if (kind >= 0 && battleUnit.Kind != kind)
				{
					continue;
				}
				if (kind == -2 && (battleUnit.Info.Type != 1 || !GameDef.IsCountSoldierUnit(battleUnit.Kind)))
				{
					continue;
				}
				if (kind == -3 && battleUnit.Info.Type != 2)
				{
					continue;
				}
				if (kind == -4 && battleUnit.Info.Type != 4)
				{
					continue;
				}
				if (kind == -5 && battleUnit.Info.Type != 3)
				{
					continue;
				}
				if (kind == -6 && battleUnit.Info.Type != 1 && battleUnit.Info.Type != 2 && battleUnit.Info.Type != 4)
				{
					continue;
				}
				// The IsCountSoldierUnit test here applies only to kind -7.
				if (kind == -7 && ((battleUnit.Info.Type != 1 && battleUnit.Info.Type != 2 && battleUnit.Info.Type != 4) || !GameDef.IsCountSoldierUnit(battleUnit.Kind)))
				{
					continue;
				}
				// The cap is tested before the owner and rectangle tests and ends the scan once
				// the buffer holds unitNum units, so unitNum 2 returns at most two. unitNum 0
				// returns an empty list and a negative unitNum means no cap.
				if (unitNum >= 0 && this.tmpLocationUnitList.Count >= unitNum)
				{
					break;
				}
				// A positive mask keeps units whose owner's userNum bit is set; callers passing 0
				// rely on the uid or team source list to choose owners instead.
				if (bitPlayer > 0 && (bitPlayer & 1 << battleUnit.CurPlayer.userNum) == 0)
				{
					continue;
				}
				// The location's y and height span the world z axis, so units are tested on Pos.x
				// and Pos.z; a unit found outside any of the four edges by SyncData.IsT1OverT2 is
				// dropped.
				if (location != null)
				{
					if (SyncData.IsT1OverT2((double)location.x, battleUnit.Pos.x) || SyncData.IsT1OverT2(battleUnit.Pos.x, (double)right) || SyncData.IsT1OverT2((double)location.y, battleUnit.Pos.z) || SyncData.IsT1OverT2(battleUnit.Pos.z, (double)bottom))
					{
						continue;
					}
				}
				this.tmpLocationUnitList.Add(battleUnit);
			}
			return this.tmpLocationUnitList;
		}
		/// <summary>
		/// Builds the owner mask for GetUnitInLocation from the players still in the game. userNum
		/// is masked to 0-31 so the bit fits one int; userNums 0 and 2 give 1 | 4 = 5. Players with
		/// GameOver add no bit, so an all-out selection gives 0.
		/// </summary>
		public int MakePlayerBitFlag(List<BattlePlayer> _selPlayer)
		{
			int num = 0;
			for (int i = 0; i < _selPlayer.Count; i++)
			{
				if (!_selPlayer[i].GameOver)
				{
					num |= 1 << (_selPlayer[i].userNum & 31);
				}
			}
			return num;
		}
		/// <summary>
		/// Per-frame entry point; the time is stored before UpdateTrigger because waits and the
		/// pass interval read the field.
		/// </summary>
		public void Update(double _elapsedTime)
		{
			this.elapsedTime = _elapsedTime;
			this.UpdateTrigger();
		}
		/// <summary>
		/// Checks a budget of PROCESS_TRIGGER_FRAMECOUNT triggers per call, resuming where the last
		/// call stopped, and runs the actions of each trigger whose conditions hold. Players with
		/// no triggers are passed over without spending budget. When the cursor passes the last
		/// player the pass is complete, the cursor returns to slot 0, and later calls do nothing
		/// until PROCESS_TRIGGER_TIME has elapsed since the pass began. The first call starts a
		/// pass at once because the flag starts false.
		/// </summary>
		public void UpdateTrigger()
		{
			if (this.triggerUpdateComplete)
			{
				if (SyncData.IsT1OverT2(this.PROCESS_TRIGGER_TIME, this.elapsedTime - this.lastCompleteTrigger))
				{
					return;
				}
				// The new pass is timed from here, so pass starts are spaced by the interval
				// however many frames a pass takes.
				this.lastCompleteTrigger = this.elapsedTime;
				this.triggerUpdateComplete = false;
			}
			int num = 0;
			while (num < this.PROCESS_TRIGGER_FRAMECOUNT)
			{
				if (this.playerTriggerList[this.triggerPlayerIdx].Count > 0)
				{
					if (this.CheckCondition(this.triggerPlayerIdx, this.triggerIdx))
					{
						this.PlayAction(this.triggerPlayerIdx, this.triggerIdx);
					}
					// triggerIdx moves on only after PlayAction, because Wait and PreserveTrigger,
					// called from actions, find the running trigger through the cursor.
					this.triggerIdx++;
					num++;
				}
				// Also true at once for a player with an empty list, which moves the cursor
				// straight to the next player.
				if (this.playerTriggerList[this.triggerPlayerIdx].Count <= this.triggerIdx)
				{
					this.triggerIdx = 0;
					this.triggerPlayerIdx++;
					if (this.playerTriggerList.Count <= this.triggerPlayerIdx)
					{
						this.triggerUpdateComplete = true;
						this.triggerPlayerIdx = 0;
						break;
					}
				}
			}
		}

		/// <summary>
		/// Decides whether a player's trigger runs now. A fired trigger is skipped unless
		/// PreserveTrigger marked it, and triggers of players who are out never run. A pending wait
		/// replaces the condition check: the trigger stays blocked until elapsedTime reaches
		/// waitTime, then the wait is cleared and it returns true without re-testing conditions, so
		/// PlayAction resumes the interrupted actions. Otherwise every condition must hold; an
		/// empty condition list passes.
		/// </summary>
		private bool CheckCondition(int playerIdx, int idx)
		{
			UsemapTrigger trigger = this.playerTriggerList[playerIdx][idx];
			if (trigger.useTrigger && !trigger.preserveTrigger)
			{
				return false;
			}
			if (this.playerList[playerIdx].GameOver)
			{
				return false;
			}
			if (SyncData.IsT1OverT2(trigger.waitTime, 0.0))
			{
				if (SyncData.IsT1OverT2(trigger.waitTime, this.elapsedTime))
				{
					return false;
				}
				trigger.waitTime = 0.0;
			}
			else
			{
				List<UsemapCondition> conditionList = trigger.conditionList;
				for (int i = 0; i < conditionList.Count; i++)
				{
					// Each condition receives this object, and the check stops at the first one
					// that fails.
					if (!conditionList[i].Condition(this))
					{
						return false;
					}
				}
			}
			return true;
		}

		/// <summary>
		/// Runs the trigger's actions in order, starting after a previous Wait when passActionIdx
		/// is set. A Wait action sets passActionIdx, which ends the loop; the trigger then stays
		/// unfired so CheckCondition can hold it until the wait expires. Example: actions [A,
		/// Wait(2), B] run A and stop with passActionIdx 2; about two seconds later B runs and the
		/// trigger is marked used. With no further Wait the trigger is marked used after its last
		/// action.
		/// </summary>
		private void PlayAction(int playerIdx, int idx)
		{
			UsemapTrigger trigger = this.playerTriggerList[playerIdx][idx];
			List<UsemapAction> actionList = trigger.actionList;
			this.actionIdx = 0;
			if (trigger.passActionIdx > 0)
			{
				// Cleared as it is consumed, so a nonzero value seen inside the loop can only come
				// from a Wait in this run.
				this.actionIdx = trigger.passActionIdx;
				trigger.passActionIdx = 0;
			}
			while (this.actionIdx < actionList.Count)
			{
				if (trigger.passActionIdx > 0)
				{
					break;
				}
				actionList[this.actionIdx].Action(this);
				this.actionIdx++;
			}
			if (trigger.passActionIdx == 0)
			{
				trigger.useTrigger = true;
			}
		}

		/// <summary>
		/// Writes one per-player value for the player with this uid; an unknown uid is ignored.
		/// Afterwards key -10 of the player's deathUnitPointDic is forced to 1, inserted when
		/// missing, so CheckDeathUnit with kind -10 reads 1 once any value has been written here or
		/// by SetPlayerValues.
		/// </summary>
		public void SetPlayerValue(long uid, int valueIdx, int value)
		{
			BattlePlayer player = this.battleRoom.GetPlayer(uid);
			if (player == null)
			{
				return;
			}
			player.usemapValues[valueIdx] = value;
			if (player.deathUnitPointDic.ContainsKey(-10))
			{
				player.deathUnitPointDic[-10] = 1;
			}
			else
			{
				player.deathUnitPointDic.Add(-10, 1);
			}
		}

		/// <summary>
		/// Overwrites usemapValues from index 0 with the array; entries past its end are kept, and
		/// an array longer than usemapValues throws. It then sets the same -10 death-count entry as
		/// SetPlayerValue.
		/// </summary>
		public void SetPlayerValues(long uid, int[] values)
		{
			BattlePlayer player = this.battleRoom.GetPlayer(uid);
			if (player == null)
			{
				return;
			}
			for (int i = 0; i < values.Length; i++)
			{
				player.usemapValues[i] = values[i];
			}
			if (player.deathUnitPointDic.ContainsKey(-10))
			{
				player.deathUnitPointDic[-10] = 1;
			}
			else
			{
				player.deathUnitPointDic.Add(-10, 1);
			}
		}

		/// <summary>
		/// Spawns one unit for the uid inside the location, passing 0.0 where the trigger
		/// CreateUnit passes half the unit's size.
		/// </summary>
		public void UseMap_CreateUnit(long uid, int kind, int subkind, int level, int locationIndex, string[] param)
		{
			this.battleRoom.CreateUnitForUseMap(uid, kind, subkind, level, this.locationList[locationIndex], 0.0, param);
		}

		/// <summary>
		/// Spawns one unit at raw coordinates, widened to double for the room.
		/// </summary>
		public void UseMap_CreateUnit(long uid, int kind, int subkind, int level, float x, float y, string[] param)
		{
			this.battleRoom.CreateUnitForUseMap(uid, kind, subkind, level, (double)x, (double)y, param);
		}

		/// <summary>
		/// Moves matching units out of a source location: moveType 0 calls CallSoldier toward the
		/// destination centre, any other value calls UnitTargeting with -10000 toward that centre's
		/// x and z. The owner mask is 0, so uid narrows the units only when the source index is 0
		/// or less; with a positive index every owner's units in the rectangle are picked. The cap
		/// is -1, so all matches move.
		/// </summary>
		public void UseMap_MoveUnit(long uid, int kind, int moveType, int locationSrcIndex, int locationDstIndex)
		{
			List<BattleUnit> unitInLocation = this.GetUnitInLocation(uid, -1, 0, kind, -1, locationSrcIndex);
			if (unitInLocation == null)
			{
				return;
			}
			for (int i = 0; i < unitInLocation.Count; i++)
			{
				BattleUnit battleUnit = unitInLocation[i];
				if (moveType == 0)
				{
					battleUnit.CallSoldier(this.locationList[locationDstIndex].center, 1.0, false);
				}
				else
				{
					battleUnit.UnitTargeting(-10000, (double)this.locationList[locationDstIndex].center.x, (double)this.locationList[locationDstIndex].center.z);
				}
			}
		}

		/// <summary>
		/// Plays the animation on every matching unit; selection follows the same uid and location
		/// rules as UseMap_MoveUnit.
		/// </summary>
		public void UseMap_UnitAnimation(long uid, int kind, int animation, int locationIndex)
		{
			List<BattleUnit> unitInLocation = this.GetUnitInLocation(uid, -1, 0, kind, -1, locationIndex);
			if (unitInLocation == null)
			{
				return;
			}
			for (int i = 0; i < unitInLocation.Count; i++)
			{
				unitInLocation[i].simViewer.PlayAnimation(animation);
			}
		}

		/// <summary>
		/// Turns matching units toward the destination location's centre; selection follows the
		/// UseMap_MoveUnit rules.
		/// </summary>
		public void UseMap_UnitLookAt(long uid, int kind, int locationSrcIndex, int locationDstIndex)
		{
			List<BattleUnit> unitInLocation = this.GetUnitInLocation(uid, -1, 0, kind, -1, locationSrcIndex);
			if (unitInLocation == null)
			{
				return;
			}
			for (int i = 0; i < unitInLocation.Count; i++)
			{
				unitInLocation[i].simViewer.LookAt(this.locationList[locationDstIndex].center);
			}
		}

		/// <summary>
		/// An index of 0 or more replaces x and y with that location's centre2; a negative index
		/// keeps the given point.
		/// </summary>
		public void UseMap_MoveCamera(long uid, int locationIndex, float x, float y)
		{
			Vector2d position = new Vector2d((double)x, (double)y);
			if (locationIndex >= 0)
			{
				position = this.locationList[locationIndex].center2;
			}
			this.battleRoom.simBattleViewer.MoveCameraPos(position, uid, 0.5f);
		}

		public void UseMap_HeightCamera(long uid, float height)
		{
			this.battleRoom.simBattleViewer.SetCameraHeight(height, uid);
		}

		/// <summary>
		/// Spawns one effect at the location centre at scale 1 for the given time; it is shown
		/// without reference to any player.
		/// </summary>
		public void UseMap_MakeEffect(string effect, float time, int locationIndex)
		{
			this.battleRoom.simBattleViewer.MakeInstantObject(effect, this.locationList[locationIndex].center, 1f, time);
		}

		/// <summary>
		/// Spawns the effect at each matching unit's CenterPos, so ten matching units give ten
		/// effects; selection follows the UseMap_MoveUnit rules.
		/// </summary>
		public void UseMap_MakeEffectForUnit(long uid, int kind, string effect, float time, int locationIndex)
		{
			List<BattleUnit> unitInLocation = this.GetUnitInLocation(uid, -1, 0, kind, -1, locationIndex);
			if (unitInLocation == null)
			{
				return;
			}
			for (int i = 0; i < unitInLocation.Count; i++)
			{
				BattleUnit battleUnit = unitInLocation[i];
				battleUnit.simViewer.MakeInstantObject(effect, battleUnit.CenterPos, 1f, time);
			}
		}

		/// <summary>
		/// Reveals the area around the location centre for the team of the player looked up by uid,
		/// using the given time and sight.
		/// </summary>
		public void UseMap_MakeSight(long uid, float time, int sight, int locationIndex)
		{
			BattlePlayer player = this.battleRoom.GetPlayer(uid);
			this.battleRoom.MakeMapRevealer(uid, player.teamID, this.locationList[locationIndex].center, time, sight);
		}

		/// <summary>
		/// Kills or removes matching units, stopping after num of them: num 2 with five matches
		/// affects two, num 0 affects none, and a negative num never counts down to 0, so every
		/// match is affected. isRemove chooses RemoveUnit over Die.
		/// </summary>
		public void UseMap_KillUnit(long uid, int kind, int num, bool isRemove, int locationIndex)
		{
			List<BattleUnit> unitInLocation = this.GetUnitInLocation(uid, -1, 0, kind, -1, locationIndex);
			if (unitInLocation == null)
			{
				return;
			}
			for (int i = 0; i < unitInLocation.Count; i++)
			{
				if (num == 0)
				{
					break;
				}
				if (isRemove)
				{
					unitInLocation[i].RemoveUnit();
				}
				else
				{
					unitInLocation[i].Die();
				}
				num--;
			}
		}

		/// <summary>
		/// Resets the battlefield in order: every unit is removed, every player's amount is set to
		/// 0, and then the room's usemap reset runs.
		/// </summary>
		public void UseMap_Clear()
		{
			List<BattleUnit> allUnitList = this.battleRoom.GetAllUnitList();
			if (allUnitList == null)
			{
				return;
			}
			for (int i = 0; i < allUnitList.Count; i++)
			{
				allUnitList[i].RemoveUnit();
			}
			Dictionary<long, BattlePlayer> playerDic = this.battleRoom.GetPlayerDic();
			foreach (BattlePlayer current in playerDic.Values)
			{
				current.SetAmount(0);
			}
			this.battleRoom.InitBattleRoomForUsemap();
		}

		/// <summary>
		/// A negative location index takes the given rectangle; otherwise the location's x, y,
		/// width and height are passed.
		/// </summary>
		public void UseMap_CameraArea(long uid, int locationIndex, float x, float y, float width, float height)
		{
			if (locationIndex < 0)
			{
				this.battleRoom.simBattleViewer.SetCameraArea(uid, x, y, width, height);
			}
			else
			{
				this.battleRoom.simBattleViewer.SetCameraArea(uid, this.locationList[locationIndex].x, this.locationList[locationIndex].y, this.locationList[locationIndex].width, this.locationList[locationIndex].height);
			}
		}

		/// <summary>
		/// Calls SetAggro with uid on the first unit of targetUid that matches the kind in the
		/// destination; nothing happens when none matches.
		/// </summary>
		public void UseMap_Aggro(long uid, long targetUid, int kind, int locationDst)
		{
			List<BattleUnit> unitInLocation = this.GetUnitInLocation(targetUid, -1, 0, kind, -1, locationDst);
			if (unitInLocation == null)
			{
				return;
			}
			if (unitInLocation.Count > 0)
			{
				unitInLocation[0].simViewer.SetAggro(uid);
			}
		}
		/// <summary>
		/// Spawns unitNum units at one point for slot playerNum; unlike the overload below,
		/// playerNum indexes playerList directly and is not a selector. A unitNum of 0 or less
		/// spawns nothing.
		/// </summary>
		public void CreateUnit(int playerNum, int unitNum, int unitKind, int subKind, int level, double posX, double posY, string[] properties)
		{
			for (int i = 0; i < unitNum; i++)
			{
				this.battleRoom.CreateUnitForUseMap(this.playerList[playerNum].uid, unitKind, subKind, level, posX, posY, properties);
			}
		}

		/// <summary>
		/// Trigger action that spawns unitNum units of a kind for every selected player in a
		/// location. The size comes from the unit info or, when that is 0, from the larger side of
		/// the building info, and half of it is used as an offset. Missing unit info logs an error
		/// with the kind and level and spawns nothing.
		/// </summary>
		public void CreateUnit(int player, int unitNum, int unitKind, int subKind, int level, int locationIdx, string properties, int randomPos)
		{
			List<BattlePlayer> battlePlayer = this.GetBattlePlayer(player);
			string[] properties2 = properties.Split(new char[]
			{
				' '
			});
			BaseTable.NrUnitInfo nrUnitInfo = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(unitKind, level, BaseTable.NrUnitInfoType.USEMAP);
			if (nrUnitInfo == null)
			{
				MPLOG.LogError("유즈맵 유닛 정보 NULL " + unitKind + " " + level, new object[0]);
				return;
			}
			double num = (double)nrUnitInfo.Size;
			if (num == 0.0)
			{
				BaseTable.NrBuildingInfo nrBuildingInfo = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.Get(unitKind, 1, BaseTable.NrBuildingInfoType.USEMAP);
				if (nrBuildingInfo != null)
				{
					num = ((nrBuildingInfo.SizeX > nrBuildingInfo.SizeY) ? nrBuildingInfo.SizeX : nrBuildingInfo.SizeY);
				}
			}
			// Halved, so a size of 4 gives an offset of 2.
			num /= 2.0;
			for (int i = 0; i < battlePlayer.Count; i++)
			{
				for (int j = 0; j < unitNum; j++)
				{
					// randomPos 0 lets the room place the unit in the location with the offset;
					// any other value draws a point from simRandom. Example: x 10, width 6 and
					// offset 2 give posX = Range(0, 6) + 10 - 2, roughly 8 to 14, and y works the
					// same way.
					if (randomPos == 0)
					{
						this.battleRoom.CreateUnitForUseMap(battlePlayer[i].uid, unitKind, subKind, level, this.locationList[locationIdx], num, properties2);
					}
					else
					{
						double width = (double)this.locationList[locationIdx].width;
						double height = (double)this.locationList[locationIdx].height;
						double posX = this.battleRoom.simRandom.Range(0.0, width) + (double)this.locationList[locationIdx].x - num;
						double posY = this.battleRoom.simRandom.Range(0.0, height) + (double)this.locationList[locationIdx].y - num;
						this.battleRoom.CreateUnitForUseMap(battlePlayer[i].uid, unitKind, subKind, level, posX, posY, properties2);
					}
				}
			}
		}

		/// <summary>
		/// Declares the team of the first selected player the winner, even for a group selector; an
		/// empty selection does nothing.
		/// </summary>
		public void Victory(int player)
		{
			List<BattlePlayer> battlePlayer = this.GetBattlePlayer(player);
			if (battlePlayer.Count > 0)
			{
				this.battleRoom.UsemapVictory(battlePlayer[0].teamID);
			}
		}

		/// <summary>
		/// Defeats every selected player; group selectors already leave out players who are out,
		/// while a single-player selector passes its player regardless.
		/// </summary>
		public void Defeat(int player)
		{
			List<BattlePlayer> battlePlayer = this.GetBattlePlayer(player);
			for (int i = 0; i < battlePlayer.Count; i++)
			{
				this.battleRoom.UsemapDefeatPlayer(battlePlayer[i]);
			}
		}

		/// <summary>
		/// Re-centres the source location on the first matching unit found in the destination
		/// location, keeping its size. Example: a unit centred at x 50, z 30 and a location 10 wide
		/// and 6 high give x 45 and y 27. The change is made to the local copy and affects every
		/// later use of that index; nothing moves when no unit matches.
		/// </summary>
		public void MoveLocation(int locationSrcIdx, int locationDstIdx, int player, int unitKind)
		{
			List<BattlePlayer> battlePlayer = this.GetBattlePlayer(player);
			int bitPlayer = this.MakePlayerBitFlag(battlePlayer);
			List<BattleUnit> unitInLocation = this.GetUnitInLocation(bitPlayer, unitKind, 1, locationDstIdx);
			if (unitInLocation.Count > 0)
			{
				this.locationList[locationSrcIdx].x = (float)unitInLocation[0].CenterPos.x - this.locationList[locationSrcIdx].width / 2f;
				this.locationList[locationSrcIdx].y = (float)unitInLocation[0].CenterPos.z - this.locationList[locationSrcIdx].height / 2f;
			}
		}

		public void DisplayTextMessage(int player, int textIdx, double time)
		{
		}

		/// <summary>
		/// Shows a text from the usemap text table to every selected player, optionally filling
		/// param1 and param2 with per-player values. param1 reads value playerValueIdx1 of the
		/// first player selected by player1, param2 value playerValueIdx2 of player2's first; an
		/// empty selection leaves that value an empty string. The plain text is sent when neither
		/// param is used, and time in seconds is sent as milliseconds, so 2.5 becomes 2500.
		/// </summary>
		public void DisplayNotifyMessage(int player, int textIdx, double time, int type, eUse paramUse1, eUse paramUse2, int player1, int player2, int playerValueIdx1, int playerValueIdx2)
		{
			string text = NTextManager.Instance.GetText("usemap", textIdx);
			string text2 = string.Empty;
			if (paramUse1 == eUse.Use && paramUse2 == eUse.Use)
			{
				// Copied out of the shared buffer because the second GetBattlePlayer call would
				// clear the first selection.
				List<BattlePlayer> battlePlayer = new List<BattlePlayer>();
				List<BattlePlayer> battlePlayer2 = new List<BattlePlayer>();
				battlePlayer.AddRange(this.GetBattlePlayer(player1));
				battlePlayer2.AddRange(this.GetBattlePlayer(player2));
				string text3 = string.Empty;
				string text4 = string.Empty;
				if (battlePlayer.Count > 0)
				{
					text3 = battlePlayer[0].usemapValues[playerValueIdx1].ToString();
				}
				if (battlePlayer2.Count > 0)
				{
					text4 = battlePlayer2[0].usemapValues[playerValueIdx2].ToString();
				}
				NkUtil.TextRePlaceParam(ref text2, new object[]
				{
					text,
					"param1",
					text3,
					"param2",
					text4
				});
			}
			else
			{
				if (paramUse1 == eUse.Use)
				{
					List<BattlePlayer> battlePlayer3 = new List<BattlePlayer>();
					battlePlayer3.AddRange(this.GetBattlePlayer(player1));
					string text5 = string.Empty;
					if (battlePlayer3.Count > 0)
					{
						text5 = battlePlayer3[0].usemapValues[playerValueIdx1].ToString();
					}
					NkUtil.TextRePlaceParam(ref text2, new object[]
					{
						text,
						"param1",
						text5
					});
				}
				else
				{
					if (paramUse2 == eUse.Use)
					{
						List<BattlePlayer> battlePlayer4 = new List<BattlePlayer>();
						battlePlayer4.AddRange(this.GetBattlePlayer(player2));
						string text6 = string.Empty;
						if (battlePlayer4.Count > 0)
						{
							text6 = battlePlayer4[0].usemapValues[playerValueIdx2].ToString();
						}
						NkUtil.TextRePlaceParam(ref text2, new object[]
						{
							text,
							"param2",
							text6
						});
					}
				}
			}
			List<BattlePlayer> battlePlayer5 = this.GetBattlePlayer(player);
			for (int i = 0; i < battlePlayer5.Count; i++)
			{
				// type is narrowed to a byte before becoming a message type, so only its low eight
				// bits count.
				this.battleRoom.simBattleViewer.SetSystemMessage((paramUse1 == eUse.Use || paramUse2 == eUse.Use) ? text2 : text, (GameDef.eSYSTEM_MESSAGE_TYPE)((byte)type), (long)(time * 1000.0), battlePlayer5[i].uid);
			}
		}

		/// <summary>
		/// Sends the text index and two value strings to each selected player instead of resolving
		/// the text here. The strings are filled by the same rules as DisplayNotifyMessage and stay
		/// empty when their param is unused or the selection is empty.
		/// </summary>
		public void DisplayNotifyMessageForNotifySystem(int player, int textIdx, eUse paramUse1, eUse paramUse2, int player1, int player2, int playerValueIdx1, int playerValueIdx2)
		{
			string empty = string.Empty;
			string empty2 = string.Empty;
			if (paramUse1 == eUse.Use && paramUse2 == eUse.Use)
			{
				List<BattlePlayer> battlePlayer = new List<BattlePlayer>();
				List<BattlePlayer> battlePlayer2 = new List<BattlePlayer>();
				battlePlayer.AddRange(this.GetBattlePlayer(player1));
				battlePlayer2.AddRange(this.GetBattlePlayer(player2));
				if (battlePlayer.Count > 0)
				{
					empty = battlePlayer[0].usemapValues[playerValueIdx1].ToString();
				}
				if (battlePlayer2.Count > 0)
				{
					empty2 = battlePlayer2[0].usemapValues[playerValueIdx2].ToString();
				}
			}
			else
			{
				if (paramUse1 == eUse.Use)
				{
					List<BattlePlayer> battlePlayer3 = new List<BattlePlayer>();
					battlePlayer3.AddRange(this.GetBattlePlayer(player1));
					if (battlePlayer3.Count > 0)
					{
						empty = battlePlayer3[0].usemapValues[playerValueIdx1].ToString();
					}
				}
				else
				{
					if (paramUse2 == eUse.Use)
					{
						List<BattlePlayer> battlePlayer4 = new List<BattlePlayer>();
						battlePlayer4.AddRange(this.GetBattlePlayer(player2));
						if (battlePlayer4.Count > 0)
						{
							empty2 = battlePlayer4[0].usemapValues[playerValueIdx2].ToString();
						}
					}
				}
			}
			List<BattlePlayer> battlePlayer5 = this.GetBattlePlayer(player);
			for (int i = 0; i < battlePlayer5.Count; i++)
			{
				this.battleRoom.simBattleViewer.SetSystemNotifyMessage(textIdx, empty, empty2, battlePlayer5[i].uid);
			}
		}

		/// <summary>
		/// Switches every selected player to the named CPU AI.
		/// </summary>
		public void SetCpuAi(int player, string cpuAI)
		{
			List<BattlePlayer> battlePlayer = this.GetBattlePlayer(player);
			for (int i = 0; i < battlePlayer.Count; i++)
			{
				battlePlayer[i].SetCPUMode(cpuAI);
			}
		}

		/// <summary>
		/// Changes one shared map value. The amount is valNumRandMin, or a draw from
		/// simRandom.Range(min, max) when min is below max, so min 5 with max 5 always uses 5. At
		/// most one of the three branches applies; any other eModifyValue leaves the value alone.
		/// </summary>
		public void ModifyValue(int valueIdx, int valNumRandMin, int valNumRandMax, eModifyValue modifyValue)
		{
			int num = valNumRandMin;
			if (valNumRandMin < valNumRandMax)
			{
				num = this.battleRoom.simRandom.Range(valNumRandMin, valNumRandMax);
			}
			if (modifyValue == eModifyValue.add)
			{
				this.usemapData.values[valueIdx].value += num;
			}
			if (modifyValue == eModifyValue.set)
			{
				this.usemapData.values[valueIdx].value = num;
			}
			if (modifyValue == eModifyValue.subtract)
			{
				this.usemapData.values[valueIdx].value -= num;
			}
		}

		/// <summary>
		/// Action overload applying one shared value to another; the eQuantity overload further
		/// down is the condition that compares them.
		/// </summary>
		public void ValueToValue(int valueIdxDst, int valueIdxSrc, eModifyValue modifyValue)
		{
			if (modifyValue == eModifyValue.add)
			{
				this.usemapData.values[valueIdxDst].value += this.usemapData.values[valueIdxSrc].value;
			}
			if (modifyValue == eModifyValue.set)
			{
				this.usemapData.values[valueIdxDst].value = this.usemapData.values[valueIdxSrc].value;
			}
			if (modifyValue == eModifyValue.subtract)
			{
				this.usemapData.values[valueIdxDst].value -= this.usemapData.values[valueIdxSrc].value;
			}
		}

		/// <summary>
		/// Applies the change to each selected player; the random amount is drawn separately per
		/// player, so two players can get different amounts.
		/// </summary>
		public void ModifyValuePlayer(int player, int valueIdx, int valNumRandMin, int valNumRandMax, eModifyValue modifyValue)
		{
			List<BattlePlayer> battlePlayer = this.GetBattlePlayer(player);
			for (int i = 0; i < battlePlayer.Count; i++)
			{
				int num = valNumRandMin;
				if (valNumRandMin < valNumRandMax)
				{
					num = this.battleRoom.simRandom.Range(valNumRandMin, valNumRandMax);
				}
				if (modifyValue == eModifyValue.add)
				{
					battlePlayer[i].usemapValues[valueIdx] += num;
				}
				if (modifyValue == eModifyValue.set)
				{
					battlePlayer[i].usemapValues[valueIdx] = num;
				}
				if (modifyValue == eModifyValue.subtract)
				{
					battlePlayer[i].usemapValues[valueIdx] -= num;
				}
			}
		}

		/// <summary>
		/// Applies every source player's value to every destination player's value. With sources
		/// holding 3 and 4, add raises each destination by 7 and set leaves 4, from the last
		/// source. Both selections are copied out of the shared buffer because the second call
		/// would clear the first.
		/// </summary>
		public void ValueToValuePlayer(int playerDst, int valueIdxDst, int playerSrc, int valueIdxSrc, eModifyValue modifyValue)
		{
			List<BattlePlayer> list = new List<BattlePlayer>();
			list.AddRange(this.GetBattlePlayer(playerSrc));
			List<BattlePlayer> list2 = new List<BattlePlayer>();
			list2.AddRange(this.GetBattlePlayer(playerDst));
			for (int i = 0; i < list.Count; i++)
			{
				for (int j = 0; j < list2.Count; j++)
				{
					if (modifyValue == eModifyValue.add)
					{
						list2[j].usemapValues[valueIdxDst] += list[i].usemapValues[valueIdxSrc];
					}
					if (modifyValue == eModifyValue.set)
					{
						list2[j].usemapValues[valueIdxDst] = list[i].usemapValues[valueIdxSrc];
					}
					if (modifyValue == eModifyValue.subtract)
					{
						list2[j].usemapValues[valueIdxDst] -= list[i].usemapValues[valueIdxSrc];
					}
				}
			}
		}

		/// <summary>
		/// Applies one shared map value to each selected player's value.
		/// </summary>
		public void CommonValueToPlayerValue(int playerDst, int playerValueIdxDst, int valueIdxSrc, eModifyValue modifyValue)
		{
			List<BattlePlayer> battlePlayer = this.GetBattlePlayer(playerDst);
			for (int i = 0; i < battlePlayer.Count; i++)
			{
				if (modifyValue == eModifyValue.add)
				{
					battlePlayer[i].usemapValues[playerValueIdxDst] += this.usemapData.values[valueIdxSrc].value;
				}
				else
				{
					if (modifyValue == eModifyValue.set)
					{
						battlePlayer[i].usemapValues[playerValueIdxDst] = this.usemapData.values[valueIdxSrc].value;
					}
					else
					{
						if (modifyValue == eModifyValue.subtract)
						{
							battlePlayer[i].usemapValues[playerValueIdxDst] -= this.usemapData.values[valueIdxSrc].value;
						}
					}
				}
			}
		}

		/// <summary>
		/// Folds each selected player's value into a shared value: add sums them, subtract takes
		/// them all away, and set keeps the last player's value.
		/// </summary>
		public void PlayerValueToCommonValue(int valueIdxDst, int playerSrc, int playerValueIdxSrc, eModifyValue modifyValue)
		{
			List<BattlePlayer> battlePlayer = this.GetBattlePlayer(playerSrc);
			for (int i = 0; i < battlePlayer.Count; i++)
			{
				if (modifyValue == eModifyValue.add)
				{
					this.usemapData.values[valueIdxDst].value += battlePlayer[i].usemapValues[playerValueIdxSrc];
				}
				else
				{
					if (modifyValue == eModifyValue.set)
					{
						this.usemapData.values[valueIdxDst].value = battlePlayer[i].usemapValues[playerValueIdxSrc];
					}
					else
					{
						if (modifyValue == eModifyValue.subtract)
						{
							this.usemapData.values[valueIdxDst].value -= battlePlayer[i].usemapValues[playerValueIdxSrc];
						}
					}
				}
			}
		}

		/// <summary>
		/// Copies a stat of the first matching unit into the first selected player's value. A stat
		/// argument of 0 or more chooses that stat, and when several are chosen the later checks
		/// overwrite the earlier ones, so movespd wins over atkspd, which wins over atk and so on.
		/// Speeds are truncated to int, so an AttackSpeed of 1.8 stores 1. Nothing is written when
		/// no player or no unit matches.
		/// </summary>
		public void UnitStateToPlayerValue(int player, int unitKind, int locationIdxSrc, int playerValueIdx, eModifyValue modifyValue, int maxHP, int hp, int atk, double atkspd, double movespd)
		{
			List<BattlePlayer> battlePlayer = this.GetBattlePlayer(player);
			if (battlePlayer.Count == 0)
			{
				return;
			}
			int bitPlayer = this.MakePlayerBitFlag(battlePlayer);
			List<BattleUnit> unitInLocation = this.GetUnitInLocation(bitPlayer, unitKind, 1, locationIdxSrc);
			if (unitInLocation.Count == 0)
			{
				return;
			}
			BattleUnit battleUnit = unitInLocation[0];
			BattlePlayer battlePlayer2 = battlePlayer[0];
			if (modifyValue == eModifyValue.add)
			{
				if (maxHP >= 0)
				{
					battlePlayer2.usemapValues[playerValueIdx] = battleUnit.MaxHP;
				}
				if (hp >= 0)
				{
					battlePlayer2.usemapValues[playerValueIdx] = battleUnit.HP;
				}
				if (atk >= 0)
				{
					battlePlayer2.usemapValues[playerValueIdx] = battleUnit.AttackPower;
				}
				if (atkspd >= 0.0)
				{
					battlePlayer2.usemapValues[playerValueIdx] = (int)battleUnit.AttackSpeed;
				}
				if (movespd >= 0.0)
				{
					battlePlayer2.usemapValues[playerValueIdx] = (int)battleUnit.MoveSpeed;
				}
			}
			else
			{
				if (modifyValue == eModifyValue.set)
				{
					if (maxHP >= 0)
					{
						battlePlayer2.usemapValues[playerValueIdx] = battleUnit.MaxHP;
					}
					if (hp >= 0)
					{
						battlePlayer2.usemapValues[playerValueIdx] = battleUnit.HP;
					}
					if (atk >= 0)
					{
						battlePlayer2.usemapValues[playerValueIdx] = battleUnit.AttackPower;
					}
					if (atkspd >= 0.0)
					{
						battlePlayer2.usemapValues[playerValueIdx] = (int)battleUnit.AttackSpeed;
					}
					if (movespd >= 0.0)
					{
						battlePlayer2.usemapValues[playerValueIdx] = (int)battleUnit.MoveSpeed;
					}
				}
				else
				{
					if (modifyValue == eModifyValue.subtract)
					{
						if (maxHP >= 0)
						{
							battlePlayer2.usemapValues[playerValueIdx] = battleUnit.MaxHP;
						}
						if (hp >= 0)
						{
							battlePlayer2.usemapValues[playerValueIdx] = battleUnit.HP;
						}
						if (atk >= 0)
						{
							battlePlayer2.usemapValues[playerValueIdx] = battleUnit.AttackPower;
						}
						if (atkspd >= 0.0)
						{
							battlePlayer2.usemapValues[playerValueIdx] = (int)battleUnit.AttackSpeed;
						}
						if (movespd >= 0.0)
						{
							battlePlayer2.usemapValues[playerValueIdx] = (int)battleUnit.MoveSpeed;
						}
					}
				}
			}
		}

		/// <summary>
		/// Counts the playerSrc selection's units in a location, at most 10000, and applies the
		/// count to each playerDst player's value; location 0 counts over the whole map. When no
		/// unit matches the method returns before writing, so set mode keeps the old value instead
		/// of writing 0.
		/// </summary>
		public void UnitNumToPlayerValue(int playerSrc, int locationIdx, int unitKind, int playerDst, int valueIdx, eModifyValue modifyValue)
		{
			List<BattlePlayer> battlePlayer = this.GetBattlePlayer(playerSrc);
			if (battlePlayer.Count == 0)
			{
				return;
			}
			List<BattlePlayer> battlePlayer2 = this.GetBattlePlayer(playerDst);
			if (battlePlayer2.Count == 0)
			{
				return;
			}
			int bitPlayer = this.MakePlayerBitFlag(battlePlayer);
			List<BattleUnit> unitInLocation = this.GetUnitInLocation(bitPlayer, unitKind, 10000, locationIdx);
			if (unitInLocation.Count == 0)
			{
				return;
			}
			for (int i = 0; i < battlePlayer2.Count; i++)
			{
				if (modifyValue == eModifyValue.add)
				{
					battlePlayer2[i].usemapValues[valueIdx] += unitInLocation.Count;
				}
				else
				{
					if (modifyValue == eModifyValue.set)
					{
						battlePlayer2[i].usemapValues[valueIdx] = unitInLocation.Count;
					}
					else
					{
						if (modifyValue == eModifyValue.subtract)
						{
							battlePlayer2[i].usemapValues[valueIdx] -= unitInLocation.Count;
						}
					}
				}
			}
		}

		/// <summary>
		/// Moves each selected player's camera to the location's centre2.
		/// </summary>
		public void CenterView(int player, int locationIdx)
		{
			List<BattlePlayer> battlePlayer = this.GetBattlePlayer(player);
			for (int i = 0; i < battlePlayer.Count; i++)
			{
				this.battleRoom.simBattleViewer.MoveCameraPos(this.locationList[locationIdx].center2, battlePlayer[i].uid, 0.5f);
			}
		}

		/// <summary>
		/// Both flags reach each selected player's viewer as booleans, true for eUse.Use.
		/// </summary>
		public void PlayerCommandControl(int player, eUse displayControl, eUse unitControl)
		{
			List<BattlePlayer> battlePlayer = this.GetBattlePlayer(player);
			if (battlePlayer.Count == 0)
			{
				return;
			}
			for (int i = 0; i < battlePlayer.Count; i++)
			{
				this.battleRoom.simBattleViewer.Usemap_PlayerCommandControl(battlePlayer[i].uid, displayControl == eUse.Use, unitControl == eUse.Use);
			}
		}

		/// <summary>
		/// Action that pauses the running trigger by recording the next action index and the time
		/// to resume. It works only while PlayAction runs, because it writes through the cursor.
		/// The +1 keeps passActionIdx nonzero even for a Wait at action 0, since 0 means no pending
		/// resume. Example: Wait(2) at action 1 with elapsedTime 10 stores 2 and 12.
		/// </summary>
		public void Wait(double waitTime)
		{
			this.playerTriggerList[this.triggerPlayerIdx][this.triggerIdx].passActionIdx = this.actionIdx + 1;
			this.playerTriggerList[this.triggerPlayerIdx][this.triggerIdx].waitTime = this.elapsedTime + waitTime;
		}

		/// <summary>
		/// Action that lets the running trigger fire again on later passes, since CheckCondition
		/// skips fired triggers only while this flag is false. Like Wait it writes through the
		/// cursor, so it only has effect while an action runs.
		/// </summary>
		public void PreserveTrigger()
		{
			this.playerTriggerList[this.triggerPlayerIdx][this.triggerIdx].preserveTrigger = true;
		}

		/// <summary>
		/// Kills up to unitNum matching units of the selection; following GetUnitInLocation's cap,
		/// a negative unitNum kills all and 0 kills none.
		/// </summary>
		public void KillUnit(int player, int unitKind, int unitNum, int locationIdx)
		{
			List<BattlePlayer> battlePlayer = this.GetBattlePlayer(player);
			int bitPlayer = this.MakePlayerBitFlag(battlePlayer);
			List<BattleUnit> unitInLocation = this.GetUnitInLocation(bitPlayer, unitKind, unitNum, locationIdx);
			for (int i = 0; i < unitInLocation.Count; i++)
			{
				unitInLocation[i].Die();
			}
		}

		/// <summary>
		/// Same selection as KillUnit, but the units go through RemoveUnit instead of Die.
		/// </summary>
		public void RemoveUnit(int player, int unitKind, int unitNum, int locationIdx)
		{
			List<BattlePlayer> battlePlayer = this.GetBattlePlayer(player);
			int bitPlayer = this.MakePlayerBitFlag(battlePlayer);
			List<BattleUnit> unitInLocation = this.GetUnitInLocation(bitPlayer, unitKind, unitNum, locationIdx);
			for (int i = 0; i < unitInLocation.Count; i++)
			{
				unitInLocation[i].RemoveUnit();
			}
		}

		/// <summary>
		/// Sends up to unitNum matching units toward the destination's centre2 through
		/// UnitTargeting with -1.
		/// </summary>
		public void OrderMove(int player, int unitKind, int unitNum, int locationSrcIdx, int locationDstIdx)
		{
			List<BattlePlayer> battlePlayer = this.GetBattlePlayer(player);
			int bitPlayer = this.MakePlayerBitFlag(battlePlayer);
			List<BattleUnit> unitInLocation = this.GetUnitInLocation(bitPlayer, unitKind, unitNum, locationSrcIdx);
			for (int i = 0; i < unitInLocation.Count; i++)
			{
				unitInLocation[i].UnitTargeting(-1, (double)this.locationList[locationDstIdx].center2.x, (double)this.locationList[locationDstIdx].center2.y);
			}
		}

		/// <summary>
		/// Same as OrderMove except that -10000 is passed to UnitTargeting, the value
		/// UseMap_MoveUnit uses for a nonzero moveType.
		/// </summary>
		public void OrderAttack(int player, int unitKind, int unitNum, int locationSrcIdx, int locationDstIdx)
		{
			List<BattlePlayer> battlePlayer = this.GetBattlePlayer(player);
			int bitPlayer = this.MakePlayerBitFlag(battlePlayer);
			List<BattleUnit> unitInLocation = this.GetUnitInLocation(bitPlayer, unitKind, unitNum, locationSrcIdx);
			for (int i = 0; i < unitInLocation.Count; i++)
			{
				unitInLocation[i].UnitTargeting(-10000, (double)this.locationList[locationDstIdx].center2.x, (double)this.locationList[locationDstIdx].center2.y);
			}
		}

		/// <summary>
		/// Shows the quest text key on the given side to each selected player.
		/// </summary>
		public void DisplayQuestMessage(int player, string textKey, int questTalkSide)
		{
			List<BattlePlayer> battlePlayer = this.GetBattlePlayer(player);
			for (int i = 0; i < battlePlayer.Count; i++)
			{
				this.battleRoom.simBattleViewer.Usemap_DisplayQuestMessage(battlePlayer[i].uid, textKey, questTalkSide);
			}
		}

		/// <summary>
		/// Hides the quest message on the given side for each selected player.
		/// </summary>
		public void HideQuestMessage(int player, int questTalkSide)
		{
			List<BattlePlayer> battlePlayer = this.GetBattlePlayer(player);
			for (int i = 0; i < battlePlayer.Count; i++)
			{
				this.battleRoom.simBattleViewer.Usemap_HideQuestMessage(battlePlayer[i].uid, questTalkSide);
			}
		}

		/// <summary>
		/// Spawns a directed effect at the location centre; the casts narrow the trigger's double
		/// arguments to float.
		/// </summary>
		public void CreateEffect(string effectPref, int locationIdx, double playTime, double endTime, double scale, double direction)
		{
			this.battleRoom.simBattleViewer.MakeInstantObjectForEndPlayDirection(effectPref, this.locationList[locationIdx].center, (float)scale, (float)playTime, (float)endTime, (float)direction, -1);
		}

		/// <summary>
		/// Spawns the effect at the location centre only when at least one matching unit is there,
		/// passing the first unit's ID with it.
		/// </summary>
		public void CreateEffectForUnit(string effectPref, int locationIdx, int player, int unitKind, double playTime, double endTime, double scale)
		{
			List<BattlePlayer> battlePlayer = this.GetBattlePlayer(player);
			int bitPlayer = this.MakePlayerBitFlag(battlePlayer);
			List<BattleUnit> unitInLocation = this.GetUnitInLocation(bitPlayer, unitKind, 1, locationIdx);
			if (unitInLocation.Count > 0)
			{
				this.battleRoom.simBattleViewer.MakeInstantObjectForEndPlay(effectPref, this.locationList[locationIdx].center, (float)scale, (float)playTime, (float)endTime, unitInLocation[0].ID);
			}
		}

		/// <summary>
		/// usePos eUse.Use tells the viewer to use posX and posY; one UI effect is made per
		/// selected player.
		/// </summary>
		public void CreateEffectUI(int player, string effectPref, string uiPanelPref, double playTime, double endTime, double scale, double direction, double posX, double posY, eUse usePos)
		{
			List<BattlePlayer> battlePlayer = this.GetBattlePlayer(player);
			bool flag = usePos == eUse.Use;
			for (int i = 0; i < battlePlayer.Count; i++)
			{
				this.battleRoom.simBattleViewer.MakeInstantObjectForUI(effectPref, uiPanelPref, battlePlayer[i].uid, (float)playTime, (float)endTime, (float)scale, (float)direction, (float)posX, (float)posY, flag);
			}
		}

		/// <summary>
		/// Removes effects of this prefab name within the location rectangle, given as x, y, width
		/// and height.
		/// </summary>
		public void RemoveEffect(int locationIdx, string effectPref)
		{
			this.battleRoom.simBattleViewer.RemoveInstantObject(effectPref, this.locationList[locationIdx].x, this.locationList[locationIdx].y, this.locationList[locationIdx].width, this.locationList[locationIdx].height);
		}

		public void RemoveEffectUI(int player, string effectPref)
		{
			List<BattlePlayer> battlePlayer = this.GetBattlePlayer(player);
			for (int i = 0; i < battlePlayer.Count; i++)
			{
				this.battleRoom.simBattleViewer.RemoveInstantObjectForUI(effectPref, battlePlayer[i].uid);
			}
		}

		/// <summary>
		/// Looks up the weather row by ID in the PvP weather table and starts it for the given
		/// time.
		/// </summary>
		public void ActiveWeather(int weatherId, double time)
		{
			this.battleRoom.battleWeather.WeatherStart(NrTSingleton<BaseTable.TablePvpWeather>.Instance.Get(weatherId), time);
		}

		public void StopWeather()
		{
			this.battleRoom.battleWeather.WeatherEnd();
		}

		/// <summary>
		/// Warps up to unitNum matching units to the destination centre.
		/// </summary>
		public void WarpUnit(int player, int unitKind, int unitNum, int locationIdxSrc, int locationIdxDst)
		{
			List<BattlePlayer> battlePlayer = this.GetBattlePlayer(player);
			int bitPlayer = this.MakePlayerBitFlag(battlePlayer);
			List<BattleUnit> unitInLocation = this.GetUnitInLocation(bitPlayer, unitKind, unitNum, locationIdxSrc);
			for (int i = 0; i < unitInLocation.Count; i++)
			{
				unitInLocation[i].Warp(this.locationList[locationIdxDst].center);
			}
		}

		/// <summary>
		/// Changes stats of up to unitNum matching units by fixed amounts. A stat argument below 0
		/// leaves that stat untouched, so subtracting needs a positive amount. Example: add with
		/// maxHP 100, hp 100 and the rest -1 raises MaxHP and HP by 100 each.
		/// </summary>
		public void ModifyUnitStatus(int player, int unitKind, int unitNum, int locationIdxSrc, eModifyValue modifyValue, int maxHP, int hp, int atk, double atkspd, double movespd)
		{
			List<BattlePlayer> battlePlayer = this.GetBattlePlayer(player);
			int bitPlayer = this.MakePlayerBitFlag(battlePlayer);
			List<BattleUnit> unitInLocation = this.GetUnitInLocation(bitPlayer, unitKind, unitNum, locationIdxSrc);
			for (int i = 0; i < unitInLocation.Count; i++)
			{
				BattleUnit battleUnit = unitInLocation[i];
				if (modifyValue == eModifyValue.add)
				{
					if (maxHP >= 0)
					{
						battleUnit.MaxHP += maxHP;
					}
					if (hp >= 0)
					{
						battleUnit.HP += hp;
					}
					if (atk >= 0)
					{
						battleUnit.AttackPower += atk;
					}
					if (atkspd >= 0.0)
					{
						battleUnit.AttackSpeed += atkspd;
					}
					if (movespd >= 0.0)
					{
						battleUnit.MoveSpeed += movespd;
					}
				}
				else
				{
					if (modifyValue == eModifyValue.subtract)
					{
						if (maxHP >= 0)
						{
							battleUnit.MaxHP -= maxHP;
						}
						if (hp >= 0)
						{
							battleUnit.HP -= hp;
						}
						if (atk >= 0)
						{
							battleUnit.AttackPower -= atk;
						}
						if (atkspd >= 0.0)
						{
							battleUnit.AttackSpeed -= atkspd;
						}
						if (movespd >= 0.0)
						{
							battleUnit.MoveSpeed -= movespd;
						}
					}
					else
					{
						if (modifyValue == eModifyValue.set)
						{
							if (maxHP >= 0)
							{
								battleUnit.MaxHP = maxHP;
							}
							if (hp >= 0)
							{
								battleUnit.HP = hp;
							}
							if (atk >= 0)
							{
								battleUnit.AttackPower = atk;
							}
							if (atkspd >= 0.0)
							{
								battleUnit.AttackSpeed = atkspd;
							}
							if (movespd >= 0.0)
							{
								battleUnit.MoveSpeed = movespd;
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Like ModifyUnitStatus, but each amount is a fraction of the unit's current stat. With
		/// MaxHP 500 and maxHP 0.1 the amount is 50: add gives 550, subtract 450 and set 50. The
		/// MaxHP, HP and attack amounts are truncated to int, so 0.1 of 95 HP is 9.
		/// </summary>
		public void ModifyUnitStatusPer(int player, int unitKind, int unitNum, int locationIdxSrc, eModifyValue modifyValue, double maxHP, double hp, double atk, double atkspd, double movespd)
		{
			List<BattlePlayer> battlePlayer = this.GetBattlePlayer(player);
			int bitPlayer = this.MakePlayerBitFlag(battlePlayer);
			List<BattleUnit> unitInLocation = this.GetUnitInLocation(bitPlayer, unitKind, unitNum, locationIdxSrc);
			for (int i = 0; i < unitInLocation.Count; i++)
			{
				BattleUnit battleUnit = unitInLocation[i];
				// All five amounts are taken before any stat changes, so raising MaxHP does not
				// alter the HP amount computed for the same unit.
				int num = (int)((double)battleUnit.MaxHP * maxHP);
				int num2 = (int)((double)battleUnit.HP * hp);
				int num3 = (int)((double)battleUnit.AttackPower * atk);
				double num4 = battleUnit.AttackSpeed * atkspd;
				double num5 = battleUnit.MoveSpeed * movespd;
				if (modifyValue == eModifyValue.add)
				{
					if (maxHP >= 0.0)
					{
						battleUnit.MaxHP += num;
					}
					if (hp >= 0.0)
					{
						battleUnit.HP += num2;
					}
					if (atk >= 0.0)
					{
						battleUnit.AttackPower += num3;
					}
					if (atkspd >= 0.0)
					{
						battleUnit.AttackSpeed += num4;
					}
					if (movespd >= 0.0)
					{
						battleUnit.MoveSpeed += num5;
					}
				}
				else
				{
					if (modifyValue == eModifyValue.subtract)
					{
						if (maxHP >= 0.0)
						{
							battleUnit.MaxHP -= num;
						}
						if (hp >= 0.0)
						{
							battleUnit.HP -= num2;
						}
						if (atk >= 0.0)
						{
							battleUnit.AttackPower -= num3;
						}
						if (atkspd >= 0.0)
						{
							battleUnit.AttackSpeed -= num4;
						}
						if (movespd >= 0.0)
						{
							battleUnit.MoveSpeed -= num5;
						}
					}
					else
					{
						if (modifyValue == eModifyValue.set)
						{
							if (maxHP >= 0.0)
							{
								battleUnit.MaxHP = num;
							}
							if (hp >= 0.0)
							{
								battleUnit.HP = num2;
							}
							if (atk >= 0.0)
							{
								battleUnit.AttackPower = num3;
							}
							if (atkspd >= 0.0)
							{
								battleUnit.AttackSpeed = num4;
							}
							if (movespd >= 0.0)
							{
								battleUnit.MoveSpeed = num5;
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Uses the first selected player's value at playerValueIdx as the amount for every stat
		/// whose argument is 0 or more; the arguments only switch stats on or off. Example: a value
		/// of 20 with hp 0 and atk 0 in add mode raises HP and AttackPower by 20 each.
		/// </summary>
		public void ModifyUnitStatusToPlayerValue(int player, int unitKind, int unitNum, int locationIdxSrc, int playerValueIdx, eModifyValue modifyValue, int maxHP, int hp, int atk, double atkspd, double movespd)
		{
			List<BattlePlayer> battlePlayer = this.GetBattlePlayer(player);
			int bitPlayer = this.MakePlayerBitFlag(battlePlayer);
			if (battlePlayer.Count == 0)
			{
				return;
			}
			List<BattleUnit> unitInLocation = this.GetUnitInLocation(bitPlayer, unitKind, unitNum, locationIdxSrc);
			// Read once before the loop, so every unit gets the same amount.
			int num = (int)battlePlayer[0].usemapValues[playerValueIdx];
			for (int i = 0; i < unitInLocation.Count; i++)
			{
				BattleUnit battleUnit = unitInLocation[i];
				if (modifyValue == eModifyValue.add)
				{
					if (maxHP >= 0)
					{
						battleUnit.MaxHP += num;
					}
					if (hp >= 0)
					{
						battleUnit.HP += num;
					}
					if (atk >= 0)
					{
						battleUnit.AttackPower += num;
					}
					if (atkspd >= 0.0)
					{
						battleUnit.AttackSpeed += (double)num;
					}
					if (movespd >= 0.0)
					{
						battleUnit.MoveSpeed += (double)num;
					}
				}
				else
				{
					if (modifyValue == eModifyValue.subtract)
					{
						if (maxHP >= 0)
						{
							battleUnit.MaxHP -= num;
						}
						if (hp >= 0)
						{
							battleUnit.HP -= num;
						}
						if (atk >= 0)
						{
							battleUnit.AttackPower -= num;
						}
						if (atkspd >= 0.0)
						{
							battleUnit.AttackSpeed -= (double)num;
						}
						if (movespd >= 0.0)
						{
							battleUnit.MoveSpeed -= (double)num;
						}
					}
					else
					{
						if (modifyValue == eModifyValue.set)
						{
							if (maxHP >= 0)
							{
								battleUnit.MaxHP = num;
							}
							if (hp >= 0)
							{
								battleUnit.HP = num;
							}
							if (atk >= 0)
							{
								battleUnit.AttackPower = num;
							}
							if (atkspd >= 0.0)
							{
								battleUnit.AttackSpeed = (double)num;
							}
							if (movespd >= 0.0)
							{
								battleUnit.MoveSpeed = (double)num;
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Changes the cooldown of one magic slot on up to unitNum matching units, reading the
		/// current value first for add and subtract. Units without a magic at that slot are
		/// skipped.
		/// </summary>
		public void ModifyUnitCoolTime(int player, int unitKind, int unitNum, int locationIdxSrc, eModifyValue modifyValue, int magicSlot, double coolTime)
		{
			List<BattlePlayer> battlePlayer = this.GetBattlePlayer(player);
			int bitPlayer = this.MakePlayerBitFlag(battlePlayer);
			List<BattleUnit> unitInLocation = this.GetUnitInLocation(bitPlayer, unitKind, unitNum, locationIdxSrc);
			for (int i = 0; i < unitInLocation.Count; i++)
			{
				if (unitInLocation[i].magics.Count > magicSlot)
				{
					double magicCoolTime = unitInLocation[i].magics[magicSlot].GetMagicCoolTime();
					if (modifyValue == eModifyValue.add)
					{
						unitInLocation[i].magics[magicSlot].SetMagicCoolTime(magicCoolTime + coolTime);
					}
					else
					{
						if (modifyValue == eModifyValue.subtract)
						{
							unitInLocation[i].magics[magicSlot].SetMagicCoolTime(magicCoolTime - coolTime);
						}
						else
						{
							if (modifyValue == eModifyValue.set)
							{
								unitInLocation[i].magics[magicSlot].SetMagicCoolTime(coolTime);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Requests server values for each selected player still in the game; the GameOver check
		/// matters for single-player and current-player selectors, which GetBattlePlayer returns
		/// even when the player is out.
		/// </summary>
		public void GetServerValues(int player)
		{
			List<BattlePlayer> battlePlayer = this.GetBattlePlayer(player);
			for (int i = 0; i < battlePlayer.Count; i++)
			{
				if (!battlePlayer[i].GameOver)
				{
					this.battleRoom.simBattleViewer.Usemap_GetServerValues(battlePlayer[i].uid);
				}
			}
		}

		/// <summary>
		/// Same player filter as GetServerValues; tells the viewer which server value goes into
		/// which player value.
		/// </summary>
		public void GetServerValue(int player, int serverValueIdx, int playerValueIdx)
		{
			List<BattlePlayer> battlePlayer = this.GetBattlePlayer(player);
			for (int i = 0; i < battlePlayer.Count; i++)
			{
				if (!battlePlayer[i].GameOver)
				{
					this.battleRoom.simBattleViewer.Usemap_GetServerValue(battlePlayer[i].uid, serverValueIdx, playerValueIdx);
				}
			}
		}

		/// <summary>
		/// Same player filter as GetServerValues, sending the values the other way.
		/// </summary>
		public void SetServerValues(int player)
		{
			List<BattlePlayer> battlePlayer = this.GetBattlePlayer(player);
			for (int i = 0; i < battlePlayer.Count; i++)
			{
				if (!battlePlayer[i].GameOver)
				{
					this.battleRoom.simBattleViewer.Usemap_SetServerValues(battlePlayer[i].uid);
				}
			}
		}

		/// <summary>
		/// Same player filter as GetServerValues; names which player value goes to which server
		/// value.
		/// </summary>
		public void SetServerValue(int player, int serverValueIdx, int playerValueIdx)
		{
			List<BattlePlayer> battlePlayer = this.GetBattlePlayer(player);
			for (int i = 0; i < battlePlayer.Count; i++)
			{
				if (!battlePlayer[i].GameOver)
				{
					this.battleRoom.simBattleViewer.Usemap_SetServerValue(battlePlayer[i].uid, serverValueIdx, playerValueIdx);
				}
			}
		}

		/// <summary>
		/// Reveals the area around the location centre for each selected player and their team, for
		/// the given time and sight.
		/// </summary>
		public void MakeMapRevealer(int player, int locationIdx, int sight, double time)
		{
			List<BattlePlayer> battlePlayer = this.GetBattlePlayer(player);
			for (int i = 0; i < battlePlayer.Count; i++)
			{
				this.battleRoom.MakeMapRevealer(battlePlayer[i].uid, battlePlayer[i].teamID, this.locationList[locationIdx].center, time, sight);
			}
		}

		/// <summary>
		/// Passes the location as left, top, right and bottom edges, x + width and y + height,
		/// unlike RemoveEffect, which passes width and height.
		/// </summary>
		public void RemoveMapRevealer(int player, int locationIdx)
		{
			List<BattlePlayer> battlePlayer = this.GetBattlePlayer(player);
			for (int i = 0; i < battlePlayer.Count; i++)
			{
				this.battleRoom.RemoveMapRevealer(battlePlayer[i].uid, this.locationList[locationIdx].x, this.locationList[locationIdx].y, this.locationList[locationIdx].x + this.locationList[locationIdx].width, this.locationList[locationIdx].y + this.locationList[locationIdx].height);
			}
		}

		/// <summary>
		/// Selects units for the player whose trigger is running: up to 100000 of their matching
		/// units in the location, minus those whose Info.canControl is 0, handed to the viewer for
		/// that player's uid.
		/// </summary>
		public void TargetSelect(int unitKind, int locationIdx)
		{
			List<BattlePlayer> battlePlayer = this.GetBattlePlayer(CURRENT_PLAYER);
			if (battlePlayer.Count == 0)
			{
				return;
			}
			int bitPlayer = this.MakePlayerBitFlag(battlePlayer);
			List<BattleUnit> unitInLocation = this.GetUnitInLocation(bitPlayer, unitKind, 100000, locationIdx);
			if (unitInLocation.Count == 0)
			{
				return;
			}
			// Walks backwards so RemoveAt does not shift units still to be checked.
			for (int i = unitInLocation.Count - 1; i >= 0; i--)
			{
				if (unitInLocation[i].Info.canControl == 0)
				{
					unitInLocation.RemoveAt(i);
				}
			}
			if (unitInLocation.Count > 0)
			{
				this.battleRoom.simBattleViewer.Usemap_SelectUnits(battlePlayer[0].uid, unitInLocation);
			}
		}

		/// <summary>
		/// Shows the named minimap effect at the location centre to each selected player for the
		/// given time.
		/// </summary>
		public void MinimapEffect(int player, int locationIdx, string effectName, double time)
		{
			List<BattlePlayer> battlePlayer = this.GetBattlePlayer(player);
			if (battlePlayer.Count == 0)
			{
				return;
			}
			for (int i = 0; i < battlePlayer.Count; i++)
			{
				this.battleRoom.simBattleViewer.ShowMinimapEffect(battlePlayer[i].uid, this.locationList[locationIdx].center, effectName, (float)time);
			}
		}

		public void ChangeMagic(int player, int locationIdx, int unitKind, int unitNum, int magicSlot, int magicKind)
		{
			List<BattlePlayer> battlePlayer = this.GetBattlePlayer(player);
			if (battlePlayer.Count == 0)
			{
				return;
			}
			int bitPlayer = this.MakePlayerBitFlag(battlePlayer);
			List<BattleUnit> unitInLocation = this.GetUnitInLocation(bitPlayer, unitKind, unitNum, locationIdx);
			for (int i = 0; i < unitInLocation.Count; i++)
			{
				if (unitInLocation[i].magics != null && unitInLocation[i].magics.Count > magicSlot)
				{
					unitInLocation[i].magics[magicSlot].MagicChange(magicKind);
				}
			}
		}

		/// <summary>
		/// Shows the mission text to each selected player through that player's own battle room
		/// viewer.
		/// </summary>
		public void DisplayMissionText(int player, int textIdx, int infoTextIdx, int valueIdx1, int valueIdx2)
		{
			List<BattlePlayer> battlePlayer = this.GetBattlePlayer(player);
			if (battlePlayer.Count == 0)
			{
				return;
			}
			for (int i = 0; i < battlePlayer.Count; i++)
			{
				battlePlayer[i].BattleRoom.simBattleViewer.Usemap_MissionText(battlePlayer[i].uid, textIdx, infoTextIdx, valueIdx1, valueIdx2);
			}
		}

		/// <summary>
		/// Hides the mission text of the given type for each selected player.
		/// </summary>
		public void HideMissionText(int player, int type)
		{
			List<BattlePlayer> battlePlayer = this.GetBattlePlayer(player);
			if (battlePlayer.Count == 0)
			{
				return;
			}
			for (int i = 0; i < battlePlayer.Count; i++)
			{
				battlePlayer[i].BattleRoom.simBattleViewer.Usemap_MissionTextHide(battlePlayer[i].uid, type);
			}
		}

		/// <summary>
		/// Points an arrow at the location centre for each selected player, with direction and size
		/// narrowed to float.
		/// </summary>
		public void ShowArrowPoint(int player, int locationIdx, double direction, double size)
		{
			List<BattlePlayer> battlePlayer = this.GetBattlePlayer(player);
			if (battlePlayer.Count == 0)
			{
				return;
			}
			for (int i = 0; i < battlePlayer.Count; i++)
			{
				battlePlayer[i].BattleRoom.simBattleViewer.Usemap_ShowPoint(battlePlayer[i].uid, this.locationList[locationIdx].center, (float)direction, (float)size);
			}
		}

		/// <summary>
		/// A location index of 0 or less sends (-1, -1, -1) in place of a location centre.
		/// </summary>
		public void HideArrowPoint(int player, int locationIdx)
		{
			List<BattlePlayer> battlePlayer = this.GetBattlePlayer(player);
			if (battlePlayer.Count == 0)
			{
				return;
			}
			Vector3d hidePos = new Vector3d(-1f, -1f, -1f);
			if (locationIdx > 0)
			{
				hidePos = this.locationList[locationIdx].center;
			}
			for (int i = 0; i < battlePlayer.Count; i++)
			{
				battlePlayer[i].BattleRoom.simBattleViewer.Usemap_ShowPointHide(battlePlayer[i].uid, hidePos);
			}
		}

		/// <summary>
		/// Turns on range display for matching units, at most 10000, whose Info.AttackType is
		/// exactly Range; the string compare is case-sensitive.
		/// </summary>
		public void ShowAttackRange(int player, int locationIdx, int unitKind)
		{
			List<BattlePlayer> battlePlayer = this.GetBattlePlayer(player);
			if (battlePlayer.Count == 0)
			{
				return;
			}
			int bitPlayer = this.MakePlayerBitFlag(battlePlayer);
			List<BattleUnit> unitInLocation = this.GetUnitInLocation(bitPlayer, unitKind, 10000, locationIdx);
			for (int i = 0; i < unitInLocation.Count; i++)
			{
				if (unitInLocation[i].Info.AttackType == "Range")
				{
					unitInLocation[i].simViewer.ShowRange(true);
				}
			}
		}

		/// <summary>
		/// Counterpart of ShowAttackRange with the same selection and test.
		/// </summary>
		public void HideAttackRange(int player, int locationIdx, int unitKind)
		{
			List<BattlePlayer> battlePlayer = this.GetBattlePlayer(player);
			if (battlePlayer.Count == 0)
			{
				return;
			}
			int bitPlayer = this.MakePlayerBitFlag(battlePlayer);
			List<BattleUnit> unitInLocation = this.GetUnitInLocation(bitPlayer, unitKind, 10000, locationIdx);
			for (int i = 0; i < unitInLocation.Count; i++)
			{
				if (unitInLocation[i].Info.AttackType == "Range")
				{
					unitInLocation[i].simViewer.ShowRange(false);
				}
			}
		}

		/// <summary>
		/// Adds, subtracts or sets each selected player's amount through the player's own methods;
		/// another eModifyValue changes nothing.
		/// </summary>
		public void ModifyAmmount(int player, int ammountNum, eModifyValue modifyValue)
		{
			List<BattlePlayer> battlePlayer = this.GetBattlePlayer(player);
			if (battlePlayer.Count == 0)
			{
				return;
			}
			for (int i = 0; i < battlePlayer.Count; i++)
			{
				if (modifyValue == eModifyValue.add)
				{
					battlePlayer[i].AddAmount(ammountNum);
				}
				else
				{
					if (modifyValue == eModifyValue.subtract)
					{
						battlePlayer[i].SubtractAmount(ammountNum);
					}
					else
					{
						if (modifyValue == eModifyValue.set)
						{
							battlePlayer[i].SetAmount(ammountNum);
						}
					}
				}
			}
		}

		/// <summary>
		/// Changes the amount of the players selected by playerSrc, using the value at
		/// playerValueIdx of the first player selected by playerDst. An empty selection on either
		/// side stops the method.
		/// </summary>
		public void ModifyAmmountPlayerValue(int playerSrc, int playerDst, int playerValueIdx, eModifyValue modifyValue)
		{
			List<BattlePlayer> battlePlayer = this.GetBattlePlayer(playerSrc);
			if (battlePlayer.Count == 0)
			{
				return;
			}
			List<BattlePlayer> battlePlayer2 = this.GetBattlePlayer(playerDst);
			if (battlePlayer2.Count == 0)
			{
				return;
			}
			int num = (int)battlePlayer2[0].usemapValues[playerValueIdx];
			for (int i = 0; i < battlePlayer.Count; i++)
			{
				if (modifyValue == eModifyValue.add)
				{
					battlePlayer[i].AddAmount(num);
				}
				else
				{
					if (modifyValue == eModifyValue.subtract)
					{
						battlePlayer[i].SubtractAmount(num);
					}
					else
					{
						if (modifyValue == eModifyValue.set)
						{
							battlePlayer[i].SetAmount(num);
						}
					}
				}
			}
		}

		/// <summary>
		/// Gives up to unitNum of the source players' matching units in the location to the first
		/// destination player's uid. Both selections are copied out of the shared buffer because
		/// the second GetBattlePlayer call clears it.
		/// </summary>
		public void GiveUnitToPlayer(int playerSrc, int locationIdx, int unitKind, int unitNum, int playerDst)
		{
			List<BattlePlayer> list = new List<BattlePlayer>();
			list.AddRange(this.GetBattlePlayer(playerSrc));
			if (list.Count == 0)
			{
				return;
			}
			List<BattlePlayer> list2 = new List<BattlePlayer>();
			list2.AddRange(this.GetBattlePlayer(playerDst));
			if (list2.Count == 0)
			{
				return;
			}
			int bitPlayer = this.MakePlayerBitFlag(list);
			List<BattleUnit> unitInLocation = this.GetUnitInLocation(bitPlayer, unitKind, unitNum, locationIdx);
			for (int i = 0; i < unitInLocation.Count; i++)
			{
				unitInLocation[i].StatusChange_TeamChange(list2[0].uid);
			}
		}
		/// <summary>
		/// An argument below 0 leaves that farm setting unchanged for the selected players.
		/// </summary>
		public void SetPvpFarm(int player, int maxcapacity, int getgold, double goldTime)
		{
			List<BattlePlayer> battlePlayer = this.GetBattlePlayer(player);
			if (battlePlayer.Count == 0)
			{
				return;
			}
			for (int i = 0; i < battlePlayer.Count; i++)
			{
				if (maxcapacity >= 0)
				{
					battlePlayer[i].MaxCapacity = maxcapacity;
				}
				if (getgold >= 0)
				{
					battlePlayer[i].farmGetGold = getgold;
				}
				if (goldTime >= 0.0)
				{
					battlePlayer[i].farmGoldTime = goldTime;
				}
			}
		}

		/// <summary>
		/// Makes the camera of the player whose trigger is running follow the first matching unit
		/// of the selected players in the location; without such a unit nothing happens.
		/// </summary>
		public void SetCameraUnitTracking(int player, int locationIdx, int unitKind)
		{
			List<BattlePlayer> list = new List<BattlePlayer>();
			list.AddRange(this.GetBattlePlayer(player));
			if (list.Count == 0)
			{
				return;
			}
			List<BattlePlayer> list2 = new List<BattlePlayer>();
			list2.AddRange(this.GetBattlePlayer(CURRENT_PLAYER));
			if (list2.Count == 0)
			{
				return;
			}
			int bitPlayer = this.MakePlayerBitFlag(list);
			List<BattleUnit> unitInLocation = this.GetUnitInLocation(bitPlayer, unitKind, 1, locationIdx);
			for (int i = 0; i < list2.Count; i++)
			{
				if (unitInLocation.Count > 0)
				{
					unitInLocation[0].simViewer.UnitCameraTracking(true, list2[i].uid);
				}
			}
		}

		/// <summary>
		/// Turns camera tracking off for the player whose trigger is running.
		/// </summary>
		public void SetCameraUnitTrackingOff()
		{
			List<BattlePlayer> battlePlayer = this.GetBattlePlayer(CURRENT_PLAYER);
			if (battlePlayer.Count == 0)
			{
				return;
			}
			this.battleRoom.simBattleViewer.CameraUnitTrackingOff(battlePlayer[0].uid);
		}

		/// <summary>
		/// Changes each selected player's kill count for a unit kind, which CheckKillUnit reads. A
		/// missing entry is created as unitNum for add and set and as -unitNum for subtract, so
		/// subtracting 3 from nothing leaves -3.
		/// </summary>
		public void SetKillCount(int player, int unitKind, int unitNum, eModifyValue modify)
		{
			List<BattlePlayer> battlePlayer = this.GetBattlePlayer(player);
			if (battlePlayer.Count == 0)
			{
				return;
			}
			for (int i = 0; i < battlePlayer.Count; i++)
			{
				if (battlePlayer[i].killUnitPointDic.ContainsKey(unitKind))
				{
					if (modify == eModifyValue.add)
					{
						battlePlayer[i].killUnitPointDic[unitKind] += unitNum;
					}
					else
					{
						if (modify == eModifyValue.set)
						{
							battlePlayer[i].killUnitPointDic[unitKind] = unitNum;
						}
						else
						{
							if (modify == eModifyValue.subtract)
							{
								battlePlayer[i].killUnitPointDic[unitKind] -= unitNum;
							}
						}
					}
				}
				else
				{
					if (modify == eModifyValue.add)
					{
						battlePlayer[i].killUnitPointDic.Add(unitKind, unitNum);
					}
					else
					{
						if (modify == eModifyValue.set)
						{
							battlePlayer[i].killUnitPointDic.Add(unitKind, unitNum);
						}
						else
						{
							if (modify == eModifyValue.subtract)
							{
								battlePlayer[i].killUnitPointDic.Add(unitKind, -unitNum);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Same rules as SetKillCount, applied to the death counts that CheckDeathUnit reads.
		/// </summary>
		public void SetDeathCount(int player, int unitKind, int unitNum, eModifyValue modify)
		{
			List<BattlePlayer> battlePlayer = this.GetBattlePlayer(player);
			if (battlePlayer.Count == 0)
			{
				return;
			}
			for (int i = 0; i < battlePlayer.Count; i++)
			{
				if (battlePlayer[i].deathUnitPointDic.ContainsKey(unitKind))
				{
					if (modify == eModifyValue.add)
					{
						battlePlayer[i].deathUnitPointDic[unitKind] += unitNum;
					}
					else
					{
						if (modify == eModifyValue.set)
						{
							battlePlayer[i].deathUnitPointDic[unitKind] = unitNum;
						}
						else
						{
							if (modify == eModifyValue.subtract)
							{
								battlePlayer[i].deathUnitPointDic[unitKind] -= unitNum;
							}
						}
					}
				}
				else
				{
					if (modify == eModifyValue.add)
					{
						battlePlayer[i].deathUnitPointDic.Add(unitKind, unitNum);
					}
					else
					{
						if (modify == eModifyValue.set)
						{
							battlePlayer[i].deathUnitPointDic.Add(unitKind, unitNum);
						}
						else
						{
							if (modify == eModifyValue.subtract)
							{
								battlePlayer[i].deathUnitPointDic.Add(unitKind, -unitNum);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Edits the navigation grid cells under a location, sampling one point per whole unit from
		/// the rectangle's corner: x 2 with width 3 samples 2, 3 and 4, never 5. navigable 0 blocks
		/// a cell with weight 255, a positive value opens it with weight 1, and a negative value
		/// leaves it; height and bitFlag below 0 also leave their fields. Points with no cell are
		/// skipped.
		/// </summary>
		public void SetMapGridData(int locationIdx, int navigable, double height, int bitFlag)
		{
			UsemapLocation usemapLocation = this.locationList[locationIdx];
			double num = (double)usemapLocation.x;
			double num2 = (double)(usemapLocation.x + usemapLocation.width);
			double num3 = (double)usemapLocation.y;
			double num4 = (double)(usemapLocation.y + usemapLocation.height);

			for (double num5 = num; num5 < num2; num5 += 1.0)
			{
				for (double num6 = num3; num6 < num4; num6 += 1.0)
				{
					NavMeshPlus.Plugin.GridCell cell = this.battleRoom.NavService.GetCell(new Vector3d(num5, 0.0, num6));
					if (cell != null)
					{
						if (navigable >= 0)
						{
							if (navigable == 0)
							{
								cell.weight = 255;
								cell.SetNavigable(false);
							}
							else
							{
								cell.weight = 1;
								cell.SetNavigable(true);
							}
						}
						if (height >= 0.0)
						{
							cell.height = (float)height;
						}
						if (bitFlag >= 0)
						{
							// The ushort cast keeps only the low 16 bits of the flag mask.
							cell.SetFlagMask((ushort)bitFlag);
						}
					}
				}
			}
		}

		/// <summary>
		/// Plays the file as 2D sound, music or ambience for each selected player according to
		/// type; any other type plays nothing.
		/// </summary>
		public void PlaySound(int player, eSoundType type, string fileName)
		{
			List<BattlePlayer> battlePlayer = this.GetBattlePlayer(player);
			if (battlePlayer.Count == 0)
			{
				return;
			}
			for (int i = 0; i < battlePlayer.Count; i++)
			{
				if (type == eSoundType.sfx)
				{
					this.battleRoom.simBattleViewer.PlayAudio2D(fileName, battlePlayer[i].uid, true);
				}
				else
				{
					if (type == eSoundType.bgm)
					{
						this.battleRoom.simBattleViewer.PlayAudioBGM(fileName, battlePlayer[i].uid);
					}
					else
					{
						if (type == eSoundType.amb)
						{
							this.battleRoom.simBattleViewer.PlayAudioAMB(fileName, battlePlayer[i].uid);
						}
					}
				}
			}
		}

		/// <summary>
		/// For the first matching building in the location, sets the level at which it makes
		/// unitKind, adding the entry when the building has none for that kind.
		/// </summary>
		public void SetBuildingMakeUnitLevel(int player, int locationIdx, int buildingKind, int unitKind, int unitLevel)
		{
			List<BattlePlayer> battlePlayer = this.GetBattlePlayer(player);
			if (battlePlayer.Count == 0)
			{
				return;
			}
			int bitPlayer = this.MakePlayerBitFlag(battlePlayer);
			List<BattleUnit> unitInLocation = this.GetUnitInLocation(bitPlayer, buildingKind, 1, locationIdx);
			for (int i = 0; i < unitInLocation.Count; i++)
			{
				BattleUnit battleUnit = unitInLocation[i];
				if (battleUnit.manufactureUnitLevel.ContainsKey(unitKind))
				{
					battleUnit.manufactureUnitLevel[unitKind] = unitLevel;
				}
				else
				{
					battleUnit.manufactureUnitLevel.Add(unitKind, unitLevel);
				}
			}
		}

		/// <summary>
		/// Sets each selected player's cpuUseSmartPing from the eUse flag.
		/// </summary>
		public void SetCpuSmartPingAction(int player, eUse useSmartPing)
		{
			List<BattlePlayer> battlePlayer = this.GetBattlePlayer(player);
			if (battlePlayer.Count == 0)
			{
				return;
			}
			for (int i = 0; i < battlePlayer.Count; i++)
			{
				battlePlayer[i].cpuUseSmartPing = (useSmartPing == eUse.Use);
			}
		}

		/// <summary>
		/// Sets each matching unit's invincible flag from useInvisible; CURRENT_PLAYER is passed
		/// here only as a very large unit cap.
		/// </summary>
		public void SetUnitInvisible(int player, int locationIdx, int unitKind, eUse useInvisible)
		{
			List<BattlePlayer> battlePlayer = this.GetBattlePlayer(player);
			if (battlePlayer.Count == 0)
			{
				return;
			}
			int bitPlayer = this.MakePlayerBitFlag(battlePlayer);
			List<BattleUnit> unitInLocation = this.GetUnitInLocation(bitPlayer, unitKind, CURRENT_PLAYER, locationIdx);
			for (int i = 0; i < unitInLocation.Count; i++)
			{
				unitInLocation[i].invincible = (useInvisible == eUse.Use);
			}
		}

		/// <summary>
		/// Changes each selected player's countDownTimer by a whole number of seconds.
		/// </summary>
		public void SetCountDownTimer(int player, int timer, eModifyValue modifyType)
		{
			List<BattlePlayer> battlePlayer = this.GetBattlePlayer(player);
			if (battlePlayer.Count == 0)
			{
				return;
			}
			for (int i = 0; i < battlePlayer.Count; i++)
			{
				if (modifyType == eModifyValue.add)
				{
					battlePlayer[i].countDownTimer += (double)timer;
				}
				else
				{
					if (modifyType == eModifyValue.set)
					{
						battlePlayer[i].countDownTimer = (double)timer;
					}
					else
					{
						if (modifyType == eModifyValue.subtract)
						{
							battlePlayer[i].countDownTimer -= (double)timer;
						}
					}
				}
			}
		}

		/// <summary>
		/// Has every matching unit in the source cast the magic in magicSlot at the destination's
		/// centre2; CURRENT_PLAYER again serves only as a large cap.
		/// </summary>
		public void UseMagic(int player, int locationIdxSrc, int unitKind, int locationIdxDst, int magicSlot)
		{
			List<BattlePlayer> battlePlayer = this.GetBattlePlayer(player);
			if (battlePlayer.Count == 0)
			{
				return;
			}
			int bitPlayer = this.MakePlayerBitFlag(battlePlayer);
			List<BattleUnit> unitInLocation = this.GetUnitInLocation(bitPlayer, unitKind, CURRENT_PLAYER, locationIdxSrc);
			for (int i = 0; i < unitInLocation.Count; i++)
			{
				unitInLocation[i].GeneralUseMagic(magicSlot, (double)this.locationList[locationIdxDst].center2.x, (double)this.locationList[locationIdxDst].center2.y, null);
			}
		}

		/// <summary>
		/// Gives each matching unit the interval range and the destination rectangle as minimum and
		/// maximum x followed by minimum and maximum z.
		/// </summary>
		public void JunkYardDog(int player, int locationIdxSrc, int unitKind, int locationIdxDst, double intervalTimeMin, double intervalTimeMax)
		{
			List<BattlePlayer> battlePlayer = this.GetBattlePlayer(player);
			if (battlePlayer.Count == 0)
			{
				return;
			}
			int bitPlayer = this.MakePlayerBitFlag(battlePlayer);
			List<BattleUnit> unitInLocation = this.GetUnitInLocation(bitPlayer, unitKind, CURRENT_PLAYER, locationIdxSrc);
			double startPosX = (double)this.locationList[locationIdxDst].x;
			double num = startPosX + (double)this.locationList[locationIdxDst].width;
			double startPosZ = (double)this.locationList[locationIdxDst].y;
			double num2 = startPosZ + (double)this.locationList[locationIdxDst].height;
			for (int i = 0; i < unitInLocation.Count; i++)
			{
				unitInLocation[i].SetJunkYardDog(intervalTimeMin, intervalTimeMax, startPosX, num, startPosZ, num2);
			}
		}

		/// <summary>
		/// Condition that holds on every check.
		/// </summary>
		public bool Always()
		{
			return true;
		}

		/// <summary>
		/// Condition on how many matching units the selection has in a location. Asking for num + 1
		/// units lets the count go past num, so exactly can fail on a surplus. Example: num 3
		/// fetches at most 4; three units pass exactly and highThan, four fail exactly. As coded,
		/// least means at most num and highThan at least num.
		/// </summary>
		public bool Bring(int player, int kind, int num, eQuantity quantity, int locationIndex)
		{
			int num2 = num;
			List<BattlePlayer> battlePlayer = this.GetBattlePlayer(player);
			int bitPlayer = this.MakePlayerBitFlag(battlePlayer);
			num2++;
			List<BattleUnit> unitInLocation = this.GetUnitInLocation(bitPlayer, kind, num2, locationIndex);
			return (quantity == eQuantity.exactly && unitInLocation.Count == num) || (quantity == eQuantity.least && unitInLocation.Count <= num) || (quantity == eQuantity.highThan && unitInLocation.Count >= num);
		}

		/// <summary>
		/// Same as Bring with location 0, so units are counted over the whole map.
		/// </summary>
		public bool UnitNum(int player, int kind, int num, eQuantity quantity)
		{
			int num2 = num;
			List<BattlePlayer> battlePlayer = this.GetBattlePlayer(player);
			int bitPlayer = this.MakePlayerBitFlag(battlePlayer);
			num2++;
			List<BattleUnit> unitInLocation = this.GetUnitInLocation(bitPlayer, kind, num2, 0);
			return (quantity == eQuantity.exactly && unitInLocation.Count == num) || (quantity == eQuantity.least && unitInLocation.Count <= num) || (quantity == eQuantity.highThan && unitInLocation.Count >= num);
		}

		/// <summary>
		/// Compares the summed amounts of all selected players; an empty selection sums to 0.
		/// </summary>
		public bool Accumulation(int player, int amount, eQuantity quantity)
		{
			List<BattlePlayer> battlePlayer = this.GetBattlePlayer(player);
			int num = 0;
			for (int i = 0; i < battlePlayer.Count; i++)
			{
				num += battlePlayer[i].GetAmount();
			}
			return (quantity == eQuantity.exactly && num == amount) || (quantity == eQuantity.least && num <= amount) || (quantity == eQuantity.highThan && num >= amount);
		}

		/// <summary>
		/// Compares one shared value with a constant; least means at most and highThan at least.
		/// </summary>
		public bool Value(int valueIdx, int value, eQuantity quantity)
		{
			return (quantity == eQuantity.exactly && this.usemapData.values[valueIdx].value == value) || (quantity == eQuantity.least && this.usemapData.values[valueIdx].value <= value) || (quantity == eQuantity.highThan && this.usemapData.values[valueIdx].value >= value);
		}

		/// <summary>
		/// Condition overload comparing two shared values, with valueIdxSrc on the left of each
		/// comparison.
		/// </summary>
		public bool ValueToValue(int valueIdxSrc, int valueIdxDst, eQuantity quantity)
		{
			return (quantity == eQuantity.exactly && this.usemapData.values[valueIdxSrc].value == this.usemapData.values[valueIdxDst].value) || (quantity == eQuantity.least && this.usemapData.values[valueIdxSrc].value <= this.usemapData.values[valueIdxDst].value) || (quantity == eQuantity.highThan && this.usemapData.values[valueIdxSrc].value >= this.usemapData.values[valueIdxDst].value);
		}

		/// <summary>
		/// Sums the value over all selected players before comparing, so a group holding 3 and 4
		/// compares 7.
		/// </summary>
		public bool ValuePlayer(int player, int valueIdx, int value, eQuantity quantity)
		{
			List<BattlePlayer> battlePlayer = this.GetBattlePlayer(player);
			int num = 0;
			for (int i = 0; i < battlePlayer.Count; i++)
			{
				num += (int)battlePlayer[i].usemapValues[valueIdx];
			}
			return (quantity == eQuantity.exactly && num == value) || (quantity == eQuantity.least && num <= value) || (quantity == eQuantity.highThan && num >= value);
		}

		/// <summary>
		/// Compares the source selection's summed value with the destination's sum; both selections
		/// are copied because each GetBattlePlayer call clears the shared buffer.
		/// </summary>
		public bool ValuePlayerToPlayer(int playerSrc, int valueIdxSrc, int playerDst, int valueIdxDst, eQuantity quantity)
		{
			List<BattlePlayer> list = new List<BattlePlayer>();
			list.AddRange(this.GetBattlePlayer(playerSrc));
			List<BattlePlayer> list2 = new List<BattlePlayer>();
			list2.AddRange(this.GetBattlePlayer(playerDst));
			int num = 0;
			int num2 = 0;
			for (int i = 0; i < list.Count; i++)
			{
				num += (int)list[i].usemapValues[valueIdxSrc];
			}
			for (int j = 0; j < list2.Count; j++)
			{
				num2 += (int)list2[j].usemapValues[valueIdxDst];
			}
			return (quantity == eQuantity.exactly && num == num2) || (quantity == eQuantity.least && num <= num2) || (quantity == eQuantity.highThan && num >= num2);
		}

		/// <summary>
		/// Reads the room's ElapsedTime rather than the time stored by Update.
		/// </summary>
		public bool ElapsedTime(float time, eQuantity quantity)
		{
			// For "exactly", any elapsed time from time up to less than 0.5 seconds past it
			// counts.
			return (quantity == eQuantity.exactly && !SyncData.IsT1OverT2((double)time, this.battleRoom.ElapsedTime) && this.battleRoom.ElapsedTime - (double)time < 0.5) || (quantity == eQuantity.least && SyncData.IsT1OverT2((double)time, this.battleRoom.ElapsedTime)) || (quantity == eQuantity.highThan && SyncData.IsT1OverT2(this.battleRoom.ElapsedTime, (double)time));
		}

		/// <summary>
		/// Sums each selected player's kill count for the kind, counting a missing entry as 0.
		/// </summary>
		public bool CheckKillUnit(int player, int kind, int unitNum, eQuantity quantity)
		{
			List<BattlePlayer> battlePlayer = this.GetBattlePlayer(player);
			int num = 0;
			for (int i = 0; i < battlePlayer.Count; i++)
			{
				if (battlePlayer[i].killUnitPointDic.ContainsKey(kind))
				{
					num += battlePlayer[i].killUnitPointDic[kind];
				}
			}
			return (quantity == eQuantity.exactly && num == unitNum) || (quantity == eQuantity.least && num <= unitNum) || (quantity == eQuantity.highThan && num >= unitNum);
		}

		/// <summary>
		/// Death-count counterpart of CheckKillUnit; kind -10 reads the marker that SetPlayerValue
		/// and SetPlayerValues write.
		/// </summary>
		public bool CheckDeathUnit(int player, int kind, int unitNum, eQuantity quantity)
		{
			List<BattlePlayer> battlePlayer = this.GetBattlePlayer(player);
			int num = 0;
			for (int i = 0; i < battlePlayer.Count; i++)
			{
				if (battlePlayer[i].deathUnitPointDic.ContainsKey(kind))
				{
					num += battlePlayer[i].deathUnitPointDic[kind];
				}
			}
			return (quantity == eQuantity.exactly && num == unitNum) || (quantity == eQuantity.least && num <= unitNum) || (quantity == eQuantity.highThan && num >= unitNum);
		}

		/// <summary>
		/// Passes only when every selected player has the requested type; an empty selection
		/// passes.
		/// </summary>
		public bool CheckNPCPlayer(int player, ePlayer ePType)
		{
			List<BattlePlayer> battlePlayer = this.GetBattlePlayer(player);
			for (int i = 0; i < battlePlayer.Count; i++)
			{
				if (ePType == ePlayer.NPCCharacter && battlePlayer[i].PLAYERTYPE != BattlePlayer.eType.NPC)
				{
					return false;
				}
				if (ePType == ePlayer.Player && battlePlayer[i].PLAYERTYPE == BattlePlayer.eType.NPC)
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Tests the HP of the first matching unit only; no matching unit fails the condition.
		/// </summary>
		public bool CheckUnitHp(int player, int locationIdx, int unitkind, int unithp, eQuantity quantity)
		{
			List<BattlePlayer> battlePlayer = this.GetBattlePlayer(player);
			int bitPlayer = this.MakePlayerBitFlag(battlePlayer);
			List<BattleUnit> unitInLocation = this.GetUnitInLocation(bitPlayer, unitkind, 1, locationIdx);
			return unitInLocation.Count > 0 && ((quantity == eQuantity.exactly && unitInLocation[0].HP == unithp) || (quantity == eQuantity.least && unitInLocation[0].HP <= unithp) || (quantity == eQuantity.highThan && unitInLocation[0].HP >= unithp));
		}

		/// <summary>
		/// Passes when any selected player's completion state for the upgrade equals the requested
		/// one, so with any eComplete other than Complete it passes if some player has not
		/// completed it. An empty selection fails.
		/// </summary>
		public bool CheckUpgrade(int player, int upgradeKind, eComplete completeType)
		{
			List<BattlePlayer> battlePlayer = this.GetBattlePlayer(player);
			bool b = completeType == eComplete.Complete;
			for (int i = 0; i < battlePlayer.Count; i++)
			{
				if (battlePlayer[i].isComplete_Upgrade(upgradeKind) == b)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Asks the first matching unit's owner for the upgrade state keyed by that unit's ID; no
		/// matching unit fails.
		/// </summary>
		public bool CheckUpgradeUnit(int player, int locationIdx, int unitKind, int upgradeKind, eComplete completeType)
		{
			List<BattlePlayer> battlePlayer = this.GetBattlePlayer(player);
			int bitPlayer = this.MakePlayerBitFlag(battlePlayer);
			List<BattleUnit> unitInLocation = this.GetUnitInLocation(bitPlayer, unitKind, 1, locationIdx);
			bool b = completeType == eComplete.Complete;
			return unitInLocation.Count > 0 && unitInLocation[0].CurPlayer.isComplete_Upgrade((int)unitInLocation[0].ID, upgradeKind) == b;
		}

		/// <summary>
		/// Every selected player must satisfy the comparison, using countDownTimer truncated to
		/// int, so 4.9 compares as 4. An empty selection fails.
		/// </summary>
		public bool CheckCountDownTime(int player, int timer, eQuantity quantity)
		{
			List<BattlePlayer> battlePlayer = this.GetBattlePlayer(player);
			if (battlePlayer.Count == 0)
			{
				return false;
			}
			for (int i = 0; i < battlePlayer.Count; i++)
			{
				if (quantity == eQuantity.exactly)
				{
					if ((int)battlePlayer[i].countDownTimer != timer)
					{
						return false;
					}
				}
				else
				{
					if (quantity == eQuantity.least)
					{
						if ((int)battlePlayer[i].countDownTimer > timer)
						{
							return false;
						}
					}
					else
					{
						if (quantity == eQuantity.highThan)
						{
							if ((int)battlePlayer[i].countDownTimer < timer)
							{
								return false;
							}
						}
					}
				}
			}
			return true;
		}
	}
}
