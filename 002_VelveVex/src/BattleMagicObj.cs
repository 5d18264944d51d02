/*
 * Runs one unit's magic during a raid battle. The constructor looks up the magic's table entry by
 * kind and chooses a visual and sound effect from the magic's action name. It then builds a chain
 * of actions: a buff step first, then one step for each HP-change, summon or knockback parameter.
 * Both cast paths call GetTargets to fill the shared targets list, then play the effect and run
 * the actions on that list. The automatic path is Update, which calls UsePassiveMagic; the manual
 * path is UseActiveMagic. Cooldown is measured from time_usemagic plus REUSETIME, and
 * GetMagicCoolTime and GetMagicCoolTimePercent report what remains.
 */
using UnityEngine;
using System.Collections.Generic;

public class BattleMagicObj
{
	/// <summary>
	/// The caster, which supplies the position, side, kind, sound object and info code used by the
	/// effects, targeting and table lookups.
	/// </summary>
	private BattleUnit									owner;
	/// <summary>
	/// Shared by GetTargets, the effect methods and the action methods. It is rebuilt on every cast
	/// attempt, and null or empty means no valid target.
	/// </summary>
	private List<BattleUnit>							targets;
	private BaseTable.NrMagicInfo						magicinfo;
	/// <summary>
	/// Stays -1 until GetBuffSetting reads a BUFF_KEY_REPEAT or BUFF_KEY_ONCE entry; it is then
	/// passed with buffRepeat to buffs.Add.
	/// </summary>
	private int											buffKey 	= -1;
	/// <summary>
	/// Start of the current cooldown; the magic is ready once Time.time reaches time_usemagic +
	/// REUSETIME. Failed passive attempts push it 2 seconds later.
	/// </summary>
	private float										time_usemagic;
	private float 										elapsedTime;
	delegate void 										MAGICACTIVE();
	/// <summary>
	/// Multicast chain: Active_Buff is always first, then one subscription per matching parameter
	/// entry, in table order.
	/// </summary>
	private MAGICACTIVE									MagicActive;
	delegate void 										MAGICEFFECT();
	/// <summary>
	/// Stays null for any action name that EffectSetting does not list, so no effect is played for
	/// it.
	/// </summary>
	private MAGICEFFECT									MagicEffect;
	private bool 										buffRepeat		= false; 
	
	// 일반 조건 match
	private int											param_ChangeHP		= 0;
	private float										param_ChangeHP_PER	= 0.0f;
	private int											param_SummonKind	= 0;
	private int											param_SummonNum		=0;
	private int											param_SummonHP		= 0;
	private int											param_SummonAttack	=0;
	/// <summary>
	/// Stored after an (int) cast, so a table value of 2.7 becomes 2.0.
	/// </summary>
	private float										param_KnockBack		=0.0f;

	public BattleMagicObj( BattleUnit _owner, int _magickind )
	{
		elapsedTime = Time.time;
		owner = _owner;
		// The lookup always uses the RAID battle type, whatever the current battle.
		magicinfo = NrTSingleton<BaseTable.TableMagicInfo>.Instance.Get ( _magickind, GameDef.eBattleType.RAID );
		if( magicinfo == null )
		{
			Debug.Log( string.Format ("magicinfo is null. kind:{0}", _magickind ) );
		}
				
		EffectSetting();

		MagicSetting();

		// Back-dates the last use by half the reuse time. With REUSETIME 10 and construction at
		// t=100, time_usemagic is 95, so the first cast becomes possible at t=105, not t=110.
		time_usemagic = elapsedTime - (magicinfo.REUSETIME/2);
	}

	/// <summary>
	/// Matches the action name exactly. Note that SUMMON plays the self-copy effect. HEAL, STUN and
	/// DECEIVE get the empty Effect_None, and unknown names leave MagicEffect null; in both cases
	/// the cast plays no effect.
	/// </summary>
	private void EffectSetting()
	{
		// 마법 종류에 따른 마법 연출을 세팅한다.
		if(magicinfo.MAGIC_ACTION.CompareTo( "POISON")==0)
		{
			MagicEffect = Effect_Poison;
		}
		else if(magicinfo.MAGIC_ACTION.CompareTo("PLUNDER")==0)
		{
			MagicEffect = Effect_Plunder;
		}
		else if(magicinfo.MAGIC_ACTION.CompareTo("SUMMON")==0)
		{
			MagicEffect = Effect_Copy;
		}
		else if(magicinfo.MAGIC_ACTION.CompareTo("POWERUP")==0)
		{
			MagicEffect = Effect_PowerUp;
		}
		else if(magicinfo.MAGIC_ACTION.CompareTo("METEO")==0)
		{
			MagicEffect = Effect_Meteo;
		}
		else if(magicinfo.MAGIC_ACTION.CompareTo("WINDKICK")==0)
		{
			MagicEffect = Effect_WindKick;
		}
		else if(magicinfo.MAGIC_ACTION.CompareTo("WAVEATTACK")==0)
		{
			MagicEffect = Effect_WaveAttack;
		}
		else if(magicinfo.MAGIC_ACTION.CompareTo("GREATHEAL")==0)
		{
			MagicEffect = Effect_GreatHeal;
		}
		else if( magicinfo.MAGIC_ACTION == "HEAL" )
		{
			MagicEffect = Effect_None;
		}
		else if( magicinfo.MAGIC_ACTION == "STUN" )
		{
			MagicEffect = Effect_None;
		}
		else if( magicinfo.MAGIC_ACTION == "DECEIVE" )
		{
			MagicEffect = Effect_None;
		}
		else
		{
		}
	}
	

	/// <summary>
	/// 세부 마법옵션을 세팅한다. 버프 세팅(버프는 무조건 실행되어야 한다.)및 추가세팅
	/// 마법 옵션에 따라 종류를 항시 추가해주어야 remove시 해당 delegate를 삭제할 수 있게 된다.
	/// </summary>
	private void MagicSetting()
	{
		
		//버프에 대한 셋팅
		MagicActive += Active_Buff;

		//다른 옵션에 대한 세팅
		for( int i = 0 ; i < magicinfo.PARAMTYPES.Length; i++ )
		{
			// PARAMVALUES is read at the same index as PARAMTYPES, so it must be at least as long.
			// Buff entries are skipped here and read per target in GetBuffSetting.
			BaseTable.NrMagicInfo.eParamType type =magicinfo.PARAMTYPES[i];
			string value = magicinfo.PARAMVALUES[i];
			// 연결기능들
			// --------------------------
			if( type == BaseTable.NrMagicInfo.eParamType.CHANGE_HP_VALUE )
			{
				// Parsed with the current culture, unlike the BUFF_WEIGHT and GENERAL entries,
				// which use the invariant culture.
				float		valueFloat = float.Parse ( value );	
				// Each matching entry subscribes once more. Two CHANGE_HP_VALUE entries therefore
				// run Active_ChangeHP twice per cast, both times with the value parsed last.
				MagicActive += Active_ChangeHP;
				param_ChangeHP = (int)valueFloat;
			}// --------------------------
			else if( type == BaseTable.NrMagicInfo.eParamType.CHANGE_HP_PER)
			{
				float		valueFloat = float.Parse ( value );
				MagicActive += Active_ChangeHP_PER;
				param_ChangeHP_PER = valueFloat;
			}// --------------------------
			else if( type == BaseTable.NrMagicInfo.eParamType.SUMMON)
			{
				float		valueFloat	= float.Parse ( value );
				MagicActive += Active_Summon;

				//소환유닛종류가 0이면 시전 유닛과 동일하게 소환한다.
				if( valueFloat == 0 )
				{
					// A table value of 0 summons units of the caster's own kind.
					param_SummonKind = owner.Kind;
				}
				else
				{
					param_SummonKind = (int)valueFloat;						
				}
			}// --------------------------
			else if( type == BaseTable.NrMagicInfo.eParamType.KNOCKBACK)
			{
				float		valueFloat	= float.Parse ( value );

				MagicActive += Active_KnockBack;
				param_KnockBack = (int)valueFloat;						
			}
		}// for
	} // Magic 종류에 맞게 delegate를 셋팅해주기 위한 함수
	
	public void Update()
	{
		//경과시간을 저장
		elapsedTime = Time.time;

		// Each call refreshes the cached time and makes one passive cast attempt; the cooldown
		// check inside decides whether anything happens.
		UsePassiveMagic();
	}

	public void UsePassiveMagic()
	{
		double	reUseTime 		= magicinfo.REUSETIME;
		// With time_usemagic 95 and REUSETIME 10, this returns until Time.time reaches 105.
		if(time_usemagic + reUseTime > elapsedTime){ return; } //return 쿨타임 안됨

		// The cooldown restarts before the roll, so a failed roll or a missing target still costs
		// a full REUSETIME, plus the 2-second penalty.
		time_usemagic = elapsedTime;

		//성공 확율에 의해서 마법을 사용할 것인지 말것인지 결정한다.
		int dice 				= Random.Range(0,100);
		// The int overload of Random.Range excludes its upper bound, so dice is 0–99. With
		// SUCCESSRATE 30, rolls 0–30 succeed: 31 out of 100. A SUCCESSRATE of 99 or more always
		// succeeds.
		if( dice > magicinfo.SUCCESSRATE ){ time_usemagic +=2;return;} //return 성공확율 실패

		GetTargets();
		//타겟 설정이 되지 않았다면 그냥 리턴한다.
		if( targets == null || targets.Count == 0  ){time_usemagic +=2;return;} // 타겟 잘못됨

		if( targets!=null && targets.Count>0)
		{
		
			//Effect가 설정되어 있다면 사용한다.(Effect에서는 타겟팅 모션 및 타겟팅 마크등을 표시하자)
			if(MagicEffect != null)
			{
				// The effect runs before the actions. Several effects read targets[0], which the
				// check above guarantees exists.
				MagicEffect();
			}

			//마법 사용(버프를 삽입한다. 설정되어 있는 delegate를 실행)
			if(MagicActive != null)
			{
				MagicActive();
			}
		}
	}
	
	/// <summary>
	/// 광역기
	/// Description: 직접 사용하는 마법 시스템 UI버튼으로 직접 사용한다.
	/// </summary>
	public GameDef.eMAGIC_RESULT 	UseActiveMagic( ref BattleUnit magicTarget)
	{
		//경과시간을 저장
		elapsedTime = Time.time;
		// Unlike the passive path, this path has no success roll and no 2-second penalty. The
		// cooldown is left unchanged when the result is NOT_COOLTIME or NO_TARGET.
		if(time_usemagic + magicinfo.REUSETIME > elapsedTime ) {return GameDef.eMAGIC_RESULT.NOT_COOLTIME;} // 쿨타임 안됨 

		//타겟이 설정되어 있지 않거나 타겟이 0 이면 사용하지 않는다.
		GetTargets();

		if( targets == null || targets.Count == 0 ) {return GameDef.eMAGIC_RESULT.NO_TARGET;} // 타겟없음

		// The cooldown starts only once at least one target has been found.
		time_usemagic = elapsedTime;
		
		
		if(targets!=null && targets.Count>0)
		{
			//Effect가 설정되어 있다면 사용한다.(Effect에서는 타겟팅 모션 및 타겟팅 마크등을 표시하자)
			if(MagicEffect != null)
			{
				MagicEffect();
			}
			
			//마법 사용(버프 등을 마크한다.)
			if(MagicActive != null)
			{
				MagicActive();
			}
		}
		// Hands the first target back to the caller through the ref parameter.
		magicTarget = targets[0];
		return GameDef.eMAGIC_RESULT.SUCESS;
	}	
	
	/// <summary>
	/// Gets the magic cool time.
	/// </summary>
	/// <returns>The magic cool time.</returns>
	public float	GetMagicCoolTime()
	{
		elapsedTime = Time.time;
		// With time_usemagic 95, REUSETIME 10 and Time.time 101, this gives 4 seconds, clamped to
		// 0 once the magic is ready.
		float remainTime = ( (float)( time_usemagic + magicinfo.REUSETIME ) - elapsedTime );

		if( remainTime < 0.0f )
		{
			remainTime = 0.0f;
		}
		
		return remainTime;
	}
	
	public float	GetMagicCoolTimePercent()
	{
		// The remaining fraction runs from 1 right after a cast down to 0. After a failed passive
		// attempt it can briefly exceed 1: the 2 extra seconds make the remainder REUSETIME + 2.
		return GetMagicCoolTime()/magicinfo.REUSETIME;
	}
	
	
	#region  Effect 종류 -----------------------> 마법 이팩트를 셋팅해준다.
	private void Effect_None(){}
	private void Effect_Poison(){}
	private void Effect_Plunder()
	{
		InstantObjectManager.MakeWideMagic  ( "Prefabs/Effects/eff_coin",owner.CenterPos, 2.0f, owner.baseObj.baseGO);		
		// The int overload of Random.Range(1,4) yields 1–3, so one of three skill clips named
		// after the owner's info code is played.
		AudioManager.Instance.PlaySFXInterval( owner.baseObj.baseGO, string.Format("CHAR/{0}_attack_skill_0{1}",owner.Info.Code , (int)UnityEngine.Random.Range(1,4)),true, AudioManager.ePlayType.OVERLAP  );
	}
	
	private void Effect_Copy()
	{
		InstantObjectManager.MakeWideMagic  ( "Prefabs/Effects/eff_general006_selfcopy",owner.CenterPos, 2.0f, owner.baseObj.baseGO);	
		AudioManager.Instance.PlaySFXInterval( owner.baseObj.baseGO, string.Format("CHAR/{0}_attack_skill_0{1}",owner.Info.Code , (int)UnityEngine.Random.Range(1,4)),true, AudioManager.ePlayType.OVERLAP  );
	}
	private void Effect_PowerUp()
	{
		InstantObjectManager.MakeWideMagic  ( "Prefabs/Effects/eff_general000_powerup",owner.CenterPos, 2.2f, owner.baseObj.baseGO);	
		AudioManager.Instance.PlaySFXInterval( owner.baseObj.baseGO, string.Format("CHAR/{0}_attack_skill_0{1}",owner.Info.Code , (int)UnityEngine.Random.Range(1,4)),true, AudioManager.ePlayType.OVERLAP  );
	}
	private void Effect_Meteo()
	{
		// Placed at the first target rather than at the caster, with no parent object.
		InstantObjectManager.MakeWideMagic  ( "Prefabs/Effects/eff_general003_meteo",targets[0].CenterPos, 2.2f );
		
		AudioManager.Instance.PlaySFXInterval( owner.baseObj.baseGO, string.Format("CHAR/{0}_attack_skill_0{1}",owner.Info.Code , (int)UnityEngine.Random.Range(1,4)),true, AudioManager.ePlayType.OVERLAP  );
		AudioManager.Instance.PlaySFXInterval( owner.baseObj.baseGO, "CHAR/sfx_hit_meteo",false,AudioManager.ePlayType.OVERLAP);
	}
	private void Effect_WindKick()
	{
		InstantObjectManager.MakeWideMagic  ( "Prefabs/Effects/eff_general002_windkick",owner.CenterPos, 2.0f, owner.baseObj.baseGO);		
		AudioManager.Instance.PlaySFXInterval( owner.baseObj.baseGO, string.Format("CHAR/{0}_attack_skill_0{1}",owner.Info.Code , (int)UnityEngine.Random.Range(1,4)),true, AudioManager.ePlayType.OVERLAP  );
		AudioManager.Instance.PlaySFXInterval( owner.baseObj.baseGO, "CHAR/sfx_hit_groundglow",false,AudioManager.ePlayType.OVERLAP);
	}
	
	private void Effect_WaveAttack()
	{
		GameObject	soundWave		= null;
		// The wave spawns at the caster and is turned toward the first target only if it was
		// created. The explosion then appears at the target.
		soundWave		= InstantObjectManager.MakeWideMagic  ( "Prefabs/Effects/eff_general005_soundwave",owner.CenterPos, 2.0f );
		if( soundWave != null )
			soundWave.transform.LookAt( targets[0].CenterPos );

		InstantObjectManager.MakeWideMagic  ( "Prefabs/Effects/eff_explosion_soundwave",targets[0].CenterPos, 2.0f );
		AudioManager.Instance.PlaySFXInterval( owner.baseObj.baseGO, string.Format("CHAR/{0}_attack_skill_0{1}",owner.Info.Code , (int)UnityEngine.Random.Range(1,4)),true, AudioManager.ePlayType.OVERLAP  );
		AudioManager.Instance.PlaySFXInterval( owner.baseObj.baseGO, "CHAR/sfx_hit_waveattack",false,AudioManager.ePlayType.OVERLAP);
	}
	
	private void Effect_GreatHeal()
	{
		// Shown on the first target only, even when several targets are healed.
		InstantObjectManager.MakeWideMagic(  "Prefabs/Effects/eff_general001_heal",targets[0].CenterPos, 2.0f );

		AudioManager.Instance.PlaySFXInterval( owner.baseObj.baseGO, string.Format("CHAR/{0}_attack_skill_0{1}",owner.Info.Code , (int)UnityEngine.Random.Range(1,4)),true, AudioManager.ePlayType.OVERLAP  );
	}
	#endregion


	#region ---------------- Buff세부항목 ---------------------
	/// <summary>
	/// 버프리스트를 가져온다.
	/// </summary>
	/// <returns>The buff setting.</returns>
	private List<BuffOption>	GetBuffSetting( BattleUnit targetUnit )
	{
		// Builds a new list for each target because the GENERAL entries depend on the target's
		// kind. As a side effect, it also sets buffKey and buffRepeat.
		List<BuffOption>		buffList = new List<BuffOption>();

		for( int i = 0 ; i < magicinfo.PARAMTYPES.Length; i++ )
		{
			BaseTable.NrMagicInfo.eParamType type =magicinfo.PARAMTYPES[i];
			string value = magicinfo.PARAMVALUES[i];
			//연결기능이 아닌 버프 세부 기능들이다.
			//--------------------------
			if( type == BaseTable.NrMagicInfo.eParamType.BUFF_MAXHP )
			{
				float		valueFloat = float.Parse ( value );	
				buffList.Add( new BuffMAXHP( valueFloat, false ) );
			}
			//--------------------------
			else if( type == BaseTable.NrMagicInfo.eParamType.BUFF_MAXHP_PER )
			{
				float		valueFloat = float.Parse ( value );	
				buffList.Add( new BuffMAXHP( valueFloat, true ) );
			}
			//--------------------------
			else if( type == BaseTable.NrMagicInfo.eParamType.BUFF_ATTACKPOWER )
			{
				float		valueFloat = float.Parse ( value );	
				buffList.Add( new BuffAttackPower( valueFloat, false ) );
			}
			//--------------------------
			else if( type == BaseTable.NrMagicInfo.eParamType.BUFF_ATTACKPOWER_PER )
			{
				float		valueFloat = float.Parse ( value );	
				buffList.Add( new BuffAttackPower( valueFloat, true ) );
			}
			//--------------------------
			else if( type == BaseTable.NrMagicInfo.eParamType.BUFF_ATTACKSPEED )
			{
				float		valueFloat = float.Parse ( value );	
				buffList.Add( new BuffAttackSpeed( valueFloat, false ) );
			}
			//--------------------------
			else if( type == BaseTable.NrMagicInfo.eParamType.BUFF_ATTACKSPEED_PER )
			{
				float		valueFloat = float.Parse ( value );	
				buffList.Add( new BuffAttackSpeed( valueFloat, true ) );
			}
			//--------------------------
			else if( type == BaseTable.NrMagicInfo.eParamType.BUFF_MOVESPEED )
			{
				float		valueFloat = float.Parse ( value );	
				buffList.Add( new BuffMoveSpeed( valueFloat, false ) );
			}
			//--------------------------
			else if( type == BaseTable.NrMagicInfo.eParamType.BUFF_MOVESPEED_PER )
			{
				float		valueFloat = float.Parse ( value );	
				buffList.Add( new BuffMoveSpeed( valueFloat, true ) );
			}
			//--------------------------
			else if( type == BaseTable.NrMagicInfo.eParamType.BUFF_SCALE )
			{
				float		valueFloat = float.Parse ( value );	
				buffList.Add( new BuffScale( valueFloat ) );
			}
			//--------------------------
			else if( type == BaseTable.NrMagicInfo.eParamType.BUFF_BLINK )
			{
				float		valueFloat = float.Parse ( value );	
				buffList.Add( new BuffBlink( valueFloat ) );
			}
			//--------------------------
			else if( type == BaseTable.NrMagicInfo.eParamType.BUFF_DEATH )
			{
				buffList.Add( new BuffDeath() );
			}
			//--------------------------
			else if( type == BaseTable.NrMagicInfo.eParamType.BUFF_KEY_REPEAT )
			{
				float		valueFloat = float.Parse ( value );	
				 // When several key entries exist, the last one in table order sets both the key
				 // and the repeat flag.
				 buffKey = (int)valueFloat;
				 buffRepeat = true;
			}
			//--------------------------
			else if( type == BaseTable.NrMagicInfo.eParamType.BUFF_KEY_ONCE )
			{
				float		valueFloat = float.Parse ( value );	
				 buffKey = (int)valueFloat;
				 buffRepeat = false;
			}
			//--------------------------
			else if( type == BaseTable.NrMagicInfo.eParamType.BUFF_WEIGHT )
			{
				// Expects the form "type+value". For example, "2+0.5" gives weaponType 2 and per
				// 0.5. A value without '+' makes str[1] throw.
				string[]	str = value.Split('+');
				
				int			weaponType = int.Parse( str[0] );
				float		per		   = float.Parse( str[1], System.Globalization.CultureInfo.InvariantCulture );
				
				buffList.Add( new BuffAttackWeight( weaponType ,per ) );
			}
			// --------------------------GeneralPower 용	--------------------------
			else if( type == BaseTable.NrMagicInfo.eParamType.GENERAL_ATK_VALUE )
			{
				float 	valueFloat 	= float.Parse( value, System.Globalization.CultureInfo.InvariantCulture );
				
				int 	applyKind 	= (int)valueFloat;
				// The actual amount comes from the general power table, keyed by the caster's
				// kind, the parsed kind, this parameter type and the target's kind.
				float 	applyValue 	= NrTSingleton<BaseTable.TableGeneralPowerInfo>.Instance.GetValue( owner.Kind, applyKind, BaseTable.NrMagicInfo.eParamType.GENERAL_ATK_VALUE, targetUnit.Kind );
				
				buffList.Add( new BuffAttackPower( applyValue, false ) );
			}
			else if( type == BaseTable.NrMagicInfo.eParamType.GENERAL_ATK_VALUE_PER )
			{
				float 	valueFloat 	= float.Parse( value, System.Globalization.CultureInfo.InvariantCulture );
				
				int 	applyKind 	= (int)valueFloat;
				float 	applyValue 	= NrTSingleton<BaseTable.TableGeneralPowerInfo>.Instance.GetValue( owner.Kind, applyKind, BaseTable.NrMagicInfo.eParamType.GENERAL_ATK_VALUE_PER, targetUnit.Kind );
				
				buffList.Add( new BuffAttackPower( applyValue, true ) );
			}
		}// for
		
		return 	buffList;
	}
	
	#endregion
	
	/// <summary>
	/// 버프를 적용한다.
	/// -타겟 팀, 타겟 타입을 생각해서 버프를 넣는다.
	/// </summary>
	/// <returns>The buff.</returns>
	private void Active_Buff()
	{
		// One target with an empty buff list returns from the whole method, so targets later in
		// the list get no buff either.
		for( int i = 0 ; i < targets.Count ; i++ )
		{
			if( targets[i].buffs == null)
			{
				Debug.LogError("buffs가 null 입니다.");
			}

			List<BuffOption> buffList = GetBuffSetting( targets[i] );
			if( buffList == null || buffList.Count == 0 ) return;

			// Each target receives its own list, together with the key, repeat flag and KEEPTIME
			// current after building it.
			targets[i].buffs.Add(buffKey, buffRepeat, magicinfo.KEEPTIME, buffList);
		}
	}
	
	// 무조건 타겟팅에 대한 조건은 neeTarget으로 한다. 
	// 시전자의 능력치에 비례하여 버프가 걸린다ㅓ면 뒤에 param을 하나 추가해서 세팅한다.
	// 시전자의 위치에 따른는 delegte에서 세팅한다.
	private void Active_ChangeHP()
	{
		for( int i = 0 ; i < targets.Count ; i++ )
		{
			// Every target gets the same fixed amount, with the caster passed along as the source.
			targets[i].StatusChange_Hp( param_ChangeHP, owner );
		}
	}
	
	/// <summary>
	/// Active_s the type of the change h p_ per.
	/// </summary>
	/// <returns>The change h p_ per.</returns>
	private void Active_ChangeHP_PER()
	{
		// The product is truncated toward zero by the (int) cast. For example, MaxHP 333 × 0.1 =
		// 33.3 becomes 33, and × -0.1 becomes -33.
		for( int i = 0 ; i < targets.Count ; i++ )
		{
			// param_ChangeHP_PER is set by a CHANGE_HP_PER entry; the change is MaxHP times that value.
			targets[i].StatusChange_Hp( (int)(targets[i].MaxHP * param_ChangeHP_PER), owner  );
		}
	}

	/// <summary>
	/// Active_s the summon.
	/// </summary>
	/// <returns>The summon.</returns>
	private void Active_Summon()
	{
		// Runs once per cast, whatever the number of targets.
		owner.SummonUnit( param_SummonKind, param_SummonNum, param_SummonHP, param_SummonAttack,magicinfo.KEEPTIME);
	}
	
	private void Active_KnockBack()
	{
		for( int i = 0 ; i < targets.Count ; i++ )
		{
			// Each target is pushed relative to the caster's center, using the truncated knockback
			// value.
			targets[i].Knockback(owner.CenterPos, param_KnockBack, 0.5f );
		}
	}


	/// <summary>
	/// 타겟을 선정하여 해당 타겟(target)에 대상을 넣는다.( owner와 target간의 타겟팅 조건을 체크하여 타겟을 설정한다.)
	/// 타겟(target)설정에 대한 함수
	/// </summary>
	public void GetTargets()
	{
		// Only a non-empty previous list is discarded, so an empty list from an earlier call can
		// survive into the checks below.
		if( targets != null && targets.Count > 0 )
		{
			targets.Clear();
			targets = null;
		}

		List< BattleUnit >		unitList				= new List<BattleUnit>();
		BattleUnit				longtarget  			= null;
		//----------------------------- 진영에 따른 대상리스트 -------------------------------
		SelectTeam( ref unitList, magicinfo.TARGET_TEAM );
		// For SELF, SelectTeam has already set targets to just the owner and left unitList empty.
		// This return therefore keeps that one target and skips every later filter.
		if( unitList.Count == 0 ) {return;}
		//----------------------------- 대상의 종류에 따른 대상리스트 -------------------------------
		unitList = SelectUnitType( unitList, magicinfo.SELECT_TARGETTYPE );
		if( unitList.Count == 0 ) {return;}
		//----------------------------- Range 조건에 미치는 대상리스트 -------------------------------
		if( magicinfo.MAGIC_RANGE > 0 )
		{
			// The range is rounded to the nearest integer: 3.4 becomes 3 and 3.5 becomes 4. A
			// non-positive range leaves targets empty or null, so the cast finds no target.
			targets = SelectUnitRange( unitList, owner.CenterPos, (int)(magicinfo.MAGIC_RANGE + 0.5f) );	
		}
		if( targets == null || targets.Count == 0 ) {return;} 
		//----------------------------- 타겟 기준에 맞는 대상리스트 -------------------------------
		if( magicinfo.SELECT_TARGETOPTION != BaseTable.NrMagicInfo.eSelectTargetOption.NONE )
		{
			// NONE is excluded here, so only HP_LESS can pick a unit. Any other option returns
			// null, which clears targets.
			longtarget = SelectUnitTargetType( targets,  magicinfo.SELECT_TARGETOPTION);
			if( longtarget == null )
			{
				targets.Clear();
				return;
			}
		}
		//----------------------------- 범위마법 공격을 위한대상리스트 -------------------------------
		if( longtarget != null && magicinfo.TARGET_AREA > 0 )
		{
			// The area search covers the whole type-filtered list around the chosen unit, so it
			// can include units beyond MAGIC_RANGE. When TARGET_AREA is not positive, targets
			// stays as the in-range list and is not narrowed to the chosen unit.
			targets = SelectUnitRange(unitList, longtarget.CenterPos, (int)(magicinfo.TARGET_AREA+0.5f) );
		}
	}
		
	/// <summary>
	/// ALLY and ALLYEXCEPTENEMY both take the caster's own side, and ENEMY takes the opposite side.
	/// ALL takes Defense followed by Offense. An unlisted type leaves unitList empty.
	/// </summary>
	private void SelectTeam( ref List<BattleUnit> unitList, BaseTable.NrMagicInfo.eTargetType type)
	{
		if( type == BaseTable.NrMagicInfo.eTargetType.SELF )
		{
			targets	= new List<BattleUnit>();
			targets.Add(owner);
		}
		else if( type == BaseTable.NrMagicInfo.eTargetType.ALLY )
		{
			unitList = NrTSingleton<BattleRoom>.Instance.GetAlly( owner.Ally ).GetList();
		} 
		else if ( type == BaseTable.NrMagicInfo.eTargetType.ENEMY )
		{
			if( owner.Ally == BattleRoom.eAlly.Defense )
			{
				unitList = NrTSingleton<BattleRoom>.Instance.GetAlly( BattleRoom.eAlly.Offense ).GetList();
			}
			else 
			{
				unitList = NrTSingleton<BattleRoom>.Instance.GetAlly(BattleRoom.eAlly.Defense).GetList();
			}
		} 
		else if ( type == BaseTable.NrMagicInfo.eTargetType.ALLYEXCEPTENEMY )
		{
			unitList = NrTSingleton<BattleRoom>.Instance.GetAlly( owner.Ally ).GetList();
		} 
		else if ( type == BaseTable.NrMagicInfo.eTargetType.ALL )
		{
			unitList =  NrTSingleton<BattleRoom>.Instance.GetAlly(BattleRoom.eAlly.Defense).GetList();
			unitList.AddRange( NrTSingleton<BattleRoom>.Instance.GetAlly( BattleRoom.eAlly.Offense ).GetList() );
		}
	}
	/// <summary>
	/// -----> 아군 범위 ------ 적군 범위 -----
	/// 해당 리스트에서 TargetOption에 해당하는 타입을 선별한다.
	/// </summary>
	/// <returns>The unit type.</returns>
	/// <param name="unitList">Unit list.</param>
	/// <param name="targetType">Target type.</param>
	private List<BattleUnit>	SelectUnitType(List<BattleUnit> unitList, BaseTable.NrMagicInfo.eSelectTargetType[] typeParam)
	{
		// Checks each unit against the type entries in order. ALL adds the unit before any other
		// check. A unit of Kind 1023 stops at the first entry, so it is added only if that entry
		// is ALL. A failed SELF or EXCEPTSELF check ends the unit's remaining entries. A unit
		// matched by several entries is added once per match: with [ALL, ENEMY], an enemy appears
		// twice.
		List<BattleUnit> 	targetList		= new List<BattleUnit>();

		for( int i = 0 ; i < unitList.Count; i++)
		{
			for( int j = 0 ; j < typeParam.Length ; j ++ )
			{
				//---------------- 대상의 타입 결정
				if( typeParam[j] == BaseTable.NrMagicInfo.eSelectTargetType.ALL)
				{
					targetList.Add( unitList[i] );
				}
				
				if( unitList[i].Kind == 1023 )
				{ 
					break;
				}
				
				if( typeParam[j] == BaseTable.NrMagicInfo.eSelectTargetType.SELF && unitList[i] != owner )
				{break;}
				
				if( typeParam[j] == BaseTable.NrMagicInfo.eSelectTargetType.EXCEPTSELF && unitList[i] == owner )
				{break;}
		
				// && binds tighter than ||, so each pair checks one selection type against its
				// matching unit type.
				if( typeParam[j] == BaseTable.NrMagicInfo.eSelectTargetType.ENEMY
					&& unitList[i].UnitType == GameDef.eUnitType.ENEMY  ||
					typeParam[j] == BaseTable.NrMagicInfo.eSelectTargetType.TREASURE
					&& unitList[i].UnitType == GameDef.eUnitType.TREASURE ||
					typeParam[j] == BaseTable.NrMagicInfo.eSelectTargetType.ALLY
					&& unitList[i].UnitType == GameDef.eUnitType.ALLY ||
					typeParam[j] == BaseTable.NrMagicInfo.eSelectTargetType.DEFENSE
					&& unitList[i].UnitType == GameDef.eUnitType.DEFENSE )
				{
					targetList.Add( unitList[i] );
				}
			}
		}
		return targetList;
	}

	/// <summary>
	/// pivot을 기점으로 radius의 범위의 unit들을 찾는다.
	/// </summary>
	/// <returns>The range.</returns>
	/// <param name="unitList">Unit list.</param>
	/// <param name="pivot">Pivot.</param>
	/// <param name="radius">Radius.</param>
	private List<BattleUnit> SelectUnitRange( List<BattleUnit> unitList, Vector3 pivot, int radius )
	{
		List<BattleUnit> targetList = new List<BattleUnit>();
		
		for(int i = 0 ; i < unitList.Count; i ++)
		{
			// Uses a strict less-than on 2D distance, so a unit exactly at the radius is left out.
			if( NkArithmeticF.Distance2DFromVec3(unitList[i].CenterPos, pivot) < radius )
			{
				targetList.Add( unitList[i] );
			}
		}	
		
		return targetList;
	}
	
	/// <summary>
	/// select_target_option에 의한 select target에 적합한 target을 리스트를 반환한다.
	/// </summary>
	/// <returns>The unit target type.</returns>
	/// <param name="unitList">Unit list.</param>
	/// <param name="select_target_option">Select_target_option.</param>
	BattleUnit	SelectUnitTargetType(List<BattleUnit> unitList, BaseTable.NrMagicInfo.eSelectTargetOption select_target_option)
	{
		// For HP_LESS, the unit with the lowest HP/MaxHP ratio wins, and ties keep the earlier
		// unit. For example, 40/100 (0.4) beats 30/60 (0.5). The search stops if the current pick
		// has MaxHP 0 and skips other units with MaxHP 0. An empty list gives null.
		BattleUnit				longtarget  		= null;
		
		if( unitList.Count == 0 )
		{

		}
		else if( select_target_option == BaseTable.NrMagicInfo.eSelectTargetOption.NONE ) // 가장 가까운 대상
		{
			longtarget = unitList[0];
		}
		else if ( select_target_option == BaseTable.NrMagicInfo.eSelectTargetOption.HP_LESS ) // 체력이 가장 적은 대상
		{
			longtarget = unitList[0];
			
			for( int i = 1; i < unitList.Count; i++)
			{
				if( longtarget.MaxHP == 0 ) 		{break;}
				if( unitList[i].MaxHP == 0 )		{ continue;}
				
				if( ((float)longtarget.HP /(float)longtarget.MaxHP) 
					> ((float)unitList[i].HP /(float)unitList[i].MaxHP) )
				{
					longtarget = unitList[i];
				}
			}
			
			// A winner at full HP means nobody is hurt, so null is returned and GetTargets clears
			// the list.
			if( longtarget.HP >= longtarget.MaxHP )
			{
				longtarget = null;
			}
		}
		
		return longtarget;
	}
}
