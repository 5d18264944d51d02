/*
 * Holds one row of per-unit-kind stat bonuses. SetData reads the unit kind, skips one column, then
 * reads eight type/value column pairs. Each type string becomes an eParamType, and its value is
 * parsed only when the type is AP_ADD or HP_ADD. SetOptionType must run before SetOptionValue for
 * the same slot, because the value parser reads the type just stored in stat_type.
 */
namespace BaseTable
{
    public class NrPvpTimeStat : ValtaNix.ISetRow
	{
		public const int PARAM_LENGTH = 8;

		// ----------------------------------------
		// Members
		public int unitKind;

        public enum eParamType
        {
            NONE = 0,
            AP_ADD,
            HP_ADD,
        };

        public struct CommonValue
        {
            public float value;
        }

        public eParamType[] stat_type = new eParamType[PARAM_LENGTH];
        public CommonValue[] stat_value = new CommonValue[PARAM_LENGTH]; // stat_type에 따라 변경되는 value
		
		// ----------------------------------------
		// Methods
		// ISetRow에서 상속
		public void SetData(ValtaNix.NDataReader.Row row)
		{
			// 원소 하나 늘어나는 것에 대비하여 Ordinal 방식으로 만드는 코드는 최대한 배제한다.
            int ordinal = 0;
			row.GetColumn(ordinal++, out unitKind);
            // Column 1 is read past unused, so the eight pairs occupy columns 2 through 17 (2 +
            // 2*8 = 18 columns in all).
            ordinal++;

            string option;

            for (int i = 0; i < PARAM_LENGTH; ++i)
            {
                row.GetColumn(ordinal++, out option);
                SetOptionType(i, option);
                row.GetColumn(ordinal++, out option);
                SetOptionValue(i, stat_type[i], option);
            }
		}

        void SetOptionType(int idx, string option)
        {
            if (option == "AP_ADD") stat_type[idx] = eParamType.AP_ADD;
            else if (option == "HP_ADD") stat_type[idx] = eParamType.HP_ADD;
            else
            {
                // "0" marks an empty slot in the data and becomes NONE without logging; any other
                // unknown string is logged and also becomes NONE.
                if( option != "0" )
                    MPLOG.LogError("[TablePvpTimeStat] {0}.{1} 타입은 없습니다.", idx, option);
                stat_type[idx] = eParamType.NONE;
            }
        }

        void SetOptionValue(int idx, eParamType type, string option)
        {
            CommonValue param;
            param = new CommonValue();

            if (type == eParamType.AP_ADD || type == eParamType.HP_ADD)
            {
                // Invariant culture makes "1.5" parse the same on every locale, and a non-numeric
                // string here makes float.Parse throw. Slots of type NONE skip parsing and keep
                // the default value 0.
                param.value = float.Parse(option, System.Globalization.CultureInfo.InvariantCulture);
            }
            else { }

            stat_value[idx] = param;
        }
    }
}
