/*
 * Sends a unit toward a fixed point chosen when it takes a target, with attacks forced off while
 * it travels. It may attack only after it stops near that point or within 3 of the target.
 * State_Normal is the only state. AttackAction is installed as the unit's attack callback and
 * always fires a bullet, whatever the unit's attack type.
 */
using UnityEngine;
using BaseTable;

namespace Simulator
{
        public class BattleAIFourdevas : BattleAIOrder
        {
	    private delegate void AIUPDATE(); 
        
	    private AIUPDATE AiUpdate; 
            
    	    private Vector3d targetPos = Vector3d.zero; 

      	    public BattleAIFourdevas(BattleUnit unit)
            {
                _room = unit.BattleRoom; 
                _unit = unit;
                _interval = 1.0d;
                
                AiUpdate = State_Normal;
		
                _unit.AttackAction = AttackAction;
                _unit.isAttackTypeNormal = false; 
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

            AiUpdate();

            return AiStateReturn.CountState;
        }
        private void State_Normal() 
        {
            // 타겟을 찾으면 목표 위치를 고정하고 출발
            if (GameDef.IsTargetDead(_unit.Target) || _unit.searchTarget)
            {
                // A search starts with attacks allowed, and ForceNonAttack is set again afterwards
                // even when no enemy was found.
                _unit.ForceNonAttack = false;
                BattleUnit enemy = _room.FindEnemy(_unit, false);
                if (GameDef.IsTargetLive(enemy))
                {
                    _unit.Target = enemy;
                    int blockIndex = _unit.MoveTo(_unit.Target.CenterPos, true);
                    // A MoveTo result of 0 or more is passed to GetUnit as the ID of the unit
                    // blocking the path.
                    if (blockIndex >= 0)
                    {
                        // 경로를 막는 유닛
                        enemy = _room.GetUnit((short)blockIndex);
                        if (GameDef.IsTargetLive(enemy))
                        {
                            // For a target of kind 999 the blocker becomes the target. For a
                            // blocker of kind 17 the goal is a point found by GetCloseATBPoint
                            // within 10 of the target, and if that search fails targetPos keeps
                            // its earlier value.
                            if (_unit.Target.Kind == 999)
                            {
                                _unit.Target = enemy;
                                targetPos = _unit.Target.CenterPos;
                            }
                            else if (enemy.Kind == 17)
                            {
                                NavMeshPlus.Plugin.Point closePoint;
                                if (_room.cellManager.GetCloseATBPoint(_unit.Target.CenterPos, 10, _unit.agent.Size, out closePoint, _room.cellManager.closeFunc_closeOutSide))
                                    targetPos = _unit.agent.navService.GetWorldPosition(closePoint);
                            }
                            else
                            {
                                targetPos = _unit.Target.CenterPos;
                            }
                        }
                    }
                    else
                    {
                        targetPos = _unit.Target.CenterPos;
                    }
                }

                _unit.searchTarget = false;
                _unit.ForceNonAttack = true;
            }

            if (GameDef.IsTargetLive(_unit.Target))
            {
                // 목표 위치나 타겟 근처에 도착하면 정지 후 공격 허용
                if (_unit.ForceNonAttack)
                {
                    double goalDist = NkArithmeticD.Distance2DFromVec3(targetPos, _unit.Pos);
                    double targetDist = NkArithmeticD.Distance2DFromVec3(_unit.Target.CenterPos, _unit.Pos);
                    // For example, being 0.4 from the goal, or 2.5 from a distant target, stops
                    // the unit and allows attacks.
                    if (goalDist < 0.5 || targetDist < 3)
                    {
                        _unit.Stop();
                        _unit.ForceNonAttack = false;
                    }
                }

                // The path is re-requested whenever the move point differs from the goal. A zero
                // targetPos means no goal has been set yet.
                if (_unit.movePoint != targetPos && targetPos != Vector3d.zero)
                    _unit.RequestPathFind(targetPos);
            }
	    }
        public void AttackAction(BattleUnit _target)
        {
            double targetBound = _target.Bound / 2.0f; 
            _unit.bulletMgr.Create(new BattleBullet_Normal(_unit, _target, _room.ElapsedTime, _unit.Info.HitCode)); 
            _unit.simViewer.ShowBullet(_target.ID, _target.CenterPos, _unit.Info.HitCode, targetBound);
        }
	}
}
