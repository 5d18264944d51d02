/*
 * Defines the buff effects a BattleUnit can carry. Each buff gets its owner in Setting. For the
 * percentage variants, Setting also turns the fraction into an absolute amount from the owner's
 * current stat, so Setting has to run before Active. Active applies the effect through the owner's
 * StatusChange_* methods. DeActive undoes it in one of three ways: it passes the negated value for
 * stat buffs, passes -1 for state buffs, or does nothing for one-shot effects. BuffDotDamage and
 * BuffLifeSteal do their work in Update instead, changing HP on a timer driven by the battle
 * room's elapsed time.
 */
using UnityEngine;

namespace Simulator
{
    /// <summary>
    /// Active passes true and DeActive passes false, both with the same targetKind and value, so
    /// the owner receives identical arguments when the weight is applied and when it is removed.
    /// </summary>
    public class BuffAttackWeight : BuffOption
    {
        public int targetKind;

        public BuffAttackWeight(int _targetKind, double value)
        {
            this.value = value;
            this.targetKind = _targetKind;
        }

        public override void Setting(BattleUnit owner)
        {
            this.owner = owner;
        }

        public override void Active()
        {
            owner.StatusChange_AttackWeight(true, targetKind, value);
        }

        public override void DeActive()
        {
            owner.StatusChange_AttackWeight(false, targetKind, value);
        }
    }

    public class BuffHP : BuffOption
    {
        public bool percentage = false;

        public BuffHP(double value, bool percentage = false)
        {
            this.value = value;
            this.percentage = percentage;
        }

        public override void Setting(BattleUnit owner)
        {
            this.owner = owner;
            // With percentage set, value is read as a fraction of MaxHP at the moment Setting
            // runs. For example, 0.2 with MaxHP 1000 becomes 200, and later MaxHP changes do not
            // update it.
            if (percentage)
                value = owner.MaxHP * value;
        }

        public override void Active()
        {
            // The int cast truncates toward zero, so 200.9 applies 200.
            owner.StatusChange_Hp((int)value);
        }

        /// <summary>
        /// Nothing is reverted here, so the HP change made by Active remains after the buff ends.
        /// </summary>
        public override void DeActive()
        {
        }
    }

    public class BuffMAXHP : BuffOption
    {
        public bool percentage = false;

        public BuffMAXHP(double value, bool percentage = false)
        {
            this.value = value;
            this.percentage = percentage;
        }

        public override void Setting(BattleUnit owner)
        {
            this.owner = owner;
            if (percentage)
                value = owner.MaxHP * value;
        }

        /// <summary>
        /// Raises MaxHP and current HP by the same amount, for example +200 to each.
        /// </summary>
        public override void Active()
        {
            owner.StatusChange_MaxHp((int)value);
            owner.StatusChange_Hp((int)value);
        }

        public override void DeActive()
        {
            // Only MaxHP is lowered here; the current HP added in Active is not taken back by this
            // method.
            owner.StatusChange_MaxHp((int)value * -1);
        }
    }

    public class BuffAttackPower : BuffOption
    {
        public bool percentage = false;

        public BuffAttackPower(double value, bool percentage = false)
        {
            this.value = value;
            this.percentage = percentage;
        }

        public override void Setting(BattleUnit owner)
        {
            this.owner = owner;
            // The fraction is taken of AttackPower as read during Setting, for example 0.1 with
            // AttackPower 350 gives 35.
            if (percentage)
                value = owner.AttackPower * value;
        }

        public override void Active()
        {
            owner.StatusChange_AttackPower((int)value);
        }

        public override void DeActive()
        {
            // Casting before negating removes exactly what Active added: a value of 35.7 adds 35
            // and later removes 35.
            owner.StatusChange_AttackPower((int)value * -1);
        }
    }

    public class BuffAttackSpeed : BuffOption
    {
        public bool percentage = false;

        public BuffAttackSpeed(double value, bool percentage = false)
        {
            this.value = value;
            this.percentage = percentage;
        }

        public override void Setting(BattleUnit owner)
        {
            this.owner = owner;
            if (percentage)
                value = owner.AttackSpeed * value;
        }

        public override void Active()
        {
            // Unlike the integer stats, attack speed is changed by the full double, so fractional
            // amounts such as 0.15 are applied and removed exactly.
            owner.StatusChange_AttackSpeed(value);
        }

        public override void DeActive()
        {
            owner.StatusChange_AttackSpeed(value * -1);
        }
    }

    public class BuffMoveSpeed : BuffOption
    {
        public bool percentage = false;

        public BuffMoveSpeed(double value, bool percentage = false)
        {
            this.value = value;
            this.percentage = percentage;
        }

        public override void Setting(BattleUnit owner)
        {
            this.owner = owner;
            if (percentage)
                value = owner.agent.speed * value;
            // Clamps a slowdown so the agent speed can reach 0 but not go below it. With speed 3
            // and value -5, value becomes -3, and DeActive then gives back exactly 3. The clamp
            // uses the speed as it was during Setting.
            if (value + owner.agent.speed < 0)
                value = 0 - owner.agent.speed;
        }

        public override void Active()
        {
            owner.StatusChange_MoveSpeed(value);
        }

        public override void DeActive()
        {
            owner.StatusChange_MoveSpeed(value * -1);
        }
    }

    public class BuffBeDeceived : BuffOption
    {
        /// <summary>
        /// User id handed to StatusChange_Deceived while the buff is active.
        /// </summary>
        long newUID;

        public BuffBeDeceived(long userID)
        {
            newUID = userID;
        }

        public override void Setting(BattleUnit owner)
        {
            this.owner = owner;
        }

        public override void Active()
        {
            owner.StatusChange_Deceived(newUID);
        }

        public override void DeActive()
        {
            // origin UID reset
            owner.StatusChange_Deceived(-10000);
        }
    }

    /// <summary>
    /// Active passes the value and DeActive passes a constant -1 rather than the negated value.
    /// BuffFreeze, BuffFBurn, BuffTrap, BuffImmortal, BuffReflect, BuffImmuneBadStatus and
    /// BuffNonTarget below follow the same pattern.
    /// </summary>
    public class BuffStun : BuffOption
    {
        public BuffStun(double value)
        {
            this.value = value;
        }

        public override void Setting(BattleUnit owner)
        {
            this.owner = owner;
        }

        public override void Active()
        {
            owner.StatusChange_Stun(value);
        }

        public override void DeActive()
        {
            owner.StatusChange_Stun(-1);
        }
    }

    public class BuffFreeze : BuffOption
    {
        public BuffFreeze(double value)
        {
            this.value = value;
        }

        public override void Setting(BattleUnit owner)
        {
            this.owner = owner;
        }

        public override void Active()
        {
            owner.StatusChange_Freeze(value);
        }

        public override void DeActive()
        {
            owner.StatusChange_Freeze(-1);
        }
    }

    public class BuffFBurn : BuffOption
    {
        public BuffFBurn(double value)
        {
            this.value = value;
        }

        public override void Setting(BattleUnit owner)
        {
            this.owner = owner;
        }

        public override void Active()
        {
            owner.StatusChange_Burn(value);
        }

        public override void DeActive()
        {
            owner.StatusChange_Burn(-1);
        }
    }

    public class BuffTrap : BuffOption
    {
        public BuffTrap(double value)
        {
            this.value = value;
        }

        public override void Setting(BattleUnit owner)
        {
            this.owner = owner;
        }

        public override void Active()
        {
            owner.StatusChange_Trap(value);
        }

        public override void DeActive()
        {
            owner.StatusChange_Trap(-1);
        }
    }

    public class BuffScale : BuffOption
    {
        public BuffScale(double value)
        {
            this.value = value;
        }

        public override void Setting(BattleUnit owner)
        {
            this.owner = owner;
        }

        public override void Active()
        {
            owner.StatusChange_Scale(value);
        }

        public override void DeActive()
        {
            // Undone by passing the negated value, like the stat buffs, rather than the -1 used by
            // the state buffs.
            owner.StatusChange_Scale(value * -1);
        }
    }

    public class BuffBlink : BuffOption
    {
        private double time = 1;
        private double r = 1;
        private double g = 1;
        private double b = 1;

        /// <summary>
        /// Unpacks value as decimal digits from the right: the ones digit is blue, tens is green,
        /// hundreds is red, and the remaining integer part is time. For example, 3915 gives b=5,
        /// g=1, r=9, time=3.
        /// </summary>
        public BuffBlink(double value)
        {
            b = (int)value % 10;
            value /= 10;
            g = (int)value % 10;
            value /= 10;
            r = (int)value % 10;
            value /= 10;
            time = (int)value;

            // Maps digits 1 to 9 onto 0 to 1 as (d-1)/8, so 9 becomes 1, 5 becomes 0.5 and 1
            // becomes 0. A 0 digit gives -0.125 and fails the range check below.
            r = (r - 1) / 8;
            g = (g - 1) / 8;
            b = (b - 1) / 8;

            // Out-of-range channels are only logged; the values are kept and still passed to
            // StatusChange_Blink.
            if (r < 0 || r > 1 || g < 0 || g > 1 || b < 0 || b > 1)
            {
                MPLOG.LogError("버프 블링크 에러! 파라미터 값이 이상합니다. time " + time + " r " + r + " g " + g + " b " + b);
            }
        }

        public override void Setting(BattleUnit owner)
        {
            this.owner = owner;
        }

        public override void Active()
        {
            owner.StatusChange_Blink(time, r, g, b);
        }

        public override void DeActive()
        {
            owner.StatusChange_Blink(0, 0, 0, 0);
        }
    }

    public class BuffDeath : BuffOption
    {
        public BuffDeath()
        {
        }

        public override void Setting(BattleUnit owner)
        {
            this.owner = owner;
        }

        public override void Active()
        {
        }

        public override void DeActive()
        {
            // The unit dies when the buff is deactivated rather than when it is applied, so death
            // happens at whatever point this buff is removed.
            owner.Die();
        }
    }

    class BuffImmortal : BuffOption
    {
        public BuffImmortal(double value)
        {
            this.value = value;
        }

        public override void Setting(BattleUnit owner)
        {
            this.owner = owner;
        }

        public override void Active()
        {
            owner.StatusChange_Immortal(value);
        }

        public override void DeActive()
        {
            owner.StatusChange_Immortal(-1);
        }
    }
    public class BuffDefensePower : BuffOption
    {
        public bool percentage = false;

        /// <summary>
        /// percentage has no default here. Unlike the other percentage buffs, the fraction is not
        /// converted in Setting; it is routed unchanged to StatusChange_DefensePowerPer.
        /// </summary>
        public BuffDefensePower(double value, bool percentage)
        {
            this.value = value;
            this.percentage = percentage;
        }

        public override void Setting(BattleUnit owner)
        {
            this.owner = owner;
        }
        public override void Active()
        {
            if (percentage)
                owner.StatusChange_DefensePowerPer(value);
            else
                owner.StatusChange_DefensePower((int)value);
        }

        public override void DeActive()
        {
            // Mirrors Active's branch with the negated amount, so the same method that added the
            // defence also removes it.
            if (percentage)
                owner.StatusChange_DefensePowerPer(value * -1);
            else
                owner.StatusChange_DefensePower((int)value * -1);
        }
    }

    class BuffReflect : BuffOption
    {
        public BuffReflect(double value)
        {
            this.value = value;
        }
        public override void Setting(BattleUnit owner)
        {
            this.owner = owner;
        }
        public override void Active()
        {
            owner.StatusChange_Reflect(value);
        }

        public override void DeActive()
        {
            owner.StatusChange_Reflect(-1);
        }
    }

    class BuffImmuneBadStatus : BuffOption
    {
        public BuffImmuneBadStatus(double value)
        {
            this.value = value;
        }
        public override void Setting(BattleUnit owner)
        {
            this.owner = owner;
        }
        public override void Active()
        {
            owner.StatusChange_ImmuneBadStatus(value);
        }

        public override void DeActive()
        {
            owner.StatusChange_ImmuneBadStatus(-1);
        }
    }

    class BuffDotDamage : BuffOption
    {
        /// <summary>
        /// Despite its name, this holds the elapsed time at which the next tick is due, and it
        /// starts at 0.
        /// </summary>
        double lastDotTime;
        double dotTiming = 1;

        BattleUnit attacker;

        public BuffDotDamage(double value, BattleUnit attacker)
        {
            // Stored negated so that StatusChange_Hp receives a loss; pass a positive damage
            // amount.
            this.value = value * -1;
            this.attacker = attacker;
        }

        public BuffDotDamage(double value, double timing, BattleUnit attacker)
        {
            this.value = value * -1;
            this.attacker = attacker;
            this.dotTiming = timing;
        }

        public override void Setting(BattleUnit owner)
        {
            this.owner = owner;
        }
        /// <summary>
        /// Damage is applied only from Update, so Active and DeActive have nothing to do.
        /// </summary>
        public override void Active()
        {

        }

        public override void DeActive()
        {
        }

        public override void Update()
        {
            if (GameDef.IsTargetDead(owner))
                return;
            // Bit test on regist_status: while the immunity flag is set, the tick is skipped and
            // lastDotTime is not advanced.
            if ((owner.regist_status & (int)EUnitRegistStatus.IMMUNE_BAD_STATUS) > 0)
                return;

            double elap = owner.BattleRoom.ElapsedTime;
            if (SyncData.IsT1OverT2(elap, lastDotTime))
            {
                // Schedules the next tick dotTiming seconds after now. For example, a tick at 4.2
                // with dotTiming 1 sets the next due time to 5.2. Only one tick fires per Update,
                // so missed intervals are not caught up.
                lastDotTime = elap + dotTiming;
                owner.StatusChange_Hp((int)value, attacker);
            }
        }
    }

    class BuffNonTarget : BuffOption
    {
        public BuffNonTarget(double value)
        {
            this.value = value;
        }
        public override void Setting(BattleUnit owner)
        {
            this.owner = owner;
        }
        public override void Active()
        {
            owner.StatusChange_NonTarget(value);
        }

        public override void DeActive()
        {
            owner.StatusChange_NonTarget(-1);
        }
    }
    class BuffShield : BuffOption
    {
        string buffEffect;
        /// <summary>
        /// Per-owner id taken from owner.effectKey in Setting, so Active and DeActive address the
        /// same effect instance.
        /// </summary>
        int effectKey;
        double effectScale;
        double effectTime;

        public BuffShield(double value, string buffEffect, double scale, double keepTime)
        {
            this.value = value;
            this.buffEffect = buffEffect;
            this.effectTime = keepTime;
            this.effectScale = scale;
        }
        public override void Setting(BattleUnit owner)
        {
            this.owner = owner;
            // Claims the owner's current counter and advances it, giving each shield on this owner
            // a distinct key; Setting must therefore precede Active.
            this.effectKey = owner.effectKey;
            owner.effectKey++;
        }
        public override void Active()
        {
            owner.buffShield.Add(this);
            // Registers this object in owner.buffShield and shows the effect with the flag true.
            // DeActive removes it and sends false with the same key, scale and time.
            owner.simViewer.ShowEffectKey(buffEffect, owner.CenterPos, (float)effectScale, (float)effectTime, 1, owner.ID, effectKey, true);
        }

        public override void DeActive()
        {
            owner.buffShield.Remove(this);
            owner.simViewer.ShowEffectKey(buffEffect, owner.CenterPos, (float)effectScale, (float)effectTime, 1, owner.ID, effectKey, false);
        }
    }

    class BuffPullTarget : BuffOption
    {
        BattleUnit pullTarget;
        public BuffPullTarget(BattleUnit target, double power)
        {
            this.pullTarget = target;
            this.value = power;
        }
        public override void Setting(BattleUnit owner)
        {
            this.owner = owner;
        }
        public override void Active()
        {
            owner.StatusChange_PullTarget(pullTarget, value);
        }

        public override void DeActive()
        {
            // Clears the target with null and passes the negated power.
            owner.StatusChange_PullTarget(null, -value);
        }
    }

    class BuffNonAttack : BuffOption
    {
        public BuffNonAttack(double value)
        {
            this.value = value;
        }
        public override void Setting(BattleUnit owner)
        {
            this.owner = owner;
        }
        public override void Active()
        {
            // Stores an absolute end time, for example elapsed 10.0 with value 2 sets
            // NonAttackTime to 12.0. DeActive leaves it untouched, so removing the buff early does
            // not shorten it.
            owner.NonAttackTime = owner.BattleRoom.ElapsedTime + value;
        }

        public override void DeActive()
        {

        }
    }
    class BuffNonSkill : BuffOption
    {
        public BuffNonSkill(double value)
        {
            this.value = value;
        }
        public override void Setting(BattleUnit owner)
        {
            this.owner = owner;
        }
        public override void Active()
        {
            // Same scheme as BuffNonAttack, applied to NonSkillTime: an absolute end time that
            // DeActive leaves as it is.
            owner.NonSkillTime = owner.BattleRoom.ElapsedTime + value;
        }

        public override void DeActive()
        {

        }
    }

    class BuffLifeSteal : BuffOption
    {
        double lastDotTime;
        double dotTiming = 1;

        BattleUnit attacker;

        int healDmg;
        int attackDmg;

        public BuffLifeSteal(int attackDmg, int healDmg, double interval, BattleUnit attacker)
        {
            this.attacker = attacker;
            // Negated so the owner loses attackDmg, while healDmg stays positive and is added to
            // the attacker.
            this.attackDmg = attackDmg * -1;
            this.healDmg = healDmg;
            this.dotTiming = interval;
        }

        public override void Setting(BattleUnit owner)
        {
            this.owner = owner;
        }
        public override void Active()
        {

        }

        public override void DeActive()
        {
        }

        public override void Update()
        {
            if (GameDef.IsTargetDead(owner))
                return;
            // Stops while either side is dead, because each tick changes both the owner's and the
            // attacker's HP.
            if (GameDef.IsTargetDead(attacker))
                return;

            double elap = owner.BattleRoom.ElapsedTime;
            if (SyncData.IsT1OverT2(elap, lastDotTime))
            {
                // Uses the same scheduling as BuffDotDamage: one tick per due time, with the next
                // due time set one interval after now.
                lastDotTime = elap + dotTiming;
                owner.StatusChange_Hp(attackDmg, attacker, true);
                attacker.StatusChange_Hp(healDmg, true);
            }
        }
    }

    /// <summary> 은신 해제 </summary>
    class BuffDecloaking : BuffOption
    {
        /// <summary>
        /// Only the constructor assigns this, replacing the -1 default. The value is sent once on
        /// Active, and DeActive does nothing.
        /// </summary>
        double keeptime = -1;
        public BuffDecloaking(double keepTime)
        {
            this.keeptime = keepTime;
        }

        public override void Setting(BattleUnit owner)
        {
            this.owner = owner;
        }
        public override void Active()
        {
            owner.StatusChange_Decloaking(keeptime);
        }

        public override void DeActive()
        {
        }
    }
}
