/*
 * Runs a timed weather cycle for a simulated battle, driven by a state machine whose current step
 * is held in UpdateState and run once per Update call. The cycle goes choice, start, wait, apply,
 * release, then back to choice. Conditions, visual effects and actions are named by strings from
 * the weather table and resolved by reflection to the private methods below. Actions fill per-kind
 * modifier dictionaries that other code reads through the public Get*Val accessors. All timers
 * compare against elapsedTime, which Update must keep supplying.
 */
namespace Simulator {
	using UnityEngine;
	using System.Collections.Generic;
	using System.Globalization;
	using System.Xml.XPath;

	public class BattleWeather
	{
		/// <summary>
		/// Supplies the random source, the viewer used for notices and effects, and the unit list.
		/// </summary>
		private SimBattleRoom battleRoom;
		/// <summary>
		/// Battle clock, overwritten on each Update; every state and condition compares against it.
		/// </summary>
		private double elapsedTime = 0;

		// state machine
		private delegate void UPDATE_STATE();
		/// <summary>
		/// Current state step. It stays null if the map has no info, so Update then does nothing.
		/// </summary>
		private UPDATE_STATE UpdateState = null;

		// 설정된 정보 
		List<BaseTable.NrPvpWeather> weatherList = new List<BaseTable.NrPvpWeather>();
		/// <summary>
		/// Weather running now. It is set by WeatherStart before any state that reads it is
		/// entered.
		/// </summary>
		BaseTable.NrPvpWeather selectWeather = null;
		private double lastUpdateTime = 0;
		/// <summary>
		/// Time at which the explain notice is shown and actions are applied, 5 seconds after
		/// start.
		/// </summary>
		private double waitTime = 0;
		private double durationTime = 0;
		/// <summary>
		/// Time when release runs. WeatherEnd can pull it closer.
		/// </summary>
		private double endWeatherTime = 0;
		/// <summary>
		/// Set when ambience starts so that the fade-out is issued only once per weather.
		/// </summary>
		private bool ambFlag = false;
		/// <summary>
		/// Earliest time COOLTIME passes. It starts at 0, so the first check passes.
		/// </summary>
		private double weatherCoolTime = 0;

		// 날씨 끝난 시간
		Dictionary<int, double> weatherEndTimeDic = new Dictionary<int, double>();
		// 공격력 Modify
		Dictionary<int, double> weatherAtk = new Dictionary<int, double>();
		// 방어력 Modify
		Dictionary<int, double> weatherDef = new Dictionary<int, double>();
		// 이동속도 MOdify
		Dictionary<int, double> weatherSpd = new Dictionary<int, double>();
		// 행동 불가능
		Dictionary<int, bool> weatherNonAction = new Dictionary<int, bool>();
		// 파티클 보여줄 인원 
		Dictionary<int, string> weatherUnitEffect = new Dictionary<int, string>();

		public BattleWeather(SimBattleRoom _battleRoom, int mapKind)
		{						
			battleRoom = _battleRoom;

			// If the map has no weather IDs configured, UpdateState stays null.
			SetMapWeather(mapKind);

		}

		public double GetWeatherEndTime(int weatherId)
		{
			if (weatherEndTimeDic.ContainsKey(weatherId))
			{
				return weatherEndTimeDic[weatherId];
			}

			return -1;

		}

		public double SetWeatherEndTime(int weatherId, double weatherEndTime)
		{
			if (weatherEndTimeDic.ContainsKey(weatherId))
			{
				return weatherEndTimeDic[weatherId];
			}

			return -1;

		}

		public void SetMapWeather(int mapKind)
		{
			BaseTable.NrPvpMapInfo mapInfo = NrTSingleton<BaseTable.TablePvpMapInfo>.Instance.Get(mapKind);
			if (mapInfo == null) return;

			SetWeather(mapInfo.weather);
		}

		/// <summary>
		/// Takes a ';'-separated ID list, e.g. "3;0;7" adds weathers 3 and 7. Entries of 0 are
		/// skipped, and int.Parse throws on an empty or non-numeric piece. Each call appends to
		/// weatherList without clearing it.
		/// </summary>
		public void SetWeather(string _strWeatherID)
		{
			string str = _strWeatherID;
			string[] splitOption = str.Split(';');

			for (int i = 0; i < splitOption.Length; ++i)
			{
				int weatherID = int.Parse(splitOption[i]);
				if (weatherID == 0)	continue;
				weatherList.Add(NrTSingleton<BaseTable.TablePvpWeather>.Instance.Get(weatherID));
			}

			// Weather 선택 State
			UpdateState = State_WeatherChoice;
		}

		public void WeatherStart(BaseTable.NrPvpWeather _weatherInfo, double _durationTime)
		{
			selectWeather = _weatherInfo;

			// The 5-second delay before State_WeatherWait shows the explain notice and moves on to
			// applying actions.
			waitTime = elapsedTime + 5d;
			durationTime = _durationTime;

			if (selectWeather.startLang_id > 0)
			{
				battleRoom.simBattleViewer.SetSystemNotifyMessage(selectWeather.startLang_id, string.Empty, string.Empty, -1L);
			}

			endWeatherTime = elapsedTime + _durationTime;

			// Calls one of the EFF_ methods with no parameter. They read selectWeather and
			// durationTime, so those must be set first.
			InvokeFunc(selectWeather.effect);

			if (selectWeather.sound != string.Empty)
			{
				battleRoom.simBattleViewer.PlayAmb(selectWeather.sound);
				ambFlag = true;
			}

			UpdateState = State_WeatherWait;

		}

		/// <summary>
		/// Moves the release time to 2.5 seconds from now. State_WeatherRelease then ends the
		/// weather on that schedule.
		/// </summary>
		public void WeatherEnd()
		{
			endWeatherTime = elapsedTime + 2.5d;
			battleRoom.simBattleViewer.RemoveWeatherEffect(10f);
		}

		public void Update(double _elapsedTime)
		{		
			elapsedTime = _elapsedTime;

			if (UpdateState != null)
			{
				UpdateState();
			}
		}

		// 날씨 선택
		void State_WeatherChoice()
		{
			// Throttles condition checks to at most one pass per second of battle time.
			if (lastUpdateTime > elapsedTime) return;
			lastUpdateTime = elapsedTime + 1d;

			// Weathers are tried in list order and the first whose conditions all pass is started,
			// so earlier IDs take priority.
			for (int i = 0; i < weatherList.Count; ++i)
			{
				BaseTable.NrPvpWeather Weather = weatherList[i];
				int j = 0;
				// condition and condition_param are parallel arrays. A condition that is false, or
				// missing by name, stops the inner loop early so that j stays below Length.
				for (; j < Weather.condition.Length; ++j)
				{
					string condi = Weather.condition[j];
					string param = Weather.condition_param[j];

					bool result = InvokeReturnFunc(condi, param);

					if (result == false) break;
				}

				// 날씨 설정되고 시작
				if (j == Weather.condition.Length)
				{
					double min = Weather.active_time_min;
					double max = Weather.active_time_max;
					// The duration is drawn between the table's min and max active times.
					double range = battleRoom.simRandom.Range(min, max);

					WeatherStart(Weather, range);
					break;
				}

			}
		}

		// 날씨 효과 대기 시간
		void State_WeatherWait()
		{
			if (waitTime > elapsedTime) return;
			if (selectWeather.explainLang_id > 0)
			{
				battleRoom.simBattleViewer.SetSystemNotifyMessage(selectWeather.explainLang_id, string.Empty, string.Empty, -1L);
			}

			UpdateState = State_WeatherApply;
		}

		// 날씨 효과 적용
		void State_WeatherApply()
		{
			// action and action_param are parallel arrays. Each action name maps to a method
			// taking one string parameter.
			for (int i = 0; i < selectWeather.action.Length; ++i)
			{
				string func = selectWeather.action[i];
				string param = selectWeather.action_param[i];

				InvokeFunc(func, param);
			}

			// Apply runs exactly once, in a single Update, before the state changes.
			UpdateState = State_WeatherRelease;

		}

		// 날씨 Release
		void State_WeatherRelease()
		{
			// The ambience starts fading once fewer than 3 seconds remain, e.g. an end time of 50
			// fades at any Update after 47.
			if (ambFlag == true && endWeatherTime < (elapsedTime + 3d))
			{
				ambFlag = false;
				battleRoom.simBattleViewer.FadeOutAmb(selectWeather.sound);
			}



			if (endWeatherTime > elapsedTime) return;

			// Every action is undone by calling the method named "DIS" plus the action name with
			// no parameter. Each action therefore needs a matching DIS method, or an error is
			// logged.
			for (int i = 0; i < selectWeather.action.Length; ++i)
			{
				string func = "DIS" + selectWeather.action[i];
				InvokeFunc(func);
			}

			if (weatherEndTimeDic.ContainsKey(selectWeather.id) == false)
			{
				weatherEndTimeDic.Add(selectWeather.id, -1);
			}

			// Records when this weather ended. GetWeatherEndTime returns it, or -1 if the weather
			// never ended.
			weatherEndTimeDic[selectWeather.id] = elapsedTime;

			if (selectWeather.endLang_id > 0)
			{
				battleRoom.simBattleViewer.SetSystemNotifyMessage(selectWeather.endLang_id, string.Empty, string.Empty, -1L);
			}

			UpdateState = State_WeatherChoice;

		}


		/// <summary>
		/// Looks up only private instance methods of this class. An unknown name logs an error and
		/// counts as a failed condition.
		/// </summary>
		bool InvokeReturnFunc(string funcName, string param)
		{
			object[] parameters = new object[] { param };

			System.Reflection.MethodInfo info = typeof(BattleWeather).GetMethod(funcName, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
			if (info == null)
			{
				MPLOG.LogError(funcName + " 함수가 존재하지 않습니다");
				return false;
			}

			return (bool)info.Invoke(this, parameters);
		}

		void InvokeFunc(string funcName, string param)
		{
			object[] parameters = new object[] { param };

			System.Reflection.MethodInfo info = typeof(BattleWeather).GetMethod(funcName, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
			if (info == null)
			{
				MPLOG.LogError(funcName + " 함수가 존재하지 않습니다");
				return;
			}

			info.Invoke(this, parameters);
		}

		/// <summary>
		/// Overload for the parameterless EFF_ and DIS methods. Passing null arguments matches
		/// their empty signatures.
		/// </summary>
		void InvokeFunc(string funcName)
		{
			System.Reflection.MethodInfo info = typeof(BattleWeather).GetMethod(funcName, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
			if (info == null)
			{
				MPLOG.LogError(funcName + " 함수가 존재하지 않습니다");
				return;
			}

			info.Invoke(this, null);
		}

		#region 이펙트 함수
		void EFF_RAIN()
		{
			string effectPath = string.Format("Prefabs/Effects/{0}", selectWeather.effect_pref);
			// The effect lasts durationTime minus the 5-second wait.
			battleRoom.simBattleViewer.MakeWeatherEffect(effectPath, Vector3d.zero, 1f, (float)(durationTime - 5d), 10f);
		}

		void EFF_SNOW()
		{
			string effectPath = string.Format("Prefabs/Effects/{0}", selectWeather.effect_pref);
			battleRoom.simBattleViewer.MakeWeatherEffect(effectPath, Vector3d.zero, 1f, (float)(durationTime - 5d), 10f);
		}

		void EFF_WIND()
		{
			string effectPath = string.Format("Prefabs/Effects/{0}", selectWeather.effect_pref);
			battleRoom.simBattleViewer.MakeWeatherEffect(effectPath, Vector3d.zero, 1f, (float)(durationTime - 5d), 10f);
		}

		#endregion 

		#region 각 날씨 발동 조건

		// general
		// 발생조건이 없을 때
		bool NONE(string param)
		{
			return true;
		}
		void DISNONE()
		{
		}

		// 확률이 맞을 때
		bool RANDOM_RATE(string param)
		{
			// Passes when the roll does not exceed param, e.g. param "300" passes on any roll from
			// 1 to 300.
			int rate = battleRoom.simRandom.Range(1, 1000);
			int targetRate = int.Parse(param);
			if (targetRate >= rate) return true;

			return false;
		}

		// 쿨타임 지난 직후
		bool COOLTIME(string param)
		{
			// The param is ignored. The result depends only on the time set by SETCOOLTIME.
			if (weatherCoolTime > elapsedTime) return false;
			return true;
		}

		// 전투 시작 후 n초에 발동
		bool AFTERTIME(string param)
		{
			// The param is parsed with InvariantCulture, so a decimal point is always '.'.
			double afterTime = double.Parse(param, CultureInfo.InvariantCulture);
			if (afterTime > elapsedTime) return false;

			return true;
		}
		#endregion

		#region 날씨 레벨 함수
		//날씨 레벨을 공격력에 반영
		void ATKPOWER(string param)
		{
			// The param has the form "value/kind/kind...", e.g. "1.2/3/5" sets kinds 3 and 5 to
			// 1.2. Later calls overwrite earlier values.
			string[] splits = param.Split('/');
			double atkVal = double.Parse(splits[0], CultureInfo.InvariantCulture);

			for (int i = 1; i < splits.Length; ++i)
			{
				int kind = int.Parse(splits[i]);
				if (weatherAtk.ContainsKey(kind))
				{
					weatherAtk[kind] = atkVal;
				}
				else
				{
					weatherAtk.Add(kind, atkVal);
				}
			}
		}

		//공격력 반영 해제
		void DISATKPOWER()
		{
			// Keys are copied first because assigning through the indexer while enumerating Keys
			// invalidates the enumerator. Entries are reset to 1 rather than removed.
			List<int> keyList = new List<int>();

			foreach (int key in weatherAtk.Keys)
			{
				keyList.Add(key);
			}

			// 키들값들 초기화 해주기
			for (int i = 0; i < keyList.Count; ++i)
			{
				weatherAtk[keyList[i]] = 1d;
			}

		}

		//날씨 레벨을 방어력에 반영
		void DEFPOWER(string param)
		{
			string[] splits = param.Split('/');
			double defVal = double.Parse(splits[0], CultureInfo.InvariantCulture);

			for (int i = 1; i < splits.Length; ++i)
			{
				int kind = int.Parse(splits[i]);
				if (weatherDef.ContainsKey(kind))
				{
					weatherDef[kind] = defVal;
				}
				else
				{
					weatherDef.Add(kind, defVal);
				}
			}
		}

		//방어력 반영 해제
		void DISDEFPOWER()
		{
			List<int> keyList = new List<int>();

			foreach (int key in weatherDef.Keys)
			{
				keyList.Add(key);
			}

			// 키들값들 초기화 해주기
			for (int i = 0; i < keyList.Count; ++i)
			{
				weatherDef[keyList[i]] = 1;
			}
		}

		//날씨 레벨을 이동속도에 반영
		void SPEED(string param)
		{
			string[] splits = param.Split('/');
			double spdVal = double.Parse(splits[0], CultureInfo.InvariantCulture);

			for (int i = 1; i < splits.Length; ++i)
			{
				int kind = int.Parse(splits[i]);
				if (weatherSpd.ContainsKey(kind))
				{
					weatherSpd[kind] = spdVal;
				}
				else
				{
					weatherSpd.Add(kind, spdVal);
				}
			}

			// 유니트들 속도 반영시킨다.
			List<BattleUnit> unitList = battleRoom.GetAllUnitList();
			for (int i = 0; i < unitList.Count; ++i)
			{
				BattleUnit units = unitList[i];
				// Every unit's agent speed is scaled by its kind's value. Kinds that are not
				// listed return 1 and stay unchanged.
				units.agent.speed *= GetSpdVal(units.Kind);
			}
		}

		void DISSPEED()
		{
			// 유니트들 속도 원래대로 되돌린다.
			List<BattleUnit> unitList = battleRoom.GetAllUnitList();
			for (int i = 0; i < unitList.Count; ++i)
			{
				BattleUnit units = unitList[i];
				// The division must happen before the values are reset below. Otherwise it would
				// divide by 1 and leave speeds scaled, e.g. 4 × 0.5 = 2 returns to 4 only while
				// 0.5 is still stored.
				units.agent.speed *= (1 / GetSpdVal(units.Kind));
			}

			List<int> keyList = new List<int>();

			foreach (int key in weatherSpd.Keys)
			{
				keyList.Add(key);
			}

			// 키들값들 초기화 해주기
			for (int i = 0; i < keyList.Count; ++i)
			{
				weatherSpd[keyList[i]] = 1d;
			}
		}

		//다음 날씨까지의 쿨타임 설정
		void SETCOOLTIME(string param)
		{
			string[] splits = param.Split('/');
			// This runs at apply time, about 5 seconds after start, and adds the full duration
			// plus a random gap. For example, elapsed 65, duration 30 and param "20/40" rolling 25
			// give 120.
			double coolTime = elapsedTime + durationTime;
			coolTime += battleRoom.simRandom.Range(double.Parse(splits[0], CultureInfo.InvariantCulture), double.Parse(splits[1], CultureInfo.InvariantCulture));
			weatherCoolTime = coolTime;
		}

		void DISSETCOOLTIME()
		{
		}

		// 유니트 이펙트 넣어줘
		void UNIT_EFFECT(string param)
		{
			// The param has the form "effectName/kind/kind...". Only units whose kind now maps to
			// this name get the effect.
			string[] splits = param.Split('/');

			string effectName = splits[0];
			for (int i = 1; i < splits.Length; ++i)
			{
				int kind = int.Parse(splits[i]);
				if (weatherUnitEffect.ContainsKey(kind))
				{
					weatherUnitEffect[kind] = effectName;
				}
				else
				{
					weatherUnitEffect.Add(kind, effectName);
				}
			}

			// 유니트 이펙트
			List<BattleUnit> unitList = battleRoom.GetAllUnitList();
			for (int i = 0; i < unitList.Count; ++i)
			{
				BattleUnit units = unitList[i];
				string unitEff = GetWeatherUnitEffect(units.Kind);

				if (unitEff == effectName)
				{
					units.simViewer.MakeWeatherEffectForUnit(unitEff, units.Pos, 1f);
				}
				
			}
		}

		// 유니트 이펙트 제거
		void DISUNIT_EFFECT()
		{
			// 유니트 이펙트
			List<BattleUnit> unitList = battleRoom.GetAllUnitList();
			for (int i = 0; i < unitList.Count; ++i)
			{
				BattleUnit unit = unitList[i];
				// Effects are removed before the names are cleared below, because the names
				// identify which effect to remove.
				string unitEff = GetWeatherUnitEffect(unit.Kind);

				if (unitEff != string.Empty)
				{
					unit.simViewer.RemoveWeatherEffectForUnit(unitEff);
				}
			}

			List<int> keyList = new List<int>();

			foreach (int key in weatherUnitEffect.Keys)
			{
				keyList.Add(key);
			}

			// 키들값들 초기화 해주기
			for (int i = 0; i < keyList.Count; ++i)
			{
				weatherUnitEffect[keyList[i]] = string.Empty;
			}
		}

		// 날씨 행동을 못하게 해 
		void NO_ACT(string param)
		{
			// Unlike the other actions, the param is a list of kinds only, with no leading value.
			string[] splits = param.Split('/');

			for (int i = 0; i < splits.Length; ++i)
			{
				int kind = int.Parse(splits[i]);
				if (weatherNonAction.ContainsKey(kind))
				{
					weatherNonAction[kind] = true;
				}
				else
				{
					weatherNonAction.Add(kind, true);
				}
			}

			// 유니트 행동 불가 반영
			List<BattleUnit> unitList = battleRoom.GetAllUnitList();
			for (int i = 0; i < unitList.Count; ++i)
			{
				BattleUnit unit = unitList[i];
				// Units of kinds that are not listed get false here, which clears any earlier
				// flag.
				unit.weatherNonAction = GetWeatherNonAction(unit.Kind);

				if (unit.UnitType == GameDef.eUnitType.Building)
					unit.simViewer.BuildingBroken(false);
			}
		}

		void DISNO_ACT()
		{
			// 유니트 행동 불가 해제
			List<BattleUnit> unitList = battleRoom.GetAllUnitList();
			for (int i = 0; i < unitList.Count; ++i)
			{
				BattleUnit unit = unitList[i];
				// Every unit is cleared regardless of kind.
				unit.weatherNonAction = false;

				if (unit.UnitType == GameDef.eUnitType.Building)
					unit.simViewer.BuildingBroken(true);
			}

			List<int> keyList = new List<int>();

			foreach (int key in weatherNonAction.Keys)
			{
				keyList.Add(key);
			}

			// 키들값들 초기화 해주기
			for (int i = 0; i < keyList.Count; ++i)
			{
				weatherNonAction[keyList[i]] = false;
			}
		}

		#endregion



		public double GetAtkVal(int kind)
		{
			if (weatherAtk.ContainsKey(kind))
			{
				return weatherAtk[kind];
			}

			return 1;
		}

		public double GetDefVal(int kind)
		{
			if (weatherDef.ContainsKey(kind))
			{
				return weatherDef[kind];
			}

			// Kinds not present default to 0, while DISDEFPOWER resets known kinds to 1.
			return 0;
		}

		public double GetSpdVal(int kind)
		{
			if (weatherSpd.ContainsKey(kind))
			{
				return weatherSpd[kind];
			}

			return 1;
		}

		public bool GetWeatherNonAction(int kind)
		{
			if (weatherNonAction.ContainsKey(kind))
			{
				return weatherNonAction[kind];
			}

			return false;
		}

		public string GetWeatherUnitEffect(int kind)
		{
			if (weatherUnitEffect.ContainsKey(kind))
			{
				return weatherUnitEffect[kind];
			}

			return string.Empty;
		}

	}
}
