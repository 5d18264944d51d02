/*
 * Drives a transport unit through three states held in AiUpdate. State_Normal turns a unit named
 * by targetAggroUnit into an entry in vehicleReserve and drives toward the nearest reserved unit.
 * State_Ride boards reserved units within RIDE_DIST, and State_GetOff unloads passengers at
 * vehicleGetOffPos. The constructor gives the unit new vehicleReserve and vehicleRide lists. While
 * boarding or unloading, the vehicle is pinned with ForceNonMove, and each of those states clears
 * it when it returns to State_Normal.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using BaseTable;


namespace Simulator
{
    public class BattleAIDropShip : BattleAIOrder
    {
        /// <summary>
        /// Both are 2D distances: RIDE_DIST is the boarding range and GETON_DIST is how close the
        /// vehicle must be to its drop-off point.
        /// </summary>
        private const double RIDE_DIST = 3;
        private const double GETON_DIST = 3;

        private delegate void AIUPDATE();
        private AIUPDATE AiUpdate;
        public BattleAIDropShip(BattleUnit unit)
        {
            _room = unit.BattleRoom;
            _unit = unit;
            _interval = 0.3f;
            
            _unit.vehicleReserve = new List<BattleUnit>();
            _unit.vehicleRide = new List<BattleUnit>();

            AiUpdate = State_Normal;
        }

        public override AiStateReturn Execute(IAiStateContainer asc)
        {
            if (_unit.Dead)
                return AiStateReturn.ReleaseState;

            if (_unit.CurPlayer != null && _unit.CurPlayer.PLAYERTYPE == BattlePlayer.eType.NATURAL)
                return AiStateReturn.NoCountState;

            if (_unit.stopUpdate)
                return AiStateReturn.NoCountState;

            if (IsSkipByInterval())
                return AiStateReturn.NoCountState;

            // The state runs first, then CpuAI, and every processed tick counts, even one where
            // the state did nothing.
            AiUpdate();

            CpuAI();

            return AiStateReturn.CountState;
        }

        
        private void State_Normal()
        {
            // 내리러 가자
            if (_unit.vehicleRide.Count > 0 && _unit.vehicleGetOffPos != Vector3d.zero)
            {
                // 내릴 위치에 도착했으면
                if (NkArithmeticD.Distance2DFromVec3(_unit.vehicleGetOffPos, _unit.CenterPos) < GETON_DIST)
                {
                    // At the drop-off point the vehicle is pinned, the first passenger is let off,
                    // and State_GetOff handles the rest on later ticks. Returning here skips the
                    // pickup logic for this tick.
                    _unit.ForceNonMove = true;
                    _unit.vehicleRide[0].GetOffVehicle(_unit, _unit.vehicleGetOffPos);
                    AiUpdate = State_GetOff;
                    return;
                }
                else
                {
                    // A path is requested only when the vehicle has no move point, so a path
                    // already being followed isn't recomputed every tick.
                    if (_unit.movePoint == Vector3d.zero)
                        _unit.RequestPathFind(_unit.vehicleGetOffPos);
                }
            }

            // 태울대상 찾기
            if (GameDef.IsTargetLive(_unit.targetAggroUnit))
            {
                // A pickup is accepted only with seats left, a matching UID, a controllable ground
                // unit and no existing reservation. The unit is stopped and called toward the
                // vehicle, then added to vehicleReserve.
                if (_unit.vehicleRideCnt < _unit.vehicleMaxRideCnt && 
                    _unit.UID == _unit.targetAggroUnit.UID && 
                    _unit.targetAggroUnit.Info.canControl > 0 &&
                    _unit.targetAggroUnit.moveType == NrUnitInfo.eMoveType.Ground &&
                    !_unit.vehicleReserve.Contains(_unit.targetAggroUnit))
                {
                    _unit.targetAggroUnit.vehicleTarget = _unit;

                    _unit.targetAggroUnit.Stop();
                    _unit.targetAggroUnit.CallSoldier(_unit, 0.1f, true);
                    _unit.vehicleReserve.Add(_unit.targetAggroUnit);
                }
                else if ( _unit.vehicleRideCnt >= _unit.vehicleMaxRideCnt && _unit.UID == _unit.targetAggroUnit.UID)
                {
                    //탑승수 부족
                    _room.simBattleViewer.SetSystemNotifyMessage(36, string.Empty, string.Empty, _unit.UID);
                }

                // The request is consumed in every case, so it is handled once, and user commands
                // are accepted again.
                _unit.targetAggroUnit = null;
                _unit.IgnoreUserCommand = false;
            }

            // 유닛 태우기
            if (_unit.vehicleReserve.Count > 0)
            {
                // 1000000 stands for no candidate yet. If every reserved unit is dropped in the
                // loop, the list is empty and neither branch below runs.
                double minDist = 1000000;
                Vector3d minDistPos = Vector3d.zero;
                for (int i = 0; i < _unit.vehicleReserve.Count; i++)
                {
                    // 위치가 변했을 수도 있으니... 다시 계산하자
                    if (_unit.vehicleReserve[i].isGetOnVehicle != null || GameDef.IsTargetDead(_unit.vehicleReserve[i]))
                    {
                        _unit.magics[0].MagicChange(75);
                        // Stepping i back after RemoveAt keeps the next unit from being skipped.
                        // With [A, B, C] and A removed, i becomes -1 and then 0, which is now B.
                        _unit.vehicleReserve.RemoveAt(i);--i;
                        continue;
                    }

                    double dist = NkArithmeticD.Distance2DFromVec3(_unit.CenterPos, _unit.vehicleReserve[i].CenterPos);
                    if (dist < minDist)
                    {
                        minDist = dist;
                        minDistPos = _unit.vehicleReserve[i].CenterPos;
                    }
                }

                // Boarding starts only on a grid cell of weight 1. When the vehicle is in range on
                // any other cell, it neither moves nor switches state this tick.
                NavMeshPlus.Plugin.GridCell gridCell = _unit.agent.navService.GetCell(_unit.CenterPos);
                if (minDist > RIDE_DIST && _unit.vehicleReserve.Count > 0)
                {
                    _unit.RequestPathFind(minDistPos);
                }
                else if (minDist <= RIDE_DIST && gridCell.weight == 1)
                {
                    _unit.ForceNonMove = true;
                    AiUpdate = State_Ride;
                }
            }
        }

        private void State_Ride()
        {
            bool bFarExist = false;
            for (int i = 0; i < _unit.vehicleReserve.Count;i++)
            {
                var _unit_from = _unit.vehicleReserve[i];
                if (_unit_from.isGetOnVehicle != null || GameDef.IsTargetDead(_unit_from))
                {
                    _unit.magics[0].MagicChange(75);
                    _unit.vehicleReserve.Remove(_unit_from); --i; continue;
                }

                if (_unit_from != null && _unit_from.Dead == false && _unit_from.isGetOnVehicle == null)
                {                  
                    double dist = NkArithmeticD.Distance2DFromVec3(_unit.CenterPos, _unit.vehicleReserve[i].CenterPos);
                    if (dist < RIDE_DIST)
                    {
                        // 한명만 추가 하자
                        _unit.vehicleRide.Add(_unit_from);
                        _unit_from.GetOnVehicle(_unit);
                        _unit.simViewer.InvalidateMagicInfo(_unit.UID);
                        _unit.Update_All_Select_UI(_unit.UID);
                        _unit.vehicleReserve.RemoveAt(i);

                        // The boarded unit's generalSoldiers board too and are added to
                        // vehicleRide, so one boarding can add several passengers.
                        if (_unit_from.generalSoldiers != null)
                        {
var _gg = _unit_from.generalSoldiers; 
                            for (int j = 0; j < _gg.Count; j++)
                            {
var _ggItem = _gg[j]; 
                                _unit.vehicleRide.Add(_ggItem);
                                _ggItem.GetOnVehicle(_unit);
                            }
                        }

                        // 정원이 찼으면 예약된 조종 유닛들 탑승 취소
                        if (_unit.vehicleRideCnt >= _unit.vehicleMaxRideCnt && _unit_from.Info.canControl > 0 )
                        {
                            for (int j = 0; j < _unit.vehicleReserve.Count; j++)
                            {
                                // 예약명단중 탈 것 조종하는 장수류 해고
                                if (_unit.vehicleReserve[j].Info.canControl > 0)
                                {
                                    _unit.vehicleReserve[j].GetOnVehicleFail(_unit);
                                    // Setting j to -1 rescans vehicleReserve from its start after
                                    // each dismissed unit.
                                    j = -1;
                                }
                            }

                            // i = -1 restarts the outer loop from the first reserved unit.
                            // Otherwise --i offsets the RemoveAt above.
                            i = -1;
                        }
                        else
                            --i;
                    }
                    else if (dist < RIDE_DIST)
                    {
                        bFarExist = true;
                    }
                }
            }

            // Unless bFarExist is set, State_Ride lasts a single tick: the vehicle is unpinned,
            // and State_Normal resumes driving toward any units still in reserve.
            if (bFarExist == false || _unit.vehicleReserve.Count == 0)
            {
                _unit.ForceNonMove = false;
                AiUpdate = State_Normal;
            }
        }
        private void State_GetOff()
        {
            if(_unit.vehicleRide.Count > 0)
            {
                // One passenger, vehicleRide[0], is let off per tick while in range. If the
                // vehicle has moved away, it re-paths to the drop-off point.
                if (NkArithmeticD.Distance2DFromVec3(_unit.vehicleGetOffPos, _unit.CenterPos) < GETON_DIST)
                {
                    _unit.vehicleRide[0].GetOffVehicle(_unit, _unit.vehicleGetOffPos);
                }
                else if(_unit.vehicleGetOffPos != Vector3d.zero && _unit.movePoint == Vector3d.zero)
                {
                    _unit.RequestPathFind(_unit.vehicleGetOffPos);
                }
            }

            // The drop-off point is cleared only once vehicleRide is empty, which keeps
            // State_Normal from heading back to it.
            if(_unit.vehicleRide.Count == 0)
            {
                _unit.vehicleGetOffPos = Vector3d.zero;

                _unit.vehicleRide.Clear();
                _unit.ForceNonMove = false;
                _unit.IgnoreUserCommand = false;
                AiUpdate = State_Normal;
            }
        }

        private void CpuAI()
        {
            if (!_unit.CurPlayer.cpuMode)
                return;
        }
    }
}
