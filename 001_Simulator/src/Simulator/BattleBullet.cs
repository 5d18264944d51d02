/*
 * Base for every projectile in the simulator. The InitBullet overloads copy the owner's ID, kind,
 * UID, team, position, room and clock at creation, so subclasses apply effects from these copies.
 * The player overload has no owner unit: it uses -1 for ID and kind and the magic position as
 * origin. BattleBulletManager sets elapsedTime, calls the overridden Update each tick, then reads
 * result to keep or drop the bullet.
 */
using BaseTable;
using UnityEngine;

namespace Simulator
{
    public class BattleBullet
    {
        public BattleUnit owner;
        public BattlePlayer ownerPlayer;
        public short ownerID;
        public int ownerKind;
        public long ownerUid;
        public int ownerTeamId;
        public Vector3d ownerPos;
        public BattleUnit target;

        public SimBattleRoom battleRoom = null;
        public double elapsedTime;
        /// <summary>
        /// Time of the previous update; subclasses use elapsedTime minus beforeTime as the step
        /// size.
        /// </summary>
        public double beforeTime = 0;

        public Vector3d startPosition;
        public Vector3d targetPosition;
        public Vector3d bulletPosition;
        public int magicKind = -1;
        public double endMotionTime = -1;

        /// <summary>
        /// Bullets stay queued unless Update sets REMOVE.
        /// </summary>
        public STATE_BULLET result = STATE_BULLET.REUSE;

        public void InitBullet(BattleUnit _owner)
        {
            this.owner = _owner;
            this.ownerID = _owner.ID;
            this.ownerKind = _owner.Kind;
            this.ownerUid = _owner.UID;
            this.ownerTeamId = _owner.TeamID;
            this.ownerPos = _owner.CenterPos;
            this.battleRoom = _owner.BattleRoom;
            this.elapsedTime = owner.BattleRoom.ElapsedTime;
            this.beforeTime = elapsedTime;
            this.ownerPlayer = owner.CurPlayer;
        }
        public void InitBullet(BattlePlayer _ownerPlayer, Vector3d _magicPos)
        {
            this.owner = null;
            this.ownerID = -1;
            this.ownerKind = -1;
            this.ownerUid = _ownerPlayer.uid;
            this.ownerTeamId = _ownerPlayer.teamID;
            this.ownerPos = _magicPos;
            this.battleRoom = _ownerPlayer.BattleRoom;
            this.elapsedTime = _ownerPlayer.BattleRoom.ElapsedTime;
            this.beforeTime = elapsedTime;
            this.ownerPlayer = _ownerPlayer;
        }

        public virtual BattleBullet Update()
        {
            return null;
        }
    }
}
