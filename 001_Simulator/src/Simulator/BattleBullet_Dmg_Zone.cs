/*
 * Creates a stationary damage zone that, on each tick, damages enemy units near a ground point and
 * within a height band, until its lifetime runs out. The constructor records the time window from
 * the room's elapsed time and starts the visual effect for the full lifetime, so the effect does
 * not depend on Update. Update runs the damage ticks and reports REUSE or REMOVE.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Simulator;
using BaseTable;

namespace Simulator
{
    public class BattleBullet_Dmg_Zone : BattleBullet
    {
        double loopTime = 0;
        double lastLoopTime = 0;
        double startTime;
        double endTime;

        double radius = 0f;
        int damage = 0;
        double targetHeight = 0f;
        Vector3d centerPos = new Vector3d();

        public BattleBullet_Dmg_Zone(BattleUnit owner, Vector3d targetPos, double height, double radius, int damage, double lifeTime, double tickTime, string effect)
        {
            InitBullet(owner);

            targetPosition = targetPos;

            startTime = owner.BattleRoom.ElapsedTime;
            // endTime is absolute battle time: a zone created at 12.0 with lifeTime 3.0 ends at
            // 15.0.
            endTime = startTime + lifeTime;
            lastLoopTime = startTime;
            loopTime = tickTime;

            targetHeight = height;
            this.radius = radius;
            this.damage = damage;

            battleRoom.simBattleViewer.MakeInstantObjectForEndPlay(effect, targetPosition, (float)radius, (float)lifeTime);
        }

        public override BattleBullet Update()
        {
            // The tick test comes first, so a tick due at or after endTime still deals damage
            // before the zone is removed.
            if (SyncData.IsT1OverT2(elapsedTime, lastLoopTime + loopTime))
            {
                lastLoopTime = elapsedTime;

                List<BattleUnit> unitList = battleRoom.GetUnitInDivideDist(targetPosition, radius);

                for (int i = 0; i < unitList.Count; ++i)
                {
                    BattleUnit unit = unitList[i];

                    if (GameDef.IsTargetDead(unit))
                        continue;

                    if (ownerTeamId == unit.TeamID)
                        continue;

                    // The zone is treated as a square with side 2*radius when measuring the
                    // rectangle-edge distance to each unit's own size box.
                    double sizeX = radius * 2f;
                    double sizeY = sizeX;

                    double dist = owner.GetRectSideDistance(targetPosition, sizeX, sizeY, unit.CenterPos, unit.sizeX, unit.sizeY);

                    if (SyncData.IsT1OverT2(radius, dist))
                    {
                        // Units more than 2 units above or below the zone's height are skipped
                        // even when they are inside the radius.
                        if ( Mathd.Abs(targetHeight - unit.Pos.y) > 2f )
                            continue;

                        double weight = NrTSingleton<BaseTable.TableDamageWeight>.Instance.GetDamageWeight(ownerKind, unit.Kind, battleRoom.Type);

                        // Damage is scaled by the attacker/defender kind weight for this room type
                        // and truncated to int, so 100 * 1.25 gives 125 and 100 * 0.333 gives 33.
                        unit.OnDamaged(null, ownerPlayer, (int)(damage * weight));
                    }
                }
                result = SyncData.IsT1OverT2(elapsedTime, endTime) ? STATE_BULLET.REMOVE : STATE_BULLET.REUSE;
                return this;
            }
            else if (SyncData.IsT1OverT2(elapsedTime, endTime))
            {
                result = STATE_BULLET.REMOVE;
                return this;
            }

            result = STATE_BULLET.REUSE;
            return this;
        }
    }
}
