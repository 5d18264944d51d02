/*
 * Loads PvP weather definitions and keeps them in a dictionary keyed by id. Each NrPvpWeather row
 * holds text keys, effect and sound names, and a minimum and maximum active time. These are
 * followed by five condition/parameter string pairs and ten action/parameter string pairs, all
 * read in column order. Condition and action strings are stored unparsed.
 */
using System.Collections.Generic;
namespace BaseTable
{
    public class NrPvpWeather : ValtaNix.ISetRow
    {
        public const int PARAM_CONDITION_LENGTH = 5;
        public const int PARAM_ACTION_LENGTH = 10;

        public int id;
        public string name;

        public int lang_id; // LANG_WEATHER_START에서 4000 더한 값. 기존 로컬라이징에 사용하지 않도록 에디터에서부터 철저히 확인 요망.
        public int startLang_id; // UI_WEATHER_CHANGE의 텍스트키 참조. 4000 더한 값.
        public int explainLang_id; // UI_WEATHER_CHANGE의 텍스트키 참조.
        public int endLang_id; // UI_WEATHER_CHANGE의 텍스트키 참조.
        public string effect;
        public string effect_pref;
        public string sound;

        public float active_time_min;
        public float active_time_max;

        // req
        public string[] condition = new string[PARAM_CONDITION_LENGTH];
        public string[] condition_param = new string[PARAM_CONDITION_LENGTH];

        // don
        public string[] action = new string[PARAM_ACTION_LENGTH];
        public string[] action_param = new string[PARAM_ACTION_LENGTH];
        public void SetData(ValtaNix.NDataReader.Row row)
        {
            // 원소 하나 늘어나는 것에 대비하여 Ordinal 방식으로 만드는 코드는 최대한 배제한다.
            int ordinal = 0;
            row.GetColumn(ordinal++, out id);
            row.GetColumn(ordinal++, out name);
            row.GetColumn(ordinal++, out lang_id);

            row.GetColumn(ordinal++, out startLang_id);
            row.GetColumn(ordinal++, out explainLang_id);
            row.GetColumn(ordinal++, out endLang_id);

            row.GetColumn(ordinal++, out effect);
            row.GetColumn(ordinal++, out effect_pref);
            row.GetColumn(ordinal++, out sound);

            // Columns 9 and 10 are read as floats.
            row.GetColumn(ordinal++, out active_time_min);
            row.GetColumn(ordinal++, out active_time_max);

            // Condition pairs take columns 11 to 20 and action pairs take columns 21 to 40, so a
            // row has 41 columns. Each pair is read name first, then parameter.
            for (int i = 0; i < PARAM_CONDITION_LENGTH; ++i)
            {
                row.GetColumn(ordinal++, out condition[i]);
                row.GetColumn(ordinal++, out condition_param[i]);
            }

            for (int i = 0; i < PARAM_ACTION_LENGTH; ++i)
            {
                row.GetColumn(ordinal++, out action[i]);
                row.GetColumn(ordinal++, out action_param[i]);
            }

        }
    }
    public class TablePvpWeather : NrTSingleton<TablePvpWeather>, ValtaNix.ITable
    {
        public System.Collections.Generic.Dictionary<int, NrPvpWeather> weatherInfo = new System.Collections.Generic.Dictionary<int, NrPvpWeather>();

        private TablePvpWeather()
        {
        }
        public bool Initialize()
        {
            return true;
        }

        public void Clear()
        {
            weatherInfo.Clear();
        }

        public void Release()
        {
            weatherInfo.Clear();
        }

        // ITable에서 상속받는 메서드.
        public void Add(ValtaNix.ISetRow isr)
        {
            var i = isr as NrPvpWeather;

            if (null != i)
                Add(i.id, i);
            else
                MPLOG.LogError("NrPvpWeather cast error!");
        }

        public void Add(int kind, NrPvpWeather info)
        {
            // Dictionary.Add throws on a repeated id.
            weatherInfo.Add(kind, info);

        }

        public NrPvpWeather Get(int id)
        {
            if (weatherInfo.ContainsKey(id) == false)
                return null;

            return weatherInfo[id];
        }
        public System.Collections.Generic.Dictionary<int, NrPvpWeather> GetDictionary()
        {
            // Returns the dictionary itself, so changes made by the caller alter the table.
            return weatherInfo;
        }

    }
}
