using System;
using System.Collections.Generic;
using UnityEngine;

namespace Simulator
{
	/// <summary>
	/// What the client's battle screens read of the room and the calls they make on it: the
	/// names and totals the screens show, the screens' callbacks, the result, and the debug menu.
	/// </summary>
	public partial class SimBattleRoom
	{
		private int dbgFogSightTeamID = -1;

		/// <summary>The defender's name, as the screens show it.</summary>
		public string DefNickName { get; set; }
		public int TargetRankingGroup { get; set; }

		/// <summary>Called with every player added and his team.</summary>
		public Action<BattlePlayer, int> callBackAddPlayer;
		/// <summary>Called with the team and its destroyed share (0 to 1) when a building falls.</summary>
		public Action<int, double> callBackChangeBreakPoint;
		/// <summary>Called at the end of every frame with the room's time.</summary>
		public Action<double> callBackUpdate;

		/// <summary>The resource the attack can take in all.</summary>
		public int ResourceTotal { get { return totPlunderResource + bonusResource; } }

		/// <summary>How many farms the defence has standing.</summary>
		public int FarmTotal
		{
			get
			{
				int cnt = 0;
				BattlePlayer defense = GetDefensePlayer();
				if (defense == null)
				{
					return 0;
				}
				List<BattleUnit> list = GetUserUnitList(defense.uid);
				for (int i = 0; i < list.Count; ++i)
				{
					if (GameDef.IsResourceFarm(list[i].Kind) && !GameDef.IsTargetDead(list[i]))
					{
						++cnt;
					}
				}
				return cnt;
			}
		}

		/// <summary>The defence's buildings still standing in a siege quest.</summary>
		public List<BattleUnit> Siege_quest_buildings
		{
			get
			{
				var result = new List<BattleUnit>();
				BattlePlayer defense = GetDefensePlayer();
				if (defense == null)
				{
					return result;
				}
				List<BattleUnit> list = GetUserUnitList(defense.uid);
				for (int i = 0; i < list.Count; ++i)
				{
					if (list[i].UnitType == GameDef.eUnitType.Building && !GameDef.IsTargetDead(list[i]))
					{
						result.Add(list[i]);
					}
				}
				return result;
			}
		}

		/// <summary>Sends the result of the battle the way the room's kind reports it.</summary>
		public void SendResultPacket(long uid)
		{
			float endTime = (float)GetLastSecPlayTime();
			switch (type)
			{
				case eType.PVP:
				case eType.GAME_HELP_RTS:
					BattlePlayer first = playerList.Count > 0 ? playerList[0] : null;
					simBattleViewer.SendResultPvpBattle(first != null && first.uid == uid);
					break;
				case eType.USEMAP:
					simBattleViewer.SendResult_Usemap();
					break;
				case eType.CONQUEST:
					simBattleViewer.SendResultConquest(GetDefensePlayer(), endTime);
					break;
				case eType.SIEGE_GUILD:
				case eType.SIEGE_GUILDBATTLE:
					simBattleViewer.SendResultSiegeGuildBattle(GetDefensePlayer(), endTime);
					break;
				case eType.SIEGE_QUEST:
					simBattleViewer.SendResultQuestBattle();
					break;
				case eType.PVP_QUEST:
					QuestBattleComplete(GetTeamID(uid) == winTeam);
					break;
				default:
					simBattleViewer.SendResultNormalBattle(GetDefensePlayer(), endTime);
					break;
			}
		}

		public void QuestBattleComplete(bool iswin)
		{
			simBattleViewer.QuestBattleComplete(iswin);
		}

		public void GetAccrueCoin(ref int accrueCoin)
		{
			simBattleViewer.GetAccrueCoin(ref accrueCoin);
		}

		/// <summary>Starts the weather of the id (ids joined by ';').</summary>
		public void ChangeWeather(string weatherID)
		{
			if (battleWeather == null)
			{
				battleWeather = new BattleWeather(this, PvPMapIndex);
			}
			battleWeather.SetWeather(weatherID);
		}

		//------------------------------------------------------------
		// Debug menu
		//------------------------------------------------------------
		/// <summary>The team whose sight the debug view shows (-1: the player's own).</summary>
		public void SetDbgFogSightTeamID(int teamID)
		{
			dbgFogSightTeamID = teamID;
		}

		public int GetDbgFogSightTeamID()
		{
			return dbgFogSightTeamID;
		}

		public BattleUnit DbgMakeUnit(long uid, int kind, double x, double z)
		{
			BattlePlayer player = GetPlayer(uid);
			return player != null ? CreateUnit(uid, kind, player.GetUnitLevel(kind), x, z) : null;
		}

		/// <summary>Every kind in the player's reserve gets ten more.</summary>
		public void DbgUnitSetting()
		{
			for (int i = 0; i < playerList.Count; ++i)
			{
				var reserve = playerList[i].GetReserveUnit(GameDef.eReserveUnitType.RUT_NORMAL);
				var kinds = new List<int>(reserve.Keys);
				for (int k = 0; k < kinds.Count; ++k)
				{
					playerList[i].AddReserveUnit(GameDef.eReserveUnitType.RUT_NORMAL, kinds[k], 10, false);
				}
			}
		}

		/// <summary>The player's units can no longer be hurt.</summary>
		public void DbgUserImmortal(long uid)
		{
			List<BattleUnit> list = GetUserUnitList(uid);
			for (int i = 0; i < list.Count; ++i)
			{
				list[i].invincible = true;
			}
		}

		/// <summary>The player's team wins at once.</summary>
		public void DbgVictory(long uid)
		{
			BattlePlayer player = GetPlayer(uid);
			if (player != null)
			{
				EndGame(player.teamID);
			}
		}

		public void DbgKillUnit(int unitID)
		{
			SetDieUnit(GetUnit(unitID));
		}

		public void DbgKillUserUnit(long uid)
		{
			DbgKill(u => u.UID == uid && u.UnitType != GameDef.eUnitType.Building);
		}

		public void DbgKillOtherUnit(long uid)
		{
			DbgKill(u => u.UID != uid && u.UnitType != GameDef.eUnitType.Building);
		}

		public void DbgKillOtherBuilding(long uid)
		{
			DbgKill(u => u.UID != uid && u.UnitType == GameDef.eUnitType.Building && !GameDef.IsResourceObject(u.Kind));
		}

		private void DbgKill(Predicate<BattleUnit> match)
		{
			var list = new List<BattleUnit>(GetAllUnitList());
			for (int i = 0; i < list.Count; ++i)
			{
				if (match(list[i]))
				{
					SetDieUnit(list[i]);
				}
			}
		}
	}
}
