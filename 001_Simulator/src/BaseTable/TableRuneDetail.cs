/*
 * Parses one rune detail row: kind, level, a skipped column, grade, and a semicolon-separated
 * attribute list folded into the atb bit mask. Five option/value pairs follow. ParseRuneOption
 * maps each option name to eRUNE_OPTION, while the value stays a raw string. NrRuneDetailInfo_ATB
 * reads the same attribute list format plus a sprite name, giving one resource per attribute
 * combination.
 */
namespace BaseTable
{
    public partial class NrRuneDetailInfo : ValtaNix.ISetRow
	{
        /// <summary>
        /// Numbered from NONE = 0 to EFFECT = 24 in declaration order. The trailing aliases reuse
        /// the values of ADD_HP and ADD_AP, so a stored value cannot tell an alias from its main
        /// name.
        /// </summary>
        public enum eRUNE_OPTION
        {
            NONE = 0,
            ADD_HP,                     // 1	Add_Hp,    유닛 HP 증감 
            ADD_AP,                     // 2    Add_Ap,    유닛 AP 증감  
            CASTING_TIME,               // 3    Castiong_Time,    시전 시간 감소
            COOLDOWN_REDUCTION,         // 4    CoolDown_Reduction,    쿨타임 감소
            MOVE_SPEED,                 // 5    Move_Speed,    이동 속도 증가
            ATTACK_SPEED,               // 6    Attack_Speed,    공격 속도 증가
            REDUCE_COST,                // 7    Reduce_Cost,    생산 자원비 감소(국가 공통)
            REDUCE_MAKETIME,            // 8    Reduce_MakeTime,    생산 시간 감소(국가 공통)
            ATTACK_HEAL,                // 9    AttackToHeal,    **물리 공격에 피흡(유닛만)
            ATTACK_LIFESTEAL,           // 10   AttackToLifeSteal,    물리 공격에 인명흡수(봉록만)
            IMMORTAL_CHANCE,            // 11	Immortal_Chance,    죽지 않을 확률 증가
            RESTORE_HP,                 // 12	Restore_Hp,    HP 재생
            DAMAGE_REGIST_GENERAL,      // 13	DmgRst_General,    피해 감소 - 대인(봉록)
            DAMAGE_REGIST_SOLDIER,      // 14	DmgRst_Soldier,    피해 감소 - 대인(유닛)
            DAMAGE_REGIST_BUILDING,     // 15	DmgRst_Building,    피해 감소 - 대건(성)
            DAMAGE_REGIST_MAGIC,        // 16	DmgRst_Magic,    피해 감소 - 책략
            CRITICAL_DAMAGE,            // 17	CriDmg_Attack,    치명타 데미지 증가(물리)
            CRITICAL_CHANCE,            // 18	CriChn_Attack,    치명타 발동 확률 증가(물리)

            Add_Resource,               // 19	Add_Resource,    필드 획득 자원 증가
            EXP_BONUS,                  // 20	Exp_Bonus,    경험치 증가

            MAGIC_HEAL,                 // 21	MagicToHeal,    **대미지 책략에 피흡(유닛만)
            
            CRITICAL_DAMAGE_MAGIC,      // 22	CriDmg_Magic,    치명타 데미지 증가(책략)
            CRITICAL_CHANCE_MAGIC,      // 23	CriChn_Magic,    치명타 발동 확률 증가(책략)

            EFFECT,                     // 24   direct effect

            // Other spellings of the same options used by the info screens.
            HP = ADD_HP,
            ATTACK = ADD_AP,
            ATK = ADD_AP,
        };

        public int kind;
        public int level;              //NrLevel내에서 level
        public int grade;              //등급
        /// <summary>
        /// Bit mask built from Simulator.SimUnit.eUnitAttributes flags by SetData.
        /// </summary>
        public ushort atb;               // 룬에 부여된 속성

        /// <summary>
        /// The three arrays are parallel: slot i holds the raw option name, its parsed option and
        /// its raw value string.
        /// </summary>
        public string[] param_type_str = new string[5];
        public eRUNE_OPTION[] param_type = new eRUNE_OPTION[5];
        public string[] param_value = new string[5];
		
		// ----------------------------------------
		// Methods
		// ISetRow에서 상속
		public void SetData(ValtaNix.NDataReader.Row row)
		{
			// 원소 하나 늘어나는 것에 대비하여 Ordinal 방식으로 만드는 코드는 최대한 배제한다.
            int ordinal = 0;
			row.GetColumn(ordinal++, out kind);
            row.GetColumn(ordinal++, out level);
            // Column 2 is skipped, so grade comes from column 3 and the attribute list from column
            // 4.
            ordinal++;
            row.GetColumn(ordinal++, out grade);
            string atb_temp = string.Empty;
            row.GetColumn(ordinal++, out atb_temp);
            // Example: "SIEGE;SOLDIER" splits into two tokens and sets both the BUILDING_SIEGE and
            // SOLDIER_FIGHT bits. Unknown tokens, including the single empty token an empty string
            // gives, add nothing, which leaves atb at 0.
            string[] temp = atb_temp.Split(';');

            atb = 0;
            for (int i = 0; i < temp.Length; ++i)
            {
                if (temp[i] == "SIEGE") atb |= (ushort)Simulator.SimUnit.eUnitAttributes.BUILDING_SIEGE;
                else if (temp[i] == "STRATEGY") atb |= (ushort)Simulator.SimUnit.eUnitAttributes.GENERAL_STRATEGY;
                else if (temp[i] == "GENERAL") atb |= (ushort)Simulator.SimUnit.eUnitAttributes.GENERAL_FIGHT;
                else if (temp[i] == "SOLDIER") atb |= (ushort)Simulator.SimUnit.eUnitAttributes.SOLDIER_FIGHT;
                else if (temp[i] == "BUILDING") atb |= (ushort)Simulator.SimUnit.eUnitAttributes.BUILDING;

            }

            // Option pairs fill columns 5 to 14, name then value.
            for (int i = 0; i < 5; ++i)
            {
                row.GetColumn(ordinal++, out param_type_str[i]);
                param_type[i] = ParseRuneOption(param_type_str[i]);
                row.GetColumn(ordinal++, out param_value[i]);
            }
		}


        public eRUNE_OPTION ParseRuneOption(string strTmp)
        {
            string option = strTmp;

            // Matching is exact and case-sensitive. An empty string, "0", null or any unlisted
            // name all give NONE without logging.
            if (option == string.Empty || option == "0")
                return eRUNE_OPTION.NONE;
            else if (option == "Add_Hp")
                return eRUNE_OPTION.ADD_HP;
            else if (option == "Add_Ap")
                return eRUNE_OPTION.ADD_AP;
            else if (option == "Castiong_Time")
                return eRUNE_OPTION.CASTING_TIME;
            else if (option == "CoolDown_Reduction")
                return eRUNE_OPTION.COOLDOWN_REDUCTION;
            else if (option == "Move_Speed")
                return eRUNE_OPTION.MOVE_SPEED;
            else if (option == "Attack_Speed")
                return eRUNE_OPTION.ATTACK_SPEED;
            else if (option == "Reduce_Cost")
                return eRUNE_OPTION.REDUCE_COST;
            else if (option == "Reduce_MakeTime")
                return eRUNE_OPTION.REDUCE_MAKETIME;
            else if (option == "AttackToHeal")
                return eRUNE_OPTION.ATTACK_HEAL;
            else if (option == "AttackToLifeSteal")
                return eRUNE_OPTION.ATTACK_LIFESTEAL;
            else if (option == "Immortal_Chance")
                return eRUNE_OPTION.IMMORTAL_CHANCE;
            else if (option == "Restore_Hp")
                return eRUNE_OPTION.RESTORE_HP;
            else if (option == "DmgRst_General")
                return eRUNE_OPTION.DAMAGE_REGIST_GENERAL;
            else if (option == "DmgRst_Soldier")
                return eRUNE_OPTION.DAMAGE_REGIST_SOLDIER;
            else if (option == "DmgRst_Building")
                return eRUNE_OPTION.DAMAGE_REGIST_BUILDING;
            else if (option == "DmgRst_Magic")
                return eRUNE_OPTION.DAMAGE_REGIST_MAGIC;
            else if (option == "CriDmg_Attack")
                return eRUNE_OPTION.CRITICAL_DAMAGE;
            else if (option == "CriChn_Attack")
                return eRUNE_OPTION.CRITICAL_CHANCE;

            else if (option == "Add_Resource")
                return eRUNE_OPTION.Add_Resource;
            else if (option == "Exp_Bonus")
                return eRUNE_OPTION.EXP_BONUS;


            else if (option == "MagicToHeal")
                return eRUNE_OPTION.MAGIC_HEAL;
            
            else if (option == "CriDmg_Magic")
                return eRUNE_OPTION.CRITICAL_DAMAGE_MAGIC;
            else if (option == "CriChn_Magic")
                return eRUNE_OPTION.CRITICAL_CHANCE_MAGIC;


            else if (option == "Effect")
                return eRUNE_OPTION.EFFECT;


            return eRUNE_OPTION.NONE; 
        }

        public object Clone()
        {
            return this;
        }
    }

    // 시전 속성 표시 resource 부분
    public class NrRuneDetailInfo_ATB
    {
        public ushort atb;
        public string srprite_mark;

        public void SetData(ValtaNix.NDataReader.Row row)
        {
            int ordinal = 0;
            string atb_temp = string.Empty;
            row.GetColumn(ordinal++, out atb_temp);
            string[] temp = atb_temp.Split(';'); // 구분자 있으면 배열로.
            
            // Reset before OR-ing, so the mask holds only the flags named in this row.
            atb = 0; 
            for( int i = 0; i < temp.Length; ++i)
            {
                if (temp[i] == "SIEGE") atb |= (ushort)Simulator.SimUnit.eUnitAttributes.BUILDING_SIEGE;
                else if (temp[i] == "STRATEGY") atb |= (ushort)Simulator.SimUnit.eUnitAttributes.GENERAL_STRATEGY;
                else if (temp[i] == "GENERAL") atb |= (ushort)Simulator.SimUnit.eUnitAttributes.GENERAL_FIGHT;
                else if (temp[i] == "SOLDIER") atb |= (ushort)Simulator.SimUnit.eUnitAttributes.SOLDIER_FIGHT;
                else if (temp[i] == "BUILDING") atb |= (ushort)Simulator.SimUnit.eUnitAttributes.BUILDING;

            }
             

            // The sprite name comes from column 1, after the attribute list in column 0.
            row.GetColumn(ordinal++, out srprite_mark);
        }
    }
}
