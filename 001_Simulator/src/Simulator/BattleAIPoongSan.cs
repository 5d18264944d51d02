/*
 * Runs one battle unit's AI on each tick. Execute first drops ticks that the room, the unit's
 * state or the base interval rule say to skip. It then runs target search, the return-home timer,
 * movement ordering and the PvP camera-trailer update, always in that order. The constructor
 * installs AttackAction_Normal as the unit's attack callback: ranged units queue a bullet and
 * melee units hit at once. The elapsedTime and GoHomeCheckTime fields carry state between ticks,
 * and Execute refreshes elapsedTime before CheckGoHome reads it.
 */
using BaseTable;
using System;
using System.IO;
using UnityEngine;
using NavMeshPlus.Plugin;

namespace Simulator
{
    public class BattleAIPoongSan : BattleAIOrder
    {
        public BattleAIPoongSan(BattleUnit unit)
        {
	        base._unit	= unit;
	        base._room	= unit.BattleRoom;
	        // Seconds between AI passes, used by the base class's IsSkipByInterval check in
	        // Execute.
	        base._interval = 0.5;

            _unit.AttackAction       = AttackAction_Normal;
			_unit.isAttackTypeNormal = true;
        }

        
        //-------------------------------------------------------------
        override public AiStateReturn Execute(IAiStateContainer asc)
        {
			// Only siege-quest rooms pause the AI before the battle runs; other room types keep
			// going.
			if ( !_room.IsBattleRun && _room.Type == SimBattleRoom.eType.SIEGE_QUEST)	return AiStateReturn.NoCountState;
			// A dead unit is the only case that returns ReleaseState; every other early exit
			// returns NoCountState.
			if ( _unit.Dead )					return AiStateReturn.ReleaseState;
			if ( _unit.CurPlayer != null && _unit.CurPlayer.PLAYERTYPE == BattlePlayer.eType.NATURAL )  return AiStateReturn.NoCountState;
			if ( _unit.stopUpdate ) return AiStateReturn.NoCountState;


            this.elapsedTime = _unit.BattleRoom.ElapsedTime;

            // Casting, stunned, trapped or frozen units are skipped here; Idle units keep running so
            // CheckGoHome can act on them.
            if (_unit.State == BattleUnit.eState.Casting ||
                _unit.BeStun || _unit.BeTrap || _unit.BeFreezing)
                return AiStateReturn.NoCountState;

            if (_unit.NonAttack && _unit.NonMove)
            {
                return AiStateReturn.NoCountState;
            }

            if (this.IsSkipByInterval() == true)
            {
                return AiStateReturn.NoCountState;
            }

            // Order matters: FindEnemy may set Target, CheckGoHome may then clear it and aim at
            // the host, and OrderMove turns whatever Target or targetPos is left into a path
            // request.
            FindEnemy();
            CheckGoHome();
            OrderMove();
            process_target_trailer();

            return AiStateReturn.CountState;
        }

        double	elapsedTime;
        /// <summary>
        /// Zero means the idle timer is not armed.
        /// </summary>
        double  GoHomeCheckTime = 0;
        
        void CheckGoHome()
        {
	        // A unit whose host link is dead never returns home.
	        if ( GameDef.IsTargetDead( _unit.hostLink ) == true ) return;
	        
			if ( _unit.State == BattleUnit.eState.Idle  )
	        {
		        // The timer is armed once, on the first Idle tick; e.g. idle first seen at 42.0
		        // gives a check at 52.0.
		        if ( GoHomeCheckTime == 0 ) GoHomeCheckTime = elapsedTime + 10f;
	        }

	        // A unit that left Idle before expiry is not sent home; the timer is only reset.
	        if ( GoHomeCheckTime < elapsedTime )
	        {
		        if ( _unit.State == BattleUnit.eState.Idle  )
		        {
			        _unit.Target 	= null;
			        _unit.targetPos = _unit.hostLink.Pos;
			        _unit.RequestPathFind( _unit.hostLink.Pos );
		        }
		        GoHomeCheckTime = 0;
	        }
        }
        

        void OrderMove()
        {
	        // Units that cannot move never get a path request.
	        if ( _unit.NonMove || _unit.MoveSpeed <= 0 ) return;
	        if ( _unit.State == BattleUnit.eState.Attack || _unit.State == BattleUnit.eState.Casting || _unit.Casting ) return;
	        if ( _unit.CallFlag || _unit.CallFollow ) return;
	        
			// 위치 계산
			if ( GameDef.IsTargetLive( _unit.Target ) && _unit.NonAttack == false )
			{
				// The attack position is recomputed only when the target has moved or no position
				// is set, which spares a GetAttackablePos call on most ticks.
				if ( _unit.lastTargetPos != _unit.Target.Pos || _unit.targetPos == Vector3d.zero )
				{
					_unit.lastTargetPos = _unit.Target.Pos;
					_unit.targetPos = _unit.GetAttackablePos( _unit.Target );
				}

				// Cleared when the unit can already attack the target from where it stands, so no
				// path is requested toward it this tick.
				if ( _unit.CanAttack( _unit.Target ) == BattleUnit.eCanAttackResult.SUCCESS )
				{
					_unit.targetPos = Vector3d.zero;
				}
			}
			else if ( _unit.targetPos == Vector3d.zero && _unit.targetingPosition != Vector3d.zero )
			{
				_unit.targetPos = _unit.targetingPosition;
			}
			

	        // 걷기 요청
	        if ( _unit.targetPos != Vector3d.zero )
	        {
				// The path is re-requested for the same point only when callBackStopChance is set
				// and the agent has stopped.
				if ( _unit.targetPos != _unit.movePoint || (_unit.callBackStopChance && _unit.agent.State == ActionState.Stop) )
				{
					double dist = NkArithmeticD.Distance2DFromVec3(_unit.targetPos, _unit.Pos );
					// Below 0.1 of 2D distance the unit is treated as already there.
					if ( dist > 0.1f )
					{
						_unit.RequestPathFind( _unit.targetPos);
					}
				}
	        }
        }

        /// <summary>
        /// Last target the trailer logic handled, so the viewer is told only when the target
        /// changes.
        /// </summary>
        BattleUnit targettrailer_oldtarget;
        /// <summary>
        /// Set after the first trailer call and never cleared, so the first-search branch runs once
        /// per AI.
        /// </summary>
        bool       targettrailer_firstsearch;
		/// <summary>
		/// Allows one trailer call for targetAggroUnit; cleared whenever the current target is
		/// dead.
		/// </summary>
		bool 	   targettrailer_aggroSearch;
		void process_target_trailer()
		{
			// Trailer updates apply only to PVP and PVP_QUEST rooms.
			if (this._unit.BattleRoom.Type != SimBattleRoom.eType.PVP && this._unit.BattleRoom.Type != SimBattleRoom.eType.PVP_QUEST)
			{
				return;
			}

			if (GameDef.IsTargetDead(this._unit.Target))
			{
				targettrailer_aggroSearch = false;
				return;
			}

			if (targettrailer_oldtarget == this._unit.Target)
			{
				return;
			}

			BattleUnit tmp = this._unit.Target;
			targettrailer_oldtarget = tmp;

			if (this._unit.BattleRoom.BattleType == SimBattleRoom.eBattleType.RTS)
			{
				// In RTS battles the first trailer waits until the target is within Sight + 8;
				// e.g. Sight 10 needs a distance under 18. Until then the aggro checks below still
				// run.
				var distance = NkArithmeticD.Distance2DFromVec3(this._unit.Target.CenterPos, this._unit.CenterPos);
				if (distance < this._unit.Info.Sight + 8 && targettrailer_firstsearch == false)
                {
					this._unit.simViewer.SetTrailerTarget(this._unit.Target.ID);
					targettrailer_firstsearch = true;
					return;
				}
            }
			else
            {
				// 타겟이 아직 안잡혔을때 처음 한번만 해준다.
				if (targettrailer_firstsearch == false)
				{
					this._unit.simViewer.SetTrailerTarget(this._unit.Target.ID);
					targettrailer_firstsearch = true;
					return;
				}
			}
			// After the first search, a new target is trailed if it holds aggro from this unit, or
			// once if it is the unit's targetAggroUnit.
			if (this._unit.Target.getAggro(this._unit.UID) > 0)
			{
				this._unit.simViewer.SetTrailerTarget(this._unit.Target.ID);
			}
			else if (this._unit.targetAggroUnit == this._unit.Target && targettrailer_aggroSearch == false)
			{
				this._unit.simViewer.SetTrailerTarget(this._unit.Target.ID);
				targettrailer_aggroSearch = true;
			}
		}

        void FindEnemy()
        {
            _unit.BattleUnitFindEnemy(_unit);
        }

        public void AttackAction_Normal(BattleUnit _target)
        {
            if (_unit.AttackType == NrUnitInfo.eAttackType.Range)
            {
                // Half the target's Bound is passed to the viewer along with the bullet.
                double Bound = _target.Bound / 2d;

                // Damage for ranged attacks is applied later, when BattleBullet_Normal reaches its
                // hit time.
                _unit.bulletMgr.Create(new BattleBullet_Normal(_unit, _target, this._room.ElapsedTime, _unit.Info.HitCode));
                _unit.simViewer.ShowBullet(_target.ID, _target.CenterPos, _unit.Info.HitCode, Bound);
                // Only Info.Type 3 plays an attack sound. The listed kinds get fixed clips or stay
                // silent, and every other kind uses a clip path built from Info.Code.
                if (_unit.Info.Type == 3)
                {
                    if (_unit.Kind == 999)
                        _unit.simViewer.PlayAudio(false, "BUILDING/sfx_firewagon_attack_01", true, 1);
                    else if (_unit.Kind == 1023 || _unit.Kind == 1053)
                        _unit.simViewer.PlayAudio(false, "CHAR/archer_attack_01", true, 1);
                    else if (_unit.Kind != 1010 && _unit.Kind != 1016 && _unit.Kind != 1003 && _unit.Kind != 998)
                        _unit.simViewer.PlayAudio(false, string.Format("CHAR/{0}_attack_01", _unit.Info.Code), true, 1);
                }
            }
            else
            {
                // Melee attacks apply the hit immediately, with no bullet.
                _unit.Hit(false, _target);
            }
        }

    }
}
