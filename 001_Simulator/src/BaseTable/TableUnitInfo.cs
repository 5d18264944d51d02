/*
 * Stores unit stat rows for three modes (SIEGE, RTS and USEMAP) in parallel sets of collections,
 * and answers lookups by unit kind and level. The shared useInfoType field chooses which set
 * UnitTable and the private accessors return. Most public methods take a mode and assign it before
 * reading, so the field keeps the last mode used, and Clear and Release act on that mode. Rows
 * arrive through Add, which puts each one at slot level-1 of a 50-entry array for its kind and
 * also records first-seen kinds, generals per nation and the highest level seen. GetInfoType maps
 * room types to modes, and the type, training and effect queries read rows back through Get.
 */
using System.Collections.Generic;
using static GameDef;
using kindType = System.Int32;

namespace BaseTable {

    public partial class TableUnitInfo : NrTSingleton<TableUnitInfo>, ValtaNix.ITable {

        /// <summary>
        /// Read by every mode-dependent accessor and by Clear. Most lookups overwrite it, so after
        /// a call it holds that call's mode.
        /// </summary>
        public NrUnitInfoType useInfoType;

        /// <summary>
        /// SIEGE set: each kind maps to 50 slots, and index level-1 holds that level's row. Levels
        /// never added stay null.
        /// </summary>
        public Dictionary<int, NrUnitInfo[]> UnitTable_SIEGE = new Dictionary<int, NrUnitInfo[]>();
        /// <summary>
        /// Kinds in the order they were first added, until MakeSortedKindList reorders them.
        /// </summary>
        List<kindType> kindList_SIEGE = new List<kindType>();
        /// <summary>
        /// Kinds whose first added row had the general type.
        /// </summary>
        List<kindType> generalkindlist_SIEGE = new List<kindType>();
        /// <summary>
        /// Indexed by nation number, each inner list holding that nation's general kinds;
        /// AddUnitInfo grows the outer list as needed.
        /// </summary>
        List<List<int>> generalKindListForNation_SIEGE = new List<List<int>>();
        /// <summary>
        /// Highest level added per kind, including levels above 50 that have no slot in the array.
        /// </summary>
        public Dictionary<int, int> maxLevelTable_SIEGE = new Dictionary<int, int>();

        /// <summary>
        /// RTS set, laid out the same as the SIEGE group.
        /// </summary>
        public Dictionary<int, NrUnitInfo[]> UnitTable_RTS = new Dictionary<int, NrUnitInfo[]>();
        List<kindType> kindList_RTS = new List<kindType>();
        List<kindType> generalkindlist_RTS = new List<kindType>();
        List<List<int>> generalKindListForNation_RTS = new List<List<int>>();
        public Dictionary<int, int> maxLevelTable_RTS = new Dictionary<int, int>();

        /// <summary>
        /// USEMAP set, laid out the same as the SIEGE group.
        /// </summary>
        public Dictionary<int, NrUnitInfo[]> UnitTable_UseMap = new Dictionary<int, NrUnitInfo[]>();
        List<kindType> kindList_UseMap = new List<kindType>();
        List<kindType> generalkindlist_UseMap = new List<kindType>();
        List<List<int>> generalKindListForNation_UseMap = new List<List<int>>();
        public Dictionary<int, int> maxLevelTable_UseMap = new Dictionary<int, int>();

        TableUnitInfo()
        {
        }

        /// <summary>
        /// Any mode other than RTS or USEMAP falls back to the SIEGE set, and the four private
        /// accessors below choose the same way.
        /// </summary>
        public Dictionary<int, NrUnitInfo[]> UnitTable
        {
            get
            {
                if (this.useInfoType == NrUnitInfoType.RTS)
                    return this.UnitTable_RTS;
                else if (this.useInfoType == NrUnitInfoType.USEMAP)
                    return this.UnitTable_UseMap;
                else
                    return this.UnitTable_SIEGE;
            }
        }

        List<kindType> kindList
        {
            get
            {
                if (this.useInfoType == NrUnitInfoType.RTS)
                    return this.kindList_RTS;
                else if (this.useInfoType == NrUnitInfoType.USEMAP)
                    return this.kindList_UseMap;
                else
                    return this.kindList_SIEGE;
            }
        }

        List<kindType> generalkindlist
        {
            get
            {
                if (this.useInfoType == NrUnitInfoType.RTS)
                    return this.generalkindlist_RTS;
                else if (this.useInfoType == NrUnitInfoType.USEMAP)
                    return this.generalkindlist_UseMap;
                else
                    return this.generalkindlist_SIEGE;
            }
        }

        List<List<int>> generalKindListForNation
        {
            get
            {
                if (this.useInfoType == NrUnitInfoType.RTS)
                    return this.generalKindListForNation_RTS;
                else if (this.useInfoType == NrUnitInfoType.USEMAP)
                    return this.generalKindListForNation_UseMap;
                else
                    return this.generalKindListForNation_SIEGE;
            }
        }

        Dictionary<int, int> maxLevelTable
        {
            get
            {
                if (this.useInfoType == NrUnitInfoType.RTS)
                    return this.maxLevelTable_RTS;
                else if (this.useInfoType == NrUnitInfoType.USEMAP)
                    return this.maxLevelTable_UseMap;
                else
                    return this.maxLevelTable_SIEGE;
            }
        }

        /// <summary>
        /// Switches the current mode as a side effect and returns the live list, so a caller's
        /// changes alter the table itself.
        /// </summary>
        public List<kindType> KindList(NrUnitInfoType type)
        {
            this.useInfoType = type;
            return this.kindList;
        }

        /// <summary>
        /// The mode is forced to SIEGE before kindList is read and stays SIEGE afterwards. Only the
        /// level-1 row of each kind has UnitDropLimit cleared.
        /// </summary>
        public void ResetUnitDropLimit()
        {
            this.useInfoType = NrUnitInfoType.SIEGE;
            for (var i = 0; i < this.kindList.Count; i++)
            {
                kindType kind = this.kindList[i];

                NrUnitInfo unitInfo = NrTSingleton<TableUnitInfo>.Instance.Get(kind, NrUnitInfoType.SIEGE);
                unitInfo.UnitDropLimit = false;
            }
        }

        /// <summary>
        /// Switches the current mode and returns the live list rather than a copy.
        /// </summary>
        public List<kindType> GeneralKindList(NrUnitInfoType type)
        {
            this.useInfoType = type;
            return this.generalkindlist;
        }

        /// <summary>
        /// A nation at or above the count of per-nation lists is logged and gives null, not an
        /// empty list. A covered nation with no generals gives its empty list, because AddUnitInfo
        /// fills the gaps.
        /// </summary>
        public List<kindType> GeneralKindList(NrUnitInfoType type, int nation)
        {
            this.useInfoType = type;
            if (nation >= this.generalKindListForNation.Count)
            {
                MPLOG.LogError(string.Format("해당 국가 코드를 가진 장수리스트는 없습니다. type:{0} nation:{1} ", type, nation));
                return null;
            }

            return this.generalKindListForNation[nation];
        }

        public bool Initialize()
        {
            return true;
        }

        /// <summary>
        /// Empties only the current mode's collections, so set the mode first (for example with
        /// KindList) to clear another one.
        /// </summary>
        public void Clear()
        {
            if (this.useInfoType == NrUnitInfoType.RTS)
            {
                this.UnitTable_RTS.Clear();
                this.kindList_RTS.Clear();
                this.generalkindlist_RTS.Clear();
                this.generalKindListForNation_RTS.Clear();
                this.maxLevelTable_RTS.Clear();
            }
            else if (this.useInfoType == NrUnitInfoType.USEMAP)
            {
                this.UnitTable_UseMap.Clear();
                this.kindList_UseMap.Clear();
                this.generalkindlist_UseMap.Clear();
                this.generalKindListForNation_UseMap.Clear();
                this.maxLevelTable_UseMap.Clear();
            }
            else
            {
                this.UnitTable_SIEGE.Clear();
                this.kindList_SIEGE.Clear();
                this.generalkindlist_SIEGE.Clear();
                this.generalKindListForNation_SIEGE.Clear();
                this.maxLevelTable_SIEGE.Clear();
            }
        }

        /// <summary>
        /// Works through the mode accessors and so touches only the current mode. It empties the
        /// table, kind list and general list, while the per-nation lists and the max-level table
        /// keep their contents.
        /// </summary>
        public void Release()
        {
            this.UnitTable.Clear();
            this.kindList.Clear();
            this.generalkindlist.Clear();
        }

        /// <summary>
        /// Rows of any other type are logged and dropped. Valid rows go into whatever mode
        /// useInfoType holds while they are fed.
        /// </summary>
        public void Add(ValtaNix.ISetRow isr)
        {
            NrUnitInfo info = isr as NrUnitInfo;
            if (info != null)
                AddUnitInfo(info.Kind, info.Level, info);
            else
                MPLOG.LogError("NrUnitInfo cast error!");
        }

        public void AddUnitInfo(int kind, int level, NrUnitInfo info)
        {
            // A kind is registered only on its first row, so that row's type and nation decide
            // general membership for every level.
            if (this.UnitTable.ContainsKey(kind) == false) {
                var newUnitInfoArray = new NrUnitInfo[50];
                this.UnitTable.Add (kind, newUnitInfoArray);

                this.kindList.Add(kind);

                if (info.Type == (int)GameDef.eSOLIDER_TYPE.GENERAL)
                {
                    this.generalkindlist.Add(kind);

                    // Example: with 2 nation lists and Nation 4 this gives 4-2+1 = 3, so lists for
                    // nations 2, 3 and 4 are appended and index 4 becomes valid. When the nation
                    // is already covered, the check below skips the loop.
                    int needAppendSectionCount = info.Nation - this.generalKindListForNation.Count + 1;
                    if (this.generalKindListForNation.Count <= info.Nation)
                    {
                        for (var i = 0; i < needAppendSectionCount; i++) {
                            this.generalKindListForNation.Add(new List<int>());
                        }
                    }

                    // Kind 1030 stays in generalkindlist but is kept out of the per-nation lists.
                    if(kind != 1030)
                        this.generalKindListForNation[info.Nation].Add(kind);
                }
            }

            // The maximum is updated before the range check, so a level such as 60 is recorded
            // here even though no row is stored for it.
            if(this.maxLevelTable.ContainsKey(kind))
            {
                if (this.maxLevelTable[kind] < level)
                    this.maxLevelTable[kind] = level;
            }
            else
            {
                this.maxLevelTable.Add(kind, level);
            }
            
            // Levels above 50 have no slot in the 50-entry array and are not stored.
            if (level > 50)
                return;

            // Reading the slot first means an out-of-range index, such as -1 from level 0, is
            // logged together with the kind and index.
            try
            {
                if (this.UnitTable[kind][level - 1] != null)
                {
                }
            }
            catch (System.Exception e)
            {
                MPLOG.LogError(string.Format("에러 {0} {1} : {2}", kind, level-1, e));
            }
            
            // A later row with the same kind and level replaces the earlier one.
            this.UnitTable[kind][level - 1] = info;
        }

        /// <summary>
        /// The level range is checked before the mode is assigned, so an out-of-range call returns
        /// null without changing useInfoType. An unknown kind returns null after the switch.
        /// </summary>
        public NrUnitInfo Get(kindType kind, int level, NrUnitInfoType type)
        {
            if (level < 1 || level > 50)
                return null;

            this.useInfoType = type;
            if (this.UnitTable.ContainsKey(kind) == false)
                return null;

            return this.UnitTable[kind][level - 1];
        }

        public NrUnitInfo Get(kindType kind, int level, Simulator.SimBattleRoom.eType type)
        {
            return this.Get(kind, level, GetInfoType(type));
        }

        /// <summary>
        /// Level-1 row for a room type, with the mode resolved through GetInfoType.
        /// </summary>
        public NrUnitInfo Get(kindType kind, Simulator.SimBattleRoom.eType type)
        {
            return this.Get(kind, 1, GetInfoType(type));
        }

        /// <summary>
        /// Level-1 lookup used by the type and size checks below, so those checks see only the
        /// first level's row.
        /// </summary>
        public NrUnitInfo Get(kindType kind, NrUnitInfoType type)
        {
            return this.Get(kind, 1, type);
        }


        /// <summary>
        /// Compares the code against each kind's level-1 row with both sides lowercased, so
        /// "Archer" matches "archer". The first match in the current kindList order wins, and -1
        /// means no match.
        /// </summary>
        public kindType FindKindByCode(string code, NrUnitInfoType type)
        {
            this.useInfoType = type;
            foreach (kindType kind in this.kindList)
            {
                var unitInfoList = this.UnitTable[kind];
                if (unitInfoList == null)
                    continue;

                if (unitInfoList[0].Code.ToLower() == code.ToLower()) 
                {
                    return kind;
                }
            }
            return -1;
        }

        /// <summary>
        /// Collects the positive GeneralSkill1, 2 and 3 values in that order and skips zero or
        /// negative ids. A missing row gives an empty list, not null.
        /// </summary>
        public List<kindType> GetMagicKinds(kindType kind, int level, NrUnitInfoType type)
        {
            var rt = new List<kindType>();
            NrUnitInfo unitInfo = this.Get(kind, level, type);
            if (unitInfo == null)
                return rt;

            if (unitInfo.GeneralSkill1 > 0)
                rt.Add(unitInfo.GeneralSkill1);
            if (unitInfo.GeneralSkill2 > 0)
                rt.Add(unitInfo.GeneralSkill2);
            if (unitInfo.GeneralSkill3 > 0)
                rt.Add(unitInfo.GeneralSkill3);
            return rt;
        }

        public int GetTargetMaxLevel(kindType _kind, Simulator.SimBattleRoom.eType type)
        {
            return this.GetTargetMaxLevel(_kind, GetInfoType(type));
        }

        /// <summary>
        /// Returns the recorded maximum, which can exceed 50; a kind never added reports 1.
        /// </summary>
        public int GetTargetMaxLevel(kindType _kind, NrUnitInfoType type)
        {
            this.useInfoType = type;
            if (this.maxLevelTable.ContainsKey(_kind))
                return (int)this.maxLevelTable[_kind];
            else
                return 1;
        }

        /// <summary>
        /// Counts consecutive stored levels from 1 and stops at the first gap. With rows at levels
        /// 1, 2 and 4 it returns 2, and an unknown kind returns 0. It never exceeds 50, because Get
        /// returns null past 50, whereas GetTargetMaxLevel can.
        /// </summary>
        public int GetMaxLevel(kindType _kind, NrUnitInfoType type)
        {
            int level = 1;
            while (true)
            {
                NrUnitInfo unitInfo = this.Get(_kind, level, type);
                if (unitInfo == null)
                    break;
                level++;
            }
            return level - 1;
        }

        /// <summary>
        /// Sorts ascending by the sortnum of the SIEGE level-1 rows. Calling Get with the fixed
        /// mode keeps useInfoType equal to the mode being sorted.
        /// </summary>
        int _sort_unit_kind_COC(kindType kind1, kindType kind2)
        {
            NrUnitInfo unitInfo1 = NrTSingleton<TableUnitInfo>.Instance.Get(kind1, NrUnitInfoType.SIEGE);
            NrUnitInfo unitInfo2 = NrTSingleton<TableUnitInfo>.Instance.Get(kind2, NrUnitInfoType.SIEGE);
            return unitInfo1.sortnum - unitInfo2.sortnum;
        }

        /// <summary>
        /// Same ascending comparison, using the RTS rows.
        /// </summary>
        int _sort_unit_kind_RTS(kindType kind1, kindType kind2)
        {
            NrUnitInfo unitInfo1 = NrTSingleton<TableUnitInfo>.Instance.Get(kind1, NrUnitInfoType.RTS);
            NrUnitInfo unitInfo2 = NrTSingleton<TableUnitInfo>.Instance.Get(kind2, NrUnitInfoType.RTS);
            return unitInfo1.sortnum - unitInfo2.sortnum;
        }

        /// <summary>
        /// Same ascending comparison, using the USEMAP rows.
        /// </summary>
        int _sort_unit_kind_USEMAP(kindType kind1, kindType kind2)
        {
            NrUnitInfo unitInfo1 = NrTSingleton<TableUnitInfo>.Instance.Get(kind1, NrUnitInfoType.USEMAP);
            NrUnitInfo unitInfo2 = NrTSingleton<TableUnitInfo>.Instance.Get(kind2, NrUnitInfoType.USEMAP);
            return unitInfo1.sortnum - unitInfo2.sortnum;
        }

        /// <summary>
        /// Sorts the kindList named by type and leaves useInfoType set to that mode.
        /// </summary>
        public void MakeSortedKindList(NrUnitInfoType type)
        {
            // A mode value outside the three cases still assigns useInfoType, but nothing is
            // sorted.
            this.useInfoType = type;
            switch (type)
            {
                case NrUnitInfoType.SIEGE: this.kindList.Sort(this._sort_unit_kind_COC); break;
                case NrUnitInfoType.RTS: this.kindList.Sort(this._sort_unit_kind_RTS); break;
                case NrUnitInfoType.USEMAP: this.kindList.Sort(this._sort_unit_kind_USEMAP); break;
            }
        }

        public bool IsSoldier(kindType kind, Simulator.SimBattleRoom.eType type)
        {
            return this.IsSoldier(kind, GetInfoType(type));
        }

        /// <summary>
        /// True only when the kind's level-1 row has the NORMAL type; unknown kinds give false.
        /// </summary>
        public bool IsSoldier(kindType kind, NrUnitInfoType type)
        {
            NrUnitInfo unitInfo = this.Get(kind, type);

            if (unitInfo == null)
                return false;

            if (unitInfo.Type == (int)GameDef.eSOLIDER_TYPE.NORMAL)
            {
                return true;
            }
            return false;
        }

        public bool IsMechanic(kindType kind, Simulator.SimBattleRoom.eType type)
        {
            return this.IsMechanic(kind, GetInfoType(type));
        }

        /// <summary>
        /// Reads the Type field, whereas get_soldier_type infers MECHANIC from a requirement level.
        /// </summary>
        public bool IsMechanic(kindType kind, NrUnitInfoType type)
        {
            NrUnitInfo unitInfo = this.Get(kind, type);
            if (unitInfo == null)
                return false;

            if (unitInfo.Type == (int)GameDef.eSOLIDER_TYPE.MECHANIC)
            {
                return true;
            }
            return false;
        }

        public bool IsGeneral(kindType kind, Simulator.SimBattleRoom.eType type)
        {
            return this.IsGeneral(kind, GetInfoType(type));
        }

        public bool IsGeneral(kindType kind, NrUnitInfoType type)
        {
            NrUnitInfo unitInfo = this.Get(kind, type);
            if (unitInfo == null)
                return false;

            if (unitInfo.Type == (int)GameDef.eSOLIDER_TYPE.GENERAL)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// A fixed set of seven kinds, independent of mode and of the loaded table.
        /// </summary>
        public bool is_smallsize_unit(kindType kind)
        {
            switch (kind)
            {
                case 1004:
                case 1005:
                case 1007:
                case 1010:
                case 1019:
                case 1023:
                case 1055:
                    return true;
            }

            return false;
        }

        /// <summary>
        /// The four listed kinds always count. Any other kind counts only if it is a general in the
        /// given mode, and that check also sets useInfoType.
        /// </summary>
        public bool is_middlesize_unit(kindType kind, NrUnitInfoType type)
        {
            switch (kind)
            {
                case 1006:
                case 1008:
                case 1009:
                case 1016:
                    return true;

                default:
                    if (this.IsGeneral(kind, type))
                        return true;
                    break;
            }

            return false;
        }

        /// <summary>
        /// Derived from requirement levels, not from the Type field. A positive horse-house level
        /// wins over a special-make level, so a row with both gives CAVALRY, and a missing kind
        /// gives NORMAL.
        /// </summary>
        public GameDef.eSOLIDER_TYPE get_soldier_type(kindType kind, NrUnitInfoType type)
        {
            NrUnitInfo unitInfo = this.Get(kind, type);
            if (unitInfo == null)
                return GameDef.eSOLIDER_TYPE.NORMAL;

            if (unitInfo.RequireHorseHouseMakeLevel > 0)
                return GameDef.eSOLIDER_TYPE.CAVALRY;
            else if (unitInfo.RequireSpecialMakeLevel > 0)
                return GameDef.eSOLIDER_TYPE.MECHANIC;

            return GameDef.eSOLIDER_TYPE.NORMAL;
        }

        public bool IsCavalryman(kindType kind, NrUnitInfoType type)
        {
            return this.get_soldier_type(kind, type) == GameDef.eSOLIDER_TYPE.CAVALRY;
        }

        /// <summary>
        /// Both outputs are zeroed first, so a missing kind or a row with no requirements leaves 0
        /// and 0.
        /// </summary>
        public void GetTrainingBuild(kindType unitKind, ref int buildingKind, ref int buldingLevel, NrUnitInfoType type)
        {
            buildingKind = 0;
            buldingLevel = 0;

            NrUnitInfo unitInfo = NrTSingleton<TableUnitInfo>.Instance.Get(unitKind, 1, type);
            if(unitInfo == null )
                return;
            
            // The first positive requirement in this order wins. A row with
            // RequireSoldierMakeLevel 3 and RequireTempleLevel 2 gives building kind 10 at level
            // 3.
            if (unitInfo.RequireSoldierMakeLevel > 0)
            {
                buildingKind = 10;
                buldingLevel = unitInfo.RequireSoldierMakeLevel;
            }
            else if (unitInfo.RequireHorseHouseMakeLevel > 0)
            {
                buildingKind = 40;
                buldingLevel = unitInfo.RequireHorseHouseMakeLevel;
            }
            else if (unitInfo.RequireTempleLevel > 0)
            {
                buildingKind = 12;
                buldingLevel = unitInfo.RequireTempleLevel;
            }
            else if (unitInfo.RequireSpecialMakeLevel > 0)
            {
                buildingKind = 13;
                buldingLevel = unitInfo.RequireSpecialMakeLevel;
            }
        }

        /// <summary>
        /// Room types not named here also map to SIEGE. This method does not change useInfoType.
        /// </summary>
        public NrUnitInfoType GetInfoType(Simulator.SimBattleRoom.eType type)
        {
            if (type == Simulator.SimBattleRoom.eType.COC || type == Simulator.SimBattleRoom.eType.SIEGE_GUILD || type == Simulator.SimBattleRoom.eType.CONQUEST || type == Simulator.SimBattleRoom.eType.SIEGE_QUEST)
                return NrUnitInfoType.SIEGE;

            if (type == Simulator.SimBattleRoom.eType.PVP || type == Simulator.SimBattleRoom.eType.PVP_QUEST || type == Simulator.SimBattleRoom.eType.GAME_HELP_RTS)
                return NrUnitInfoType.RTS;

            if (type == Simulator.SimBattleRoom.eType.USEMAP)
                return NrUnitInfoType.USEMAP;

            return NrUnitInfoType.SIEGE;

        }

        public string GetAttackEffectValue(int kind, int level, NrUnitInfoType type, string key)
        {
            NrUnitInfo unitInfo1 = this.Get(kind, level, type);

            if (unitInfo1 == null)
            {
                return string.Empty;
            }

            string[] aStrAttackEffect = unitInfo1.GetAttackEffect();

            // A missing row or an empty effect list gives an empty string.
            if (aStrAttackEffect.Length <= 0)
                return string.Empty;

            for (int i = 0; i < aStrAttackEffect.Length; i++)
            {
                // Each entry is split on '/', and the part after the first '/' of the first entry
                // whose head equals key is returned. For an entry "crit/15" and key "crit" the
                // result is "15".
                string[] strEffet = aStrAttackEffect[i].Split('/');

                if (strEffet[0] == key)
                {
                    return strEffet[1];
                }

            }
            return string.Empty;
        }
    }
}
