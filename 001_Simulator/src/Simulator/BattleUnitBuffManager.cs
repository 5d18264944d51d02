/*
 * Keeps one unit's buffs and runs their life cycle. Add builds a BattleUnitBuff and runs
 * BuffSetting then BuffStart, which call each BuffOption's Setting then Active, and appends it.
 * Update, throttled to once per half unit of elapsed time, calls each option's Update and removes
 * buffs whose absolute expiry has passed. Every removal path calls BuffRemove, which runs DeActive
 * and clears the buff's options.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Simulator
{
    //유닛 버프관리
    public class BattleUnitBuffManager
    {
        /// <summary>
        /// Public list; code that changes it directly bypasses BuffRemove, and therefore the
        /// options' DeActive.
        /// </summary>
        public LinkedList<BattleUnitBuff> buffList = new LinkedList<BattleUnitBuff>(); //버프 총 리스트
        private BattleUnit owner;
        /// <summary>
        /// Holds the earliest elapsed time at which Update runs next, not the time of the last run.
        /// </summary>
        private double lastUpdateTime = 0;
        List<BattleUnitBuff> removeList = new List<BattleUnitBuff>();


        public BattleUnitBuffManager(BattleUnit owner)
        {
            this.owner = owner;
        }

        /// <summary>
        /// Units of kind 1023 or 1053 receive no buffs. A key of -1 falls back to the owner's kind,
        /// and a non-repeatable buff first removes one existing buff with the same key, so such a
        /// key holds at most one entry.
        /// </summary>
        public void Add(int _buffkey, bool repeat, double keepTime, params BuffOption[] buffParam)
        {
            if (owner.Kind == 1023 || owner.Kind == 1053) return;
            int key = _buffkey;
            if (key == -1) key = owner.Kind;

            if (repeat == false)//버프 중첩 불가능
            {
                RemoveRepeatBuff(key);
            }
            BattleUnitBuff buff = new BattleUnitBuff(owner, key, repeat, keepTime, buffParam);
            buff.BuffSetting();
            buff.BuffStart();
            buffList.AddLast(buff);
        }

        public void Add(int _buffkey, bool repeat, double keepTime, List<BuffOption> buffParam)
        {
            if (owner.Kind == 1023 || owner.Kind == 1053) return;
            int key = _buffkey;
            if (key == -1) key = owner.Kind;

            if (repeat == false)//버프 중첩 불가능
            {
                RemoveRepeatBuff(key);
            }

            BattleUnitBuff buff = new BattleUnitBuff(owner, key, repeat, keepTime, buffParam);
            buff.BuffSetting();
            buff.BuffStart();
            buffList.AddLast(buff);
        }

        /// <summary>
        /// Only the first match is removed. The break right after Remove is required, because
        /// continuing a foreach over a LinkedList after changing it throws
        /// InvalidOperationException.
        /// </summary>
        public void RemoveRepeatBuff(int buffkey)
        {
            foreach (BattleUnitBuff buff in buffList)
            {
                if (buff.buffKey == buffkey)
                {
                    buff.BuffRemove();
                    buffList.Remove(buff);
                    break;
                }
            }
        }

        /// <summary>
        /// Matches by the option's runtime type, so every buff holding any option of that class is
        /// removed. Matches are gathered first and removed afterwards to keep the enumeration
        /// valid; a null argument does nothing.
        /// </summary>
        public void RemoveBuff(BuffOption removeBuff)
        {
            if (removeBuff == null)
                return;

            removeList.Clear();
            foreach (BattleUnitBuff buff in buffList)
            {
                for (int i = 0; i < buff.buffOption.Count; i++)
                {
                    if (removeBuff.GetType() == buff.buffOption[i].GetType())
                    {
                        removeList.Add(buff);
                        break;
                    }
                }
            }

            for (int i = 0; i < removeList.Count; i++)
            {
                removeList[i].BuffRemove();
                buffList.Remove(removeList[i]);
            }
        }

        public void Update(double elapsedTime)
        {
            if (lastUpdateTime > elapsedTime)
                return;

            // Example: a call at 10.0 runs and sets 10.5, a call at 10.3 returns early, and a call
            // at exactly 10.5 runs.
            lastUpdateTime = elapsedTime + 0.5;

            LinkedListNode<BattleUnitBuff> node = buffList.First;
            while (node != null)
            {
                // Next is read before the check, because BuffCehcek may unlink the current node.
                LinkedListNode<BattleUnitBuff> nextNode = node.Next;
                BattleUnitBuff buff = node.Value;

                BuffCehcek(buff);

                node = nextNode;
            }

        }

        /// <summary>
        /// Ticks options only for ACTIVE buffs, skipping options whose owner is dead. Expiry is
        /// compared against the room's elapsed time rather than Update's argument.
        /// </summary>
        public void BuffCehcek(BattleUnitBuff buff)
        {
            if (buff.state == BattleUnitBuff.eBuffState.ACTIVE)
            {
                for (int i = 0; i < buff.buffOption.Count; i++)
                {
                    if (GameDef.IsTargetDead(buff.buffOption[i].owner))
                    {
                        continue;
                    }

                    buff.buffOption[i].Update();
                }
                if (buff.keeptime < owner.BattleRoom.ElapsedTime)
                {
                    buff.BuffRemove();
                    buffList.Remove(buff);
                }
            }
        }

        /// <summary>
        /// Removes from the tail as many times as the list had entries at the start.
        /// </summary>
        public void RemoveAll()
        {
            for (int i = buffList.Count; i > 0; i--)
            {
                BattleUnitBuff buff = buffList.Last.Value;
                buff.BuffRemove();
                buffList.Remove(buff);
            }
        }

        /// <summary>
        /// Sums each character code times the square of its 1-based position. Example: "AB" gives
        /// 65*1 + 66*4 = 329, and an empty name gives 0.
        /// </summary>
        public static int MakeBuffKey(string name)
        {
            int num = 0;

            for (int i = 1; i <= name.Length; i++)
            {
                num += name[i - 1] * i * i;
            }

            return num;
        }
    }

    /// <summary>
    /// One applied buff: a key, the options it applies, an absolute expiry and a state that moves
    /// INIT, SETTING, ACTIVE, DEACTIVE as the manager calls BuffSetting, BuffStart and BuffRemove.
    /// </summary>
    public class BattleUnitBuff
    {
        public enum eBuffState
        {
            IDLE = 0, INIT, SETTING, ACTIVE, DEACTIVE
        }

        public List<BuffOption> buffOption;
        public BattleUnit owner;
        /// <summary>
        /// Absolute expiry time: keepTime 5 given at elapsed time 12 is stored as 17.
        /// </summary>
        public double keeptime;

        public bool repeat;
        public int buffKey;
        public eBuffState state = eBuffState.IDLE;

        public BattleUnitBuff(BattleUnit _owner, int _buffKey, bool _repeat, double _keepTime, params BuffOption[] buffParam)
        {
            var list = new List<BuffOption>(buffParam.Length);
            for (int i = 0; i < buffParam.Length; i++)
                list.Add(buffParam[i]);

            BuffInit(_owner, _buffKey, _repeat, _keepTime, list);
        }

        /// <summary>
        /// Keeps the caller's list itself, so the caller's list is emptied when BuffRemove clears
        /// it.
        /// </summary>
        public BattleUnitBuff(BattleUnit _owner, int _buffKey, bool _repeat, double _keepTime, List<BuffOption> buffParam)
        {
            BuffInit(_owner, _buffKey, _repeat, _keepTime, buffParam);
        }

        public void BuffInit(BattleUnit _owner, int _buffKey, bool _repeat, double _keepTime, List<BuffOption> buffParam)
        {
            this.owner = _owner;
            this.buffKey = _buffKey;
            this.repeat = _repeat;
            this.keeptime = (_keepTime + _owner.BattleRoom.ElapsedTime);
            if (buffOption != null)
            {
                buffOption.Clear();
                buffOption = null;
            }
            this.buffOption = buffParam;
            state = BattleUnitBuff.eBuffState.INIT;
        }

        /// <summary>
        /// Hands the buff's owner to each option; nothing is handed over when the owner is null or
        /// dead, though the state still becomes SETTING.
        /// </summary>
        public void BuffSetting()
        {
            for (int i = 0; i < buffOption.Count; i++)
            {
                if (owner == null || owner.Dead)
                {
                    continue;
                }
                buffOption[i].Setting(owner);
            }
            state = eBuffState.SETTING;
        }

        /// <summary>
        /// Activates only options whose owner field is set and alive. The base Setting does not set
        /// owner, so an option activates only if something else has assigned it.
        /// </summary>
        public void BuffStart()
        {
            for (int i = 0; i < buffOption.Count; i++)
            {
                if (buffOption[i].owner == null || buffOption[i].owner.Dead)
                {
                    continue;
                }

                buffOption[i].Active();
            }
            state = eBuffState.ACTIVE;
        }

        public void BuffRemove()
        {
            for (int i = 0; i < buffOption.Count; i++)
            {
                if (GameDef.IsTargetDead(buffOption[i].owner))
                {
                    continue;
                }

                buffOption[i].DeActive();
            }
            buffOption.Clear();
            state = eBuffState.DEACTIVE;
        }
    }

    /// <summary>
    /// Base for a buff effect with empty hooks called in the order Setting, Active, Update
    /// (repeatedly while the buff is active), then DeActive; subclasses override the ones they
    /// need.
    /// </summary>
    public class BuffOption
    {
        public BattleUnit owner;
        public double value;

        public BuffOption()
        {

        }

        public virtual void Setting(BattleUnit owner)
        {

        }

        public virtual void Update()
        {

        }

        public virtual void Active()
        {

        }

        public virtual void DeActive()
        {

        }
    }
}
