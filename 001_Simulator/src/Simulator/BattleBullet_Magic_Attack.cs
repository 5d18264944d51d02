/*
 * Runs a magic attack fixed on a target point for the table's KEEPTIME. While that time lasts it
 * fires the multi-hit action at a set interval; when it ends it fires the finishing hit once and
 * removes itself. Callers construct it, then call SetLoop and SetFinish before the first Update.
 * With no loop interval, Update goes straight to the finishing branch, and with no finish action
 * nothing fires at the end. The owner can cut it short through forceSkillFinish or, for cancelable
 * magic, by dying or stopping casting.
 */
using System;
using UnityEngine;
using Simulator;
using BaseTable;

namespace Simulator
{
    public class BattleBullet_Magic_Attack : BattleBullet
    {
        // magic table info
        BaseTable.NrMagicInfo Info;

        BattleMagicAction hitAction = null;
        BattleMagicAction multiHitAction = null;
        double multiHitLoopTime = 0f;
        double lastMultiHitLoopTime = 0f;

        double startTime;
        double keepTime;

        public BattleBullet_Magic_Attack(BattleUnit owner, Vector3d targetPos, int magicKind)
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
            // keepTime is absolute battle time: start 10.0 with KEEPTIME 3.0 gives 13.0, and with
            // a 1.0 loop the multi-hit fires about once a second until then.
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
            // A forced finish fires the finishing hit at once and removes the bullet. It is
            // checked before the cancel test, so it fires even when the owner is dead or no longer
            // casting.
            if (this.owner.forceSkillFinish > elapsedTime)
            {
                if (hitAction != null)
                {
                    BattleMagicObj.ActiveMagicTarget(battleRoom, ownerID, ownerKind, ownerUid, ownerTeamId, ownerPos, null, targetPosition, targetPosition, hitAction, Info);
                }
                result = STATE_BULLET.REMOVE;
                return this;
            }

            if (Info.CANCEL_BREAK)
            {
                // Cancelable magic is dropped here without any finishing hit.
                if (GameDef.IsTargetDead(owner) || owner.Casting == false)
                {
                    result = STATE_BULLET.REMOVE;
                    return this;
                }
            }

            if (SyncData.IsT1OverT2(keepTime, elapsedTime) && multiHitLoopTime > 0f)
            {
                if (SyncData.IsT1OverT2(elapsedTime, lastMultiHitLoopTime + multiHitLoopTime))
                {
                    lastMultiHitLoopTime = elapsedTime;

                    if (multiHitAction != null)
                    {
                        BattleMagicObj.ActiveMagicTarget(battleRoom, ownerID, ownerKind, ownerUid, ownerTeamId, ownerPos, null, targetPosition, targetPosition, multiHitAction, Info);
                    }
                }
                result = STATE_BULLET.REUSE;
                return this;
            }
            else
            {
                if (hitAction != null)
                {
                    BattleMagicObj.ActiveMagicTarget(battleRoom, ownerID, ownerKind, ownerUid, ownerTeamId, ownerPos, null, targetPosition, targetPosition, hitAction, Info);
                }
            }

            result = STATE_BULLET.REMOVE;
            return this;
        }
    }
}
