/*
 * Runs target selection and movement for an attacking unit. After Execute's guards (siege quest
 * not started, death, NATURAL player, stopped updates, disabled states, interval, portal travel),
 * each tick calls FindEnemy, checkEnemyRunAway, OrderMove and process_target_trailer in that
 * order. Because of this order, movement and the target marker work on the target chosen in the
 * same tick, sharing _unit.Target, targetPos and searchTarget. The constructor installs
 * AttackAction_Normal as the unit's attack callback; it fires a bullet for ranged units and hits
 * directly otherwise.
 */
using System;
using UnityEngine;
using BaseTable;

namespace Simulator
{
    public class BattleAIFlagMan : BattleAIOrder
    {
        private double _lastSearchTime;

        private BattleUnit targettrailer_oldtarget = null;
        private bool targettrailer_firstsearch = false;
        private bool targettrailer_aggroSearch = false;

        public BattleAIFlagMan(BattleUnit unit)
        {
            _unit = unit;
            _room = unit.BattleRoom;
            // Only SIEGE and RTS battles set the interval here; other battle types keep the
            // inherited _interval.
            if (_room.BattleType == SimBattleRoom.eBattleType.SIEGE)
            {
                _interval = 0.5f; 
            }
            else if (_room.BattleType == SimBattleRoom.eBattleType.RTS)
            {
                _interval = 0.5f;
            }
            _unit.AttackAction = AttackAction_Normal;
            _unit.isAttackTypeNormal = true; 
        }

        public override AiStateReturn Execute(IAiStateContainer asc)
        {
            // 공성 퀘스트는 전투 시작 전 대기
            if (!_room.IsBattleRun && _room.Type == SimBattleRoom.eType.SIEGE_QUEST) {
                return AiStateReturn.NoCountState;
            }

            // 죽었으면 종료
            if (_unit.Dead)
                return AiStateReturn.ReleaseState;

            // NORMAL 유저이면 종료
            if (_unit.CurPlayer != null && _unit.CurPlayer.PLAYERTYPE == BattlePlayer.eType.NATURAL)
                return AiStateReturn.NoCountState;

            // 업데이트 정지
            if (_unit.stopUpdate)
                return AiStateReturn.NoCountState;

            if (_unit.State == BattleUnit.eState.None || _unit.State == BattleUnit.eState.Casting || _unit.BeStun || _unit.BeTrap || _unit.BeFreezing)
                return AiStateReturn.NoCountState;

            // 공격금지, 이동금지
            if (_unit.NonAttack && _unit.NonMove)
                return AiStateReturn.NoCountState;

            // 인터벌체크
            if (IsSkipByInterval())
                return AiStateReturn.NoCountState;

            // 포탈 이동
            if (_unit.MoveToPortal())
                return AiStateReturn.NoCountState;

            FindEnemy();

            checkEnemyRunAway();

            OrderMove();

            process_target_trailer();

            return AiStateReturn.CountState;
        }

        private void checkEnemyRunAway()
        {
            // Releases a moving target in RTS battles when the unit has had no new target, attack,
            // damage or move for three seconds. For example, at room time 20 with lastAttackTime
            // 16.5 the attack test passes (19.5 < 20), but lastOnDamagedTime 17.5 gives 20.5, so
            // the target is kept.
            if (_room.BattleType == SimBattleRoom.eBattleType.RTS &&
                GameDef.IsTargetLive(_unit.Target) && 
                _unit.Target.State == BattleUnit.eState.Move &&
                _unit.lastSetTargetTime + 3f < _room.ElapsedTime && 
                _unit.lastAttackTime + 3f < _room.ElapsedTime && 
                _unit.lastOnDamagedTime + 3f < _room.ElapsedTime && 
                _unit.lastMoveTime + 3f < _room.ElapsedTime &&
                _unit.lastTargetingPosition != Vector3d.zero)
            {
                // 타겟을 놔준다
                _unit.Target = null;
                // Attacks are blocked for 0.1 s and the unit walks back to where it last took a
                // target. targetPos is set so OrderMove keeps that destination.
                _unit.NonAttackTime = _room.ElapsedTime + 0.1f;
                _unit.targetPos = _unit.lastTargetingPosition;
                _unit.RequestPathFind(_unit.lastTargetingPosition);
            }
        }

        private void OrderMove()
        {
            // No Move
            if (_unit.NonMove || _unit.MoveSpeed <= 0)
                return;

            // The first magic is read below, so a unit with no magics never moves here. Movement
            // then waits on that magic's cooldown and resumes only in its last second: used at 10
            // with reuse 5, the unit stays put until room time 14.
            if(_unit.magics.Count == 0)
                return;

            // 스킬 사용중이면 패스
            if (_unit.magics[0].Time_UseMagic + _unit.magics[0].GetReuseTime() > _unit.BattleRoom.ElapsedTime + 1.0f)
                return;

            // 호출 이동중이면 패스
            if (_unit.CallFlag)
                return;

            if (GameDef.IsTargetLive(_unit.Target) && !_unit.NonAttack)
            {
                // The attack position is recomputed only when the target has moved or no position
                // is stored, so GetAttackablePos isn't called every tick.
                if (_unit.lastTargetPos != _unit.Target.Pos || _unit.targetPos == Vector3d.zero)
                {
                    _unit.lastTargetPos = _unit.Target.Pos;
                    _unit.targetPos = _unit.GetAttackablePos(_unit.Target);
                }

                // When the target is already attackable, targetPos is cleared so no path is
                // requested and the unit stays to attack.
                if (_unit.CanAttack(_unit.Target) == BattleUnit.eCanAttackResult.SUCCESS)
                    _unit.targetPos = Vector3d.zero;
            }

            if (_unit.targetPos != Vector3d.zero)
            {
                // A path is requested only for a new destination or a stopped agent, and not when
                // the unit is already within 0.1 of it.
                if (_unit.targetPos != _unit.movePoint || _unit.agent.State == NavMeshPlus.Plugin.ActionState.Stop)
                {
                    double dis = NkArithmeticD.Distance2DFromVec3(_unit.targetPos, _unit.Pos);
                    if (dis > 0.1f)
                        _unit.RequestPathFind(_unit.targetPos);
                }
            }
        }


        // 타겟이 바뀌었을 때 타겟 표시 이펙트를 출력
        private void process_target_trailer()
        {
            // A dead target resets the aggro flag, so the trailer can show again the next time the
            // aggro unit becomes the target.
            if (GameDef.IsTargetDead(_unit.Target))
            {
                targettrailer_aggroSearch = false;
                return;
            }

            // 기존의 타겟과 같으면 조건에 충족하지않으므로 early exit
            if (targettrailer_oldtarget == _unit.Target)
                return;

            BattleUnit target = _unit.Target;
            // The target is recorded before any display. In RTS, a target first seen outside sight
            // range plus 8 isn't shown later unless the target changes.
            targettrailer_oldtarget = target;

            // 타겟이 시야 범위 안에 있으면 최초 1회 출력
            if (_unit.BattleRoom.BattleType == SimBattleRoom.eBattleType.RTS)
            {
                double dist = NkArithmeticD.Distance2DFromVec3(_unit.Target.CenterPos, _unit.CenterPos);
                if (dist < _unit.Info.Sight + 8f && 
                    targettrailer_firstsearch == false)
                {
                    _unit.simViewer.MakeInstantObjectDmPos("Prefabs/Effects/eff_grid_target_red", 1f, 1f, _unit.Target.ID);
                    _unit.simViewer.SetTrailerTarget(_unit.Target.ID);
                    // targettrailer_firstsearch is never cleared in this class, so this first
                    // display happens once for the life of the AI. Returning here also skips the
                    // aggro check for that change.
                    targettrailer_firstsearch = true;
                    return;
                }
            }
            else
            {
                // RTS 모드가 아니면 1회 출력
                if (targettrailer_firstsearch == false)
                {
                    _unit.simViewer.MakeInstantObjectDmPos("Prefabs/Effects/eff_grid_target_red", 1f, 1f, _unit.Target.ID);
                    _unit.simViewer.SetTrailerTarget(_unit.Target.ID);
                    targettrailer_firstsearch = true;
                    return;
                }
            }

            // 우리를 치고 있으면 항시 출력해준다
            if (_unit.Target.getAggro(_unit.UID) > 0){
                _unit.simViewer.SetTrailerTarget(_unit.Target.ID);
            }
            else{
                // 어그로 대상이 타겟이면 한번 출력
                if (_unit.targetAggroUnit == _unit.Target && targettrailer_aggroSearch == false)
                {
                    _unit.simViewer.SetTrailerTarget(_unit.Target.ID);
                    targettrailer_aggroSearch = true;
                }
            }
       }

        private void FindEnemy()
        {
            if (_unit.NonAttack)
                return;

            // 선택간격 일정시간 후에 다시 찾는다
            if (SyncData.IsT1OverT2( _room.ElapsedTime, _lastSearchTime))
                _unit.searchTarget = true;

            // Without that flag, a search runs only when the current target is dead.
            if (!(_unit.searchTarget || GameDef.IsTargetDead(_unit.Target)))
                return;

            BattleUnit tgtEnemy = _room.FindEnemy(_unit, false);
          
            // When no enemy is found, the sub target or the host serve as fallbacks, each only if
            // TableBattlePriority gives a positive priority for this room type.
            if (tgtEnemy == null)
            {
                // 보조타겟이 있으면 보조타겟 처리
                if(GameDef.IsTargetLive(_unit.SubTarget))
                {
                    // A positive priority lets the sub target take over, as the host's target
                    // also needs a positive priority for the host to be chosen.
                    int priority = NrTSingleton<TableBattlePriority>.Instance.GetPriority(_unit.Kind, _unit.SubTarget.Kind, _room.Type);
                    if(priority > 0)
                        _unit.Target = _unit.SubTarget;
                }
                else if(GameDef.IsTargetLive(_unit.hostTarget) && GameDef.IsTargetLive(_unit.hostTarget.Target)){
                    int priority = NrTSingleton<TableBattlePriority>.Instance.GetPriority(_unit.Kind, _unit.hostTarget.Kind, _room.Type);
                    if (priority > 0){
                        _unit.Target = _unit.hostTarget;
                    }
                }
                else if(GameDef.IsTargetDead(_unit.Target))
                    _unit.Target = null;
            }
            else if (GameDef.IsTargetDead(_unit.Target) || tgtEnemy != _unit.Target)
            {
                // 적 유닛이 근처에 있으면 타겟
                bool bUpdateRequest = true; 
                // The current target is kept when the found enemy is the same unit as the live
                // ObstacleTarget.
                if (GameDef.IsTargetLive(_unit.Target) && GameDef.IsTargetLive(_unit.ObstacleTarget) && _unit.ObstacleTarget == tgtEnemy)
                    bUpdateRequest = false;

                if (bUpdateRequest)
                {
                    _unit.ObstacleTarget = null;
                    _unit.Target = tgtEnemy;
                }
                _lastSearchTime = _room.ElapsedTime + 1.0;
            }

            // searchTarget stays set while nothing is found, so the search repeats on each
            // processed tick until an enemy turns up.
            if (GameDef.IsTargetLive(tgtEnemy))
            {
                _unit.searchTarget = false;
                _unit.targetPos = Vector3d.zero;
            }

            if (_unit.BattleRoom.simulator.FrameHashLogger.active == true)
            {
                if (tgtEnemy != null)
                {
                    var logMessage = string.Format("[AIFind: {0}{1}.{2} > {3}.{4}]",
                        _unit.CurPlayer.NickName, _unit.ID, _unit.Info.Name,
                        tgtEnemy.ID, tgtEnemy.Info.Name);

                    _unit.BattleRoom.simulator.FrameHashLogger.Log(_room.SIMFRAME, _room.ELAPSEDTIME, logMessage);
                }
                else
                {
                    var logMessage = string.Format("[AIFind: {0}{1}.{2} > null]",
                        _unit.CurPlayer.NickName, _unit.ID, _unit.Info.Name);

                    _unit.BattleRoom.simulator.FrameHashLogger.Log(_room.SIMFRAME, _room.ELAPSEDTIME, logMessage);
                }
            }
        }

        public void AttackAction_Normal(BattleUnit _target)
        {
            if (_unit.AttackType == NrUnitInfo.eAttackType.Range)
            {
                // Half the target's bound goes to the viewer, so Bound 2 gives 1. The bullet
                // carries the room time and the unit's HitCode.
                double targetBound = _target.Bound / 2.0f;
                _unit.bulletMgr.Create(new BattleBullet_Normal(_unit, _target, _room.ElapsedTime, _unit.Info.HitCode));
                _unit.simViewer.ShowBullet(_target.ID, _target.CenterPos, _unit.Info.HitCode, targetBound);
            }
            else
                _unit.Hit(false, _target);
        }
    }
}
