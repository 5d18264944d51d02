/*
 * Keeps the local player's PvP reinforcement levels, equipped runes and rune box purchase times,
 * and turns unit table data into display strings for stat panels. Reinforcement entries are keyed
 * by unit kind, runes by unit kind and then slot number, and every rune query reads that two-level
 * map. Rune bonuses feed the attack and HP strings: GetTotalRuneStatVal sums matching rune
 * options, which the stat getters add as a "(+n)" suffix. Get_Stat_Value chooses one private
 * formatter from an integer stat kind. Clear empties the reinforcement and rune maps but leaves
 * the rune box purchase times in place.
 */
using UnityEngine;
using System.Collections.Generic;

using PROTOCOL;
using PROTOCOL.GAME;
using PROTOCOL.GAME.ID;

using Simulator;

using ValtaNix;
using BaseTable;

using static GameDef;

public partial class MyInfoManager : NrTSingleton<MyInfoManager>
{
    /// <summary>
    /// Reinforcement info keyed by unit kind. SetInfo writes it, and GetLevel and GetExp read it
    /// with defaults of 1 and 0. GetInfoList hands out this same dictionary, so a caller's edits
    /// change the manager's state.
    /// </summary>
    private Dictionary<int, PVP_REINFORCEMENT_INFO> InfoList = new Dictionary<int, PVP_REINFORCEMENT_INFO>();
    /// <summary>
    /// Equipped runes: the outer key is unit kind and the inner key is the slot number, so each
    /// slot of a unit kind holds at most one rune. Adding a rune to an occupied slot replaces the
    /// old one.
    /// </summary>
    private Dictionary<int, Dictionary<int, Simulator.RUNE_INFO>> rune_slot_list = new Dictionary<int, Dictionary<int, Simulator.RUNE_INFO>>();
    /// <summary>
    /// Last purchase time per item box kind. It only ever holds positive values, so
    /// GetRuneBoxBuyTime's 0 can only mean no time has been recorded.
    /// </summary>
    private Dictionary<int, long> rune_box_buy_time = new Dictionary<int, long>();

    /// <summary>
    /// Records a purchase time only for kinds found in TableItemBoxInfo and only when buy_time is
    /// above zero. Other calls change nothing and leave any earlier time in place.
    /// </summary>
    public void SetRuneBoxBuyTime(int kind, long buy_time)
    {
        NrItemBoxInfo _info = NrTSingleton<TableItemBoxInfo>.Instance.Get(kind);
        if (null == _info)
            return;

        if (buy_time <= 0)
            return;

        if (false == rune_box_buy_time.ContainsKey(kind))
        {
            rune_box_buy_time.Add(kind, buy_time);
        }
        else
        {
            rune_box_buy_time[kind] = buy_time;
        }
    }

    /// <summary>
    /// Returns 0 for a kind that has no recorded time. SetRuneBoxBuyTime never stores 0, so the two
    /// cases cannot be confused.
    /// </summary>
    public long GetRuneBoxBuyTime(int kind)
    {
        if (false == rune_box_buy_time.ContainsKey(kind))
        {
            return 0;
        }

        return rune_box_buy_time[kind];
    }

    private MyInfoManager()
    {
        //call by singleton
    }

    public void Init()
    {
    }

    public void Update()
    {
    }

    public void RuneListClear()
    {
        rune_slot_list.Clear();
    }

    /// <summary>
    /// Counts runes of one unit kind for which the rune table's CompareATB matches atb, checking
    /// each rune by its kind and level. A unit kind with no runes gives 0.
    /// </summary>
    public int GetRuneCount(int unit_kind, GameDef.eRUNEATB atb)
    {
        if (false == rune_slot_list.ContainsKey(unit_kind))
        {
            return 0;
        }

        int count = 0;

        foreach (Simulator.RUNE_INFO _rune in rune_slot_list[unit_kind].Values)
        {            
            bool ret = NrTSingleton<TableRuneDetailInfo>.Instance.CompareATB(_rune.kind, _rune.level, atb);

            if (ret == true)
                ++count;
        }

        return count;
    }

    /// <summary>
    /// A slot counts as empty when no rune that passes CompareATB for atb sits in that slot number.
    /// Runes in the same slot that fail the attribute test are ignored. A unit kind with no map
    /// entry returns false, not true.
    /// </summary>
    public bool IsEmptySlot(int unit_kind, int unit_slot_num, GameDef.eRUNEATB atb)
    {
        if (false == rune_slot_list.ContainsKey(unit_kind))
        {
            return false;
        }

        foreach (Simulator.RUNE_INFO _rune in rune_slot_list[unit_kind].Values)
        {
            bool ret = NrTSingleton<TableRuneDetailInfo>.Instance.CompareATB(_rune.kind, _rune.level, atb);
            
            if (ret == false)
                continue;

            if (_rune.unit_slot_num == unit_slot_num)
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Builds a fresh RUNE_INFO with state 1 and stores it under its unit kind and slot. Any rune
    /// already in that slot is replaced.
    /// </summary>
    public void AddRune(int unit_kind, int unit_slot_num, long rune_idx, int rune_kind, int rune_level)
    {
        Simulator.RUNE_INFO new_rune_info = new Simulator.RUNE_INFO();

        new_rune_info.idx = rune_idx;
        new_rune_info.kind = rune_kind;
        new_rune_info.level = rune_level;
        new_rune_info.unit_kind = unit_kind;
        new_rune_info.unit_slot_num = unit_slot_num;
        new_rune_info.state = 1;
    

        // The first rune added for a unit kind creates that kind's slot map and returns straight
        // away. It skips the rune table lookup below, so only later additions are checked against
        // TableRuneDetailInfo.
        if (false == rune_slot_list.ContainsKey(unit_kind))
        {
            rune_slot_list.Add(unit_kind, new Dictionary<int, Simulator.RUNE_INFO>());
            rune_slot_list[unit_kind].Add(unit_slot_num, new_rune_info);            
            return;
        }
               

        // For a kind that already has runes, a kind and level pair missing from the rune table is
        // logged and the rune is not stored.
        NrRuneDetailInfo rune_info = NrTSingleton<TableRuneDetailInfo>.Instance.Get(rune_kind, rune_level);

        if (null == rune_info)
        {
            Debug.LogError("Error! RuneInfo kind : " + rune_kind + " level : " + rune_level);
            return;
        }

        if (false == rune_slot_list[unit_kind].ContainsKey(unit_slot_num))
        {
            rune_slot_list[unit_kind].Add(unit_slot_num, new_rune_info);
        }
        else
        {
            rune_slot_list[unit_kind][unit_slot_num] = new_rune_info;
        }
    }

    /// <summary>
    /// Same storage rule as the other AddRune, but it stores the caller's object itself under its
    /// own unit_kind and unit_slot_num. The first rune for a unit kind is again stored without the
    /// rune table check.
    /// </summary>
    public void AddRune(Simulator.RUNE_INFO _rune)
    {
        if (null == _rune)
        {
            Debug.LogError("Error! RuneInfo is Null");
            return;
        }

        if (false == rune_slot_list.ContainsKey(_rune.unit_kind))
        {
            rune_slot_list.Add(_rune.unit_kind, new Dictionary<int, Simulator.RUNE_INFO>());
            rune_slot_list[_rune.unit_kind].Add(_rune.unit_slot_num, _rune);
            return;
        }

        NrRuneDetailInfo rune_info = NrTSingleton<TableRuneDetailInfo>.Instance.Get(_rune.kind, _rune.level);

        if (null == rune_info)
        {
            Debug.LogError("Error! RuneInfo kind : " + _rune.kind + " level : " + _rune.level);
            return;
        }

        if (false == rune_slot_list[_rune.unit_kind].ContainsKey(_rune.unit_slot_num))
        {
            rune_slot_list[_rune.unit_kind].Add(_rune.unit_slot_num, _rune);
        }
        else
        {
            rune_slot_list[_rune.unit_kind][_rune.unit_slot_num] = _rune;
        }
    }

    /// <summary>
    /// Finds the slot of the rune with this idx and removes that slot's entry. If several runes
    /// share the idx, the last one the loop visits decides which slot is removed.
    /// </summary>
    public void RemoveRune(int unit_kind, long rune_idx)
    {
        if (false == rune_slot_list.ContainsKey(unit_kind))
        {            
            return;
        }

        // The key stays -1 when no rune matches. The ContainsKey check below then ends the call,
        // unless a slot keyed -1 is stored.
        int del_key = -1;
        foreach (Simulator.RUNE_INFO _rune in rune_slot_list[unit_kind].Values)
        {
            if (_rune.idx == rune_idx)
            {
                del_key = _rune.unit_slot_num;
            }            
        }         

        if (false == rune_slot_list[unit_kind].ContainsKey(del_key))
        {
            return;
        }
        
        rune_slot_list[unit_kind].Remove(del_key);        
    }

    /// <summary>
    /// Scans only the given unit kind's slots and returns the stored entry with a matching idx. It
    /// returns null when the kind or the idx is absent.
    /// </summary>
    public Simulator.RUNE_INFO GetRune(int unit_kind, long rune_idx)
    {
        if (false == rune_slot_list.ContainsKey(unit_kind))
        {
            return null;
        }

        foreach (Simulator.RUNE_INFO _rune in rune_slot_list[unit_kind].Values)
        {
            if (_rune.idx == rune_idx)
                return _rune;
        }

        return null;
    }

    /// <summary>
    /// Gathers runes from every unit kind whose kind and level pass the rune table's IsATB test for
    /// atb. This is a different table method from the CompareATB used by the per-unit queries. The
    /// list is new on each call and may be empty.
    /// </summary>
    public List<Simulator.RUNE_INFO> GetBattleTypeRuneList(GameDef.eRUNEATB atb)
    {
        List<Simulator.RUNE_INFO> list = new List<Simulator.RUNE_INFO>();

        foreach (int unit_kind in rune_slot_list.Keys)
        {
            foreach (Simulator.RUNE_INFO _rune in rune_slot_list[unit_kind].Values)
            {                
                bool ret = NrTSingleton<TableRuneDetailInfo>.Instance.IsATB(_rune.kind, _rune.level, atb);

                if (ret == true)
                    list.Add(_rune);
            }
        }

        return list;
    }

    /// <summary>
    /// Returns a new dictionary of one unit kind's runes that pass CompareATB, keyed by each rune's
    /// unit_slot_num as AddRune stores them. An unknown unit kind gives an empty dictionary, not
    /// null.
    /// </summary>
    public Dictionary<int, Simulator.RUNE_INFO> GetUnitRuneList(int unit_kind, GameDef.eRUNEATB atb)
    {
        Dictionary<int, Simulator.RUNE_INFO> list = new Dictionary<int, Simulator.RUNE_INFO>();

        if (false == rune_slot_list.ContainsKey(unit_kind))
        {
            return list;
        }
        
        foreach (Simulator.RUNE_INFO _rune in rune_slot_list[unit_kind].Values)
        {
            bool ret = NrTSingleton<TableRuneDetailInfo>.Instance.CompareATB(_rune.kind, _rune.level, atb);

            if (ret == true)
                list.Add(_rune.unit_slot_num, _rune);
        }

        return list;
    }

    #region Reinforcement Unit
    /// <summary>
    /// Wraps the three values in a new PVP_REINFORCEMENT_INFO and passes it on, so the level cap in
    /// the other overload applies here too.
    /// </summary>
    public void SetInfo(int GeneralKind, int GeneralLevel, int GeneralExp)
    {
        PVP_REINFORCEMENT_INFO Info = new PVP_REINFORCEMENT_INFO();
        Info.Kind = GeneralKind;
        Info.Level = GeneralLevel;
        Info.Exp = GeneralExp;

        SetInfo(Info);
    }

    /// <summary>
    /// Caps the level at the table's PVP max level for the kind and zeroes the experience once that
    /// cap is reached. For example, with a max of 30, level 32 and exp 500 is stored as level 30
    /// and exp 0. The entry for the kind is then added or overwritten.
    /// </summary>
    public void SetInfo(PVP_REINFORCEMENT_INFO info)
    {
        int _MaxLevel = NrTSingleton<BaseTable.TableUnitInfo>.Instance.GetMaxLevel(info.Kind, (NrUnitInfoType)(int)NrUnitInfoType.PVP);
        if (info.Level >= _MaxLevel)
        {
            info.Level = _MaxLevel;
            info.Exp = 0;
        }

        if (!InfoList.ContainsKey(info.Kind))
        {
            InfoList.Add(info.Kind, info);
        }
        else
        {
            InfoList[info.Kind] = info;
        }
    }

    /// <summary>
    /// Building units take their level from CTerritory. All other unit types read InfoList and
    /// default to level 1 when the kind has no entry. The type comes from the PVP unit table entry
    /// for the kind.
    /// </summary>
    public int GetLevel(int kind)
    {
        NrUnitInfo _baseInfo = NrTSingleton<TableUnitInfo>.Instance.Get(kind, NrUnitInfoType.PVP);
        if (_baseInfo.Type != (int)E_BASE_UNIT_TYPE.E_BASE_UNIT_TYPE_BUILDING)
        {            
            if (InfoList.ContainsKey(kind))
                return InfoList[kind].Level;
            else
                return 1;
        }        
        else
        {
            return NrTSingleton<CTerritory>.Instance.GetUnitLevel(kind);
        }        
    }

    /// <summary>
    /// Experience stored by SetInfo, or 0 for a kind with no entry. It is already 0 for kinds at
    /// the level cap.
    /// </summary>
    public long GetExp(int kind)
    {
        if (InfoList.ContainsKey(kind))
            return InfoList[kind].Exp;
        else
            return 0;
    }

    public System.Collections.Generic.Dictionary<int, PVP_REINFORCEMENT_INFO> GetInfoList()
    {
        return InfoList;  
    }
    #endregion

    /// <summary>
    /// Sends an empty GS_PVP_REINFORCEMENT_GET_REQ through SendPacket. This method does not touch
    /// InfoList.
    /// </summary>
    public void Send_GS_PVP_REINFORCEMENT_GET_REQ()
    {
        GS_PVP_REINFORCEMENT_GET_REQ sPacket = new GS_PVP_REINFORCEMENT_GET_REQ();

        SendPacket.GetInstance().SendObject(ePACKET_ID.GS_PVP_REINFORCEMENT_GET_REQ, sPacket);
    }

    /// <summary>
    /// Resets reinforcement info and runes together. rune_box_buy_time is not cleared here.
    /// </summary>
    public void Clear()
    {
        InfoList.Clear();
        RuneListClear();
    }

    #region New Reinforcement Unit
    public enum eLevelUpGrid : int
    {
        General = 0,
        Soldier = 1,
        Building = 2
    }

    /// <summary>
    /// Takes interface text entry 2812 and has CTextParser replace its "param" placeholder with the
    /// level number. The result is written into pasDest and returned.
    /// </summary>
    public string GetLevelText(int level)
    {
        string str = NTextManager.Instance.GetText("interface", 2812);
        string pasDest = string.Empty;
        NrTSingleton<CTextParser>.Instance.ReplaceParam(ref pasDest, str, "param", level.ToString());
        return pasDest;
    }
    #endregion

    #region Stat Section
    /// <summary>
    /// Stat kinds are read as integers: E_ST_NONE is 0 and each later member is one higher, so
    /// E_ST_HP is 2 and E_ST_MIN_RANGE is 22. Get_Stat_Value casts its int argument to this enum,
    /// so reordering members changes which formatter a stored number reaches.
    /// </summary>
    public enum E_STAT_TYPE : int
    {
        E_ST_NONE = 0,
        E_ST_ATTACK,
        E_ST_HP,
        E_ST_ATTACK_SPEED,
        E_ST_MOVE_SPEED,
        E_ST_DPS,
        E_ST_RANGE,
        E_ST_COST,
        E_ST_SPECIALTY,
        E_ST_MAKE_TIME,
        E_ST_CONSTRUCTION_TIME,
        E_ST_GOLD_GET,
        E_ST_ATTACK_ANGLE,
        E_ST_ATTACK_AREA,
        E_ST_BIND_TIME,
        E_ST_ACT_RANGE,
        E_ST_EFFECT_RANGE,
        E_ST_DURATION_TIME,
        E_ST_CASTING_TIME,
        E_ST_COOLDOWN_TIME,
        E_ST_BUILDING_REPAIR,
        E_ST_BUILDING_FAST,
        E_ST_MIN_RANGE,
    }

    /// <summary>
    /// Looks up the stat kind in TablePvpUnitStatusInfo and returns the text for that row's text
    /// type and key. An unknown stat kind gives an empty string.
    /// </summary>
    public string Get_Stat_Title(int StatKind)
    {
        string _strReturnValue = string.Empty;
        NrPvpUnitStatusInfo _PvpUnitStatusInfo = NrTSingleton<BaseTable.TablePvpUnitStatusInfo>.Instance.Get(StatKind);
        if (_PvpUnitStatusInfo == null) { return _strReturnValue; }

        _strReturnValue = NTextManager.Instance.GetText(_PvpUnitStatusInfo.m_strTextType, _PvpUnitStatusInfo.m_nTextKey);

        return _strReturnValue;
    }

    /// <summary>
    /// Picks one formatter from the stat kind. a_nUnitType is used only for cost, and _type only
    /// for attack and HP; the other formatters always read PVP table data. E_ST_NONE and values
    /// outside the enum match no case and give an empty string.
    /// </summary>
    public string Get_Stat_Value(int StatKind, int a_nUnitType, int a_nUnitKind, int a_nLevel, NrUnitInfoType _type)
    {
        string _strReturnValue = string.Empty;

        switch ((MyInfoManager.E_STAT_TYPE)StatKind)
        {
            case MyInfoManager.E_STAT_TYPE.E_ST_ATTACK:
                {
                    _strReturnValue = GetStatAttackPower(a_nUnitKind, a_nLevel, _type);
                }
                break;
            case MyInfoManager.E_STAT_TYPE.E_ST_HP:
                {
                    _strReturnValue = GetStatHp(a_nUnitKind, a_nLevel, _type);
                }
                break;
            case MyInfoManager.E_STAT_TYPE.E_ST_ATTACK_SPEED:
                {
                    _strReturnValue = GetStatAttackSpeed(a_nUnitKind, a_nLevel);
                }
                break;
            case MyInfoManager.E_STAT_TYPE.E_ST_MOVE_SPEED:
                {
                    _strReturnValue = GetStatMoveSpeed(a_nUnitKind, a_nLevel);
                }
                break;
            case MyInfoManager.E_STAT_TYPE.E_ST_DPS:
                {
                    _strReturnValue = GetStatDPS(a_nUnitKind, a_nLevel);
                }
                break;
            case MyInfoManager.E_STAT_TYPE.E_ST_RANGE:
                {
                    _strReturnValue = GetStatRange(a_nUnitKind, a_nLevel);
                }
                break;
            case MyInfoManager.E_STAT_TYPE.E_ST_COST:
                {
                    _strReturnValue = GetStatCost(a_nUnitType, a_nUnitKind, a_nLevel);
                }
                break;
            case MyInfoManager.E_STAT_TYPE.E_ST_SPECIALTY:
                {
                    _strReturnValue = GetStatSpeciality(a_nUnitKind);
                }
                break;
            case MyInfoManager.E_STAT_TYPE.E_ST_MAKE_TIME:
                {
                    _strReturnValue = GetStatMakeTime(a_nUnitKind);
                }
                break;
            case MyInfoManager.E_STAT_TYPE.E_ST_CONSTRUCTION_TIME:
                {
                    _strReturnValue = GetStatConstructTime(a_nUnitKind);
                }
                break;
            case MyInfoManager.E_STAT_TYPE.E_ST_GOLD_GET:
                {
                    _strReturnValue = GetStatGoldGet(a_nUnitKind);
                }
                break;
            case MyInfoManager.E_STAT_TYPE.E_ST_ATTACK_ANGLE:
                {
                    _strReturnValue = GetStatAttackAngle(a_nUnitKind, a_nLevel);
                }
                break;
            case MyInfoManager.E_STAT_TYPE.E_ST_ATTACK_AREA:
                {
                    _strReturnValue = GetStatAttackArea(a_nUnitKind, a_nLevel);
                }
                break;
            case MyInfoManager.E_STAT_TYPE.E_ST_BIND_TIME:
                {
                    _strReturnValue = GetStatBindTime(a_nUnitKind, a_nLevel);
                }
                break;
            case MyInfoManager.E_STAT_TYPE.E_ST_ACT_RANGE:
                {
                    _strReturnValue = GetStatActRange(a_nUnitKind, a_nLevel);
                }
                break;
            case MyInfoManager.E_STAT_TYPE.E_ST_EFFECT_RANGE:
                {
                    _strReturnValue = GetStatEffectRange(a_nUnitKind, a_nLevel);
                }
                break;
            case MyInfoManager.E_STAT_TYPE.E_ST_DURATION_TIME:
                {
                    _strReturnValue = GetStatDurationTime(a_nUnitKind, a_nLevel);
                }
                break;
            case MyInfoManager.E_STAT_TYPE.E_ST_CASTING_TIME:
                {
                    _strReturnValue = GetStatCastingTime(a_nUnitKind, a_nLevel);
                }
                break;
            case MyInfoManager.E_STAT_TYPE.E_ST_COOLDOWN_TIME:
                {
                    _strReturnValue = GetStatCoolDownTime(a_nUnitKind, a_nLevel);
                }
                break;
            case MyInfoManager.E_STAT_TYPE.E_ST_BUILDING_REPAIR:
                {
                    _strReturnValue = GetStatBuildingRepair(a_nUnitKind, a_nLevel);
                }
                break;
            case MyInfoManager.E_STAT_TYPE.E_ST_BUILDING_FAST:
                {
                    _strReturnValue = GetStatBuildingFast(a_nUnitKind, a_nLevel);
                }
                break;
            case MyInfoManager.E_STAT_TYPE.E_ST_MIN_RANGE:
                {
                    _strReturnValue = GetStatMinRange(a_nUnitKind, a_nLevel);
                }
                break;
        }
        return _strReturnValue;
    }

    /// <summary>
    /// Adds up one rune option across every rune of the unit kind whose table atb bits overlap
    /// rune_atb. Each rune's RUNE_OPTION_COUNT option slots are scanned, and every slot whose type
    /// equals option adds its parsed value. For example, two matching runes with ATK values "12.5"
    /// and "7" give 19.5. Runes missing from the table are skipped, and an unknown unit kind gives
    /// 0.
    /// </summary>
    public float GetTotalRuneStatVal(int unit_kind, GameDef.eRUNEATB rune_atb, NrRuneDetailInfo.eRUNE_OPTION option)
    {
        if (false == rune_slot_list.ContainsKey(unit_kind))
        {
            return 0.0f;
        }

        float total_value = 0.0f;

        foreach (Simulator.RUNE_INFO _rune in rune_slot_list[unit_kind].Values)
        {
            NrRuneDetailInfo rune_info = NrTSingleton<TableRuneDetailInfo>.Instance.Get(_rune.kind, _rune.level);

            if (null == rune_info ||
                0 == (rune_info.atb & (ushort)rune_atb))
            {
                continue;
            }

            for (int i = 0; i < NrRuneDetailInfo.Define.RUNE_OPTION_COUNT; ++i)
            {
                if (rune_info.param_type[i] == option)
                {
                    // Option values are stored as text and parsed with the invariant culture, so
                    // "12.5" reads as 12.5 under any device locale. Text that is not a number
                    // makes float.Parse throw, and the exception leaves this method.
                    total_value += float.Parse(rune_info.param_value[i], System.Globalization.CultureInfo.InvariantCulture);
                }
            }            
        }

        return total_value;
    }

    /// <summary>
    /// Formats attack power from the table row for this kind, level and info type. BATTLE units
    /// take bonuses from AT_ADD_BATTLE_UNIT runes, and every other type takes them from
    /// AT_ADD_FRIENDLY_UNIT runes.
    /// </summary>
    private string GetStatAttackPower(int a_nUnitKind, int a_nLevel, NrUnitInfoType _type)
    {
        NrUnitInfo unitInfo = NrTSingleton<TableUnitInfo>.Instance.Get(a_nUnitKind, a_nLevel, _type);
        if (unitInfo == null)
        {
            NDebug.LogError("unitInfo is null - kind : {0}", a_nUnitKind);
            return string.Empty;
        }

        
        GameDef.eRUNEATB atb = GameDef.eRUNEATB.AT_ADD_FRIENDLY_UNIT;
        if (_type == NrUnitInfoType.BATTLE)
            atb = GameDef.eRUNEATB.AT_ADD_BATTLE_UNIT;
        
        float rune_stat_val = GetTotalRuneStatVal(a_nUnitKind, atb, NrRuneDetailInfo.eRUNE_OPTION.ATK);
         

        string sValueProperty = string.Empty;

        // With no rune bonus only the base value is shown. Otherwise the bonus is appended: base
        // 1200 and bonus 35.6 give "1,200 (+36)" in an English culture, because N0 rounds and uses
        // the current culture's group separator.
        if (rune_stat_val == 0)        
            sValueProperty = string.Format("{0:N0}", unitInfo.AttackPower);
        else
            sValueProperty = string.Format("{0:N0} (+{1:N0})", unitInfo.AttackPower, rune_stat_val);

        return sValueProperty;
    }

    /// <summary>
    /// Works like the attack formatter but reads HP and the HP rune option.
    /// </summary>
    private string GetStatHp(int a_nUnitKind, int a_nLevel, NrUnitInfoType _type)
    {        
        NrUnitInfo unitInfo = NrTSingleton<TableUnitInfo>.Instance.Get(a_nUnitKind, a_nLevel, _type);
        if (unitInfo == null)
        {
            NDebug.LogError("unitInfo is null - kind : {0}", a_nUnitKind);
            return string.Empty;
        }

        GameDef.eRUNEATB atb = GameDef.eRUNEATB.AT_ADD_FRIENDLY_UNIT;
        if (_type == NrUnitInfoType.BATTLE)
            atb = GameDef.eRUNEATB.AT_ADD_BATTLE_UNIT;

        // The rune total is truncated to int before the zero check. A bonus of 0.7 therefore shows
        // no suffix, and 35.6 shows as +35 instead of rounding as the attack value does.
        int rune_stat_val = (int)GetTotalRuneStatVal(a_nUnitKind, atb, NrRuneDetailInfo.eRUNE_OPTION.HP);
        

        string sValueProperty = string.Empty;

        if (rune_stat_val == 0)
            sValueProperty = string.Format("{0:N0}", unitInfo.HP);
        else
            sValueProperty = string.Format("{0:N0} (+{1:N0})", unitInfo.HP, rune_stat_val);

        return sValueProperty;
    }

    /// <summary>
    /// Shows the PVP table's AttackSpeed for this kind and level with two decimals, e.g. 1.5
    /// becomes "1.50".
    /// </summary>
    private string GetStatAttackSpeed(int a_nUnitKind, int a_nLevel)
    {
        NrUnitInfo unitInfo = NrTSingleton<TableUnitInfo>.Instance.Get(a_nUnitKind, a_nLevel, NrUnitInfoType.PVP);
        if (unitInfo == null)
        {
            NDebug.LogError("unitInfo is null - kind : {0}", a_nUnitKind);
            return string.Empty;
        }

        string sValueProperty = string.Format("{0:F2}", unitInfo.AttackSpeed);
        return sValueProperty;
    }

    private string GetStatMoveSpeed(int a_nUnitKind, int a_nLevel)
    {
        NrUnitInfo unitInfo = NrTSingleton<TableUnitInfo>.Instance.Get(a_nUnitKind, a_nLevel, NrUnitInfoType.PVP);
        if (unitInfo == null)
        {
            NDebug.LogError("unitInfo is null - kind : {0}", a_nUnitKind);
            return string.Empty;
        }

        string sValueProperty = string.Format("{0:F2}", unitInfo.MoveSpeed);
        return sValueProperty;
    }

    /// <summary>
    /// Multiplies AttackPower by the reciprocal of AttackSpeed. For example, power 100 with
    /// AttackSpeed 0.5 gives "200.00". No rune bonus is included here.
    /// </summary>
    private string GetStatDPS(int a_nUnitKind, int a_nLevel)
    {
        NrUnitInfo unitInfo = NrTSingleton<TableUnitInfo>.Instance.Get(a_nUnitKind, a_nLevel, NrUnitInfoType.PVP);
        if (unitInfo == null)
        {
            NDebug.LogError("unitInfo is null - kind : {0}", a_nUnitKind);
            return string.Empty;
        }

        float Dps = unitInfo.AttackPower * (1 / unitInfo.AttackSpeed);
        string sValueProperty = string.Format("{0:F2}", Dps);
        return sValueProperty;
    }

    /// <summary>
    /// Shows AttackRangeMax with two decimals. GetStatEffectRange shows the same field.
    /// </summary>
    private string GetStatRange(int a_nUnitKind, int a_nLevel)
    {
        NrUnitInfo unitInfo = NrTSingleton<TableUnitInfo>.Instance.Get(a_nUnitKind, a_nLevel, NrUnitInfoType.PVP);
        if (unitInfo == null)
        {
            NDebug.LogError("unitInfo is null - kind : {0}", a_nUnitKind);
            return string.Empty;
        }

        string sValueProperty = string.Format("{0:F2}", unitInfo.AttackRangeMax);
        return sValueProperty;
    }

    /// <summary>
    /// Unit types that are monsters or reinforcements take their cost from the NATIONS row of
    /// TablePvPMakeUnitInfo. Building types take it from TablePvpBuildingInfo. Any other unit type
    /// falls through and gives an empty string.
    /// </summary>
    private string GetStatCost(int a_nUnitType, int a_nUnitKind, int a_nLevel)
    {
        string sValueProperty = string.Empty;

        switch (a_nUnitType)
        {
            case (int)E_UnitType.E_UNIT_MONSTER:
            case (int)E_UnitType.E_UNIT_REINFORCE:
                {
                    NrPvPMakeUnitInfo unitInfo = NrTSingleton<TablePvPMakeUnitInfo>.Instance.Get(a_nUnitKind, GameDef.eBattleType.NATIONS);
                    if (unitInfo == null)
                    {
                        NDebug.LogError("NrPvPMakeUnitInfo is null - kind : {0}", a_nUnitKind);
                        return string.Empty;
                    }
                    sValueProperty = string.Format("{0:N0}", unitInfo.cost);
                }
                break;
            case (int)E_UnitType.E_UNIT_BUILDING:
            case (int)E_UnitType.E_UNIT_REINFORCE_BUILDING:
                {
                    NrPvpBuilding unitInfo = NrTSingleton<TablePvpBuildingInfo>.Instance.Get(a_nUnitKind, GameDef.eBattleType.NATIONS);
                    if (unitInfo == null)
                    {
                        NDebug.LogError("NrPvpBuilding is null - kind : {0}", a_nUnitKind);
                        return string.Empty;
                    }
                    sValueProperty = string.Format("{0:N0}", unitInfo.cost);
                }
                break;
        }

        return sValueProperty;
    }

    /// <summary>
    /// Returns the "pvp" text whose key the basic unit info names for this kind. The level is not
    /// used.
    /// </summary>
    private string GetStatSpeciality(int a_nUnitKind)
    {
        NrPvpUnitBasicInfo unitInfo = NrTSingleton<TablePvpUnitBasicInfo>.Instance.Get(a_nUnitKind);
        if (unitInfo == null)
        {
            NDebug.LogError("NrPvpUnitBasicInfo is null - kind : {0}", a_nUnitKind);
            return string.Empty;
        }

        string sValueProperty = NTextManager.Instance.GetText("pvp", unitInfo.m_nSpecial_TextKey);
        return sValueProperty;
    }

    /// <summary>
    /// Shows makeTime from the NATIONS make-unit row as a whole number. GetStatConstructTime reads
    /// the building table's maketime the same way.
    /// </summary>
    private string GetStatMakeTime(int a_nUnitKind)
    {
        NrPvPMakeUnitInfo unitInfo = NrTSingleton<TablePvPMakeUnitInfo>.Instance.Get(a_nUnitKind, GameDef.eBattleType.NATIONS);
        if (unitInfo == null)
        {
            NDebug.LogError("NrPvPMakeUnitInfo is null - kind : {0}", a_nUnitKind);
            return string.Empty;
        }

        string sValueProperty = string.Format("{0:N0}", unitInfo.makeTime);
        return sValueProperty;
    }

    private string GetStatConstructTime(int a_nUnitKind)
    {
        NrPvpBuilding unitInfo = NrTSingleton<TablePvpBuildingInfo>.Instance.Get(a_nUnitKind, GameDef.eBattleType.NATIONS);
        if (unitInfo == null)
        {
            NDebug.LogError("NrPvpBuilding is null - kind : {0}", a_nUnitKind);
            return string.Empty;
        }

        string sValueProperty = string.Format("{0:N0}", unitInfo.maketime);
        return sValueProperty;
    }

    /// <summary>
    /// Shows the basic unit info's m_i32Wheat value as a whole number. The level is not used.
    /// </summary>
    private string GetStatGoldGet(int a_nUnitKind)
    {
        NrPvpUnitBasicInfo unitInfo = NrTSingleton<TablePvpUnitBasicInfo>.Instance.Get(a_nUnitKind);
        if (unitInfo == null)
        {
            NDebug.LogError("NrPvpUnitBasicInfo is null - kind : {0}", a_nUnitKind);
            return string.Empty;
        }

        string sValueProperty = string.Format("{0:N0}", unitInfo.m_i32Wheat);
        return sValueProperty;
    }

    private string GetStatAttackAngle(int a_nUnitKind, int a_nLevel)
    {
        NrUnitInfo unitInfo = NrTSingleton<TableUnitInfo>.Instance.Get(a_nUnitKind, a_nLevel, NrUnitInfoType.PVP);
        if (unitInfo == null)
        {
            NDebug.LogError("unitInfo is null - kind : {0}", a_nUnitKind);
            return string.Empty;
        }

        string sValueProperty = string.Format("{0:F2}", unitInfo.AttackAngle);
        return sValueProperty;
    }

    private string GetStatAttackArea(int a_nUnitKind, int a_nLevel)
    {
        NrUnitInfo unitInfo = NrTSingleton<TableUnitInfo>.Instance.Get(a_nUnitKind, a_nLevel, NrUnitInfoType.PVP);
        if (unitInfo == null)
        {
            NDebug.LogError("unitInfo is null - kind : {0}", a_nUnitKind);
            return string.Empty;
        }

        string sValueProperty = string.Format("{0:F2}", unitInfo.AttackArea);
        return sValueProperty;
    }

    /// <summary>
    /// Shows EffectParam1 of the PVP unit row as a whole number.
    /// </summary>
    private string GetStatBindTime(int a_nUnitKind, int a_nLevel)
    {
        NrUnitInfo unitInfo = NrTSingleton<TableUnitInfo>.Instance.Get(a_nUnitKind, a_nLevel, NrUnitInfoType.PVP);
        if (unitInfo == null)
        {
            NDebug.LogError("unitInfo is null - kind : {0}", a_nUnitKind);
            return string.Empty;
        }

        string sValueProperty = string.Format("{0:N0}", unitInfo.EffectParam1);
        return sValueProperty;
    }

    /// <summary>
    /// Shows AttackArea with two decimals, the same field as GetStatAttackArea.
    /// </summary>
    private string GetStatActRange(int a_nUnitKind, int a_nLevel)
    {
        NrUnitInfo unitInfo = NrTSingleton<TableUnitInfo>.Instance.Get(a_nUnitKind, a_nLevel, NrUnitInfoType.PVP);
        if (unitInfo == null)
        {
            NDebug.LogError("unitInfo is null - kind : {0}", a_nUnitKind);
            return string.Empty;
        }

        string sValueProperty = string.Format("{0:F2}", unitInfo.AttackArea);
        return sValueProperty;
    }

    private string GetStatEffectRange(int a_nUnitKind, int a_nLevel)
    {
        NrUnitInfo unitInfo = NrTSingleton<TableUnitInfo>.Instance.Get(a_nUnitKind, a_nLevel, NrUnitInfoType.PVP);
        if (unitInfo == null)
        {
            NDebug.LogError("unitInfo is null - kind : {0}", a_nUnitKind);
            return string.Empty;
        }

        string sValueProperty = string.Format("{0:F2}", unitInfo.AttackRangeMax);
        return sValueProperty;
    }

    private string GetStatDurationTime(int a_nUnitKind, int a_nLevel)
    {
        string sValueProperty = string.Empty;
        return sValueProperty;
    }

    private string GetStatCastingTime(int a_nUnitKind, int a_nLevel)
    {
        string sValueProperty = string.Empty;
        return sValueProperty;
    }

    private string GetStatCoolDownTime(int a_nUnitKind, int a_nLevel)
    {
        string sValueProperty = string.Empty;
        return sValueProperty;
    }

    /// <summary>
    /// attack_param holds entries separated by '/' and fields separated by '-'. The value shown is
    /// field 3 of the entry whose field 0 is ALLY_BUILDING_REPAIR, e.g.
    /// "ALLY_BUILDING_REPAIR-a-b-15" gives "15". If several entries match, the last one wins, and
    /// no match gives an empty string.
    /// </summary>
    private string GetStatBuildingRepair(int a_nUnitKind, int a_nLevel)
    {
        NrUnitInfo unitInfo = NrTSingleton<TableUnitInfo>.Instance.Get(a_nUnitKind, a_nLevel, NrUnitInfoType.PVP);
        if (unitInfo == null)
        {
            NDebug.LogError("unitInfo is null - kind : {0}", a_nUnitKind);
            return string.Empty;
        }

        string sValueProperty = string.Empty;
        string[] param = unitInfo.attack_param.Split('/');
        // An empty first entry or one equal to "0" means the unit has no parameters, and an empty
        // string is returned before any entry is split.
        if (param.Length == 0 || param[0] == string.Empty || param[0] == "0")
            return string.Empty;

        for (int i = 0; i < param.Length; i++)
        {
            string[] s = param[i].Split('-');
            if (s[0] == "ALLY_BUILDING_REPAIR")
                sValueProperty = s[3];
        }

        return sValueProperty;
    }

    /// <summary>
    /// Same parsing as GetStatBuildingRepair, but it looks for the ALLY_BUILDING_FAST entry.
    /// </summary>
    private string GetStatBuildingFast(int a_nUnitKind, int a_nLevel)
    {
        NrUnitInfo unitInfo = NrTSingleton<TableUnitInfo>.Instance.Get(a_nUnitKind, a_nLevel, NrUnitInfoType.PVP);
        if (unitInfo == null)
        {
            NDebug.LogError("unitInfo is null - kind : {0}", a_nUnitKind);
            return string.Empty;
        }

        string sValueProperty = string.Empty;
        string[] param = unitInfo.attack_param.Split('/');
        if (param.Length == 0 || param[0] == string.Empty || param[0] == "0")
            return string.Empty;

        for (int i = 0; i < param.Length; i++)
        {
            string[] s = param[i].Split('-');
            if (s[0] == "ALLY_BUILDING_FAST")
                sValueProperty = s[3];
        }

        return sValueProperty;
    }

    /// <summary>
    /// Shows AttackRangeMin with two decimals, the lower bound that GetStatRange's AttackRangeMax
    /// pairs with.
    /// </summary>
    private string GetStatMinRange(int a_nUnitKind, int a_nLevel)
    {
        NrUnitInfo unitInfo = NrTSingleton<TableUnitInfo>.Instance.Get(a_nUnitKind, a_nLevel, NrUnitInfoType.PVP);
        if (unitInfo == null)
        {
            NDebug.LogError("unitInfo is null - kind : {0}", a_nUnitKind);
            return string.Empty;
        }

        string sValueProperty = string.Format("{0:F2}", unitInfo.AttackRangeMin);
        return sValueProperty;
    }
    #endregion
}
