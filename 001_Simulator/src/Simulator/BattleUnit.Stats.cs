/*
 * Holds a battle unit's combat stats and the barrack production loop. ACStat stores each core stat
 * XOR-masked with a key and keeps a second copy under a different key, so a mismatch between the
 * two shows up in Invalid. The public stat properties read through that store or plain fields, and
 * attack and move speed add the owner's per-kind upgrade percentage on read. A barrack runs by
 * swapping Barrack_AiUpdate between Barrack_State_Idle, which picks the next queued kind, reserves
 * capacity and sets a timer, and Barrack_State_Making, which spawns the unit at a free cell found
 * by Barrack_FindMakePos. RuneStatSettingUnit parses rune table strings into additions to these
 * stats.
 */
namespace Simulator
{
    using BaseTable;
    using NavMeshPlus.Plugin;
    using ValtaNix;
    using System;
    using System.Globalization;
    using System.Runtime.CompilerServices;
    using UnityEngine;

    public partial class BattleUnit
    {
        /// <summary>
        /// Build and DROP share Buildup's value and Die shares Dead's, so they compare equal and a
        /// switch cannot list an alias beside the name it shares a value with.
        /// </summary>
        public enum eState
        {
            Buildup,
            Idle,
            Move,
            Attack,
            AttackMove,
            Casting,
            Remove,
            Dead,
            ReserveDestroy,
            EndBattle,
            None,
            Ready,
            DownPassenger,
            FREEZING,
            Build = Buildup,
            Die = Dead,
            DROP = Buildup
        }

        /// <summary>
        /// SUCCESS is the only passing result; each FAIL_ value names the condition that blocked
        /// the attack.
        /// </summary>
        public enum eCanAttackResult
        {
            SUCCESS,
            FAIL,
            FAIL_FOG,
            FAIL_HEIGHT,
            FAIL_WALL,
            FAIL_Range,
            FAIL_SHORTRANGE,
            FAIL_ANGLE,
            FAIL_BATTLEPRIORITY
        }

        /// <summary>
        /// Sub kinds of a unit (its SubKind): NONE is a unit with no sub kind, such as a trap or
        /// caltrop that was never set up by its builder.
        /// </summary>
        public static class eSubKind
        {
            public const int NONE = 0;
        }

        public delegate void ATTACKACTION(BattleUnit _target);

        public delegate void BulletRemoveCallBack(BattleBullet bullet);

        /// <summary>
        /// Shape of the cell test built inside Barrack_FindMakePos; it returns true once a usable
        /// cell has been found.
        /// </summary>
        private delegate bool GRIDCHECK(NavMeshPlus.Plugin.Point makePnt);

        /// <summary>
        /// Keeps each stat as value XOR ack and mirrors it in cac under cac's own ack. InitCloneCAC
        /// must run before any property setter, because every setter also writes through cac.
        /// </summary>
        public class ACStat : AC.IAC
        {
            /// <summary>
            /// Mirror copy created by InitCloneCAC; its own cac stays null, so it is only ever
            /// written field by field.
            /// </summary>
            private ACStat cac;
            private int maxhp;
            private int hp;
            private int level;
            private int attackPower;
            private int defensePower;

            public ACStat()
            {
            }

            public int MaxHP
            {
                get
                {
                    // Undoes the mask: a stored 97 with ack 5 reads back as 100.
                    return (this.maxhp ^ this.ack);
                }
                set
                {
                    // Writes this copy and the mirror, each masked with its own key, so the two
                    // decode to the same value and Invalid stays false.
                    this.maxhp = value ^ this.ack;
                    this.cac.maxhp = value ^ this.cac.ack;
                }
            }

            public int HP
            {
                get
                {
                    return (this.hp ^ this.ack);
                }
                set
                {
                    this.hp = value ^ this.ack;
                    this.cac.hp = value ^ this.cac.ack;
                }
            }

            public int Level
            {
                get
                {
                    return (this.level ^ this.ack);
                }
                set
                {
                    this.level = value ^ this.ack;
                    this.cac.level = value ^ this.cac.ack;
                }
            }

            public int AttackPower
            {
                get
                {
                    return (this.attackPower ^ this.ack);
                }
                set
                {
                    this.attackPower = value ^ this.ack;
                    this.cac.attackPower = value ^ this.cac.ack;
                }
            }

            public int DefensePower
            {
                get
                {
                    return (this.defensePower ^ this.ack);
                }
                set
                {
                    this.defensePower = value ^ this.ack;
                    this.cac.defensePower = value ^ this.cac.ack;
                }
            }

            /// <summary>
            /// Current XOR key for this instance's fields; _Set is the only place it changes.
            /// </summary>
            public int ack { get; private set; }
            /// <summary>
            /// Re-keys this instance to nk, then gives the fresh mirror key nk+1. The mirror starts
            /// with zero fields and zero ack, so _Set leaves every field equal to nk+1 before the
            /// next lines overwrite each with the decoded value masked by nk+1.
            /// </summary>
            public void InitCloneCAC(int nk)
            {
                this.cac = new ACStat();
                this._Set(this, nk);
                this._Set(this.cac, ++nk);
                this.cac.maxhp = this.MaxHP ^ nk;
                this.cac.hp = this.HP ^ nk;
                this.cac.level = this.Level ^ nk;
                this.cac.attackPower = this.AttackPower ^ nk;
                this.cac.defensePower = this.DefensePower ^ nk;
            }

            /// <summary>
            /// Passes this object to AC.Instance.Check before re-keying, so the check sees the
            /// stats still under the old key.
            /// </summary>
            public void UpdateACK(int nk)
            {
                AC.Instance.Check(this);
                this._Set(this, nk);
            }

            /// <summary>
            /// Re-keys only the mirror, letting both keys change independently of each other.
            /// </summary>
            public void UpdateCACK(int nk)
            {
                this._Set(this.cac, nk);
            }

            /// <summary>
            /// True when any decoded stat differs between the two copies, that is when one copy's
            /// fields changed without the matching change in the other.
            /// </summary>
            public bool Invalid()
            {
                bool flag = this.MaxHP != this.cac.MaxHP ||
                    this.HP != this.cac.HP ||
                    this.Level != this.cac.Level ||
                    this.AttackPower != this.cac.AttackPower ||
                    this.DefensePower != this.cac.DefensePower;

                return flag;
            }

            /// <summary>
            /// Decodes each field with the old key and re-encodes it with nk, leaving the values
            /// unchanged. Example: stored 97 under ack 5 decodes to 100, and with nk 9 is stored as
            /// 109.
            /// </summary>
            private void _Set(BattleUnit.ACStat so, int nk)
            {
                so.maxhp = (so.maxhp ^ so.ack) ^ nk;
                so.hp = (so.hp ^ so.ack) ^ nk;
                so.level = (so.level ^ so.ack) ^ nk;
                so.attackPower = (so.attackPower ^ so.ack) ^ nk;
                so.defensePower = (so.defensePower ^ so.ack) ^ nk;
                so.ack = nk;
            }
        }

        public int MaxHP
        {
            get
            {
                return this.acstat.MaxHP;
            }
            set
            {
                this.acstat.MaxHP = value;
            }
        }

        /// <summary>
        /// Clamps only from above: with MaxHP 500, setting 650 stores 500, while values below zero
        /// are stored as given.
        /// </summary>
        public int HP
        {
            get
            {
                return this.acstat.HP;
            }
            set
            {
                if (value > this.MaxHP)
                {
                    this.acstat.HP = this.MaxHP;
                }
                else
                {
                    this.acstat.HP = value;
                }
            }
        }

        public int AttackPower
        {
            get
            {
                return this.acstat.AttackPower;
            }
            set
            {
                this.acstat.AttackPower = value;
            }
        }

        public double AttackRange
        {
            get
            {
                return this.attackRange;
            }
            set
            {
                this.attackRange = value;
            }
        }
        public double AttackRangeMin
        {
            get
            {
                return this.attackRange_Min;
            }
            set
            {
                this.attackRange_Min = value;
            }
        }

        /// <summary>
        /// Getter returns the upgraded value and the setter stores the base. Example: base 1.0 with
        /// speed_attack_per 0.2 for this kind reads as 1.2. curPlayer must be set before reading.
        /// </summary>
        public double AttackSpeed
        {
            get
            {
                double moveValue = this.attackspeed;

                if (this.curPlayer.upgrade_status.ContainsKey(this.kind) == true)
                {
                    moveValue += moveValue * this.curPlayer.upgrade_status[this.kind].speed_attack_per;
                }

                return moveValue;
            }
            set
            {
                this.attackspeed = value;
            }
        }

        /// <summary>
        /// Same upgrade rule as AttackSpeed using speed_move_per. The setter gives the navigation
        /// agent the base speed, without the upgrade bonus.
        /// </summary>
        public double MoveSpeed
        {
            get
            {
                double moveValue = this.movespeed;

                if (this.curPlayer.upgrade_status.ContainsKey(this.kind) == true)
                {
                    moveValue += moveValue * this.curPlayer.upgrade_status[this.kind].speed_move_per;
                }

                return moveValue;
            }
            set
            {
                this.movespeed = value;

                if (agent != null)
                    agent.speed = this.movespeed;
            }
        }

        public double AniMoveSpeed
        {
            get
            {
                return this.Info.AniMoveSpeed;
            }
        }

        public double ReduceCastTime
        {
            get
            {
                return this.reduceCastTime;
            }
            set
            {
                this.reduceCastTime = value;
            }
        }

        public double ReduceCoolTime
        {
            get
            {
                return this.reduceCoolTime;
            }
            set
            {
                this.reduceCoolTime = value;
            }
        }

        public int CriticalChance
        {
            get
            {
                return this.criticalChance;
            }
            set
            {
                this.criticalChance = value;
            }
        }

        public double CriticalDamage
        {
            get
            {
                return this.criticalDamage;
            }
            set
            {
                this.criticalDamage = value;
            }
        }

        public int CriticalChanceMagic
        {
            get
            {
                return this.criticalChanceMagic;
            }
            set
            {
                this.criticalChanceMagic = value;
            }
        }

        public double CriticalDamageMagic
        {
            get
            {
                return this.criticalDamageMagic;
            }
            set
            {
                this.criticalDamageMagic = value;
            }
        }

        public int MagicToHeal
        {
            get
            {
                return this.magicToHeal;
            }
            set
            {
                this.magicToHeal = value;
            }
        }

        public int AddResource
        {
            get
            {
                return this.addResource;
            }
            set
            {
                this.addResource = value;
            }
        }

        public double ResistGeneral
        {
            get
            {
                return this.resistGeneral;
            }
            set
            {
                this.resistGeneral = value;
            }
        }

        public double ResistSoldier
        {
            get
            {
                return this.resistSoldier;
            }
            set
            {
                this.resistSoldier = value;
            }
        }

        public double ResistBuilding
        {
            get
            {
                return this.resistBuilding;
            }
            set
            {
                this.resistBuilding = value;
            }
        }

        public double ResistMagic
        {
            get
            {
                return this.resistMagic;
            }
            set
            {
                this.resistMagic = value;
            }
        }

        public int RestoreHp
        {
            get
            {
                return this.restoreHp;
            }
            set
            {
                this.restoreHp = value;
            }
        }

        public int ImmortalChance
        {
            get
            {
                return this.immortalChance;
            }
            set
            {
                this.immortalChance = value;
            }
        }

        public double AttackToLifeSteal
        {
            get
            {
                return this.attackToLifeSteal;
            }
            set
            {
                this.attackToLifeSteal = value;
            }
        }

        public int AttackToHeal
        {
            get
            {
                return this.attackToHeal;
            }
            set
            {
                this.attackToHeal = value;
            }
        }

        public double ReduceMakeTime
        {
            get
            {
                return this.reduceMakeTime;
            }
            set
            {
                this.reduceMakeTime = value;
            }
        }

        public int ReduceMakeCost
        {
            get
            {
                return this.reduceMakeCost;
            }
            set
            {
                this.reduceMakeCost = value;
            }
        }

        /// <summary>
        /// Signature of the barrack state handlers held in Barrack_AiUpdate.
        /// </summary>
        private delegate void AIUPDATE();

        /// <summary>
        /// Idle step of the barrack state machine. It does nothing while the queue is empty, loads
        /// the next batch's kind, count and host only after the current batch reaches zero, and
        /// moves to Making only once a timer has been set.
        /// </summary>
        private void Barrack_State_Idle()
        {
            if (this.GetWaitUnitTotalCount() <= 0)
            {
                return;
            }
            if (this.barrack_makingUnitCount <= 0)
            {
                this.barrack_makingUnitKind = this.GetMakingUnitKind();
                this.barrack_makingUnitCount = this.GetMakingUnitCount();
                this.barrack_makingUnitHostID = this.GetMakingUnitHostID();
            }
            if (this.isInitialize == false)
            {
                this.AI_Initialize();
            }
            double makeTime = 0.0;
            int space = 0;
            bool isUpgrade = false;
            bool canStart = true;
            // No PvP make-unit info for the kind means the queued entry is a tech upgrade: its
            // time comes from the tech table and the player must accept the upgrade start.
            NrUnitInfoType infoType = NrTSingleton<TableUnitInfo>.Instance.GetInfoType(this.BattleRoom.Type);
            NrUnitInfo unitInfo = NrTSingleton<TableUnitInfo>.Instance.Get(this.barrack_makingUnitKind, infoType);
            this.PvPMakeUnitInfo = NrTSingleton<TablePvPMakeUnitInfo>.Instance.Get(this.barrack_makingUnitKind, this.battleRoom.Type);
            NrPvpTech pvpTech = NrTSingleton<TablePvpTech>.Instance.Get(this.barrack_makingUnitKind, this.battleRoom.Type);
            if (this.PvPMakeUnitInfo == null)
            {
                makeTime = pvpTech.upgrade_time;
                canStart = this.curPlayer.UpgradeStart(this.id, this.barrack_makingUnitKind);
                isUpgrade = true;
            }
            else
            {
                makeTime = this.CurPlayer.GetUnitMakeTime(this.PvPMakeUnitInfo);
                space = unitInfo.Space;
            }
            if (canStart)
            {
                if (isUpgrade)
                {
                    this.barrack_makeUnitTime = makeTime;
                }
                else if (GameDef.IsGeneral(this.barrack_makingUnitKind) == false)
                {
                    // Capacity is reserved when production starts, not when the unit spawns.
                    // Example: 18 used, space 3, cap 20 gives 21 > 20, so the method returns and
                    // tries again on a later update.
                    if (space > 0)
                    {
                        int totalSpace = this.CurPlayer.GetTotalUnitSpace() + space;
                        int maxCapacity = this.CurPlayer.MaxCapacity;
                        if (totalSpace > maxCapacity)
                        {
                            return;
                        }
                        this.CurPlayer.Total_UnitSpace += space;
                    }
                    this.barrack_makeUnitTime = makeTime;
                }
                else if (curPlayer.isFirstGeneral(this.barrack_makingUnitKind))
                {
                    this.barrack_makeUnitTime = CurPlayer.GetUnitFirstMakeTime(this.PvPMakeUnitInfo);
                }
                else
                {
                    this.barrack_makeUnitTime = this.CurPlayer.GetUnitMakeTime(this.PvPMakeUnitInfo);
                }

                simViewer.PlayBuildingEffect(true);
                this.Barrack_AiUpdate = new AIUPDATE(this.Barrack_State_Making);
            }
            else if (((this.PvPMakeUnitInfo == null) && (pvpTech != null)) && (pvpTech.upgrade_common > 0))
            {
                foreach (BattleUnit unit in this.curPlayer.GetBarrackList())
                {
                    unit.UpgradeRemoveChoiceTech(pvpTech.choiceTech);
                }
            }
        }

        /// <summary>
        /// Searches outward in square rings around the barrack for a grid cell that can hold a unit
        /// of unitSize. It returns the first hit's world position, or Vector3d.zero when the
        /// coordinate lookup fails or six rings find nothing, and callers treat zero as "no spot".
        /// </summary>
        public Vector3d Barrack_FindMakePos(Vector3d pos, int barrackSize, int unitSize)
        {
            Point barrackPnt;
            Vector3d answerPos = Vector3d.zero;
            bool findPos = false;
            pos.x--;
            pos.z--;
            if (agent.navService.GetGridCoord(pos, out barrackPnt) == false)
            {
                return answerPos;
            }
            // The closure reads the captured barrackPnt, which the loops below move, so each call
            // tests the current ring position.
            GRIDCHECK _check = delegate(Point _makePnt)
            {
                GridCell cell = agent.navService.GetCell((int)barrackPnt.x, (int)barrackPnt.y);
                if ((cell != null) && (battleRoom.cellManager.closeFunc_isWeight(cell, unitSize) == true))
                {
                    answerPos = agent.navService.GetWorldPosition(cell.coord);
                    findPos = true;
                }
                return findPos;
            };
            // Each side of the first ring takes barrackSize-1 steps, starting unitSize-1 cells
            // below the barrack's corner so a large unit's footprint fits.
            barrackSize--;
            barrackPnt.y = (short)(barrackPnt.y - ((short)(unitSize - 1)));
            for (int i = 0; i < 6 && false == findPos; i++)
            {
                for (int k = 0; k < barrackSize && false == findPos; k++)
                {
                    barrackPnt.x++;
                    if (_check(barrackPnt))
                    {
                        break;
                    }
                }
                for (int m = 0; m < barrackSize && false == findPos; m++)
                {
                    barrackPnt.y++;
                    if (_check(barrackPnt))
                    {
                        break;
                    }
                }
                for (int n = 0; n < barrackSize && false == findPos; n++)
                {
                    barrackPnt.x--;
                    if (_check(barrackPnt))
                    {
                        break;
                    }
                }
                for (int p = 0; p < barrackSize && false == findPos; p++)
                {
                    barrackPnt.y--;
                    if (_check(barrackPnt))
                    {
                        break;
                    }
                }
                // Moves one cell out diagonally and widens each side by two for the next ring.
                // Example: barrackSize 5 walks sides of 4, then 6, then 8.
                barrackPnt.y--;
                barrackPnt.x--;
                barrackSize += 2;
            }
            return answerPos;
        }

        /// <summary>
        /// Acts only once barrack_makeUnitTime has dropped below zero. It finishes the current
        /// queue entry and returns to Idle, except when no spawn cell is free, in which case it
        /// stays in this state and retries on the next update.
        /// </summary>
        private void Barrack_State_Making()
        {
            if (barrack_makeUnitTime < 0.0)
            {
                simViewer.PlayBuildingEffect(false);
                NrUnitInfoType infoType = NrTSingleton<TableUnitInfo>.Instance.GetInfoType(this.BattleRoom.Type);
                NrUnitInfo unitInfo = NrTSingleton<TableUnitInfo>.Instance.Get(this.barrack_makingUnitKind, infoType);
                // No unit info for the kind: the entry is completed and dequeued without spawning
                // anything.
                if (unitInfo == null)
                {
                    Show_PVP_BuildingGuage(false);
                    PVP_MakeUnitComplete(this.UID, GetWaitUnitTotalCount());
                    this.barrack_makeUnitTime = -1f;
                    // RemoveWaitUnit returns the count left in the batch; a zero count triggers
                    // removal of that kind from the queue.
                    this.barrack_makingUnitCount = this.RemoveWaitUnit(0, 1, false);
                    if (this.barrack_makingUnitCount == 0)
                    {
                        this.RemoveCountZeroKind();
                    }
                    this.UpdateMakeUnitUI(this.uid);
                    this.Barrack_AiUpdate = new AIUPDATE(this.Barrack_State_Idle);
                }
                else
                {
                    // Claims the first free entry among the 16 placement slots.
                    for (int j = 0; j < 0x10; j++)
                    {
                        if (this.BarrackPlacementInfo[j].IsEmpty)
                        {
                            this.BarrackPlacementInfo[j].IsEmpty = false;
                            break;
                        }
                    }
                    // Passes twice the bound plus two as the ring size, so the first ring sits
                    // just outside the barrack's footprint.
                    Vector3d makePos = this.Barrack_FindMakePos(this.Pos, ((int)(this.Bound * 2)) + 2, unitInfo.Size);
                    if (!(makePos == Vector3d.zero))
                    {
                        // Level 1 unless manufactureUnitLevel holds an upgraded level for this
                        // kind.
                        int lv = 1;
                        if (manufactureUnitLevel.ContainsKey(barrack_makingUnitKind))
                            lv = manufactureUnitLevel[this.barrack_makingUnitKind];

                        BattleUnit unit =
                            this.BattleRoom.CreateUnit(this.UID, this.barrack_makingUnitKind, lv,
                            makePos.x, makePos.z, false, null);
                        // Skipped when CreateUnit failed, so the error branch below reports it.
                        if (unit != null)
                            unit.hostTarget = this.curPlayer.GetGeneral(this.barrack_makingUnitHostID);
                        if ((unit != null) && (unit.hostTarget != null))
                        {
                            BattleUnit hostTarget = unit.hostTarget;
                            hostTarget.FollowGeneral(unit, false, false);
                        }
                        // The create event and making count are recorded even when CreateUnit
                        // returned null.
                        this.simViewer.SetEventUnitCreate(this.uid, barrack_makingUnitKind);
                        this.curPlayer.AddUnitMakingCount(this.barrack_makingUnitKind);
                        if (unit != null)
                        {
                            this.BarrackMakeUnitMove(unit);
                            Show_PVP_BuildingGuage(false);
                            Show_UnitDeploy_SystemMessage(this.UID, this.barrack_makingUnitKind);
                            ReFresh_General_Proceed(this.UID, this.barrack_makingUnitKind, true);
                            PVP_MakeUnitComplete(this.UID, GetWaitUnitTotalCount());
                        }
                        else
                        {
                            MPLOG.LogError("Error! Fail Manufacture!!!", new object[0]);
                        }
                        this.barrack_makeUnitTime = -1f;
                        this.barrack_makingUnitCount = this.RemoveWaitUnit(0, 1, false);
                        if (this.barrack_makingUnitCount == 0)
                        {
                            this.RemoveCountZeroKind();
                        }
                        this.UpdateMakeUnitUI(this.uid);
                        this.Barrack_AiUpdate = new AIUPDATE(this.Barrack_State_Idle);
                    }
                }
            }
        }

        /// <summary>
        /// Gives a freshly made unit its table sight value; nothing happens if this barrack is
        /// already dead.
        /// </summary>
        public void BarrackMakeUnitMove(BattleUnit deployunit)
        {
            if (this.Dead)
            {
                return;
            }

            deployunit.sight = deployunit.Info.Sight;
        }

        public void UpdateGeneralSelectUI(long UID)
        {
           simViewer.UpdateGeneralSelectUI(UID);
        }


        public void Update_All_Select_UI(long UID)
        {
            simViewer.Update_All_Select_UI(UID);
        }

        public void Update_DeSelect_UI(long UID, BattleUnit _unit)
        {
            simViewer.Update_DeSelect_UI(UID, _unit);
        }

        public void ActiveMechanicBtn(bool active)
        {
            simViewer.ActiveMechanicBtn(active);
        }

        /// <summary>
        /// Refreshes the general-making UI only for general kinds; other kinds return at once.
        /// </summary>
        public void ReFresh_General_Proceed(long a_lUID, int a_nGeneralKind, bool a_bIsProceed)
        {
            if (GameDef.IsGeneral(a_nGeneralKind) == false)
            {
                return;
            }

            simViewer.Refresh_MakeGeneralUI(a_lUID, a_nGeneralKind, a_bIsProceed);
        }

        /// <summary>
        /// An owner UID of -1 means no filter; any other value updates the gauge only when it
        /// matches this unit's UID. Times reach the viewer as float.
        /// </summary>
        public void Show_PVP_BuildingGuage(bool active, double timeComplete = -1, double timeMake = -1, long i64OwnerUID = -1)
        {
            if (i64OwnerUID != -1 && i64OwnerUID != this.UID)
            {
                return;
            }
            simViewer.Show_PVP_BuildingGuage(active, (float)timeComplete, (float)timeMake);
        }

        public void PVP_MakeUnitComplete(long i64UID, int iWaitUnitCnt)
        {
            this.simViewer.PVP_MakeUnitComplete(i64UID, iWaitUnitCnt);
        }

        public void UpdateMakeUnitUI(long UID)
        {
           this.simViewer.UpdateMakeUnitUI(UID);
        }

        public void UpdateTotalWaitTime(bool isShow)
        {
            simViewer.UpdateTotalWaitTime(isShow);
        }

        /// <summary>
        /// Announces deployment, by localized name and with a minimap alarm at this unit's
        /// position, only for table entries whose Type is 2.
        /// </summary>
        public void Show_UnitDeploy_SystemMessage(long uid, int kind)
        {
            NrUnitInfo input = NrTSingleton<TableUnitInfo>.Instance.Get(kind, this.battleRoom.Type);
            if (input != null && input.Type == 2)
            {
                string text = NTextManager.Instance.GetText(input.NameLangType, input.NameLangIDX, string.Empty);
                this.battleRoom.simBattleViewer.SetSystemNotifyMessage(GameDef.eSystemMessage.UNIT_DEPLOY, text, string.Empty, uid);

                simViewer.ShowMinimapEffect(uid, this.agent.Position, "eff_ui_PvpMinimap_alarm03", 3);
            }
        }

        private delegate bool surroundFunctor(NavMeshPlus.Plugin.GridCell _cell);

        private delegate Vector3d calcAnglePosition(double angle, double xRate = 1, double yRate = 1);

        /// <summary>
        /// Applies each rune's table options to this unit. A rune is looked up by kind and level
        /// and skipped if absent; each of its five option slots is read, type 0 means an empty
        /// slot, and the value string is routed by option type.
        /// </summary>
        private void RuneStatSettingUnit()
        {
            for(int i=0; i<runes.Count; i++)
            {
                NrRuneDetailInfo runeData = NrTSingleton<TableRuneDetailInfo>.Instance.Get(this.runes[i].kind, this.runes[i].level);

                if( runeData != null)
                {
                    for( int j=0; j<5; j++)
                    {
                        if (runeData.param_type[j] == 0)
                            continue;

                        if (runeData.param_type[j] == NrRuneDetailInfo.eRUNE_OPTION.ADD_HP)
                        {
                            this.Rune_AddHp(runeData.param_value[j]);
                        }
                        else if (runeData.param_type[j] == NrRuneDetailInfo.eRUNE_OPTION.ADD_AP)
                        {
                            this.Rune_AddAtk(runeData.param_value[j]);
                        }
                        else if (runeData.param_type[j] == NrRuneDetailInfo.eRUNE_OPTION.CASTING_TIME)
                        {
                            this.Rune_ReduceCastTime(runeData.param_value[j]);
                        }
                        else if (runeData.param_type[j] == NrRuneDetailInfo.eRUNE_OPTION.COOLDOWN_REDUCTION)
                        {
                            this.Rune_ReduceCoolTime(runeData.param_value[j]);
                        }
                        else if (runeData.param_type[j] == NrRuneDetailInfo.eRUNE_OPTION.MOVE_SPEED)
                        {
                            this.Rune_AddMoveSpd(runeData.param_value[j]);
                        }
                        else if (runeData.param_type[j] == NrRuneDetailInfo.eRUNE_OPTION.ATTACK_SPEED)
                        {
                            this.Rune_AddAtkSpd(runeData.param_value[j]);
                        }
                        else if (runeData.param_type[j] == NrRuneDetailInfo.eRUNE_OPTION.REDUCE_COST)
                        {
                            this.Rune_ReduceCost(runeData.param_value[j]);
                        }
                        else if (runeData.param_type[j] == NrRuneDetailInfo.eRUNE_OPTION.REDUCE_MAKETIME)
                        {
                            this.Rune_ReduceMakeTime(runeData.param_value[j]);
                        }
                        else if (runeData.param_type[j] == NrRuneDetailInfo.eRUNE_OPTION.ATTACK_HEAL)
                        {
                            this.Rune_AttackToHeal(runeData.param_value[j]);
                        }
                        else if (runeData.param_type[j] == NrRuneDetailInfo.eRUNE_OPTION.ATTACK_LIFESTEAL)
                        {
                            this.Rune_AttackToLifeSteal(runeData.param_value[j]);
                        }
                        else if (runeData.param_type[j] == NrRuneDetailInfo.eRUNE_OPTION.IMMORTAL_CHANCE)
                        {
                            this.Rune_ImmortalChance(runeData.param_value[j]);
                        }
                        else if (runeData.param_type[j] == NrRuneDetailInfo.eRUNE_OPTION.RESTORE_HP)
                        {
                            this.Rune_RestoreHp(runeData.param_value[j]);
                        }
                        else if (runeData.param_type[j] == NrRuneDetailInfo.eRUNE_OPTION.DAMAGE_REGIST_GENERAL)
                        {
                            this.Rune_ResistGeneral(runeData.param_value[j]);
                        }
                        else if (runeData.param_type[j] == NrRuneDetailInfo.eRUNE_OPTION.DAMAGE_REGIST_SOLDIER)
                        {
                            this.Rune_ResistSoldier(runeData.param_value[j]);
                        }
                        else if (runeData.param_type[j] == NrRuneDetailInfo.eRUNE_OPTION.DAMAGE_REGIST_BUILDING)
                        {
                            this.Rune_ResistBuilding(runeData.param_value[j]);
                        }
                        else if (runeData.param_type[j] == NrRuneDetailInfo.eRUNE_OPTION.DAMAGE_REGIST_MAGIC)
                        {
                            this.Rune_ResistMagic(runeData.param_value[j]);
                        }
                        else if (runeData.param_type[j] == NrRuneDetailInfo.eRUNE_OPTION.CRITICAL_DAMAGE)
                        {
                            this.Rune_CriticalDmg(runeData.param_value[j]);
                        }
                        else if (runeData.param_type[j] == NrRuneDetailInfo.eRUNE_OPTION.CRITICAL_CHANCE)
                        {
                            this.Rune_CriticalChn(runeData.param_value[j]);
                        }
                        else if (runeData.param_type[j] == NrRuneDetailInfo.eRUNE_OPTION.Add_Resource)
                        {
                            this.Rune_AddResource(runeData.param_value[j]);
                        }
                        else if (runeData.param_type[j] == NrRuneDetailInfo.eRUNE_OPTION.EXP_BONUS)
                        {
                            this.Rune_AddExp(runeData.param_value[j]);
                        }
                        else if (runeData.param_type[j] == NrRuneDetailInfo.eRUNE_OPTION.MAGIC_HEAL)
                        {
                            this.Rune_MagicToHeal(runeData.param_value[j]);
                        }
                        else if (runeData.param_type[j] == NrRuneDetailInfo.eRUNE_OPTION.CRITICAL_DAMAGE_MAGIC)
                        {
                            this.Rune_CriticalDmgMagic(runeData.param_value[j]);
                        }
                        else if (runeData.param_type[j] == NrRuneDetailInfo.eRUNE_OPTION.CRITICAL_CHANCE_MAGIC)
                        {
                            this.Rune_CriticalChnMagic(runeData.param_value[j]);
                        }
                        else if (runeData.param_type[j] == NrRuneDetailInfo.eRUNE_OPTION.EFFECT)
                        {
                            this.Rune_Effect(runeData.param_value[j]);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Raises the maximum and then refills HP to it. Example: MaxHP 400 with +50 ends at MaxHP
        /// 450 and HP 450.
        /// </summary>
        private void Rune_AddHp(string value)
        {
            int num = int.Parse(value);
            this.MaxHP += num;
            this.HP = this.MaxHP;
        }
        /// <summary>
        /// Kind 998 keeps none of the bonus itself; each linked unit's CreateAttackPower gains half
        /// of it, truncated, so a bonus of 15 adds 7.
        /// </summary>
        private void Rune_AddAtk(string value)
        {
            int num = int.Parse(value);

            if (this.kind == 998)
            {
                if (this.linkUnitList != null)
                {
                    for (int i = 0; i < this.linkUnitList.Count; i++)
                        this.linkUnitList[i].CreateAttackPower += (int)((double)num*0.5);
                }
            }
            else
            {
                this.AttackPower += num;
            }

        }
        private void Rune_ReduceCastTime(string value)
        {
            // Decimal values are parsed with the invariant culture so "0.5" reads the same under
            // any locale; malformed strings throw FormatException.
            double num = double.Parse(value, CultureInfo.InvariantCulture);
            this.reduceCastTime += num;
        }
        private void Rune_ReduceCoolTime(string value)
        {
            double num = double.Parse(value, CultureInfo.InvariantCulture);
            this.reduceCoolTime += num;
        }
        /// <summary>
        /// Goes through the MoveSpeed setter so the navigation agent's speed follows the new base
        /// value.
        /// </summary>
        private void Rune_AddMoveSpd(string value)
        {
            double num = double.Parse(value, CultureInfo.InvariantCulture);
            this.MoveSpeed = this.movespeed + num;
        }
        /// <summary>
        /// Adds to the base value rather than the upgraded AttackSpeed reading, so upgrades keep
        /// applying on top.
        /// </summary>
        private void Rune_AddAtkSpd(string value)
        {
            double num = double.Parse(value, CultureInfo.InvariantCulture);
            this.AttackSpeed = this.attackspeed + num;
        }
        private void Rune_ReduceCost(string value)
        {
            int num = int.Parse(value);
            this.reduceMakeCost += num;
        }
        private void Rune_ReduceMakeTime(string value)
        {
            double num = double.Parse(value, CultureInfo.InvariantCulture);
            this.reduceMakeTime += num;
        }
        private void Rune_AttackToHeal(string value)
        {
            int num = int.Parse(value);
            this.attackToHeal += num;
        }
        private void Rune_AttackToLifeSteal(string value)
        {
            double num = double.Parse(value, CultureInfo.InvariantCulture);
            this.attackToLifeSteal += num;
        }
        /// <summary>
        /// Assigns instead of adding, so if several options set it, the last one applied wins.
        /// </summary>
        private void Rune_ImmortalChance(string value)
        {
            int num = int.Parse(value);
            this.immortalChance = num;
        }
        private void Rune_RestoreHp(string value)
        {
            int num = int.Parse(value);
            this.restoreHp += num;
        }
        private void Rune_ResistGeneral(string value)
        {
            double num = double.Parse(value, CultureInfo.InvariantCulture);
            this.resistGeneral += num;
        }
        private void Rune_ResistSoldier(string value)
        {
            double num = double.Parse(value, CultureInfo.InvariantCulture);
            this.resistSoldier += num;
        }
        private void Rune_ResistBuilding(string value)
        {
            double num = double.Parse(value, CultureInfo.InvariantCulture);
            this.resistBuilding += num;
        }
        private void Rune_ResistMagic(string value)
        {
            double num = double.Parse(value, CultureInfo.InvariantCulture);
            this.resistMagic += num;
        }
        private void Rune_CriticalDmg(string value)
        {
            double num = double.Parse(value, CultureInfo.InvariantCulture);
            this.criticalDamage += num;
        }
        private void Rune_CriticalChn(string value)
        {
            int num = int.Parse(value);
            this.criticalChance += num;
        }
        private void Rune_AddResource(string value)
        {
            int num = int.Parse(value);
            this.addResource += num;
        }
        private void Rune_AddExp(string value)
        {
        }
        private void Rune_MagicToHeal(string value)
        {
            int num = int.Parse(value);
            this.magicToHeal += num;
        }
        private void Rune_CriticalDmgMagic(string value)
        {
            double num = double.Parse(value, CultureInfo.InvariantCulture);
            this.criticalDamageMagic += num;
        }
        private void Rune_CriticalChnMagic(string value)
        {
            int num = int.Parse(value);
            this.criticalChanceMagic += num;
        }

        /// <summary>
        /// Expects "name;seconds"; a string without a ';' throws IndexOutOfRangeException on the
        /// second element.
        /// </summary>
        private void Rune_Effect(string value)
        {
            string[] strValue = value.Split(';');
            string effectName = strValue[0];
            float time = float.Parse(strValue[1], CultureInfo.InvariantCulture);
            this.simViewer.ShowEffect(effectName, Vector3d.down, time, -1, this.id);
        }
    }
}
