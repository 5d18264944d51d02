/*
 * Spawns map buff objects in a battle room. The constructor reads the map's semicolon-separated
 * buff kinds from the PvP map table. Update then checks each buff's regen conditions at most once
 * per second of battle time and creates its unit when they all pass. Each BuffObject keeps its
 * spawned unit and timers. SetRegenCondition rolls the first-spawn and cooldown times once per
 * spawn cycle, and MakeBuffObject clears regenCheck so the next cycle rolls fresh times. A buff is
 * never respawned while its unit is alive.
 */
using BaseTable;
using System;
using System.Collections.Generic;
using UnityEngine;
using NavMeshPlus.Plugin;

namespace Simulator
{
    public class BattleBuffObject
    {
        public BattleBuffObject(SimBattleRoom _battleroom, int mapKind)
        {
            this.battleRoom = _battleroom;
            SetMapBattleObject(mapKind);
        }

        /// <summary>
        /// Battle seconds between regen checks.
        /// </summary>
        private const double updateInterval = 1; 	//체크 인터벌

        private double elapsedTime;
        private SimBattleRoom battleRoom;
        private List<BuffObject> buffObjectList = new List<BuffObject>();
        private double lastUpdateTime;

        public void SetMapBattleObject(int mapKind)
        {
            NrPvpMapInfo mapData = NrTSingleton<TablePvpMapInfo>.Instance.Get(mapKind);

            if (mapData == null)
            {
                return;
            }

            SetBuffObject(mapData.buffObject);
        }

        public void SetBuffObject(string _strBuffObject)
        {
            // Every entry must parse as an integer or int.Parse throws; e.g. "3;0;5" keeps kinds 3
            // and 5 and skips 0.
            string[] strBuffList = _strBuffObject.Split(';');
            // Cleared first, so calling this again replaces the list instead of appending to it.
            buffObjectList.Clear();

            for (int i = 0; i < strBuffList.Length; i++)
            {
                int buffKind = int.Parse(strBuffList[i]);
                if(buffKind <= 0)
                {
                    continue;
                }

                NrPvpBuffObject buffData = NrTSingleton<TablePvpBuffObject>.Instance.Get(buffKind);
            
                // Kinds missing from the buff table are dropped without a log.
                if (buffData != null)
                {
                    BuffObject newBuffObj = new BuffObject();                    
                    newBuffObj.buffData = buffData;
                    buffObjectList.Add(newBuffObj);
                }
            }
        }
        
        public void Update(double _elapsedTime)
        {
            elapsedTime = _elapsedTime;

            // Throttle example: a check at 10.0 sets the next at 11.0, so a call at 10.5 returns
            // without checking.
            if (lastUpdateTime > elapsedTime)
            {
                return;
            }

            //룰대로 소환 해준다. 
            lastUpdateTime = elapsedTime + updateInterval;

            for (int i = 0; i < buffObjectList.Count; i++)
            {
                BuffObject buffObj = buffObjectList[i];
                if (CheckRegenCondition(buffObj))
                {
                    MakeBuffObject(buffObj);
                }
            }
        }

        public void SetRegenCondition(BuffObject buffObj)
        {
            // Times are rolled once per cycle; MakeBuffObject resets the flag after a spawn.
            if (buffObj.regenCheck)
            {
                return;
            }

            buffObj.regenCheck = true;

            for (int i = 0; i < buffObj.buffData.regenConditionList.Count; i++)
            {
                NrPvpBuffObject.regenCon condiData = buffObj.buffData.regenConditionList[i];
                // The first spawn time is absolute battle time: value plus a random offset up to
                // value2. E.g. value 30 and value2 10 give a time between 30 and 40.
                if (condiData.regenType == NrPvpBuffObject.eRegenType.FirstTime)
                {
                    //처음 생성 시간 
                    buffObj.firstMakeTime = condiData.value + battleRoom.simRandom.Range(0f,condiData.value2);
                }
                else if (condiData.regenType == NrPvpBuffObject.eRegenType.CoolTime)
                {
                    // While the first spawn is still ahead, no cooldown is set. After a spawn, the
                    // cooldown counts from the check that found the old unit dead; e.g. elapsed 50
                    // and value 20 allow the next spawn at 70 or later.
                    if (SyncData.IsT1OverT2(buffObj.firstMakeTime, elapsedTime))
                    {
                        continue;
                    }

                    //쿨타임 처음에만 셋팅해준다.
                    buffObj.lastMakeTime = elapsedTime + condiData.value + battleRoom.simRandom.Range(0f, condiData.value2);
                }
                else if (condiData.regenType == NrPvpBuffObject.eRegenType.AfterWeather)
                {
                }
            }
        }

        public bool CheckRegenCondition(BuffObject buffObj)
        {
            // While the unit lives, its timers are not re-rolled, so the cooldown cannot start
            // early.
            if (GameDef.IsTargetLive(buffObj.buffUnit))
            {
                return false;
            }

            //제일 처음에 체크 
            SetRegenCondition(buffObj);

            for (int i = 0; i < buffObj.buffData.regenConditionList.Count; i++)
            {                
                NrPvpBuffObject.regenCon condiData = buffObj.buffData.regenConditionList[i];
                if (condiData.regenType == NrPvpBuffObject.eRegenType.FirstTime)
                {
                    // Every condition must pass; the first failing one returns false.
                    if (buffObj.firstMakeTime > elapsedTime)
                    {
                        return false;
                    }
                }
                else if (condiData.regenType == NrPvpBuffObject.eRegenType.CoolTime)
                {
                    if (buffObj.lastMakeTime > elapsedTime)
                    {
                        return false;
                    }
                }
                else if (condiData.regenType == NrPvpBuffObject.eRegenType.AfterWeather)
                {
                    // Passes only if at least one listed weather has an end time above 0 that is
                    // already past. That end time is then set to -1, so one weather ending
                    // satisfies this only once. An empty list never passes.
                    bool isWeather = true;
                    for (int j = 0; j < condiData.valueList.Count; j++)
                    {
                        int weatherType = condiData.valueList[j];
                        double endtime = battleRoom.battleWeather.GetWeatherEndTime(weatherType);
                        //날씨가 종료되고 
                        if (endtime > 0 && endtime < elapsedTime)
                        {
                            isWeather = false;
                            battleRoom.battleWeather.SetWeatherEndTime(weatherType, -1);
                        }
                    }
                    if(isWeather == true)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        public void MakeBuffObject(BuffObject buffObj)
        {
            if (GameDef.IsTargetLive(buffObj.buffUnit))
            {
                return;
            }

            //모든위치에 오브젝트를 생성한다.
            for (int i = 0; i < buffObj.buffData.makePositionList.Count; i++)
            {
                // Unit info is looked up by the buff's target kind and level for the room type,
                // once per position.
                NrUnitInfo unitData = NrTSingleton<TableUnitInfo>.Instance.Get(buffObj.buffData.targetKind, buffObj.buffData.targetLevel, battleRoom.Type);
                if(unitData == null)
                {
                    continue;
                }
                
                NrPvpBuffObject.makePos posData = buffObj.buffData.makePositionList[i];
                // The cell board is set up with this position's rectangle and the buff-object cell
                // test before the random empty-position search.
                battleRoom.CellManager.SetPvPEmptyBoard(battleRoom.CellManager.IsBuffObjectCell
                    , posData.left, posData.bottom, posData.right, posData.top);

                Point leftTop;
                battleRoom.CellManager.GetPvPEmptyRandomPos(unitData.Size, unitData.Size, out leftTop);

                // An x of -1 means no free spot. The remaining positions are abandoned and
                // regenCheck stays true, so later cycles keep the already rolled times.
                if (leftTop.x == -1)
                {
                    MPLOG.LogError("버프 오브젝트 " + buffObj.buffData.kind + " 를 배치할 빈 공간이 없습니다. ");
                    return;
                }
            
                //오브젝트 생성
                buffObj.buffUnit = battleRoom.CreateUnit(-1, buffObj.buffData.targetKind, buffObj.buffData.targetLevel, leftTop.x, leftTop.y);
                // buffUnit holds the unit made at the latest position, and that unit's life gates
                // the next respawn.
                buffObj.regenCheck = false;
            }
        }

        /// <summary>
        /// Runtime state for one buff entry; -1 times mean not yet rolled.
        /// </summary>
        public class BuffObject
        {
            public NrPvpBuffObject buffData;
            public BattleUnit buffUnit;
            public double firstMakeTime = -1;
            public double lastMakeTime = -1;
            public bool regenCheck;
        }
    }
}
