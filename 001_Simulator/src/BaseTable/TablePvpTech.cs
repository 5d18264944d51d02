/*
 * Stores PvP tech rows in two parallel sets, one for RTS battles and one for USEMAP battles. Each
 * set is a dictionary keyed by tech kind plus a list in insertion order. The infoType field picks
 * which set Add, Clear and Release touch, so SetInfoType must be called before loading rows for a
 * battle type; the lookup methods take the battle type explicitly instead. Get reads the
 * dictionary, while GetFromState and GetKind scan the list in load order.
 */
namespace BaseTable
{
    public class TablePvpTech : NrTSingleton<TablePvpTech> , ValtaNix.ITable
    {
        public enum eUnitType : int
        {
            Soldier = -1,
            General = -2,
            Building = -3,
            Melee = -4,
            Range = -5,
            General_Melee = -6,
            General_Range = -7
        }

        /// <summary>
        /// Starts as RTS, so rows added before any SetInfoType call go into the RTS set.
        /// </summary>
        GameDef.eBattleType infoType = GameDef.eBattleType.RTS;
        System.Collections.Generic.Dictionary<int, NrPvpTech> rts_table = new System.Collections.Generic.Dictionary<int, NrPvpTech>();
        System.Collections.Generic.Dictionary<int, NrPvpTech> usemap_table = new System.Collections.Generic.Dictionary<int, NrPvpTech>();

        System.Collections.Generic.List<NrPvpTech>  rts_techList = new System.Collections.Generic.List<NrPvpTech>();
        System.Collections.Generic.List<NrPvpTech>  usemap_techList = new System.Collections.Generic.List<NrPvpTech>();

        public System.Collections.Generic.Dictionary<int, NrPvpTech> GetTable()
        {
            // Any battle type other than RTS or USEMAP falls through to the USEMAP containers,
            // here and in the two methods below.
            switch (infoType)
            {
                case GameDef.eBattleType.RTS: return rts_table;
                case GameDef.eBattleType.USEMAP: return usemap_table;
            }
            return usemap_table;
        }

        public System.Collections.Generic.Dictionary<int, NrPvpTech> GetTable(GameDef.eBattleType type)
        {
            switch (type)
            {
                case GameDef.eBattleType.RTS: return rts_table;
                case GameDef.eBattleType.USEMAP: return usemap_table;
            }

            return usemap_table;
        }

        public System.Collections.Generic.List<NrPvpTech> GetTechList(GameDef.eBattleType type)
        {
            switch (type)
            {
                case GameDef.eBattleType.RTS: return rts_techList;
                case GameDef.eBattleType.USEMAP: return usemap_techList;
            }

            return usemap_techList;
        }

        public void SetInfoType(Simulator.SimBattleRoom.eType battleType)
        {
            // Converts the simulator room type with GameDef.GetBattleType, so both overloads end
            // up storing the same enum.
            infoType = GameDef.GetBattleType(battleType);
        }
        public void SetInfoType(GameDef.eBattleType battleType)
        {
            infoType = battleType;
        }

        private TablePvpTech()
        {
        }
        
        public bool Initialize()
        {
            return true;
        }

        public void Clear()
        {
            // Only the set chosen by infoType is emptied; the other battle type's rows stay
            // loaded.
            GetTable().Clear();
            GetTechList(infoType).Clear();
        }

        public void Release()
        {
            GetTable(infoType).Clear();
            GetTechList(infoType).Clear();
        }

        // ITable에서 상속받는 메서드.
        public void Add(ValtaNix.ISetRow isr)
        {
            var i = isr as NrPvpTech;

            if (null != i)
                Add(i.techKind, i);
            else
                MPLOG.LogError("NrPvpTech cast error!");
        }

        public void Add(int kind, NrPvpTech info)
        {
            // Dictionary.Add throws on a duplicate kind before the list is touched, so the
            // dictionary and list stay in step only while kinds are unique.
            GetTable(infoType).Add(kind, info);
            GetTechList(infoType).Add(info);
        }

        public NrPvpTech Get(int Kind, Simulator.SimBattleRoom.eType battleType)
        {
            return Get(Kind, GameDef.GetBattleType(battleType));
        }
        public NrPvpTech Get(int Kind, GameDef.eBattleType battleType)
        {
            // Returns null instead of throwing when the kind is absent for that battle type.
            if (GetTable(battleType).ContainsKey(Kind) == false)
                return null;

            return GetTable(battleType)[Kind];
        }

        public System.Collections.Generic.Dictionary<int, NrPvpTech> GetDictionary(Simulator.SimBattleRoom.eType battleType)
        {
            return GetDictionary(GameDef.GetBattleType(battleType));
        }
        public System.Collections.Generic.Dictionary<int, NrPvpTech> GetDictionary(GameDef.eBattleType battleType)
        {
            return GetTable(battleType);
        }

        public System.Collections.Generic.List<NrPvpTech> GetFromState(NrPvpTech.eParamType type, Simulator.SimBattleRoom.eType battleType)
        {
            return GetFromState(type, GameDef.GetBattleType(battleType));
        }
        public System.Collections.Generic.List<NrPvpTech> GetFromState(NrPvpTech.eParamType type, GameDef.eBattleType battleType)
        {
            // A new list is built on each call. The break adds each tech at most once, even if
            // several of its params match the type.
            System.Collections.Generic.List<NrPvpTech> list = new System.Collections.Generic.List<NrPvpTech>();

            System.Collections.Generic.List<NrPvpTech> techList = GetTechList(battleType);
            for (int i = 0; i < techList.Count; ++i)
            {
                NrPvpTech info = techList[i];

                for (int j = 0; j < info.param_type.Length; ++j)
                {
                    if (info.param_type[j] == type)
                    {
                        list.Add(info);
                        break;
                    }
                }
            }
            return list;
        }

        public int GetKind(int _sortnum, int _nationtype, int _requirebuilding, Simulator.SimBattleRoom.eType battleType)
        {
            return GetKind(_sortnum, _nationtype, _requirebuilding, GameDef.GetBattleType(battleType));
        }
        public int GetKind(int _sortnum, int _nationtype, int _requirebuilding, GameDef.eBattleType battleType)
        {
            // Stays -1 when no row matches.
            int kind = -1;

            int find_count = 0;
            System.Collections.Generic.List<NrPvpTech> techList = GetTechList(battleType);
            for (int i = 0; i < techList.Count; ++i)
            {
                NrPvpTech techInfo = techList[i];
                if (_sortnum == techInfo.sort && _requirebuilding == techInfo.require_building_kind)
                {
                    // A tech with Nation 0 matches any requested nation. If more than one row
                    // matches, the last one in load order wins and an error is logged for each
                    // extra match: with matches of kind 10 then 12, the result is 12 and one error
                    // is logged.
                    if (_nationtype == techInfo.Nation || techInfo.Nation == 0)       // 국가 타입도 같이 체크
                    {
                        kind = techInfo.techKind;
                        find_count++;
                        if (find_count > 1)
                        {
                            UnityEngine.Debug.LogError("pvptech.ndt SortNumber Error!! Repeat SortNum " + techInfo.techName);
                        }
                    }
                }
            }

            return kind;
        }
    }
}
