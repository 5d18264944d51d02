/*
 * Runs an owner-centered aura that ends on the owner's death or a forced finish but keeps ticking
 * after the owner stops casting. For the table's KEEPTIME it fires the multi-hit action at each
 * interval around owner.CenterPos as read at that update, then fires the finishing hit once and
 * removes itself. SetLoop and SetFinish have to be called before the first Update, because with no
 * positive interval the first Update goes straight to the finishing branch.
 */
using System;
using UnityEngine;
using Simulator;
using BaseTable;

namespace Simulator
{
    public class BattleBullet_Magic_Aura2 : BattleBullet
    {
        // magic table info
        BaseTable.NrMagicInfo Info;

        BattleMagicAction hitAction = null;
        BattleMagicAction multiHitAction = null;
        double multiHitLoopTime = 0f;
        double lastMultiHitLoopTime = 0f;

        double startTime;
        double keepTime;

        public BattleBullet_Magic_Aura2(BattleUnit owner, Vector3d targetPos, int magicKind)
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
            // keepTime is absolute battle time: start 5.0 plus KEEPTIME 4.0 gives 9.0, and with a
            // 0.5 interval the multi-hit repeats about every half second until then.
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
            if (Info.CANCEL_BREAK)
            {
                // With CANCEL_BREAK, owner death removes the aura before a forced finish can fire
                // its finishing hit; casting state is never checked in this class.
                if (GameDef.IsTargetDead(owner))
                {
                    result = STATE_BULLET.REMOVE;
                    return this;
                }
            }

            // A forced finish fires the finishing hit at the owner's current center and ends the
            // aura.
            if (SyncData.IsT1OverT2(owner.forceSkillFinish, elapsedTime))
            {
                if (hitAction != null)
                {
                    BattleMagicObj.ActiveMagicTarget(battleRoom, ownerID, ownerKind, ownerUid, ownerTeamId, owner.CenterPos, null, owner.CenterPos, targetPosition, hitAction, Info);
                }
                result = STATE_BULLET.REMOVE;
                return this;
            }

            // Without CANCEL_BREAK, a dead owner still ends the aura here, with no finishing hit.
            if (GameDef.IsTargetDead(owner))
            {
                result = STATE_BULLET.REMOVE;
                return this;
            }

            if (SyncData.IsT1OverT2(keepTime, elapsedTime) && multiHitLoopTime > 0f)
            {
                if (SyncData.IsT1OverT2(elapsedTime, lastMultiHitLoopTime + multiHitLoopTime))
                {
                    lastMultiHitLoopTime = elapsedTime;

                    if (multiHitAction != null)
                    {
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
