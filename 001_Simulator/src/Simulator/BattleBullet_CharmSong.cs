/*
 * Moves a magic projectile in a straight line from the owner's center toward a fixed target point.
 * Every loopTime seconds of battle time it fires the hit action at its current position.
 * BulletSetting must run before Update, because it loads the table row that supplies BULLETSPEED
 * and places the bullet. Update returns this, with result set to REUSE to keep the bullet or
 * REMOVE to drop it.
 */
using System;
using UnityEngine;
using Simulator;
using BaseTable;

namespace Simulator
{
    /// <summary>
    /// 유닛에게 곡조 스킬을 마법이펙트로 쏜다
    /// </summary>
    public class BattleBullet_CharmSong : BattleBullet
    {
        // datatable info
        BaseTable.NrMagicInfo Info;

        /// <summary>
        /// Applied at the bullet's position on each loop tick; when null, the bullet only flies and
        /// is removed once it reaches the target.
        /// </summary>
        BattleMagicAction hitAction = null;

        double lastLoopTime = 0f;
        double startTime;
        /// <summary>
        /// Interval between hit checks in battle seconds; the loop step runs only while this is not
        /// negative.
        /// </summary>
        double loopTime = 0.05f;

        public BattleBullet_CharmSong(BattleUnit owner, Vector3d targetPos, int magicKind, BattleMagicAction magicAction)
        {
            BulletSetting(owner, targetPos, magicKind, magicAction);
        }

        public void BulletSetting(BattleUnit owner, Vector3d targetPos, int magicKind, BattleMagicAction magicAction)
        {
            InitBullet(owner);

            this.magicKind = magicKind;

            Info = NrTSingleton<TableMagicInfo>.Instance.Get(magicKind, owner.BattleRoom.Type);

            this.owner = owner;
            this.targetPosition = targetPos;
            this.hitAction = magicAction;
            this.startPosition = owner.CenterPos;

            // The bullet starts one unit along the start-to-target direction, not at the owner's
            // center.
            this.bulletPosition = this.startPosition + Vector3d.Normalize(this.targetPosition - this.startPosition);

            startTime = owner.BattleRoom.ElapsedTime;
            lastLoopTime = startTime;
        }

        public override BattleBullet Update()
        {
            // 투사체 처리
            double fairDist = NkArithmeticD.Distance2DFromVec3(bulletPosition, targetPosition);
            // Travel for this step is the battle time since the previous update times the table
            // speed: a 0.1 s step at speed 10 gives 1 unit, and if only 0.5 remains, the else
            // branch snaps to the target instead of overshooting.
            double dist = (elapsedTime - beforeTime) * Info.BULLETSPEED;

            if (SyncData.IsT1OverT2(fairDist, dist))
            {
                Vector3d nDir = Vector3d.Normalize(targetPosition - bulletPosition);
                Vector3d newPos = nDir * dist;
                this.bulletPosition = this.bulletPosition + newPos;
            }
            else
            {
                this.bulletPosition = targetPosition;
            }

            // loop 처리
            if (loopTime >= 0 && SyncData.IsT1OverT2(elapsedTime, lastLoopTime + loopTime))
            {
                lastLoopTime = elapsedTime;
                if (hitAction != null)
                {
                    // If the hit action returns a live unit, the bullet ends at once, even
                    // mid-flight.
                    target = BattleMagicObj.ActiveMagicTarget(battleRoom, ownerID, ownerKind, ownerUid, ownerTeamId, ownerPos, null, bulletPosition, bulletPosition, hitAction, Info);

                    if (GameDef.IsTargetLive(target))
                    {
                        result = STATE_BULLET.REMOVE;
                        return this;
                    }
                }
            }

            // 불릿 유지
            if (this.bulletPosition != this.targetPosition)
            {
                result = STATE_BULLET.REUSE;
                return this;
            }

            result = STATE_BULLET.REMOVE;
            return this;
        }
    }
}
