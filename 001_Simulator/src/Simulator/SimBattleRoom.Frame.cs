using System;
using System.Collections.Generic;
using UnityEngine;
using NavMeshPlus.Plugin;

namespace Simulator
{
	/// <summary>
	/// The room's frame: the units, players, bullets and AI step once a frame; then the end of
	/// the game is checked and the frame hash taken. Also the fog of war, the destroyed share and
	/// the commands the simulator hands on.
	/// </summary>
	public partial class SimBattleRoom
	{
		/// <summary>An area that a team sees for a time.</summary>
		class MapRevealer
		{
			public long uid;
			public int teamID;
			public int x;
			public int y;
			public int sight;
			public double endTime;
		}

		//------------------------------------------------------------
		// Frame
		//------------------------------------------------------------
		public void FixedUpdate(float dt, int curSimFrame)
		{
			simFrame = curSimFrame;
			if (isEndGame)
			{
				return;
			}

			if (!isBattleRun && waitTime > 0 && SyncData.IsT1MoreT2(elapsedTime, waitTime))
			{
				StartBattle();
			}

			if (navService != null)
			{
				navService.UpdateRequestProcess();
			}

			// Units made during this frame start on the next one.
			updateList.Clear();
			updateList.AddRange(unitList.GetUnitList());
			for (int i = 0; i < updateList.Count; ++i)
			{
				BattleUnit unit = updateList[i];
				unit.UpdateTime(elapsedTime, dt, curSimFrame);
				if (unit.UpdateUnit())
				{
					unit.UpdateImportance();
				}
			}

			AIbehavior.Update(dt);
			bulletMgr.Update(elapsedTime);
			if (battleWeather != null)
			{
				battleWeather.Update(elapsedTime);
			}
			for (int i = 0; i < playerList.Count; ++i)
			{
				playerList[i].Update(elapsedTime);
			}
			if (CallBackUseMapUpdate != null)
			{
				CallBackUseMapUpdate(elapsedTime);
			}
			UpdateMapRevealer();

			unitList.UpdateRemoveUnit();
			if (navService != null)
			{
				navService.ClearTemporalReturnValueBuffers();
			}

			CheckEndGame();
			RecordHash(curSimFrame);
			if (callBackUpdate != null)
			{
				callBackUpdate(elapsedTime);
			}
			UpdateDbgPerformance();

			elapsedTime = SyncData.Round3(elapsedTime + dt);
		}

		//------------------------------------------------------------
		// End of the game
		//------------------------------------------------------------
		/// <summary>
		/// A siege ends when the defence has nothing left to lose, when the attacker has no unit
		/// on the field and none in reserve, or when the play time is over. An RTS battle ends
		/// when one team is left.
		/// </summary>
		private void CheckEndGame()
		{
			if (isBattleEnd || !isBattleRun)
			{
				return;
			}

			if (BattleType == eBattleType.SIEGE)
			{
				BattlePlayer offense = GetOffensePlayer();
				BattlePlayer defense = GetDefensePlayer();
				if (offense == null || defense == null)
				{
					return;
				}

				if (breakPoint.IsAllBroken())
				{
					EndGame(offense.teamID);
				}
				else if (!HasLiveFighter(offense.uid) && offense.GetReservedTotalUnitCount(GameDef.eReserveUnitType.RUT_NORMAL, true) <= 0 &&
					offense.GetReservedTotalUnitCount(GameDef.eReserveUnitType.RUT_QUEST, true) <= 0 &&
					offense.GetReservedTotalUnitCount(GameDef.eReserveUnitType.RUT_BEACON_ATTACKER, true) <= 0)
				{
					EndGame(GetBreakPercent() >= 50 ? offense.teamID : defense.teamID);
				}
				else if (playTime > 0 && SyncData.IsT1MoreT2(elapsedTime, battleStartTime + playTime))
				{
					EndGame(GetBreakPercent() >= 50 ? offense.teamID : defense.teamID);
				}
			}
			else
			{
				int aliveTeam = -1;
				int aliveCount = 0;
				for (int i = 0; i < teamList.Count; ++i)
				{
					if (IsTeamAlive(teamList[i]))
					{
						aliveTeam = teamList[i].ID;
						++aliveCount;
					}
				}
				if (aliveCount <= 1 && teamList.Count > 1)
				{
					EndGame(aliveTeam);
				}
				else if (playTime > 0 && SyncData.IsT1MoreT2(elapsedTime, battleStartTime + playTime))
				{
					EndGame(-1);
				}
			}
		}

		private bool HasLiveFighter(long uid)
		{
			List<BattleUnit> list = unitList.GetUserUnitList(uid);
			for (int i = 0; i < list.Count; ++i)
			{
				if (!GameDef.IsTargetDead(list[i]) && list[i].UnitType != GameDef.eUnitType.Building &&
					list[i].UnitType != GameDef.eUnitType.Decoration && list[i].UnitType != GameDef.eUnitType.Road)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>A team plays on while one of its players (not the natural one) is in the game.</summary>
		private bool IsTeamAlive(BattleTeam team)
		{
			for (int i = 0; i < team.playerList.Count; ++i)
			{
				BattlePlayer p = team.playerList[i];
				// The map's own enemy (uid -1, which BattleCPU runs without a script) holds no seat.
				if (p.PLAYERTYPE != BattlePlayer.eType.NATURAL && p.uid != -1 && !p.GameOver)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>Ends the game with a winner (-1: nobody); the units stop and the viewer is told.</summary>
		private void EndGame(int winTeamID)
		{
			if (isBattleEnd)
			{
				return;
			}
			winTeam = winTeamID;
			isBattleEnd = true;
			isEndGame = true;
			isHuntEndGame = true;
			endTime = elapsedTime;

			List<BattleUnit> list = unitList.GetUnitList();
			for (int i = 0; i < list.Count; ++i)
			{
				if (!GameDef.IsTargetDead(list[i]))
				{
					list[i].GameOverUnit();
				}
			}
			simBattleViewer.PlayBattleEndSound(winTeamID);
			simulator.msgEndSimulate(simFrame + 1);
		}

		/// <summary>The player's palace fell: he is out, and the game ends when one team is left.</summary>
		public void CheckPvPGameEnd(BattleUnit palace, BattlePlayer attacker)
		{
			if (BattleType != eBattleType.RTS || palace.CurPlayer == null)
			{
				return;
			}
			palace.CurPlayer.GameOver = true;
			CheckEndGame();
		}

		public void PlayerDefeat(long uid)
		{
			BattlePlayer player = GetPlayer(uid);
			if (player == null)
			{
				return;
			}
			player.IsOutGame = true;
			player.GameOver = true;
			if (BattleType == eBattleType.SIEGE && player == GetOffensePlayer())
			{
				BattlePlayer defense = GetDefensePlayer();
				EndGame(defense != null ? defense.teamID : -1);
			}
			else
			{
				CheckEndGame();
			}
		}

		public void UsemapVictory(int teamID)
		{
			EndGame(teamID);
		}

		public void UsemapDefeatPlayer(BattlePlayer player)
		{
			simBattleViewer.Usemap_Defeat(player.uid);
			player.GameOver = true;
			CheckEndGame();
		}

		/// <summary>The seconds played until the end (or until now).</summary>
		public double GetLastSecPlayTime()
		{
			double start = battleStartTime >= 0 ? battleStartTime : 0;
			double end = endTime >= 0 ? endTime : elapsedTime;
			return end - start;
		}

		public void SendEndSim(int endFrame)
		{
			simBattleViewer.SendEndSim(endFrame, simMessageCount);
		}

		//------------------------------------------------------------
		// Destroyed share
		//------------------------------------------------------------
		public void AddBreakPoint(int teamID, int kind)
		{
			BattlePlayer defense = GetDefensePlayer();
			if (defense == null || defense.teamID == teamID)
			{
				return;
			}
			breakPoint.AddPoint(teamID, GetBreakPointValue(kind));
			if (callBackChangeBreakPoint != null)
			{
				callBackChangeBreakPoint(teamID, GetBreakProgress(teamID));
			}
		}

		public double GetBreakProgress(int teamID)
		{
			if (breakPoint.GetTotalPoint() <= 0)
			{
				return 0;
			}
			return breakPoint.GetBreakProgress(teamID);
		}

		public int GetBreakPoint(int teamID)
		{
			return breakPoint.GetPoint(teamID);
		}

		/// <summary>The destroyed share of the defence in percent (0 to 100), as the attack team sees it.</summary>
		public int GetBreakPercent()
		{
			BattlePlayer offense = GetOffensePlayer();
			if (offense == null)
			{
				return 0;
			}
			return (int)(GetBreakProgress(offense.teamID) * 100.0 + 0.0001);
		}

		/// <summary>
		/// The attacker takes resource from the building he hits: its supply gives up a share
		/// for the damage done.
		/// </summary>
		public int LootResource(BattlePlayer attackPlayer, long uid, short id, int damage)
		{
			if (attackPlayer == null || attackPlayer.uid == uid)
			{
				return 0;
			}
			BattlePlayer owner = GetPlayer(uid);
			if (owner == null)
			{
				return 0;
			}
			int amount = owner.HitSupply(id, damage);
			if (amount > 0)
			{
				attackPlayer.Loot(amount);
			}
			return amount;
		}

		/// <summary>A destroyed building may pay its destroyer a bonus (BattleConstant DESTROY_BONUS_{kind}).</summary>
		public void DestroyBuildingOption(BattlePlayer attackPlayer, int kind, int level)
		{
			if (attackPlayer == null)
			{
				return;
			}
			BaseTable.NrBattleConstant bc = NrTSingleton<BaseTable.TableBattleConstant>.Instance.Get("DESTROY_BONUS_" + kind);
			if (bc != null)
			{
				attackPlayer.AddAmount((int)bc.Value * level);
			}
		}

		/// <summary>Opens every castle gate of the map (the gates die).</summary>
		public void DestoryAllGate()
		{
			List<BattleUnit> list = unitList.GetUnitList();
			for (int i = 0; i < list.Count; ++i)
			{
				if (GameDef.IsBarricade(list[i].Kind) && !GameDef.IsTargetDead(list[i]))
				{
					SetDieUnit(list[i]);
				}
			}
		}

		//------------------------------------------------------------
		// Fog of war (RTS)
		//------------------------------------------------------------
		/// <summary>sightTable[r] marks the cells of a 2r by 2r square within r of its centre.</summary>
		private void BuildSightTable()
		{
			sightTable = new bool[SIGHT_TABLE_MAX][,];
			for (int r = 0; r < SIGHT_TABLE_MAX; ++r)
			{
				sightTable[r] = new bool[r * 2 + 1, r * 2 + 1];
				for (int cx = 0; cx < r * 2; ++cx)
				{
					for (int cy = 0; cy < r * 2; ++cy)
					{
						var v = new Vector3d(cx - r, 0, cy - r);
						sightTable[r][cx, cy] = NkArithmeticD.Distance2DFromVec3(v, Vector3d.zero) <= r;
					}
				}
			}
		}

		private void InitSight()
		{
			if (navService == null || !navService.isMapExist)
			{
				return;
			}
			int size = navService.GetSize();
			if (teamSight != null && teamSight[0].GetLength(0) == size)
			{
				return;
			}
			teamSight = new short[TEAM_MAX][,];
			teamExploreSight = new bool[TEAM_MAX][,];
			for (int i = 0; i < TEAM_MAX; ++i)
			{
				teamSight[i] = new short[size, size];
				teamExploreSight[i] = new bool[size, size];
			}
		}

		public short[][,] GetTeamSight()
		{
			return teamSight;
		}

		public bool[][,] GetTeamExploreSight()
		{
			return teamExploreSight;
		}

		public bool[][,] GetSightTable()
		{
			return sightTable;
		}

		private bool IsSightCell(int teamID, int x, int z)
		{
			return teamSight != null && teamID >= 0 && teamID < TEAM_MAX &&
				x >= 0 && z >= 0 && x < teamSight[teamID].GetLength(0) && z < teamSight[teamID].GetLength(1);
		}

		/// <summary>In RTS a place is in the fog when no unit of the team sees it now.</summary>
		public bool IsPosFog(Vector3d pos, int teamID)
		{
			return IsPosFog((int)pos.x, (int)pos.z, teamID);
		}

		/// <summary>The same for the cell (x, z).</summary>
		public bool IsPosFog(int x, int z, int teamID)
		{
			if (BattleType != eBattleType.RTS || teamSight == null)
			{
				return false;
			}
			if (!IsSightCell(teamID, x, z))
			{
				return true;
			}
			return teamSight[teamID][x, z] <= 0;
		}

		/// <summary>A place the team has never seen.</summary>
		public bool IsPosExploreFog(Vector3d pos, int teamID)
		{
			if (BattleType != eBattleType.RTS || teamExploreSight == null)
			{
				return false;
			}
			int x = (int)pos.x;
			int z = (int)pos.z;
			if (!IsSightCell(teamID, x, z))
			{
				return true;
			}
			return !teamExploreSight[teamID][x, z];
		}

		/// <summary>The team sees the area around pos for time seconds.</summary>
		public void MakeMapRevealer(long uid, int teamID, Vector3d pos, double time, int sight)
		{
			var r = new MapRevealer();
			r.uid = uid;
			r.teamID = teamID;
			r.x = (int)pos.x;
			r.y = (int)pos.z;
			r.sight = sight;
			r.endTime = elapsedTime + time;
			AddSight(r, 1);
			revealerList.Add(r);
			simBattleViewer.MakeMapRevealer(uid, pos, (float)time, sight);
		}

		/// <summary>The player's revealers whose centre lies in the rectangle stop.</summary>
		public void RemoveMapRevealer(long uid, float x, float y, float x2, float y2)
		{
			for (int i = revealerList.Count - 1; i >= 0; --i)
			{
				MapRevealer r = revealerList[i];
				if (r.uid == uid && r.x >= x && r.x <= x2 && r.y >= y && r.y <= y2)
				{
					AddSight(r, -1);
					revealerList.RemoveAt(i);
				}
			}
			simBattleViewer.RemoveMapRevealer(uid, x, y, x2, y2);
		}

		private void UpdateMapRevealer()
		{
			for (int i = revealerList.Count - 1; i >= 0; --i)
			{
				if (SyncData.IsT1MoreT2(elapsedTime, revealerList[i].endTime))
				{
					AddSight(revealerList[i], -1);
					revealerList.RemoveAt(i);
				}
			}
		}

		private void AddSight(MapRevealer r, int add)
		{
			if (teamSight == null || r.teamID < 0 || r.teamID >= TEAM_MAX)
			{
				return;
			}
			for (int dx = -r.sight; dx <= r.sight; ++dx)
			{
				for (int dy = -r.sight; dy <= r.sight; ++dy)
				{
					int x = r.x + dx;
					int y = r.y + dy;
					if (!IsSightCell(r.teamID, x, y) || dx * dx + dy * dy > r.sight * r.sight)
					{
						continue;
					}
					int v = teamSight[r.teamID][x, y] + add;
					teamSight[r.teamID][x, y] = (short)(v < 0 ? 0 : v);
					if (add > 0)
					{
						teamExploreSight[r.teamID][x, y] = true;
					}
				}
			}
		}

		//------------------------------------------------------------
		// Frame hash
		//------------------------------------------------------------
		/// <summary>
		/// Folds the state of the battle into one number: every unit (id, kind, hp, state and
		/// position to 1/1000), every player's resource, the usemap values, the message count and
		/// the random draws. Peers compare it to find a desync.
		/// </summary>
		private HashInfo ComputeHash()
		{
			var info = new HashInfo();
			long hash = 17;
			double pos = 0;
			List<BattleUnit> list = unitList.GetUnitList();
			for (int i = 0; i < list.Count; ++i)
			{
				BattleUnit u = list[i];
				long px = (long)Math.Round(u.Pos.x * 1000.0);
				long pz = (long)Math.Round(u.Pos.z * 1000.0);
				hash = unchecked(hash * 31 + u.ID);
				hash = unchecked(hash * 31 + u.Kind);
				hash = unchecked(hash * 31 + u.HP);
				hash = unchecked(hash * 31 + (int)u.State);
				hash = unchecked(hash * 31 + px);
				hash = unchecked(hash * 31 + pz);
				pos += u.Pos.x + u.Pos.z;
				info.state += (int)u.State;
			}
			for (int i = 0; i < playerList.Count; ++i)
			{
				info.amount += playerList[i].GetAmount();
				if (playerList[i].usemapValues != null)
				{
					for (int v = 0; v < playerList[i].usemapValues.Length; ++v)
					{
						info.usemap += playerList[i].usemapValues[v];
					}
				}
			}
			info.msgcnt = simMessageCount;
			info.randnum = simRandom != null ? simRandom.GetDrawCount() : 0;
			hash = unchecked(hash * 31 + info.amount);
			hash = unchecked(hash * 31 + info.usemap);
			hash = unchecked(hash * 31 + info.randnum);
			hash = unchecked(hash * 31 + hashExceptionValue);
			info.hash = hash;
			info.pos = (float)pos;
			return info;
		}

		private void RecordHash(int frame)
		{
			HashInfo info = ComputeHash();
			lastHash = info.hash;
			hashHistory[frame] = info;
			// Only the last few seconds are kept for the peers to ask about.
			hashHistory.Remove(frame - 600);
		}

		public long GetSimulatorHashValueLast()
		{
			return lastHash;
		}

		/// <summary>The hash parts of a frame; a frame not kept is hashed as things stand now.</summary>
		public void GetSimulatorHashValue(int frame, out long hashValue, out float hashPos, out int hashState, out int hashAmount,
			out int hashUsemap, out int hashMsgcnt, out int hashRandNum)
		{
			HashInfo info;
			if (!hashHistory.TryGetValue(frame, out info))
			{
				info = ComputeHash();
			}
			hashValue = info.hash;
			hashPos = info.pos;
			hashState = info.state;
			hashAmount = info.amount;
			hashUsemap = info.usemap;
			hashMsgcnt = info.msgcnt;
			hashRandNum = info.randnum;
		}
	}
}
