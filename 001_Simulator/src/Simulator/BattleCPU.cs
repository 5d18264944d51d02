/*
 * Drives a computer-controlled player in the battle simulation from a scripted event table plus
 * periodic automatic routines. On the first Update, CpuEventSetting turns the table rows for the
 * cpuAi key into CpuEvent entries, resolves their random tokens once and sorts them by start time.
 * After that, each Update fires at most one due event: its action names are dispatched by
 * reflection to the private single-string command methods such as BUY_UNIT, MULTI or UPGRADE. Most
 * commands only fill shared state (build queue, unit and general orders, caps, minimums, upgrade
 * lists, expansion candidates, option flags). The Cpu* routines that Update calls next read that
 * state, each throttled by its own timestamp against elapsedTime, and act through simulator logic
 * messages scheduled two frames ahead, direct unit orders or room calls, with random choices drawn
 * from the room's simRandom.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using BaseTable;
using UnityEngine;

namespace Simulator
{
	/// <summary>
	/// One instance belongs to one BattlePlayer. Outside code calls Update every tick and reports
	/// hits, finished upgrades and magic checks through the public callbacks.
	/// </summary>
	public class BattleCPU
	{
		//! constant값
		private const double Dist_PivotArea = 20d;

		//! 멤버변수
		private BattlePlayer player;
		/// <summary>
		/// Key into the PvP CPU table. An empty string makes Update return at once; InitCPU
		/// replaces it with "NONE" for a player whose uid is -1.
		/// </summary>
		private string cpuAi;
		/// <summary>
		/// Copied from the caller on every unpaused Update; every throttle timestamp and scheduled
		/// deadline in this class is compared against it.
		/// </summary>
		private double elapsedTime;

		/// <summary>
		/// Set by the first CpuEventSetting call so that the table is expanded once per instance;
		/// InitCPU does not clear it.
		/// </summary>
		private bool cpuInit;
		/// <summary>
		/// While true, Update still builds the event list but skips events and all routines, and
		/// elapsedTime stays at its last unpaused value.
		/// </summary>
		public bool cpuPause;

		//! 건설 관련
		List<makeBuilding> makeBuildingList;

		//! 생산 관련
		Dictionary<int, MakeUnit> makeUnitDic;
		/// <summary>
		/// Filled by the BUY_GENERAL commands; an entry either names one general kind or carries a
		/// list of kinds to pick from.
		/// </summary>
		List<MakeGeneral> makeGeneralList;
		/// <summary>
		/// Unit or building kind mapped to a cap set by MAXIMUM. In CpuMakeUnitCheck a cap below 1
		/// goes through the capacity-ratio path instead of the head-count path.
		/// </summary>
		Dictionary<int, int> maximumUnitDic;
		/// <summary>
		/// Kinds that CpuMinimum keeps topped up, one entry per unit kind.
		/// </summary>
		List<MinimumUnit> minimumUnitList;

		//! 업그레이드 관련
		List<UpgradeOption> upgradeList;
		/// <summary>
		/// Upgrades already handed to the room; CpuUpgradeComplete removes them by tech kind and
		/// building.
		/// </summary>
		List<UpgradeOption> upgradingList;

		//! 중립 관련
		List<MultiPoint> multiList;
		/// <summary>
		/// Building sets queued by MULTI. CpuMulti dequeues one set per successful expansion and
		/// clears the queue when it gives up.
		/// </summary>
		Queue<MultiBuilding> multiBuilding;
		/// <summary>
		/// Raw table rows for cpuAi. When the table returns null, no events are created.
		/// </summary>
		List<NrTablePvpCPU> cpuAiTable;

		//! 이벤트 리스트
		List<CpuEvent> eventTime;
		/// <summary>
		/// Index of the next unfired entry in the sorted eventTime list.
		/// </summary>
		int eventIndex = 0;

		//! CPU기본 옵션
		private bool autoAttack;
		/// <summary>
		/// Minimum number of generals the player must have before CpuAutoAttack launches an attack.
		/// </summary>
		private int autoAttack_GeneralNum;
		/// <summary>
		/// Minimum total unit space before CpuAutoAttack launches; with zero generals required it
		/// is also the soldier count passed to SoldierMove.
		/// </summary>
		private int autoAttack_UnitSpace;
		/// <summary>
		/// Selects the attack routine: 0 home, 1 weakest building, 2 weakest player, any other
		/// value random.
		/// </summary>
		private int autoAttack_Option;
		/// <summary>
		/// Seconds added to lastAttackTime after an attack is launched, replacing the usual
		/// 5-second re-check.
		/// </summary>
		private double autoAttack_Time;
		/// <summary>
		/// Seconds a general must have been without stopping, moving or attacking before it is sent
		/// home; 0 turns the routine off.
		/// </summary>
		private int autoReturn;
		private bool autoAngle;
		private bool autoMulti;
		/// <summary>
		/// Last AUTO_MULTI parameter, replayed by the public MULTI() overload.
		/// </summary>
		private string autoMultiParam = string.Empty;
		/// <summary>
		/// Percent chance, compared with a roll in DropShipMove, that a long general move also
		/// calls a drop ship. Zero or less disables it.
		/// </summary>
		public int dropshipRate;
		private bool autoDemolish;
		private bool usePowerScore;

		/// <summary>
		/// Base unit limit for CpuMakeUnit. The limit only applies when both this field and
		/// aiButLimitGeneral are non-negative, so the -1 defaults leave production unlimited.
		/// </summary>
		private int aiBuyLimitDefault = -1;
		/// <summary>
		/// Extra units allowed per general on top of aiBuyLimitDefault.
		/// </summary>
		private int aiButLimitGeneral = -1;

		/// <summary>
		/// Chances out of 10000, indexed by how many soldiers the kind-1011 general has, with five
		/// or more using the last slot.
		/// </summary>
		private int[] aiSpecial_general004_Rate = { 0, 0, 0, 1000, 2000, 4000 }; //! 장군이 0~2명 일때는 화염방사 날리지 않기
		/// <summary>
		/// Earliest time at which Ai_CpuGeneral004 may roll again; each accepted check pushes it 5
		/// seconds ahead.
		/// </summary>
		private double aiSpecial_general004_lastTime;
		/// <summary>
		/// Result of the last roll, returned unchanged between rolls.
		/// </summary>
		private bool aiSpecial_general004 = true;
		/// <summary>
		/// Answer that Ai_CpuPalace gives for kind 15 units; set by SPECIAL_PALACE.
		/// </summary>
		private bool aiSpecial_palace;

		//! 자동 생산
		private int extra_capacity = -1000000;

		//! 자원확보 승률
		public double resource_advantage = 1.0;

		//! 처리속도 CPU건설
		private double lastProcessTime;
		/// <summary>
		/// Next time CpuMakeUnit may run; it runs again 0.55 s after each pass.
		/// </summary>
		private double lastMakeUnitTime;
		/// <summary>
		/// Next time CpuMakeGeneral may run; it runs again 3.1 s after each pass.
		/// </summary>
		private double lastMakeGeneralTime;
		/// <summary>
		/// Time of the last CpuMakeBuilding pass; passes are at least one second apart.
		/// </summary>
		private double lastBuildTime;

		/// <summary>
		/// Cell test chosen by GetBuildingTargetPos and handed to SetPvPEmptyBoard in
		/// CpuMakeBuilding, so it has to be set before the board call.
		/// </summary>
		private CellCheckFuncDelegate blockFunc;

		//! 처리속도 CPU중립
		private double lastMultiTime;
		/// <summary>
		/// Failed expansion attempts in a row. Once it exceeds 20, CpuMulti drops every candidate
		/// point and queued building set.
		/// </summary>
		private int tryCnt;

		//! 처리속도 Guard
		private List<BeAttackInfo> victimList;
		/// <summary>
		/// Next time CpuGuard may run; it runs once per second.
		/// </summary>
		private double lastGuardTime;

		//! 처리속도 CPU Auto Farm
		private double lastAutoFarmTime;

		//! 처리속도 CPU Minimum
		private double lastMinimumTime;

		//! 처리속도 CPU Upgrade
		private double lastUpgradeTime;

		//! 처리속도 CPU Auto Return
		private double lastReturnTime;

		//! 처리속도 CPU Auto Attack
		private double lastAttackTime;
		/// <summary>
		/// End of the aggro window opened by ATTACK_TARGET or ATTACK_ALL; once elapsedTime reaches
		/// it, CpuAttack zeroes the player's aggro.
		/// </summary>
		private double attackTime;

		//! 처리속도 CPU Demolish
		private double lastDemolishTime;

		//! 처리속도 CPU 장군 생산
		private List<int> cpuMakeGeneralRandomList = new List<int>();

		public bool IsAutoAngle
		{
			get { return this.autoAngle; }
		}

		public bool UsePowerScore
		{
			get { return this.usePowerScore; }
		}

		/// <summary>
		/// Uses the given string as the table key directly.
		/// </summary>
		public BattleCPU(BattlePlayer _player, string _cpuAi)
		{
			player = _player;
			cpuAi = _cpuAi;
			InitCPU();
		}

		/// <summary>
		/// Looks up the table key from the CPU kind, the map kind and the player's nation.
		/// </summary>
		public BattleCPU(BattlePlayer _player, int cpukind, int mapkind)
		{
			player = _player;
			cpuAi = NrTSingleton<TablePvpCPU>.Instance.GetControlCpuAI(cpukind, mapkind, (int)_player.Nation);

			InitCPU();
		}

		/// <summary>
		/// Recreates every list and queue, reloads the table rows and rewinds the event index and
		/// clock. Throttle timestamps, option flags and cpuInit keep their values, so events are
		/// not rebuilt by a later Update.
		/// </summary>
		public void InitCPU()
		{
			makeBuildingList = new List<makeBuilding>();
			makeUnitDic = new Dictionary<int, MakeUnit>();
			makeGeneralList = new List<MakeGeneral>();
			maximumUnitDic = new Dictionary<int, int>();
			minimumUnitList = new List<MinimumUnit>();
			upgradeList = new List<UpgradeOption>();
			upgradingList = new List<UpgradeOption>();
			multiList = new List<MultiPoint>();
			multiBuilding = new Queue<MultiBuilding>();
			victimList = new List<BeAttackInfo>();
			eventTime = new List<CpuEvent>();

			// A player with uid -1 is mapped to the "NONE" table key.
			if (player.uid == -1)
			{
				cpuAi = "NONE";
			}

			this.cpuAiTable = NrTSingleton<TablePvpCPU>.Instance.GetEventList(cpuAi);

			elapsedTime = 0d;
			eventIndex = 0;
		}

		/// <summary>
		/// Only units of kind 1011 in PVP rooms are changed; every other unit is left as created.
		/// </summary>
		public void InitCpuUnit(BattleUnit obj)
		{
			if (this.player.BattleRoom.Type == SimBattleRoom.eType.PVP)
			{
				if (obj.Kind == 1011)
				{
					// 위저드 캐릭터의 마법은 데이터를 변경하여 사용함
					obj.magics[0].SetMagicCoolTime(10);
				}
			}
		}

		/// <summary>
		/// Builds the timed event list once. Rows are read in table order, each time and parameter
		/// string is resolved through ParseRandomValue, and the list is sorted by start time. A
		/// time that fails to parse is logged and leaves startTime at 0, so that event runs on the
		/// first Update where elapsedTime is above zero.
		/// </summary>
		public void CpuEventSetting()
		{
			if (cpuInit)
				return;

			cpuInit = true;

			if (this.cpuAiTable == null)
				return;

			foreach (NrTablePvpCPU cpu in this.cpuAiTable)
			{
				CpuEvent newEvent = new CpuEvent();
				try
				{
					// Random tokens are resolved here, once per match, so a scripted "*30-60"
					// start time is rolled once and not on every check.
					newEvent.startTime = double.Parse(ParseRandomValue(cpu.time), CultureInfo.InvariantCulture);
				}
				catch (System.Exception e)
				{
					MPLOG.LogError("CpuEventSetting [" + eventTime.Count + "] 치환 에러 " + cpu.time + " <" + e + ">");
				}

				// Logger
				if (this.player.BattleRoom.simulator.FrameHashLogger.active)
				{
					string log = string.Format("[CPU Event: UID:{0} Time:{1}]", player.uid, newEvent.startTime);
					this.player.BattleRoom.simulator.FrameHashLogger.Log(this.player.BattleRoom.SimFrame, this.elapsedTime, log);
				}

				// Each action is copied with its resolved parameter; a parameter that throws while
				// resolving is logged and left at whatever the new row holds.
				for (int i = 0; i < cpu.param.Length; ++i)
				{
					newEvent.eventAction.action[i] = cpu.action[i];
					try
					{
						newEvent.eventAction.param[i] = ParseRandomValue(cpu.param[i]);
					}
					catch (System.Exception e)
					{
						MPLOG.LogError("[" + eventTime.Count + "] 치환 에러 " + cpu.time + " [" + i + "] " + cpu.action[i] + " " + cpu.param[i] + " <" + e + ">");
					}

					// Logger
					if (this.player.BattleRoom.simulator.FrameHashLogger.active)
					{
						string log = string.Format("[CPU Action: [{0}/{1}]", newEvent.eventAction.action[i], newEvent.eventAction.param[i]);
						this.player.BattleRoom.simulator.FrameHashLogger.Log(this.player.BattleRoom.SimFrame, this.elapsedTime, log);
					}
				}
				// The list is sorted afterwards with List.Sort, which is not stable, so events
				// with equal start times may run in any relative order.
				eventTime.Add(newEvent);
			}

			// 시간정렬
			eventTime.Sort();
		}

		public string ParseRandomValue(string strValue)
		{
			string[] temp = strValue.Split('/');

			for (int i = 0; i < temp.Length; ++i)
			{
				if (temp[i].Contains("*"))
				{
					// [N-M] 중에 한개 뽑아서 넘겨주기.
					temp[i] = temp[i].Replace("*", string.Empty);
					// The '*' has already been stripped, so "3-7" splits into the two bounds.
					string[] randomArr = temp[i].Split('-');
					int randomValue = player.BattleRoom.simRandom.Range(int.Parse(randomArr[0]), int.Parse(randomArr[1]));

					temp[i] = string.Format("{0}", randomValue);
				}
				else if (temp[i].Contains("#"))
				{
					// [N-M-O-P-Q] 중에 한개 뽑아서 넘겨주기.
					temp[i] = temp[i].Replace("#", string.Empty);
					string[] randomArr = temp[i].Split('-');
					// Picks an index bounded by 0 and the last item, using the room's Range
					// semantics.
					int randomIdx = player.BattleRoom.simRandom.Range(0, randomArr.Length - 1);

					temp[i] = randomArr[randomIdx];
				}
			}

			strValue = temp[0];
			for (int i = 1; i < temp.Length; ++i)
			{
				strValue += '/';
				strValue += temp[i];
			}

			return strValue;
		}

		/// <summary>
		/// Per-tick entry point. It prepares events, fires at most one due event, then runs the
		/// routines in a fixed order. CpuProcess comes first so that the start location exists
		/// before the build and return routines use it.
		/// </summary>
		public void Update(double _elapsedTime)
		{
			if (cpuAi == string.Empty)
				return;

			CpuEventSetting();

			if (cpuPause)
				return;

			elapsedTime = _elapsedTime;
			// Only an event whose start time is strictly less than elapsedTime fires. Several
			// overdue events drain one per Update, in sorted order.
			if (eventTime.Count > eventIndex)
			{
				if (eventTime[eventIndex].startTime < elapsedTime)
				{
					ActionProcess(eventTime[eventIndex].eventAction);
					eventIndex++;
				}
			}

			CpuProcess();

			//! 포탑계열 CPU Auto 건설
			CpuMakeBuilding();

			//! 유닛 CPU Auto 생산
			CpuMakeUnit();

			//! 장군 CPU Auto 생산
			CpuMakeGeneral();

			//! 요새계열 CPU Auto 건설
			CpuMulti();

			//! CPU Auto Attack검색, 발견하면 Attack함수 호출
			CpuAttack();

			//! CPU 가드기능
			CpuGuard();

			//! CPU Auto Farm
			CpuAutoFarm();

			//! CPU Minimum 유닛 유지
			CpuMinimum();

			//! CPU Auto upgrade
			CpuUpgrade();

			//! CPU Auto Return
			CpuAutoReturn();

			//! CPU Auto 전투 시작
			CpuAutoAttack();

			//! 자동 철거
			CpuAutoDemolish();

			//! 적의 공격 확인
			CpuSpecialUpdate();
		}

		/// <summary>
		/// Every 1.8 s, when the start location is still zero, takes the centre of the first unit
		/// in the building list whose type is Building. The centre's z goes into startLocation.y,
		/// which other routines read back as world z.
		/// </summary>
		private void CpuProcess()
		{
			if (lastProcessTime > elapsedTime)
				return;

			lastProcessTime = elapsedTime + 1.8f;

			//! 시작 위치가 없으면 건물 위치로 설정
			if (player.startLocation == Vector2d.zero)
			{
				List<BattleUnit> buildingList = player.GetBuildingList();
				if (buildingList.Count > 0)
				{
					for (int i = 0; i < buildingList.Count; ++i)
					{
						if (buildingList[i].UnitType == GameDef.eUnitType.Building)
						{
							player.startLocation.x = buildingList[i].CenterPos.x;
							player.startLocation.y = buildingList[i].CenterPos.z;
							break;
						}
					}
				}
			}
		}

		/// <summary>
		/// Runs every action column of one event row. Each name other than "NONE" is looked up
		/// among this class's non-public instance methods and invoked with that column's parameter
		/// string. A name must therefore match a private method taking a single string; public
		/// overloads with the same name are not found.
		/// </summary>
		private void ActionProcess(NrTablePvpCPU info)
		{
			if (info == null)
			{
				MPLOG.LogServerError("NrTablePvpCPU가 NULL입니다.");
				return;
			}

			int len = info.action.Length;
			for (int i = 0; i < len; ++ i)
			{
				string action = info.action[i];
				if (action == "NONE")
					continue;

				MethodInfo method = typeof(BattleCPU).GetMethod(action, BindingFlags.NonPublic | BindingFlags.Instance);

				// An unknown action name is logged with its 1-based column and skipped, and the
				// remaining columns still run.
				if (method == null)
				{
					MPLOG.LogError(info.time + " : " + (i + 1) + " 번째 " + action + " 명령은 항목에 없습니다 ");
					continue;
				}
				
				object[] param = { info.param[i] };
				method.Invoke(this, param);
			}
		}

		/// <summary>
		/// Production pulse every 0.55 s. When both buy limits are set, it stops once existing plus
		/// waiting soldiers reach default + perGeneral × generals; for example, 20 + 5 × 2 generals
		/// gives a limit of 30. Otherwise each BUY_UNIT entry whose own interval has passed gets a
		/// new deadline and one CpuMakeUnitCheck.
		/// </summary>
		private void CpuMakeUnit()
		{
			if (makeUnitDic.Count == 0)
				return;

			if (lastMakeUnitTime > elapsedTime)
				return;

			lastMakeUnitTime = elapsedTime + 0.55f;

			if (aiBuyLimitDefault >= 0 && aiButLimitGeneral >= 0)
			{
				//! 총 유닛의 합산을 구한다. 배치되어 있는 혹은 생성 중인 유닛 포함.
				int totalUnitCount = player.GetSoldierList().Count;
				totalUnitCount += player.GetTotalWaitUnitCount();

				//! 유닛 생산 리밋 계산
				int liftLimit = aiBuyLimitDefault + (aiButLimitGeneral * player.GetGeneralCount());
				if (totalUnitCount >= liftLimit)
				{
					return;
				}
			}

			foreach (KeyValuePair<int, MakeUnit> pair in makeUnitDic)
			{
				MakeUnit val = pair.Value;
				if (val.lastMakeTime > elapsedTime)
				{
					continue;
				}

				// The deadline moves before the check, so a failed roll or a blocked production
				// still waits a full interval.
				val.lastMakeTime = elapsedTime + val.makeTime;
				CpuMakeUnitCheck(val.makeUnitKind, val.buildingKind, val.randomRate);
			}
		}

		/// <summary>
		/// Tries to queue one unit of makeUnitKind. It stops if an upgrade has disabled the kind or
		/// a MAXIMUM cap is reached. Workers go to the least-crowded production building; other
		/// units are ordered at every eligible building of the required kind, each with its own
		/// random roll.
		/// </summary>
		private void CpuMakeUnitCheck(int makeUnitKind, int requireBuildingKind, int randomRate)
		{
			NrUnitInfoType infoType = NrTSingleton<TableUnitInfo>.Instance.GetInfoType(player.BattleRoom.Type);
			NrBuildingInfoType makeInfotype = NrTSingleton<TableBuildingInfo>.Instance.GetInfoType(player.BattleRoom.Type);

			if (player.upgrade_enableUnit.ContainsKey(makeUnitKind))
			{
				if (player.upgrade_enableUnit[makeUnitKind] == false)
					return;
			}
		
			if (maximumUnitDic.ContainsKey(makeUnitKind))
			{
				//! N기 이하
				if (maximumUnitDic[makeUnitKind] < 1)
				{
					NrUnitInfo makeUnitInfo = NrTSingleton<TableUnitInfo>.Instance.Get(makeUnitKind, infoType);

					int maxCapa = player.MaxCapacity;
					// Example: space 2, 9 existing or waiting, max capacity 200 gives (9+1)×2 =
					// 20, and integer division by 200 gives 0, which is then compared with the
					// cap.
					int curCapa = (player.GetUnitCount(makeUnitKind) + player.GetWaitUnitCount(makeUnitKind) + 1) * makeUnitInfo.Space; //! +1은 다음에 만들 유닛도 포함해서 계산
					curCapa /= maxCapa;

					if (curCapa > maximumUnitDic[makeUnitKind])
						return;
				}
				else
				{
					if (player.GetUnitCount(makeUnitKind) + player.GetWaitUnitCount(makeUnitKind) >= maximumUnitDic[makeUnitKind])
						return;
				}
			}

			List<BattleUnit> buildingList = player.GetBuildingList();

			// Chooses, among buildings of the required kind that are not flagged IsBuild, the one
			// with the fewest workers within Dist_PivotArea; ties keep the earlier building.
			if (GameDef.IsWorker(makeUnitKind))
			{
				int minUnitCnt = 10000;
				int curUnitCnt = 0;
				BattleUnit selUnit = null;

				List<BattleUnit> checkUnitList = player.BattleRoom.GetUserUnitList(player.uid);

				for (int i = 0; i < buildingList.Count; i++)
				{
					if (buildingList[i].Kind != requireBuildingKind)
						continue;

					if (buildingList[i].IsBuild == true)
						continue;

					curUnitCnt = 0;
					for (int j = 0; j < checkUnitList.Count; ++j)
					{
						if (GameDef.IsWorker(checkUnitList[j].Kind) == false)
							continue;

						if (NkArithmeticD.Distance2DFromVec3(checkUnitList[j].CenterPos, buildingList[i].CenterPos) < Dist_PivotArea)
							curUnitCnt += 1;
					}

					if (minUnitCnt > curUnitCnt)
					{
						minUnitCnt = curUnitCnt;
						selUnit = buildingList[i];
					}
				}

				if (selUnit == null)
					return;

				// Rolls 0..100 once for the chosen building; a roll above randomRate cancels this
				// attempt.
				if (player.BattleRoom.simRandom.Range(0, 100) > randomRate)
					return;

				NrBuildingInfo makeBuildingInfo = NrTSingleton<TableBuildingInfo>.Instance.Get(selUnit.Kind, makeInfotype);
				if (makeBuildingInfo == null)
				{
					MPLOG.LogError(String.Format("[CpuMakeUnitCheck] Error Type!! {0}", selUnit.Kind));
				}

				// The wait-unit message is scheduled two simulator frames ahead of the current
				// frame.
				player.BattleRoom.simulator.EnqueLogicMessage(
					new SimMsgAddWaitUnit(player.BattleRoom.SimFrame + 2, 0, selUnit.ID, makeUnitKind, 1, player.uid));
			}
			else
			{
				// A negative requireBuildingKind skips the existence check, and the loop below
				// then finds no building with that kind.
				if (requireBuildingKind > -1)
				{
					// If the required building is gone, queues one at HOME unless the build queue
					// already holds that kind, and orders no unit this time.
					if (player.GetUnitCount(requireBuildingKind) == 0)
					{
						//! 혹시 파괴되서 없으면 건설 예약해놓는다.
						int i = 0;
						for (i = 0; i < makeBuildingList.Count; i++)
						{
							if (makeBuildingList[i].buildingKind == requireBuildingKind)
								break;
						}

						if (i >= makeBuildingList.Count)
						{
							MAKEBUILDING(requireBuildingKind, 1, eMakeAreaType.HOME);
						}

						return;
					}
				}

				// Every matching building that is not flagged IsBuild and has no production
				// running gets its own roll and order, so one call may queue several units.
				for (int i = 0; i < buildingList.Count; i++)
				{
					if (buildingList[i].Kind != requireBuildingKind)
						continue;

					// 1. 유닛생산에서 마지막에 체크, 진행중이면 다음 pass에서 
					if (buildingList[i].IsBuild)
						continue;

					//! 2. 이미 생성요청 건물이 있으면..
					if (buildingList[i].Barrack_MakeUnitTime > 0f)
						continue;

					if (player.BattleRoom.simRandom.Range(0, 100) > randomRate)
						continue;

					NrBuildingInfo makeBuildingInfo = NrTSingleton<TableBuildingInfo>.Instance.Get(buildingList[i].Kind, makeInfotype);
					if (makeBuildingInfo == null)
					{
						MPLOG.LogError("Error Type!! {0}", buildingList[i].Kind);
					}
					player.BattleRoom.simulator.EnqueLogicMessage(
						new SimMsgAddWaitUnit(player.BattleRoom.SimFrame + 2, 0, (int)buildingList[i].ID, makeUnitKind, 1, player.uid));
				}
			}
		}

		/// <summary>
		/// Every 3.1 s, with a palace present, handles each BUY_GENERAL entry whose interval has
		/// passed: roll against its rate, stop at three generals, then queue a general at the
		/// palace. A single-kind entry only orders when that kind is neither alive nor waiting. A
		/// list entry picks at random among its kinds that are missing.
		/// </summary>
		private void CpuMakeGeneral()
		{
			if (makeGeneralList.Count == 0)
				return;

			if (lastMakeGeneralTime > elapsedTime)
				return;

			lastMakeGeneralTime = elapsedTime + 3.1f;

			if (player.playerPalace == null)
				return;

			for (int i = 0; i < makeGeneralList.Count; i++)
			{
				MakeGeneral val = makeGeneralList[i];

				if (val.lastMakeTime > elapsedTime)
					continue;

				// The deadline moves before the roll, so a failed roll waits the entry's full
				// interval.
				val.lastMakeTime = elapsedTime + val.makeTime;
				if (player.BattleRoom.simRandom.Range(0, 100) > val.randomRate)
					continue;

				if (player.GetGeneralCount() >= 3)
					continue;

				if (val.generalKindList == null)
				{
					if (player.GetUnitCount(val.generalKind) > 0 ||
						player.playerPalace.GetWaitUnitCount(val.generalKind) > 0)
					{
						continue;
					}

					player.BattleRoom.simulator.EnqueLogicMessage(
					new SimMsgAddWaitUnit(player.BattleRoom.SimFrame + 2, 0,
						player.playerPalace.ID, val.generalKind, 1, player.uid));
				}
				else
				{
					cpuMakeGeneralRandomList.Clear();
					for (int j = 0; j < val.generalKindList.Count; j++)
					{
						if (player.GetUnitCount(val.generalKindList[j]) > 0 ||
							player.playerPalace.GetWaitUnitCount(val.generalKindList[j]) > 0)
						{
							continue;
						}

						cpuMakeGeneralRandomList.Add(val.generalKindList[j]);
					}

					if (cpuMakeGeneralRandomList.Count > 0)
					{
						int randomValue = player.BattleRoom.simRandom.Range(0, cpuMakeGeneralRandomList.Count - 1);

						player.BattleRoom.simulator.EnqueLogicMessage(
						new SimMsgAddWaitUnit(player.BattleRoom.SimFrame + 2, 0,
							(int)player.playerPalace.ID, cpuMakeGeneralRandomList[randomValue], 1, player.uid));
					}
				}
			}
		}

		/// <summary>
		/// At most once per second, walks the build queue. It stops the whole pass on a kind with
		/// no PvP building data or when one more build would exceed SameTimeProduction. Disabled
		/// and capped kinds are skipped, and a missing prerequisite is queued at HOME. Otherwise a
		/// 60% roll with enough money makes one placement attempt, after which the pass ends.
		/// </summary>
		private void CpuMakeBuilding()
		{
			if (makeBuildingList.Count == 0)
				return;

			//! 건설요청이 있다.
			if ((lastBuildTime + 1.0f) > elapsedTime)
				return;

			lastBuildTime = elapsedTime;

			NrBuildingInfoType makeInfotype = NrBuildingInfoType.SIEGE;
			makeInfotype = NrTSingleton<TableBuildingInfo>.Instance.GetInfoType(player.BattleRoom.Type);

			for (int i = 0; i < makeBuildingList.Count; i++)
			{
				// Uses the PvP building data of the queued kind; its SameTimeProduction limit ends
				// the pass early, not just this entry.
				NrPvpBuilding makePvpInfo = NrTSingleton<TablePvpBuildingInfo>.Instance.Get(makeBuildingList[i].buildingKind, player.BattleRoom.Type);
				if (makePvpInfo == null)
				{
					MPLOG.LogError("CPU에러 : 정보가 없는 건물을 만들려 합니다. pvpBuilding.txt를 확인하세요. kind : " + makeBuildingList[i].buildingKind);
					return;
				}

				if (player.GetBuildUpCount() + 1 > makePvpInfo.SameTimeProduction)
					return;

				if (makePvpInfo == null)
					continue;

				//! 업그레이를 통해 금지됨
				if (player.upgrade_enableUnit.ContainsKey(makePvpInfo.buildingkind))
				{
					if (player.upgrade_enableUnit[makePvpInfo.buildingkind] == false)
						continue;
				}

				//! N기 제한 체크
				if (maximumUnitDic.ContainsKey(makePvpInfo.buildingkind))
				{
					int maximumCount = maximumUnitDic[makePvpInfo.buildingkind];
					int curCount = 0;
					if (player.unitCount.ContainsKey(makePvpInfo.buildingkind))
					{
						curCount = player.unitCount[makePvpInfo.buildingkind];
					}

					// The cap counts existing units of that kind from player.unitCount; an absent
					// key counts as zero.
					if (curCount >= maximumCount)
						continue;
				}

				if (makePvpInfo.require_buildingkind > 0 && player.GetUnitCount(makePvpInfo.require_buildingkind) == 0)
				{
					//! 혹시 파괴되서 없으면 건설 예약해놓는다.
					int i2;
					for (i2 = 0; i2 < makeBuildingList.Count; i2++)
					{
						if (makeBuildingList[i2].buildingKind == makePvpInfo.require_buildingkind)
							break;
					}

					if (i2 >= makeBuildingList.Count)
					{
						MAKEBUILDING(makePvpInfo.require_buildingkind, 1, eMakeAreaType.HOME);
					}
				}
				else
				{
					//! 건물이 지어질 확률 60%
					int rndRate = player.BattleRoom.simRandom.Range(0, 100);
					if (rndRate < 60 && player.GetAmount() >= makePvpInfo.cost)
					{
						NrBuildingInfo makeBuildingInfo = NrTSingleton<TableBuildingInfo>.Instance.Get(makeBuildingList[i].buildingKind, makeInfotype);

						int targetPosX;
						int targetPosY;
						// May rewrite the entry itself: farm kinds are retargeted to the nearest
						// resource and switched to RICE.
						GetBuildingTargetPos(makeBuildingList[i], out targetPosX, out targetPosY);

						// A negative target means no usable position for this area type, so the
						// entry is dropped and the pass ends.
						if (targetPosX < 0 || targetPosY < 0)
						{
							makeBuildingList.RemoveAt(i);
							break;
						}

						bool onlybase = false;

						//! 셀 포인터 설정
						this.player.BattleRoom.CellManager.SetPvPEmptyBoard(blockFunc, targetPosX - 15, targetPosY - 15, targetPosX + 15, targetPosY + 15);

						//! 건물을 지을 포인터 구한다
						int makeX;
						int makeY;
						player.BattleRoom.CellManager.GetPvPEmptyPos(
							makeBuildingInfo.SizeX, makeBuildingInfo.SizeY, makeBuildingList[i].buildSpace, targetPosX, targetPosY, 2f, 20, out makeX, out makeY, onlybase);

						//! 적당한 장소를 찾았고, 자원력도 충분하면 건물 생성
						if (makeX >= 0 && makeY >= 0)
						{
							// A resource building placed more than 8 units from its resource
							// target is rejected; the entry stays queued and the loop moves to the
							// next entry.
							if (GameDef.IsResourceObject(makeBuildingInfo.Kind))
							{
								double distance = NkArithmeticD.Distance2DFromVec3(new Vector3d(targetPosX, 0, targetPosY), new Vector3d(makeX, 0, makeY));
								//! 지으려는 자원건물과 너무 떨어져서 포인터를 얻어온경우
								if (distance > 8.0)
									continue;
							}

							int SimFrmae = 0;
							{
								// Completion frame = build time in seconds × SIMULATOR_FPS +
								// current frame; a 5-second build ends 5 × FPS frames from now.
								SimFrmae = (int)(player.GetBuildingMakeTime(makePvpInfo) * GameDef.SIMULATOR_FPS) + player.BattleRoom.SimFrame;
							}

							player.BattleRoom.simulator.EnqueLogicMessage(
								new SimAddBuilding(player.BattleRoom.SimFrame + 2, SimFrmae, player.uid, 0, (short)makeX, (short)makeY, makeBuildingList[i].buildingKind, 1, 0, 0, 0, 1, false));

							// Removes the entry at i just before the break, so the loop index
							// never runs past the change.
							makeBuildingList.RemoveAt(i);
						}
						break;
					} // 60확률 체크
				}
			}
		}

		/// <summary>
		/// Expansion step every 10 s, working on the highest-scored candidate, which sits at the
		/// end of the list after CpuMultiCheck sorts it. If a general is within 5 units and at
		/// least 8 deco units lie within Dist_PivotArea, one queued building set is placed there as
		/// MULTI build entries. With fewer than 8 deco units the point is dropped. With no general
		/// nearby, one free general is sent to the point.
		/// </summary>
		private void CpuMulti()
		{
			if (lastMultiTime > elapsedTime)
				return;

			lastMultiTime = elapsedTime + 10.0f;

			//! 후보지가 없거나 멀티건물이 없거나, 너무 시도 횟수가 많으면 후보리스트 clear
			if (multiList.Count == 0 || multiBuilding.Count == 0 || tryCnt > 20)
			{
				tryCnt = 0;
				multiList.Clear();
				multiBuilding.Clear();
				return;
			}

			MultiPoint multiPoint = multiList[multiList.Count - 1];
			Vector3d tmpPos = multiPoint.pos;

			int i;
			double distance;
			List<BattleUnit> generalList = player.BattleRoom.GetGeneralList(player.uid);
			for (i = 0; i < generalList.Count; ++i)
			{
				distance = NkArithmeticD.Distance2DFromVec3(generalList[i].CenterPos, tmpPos);
				if (distance < 5.0)
				{
					break;
				}
			}

			if (i < generalList.Count)
			{
				int cnt = 0;
				List<BattleUnit> decoList = player.BattleRoom.GetDecoUnitList();
				for (i = 0; i < decoList.Count; ++i)
				{
					distance = NkArithmeticD.Distance2DFromVec3(decoList[i].CenterPos, tmpPos);
					if (distance < Dist_PivotArea)
					{
						cnt++;
					}
				}

				if (cnt < 8)
				{
					multiList.RemoveAt(multiList.Count - 1);
					tryCnt++;
					return;
				}

				MultiBuilding build = multiBuilding.Dequeue();
				for (i = 0; i < build.makeList.Count; ++i)
				{
					// The building kind and its space come from the same index of the set's two
					// parallel lists.
					makeBuilding makeB = new makeBuilding(build.makeList[i], build.makeSpace[i], eMakeAreaType.MULTI);
					makeB.targetPosX = (int)multiPoint.pos.x;
					makeB.targetPosY = (int)multiPoint.pos.z;
					makeBuildingList.Add(makeB);
				}

				multiList.RemoveAt(multiList.Count - 1);
				tryCnt = 0;
			}
			else
			{
				// 장군 멀티 포인트로 이동.
				//! for General
				List<BattleUnit> generals = player.GetGeneralList();
				if (generals.Count > 0)
				{
					for (i = 0; i < generals.Count; i++)
					{
						//! Idle이면 근처에 있는경우가 있으니 분간해서 처리.
						if (GameDef.IsTargetLive(generals[i]) &&
							generals[i].IsTargetDead(generals[i].Target) &&
							generals[i].targetingPosition == Vector3d.zero)
						{
							if (generals[i].State == BattleUnit.eState.Idle ||
								generals[i].State == BattleUnit.eState.Move)
							{
								GeneralMove(generals[i], tmpPos);
								break;
							}
						}
					}
				}
				tryCnt++;
			}
		}

		/// <summary>
		/// Records where this player was hit. A hit within 15 units of a known spot adds 1 to that
		/// spot's score; otherwise a new spot starts at 10.
		/// </summary>
		public void CpuBeAttack(BattleUnit invader)
		{
			int i;
			for (i = 0; i < victimList.Count; ++i)
			{
				double distance = NkArithmeticD.Distance2DFromVec3(invader.CenterPos, victimList[i].pos);
				if (distance < 15.0)
				{
					victimList[i].score += 1;
					break;
				}
			}

			if (i == victimList.Count)
			{
				victimList.Add(new BeAttackInfo(invader.CenterPos, 10));
			}
		}

		/// <summary>
		/// Once per second, lowers each hit spot's score by 5 and sends the first idle general
		/// without a target there. A spot whose score has reached zero or less is removed. Example:
		/// a new spot at 10 drops to 5, then 0, and is removed on the third pass unless more hits
		/// arrive, so it draws at most two dispatches.
		/// </summary>
		private void CpuGuard()
		{
			if (victimList.Count == 0)
				return;

			if (lastGuardTime > elapsedTime)
				return;

			lastGuardTime = elapsedTime + 1.0;

			for (int i = 0; i < victimList.Count; ++i)
			{
				if (victimList[i].score <= 0)
				{
					victimList.Remove(victimList[i]);
				}
				else
				{
					victimList[i].score -= 5;

					List<BattleUnit> generalList = player.GetGeneralList();
					for (int j = 0; j < generalList.Count; ++j)
					{
						if (generalList[j].Target != null)
							continue;
						if (generalList[j].State != BattleUnit.eState.Idle)
							continue;

						generalList[j].RequestPathFind(victimList[i].pos, true);
						break;
					}
				}
			}
		}

		/// <summary>
		/// Nearest live resource deco to the pivot, measured by Manhattan distance; returns null
		/// when none is live.
		/// </summary>
		BattleUnit GetNearRicePos(Vector3d pivotPos)
		{
			List<BattleUnit> riceList = player.BattleRoom.GetDecoUnitList();

			BattleUnit selObj = null;
			double selDist = 1000000.0;
			for (int i = 0; i < riceList.Count; ++i)
			{
				BattleUnit sceneObj = riceList[i];
				if (GameDef.IsTargetLive(sceneObj))
				{
					if (GameDef.IsResourceObject(sceneObj.Kind))
					{
						double curDist = NkArithmeticD.Distance2DFromVec3_Manhattan(sceneObj.CenterPos, pivotPos);
						if (curDist < selDist)
						{
							selDist = curDist;
							selObj = sceneObj;
						}
					}
				}
			}

			return selObj;
		}

		/// <summary>
		/// Picks a live soldier far from the start location by squared distance. A candidate that
		/// is farther, or within 3 of the current best, replaces the pick on a roll above 50 or
		/// when nothing is picked yet. The stored distance becomes the new pick's, so near-ties are
		/// settled randomly.
		/// </summary>
		private BattleUnit GetFarUnitPos()
		{
			List<BattleUnit> soldierList = player.BattleRoom.GetUserUnitList(player.uid);

			BattleUnit willMove = null;
			double farSqrMagnitude = 0;

			for (int i = 0; i < soldierList.Count; ++i)
			{
				//! don't considering dead people
				if (soldierList[i].Dead == true)
					continue;

				if (GameDef.IsSoldier(soldierList[i].Kind) == false)
					continue;

				double deltaX = (soldierList[i].CenterPos.x - player.startLocation.x);
				double deltaZ = (soldierList[i].CenterPos.z - player.startLocation.y);
				double curSqrMagnitude = (deltaX * deltaX) + (deltaZ * deltaZ);

				if (curSqrMagnitude > farSqrMagnitude || Mathd.Abs(curSqrMagnitude - farSqrMagnitude) < 3.0)
				{
					if (this.player.BattleRoom.simRandom.Range(0, 100) > 50 || willMove == null)
					{
						farSqrMagnitude = curSqrMagnitude;
						willMove = soldierList[i];
					}
				}
			}

			return willMove;
		}

		private BattleUnit GetRandomUnit()
		{
			List<BattleUnit> soldierList = player.BattleRoom.GetUserUnitList(player.uid);
			// Picks from every unit the room lists for this player, with index bounds 0 and Count
			// - 1 passed to Range.
			int randomIdx = this.player.BattleRoom.simRandom.Range(0, soldierList.Count - 1);

			BattleUnit willMove = soldierList[randomIdx];
			return willMove;
		}

		/// <summary>
		/// Returns a point 15 units from the palace toward the map centre along its path. The first
		/// path point more than 14 units from the palace sets the direction. Example: palace at
		/// (0,0,0) and path point (30,0,40) give direction (0.6,0,0.8) and result (9,0,12). A dead
		/// palace returns the map centre itself.
		/// </summary>
		private Vector3d GetHomeFowardPos()
		{
			int mapCenterX;
			int mapCenterZ;
			player.BattleRoom.CellManager.GetMapCenter(out mapCenterX, out mapCenterZ);

			Vector3d tmpVecter = new Vector3d(mapCenterX, 0f, mapCenterZ);
			BattleUnit palace = player.playerPalace;
			if(GameDef.IsTargetDead(palace))
				return tmpVecter;

			// Fills palace.targetPath toward the centre; if no point lies beyond 14 units, the
			// centre is used as the direction.
			palace.GetTargetPath(tmpVecter);

			for (int i = 0; i < palace.targetPath.Count; i++)
			{
				double distance = NkArithmeticD.Distance2DFromVec3(palace.CenterPos, palace.targetPath[i]);
				if (distance > 14)
				{
					tmpVecter = palace.targetPath[i];
					break;
				}
			}

			Vector3d tmpDir = tmpVecter;
			tmpDir = (tmpDir - player.playerPalace.CenterPos).normalized * 15 + player.playerPalace.CenterPos;

			return tmpDir;
		}

		/// <summary>
		/// Chooses the search origin for a queued building by its area type and sets blockFunc.
		/// Both outputs start at -1 and stay there when a type finds nothing; an ERROR type or a
		/// farm with no resource also leaves them at -1, so CpuMakeBuilding drops the entry.
		/// </summary>
		private void GetBuildingTargetPos(makeBuilding build, out int targetPosX, out int targetPosY)
		{
			targetPosX = -1;
			targetPosY = -1;

			//! 자원관계는 targetPos를 재설정 해준다.
			if (GameDef.IsResourceFarm(build.buildingKind))
			{
				Vector3d vect = new Vector3d(player.startLocation.x, 0, player.startLocation.y);
				if (build.buildType == eMakeAreaType.MULTI)
				{
					vect = new Vector3d(build.targetPosX, 0, build.targetPosY);
				}

				BattleUnit bu = GetNearRicePos(vect);
				if (GameDef.IsTargetLive(bu))
				{
					build.targetPosX = (int)bu.CenterPos.x;
					build.targetPosY = (int)bu.CenterPos.z;
				}
				else
				{
					build.targetPosX = -1;
					build.targetPosY = -1;
					return;
				}

				build.buildType = eMakeAreaType.RICE;
			}

			if (build.buildType == eMakeAreaType.HOME)
			{
				targetPosX = (int)player.startLocation.x;
				targetPosY = (int)player.startLocation.y;

				blockFunc = player.BattleRoom.CellManager.IsBlockCell;
			}
			else if (build.buildType == eMakeAreaType.FOWARD)
			{
				//! 최적의 위치를 리턴한다
				BattleUnit bu = this.GetFarUnitPos();
				if (bu != null)
				{
					targetPosX = (int)bu.CenterPos.x;
					targetPosY = (int)bu.CenterPos.z;
				}

				blockFunc = player.BattleRoom.CellManager.IsBlockCell;
			}
			else if (build.buildType == eMakeAreaType.RANDOM)
			{
				BattleUnit bu = this.GetRandomUnit();
				if (bu != null)
				{
					targetPosX = (int)bu.CenterPos.x;
					targetPosY = (int)bu.CenterPos.z;
				}

				blockFunc = player.BattleRoom.CellManager.IsBlockCell;
			}
			else if (build.buildType == eMakeAreaType.HOMEFOWARD)
			{
				//! 홈과 전방에 사이쯤
				Vector3d pos = GetHomeFowardPos();

				targetPosX = (int)pos.x;
				targetPosY = (int)pos.z;

				blockFunc = player.BattleRoom.CellManager.IsBlockCell;
			}
			else if (build.buildType == eMakeAreaType.CENTER)
			{
				player.BattleRoom.CellManager.GetMapCenter(out targetPosX, out targetPosY);
				blockFunc = player.BattleRoom.CellManager.IsBlockCell;
			}
			else if (build.buildType == eMakeAreaType.MULTI)
			{
				targetPosX = build.targetPosX;
				targetPosY = build.targetPosY;

				blockFunc = player.BattleRoom.CellManager.IsBlockCell;
			}
			else if (build.buildType == eMakeAreaType.RICE)
			{
				// Snaps the target onto a live deco unit, keeping each one for which
				// SyncData.IsT1OverT2 accepts the stored distance over the new distance.
				List<BattleUnit> decoList = player.BattleRoom.GetDecoUnitList();

				targetPosX = build.targetPosX;
				targetPosY = build.targetPosY;
				blockFunc = player.BattleRoom.CellManager.IsBlockCell;

				Vector3d pivotPos = new Vector3d(targetPosX, 0f, targetPosY);
				double distance = 10000000.0;

				for (int i = 0; i < decoList.Count; ++i)
				{
					if (GameDef.IsTargetDead(decoList[i]))
						continue;

					double curDistance = NkArithmeticD.Distance2DFromVec3(pivotPos, decoList[i].Pos);
					if (SyncData.IsT1OverT2(distance, curDistance))
					{
						distance = curDistance;
						targetPosX = (int)decoList[i].Pos.x;
						targetPosY = (int)decoList[i].Pos.z;
					}
				}
			}
		}

		/// <summary>
		/// After the aggro window set by ATTACK_TARGET or ATTACK_ALL has passed, resets the
		/// player's aggro to 0 on every Update.
		/// </summary>
		private void CpuAttack()
		{
			if (attackTime > elapsedTime)
				return;

			player.cpuAttackAggro = 0;
		}

		/// <summary>
		/// Scores every live expansion spot and appends it to multiList, which is then sorted
		/// ascending so the best score ends up last. The base score is 5 per resource. Each
		/// qualifying building within Dist_PivotArea of the spot, across all listed players, costs
		/// 50. Nearness to this player's start adds and nearness to enemy starts subtracts. Results
		/// are appended to whatever the list already holds.
		/// </summary>
		private void CpuMultiCheck()
		{
			List<SimBattleRoom.MultiPos> multiPos = player.BattleRoom.GetMultiPos();
			List<long> targetIdList = player.BattleRoom.GetPlayerIdList();
			// Id -1 is removed so that only real players are scored against.
			targetIdList.Remove(-1);

			int cnt = 0;
			int i = 0;
			int j = 0;

			for (cnt = 0; cnt < multiPos.Count; ++cnt)
			{
				if (GameDef.IsTargetDead(multiPos[cnt].rice))
					continue;

				double distance;
				int score = multiPos[cnt].riceCnt * 5;

				//! 방해
				for (j = 0; j < targetIdList.Count; ++j)
				{
					List<BattleUnit> bl = player.BattleRoom.GetPlayer(targetIdList[j]).GetBuildingList();
					for (i = 0; i < bl.Count; ++i)
					{
						// Units whose type is not Building are skipped unless they are dead.
						if (bl[i].UnitType != GameDef.eUnitType.Building && !bl[i].Dead)
							continue;
						distance = NkArithmeticD.Distance2DFromVec3(bl[i].CenterPos, multiPos[cnt].pos);
						if (distance < Dist_PivotArea)
						{
							score -= 50;
						}
					}
				}

				//! 건축자소 중심에서 떨어진정도, 시간적 가까움, 우리 건물이 앞이면 유리
				double height = player.BattleRoom.NavService.GetSize();
				// Uses the map diagonal, truncated: a nav size of 100 gives sqrt(20000) ≈ 141.4,
				// stored as 141.
				height = (int)Mathd.Sqrt(height * height + height * height);

				distance = Vector2d.Distance(player.startLocation, new Vector2d(multiPos[cnt].pos.x, multiPos[cnt].pos.z));
				// Example: diagonal 141, two players, own start 41 away gives (141 - 41) × 2 / 2 =
				// +100.
				score += (int)((height - distance) * targetIdList.Count / 2);

				for (j = 0; j < targetIdList.Count; ++j)
				{
					BattlePlayer obj = player.BattleRoom.GetPlayer(targetIdList[j]);
					if (obj.teamID == player.teamID)
						continue;

					// Example: an enemy start 121 away subtracts 141 - 121 = 20; closer enemies
					// subtract more.
					distance = Vector2d.Distance(obj.startLocation, new Vector2d(multiPos[cnt].pos.x, multiPos[cnt].pos.z));
					score -= (int)(height - distance);
				}

				MultiPoint multiPoint = new MultiPoint();
				multiPoint.pos = multiPos[cnt].pos;
				multiPoint.score = score;
				multiList.Add(multiPoint);
			}

			if (multiList.Count > 0)
			{
				multiList.Sort();
			}
		}

		/// <summary>
		/// Every 3.2 s, compares planned capacity with used space. Planned capacity is current max
		/// capacity plus farm capacity per queued kind 0 and palace capacity per queued kind 15.
		/// When spare capacity is at or below extra_capacity and still under the player's
		/// MaxCapacity, one farm is queued at HOME. Example: used 48, planned 50, threshold 2 gives
		/// spare 2, so a farm is queued. Since queued farms count toward the plan, the next pass
		/// sees more spare.
		/// </summary>
		private void CpuAutoFarm()
		{
			if ((lastAutoFarmTime + 3.2f) > elapsedTime)
				return;

			lastAutoFarmTime = elapsedTime;

			NrTablePVPFarm farm = NrTSingleton<TablePVPFarm>.Instance.Get();
			int totalUnitSpace = player.GetTotalUnitSpace();
			int totalMaxCapacity = player.GetTotalMaxCapacity();
			for (int i = 0; i < makeBuildingList.Count; i++)
			{
				if (makeBuildingList[i].buildingKind == 0)
					totalMaxCapacity += farm.Farm_Capacity;
				else if (makeBuildingList[i].buildingKind == 15)
					totalMaxCapacity += farm.Palace_Capacity;
			}

			if (totalMaxCapacity - totalUnitSpace <= extra_capacity && totalMaxCapacity < player.MaxCapacity)
			{
				makeBuilding make = new makeBuilding(0, 1, eMakeAreaType.HOME);
				makeBuildingList.Add(make);
			}
		}

		/// <summary>
		/// Every 2.7 s, tops up each MINIMUM entry. A capaNum below 1 is a target share of max
		/// capacity, counting the next unit; otherwise it is a head count of existing plus waiting
		/// units. Example: target 0.25, max 200, 9 units of space 4 gives (9+1)×4/200 = 0.2, still
		/// under target, so one more is ordered. Kinds of unit type 3 are queued as buildings;
		/// others go through CpuMakeUnitCheck with a rate of 100.
		/// </summary>
		private void CpuMinimum()
		{
			if ((lastMinimumTime + 2.7f) > elapsedTime)
				return;

			lastMinimumTime = elapsedTime;

			for (int i = 0; i < minimumUnitList.Count; ++i)
			{
				NrUnitInfoType infoType = NrTSingleton<TableUnitInfo>.Instance.GetInfoType(player.BattleRoom.Type);
				NrUnitInfo makeUnitInfo = NrTSingleton<TableUnitInfo>.Instance.Get(minimumUnitList[i].unitKind, infoType);

				//! 정지하지 않음.
				bool stop = false;
				if (minimumUnitList[i].capaNum < 1)
				{
					double maxCapa = player.GetMaxCapacity();
					double curCapa = (player.GetUnitCount(minimumUnitList[i].unitKind) + player.GetWaitUnitCount(minimumUnitList[i].unitKind) + 1) * makeUnitInfo.Space; //! +1은 다음에 만들 유닛도 포함해서 계산
					curCapa /= maxCapa;

					if (curCapa >= minimumUnitList[i].capaNum)
						stop = true;
				}
				else
				{
					int currentN = player.GetUnitCount(minimumUnitList[i].unitKind) + player.GetWaitUnitCount(minimumUnitList[i].unitKind);
					if (currentN >= minimumUnitList[i].capaNum)
						stop = true;
				}

				if (stop)
				{
					continue;
				}

				//! 유닛 생산 건물을 건설하라.
				if (makeUnitInfo.Type == 3)
				{
					makeBuilding make = new makeBuilding(minimumUnitList[i].unitKind, 2, eMakeAreaType.HOME);
					makeBuildingList.Add(make);
				}
				//! 유닛 생산 건물을 건설하라.
				else
				{
					//! 혹시 파괴되서 없으면 건설 예약해놓는다.
					CpuMakeUnitCheck(minimumUnitList[i].unitKind, minimumUnitList[i].requireKind, 100);
				}
			}
		}

		/// <summary>
		/// Every 2 s, works the upgrade queue. A missing required building is queued for
		/// construction first. Per-building techs pick and cache the highest-extraValue building of
		/// the required kind that lacks the tech, queue missing prerequisite techs on it, then
		/// start the tech there. Common techs need money and a finished prerequisite, then start on
		/// the first free live building of the required kind. A started entry moves to
		/// upgradingList and leaves upgradeList.
		/// </summary>
		private void CpuUpgrade()
		{
			if (upgradeList.Count == 0)
				return;

			if ((lastUpgradeTime + 2f) > elapsedTime)
				return;

			lastUpgradeTime = elapsedTime;

			for (int i = 0; i < upgradeList.Count; ++i)
			{
				NrPvpTech techInfo = NrTSingleton<TablePvpTech>.Instance.Get(upgradeList[i].techKind, player.BattleRoom.Type);

				//! 요구빌딩이 필요한데 없으면.
				if (techInfo.require_building_kind > 0 && player.GetUnitCount(techInfo.require_building_kind) == 0)
				{
					//! 혹시 파괴되서 없으면 건설 예약해놓는다.
					int j = 0;
					for (j = 0; j < makeBuildingList.Count; j++)
					{
						if (makeBuildingList[j].buildingKind == techInfo.require_building_kind)
							break;
					}

					if (j >= makeBuildingList.Count)
					{
						MAKEBUILDING(techInfo.require_building_kind, 1, eMakeAreaType.HOME);
					}
				}
				else
				{
					if (techInfo.upgrade_common == 0)
					{
						if (upgradeList[i].selBuilding == null)
						{
							BattleUnit willWorker = null;
							int maxLevel = -1;

							List<BattleUnit> buildingList = player.GetBuildingList();
							for (int j = 0; j < buildingList.Count; j++)
							{
								if (player.upgrade_time.ContainsKey((int)buildingList[j].ID))
								{
									if (player.upgrade_time[(int)buildingList[j].ID].ContainsKey(upgradeList[i].techKind))
										continue;
								}

								if (buildingList[j].Kind == techInfo.require_building_kind)
								{
									if (!buildingList[j].upgradeComplete.ContainsKey(upgradeList[i].techKind) ||
										buildingList[j].upgradeComplete[upgradeList[i].techKind] == false)
									{
										if (maxLevel < buildingList[j].extraValue)
										{
											maxLevel = buildingList[j].extraValue;
											willWorker = buildingList[j];
										}
									}
								}
							}

							//! RTS일 경우에는 업그레이드 건물이 있어야 하니, 업그레이드 건물이 없는경우는 무시
							if (GameDef.IsTargetDead(willWorker))
								continue;

							// The pick is cached in the entry, so later passes retry the same
							// building until it dies.
							upgradeList[i].selBuilding = willWorker;
						}

						//! RTS일 경우에는 업그레이드 건물이 있어야 하니, 업그레이드 건물이 없는경우는 무시
						if (GameDef.IsTargetDead(upgradeList[i].selBuilding))
							continue;

						BattleUnit upgrade = upgradeList[i].selBuilding;
						// A prerequisite not yet complete on this building is queued as its own
						// per-building upgrade, and this entry waits.
						if (techInfo.require_tech_kind > 0)
						{
							if (!upgrade.upgradeComplete.ContainsKey(techInfo.require_tech_kind))
							{
								this.UPGRADE(techInfo.require_tech_kind, upgrade);
								continue;
							}
							else
							{
								if (upgrade.upgradeComplete[techInfo.require_tech_kind] == false)
								{
									this.UPGRADE(techInfo.require_tech_kind, upgrade);
									continue;
								}
							}
						}

						//! 해당 건물의 타입의 이미 진행 중이면 안됨.
						if (player.upgrade_time.ContainsKey((int)upgrade.ID))
						{
							if (player.upgrade_time[(int)upgrade.ID].ContainsKey(upgradeList[i].techKind))
								continue;
						}

						//! 건물에서 유닛을 소환중이면 안됨
						if (upgrade.Barrack_MakeUnitTime >= 0.0)
							continue;

						if (!upgrade.upgradeComplete.ContainsKey(upgradeList[i].techKind))
						{
							player.BattleRoom.AddWaitUnit(upgrade.ID, upgradeList[i].techKind, 1, -1);
							upgradingList.Add(upgradeList[i]);
						}
						else
						{
							if (upgrade.upgradeComplete[upgradeList[i].techKind] == false)
							{
								player.BattleRoom.AddWaitUnit(upgrade.ID, upgradeList[i].techKind, 1, -1);
								upgradingList.Add(upgradeList[i]);
							}
						}

						// The entry leaves upgradeList even when the tech was already complete;
						// i-- keeps the loop on the element that moved into this slot.
						upgradeList.RemoveAt(i--);
					}
					else
					{
						if (player.upgrade_common.ContainsKey(upgradeList[i].techKind))
							continue;

						if (techInfo.upgrade_amount > 0 && techInfo.upgrade_amount > player.GetAmount())
							continue;

						//! 선행기술이 필요 할꺼에요?
						if (techInfo.require_tech_kind > 0)
						{
							if (!player.upgrade_IsComplete.ContainsKey(techInfo.require_tech_kind))
							{
								// Queues the prerequisite only if no entry for it is already
								// waiting in upgradeList.
								int findIdx = 0;
								for (findIdx = 0; findIdx < upgradeList.Count; findIdx++)
								{
									if (upgradeList[findIdx].techKind == techInfo.require_tech_kind)
										break;
								}

								if (findIdx == upgradeList.Count)
									this.UPGRADE(techInfo.require_tech_kind, null);

								continue;
							}

							if (player.upgrade_IsComplete[techInfo.require_tech_kind] == false)
							{
								int findIdx = 0;
								for (findIdx = 0; findIdx < upgradeList.Count; findIdx++)
								{
									if (upgradeList[findIdx].techKind == techInfo.require_tech_kind)
										break;
								}

								if (findIdx == upgradeList.Count)
									this.UPGRADE(techInfo.require_tech_kind, null);

								continue;
							}
						}

						List<BattleUnit> buildingList = player.GetBuildingList();
						for (int j = 0; j < buildingList.Count; j++)
						{
							if (buildingList[j].Kind != techInfo.require_building_kind)
								continue;

							//! 죽은놈은 안함.
							if (GameDef.IsTargetDead(buildingList[j]))
								continue;

							//! 해당 건물의 타입의 이미 진행 중이면 안됨.
							if (player.upgrade_time.ContainsKey((int)buildingList[j].ID))
							{
								if (player.upgrade_time[(int)buildingList[j].ID].ContainsKey(upgradeList[i].techKind))
									continue;
							}

							//! 건물에서 유닛을 소환중이면 안됨
							if (buildingList[j].Barrack_MakeUnitTime >= 0.0)
								continue;

							// Records the building on the entry so that CpuUpgradeComplete can
							// match it later.
							player.BattleRoom.AddWaitUnit(buildingList[j].ID, upgradeList[i].techKind, 1, -1);
							upgradeList[i].selBuilding = buildingList[j];
							upgradingList.Add(upgradeList[i]);
							upgradeList.RemoveAt(i--);
							break;
						}
					}
				}
			}
		}

		/// <summary>
		/// Called when an upgrade ends; drops upgradingList entries whose tech kind and building
		/// reference both match.
		/// </summary>
		public void CpuUpgradeComplete(int techKind, BattleUnit building)
		{
			for (int i = 0; i < upgradingList.Count; ++i)
			{
				if (upgradingList[i].techKind == techKind && upgradingList[i].selBuilding == building)
				{
					//! 업그레이드 리스트에서 제외
					upgradingList.RemoveAt(i);
				}
			}
		}

		/// <summary>
		/// Group move. It sends a random selection of generalNum generals, plus every unit of the
		/// four listed kinds, to the position. A zero position is the "no target" value from the
		/// position helpers and is ignored.
		/// </summary>
		public void GeneralMove(int generalNum, Vector3d _pos)
		{
			if (_pos == Vector3d.zero)
				return;

			List<BattleUnit> generalList = player.GetSelectRandomGeneral(generalNum);

			//! 첩자도 함께 이동시킨다.
			List<BattleUnit> unitList = player.GetUnitList();
			for (int i = 0; i < unitList.Count; i++)
			{
				if (unitList[i].Kind == 1027 ||	//! 늑대무리
					unitList[i].Kind == 1050 ||	//! 늑대우두머리
					unitList[i].Kind == 1028 ||	//! 첩자
					unitList[i].Kind == 1016)	//! 사법관
				{
					generalList.Add(unitList[i]);
				}
			}

			for (int i = 0; i < generalList.Count; i++)
			{
				GeneralMove(generalList[i], _pos);
			}

			// GeneralMove
			if (player.BattleRoom.simulator.FrameHashLogger.active)
			{
				string log = string.Format("[GeneralMove: UID:{0} MoveNum:{1} Pos:({2})]", player.uid, generalList.Count, _pos);
				player.BattleRoom.simulator.FrameHashLogger.Log(this.player.BattleRoom.SimFrame, player.BattleRoom.ElapsedTime, log);
			}
		}

		/// <summary>
		/// Only a unit that is neither linked to a vehicle nor riding one is stopped, pathed and
		/// offered a drop ship. targetingPosition is set in either case, which other routines read
		/// as "already has an order".
		/// </summary>
		public void GeneralMove(BattleUnit general, Vector3d _pos)
		{
			//! 범선에 태워보내려면 다른 명령 먼저 실행
			if (GameDef.IsTargetDead(general.vehicleTarget) == true &&
				GameDef.IsTargetDead(general.isGetOnVehicle) == true)
			{
				general.ResetCallSoldier();
				general.Stop();
				general.RequestPathFind(_pos, true);
				
				DropShipMove(general, _pos);
			}

			// 명령면 조건을 무조건 추가
			general.targetingPosition = _pos;
			general.lastTargetingPosition = _pos;
		}

		/// <summary>
		/// Calls the nearest idle drop ship of the player's nation for a live mover that has no
		/// live target, has not attacked in the last 4 s and is going at least 10 units. The call
		/// happens on a roll below dropshipRate. A ship qualifies only if it is live, has no aggro
		/// unit and has empty, non-null reserve and ride lists. Returns true when a ship was
		/// assigned.
		/// </summary>
		private bool DropShipMove(BattleUnit moveTarget, Vector3d _targetPos)
		{
			if (this.dropshipRate <= 0 || GameDef.IsTargetDead(moveTarget) ||
				GameDef.IsTargetLive(moveTarget.Target) || (moveTarget.lastAttackTime + 4.0) > this.elapsedTime)
			{
				return false;
			}

			//! 가까운 이동은 무시한다.
			double distance = NkArithmeticD.Distance2DFromVec3(moveTarget.Pos, _targetPos);
			if (distance < 10.0)
				return false;

			// The roll uses bounds 0 and 99; with dropshipRate 30, rolls under 30 call a ship.
			int rate = this.player.BattleRoom.simRandom.Range(0, 100 - 1);
			if (this.dropshipRate > rate)
			{
				//! 범선에게 호출명령
				int userDropkshipKind = GameDef.GetDropshipKind(this.player.Nation);
				List<BattleUnit> unitList = this.player.GetMechanicList();

				double min = 10000000.0;
				int minIdx = -1;
				for (int i = 0; i < unitList.Count; ++i)
				{
					if (unitList[i].Kind != userDropkshipKind)
						continue;

					if (GameDef.IsTargetDead(unitList[i]))
						continue;

					if (GameDef.IsTargetLive(unitList[i].targetAggroUnit) == true)
						continue;

					if (unitList[i].vehicleReserve == null || unitList[i].vehicleReserve.Count > 0)
						continue;
					if (unitList[i].vehicleRide == null || unitList[i].vehicleRide.Count > 0)
						continue;

					distance = NkArithmeticD.Distance2DFromVec3(moveTarget.Pos, unitList[i].Pos);
					if (min > distance)
					{
						minIdx = i;
						min = distance;
					}
				}

				if (minIdx >= 0)
				{
					unitList[minIdx].targetAggroUnit = moveTarget;
					unitList[minIdx].vehicleGetOffPos = _targetPos;
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Orders the first soldierNum fight-capable soldiers in list order; the count is of units,
		/// not space.
		/// </summary>
		public void SoldierMove(int soldierNum, Vector3d _pos)
		{
			List<BattleUnit> soldierList = player.GetSoldierList();
			for (int i = 0; i < soldierList.Count && soldierNum > 0; ++i)
			{
				if (GameDef.IsCanFightUnit(soldierList[i].Kind) == false)
					continue;

				soldierList[i].ResetCallSoldier();
				soldierList[i].Stop();
				soldierList[i].targetingPosition = _pos;
				soldierList[i].lastTargetingPosition = _pos;
				soldierList[i].RequestPathFind(_pos, true);
				soldierNum--;
			}
		}

		/// <summary>
		/// Every 5 s, sends home idle generals that are live, not casting, not NonMove and have no
		/// pending target. Their last stop, move and attack must all be more than autoReturn
		/// seconds ago, and they must be farther than Dist_PivotArea from the start. Example: with
		/// autoReturn 30, a last attack at 100 passes from elapsed 130.1 on. The destination is the
		/// start plus up to 10 units of random offset on each axis.
		/// </summary>
		private void CpuAutoReturn()
		{
			if (autoReturn == 0)
				return;

			//! 아직 배치 전이 아니라면 위치가 0이다.
			if (player.startLocation.x == 0)
				return;

			if (lastReturnTime > elapsedTime)
				return;

			lastReturnTime = elapsedTime + 5.0;

			List<BattleUnit> generalList = player.GetGeneralList();
			for (int i = 0; i < generalList.Count; i++)
			{
				BattleUnit general = generalList[i];

				if (GameDef.IsTargetLive(general) == false)
					continue;

				// 전투중이면 무시
				if (general.State != BattleUnit.eState.Idle)
					continue;

				if (general.Casting)
					continue;

				// 기본 움직임 안함이 있으면 무시
				if (general.NonMove)
					continue;

				// 마지막 정지후 N초 이상 지났는지 체크
				if (general.lastStopTime + autoReturn >= elapsedTime)
					continue;

				// 마지막 이동후 N초 이상 지났는지 체크
				if (general.lastMoveTime + autoReturn >= elapsedTime)
					continue;

				// 마지막 공격후 N초 이상 지났는지 체크
				if (general.lastAttackTime + autoReturn >= elapsedTime)
					continue;

				// 이동중이면 무시
				if (general.targetingPosition != Vector3d.zero)
					continue;

				// 거리가 가까우면 무시
				Vector3d pos = new Vector3d(player.startLocation.x, 0, player.startLocation.y);
				double distance = NkArithmeticD.Distance2DFromVec3(pos, general.CenterPos);
				if (distance <= Dist_PivotArea)
					continue;

				// 목적지는 반경 10미터 내로 랜덤 설정
				Vector3d newPos = pos;
				newPos.x += player.BattleRoom.simRandom.Range(-10f, 10f);
				newPos.z += player.BattleRoom.simRandom.Range(-10f, 10f);

				general.ResetCallSoldier();
				general.Stop();
				general.targetingPosition = Vector3d.zero;
				general.RequestPathFind(newPos, true);
			}
		}

		/// <summary>
		/// Every 5 s, checks whether the general count and total unit space meet the AUTO_ATTACK
		/// thresholds. When they do, the next check moves autoAttack_Time ahead, and either
		/// soldiers (with no generals required) or generals through the chosen attack option are
		/// sent. The 1000 passed to the attack routines is the number of generals requested from
		/// GetSelectRandomGeneral.
		/// </summary>
		private void CpuAutoAttack()
		{
			if (!autoAttack)
				return;

			if (lastAttackTime > elapsedTime)
				return;

			lastAttackTime = elapsedTime + 5.0;

			int generalCount = player.GetGeneralList().Count;
			int totalSpace = player.GetTotalUnitSpace();

			if (autoAttack_GeneralNum <= generalCount && autoAttack_UnitSpace <= totalSpace)
			{
				this.lastAttackTime = elapsedTime + autoAttack_Time;

				if (autoAttack_GeneralNum == 0)
				{
					Vector3d pos = GetAllRandomEnemyAttackPosition();
					SoldierMove(autoAttack_UnitSpace, pos);
				}
				else
				{
					if (autoAttack_Option == 0)
					{
						ATTACK_HOME(1000);
					}
					else if (autoAttack_Option == 1)
					{
						ATTACK_WEEK(1000);
					}
					else if (autoAttack_Option == 2)
					{
						ATTACK_WEEKPLAYER(1000);
					}
					else
						ATTACK_RANDOM(1000);
				}
			}
		}

		/// <summary>
		/// Picks a random enemy player, then a random building of kind 15, 0 or 46 among theirs.
		/// </summary>
		public Vector3d GetAllRandomEnemyAttackPosition()
		{
			List<BattlePlayer> moveTargetList = player.GetEnemyPlayerList();
			if (moveTargetList.Count == 0)
				return Vector3d.zero;

			//! 적 대상을 랜덤하게 골라서 가장 가까운 본진영 보루 또는 사령관부 또는 보물단지 방향으로 이동
			int idxRandom = player.BattleRoom.simRandom.Range(0, moveTargetList.Count - 1);
			List<BattleUnit> buildingList = moveTargetList[idxRandom].GetBuildingList();

			List<Vector3d> posList = new List<Vector3d>();
			for (int i = 0; i < buildingList.Count; i++)
			{
				// Kinds 15, 0 and 46 are the buildings used as targets. If the enemy has none, zero
				// is returned.
				if (buildingList[i].Kind == 15 || buildingList[i].Kind == 0 || buildingList[i].Kind == 46)
					posList.Add(buildingList[i].CenterPos);
			}

			if (posList.Count == 0)
				return Vector3d.zero;

			idxRandom = player.BattleRoom.simRandom.Range(0, posList.Count - 1);
			return posList[idxRandom];
		}

		/// <summary>
		/// Same building filter as GetAllRandomEnemyAttackPosition but for a given enemy; returns
		/// zero when that enemy has none.
		/// </summary>
		public Vector3d GetRandomEnemyAttackPosition(BattlePlayer enemyPlayer)
		{
			//! 적 군에서 본진영 보루 또는 사령관부 또는 보물단지 방향으로 이동
			List<BattleUnit> buildingList = enemyPlayer.GetBuildingList();

			List<Vector3d> posList = new List<Vector3d>();
			for (int i = 0; i < buildingList.Count; i++)
			{
				if (buildingList[i].Kind == 15 || buildingList[i].Kind == 0 || buildingList[i].Kind == 46)
					posList.Add(buildingList[i].CenterPos);
			}

			if (posList.Count == 0)
				return Vector3d.zero;

			int idxRandom = player.BattleRoom.simRandom.Range(0, posList.Count - 1);
			return posList[idxRandom];
		}

		/// <summary>
		/// Returns the key building of kinds 15, 0 or 46 with the least defence around it. Defence
		/// counts the enemy team's units returned for radius 6: 10 per general, 4 per mechanic, 1
		/// per soldier, 8 per defence tower, using the first matching rule. Example: one general
		/// and three soldiers score 13. Ties keep the earlier building, and no key building gives
		/// zero.
		/// </summary>
		public Vector3d GetWeekEnemyAttackPosition(BattlePlayer enemyPlayer)
		{
			//! 적 군에서 유닛 수가 가장 적은 보루를 찾아본다.
			List<BattleUnit> buildingList = enemyPlayer.GetBuildingList();
			int minForceCount = 100000000;
			Vector3d minPosition = Vector3d.zero;
			for (int i = 0; i < buildingList.Count; i++)
			{
				if (buildingList[i].Kind == 15 || buildingList[i].Kind == 0 || buildingList[i].Kind == 46)
				{
					List<BattleUnit> sectorUnitList = player.BattleRoom.GetUnitInDivideDist(buildingList[i].CenterPos, 6);
					int forceCount = 0;

					for (int j = 0; j < sectorUnitList.Count; j++)
					{
						BattleUnit bu = sectorUnitList[j];

						if (bu.TeamID == enemyPlayer.teamID)
						{
							if (bu.UnitType == GameDef.eUnitType.General)
							{
								forceCount += 10;
							}
							else if (bu.UnitType == GameDef.eUnitType.Mechanic)
							{
								forceCount += 4;
							}
							else if (bu.UnitType == GameDef.eUnitType.Soldier)
							{
								forceCount++;
							}
							else if (GameDef.IsDefenseTower(bu.Kind))
							{
								forceCount += 8;
							}
						}
					}

					if (minForceCount > forceCount)
					{
						minForceCount = forceCount;
						minPosition = buildingList[i].CenterPos;
					}
				}
			}

			return minPosition;
		}

		/// <summary>
		/// Every 5 s, demolishes kind 46 and kind 0 buildings that are finished and whose linked
		/// units are all dead. A building with an empty link list is kept.
		/// </summary>
		private void CpuAutoDemolish()
		{
			if (!autoDemolish)
				return;

			if (lastDemolishTime > elapsedTime)
				return;

			lastDemolishTime = elapsedTime + 5.0;

			List<BattleUnit> buildingList = player.GetBuildingList();
			for (int i = 0; i < buildingList.Count; i++)
			{
				BattleUnit building = buildingList[i];
				if (GameDef.IsTargetDead(building))
					continue;

				if (building.Kind == 46 || building.Kind == 0)
				{
					//! 건설중은 무시
					if (building.State == BattleUnit.eState.Build)
						continue;

					//! 목표 Unit이 없으면 무시
					int cntUnit = 0;
					for (cntUnit = 0; cntUnit < building.linkUnitList.Count; ++cntUnit)
					{
						if(GameDef.IsTargetLive(building.linkUnitList[cntUnit]))
							break;
					}
					if (cntUnit == building.linkUnitList.Count && building.linkUnitList.Count > 0)
					{
						CpuDemolish(building.ID);
					}
				}
			}
		}

		/// <summary>
		/// Schedules removal of a building. The cast binds to info.Value before the multiplication,
		/// so a value of 2.5 s becomes 2 × SIMULATOR_FPS frames after the current one; a missing
		/// constant skips the demolish.
		/// </summary>
		private void CpuDemolish(int targetID)
		{
			NrBattleConstant info = NrTSingleton<TableBattleConstant>.Instance.Get("PVP_DEMOLISH_TIME");
			if (info == null)
				return;

			int SimFrmae = (int)info.Value * GameDef.SIMULATOR_FPS + player.BattleRoom.SimFrame;
			player.BattleRoom.simulator.EnqueLogicMessage(new SimMsgBuildRemove(player.BattleRoom.SimFrame + 2, 0, SimFrmae, targetID));
		}

		private void CpuSpecialUpdate()
		{
		}

		/// <summary>
		/// Answers whether a unit may cast: dead units may not, kind 1011 follows Ai_CpuGeneral004,
		/// kind 15 follows the SPECIAL_PALACE flag, and any other unit may.
		/// </summary>
		public bool CpuMagicCheckCallBack(BattleUnit _unit)
		{
			if (GameDef.IsTargetDead(_unit))
				return false;

			if (_unit.Kind == 1011)
			{
				return Ai_CpuGeneral004(_unit);
			}
			else if (_unit.Kind == 15)
			{
				return Ai_CpuPalace();
			}

			return true;
		}

		/// <summary>
		/// Re-rolls at most every 5 s, and only for a live general with a soldier list that has not
		/// attacked for 3 s. The roll uses bounds 1 and 10000 against the rate slot for its soldier
		/// count. Example: with the defaults, 4 soldiers give rate 2000, so a roll of 2000 or less
		/// allows casting. Between rolls the previous answer is returned.
		/// </summary>
		private bool Ai_CpuGeneral004(BattleUnit _general)
		{
			if (_general.Kind != 1011)
				return false;

			if (SyncData.IsT1OverT2(elapsedTime, aiSpecial_general004_lastTime))
			{
				// The window moves before the liveness and attack checks, so a skipped roll still
				// waits 5 s.
				aiSpecial_general004_lastTime = elapsedTime + 5.0;
				if (GameDef.IsTargetLive(_general))
				{
					if (_general.generalSoldiers != null)
					{
						int cnt = _general.generalSoldiers.Count;
						if (SyncData.IsT1OverT2(elapsedTime, _general.lastAttackTime + 3.0))
						{
							if (cnt >= aiSpecial_general004_Rate.Length)
							{
								cnt = aiSpecial_general004_Rate.Length - 1;
							}

							int rate = player.BattleRoom.simRandom.Range(1, 10000);
							if (aiSpecial_general004_Rate[cnt] >= rate)
							{
								aiSpecial_general004 = true;
							}
							else
							{
								aiSpecial_general004 = false;
							}
						}
					}
				}
			}

			return aiSpecial_general004;
		}

		private bool Ai_CpuPalace()
		{
			if (aiSpecial_palace)
			{
				return true;
			}

			return false;
		}

		//! 아무것도 안함
		void NONE(string param)
		{
		}

		//! 돈 지급
		void AMOUNT_ADD(string param)
		{
			// Parameter is a plain integer amount; text that is not an integer throws, and the
			// exception surfaces through the reflective Invoke.
			int a = int.Parse(param);
			player.AddAmount(a);
		}

		private eMakeAreaType GetMakeAreaType(string _param)
		{
			// Maps the table's area codes to placement types; any other code returns ERROR.
			if(_param == "H")
			{
				return eMakeAreaType.HOME;
			}
			else if(_param == "HF")
			{
				return eMakeAreaType.HOMEFOWARD;
			}
			else if (_param == "R")
			{
				return eMakeAreaType.RANDOM;
			}
			else if (_param == "F")
			{
				return eMakeAreaType.FOWARD;
			}
			else if (_param == "C")
			{
				return eMakeAreaType.CENTER;
			}
			else if (_param == "M")
			{
				return eMakeAreaType.MULTI;
			}

			return eMakeAreaType.ERROR;
		}

		//! 건물설치
		void MAKEBUILDING(string param)
		{
			// Parameter is "kind/space/area", for example "20/1/H". An unknown area is logged but
			// still queued; GetBuildingTargetPos yields -1 for it, so the entry is dropped when
			// CpuMakeBuilding reaches it.
			string[] temp = param.Split('/');
			eMakeAreaType areaType = GetMakeAreaType(temp[2]);
			if(areaType == eMakeAreaType.ERROR)
				MPLOG.LogError("파라미터 값이 잘못 넘어왔습니다. " + temp[2]);

			MAKEBUILDING(int.Parse(temp[0]), int.Parse(temp[1]), areaType);
		}

		//! 건물설치
		public void MAKEBUILDING(int buildingKind, int buildSpace, eMakeAreaType buildType)
		{
			// Kinds below 0 or at 1000000 and above are ignored; anything else is appended even if
			// the same kind is already queued.
			if (buildingKind < 0)
				return;

			if (buildingKind >= 1000000)
				return;

			makeBuilding makeB = new makeBuilding(buildingKind, buildSpace, buildType);
			makeBuildingList.Add(makeB);
		}

		//! 타겟 공격
		void ATTACK_TARGET(string param)
		{
			// Parameter is the aggro window length in seconds.
			ATTACK_TARGET(double.Parse(param, CultureInfo.InvariantCulture));
		}

		//! 타겟 공격
		public void ATTACK_TARGET(double attackTime)
		{
			// Aggro 1000 holds until elapsedTime passes the window end, after which CpuAttack
			// clears it.
			player.cpuAttackAggro = 1000;
			this.attackTime = elapsedTime + attackTime;
		}

		//! 전체 공격
		void ATTACK_ALL(string param)
		{
			ATTACK_ALL(double.Parse(param, CultureInfo.InvariantCulture));
		}

		/// <summary>
		/// Same window as ATTACK_TARGET but with aggro 2000.
		/// </summary>
		public void ATTACK_ALL(double attackTime)
		{
			player.cpuAttackAggro = 2000;
			this.attackTime = this.elapsedTime + attackTime;
		}

		/// <summary>
		/// Parameter is the number of generals to send.
		/// </summary>
		void ATTACK_HOME(string param)
		{
			ATTACK_HOME(int.Parse(param));
		}

		/// <summary>
		/// Sends generals to a random palace (kind 15) of a random enemy; nothing moves when the
		/// chosen enemy has no palace.
		/// </summary>
		public void ATTACK_HOME(int unitNum)
		{
			if (unitNum == 0)
				return;

			List<BattlePlayer> moveTargetList = player.GetEnemyPlayerList();
			if (moveTargetList.Count == 0)
				return;

			//! 적 대상을 랜덤하게 골라서 가장 가까운 본진영 사령관으로 이동
			int idxRandom = player.BattleRoom.simRandom.Range(0, moveTargetList.Count - 1);
			List<BattleUnit> buildingList = moveTargetList[idxRandom].GetBuildingList();

			List<Vector3d> palacePosList = new List<Vector3d>();
			for (int i = 0; i < buildingList.Count; i++)
			{
				if (buildingList[i].Kind == 15) //! 15가 사령관 15/16/17
				{
					palacePosList.Add(buildingList[i].CenterPos);
				}
			}

			if (palacePosList.Count > 0)
			{
				idxRandom = player.BattleRoom.simRandom.Range(0, palacePosList.Count - 1);
				GeneralMove(unitNum, palacePosList[idxRandom]);
			}
		}

		void ATTACK_WEEK(string param)
		{
			ATTACK_WEEK(int.Parse(param));
		}

		/// <summary>
		/// Targets the enemy with the smallest total unit space plus 10 per general, and then that
		/// enemy's least defended key building. Example: space 40 and 2 generals give 60. Ties keep
		/// the earlier enemy.
		/// </summary>
		public void ATTACK_WEEK(int unitNum)
		{
			if (unitNum == 0)
				return;

			List<BattlePlayer> moveTargetList = player.GetEnemyPlayerList();
			if (moveTargetList.Count == 0)
				return;

			//! 적 군에서 유닛 수 가장 작은 놈을 찾아서 이동 명령
			BattlePlayer selPlayer = null;
			int minForceCount = 100000000;
			for (int i = 0; i < moveTargetList.Count; i++)
			{
				int totalSpace = moveTargetList[i].GetTotalUnitSpace();
				totalSpace += moveTargetList[i].GetGeneralList().Count * 10;
				if (minForceCount > totalSpace)
				{
					minForceCount = totalSpace;
					selPlayer = moveTargetList[i];
				}
			}

			if (selPlayer != null)
			{
				Vector3d tagetPos = GetWeekEnemyAttackPosition(selPlayer);
				GeneralMove(unitNum, tagetPos);
			}
		}

		void ATTACK_WEEKPLAYER(string param)
		{
			ATTACK_WEEKPLAYER(int.Parse(param));
		}

		/// <summary>
		/// Same choice of the weakest enemy as ATTACK_WEEK, but moves to a random key building of
		/// that enemy.
		/// </summary>
		public void ATTACK_WEEKPLAYER(int unitNum)
		{
			if (unitNum == 0)
				return;

			List<BattlePlayer> moveTargetList = player.GetEnemyPlayerList();
			if (moveTargetList.Count == 0)
				return;

			//! 적 군에서 유닛 수 가장 작은 놈을 찾아서 이동 명령
			BattlePlayer selPlayer = null;
			int minForceCount = 100000000;
			for (int i = 0; i < moveTargetList.Count; i++)
			{
				int totalSpace = moveTargetList[i].GetTotalUnitSpace();
				totalSpace += moveTargetList[i].GetGeneralList().Count * 10;
				if (minForceCount > totalSpace)
				{
					minForceCount = totalSpace;
					selPlayer = moveTargetList[i];
				}
			}

			if (selPlayer != null)
			{
				Vector3d tagetPos = GetRandomEnemyAttackPosition(selPlayer);
				GeneralMove(unitNum, tagetPos);
			}
		}

		void ATTACK_RANDOM(string param)
		{
			ATTACK_RANDOM(int.Parse(param));
		}

		/// <summary>
		/// Moves only when some enemy has a key building.
		/// </summary>
		public void ATTACK_RANDOM(int unitNum)
		{
			if (unitNum == 0)
				return;

			Vector3d tagetPos = GetAllRandomEnemyAttackPosition();
			if (tagetPos != Vector3d.zero)
				GeneralMove(unitNum, tagetPos);
		}

		/// <summary>
		/// Parameter is "generals/space/option/seconds", for example "2/30/1/60".
		/// </summary>
		void AUTO_ATTACK(string param)
		{
			string[] temp = param.Split('/');
			AUTO_ATTACK(int.Parse(temp[0]), int.Parse(temp[1]), int.Parse(temp[2]), double.Parse(temp[3], CultureInfo.InvariantCulture));
		}

		/// <summary>
		/// A zero general count or zero space turns auto attack off and leaves the previous
		/// thresholds in place.
		/// </summary>
		public void AUTO_ATTACK(int generalNum, int unitSpace, int option, double time)
		{
			//! for pvp
			if (generalNum == 0 || unitSpace == 0)
			{
				this.autoAttack = false;
			}
			else
			{
				this.autoAttack = true;
				autoAttack_GeneralNum = generalNum;
				autoAttack_UnitSpace = unitSpace;
				autoAttack_Option = option;
				autoAttack_Time = time;
			}
		}

		void AUTO_RETURN(string param)
		{
			AUTO_RETURN(int.Parse(param));
		}

		/// <summary>
		/// Sets the idle time in seconds used by CpuAutoReturn; 0 disables it.
		/// </summary>
		public void AUTO_RETURN(int usage)
		{
			autoReturn = usage;
		}

		/// <summary>
		/// Stores the building-set string for MULTI(); "0" or an empty string turns auto expansion
		/// off.
		/// </summary>
		void AUTO_MULTI(string param)
		{
			autoMultiParam = param;
			if(param == "0" || param == string.Empty)
			{
				autoMulti = false;
				return;
			}
			autoMulti = true;
		}

		void MOVE_HOME(string param)
		{
			MOVE_HOME(int.Parse(param));
		}

		/// <summary>
		/// Sends generals to a random point within 10 units of the start location on each axis.
		/// </summary>
		public void MOVE_HOME(int unitNum)
		{
			if (unitNum == 0)
				return;

			Vector3d pos = new Vector3d(player.startLocation.x, 0, player.startLocation.y);
			pos.x += player.BattleRoom.simRandom.Range(-10f, 10f);
			pos.z += player.BattleRoom.simRandom.Range(-10f, 10f);

			GeneralMove(unitNum, pos);
		}

		void MOVE_MULTI(string param)
		{
			MOVE_MULTI(int.Parse(param));
		}

		/// <summary>
		/// The local multiList shadows the candidate field, which stays untouched; generals go to a
		/// random expansion spot of the room.
		/// </summary>
		public void MOVE_MULTI(int unitNum)
		{
			if(unitNum == 0)
				return;

			List<SimBattleRoom.MultiPos> multiList = player.BattleRoom.GetMultiPos();
			if (multiList.Count <= 0)
				return;

			//! 랜덤한 포인트로 이동
			int randomIdx = player.BattleRoom.simRandom.Range(0, multiList.Count - 1);

			GeneralMove(unitNum, multiList[randomIdx].pos);
		}

		//! 생산할 유닛(건물 kind / 유닛 kind / 생산 간격 / 성공 확률)
		void BUY_UNIT(string param)
		{
			// Parameter is "building/unit/interval/rate". Orders are keyed by unit kind, so a
			// later BUY_UNIT for the same unit replaces the earlier one and resets its timer.
			string[] temp = param.Split('/');
			MakeUnit val = new MakeUnit(int.Parse(temp[0]), int.Parse(temp[1]), double.Parse(temp[2], CultureInfo.InvariantCulture), int.Parse(temp[3]));

			if (val.makeUnitKind < 0)
				return;

			if (val.makeUnitKind >= 1000000)
				return;

			if(makeUnitDic.ContainsKey(val.makeUnitKind))
			{
				makeUnitDic[val.makeUnitKind] = val;
			}
			else
			{
				makeUnitDic.Add(val.makeUnitKind, val);
			}
		}

		//! 생산할 장군
		void BUY_GENERAL(string param)
		{
			// Parameter is "kind/interval/rate". An entry with the same single kind is replaced;
			// list entries keep generalKind -1 and never match.
			string[] temp = param.Split('/');
			MakeGeneral val = new MakeGeneral(int.Parse(temp[0]), double.Parse(temp[1], CultureInfo.InvariantCulture), int.Parse(temp[2]));

			if (val.generalKind < 0)
				return;

			if (val.generalKind >= 1000000)
				return;

			for (int i = 0; i < makeGeneralList.Count; i++)
			{
				if (makeGeneralList[i].generalKind == val.generalKind)
				{
					makeGeneralList[i] = val;
					return;
				}
			}

			makeGeneralList.Add(val);
		}

		/// <summary>
		/// Code-side version of BUY_GENERAL with the same kind range checks and replacement rule.
		/// </summary>
		public void BUY_GENERAL(int generalKind, double time, int randomRate)
		{
			MakeGeneral val = new MakeGeneral(generalKind, time, randomRate);

			if (val.generalKind < 0)
				return;

			if (val.generalKind >= 1000000)
				return;

			for (int i = 0; i < makeGeneralList.Count; i++)
			{
				if (makeGeneralList[i].generalKind == val.generalKind)
				{
					makeGeneralList[i] = val;
					return;
				}
			}

			makeGeneralList.Add(val);
		}

		/// <summary>
		/// Parameter is "k1-k2-k3/interval/rate". Example: a stored [1,2] with a new [1,2,3]
		/// matches two kinds, equal to the stored length, so it is replaced. A stored [1,2,3] with
		/// a new [1,2] is kept, and the new list is added beside it.
		/// </summary>
		void BUY_GENERAL_RANDOM(string param)
		{
			string[] temp = param.Split('/');
			string[] kindList = temp[0].Split('-');

			List<int> srcList = new List<int>();
			for (int i = 0; i < kindList.Length; i++)
			{
				srcList.Add(int.Parse(kindList[i]));
			}

			MakeGeneral val = new MakeGeneral(srcList, double.Parse(temp[1], CultureInfo.InvariantCulture), int.Parse(temp[2]));

			for (int i = 0; i < makeGeneralList.Count; i++)
			{
				if (makeGeneralList[i].generalKindList == null)
					continue;

				List<int> destList = makeGeneralList[i].generalKindList;

				int j = 0;
				for (j = 0; j < destList.Count && j < srcList.Count; j++)
				{
					// Compares kind lists by prefix. A stored list longer than the new one is not
					// replaced. A stored list whose first kind
					// differs is skipped, and a full match is replaced.
					if (destList[j] != srcList[j])
						break;
				}
				if (j == 0)
					continue;

				if (j == destList.Count)
				{
					makeGeneralList[i] = val;
					return;
				}
			}

			makeGeneralList.Add(val);
		}

		/// <summary>
		/// Builds a list order from every general kind the unit table gives for this nation, using
		/// the USEMAP table in USEMAP rooms and RTS otherwise. Parameter is the interval in
		/// seconds, and the rate is fixed at 100. Replacement follows the same prefix rule as
		/// BUY_GENERAL_RANDOM.
		/// </summary>
		void AUTO_BUY_GENERAL(string param)
		{
			double time = double.Parse(param, CultureInfo.InvariantCulture);
			NrUnitInfoType generalType = NrUnitInfoType.RTS;
			if (player.BattleRoom.Type == SimBattleRoom.eType.USEMAP)
				generalType = NrUnitInfoType.USEMAP;
			
			List<int> kindList = NrTSingleton<BaseTable.TableUnitInfo>.Instance.GeneralKindList(generalType, (int)player.Nation);
			MakeGeneral val = new MakeGeneral(kindList, time, 100);

			for (int i = 0; i < makeGeneralList.Count; i++)
			{
				if (makeGeneralList[i].generalKindList == null)
					continue;

				List<int> destList = makeGeneralList[i].generalKindList;

				int j = 0;
				for (j = 0; j < destList.Count && j < kindList.Count; j++)
				{
					if (destList[j] != kindList[j])
						break;
				}
				if (j == 0)
					continue;

				if (j == destList.Count)
				{
					makeGeneralList[i] = val;
					return;
				}
			}

			makeGeneralList.Add(val);
		}

		/// <summary>
		/// Parameter alternates kind and space, for example "0/1/46/2". The set is queued, and the
		/// candidate spots are scored again right away.
		/// </summary>
		void MULTI(string param)
		{
			string[] temp = param.Split('/');
			MultiBuilding val = new MultiBuilding();

			for (int i = 0; i < temp.Length; i += 2)
			{
				val.makeList.Add((int.Parse(temp[i])));
				val.makeSpace.Add((int.Parse(temp[i + 1])));
			}

			multiBuilding.Enqueue(val);

			CpuMultiCheck();
		}

		/// <summary>
		/// Replays the string stored by AUTO_MULTI; does nothing while auto expansion is off.
		/// </summary>
		public void MULTI()
		{
			if (!this.autoMulti)
				return;

			MULTI(autoMultiParam);
		}

		//! 여유 인구수가 이 값 이하면 농장 자동 건설
		void AUTO_FARM(string param)
		{
			// Negative values are allowed and make CpuAutoFarm wait until capacity is overdrawn by
			// that much.
			extra_capacity = int.Parse(param);
		}

		//! 자원 우세 정도 (클수록 자원을 몰빵한다.)
		void ADVANTAGE(string param)
		{
			// Parameter is a decimal parsed with the invariant culture.
			resource_advantage = double.Parse(param, CultureInfo.InvariantCulture);
		}

		//! 유닛 최소 유지
		void MINIMUM(string param)
		{
			// Parameter is "capacity-or-count/requiredBuilding/unitKind", for example "0.25/10/20"
			// to keep kind 20 at a quarter of capacity. Entries are keyed by unit kind and
			// replaced in place.
			string[] temp = param.Split('/');
			MinimumUnit val = new MinimumUnit(double.Parse(temp[0], CultureInfo.InvariantCulture), int.Parse(temp[1]), int.Parse(temp[2]));

			int i = 0;
			for (i = 0; i < minimumUnitList.Count; i++)
			{
				if (minimumUnitList[i].unitKind == val.unitKind)
				{
					minimumUnitList[i] = val;
					break;
				}
			}

			if (i == minimumUnitList.Count)
			{
				minimumUnitList.Add(val);
			}
		}

		/// <summary>
		/// Code-side version of MINIMUM with the same keyed replacement.
		/// </summary>
		public void MINIMUM(double capaNum, int requireKind, int unitKind)
		{
			MinimumUnit val = new MinimumUnit(capaNum, requireKind, unitKind);

			int i = 0;
			for (i = 0; i < minimumUnitList.Count; i++)
			{
				if (minimumUnitList[i].unitKind == val.unitKind)
				{
					minimumUnitList[i] = val;
					break;
				}
			}

			if (i == minimumUnitList.Count)
			{
				minimumUnitList.Add(val);
			}
		}

		//! 유닛 생산제한
		void MAXIMUM(string param)
		{
			// Parameter order is "cap/kind", so "4/30" caps kind 30 at 4; a later call for the
			// same kind overwrites the cap.
			string[] temp = param.Split('/');
			maximumUnitDic[int.Parse(temp[1])] = int.Parse(temp[0]);
		}

		//! 업그레이드 명령
		void UPGRADE(string param)
		{
			// Parameter is a tech kind; the building is picked later by CpuUpgrade.
			int techKind = int.Parse(param);
			UPGRADE(techKind, null);
		}

		/// <summary>
		/// Appends without checking for duplicates; a null building lets CpuUpgrade choose one.
		/// </summary>
		public void UPGRADE(int techKind, BattleUnit selBuilding)
		{
			UpgradeOption upgrade = new UpgradeOption(techKind, selBuilding);
			upgradeList.Add(upgrade);
		}

		//! 수송선 호출 비율
		void AI_DROPSHIP(string param)
		{
			// Parameter is a percent chance, read by DropShipMove.
			dropshipRate = int.Parse(param);
		}

		public void AI_DROPSHIP(int _dropshipRate)
		{
			dropshipRate = _dropshipRate;
		}

		//! AI_LEVEL
		void LEVEL(string param)
		{
			// Parameter is pairs "kind/level/kind/level"; each pair is passed to the player's
			// reinforce settings.
			string[] levelInfo = param.Split('/');
			for (int i = 0; i < levelInfo.Length; i +=2)
			{
				int unitKind = int.Parse(levelInfo[i]);
				int unitLevel = int.Parse(levelInfo[i+1]);
				player.SetReinForceInfo(unitKind, unitLevel);
			}
		}

		/// <summary>
		/// Nonzero enables; the flag is only exposed through IsAutoAngle.
		/// </summary>
		void AUTO_ANGLE(string param)
		{
			int value = int.Parse(param);
			AUTO_ANGLE((value == 0) ? false : true);
		}

		public void AUTO_ANGLE(bool setValue)
		{
			this.autoAngle = setValue;
		}

		/// <summary>
		/// Parameter is "base/perGeneral"; both must be non-negative for CpuMakeUnit to apply the
		/// limit.
		/// </summary>
		void AI_BUYLIMIT(string param)
		{
			string[] temp = param.Split('/');
			AI_BUYLIMIT(int.Parse(temp[0]), int.Parse(temp[1]));
		}

		public void AI_BUYLIMIT(int normal, int general)
		{
			this.aiBuyLimitDefault = normal;
			this.aiButLimitGeneral = general;
		}

		/// <summary>
		/// Nonzero enables CpuAutoDemolish.
		/// </summary>
		void AUTO_DEMOLISH(string param)
		{
			AUTO_DEMOLISH((int.Parse(param) == 0) ? false : true);
		}

		public void AUTO_DEMOLISH(bool active)
		{
			this.autoDemolish = active;
		}

		/// <summary>
		/// Nonzero sets the flag exposed through UsePowerScore.
		/// </summary>
		void AI_POWERSCORE(string param)
		{
			AI_POWERSCORE((int.Parse(param) == 0) ? false : true);
		}

		public void AI_POWERSCORE(bool active)
		{
			this.usePowerScore = active;
		}

		//! 화염방사 난사
		void SPECIAL_GENERAL004(string param)
		{
			// Parameter is six '/'-separated chances out of 10000, one per soldier count from 0 to
			// 5 or more.
			string[] temp = param.Split('/');
			SPECIAL_GENERAL004(int.Parse(temp[0]), int.Parse(temp[1]), int.Parse(temp[2]), int.Parse(temp[3]), int.Parse(temp[4]), int.Parse(temp[5]));
		}

		/// <summary>
		/// Overwrites every slot of the rate table in place.
		/// </summary>
		public void SPECIAL_GENERAL004(int rate0, int rate1, int rate2, int rate3, int rate4, int rate5)
		{
			aiSpecial_general004_Rate[0] = rate0;
			aiSpecial_general004_Rate[1] = rate1;
			aiSpecial_general004_Rate[2] = rate2;
			aiSpecial_general004_Rate[3] = rate3;
			aiSpecial_general004_Rate[4] = rate4;
			aiSpecial_general004_Rate[5] = rate5;
		}

		//! 대왕궁 화염방사
		void SPECIAL_PALACE(string param)
		{
			// Nonzero lets kind 15 units cast through CpuMagicCheckCallBack.
			SPECIAL_PALACE((int.Parse(param) == 0) ? false : true);
		}

		public void SPECIAL_PALACE(bool active)
		{
			aiSpecial_palace = active;
		}

		#region 보조 클래스
		/// <summary>
		/// Placement rule for a queued building. The table codes H, HF, R, F, C and M map to HOME,
		/// HOMEFOWARD, RANDOM, FOWARD, CENTER and MULTI. RICE is only set when a farm is
		/// retargeted, and ERROR marks an unknown code.
		/// </summary>
		public enum eMakeAreaType
		{
			ERROR,
			HOME,
			RANDOM,
			HOMEFOWARD,
			FOWARD,
			CENTER,
			MULTI,
			RICE,
		}

		#region 건설 보조
		/// <summary>
		/// One queued build request. targetPosX/Y only matter for MULTI and RICE entries, and
		/// GetBuildingTargetPos may rewrite them along with buildType.
		/// </summary>
		private class makeBuilding
		{
			public int buildingKind;
			public int buildSpace;
			public eMakeAreaType buildType;
			public int targetPosX;
			public int targetPosY;

			public makeBuilding(int _buildKind, int _buildSpace, eMakeAreaType _buildType)
			{
				buildingKind = _buildKind;
				buildSpace = _buildSpace;
				buildType = _buildType;
			}
		}
		#endregion //! 건설 보조

		#region 생성 보조
		/// <summary>
		/// A general order either for a single kind or for a copied list of kinds; a list order
		/// leaves generalKind at -1. lastMakeTime starts at -999 so the order is due on the first
		/// pass.
		/// </summary>
		private class MakeGeneral
		{
			public int generalKind = -1;
			public List<int> generalKindList;
			public double makeTime;
			public int randomRate;
			public double lastMakeTime;

			public MakeGeneral(int _generalKind, double _time, int _randomRate)
			{
				generalKind = _generalKind;
				makeTime = _time;
				randomRate = _randomRate;
				lastMakeTime = -999;
			}

			public MakeGeneral(List<int> _generalKindList, double _time, int _randomRate)
			{
				this.generalKindList = new List<int>();
				for (int i = 0; i < _generalKindList.Count; i++)
				{
					this.generalKindList.Add(_generalKindList[i]);
				}

				makeTime = _time;
				randomRate = _randomRate;
				lastMakeTime = -999;
			}
		}

		/// <summary>
		/// A timed unit order for one building kind. lastMakeTime starts at -999 so the first check
		/// runs as soon as CpuMakeUnit does.
		/// </summary>
		private class MakeUnit
		{
			public int buildingKind;
			public int makeUnitKind;
			public double makeTime;
			public double lastMakeTime;
			public int randomRate;

			public MakeUnit(int _buildingKind, int _makeUnitKind, double _time, int _randomRate)
			{
				buildingKind = _buildingKind;
				makeUnitKind = _makeUnitKind;
				makeTime = _time;
				randomRate = _randomRate;
				lastMakeTime = -999;
			}
		}

		//! 유닛 생산시에 최소 유지량 평가
		private class MinimumUnit
		{
			public double capaNum;		//! 배치된 숫자 or 점유 용량
			public int requireKind;		//! 필요한 건물
			public int unitKind;		//! 생산할 유닛 or 건물

			/// <summary>
			/// A capaNum below 1 is read as a share of max capacity, and 1 or more as a unit count.
			/// </summary>
			public MinimumUnit(double _capaNum, int _requireKind, int _unitKind)
			{
				capaNum = _capaNum;
				requireKind = _requireKind;
				unitKind = _unitKind;
			}
		}
		#endregion //! 생성 보조

		#region 멀티 보조
		//! 최적의 포인트를 구한다.
		private class MultiPoint : IComparable<MultiPoint>
		{
			public Vector3d pos;
			public int score;

			public MultiPoint() { }
			/// <summary>
			/// Orders candidates by ascending score, so after Sort the best spot is last, where
			/// CpuMulti reads it.
			/// </summary>
			public int CompareTo(MultiPoint cmp) 
			{
				if (score > cmp.score)
					return 1;	
				else if (score < cmp.score)
					return -1;
				else
					return 0;
			}
		}

		//! 멀티 건축물 리스트
		private class MultiBuilding
		{
			/// <summary>
			/// Parallel to makeSpace: index i of both lists describes one building of the set.
			/// </summary>
			public List<int> makeList = new List<int>();
			public List<int> makeSpace = new List<int>();
			public MultiBuilding() { }
		}
		#endregion

		#region 시간대 보조
		/// <summary>
		/// One timed row of the event table with its parameters already resolved; ordering by
		/// startTime lets Update walk the list front to back.
		/// </summary>
		private class CpuEvent : IComparable<CpuEvent>
		{
			public double startTime;
			public NrTablePvpCPU eventAction = new NrTablePvpCPU();

			public CpuEvent()
			{

			}

			public int CompareTo(CpuEvent cmp)
			{
				if (startTime > cmp.startTime)
					return 1;
				else if (startTime < cmp.startTime)
					return -1;
				else
					return 0;
			}
		}
		#endregion

		#region 업그레이드 보조
		private class UpgradeOption
		{
			public int techKind;
			public BattleUnit selBuilding;	//! 각 유닛 업그레이드에서만 사용한다.

			public UpgradeOption(int _techKind, BattleUnit _selBuilding)
			{
				techKind = _techKind;
				selBuilding = _selBuilding;
			}
		}
		#endregion //! 업그레이드 보조

		#region 가드 보조
		/// <summary>
		/// A spot where this player was hit. Score grows by 1 per nearby hit and falls by 5 per
		/// guard pass, and the spot is removed at zero or below.
		/// </summary>
		private class BeAttackInfo
		{
			public Vector3d pos;
			public int score;

			public BeAttackInfo(Vector3d _pos, int _score)
			{
				pos = _pos;
				score = _score;
			}
		}
		#endregion //! 가드 보조
		#endregion //! 보조 클래스
	}
}
