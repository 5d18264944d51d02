/*
 * Runs an aura centered on the owner's current position. For the table's KEEPTIME it fires the
 * multi-hit action at a set interval, then fires the finishing hit once and removes itself. Each
 * hit passes owner.CenterPos as read at that update, so the area follows the owner as it moves
 * while targetPosition stays as given. SetLoop and SetFinish need to be called before the first
 * Update, because with no positive interval Update goes straight to the finish. The bullet ends
 * early when the owner dies or stops casting.
 */
using System;
using UnityEngine;
using Simulator;
using BaseTable;

namespace Simulator
{
    public class BattleBullet_Magic_Aura : BattleBullet
    {
        // magic table info
        BaseTable.NrMagicInfo Info;

        BattleMagicAction hitAction = null;
        BattleMagicAction multiHitAction = null;
        double multiHitLoopTime = 0f;
        double lastMultiHitLoopTime = 0f;

        double startTime;
        double keepTime;

        public BattleBullet_Magic_Aura(BattleUnit owner, Vector3d targetPos, int magicKind)
        {
            BulletSetting(owner, targetPos, magicKind);
        }

        public void BulletSetting(BattleUnit owner, Vector3d targetPos, int magicKind)
        {
            InitBullet(owner);

            this.magicKind = magicKind;

            Info = NrTSingleton<TableMagicInfo>.Instance.Get(magicKind, owner.BattleRoom.Type);

            this.owner = owner;
            this.startPosition = owner.CenterPos;
            this.targetPosition = targetPos;

            startTime = owner.BattleRoom.ElapsedTime;
            lastMultiHitLoopTime = startTime;
            keepTime = Info.KEEPTIME + startTime;
        }

        public void SetLoop(BattleMagicAction _multiHitAction, double _multiHitLoopTime)
        {
            multiHitAction = _multiHitAction;
            multiHitLoopTime = _multiHitLoopTime;
        }

        public void SetFinish(BattleMagicAction _hitAction)
        {
            hitAction = _hitAction;
        }

        public override BattleBullet Update()
        {
            // cancel break
            if (Info.CANCEL_BREAK)
            {
                // With CANCEL_BREAK this test runs before the forced-finish branch, so a dead or
                // non-casting owner drops the aura without its finishing hit; without
                // CANCEL_BREAK, the forced finish below still gets to fire.
                if (GameDef.IsTargetDead(owner) || owner.Casting == false)
                {
                    result = STATE_BULLET.REMOVE;
                    return this;
                }
            }

            if (SyncData.IsT1OverT2(owner.forceSkillFinish, elapsedTime))
            {
                if (hitAction != null)
                {
                    BattleMagicObj.ActiveMagicTarget(battleRoom, ownerID, ownerKind, ownerUid, ownerTeamId, owner.CenterPos, null, owner.CenterPos, targetPosition, hitAction, Info);
                }
                result = STATE_BULLET.REMOVE;
                return this;
            }

            // Even without CANCEL_BREAK, the aura cannot outlive its owner's death or the end of
            // casting; it is simply removed, with no finishing hit.
            if (GameDef.IsTargetDead(owner) || owner.Casting == false)
            {
                result = STATE_BULLET.REMOVE;
                return this;
            }

            if (SyncData.IsT1OverT2( keepTime, elapsedTime ) && multiHitLoopTime > 0f)
            {
                if (SyncData.IsT1OverT2(elapsedTime, lastMultiHitLoopTime + multiHitLoopTime))
                {
                    lastMultiHitLoopTime = elapsedTime;

                    if (multiHitAction != null)
                    {
                        // Positions come from the owner at this update, not from the startPosition
                        // recorded at setup.
                        BattleMagicObj.ActiveMagicTarget(battleRoom, ownerID, ownerKind, ownerUid, ownerTeamId, owner.CenterPos, null, owner.CenterPos, targetPosition, multiHitAction, Info);
                    }
                }
                result = STATE_BULLET.REUSE;
                return this;
            }
            else
            {
                if (hitAction != null)
                {
                    BattleMagicObj.ActiveMagicTarget(battleRoom, ownerID, ownerKind, ownerUid, ownerTeamId, owner.CenterPos, null, owner.CenterPos, targetPosition, hitAction, Info);
                }
            }

            result = STATE_BULLET.REMOVE;
            return this;
        }
    }
}
