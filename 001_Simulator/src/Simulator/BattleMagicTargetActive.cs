/*
 * Applies one table-defined magic to a single battle unit. A constructor looks up the magic's row
 * in TableMagicInfo by kind and battle-room type, records who cast it (a unit, or only a player
 * plus a fixed position), and takes the row's KEEPTIME as the default buff duration. Action reads
 * the row's PARAMTYPES and PARAMVALUES arrays as index-matched pairs, in order. Some parameters
 * act on the target at once (HP changes, knockback, freezing, cooldown edits, effects), others
 * only queue BuffOption entries, and a few change the buff kind, repeat flag or duration used
 * later in the same walk. After the walk, every queued option is added to the target as one buff,
 * unless a per-target hit gate made Action return first.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace Simulator
{
    /// <summary>
    /// One instance is a single cast of a magic and can be handed many targets through Action. The
    /// duration field can be overwritten during a call, so an earlier target can change the
    /// duration later targets get.
    /// </summary>
    public class BattleMagicTargetActive : MagicActiveValue
    {
        /// <summary>
        /// Player-cast form, with no caster unit: owner stays null, and the position comes from the
        /// caller instead of a unit.
        /// </summary>
        public BattleMagicTargetActive(BattlePlayer _ownerPlayer, Vector3d _magicPos, int magicKind)
        {
            // The same magic kind can resolve to a different row per room type, so the room must
            // be known before the lookup.
            magicinfo = NrTSingleton<BaseTable.TableMagicInfo>.Instance.Get(magicKind, _ownerPlayer.BattleRoom.Type);
            battleRoom = _ownerPlayer.BattleRoom;

            // owner is null here, so any parameter that reads owner fields depends on how the
            // liveness checks in GameDef treat a null unit.
            owner = null;
            ownerPlayer = _ownerPlayer;
            ownerUID = _ownerPlayer.uid;
            ownerTeamID = _ownerPlayer.teamID;
            // MagicPos is the origin passed to Knockback.
            MagicPos = _magicPos;
			
            // Default lifetime for the buff Action builds. BUFF_TIME can replace it, and the new
            // value stays on this instance.
            keepTime = magicinfo.KEEPTIME;
        }
        
        /// <summary>
        /// Unit-cast form: the caster's player, uid and team are copied from the unit when the
        /// magic is created.
        /// </summary>
        public BattleMagicTargetActive(BattleUnit _owner, int magicKind)
        {
            magicinfo = NrTSingleton<BaseTable.TableMagicInfo>.Instance.Get(magicKind, _owner.BattleRoom.Type);
            battleRoom = _owner.BattleRoom;
            owner = _owner;
            ownerPlayer = owner.CurPlayer;
            ownerUID = owner.UID;
            ownerTeamID = owner.TeamID;
            // The unit's centre is taken once here and does not follow the unit afterwards, so
            // knockback pushes from where the caster stood at cast time.
            MagicPos = owner.CenterPos;
			
            keepTime = magicinfo.KEEPTIME;
        }

        /// <summary>
        /// Applies every parameter of the magic to one target, in table order. Effects that need no
        /// buff are applied as their case runs. Buff-type parameters are only collected, and at the
        /// end they are added together under one buff kind, with one repeat flag and one duration.
        /// That means an earlier case's direct effect happens before any buff from the same call
        /// exists.
        /// </summary>
        public void Action(BattleUnit target)
        {
            //공격류 스킬은 한번 맞았던 유닛은 다시 피격 안되게 하기
            int multiKey = magicinfo.MAGICKIND+(int)(ownerUID % 1000L * 1000L);
            // The gate key packs the magic kind with the last three digits of the caster uid: a
            // MAGICKIND of 1234 cast by uid 5678 gives 678 * 1000 + 1234 = 679234. The stored
            // value is the elapsed time until which this key cannot hit this target again.
            if (target.magicsMultiHitCheck.ContainsKey(multiKey))
            {
                // A stored time still in the future aborts the whole call, buffs included. When
                // the elapsed time has reached the stored time, the call goes ahead, because the
                // test is strictly greater-than.
                if (target.magicsMultiHitCheck[multiKey] > battleRoom.ElapsedTime) return;
            }

            // The buff kind defaults to the magic kind. BUFF_REPEAT_ON and BUFF_REPEAT_OFF can
            // replace it together with repeat, and the last such parameter in the row wins.
            int buffKind = magicinfo.MAGICKIND;
            bool repeat = true;

            // Receives the options from every buff-type case. Its count decides at the end whether
            // any buff is added.
            List<BuffOption> buffOpt = new List<BuffOption>(0);
            
            // PARAMVALUES is indexed with the same i as PARAMTYPES, so the two arrays must be the
            // same length and in matching order.
            for (int i = 0; i < magicinfo.PARAMTYPES.Length; ++i)
            {
                BaseTable.NrMagicInfo.eParamType paramType = magicinfo.PARAMTYPES[i];
                // Each value string is parsed by its own case. Multi-part values are separated by
                // ';', and decimals use the invariant culture, so a '.' is the decimal separator
                // on any machine locale.
                string strValue = magicinfo.PARAMVALUES[i];
                switch (paramType)
                {
                    case BaseTable.NrMagicInfo.eParamType.HP:
                        {
                            if (GameDef.IsTargetDead(target))
                                break;

                            // Flat HP change parsed as an integer, so the table value must be a
                            // whole number. Its sign decides heal or damage, because it is passed
                            // on unchanged.
                            int hpValue = int.Parse(strValue);

                            // Damage weights are looked up under the magic kind offset by 2000000,
                            // paired with the target's kind and the room type. Every HP and damage
                            // case here uses the same key shape.
                            int WeightMagicKind = magicinfo.MAGICKIND + 2000000;
                            double weightvalue = NrTSingleton<BaseTable.TableDamageWeight>.Instance.GetDamageWeight(WeightMagicKind, target.Kind, battleRoom.Type);
                            // The weight scales the amount and the int cast truncates: 101 with a
                            // weight of 0.75 gives 75.75, which becomes 75.
                            hpValue = (int)(hpValue * weightvalue);
                            target.StatusChange_Hp(hpValue, owner, true);
                        }
                        break;
                    case BaseTable.NrMagicInfo.eParamType.HP_PER:                    
                        {
                            if (GameDef.IsTargetDead(target))
                                break;

                            double hpPercentValue = double.Parse(strValue, CultureInfo.InvariantCulture);
                            // Percent of the target's max HP, rounded with Round3 before
                            // truncation: a MaxHP of 2000 with 0.05 gives 100, and a weight of 1.2
                            // then gives 120.
                            int hpValue = (int)SyncData.Round3(target.MaxHP * hpPercentValue);

                            int WeightMagicKind = magicinfo.MAGICKIND + 2000000;
                            double weightvalue = NrTSingleton<BaseTable.TableDamageWeight>.Instance.GetDamageWeight(WeightMagicKind, target.Kind, battleRoom.Type);
                            hpValue = (int)(hpValue * weightvalue);
                            target.StatusChange_Hp(hpValue, owner, ownerPlayer, true);
                        }
                        break;
                    case BaseTable.NrMagicInfo.eParamType.DAMAGE_ATTACKPOWER:
                        {
                            // Both sides must be alive, because the amount is built from the
                            // caster's current AttackPower.
                            if (GameDef.IsTargetDead(target) || GameDef.IsTargetDead(owner))
                                break;

                            int damageValue = int.Parse(strValue);
                            // Flat bonus plus attack power: 50 plus 120 gives 170, and a weight of
                            // 0.8 then gives 136, which is dealt as -136.
                            damageValue += owner.AttackPower;

                            int WeightMagicKind = magicinfo.MAGICKIND + 2000000;
                            double weightvalue = NrTSingleton<BaseTable.TableDamageWeight>.Instance.GetDamageWeight(WeightMagicKind, target.Kind, battleRoom.Type);
                            damageValue = (int)(damageValue * weightvalue);
                            target.StatusChange_Hp(-damageValue, owner, ownerPlayer, true);
                        }
                        break;
                    case BaseTable.NrMagicInfo.eParamType.DAMAGE_ATTACKPOWER_PER:
                        {
                            if (GameDef.IsTargetDead(target) || GameDef.IsTargetDead(owner))
                                break;

                            // Parsed as an integer, so the multiplier can only be a whole number:
                            // "2" with an attack power of 120 gives 240 before weighting.
                            int damageValue = int.Parse(strValue);
                            damageValue *= owner.AttackPower;

                            int WeightMagicKind = magicinfo.MAGICKIND + 2000000;
                            double weightvalue = NrTSingleton<BaseTable.TableDamageWeight>.Instance.GetDamageWeight(WeightMagicKind, target.Kind, battleRoom.Type);
                            damageValue = (int)(damageValue * weightvalue);
                            target.StatusChange_Hp(-damageValue, owner, ownerPlayer, true);
                        }
                        break;
                    case BaseTable.NrMagicInfo.eParamType.KNOCKBACK:
                        {
                            if (GameDef.IsTargetDead(target))
                                break;

                            // Value is "power[;duration]", and the duration falls back to 0.5 when
                            // it is missing. This local duration is separate from the buff
                            // duration field and leaves it unchanged.
                            string[] strArray = strValue.Split(';');
                            double power = double.Parse(strArray[0], CultureInfo.InvariantCulture);
                            double keepTime = 0.5d;
                            if (strArray.Length > 1)
                            {
                                keepTime = double.Parse(strArray[1], CultureInfo.InvariantCulture);
                            }
                            target.Knockback(MagicPos, power, keepTime);
                        }
                        break;
                    case BaseTable.NrMagicInfo.eParamType.MAGIC_CANCEL:
                        {
                            if (GameDef.IsTargetDead(target))
                                break;

                            // Interrupts the target's magics: each one that is in use, or every
                            // one while the target is casting, loses its cast state. Nothing
                            // changes if the target is immortal.
                            for (int j = 0; j < target.magics.Count; j++)
                            {
                                if (target.BeImmortal == false)
                                {
                                    // Casting is cleared at the first match. After that, a later
                                    // magic in the list is cancelled only if its own UseMagic flag
                                    // is set.
                                    if (target.magics[j].UseMagic || target.Casting)
                                    {
                                        if (target.magics[j].magicInfo.CASTING_GAUGE > 0)
                                        {
                                            // Hides the casting gauge, which only magics with a
                                            // positive CASTING_GAUGE use.
                                            target.simViewer.ShowGauge(false, 0, 1, target.magics[j].magicInfo.CASTING_GAUGE);
                                        }

                                        // An interrupted magic goes on cooldown for half its reuse
                                        // time: a reuse time of 12 leaves 6.
                                        target.magics[j].SetMagicCoolTime(target.magics[j].GetReuseTime() / 2d);
                                        target.magics[j].UseMagic = false;
                                        target.magics[j].MagicKeyTime = 0;
                                        target.magics[j].Owner.simViewer.DestroyMagicEffectObj();
                                        target.Casting = false;
                                        target.Stop();
                                    }
                                }
                            }
                        }
                        break;
                    case BaseTable.NrMagicInfo.eParamType.MAXHP:
                        {
                            // From here on, the stat cases only queue buff options. The bool
                            // passed with each one marks the value as a percentage (true) or a
                            // flat amount (false).
                            double maxHpValue = double.Parse(strValue, CultureInfo.InvariantCulture);
                            buffOpt.Add(new BuffMAXHP(maxHpValue, false));
                        }
                        break;
                    case BaseTable.NrMagicInfo.eParamType.MAXHP_PER:
                        {
                            double maxHpPercentValue = double.Parse(strValue, CultureInfo.InvariantCulture);
                            buffOpt.Add(new BuffMAXHP(maxHpPercentValue, true));
                        }
                        break;
                    case BaseTable.NrMagicInfo.eParamType.ATTACKPOWER:
                        {
                            double attackPowerValue = double.Parse(strValue, CultureInfo.InvariantCulture);
                            buffOpt.Add(new BuffAttackPower(attackPowerValue, false));
                        }
                        break;
                    case BaseTable.NrMagicInfo.eParamType.ATTACKPOWER_PER:
                        {
                            double attackPowerPercentValue = double.Parse(strValue, CultureInfo.InvariantCulture);
                            buffOpt.Add(new BuffAttackPower(attackPowerPercentValue, true));
                        }
                        break;
                    case BaseTable.NrMagicInfo.eParamType.ATTACKSPEED:
                        {
                            double attackSpeedValue = double.Parse(strValue, CultureInfo.InvariantCulture);
                            buffOpt.Add(new BuffAttackSpeed(attackSpeedValue, false));
                        }
                        break;
                    case BaseTable.NrMagicInfo.eParamType.ATTACKSPEED_PER:
                        {
                            double attackSpeedPercentValue = double.Parse(strValue, CultureInfo.InvariantCulture);
                            buffOpt.Add(new BuffAttackSpeed(attackSpeedPercentValue, true));
                        }
                        break;
                    case BaseTable.NrMagicInfo.eParamType.MOVESPEED:
                        {
                            double moveSpeedValue = double.Parse(strValue, CultureInfo.InvariantCulture);
                            buffOpt.Add(new BuffMoveSpeed(moveSpeedValue, false));
                        }
                        break;
                    case BaseTable.NrMagicInfo.eParamType.MOVESPEED_PER:
                        {
                            double moveSpeedPercentValue = double.Parse(strValue, CultureInfo.InvariantCulture);
                            buffOpt.Add(new BuffMoveSpeed(moveSpeedPercentValue, true));
                        }
                        break;
                    case BaseTable.NrMagicInfo.eParamType.SCALE:
                        {
                            double scale = double.Parse(strValue, CultureInfo.InvariantCulture);
                            buffOpt.Add(new BuffScale(scale));
                        }
                        break;
                    case BaseTable.NrMagicInfo.eParamType.BLINK:
                        {
                            double blinkTime = double.Parse(strValue, CultureInfo.InvariantCulture);
                            buffOpt.Add(new BuffBlink(blinkTime));
                        }
                        break;
                    case BaseTable.NrMagicInfo.eParamType.DEATH:
                        {
                            // Queued like any other option, so it only takes effect if the final
                            // buff is added.
                            buffOpt.Add(new BuffDeath());
                        }
                        break;
                    case BaseTable.NrMagicInfo.eParamType.BUFF_REPEAT_ON:
                        {
                            // Later parameters in the row, and the final Add, use this kind and
                            // the repeat flag.
                            buffKind = int.Parse(strValue);
                            repeat = true;
                        }
                        break;
                    case BaseTable.NrMagicInfo.eParamType.BUFF_REPEAT_OFF:
                        {
                            buffKind = int.Parse(strValue);
                            repeat = false;
                        }
                        break;
                    case BaseTable.NrMagicInfo.eParamType.ATTACKWEIGHT:
                        {
                            string[] strArray = strValue.Split(';');
                            // Value is "int;double". Both parts are required, so a value without a
                            // ';' fails.
                            buffOpt.Add(new BuffAttackWeight(int.Parse(strArray[0]), double.Parse(strArray[1], CultureInfo.InvariantCulture)));
                        }
                        break;
                    case BaseTable.NrMagicInfo.eParamType.ATTACKPOWER_UP:
                        {
                            if (GameDef.IsTargetLive(owner))
                            {
                                // The rank is parsed as a double and then truncated, so "2.7"
                                // looks up rank 2. The bonus depends on the caster's kind, the
                                // rank and the target's kind.
                                double paramRank = double.Parse(strValue, CultureInfo.InvariantCulture);
                                double addAttackPower = NrTSingleton<BaseTable.TableGeneralPowerInfo>.Instance.GetValue(
                                    owner.Kind,
                                    (int)paramRank,
                                    BaseTable.NrMagicInfo.eParamType.ATTACKPOWER_UP,
                                    target.Kind);

                                buffOpt.Add(new BuffAttackPower(addAttackPower, false));
                            }
                        }
                        break;
                    case BaseTable.NrMagicInfo.eParamType.HP_UP:
                        {
                            if (GameDef.IsTargetLive(owner))
                            {
                                double paramRank = double.Parse(strValue, CultureInfo.InvariantCulture);
                                double addMaxHp = NrTSingleton<BaseTable.TableGeneralPowerInfo>.Instance.GetValue(
                                    owner.Kind,
                                    (int)paramRank,
                                    BaseTable.NrMagicInfo.eParamType.HP_UP,
                                    target.Kind);

                                buffOpt.Add(new BuffMAXHP(addMaxHp, false));
                            }
                        }
                        break;
                    case BaseTable.NrMagicInfo.eParamType.STUN:
                        {
                            // Stun also needs the target fully created, not only alive.
                            if (target == null || target.Dead || !target.createFinish) break;

                            string[] strArray = strValue.Split(';');
                            int stunValue = 0;

                            // Value is "unitChance;buildingChance". A building rolls against the
                            // second part, and any other unit rolls against the first.
                            if (target.UnitType == GameDef.eUnitType.Building)
                            {
                                stunValue = int.Parse(strArray[1]);
                            }
                            else
                            {
                                stunValue = int.Parse(strArray[0]);
                            }

                            //기절 성공!
                            if (battleRoom.simRandom.Range(0, 100) <= stunValue)
                            {
                                // The stun chance succeeds when simRandom.Range(0, 100) is at or
                                // below the value: with 30, a roll of 30 succeeds and 31 fails.
                                // The stun lasts for the buff duration as it stands at this point
                                // in the row.
                                buffOpt.Add(new BuffStun(keepTime));
                            }
                        }
                        break;
                    case BaseTable.NrMagicInfo.eParamType.DECEIVE:
                        {
                            // Same roll rule as stun: a roll at or below the parsed chance queues
                            // a deceive linked to the caster uid.
                            int deceiveValue = int.Parse(strValue);
                            //현혹 성공!
                            if (battleRoom.simRandom.Range(0, 100) <= deceiveValue)
                            {
                                buffOpt.Add(new BuffBeDeceived(ownerUID));
                            }
                        }
                        break;
                    case BaseTable.NrMagicInfo.eParamType.FLAGMAN_ONLY:
                        {
                            // Deceive is queued here with no roll. The caster's own copy of this
                            // magic then gets a cooldown that grows with the target's deceive
                            // resistance.
                            buffOpt.Add(new BuffBeDeceived(ownerUID));

                            if (GameDef.IsTargetLive(owner))
                            {
                                int targetMaxArmy = int.Parse(strValue);
                                // Works out to R * resist / maxArmy, where R is REUSETIME minus
                                // the caster's ReduceCoolTime. With REUSETIME 20, reduction 4, a
                                // table value of 10 and resist 3: 16 - 16 * 0.7 = 4.8.
                                double coolValue = SyncData.Round3((magicinfo.REUSETIME - owner.ReduceCoolTime) - ((magicinfo.REUSETIME - owner.ReduceCoolTime) * (((double)targetMaxArmy - target.Info.Regist_Deceive) / targetMaxArmy)));

                                BattleMagicObj magic = owner.GetMagics(magicinfo.MAGICKIND);
                                magic.SetMagicCoolTime(coolValue);
                            }
                        }
                        break;
                    case BaseTable.NrMagicInfo.eParamType.DECEIVE_GENERAL:
                        {
                            // Besides the target's queued deceive, a general's live soldiers are
                            // each given their own deceive buff at once.
                            buffOpt.Add(new BuffBeDeceived(ownerUID));

                            if (target.UnitType == GameDef.eUnitType.General && target.generalSoldiers != null)
                            {
                                for (int i2 = 0; i2 < target.generalSoldiers.Count; ++i2)
                                {
                                    BattleUnit soldier = target.generalSoldiers[i2];
                                    if (GameDef.IsTargetLive(soldier))
                                    {
                                        // The soldiers' buffs use the buff kind, repeat flag and
                                        // duration as they stand now, so BUFF_TIME or BUFF_REPEAT
                                        // parameters later in the row do not reach them.
                                        soldier.buffs.Add(
                                            buffKind,
                                            repeat,
                                            keepTime,
                                            new BuffOption[]
                                            { 
                                                new BuffBeDeceived(ownerUID) 
                                            });
                                    }
                                }
                            }
                        }
                        break;
                    case BaseTable.NrMagicInfo.eParamType.EFFECT_TARGET:
                        {
                            if (GameDef.IsTargetDead(target))
                                break;

                            string[] strArray = strValue.Split(';');

                            // Value is "effectName[;seconds[;size[;zOffset]]]", with defaults of 5
                            // seconds, size 1 and offset 0.
                            double showEffectEndTime = 5.0f;
                            if (strArray.Length >= 2)
                            {
                                showEffectEndTime = double.Parse(strArray[1], CultureInfo.InvariantCulture);
                            }
                            double effectSize = 1.0f;
                            if (strArray.Length >= 3)
                            {
                                effectSize = double.Parse(strArray[2], CultureInfo.InvariantCulture);
                            }

                            // A size of zero or less means "use the target's own size".
                            if (effectSize <= 0)
                                effectSize = target.Info.Size;

                            double effectZpos = 0.0f;

                            if (strArray.Length >= 4)
                            {
                                effectZpos = double.Parse(strArray[3], CultureInfo.InvariantCulture);
                            }

                            // The effect is played by the target's viewer and tagged with the
                            // target's ID.
                            target.simViewer.ShowEffectEndTime(strArray[0], Vector3d.down, (float)effectSize, (float)showEffectEndTime, (float)effectZpos, target.ID);
                        }
                        break;
                    case BaseTable.NrMagicInfo.eParamType.EFFECT_BREAK_TARGET:
                        {
                            // Same format as EFFECT_TARGET, but it needs a live caster: the size
                            // falls back to the caster's size, and the caster's viewer shows the
                            // effect against the target's ID.
                            if (GameDef.IsTargetDead(owner) || GameDef.IsTargetDead(target))
                                break;

                            string[] strArray = strValue.Split(';');

                            double showEffectEndTime = 5.0f;
                            if (strArray.Length >= 2)
                            {
                                showEffectEndTime = double.Parse(strArray[1], CultureInfo.InvariantCulture);
                            }
                            double effectSize = 1.0f;
                            if (strArray.Length >= 3)
                            {
                                effectSize = double.Parse(strArray[2], CultureInfo.InvariantCulture);
                            }

                            if (effectSize <= 0)
                                effectSize = owner.Info.Size;

                            double effectZpos = 0.0f;

                            if (strArray.Length >= 4)
                            {
                                effectZpos = double.Parse(strArray[3], CultureInfo.InvariantCulture);
                            }

                            owner.simViewer.ShowEffectSkillTime(strArray[0], Vector3d.down, (float)effectSize, (float)showEffectEndTime, (float)effectZpos, target.ID);
                        }
                        break;
                    case BaseTable.NrMagicInfo.eParamType.IMMORTAL:
                        {
                            // Uses the duration as it stands now. A BUFF_TIME later in the row
                            // still changes the duration of the final buff, but not this value.
                            buffOpt.Add(new BuffImmortal(keepTime));
                        }
                        break;
                    case BaseTable.NrMagicInfo.eParamType.BUFF_TIME:
                        {
                            double buffTime = double.Parse(strValue, CultureInfo.InvariantCulture);
                            // Writes the instance field, not a local. Parameters after this one,
                            // the final Add, and every later Action call on this instance all use
                            // the new duration.
                            keepTime = buffTime;
                        }
                        break;
                    case BaseTable.NrMagicInfo.eParamType.DEFENSEPOWER:
                        {
                            double defensepowerValue = double.Parse(strValue, CultureInfo.InvariantCulture);
                            buffOpt.Add(new BuffDefensePower(defensepowerValue, false));
                        }
                        break;
                    case BaseTable.NrMagicInfo.eParamType.DEFENSEPOWER_PER:
                        {
                            double defensepowerPercentValue = double.Parse(strValue, CultureInfo.InvariantCulture);
                            buffOpt.Add(new BuffDefensePower(defensepowerPercentValue, true));
                        }
                        break;
                    case BaseTable.NrMagicInfo.eParamType.NON_MULTI_ACTION:
                        {
                            // Closes the gate checked at the start of Action for 10 seconds of
                            // elapsed time: set at 42.5, the same caster and magic cannot hit this
                            // target again until 52.5. The rest of the current call still runs.
                            if (target.magicsMultiHitCheck.ContainsKey(multiKey))
                                target.magicsMultiHitCheck[multiKey] = battleRoom.ElapsedTime + 10.0d;
                            else
                                target.magicsMultiHitCheck.Add(multiKey, battleRoom.ElapsedTime + 10.0d);
                        }
                        break;
                    case BaseTable.NrMagicInfo.eParamType.JUMP:
                        {
                            string[] strArray = strValue.Split(';');
                            double power = double.Parse(strArray[0], CultureInfo.InvariantCulture);
                            double speed = double.Parse(strArray[1], CultureInfo.InvariantCulture);
                            // Value is "power;speed", handed straight to the target's movement
                            // agent rather than queued as a buff.
                            target.agent.State_StandJump(power, speed);
                        }
                        break;
                    case BaseTable.NrMagicInfo.eParamType.REFLECT:
                        {
                            double reflectValue = double.Parse(strValue, CultureInfo.InvariantCulture);
                            buffOpt.Add(new BuffReflect(reflectValue));
                        }
                        break;
                    case BaseTable.NrMagicInfo.eParamType.FREEZING:
                        {
                            // Freezes at once for the current buff duration, outside the final
                            // buff.
                            target.Freezing(keepTime);
                        }
                        break;
                    case BaseTable.NrMagicInfo.eParamType.FREEZING_POWER:
                        {
                            int power = int.Parse(strValue);
                            power -= target.Info.Regist_Freeze;
                            // The target's freeze resistance is subtracted before converting
                            // hundredths to seconds: 250 minus 50 gives a 2.0 second freeze.
                            target.Freezing((double)power/100);
                        }
                        break;
                    case BaseTable.NrMagicInfo.eParamType.IMMUNE_BADSTATUS:
                        {
                            buffOpt.Add(new BuffImmuneBadStatus(keepTime));
                        }
                        break;
                    case BaseTable.NrMagicInfo.eParamType.RECOVERY:
                        {
                            // Value is a ';' list of status codes to clear: 1 freeze, 2 stun, 3
                            // trap, 4 deceive.
                            string[] strArray = strValue.Split(';');
                            for (int i2 = 0; i2 < strArray.Length; ++i2)
                            {
                                BuffOption cancleBuff = null;

                                int recovery = int.Parse(strArray[i2]);
                                if (recovery == 1)
                                {
                                    cancleBuff = new BuffFreeze(-1);
                                }
                                else if (recovery == 2)
                                {
                                    cancleBuff = new BuffStun(-1);
                                }
                                else if (recovery == 3)
                                {
                                    cancleBuff = new BuffTrap(-1);
                                }
                                else if (recovery == 4 && ownerUID != target.UID)
                                {
                                    // Deceive is only cleared when the target is not the caster.
                                    // Any other code, or code 4 on the caster itself, leaves
                                    // cancleBuff null when it reaches RemoveBuff.
                                    cancleBuff = new BuffBeDeceived(-1);
                                }

                                // The -1 duration option is built only to name which buff to
                                // remove from the target.
                                target.buffs.RemoveBuff(cancleBuff);
                            }
                        }
                        break;
                    case BaseTable.NrMagicInfo.eParamType.RECOVERY_KEY:
                        {
                            string[] strArray = strValue.Split(';');
                            for (int i2 = 0; i2 < strArray.Length; ++i2)
                            {
                                int recovery_key = int.Parse(strArray[i2]);
                                // Value is a ';' list of buff kinds. Each one is removed from the
                                // target's repeatable buffs.
                                target.buffs.RemoveRepeatBuff(recovery_key);
                            }
                        } 
                        break;

                    case BaseTable.NrMagicInfo.eParamType.DOTDMG:
                        {
                            string[] strArray = strValue.Split(';');
                            // Value is "amount;speed". The caster is stored with the
                            // damage-over-time buff.
                            double value = double.Parse(strArray[0], CultureInfo.InvariantCulture) ;
                            double speed = double.Parse(strArray[1], CultureInfo.InvariantCulture);
                            buffOpt.Add(new BuffDotDamage(value, speed, owner));
                        }                        
                        break;
                    case BaseTable.NrMagicInfo.eParamType.NONTARGET:
                        {
                            buffOpt.Add(new BuffNonTarget(keepTime));
                        }
                        break;
                    case BaseTable.NrMagicInfo.eParamType.SHIELD:
                        {
                            string[] strArray = strValue.Split(';');
                            // Value is "hp;effectName[;dropTime]", and dropTime defaults to 1. The
                            // shield also takes the current buff duration.
                            double hp = double.Parse(strArray[0], CultureInfo.InvariantCulture);
                            string sheldEffectName = strArray[1];
                            double dropSheldtime = 1.0f;
                            if (strArray.Length > 2)
                            {
                                dropSheldtime = double.Parse(strArray[2], CultureInfo.InvariantCulture);
                            }
                            buffOpt.Add(new BuffShield(hp, sheldEffectName, dropSheldtime,keepTime));

                        }
                        break;
                    case BaseTable.NrMagicInfo.eParamType.AMOUNT_TARGET:
                        {
                            // Adds an amount to the caster's player. The count popup only shows
                            // when a live caster unit exists.
                            int amountValue = int.Parse(strValue);

                            BattlePlayer player = null;
                            if (GameDef.IsTargetLive(owner))
                            {
                                player = owner.CurPlayer;
                                
                                owner.simViewer.ShowCollectCount(amountValue);
                            }
                            // The player is looked up by uid in the room, so the amount is still
                            // granted when the caster unit is null or dead.
                            player = battleRoom.GetPlayer(ownerUID);
                            if (player != null)
                            {
                                player.AddAmount(amountValue);
                            }
                        }
                        break;
                    case BaseTable.NrMagicInfo.eParamType.UNMARKING:
                        {
                            int Mark_Kind = int.Parse(strValue);
                            // Only resets a mark the target already has. An absent mark kind is
                            // not added.
                            if (target.marking.ContainsKey(Mark_Kind))
                                target.marking[Mark_Kind] = 0;
                    
                        }
                        break;
                    case BaseTable.NrMagicInfo.eParamType.PULL:
                        {
                        }
                        break;
                    case BaseTable.NrMagicInfo.eParamType.PULL_OWNER:
                        {
                            // The pull strength is parsed as an integer, so fractional table
                            // values are not accepted.
                            double pullPower = int.Parse(strValue);
                            buffOpt.Add(new BuffPullTarget(owner, pullPower));

                        }
                        break;
                    case BaseTable.NrMagicInfo.eParamType.COOLTIME:
                        {
                            string[] strArray = strValue.Split(';');
                            // Value is "mode;percent", applied to every magic of the target: mode
                            // 0 sets, 1 adds and 2 subtracts cooldown by percent. Other modes
                            // change nothing.
                            int value = int.Parse(strArray[0]);
                            double value2 = double.Parse(strArray[1], CultureInfo.InvariantCulture);

                            for (int i3 = 0; i3 < target.magics.Count; ++i3)
                            {
                                if (value == 0)
                                {
                                    target.magics[i3].SetMagicCoolTimePer(value2);
                                }
                                else if (value == 1)
                                {
                                    target.magics[i3].AddMagicCoolTimePer(value2);
                                }
                                else if (value == 2)
                                {
                                    target.magics[i3].SubtractMagicCoolTimePer(value2);
                                }
                            }
                        }
                        break;
                    case BaseTable.NrMagicInfo.eParamType.NONATTACK:
                        {
                            buffOpt.Add(new BuffNonAttack(keepTime));
                        }
                        break;
                    case BaseTable.NrMagicInfo.eParamType.NONSKILL:
                        {
                            buffOpt.Add(new BuffNonSkill(keepTime));
                        }
                        break;
                    case BaseTable.NrMagicInfo.eParamType.LIFESTEAL:
                        {
                            // Queued only while the caster is alive. Value is "type;value;power",
                            // with integer type and value and a decimal power.
                            if (GameDef.IsTargetLive(owner))
                            {
                                string[] strArray = strValue.Split(';');
                                int steal_Type = int.Parse(strArray[0]);
                                int steal_Value = int.Parse(strArray[1]);
                                double steal_Power = double.Parse(strArray[2], CultureInfo.InvariantCulture);
                                buffOpt.Add(new BuffLifeSteal(steal_Type, steal_Value, steal_Power,owner));
                            }
                        }
                        break;
                    case BaseTable.NrMagicInfo.eParamType.DETECT_TRAP:
                        {
                            // Queues a trap-detection buff lasting the current buff duration.
                            buffOpt.Add(new BuffDecloaking(keepTime));
                        }
                        break;
                }
            }

            // When the row holds only direct-effect parameters, no buff is added, so no empty buff
            // is created.
            if (buffOpt.Count > 0)
            {
                // Options may have been collected for a dead target, since most buff cases skip
                // the liveness check. They are dropped here.
                if (target != null && !target.Dead)
                {
                    // Every queued option lands as one buff, using the final buff kind, repeat
                    // flag and duration left after the whole row was read.
                    target.buffs.Add(buffKind, repeat, keepTime, buffOpt);
                }
            }
        }
    }
}
