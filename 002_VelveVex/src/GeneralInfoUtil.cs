/*
 * Reads unit, experience, magic and rune tables and the territory and user singletons to build the
 * stat labels and values for a general's info panel, to answer experience questions, and to send
 * level-up and formation packets. The stat getters choose the PVP or normal table row by battle
 * type, take the level of an owned general or else the palace level, and write their text through
 * one shared StringBuilder. The formation methods edit the user's seven-entry UserGeneralTableSlot
 * array so a kind sits in at most one slot, then send the whole array and its matching types to
 * the server. The Lobby reference stored by SetLobby lets slot changes redraw the lobby's general
 * list, and only while the current scene is the lobby. SetUnitFullImage loads a unit's full-size
 * atlas into a sprite and replaces any talk effect under a given parent object.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using BaseTable;
using ValtaNix;
using Teldetec.Framework.Stage;
using Teldetec.Framework;
using PROTOCOL.GAME;
using PROTOCOL;

////////////////////////////////////////////////////////////////////////////////////////////
/// <summary>
/// 유닛 정보 Utill
//////////////////////////////////////////////////////////////////////////////////////////////
public class GeneralInfoUtil : NrTSingleton<GeneralInfoUtil>
{
    //////////////////////////////////////////////////////////////////////////
    // Member attributes
    //////////////////////////////////////////////////////////////////////////
    Lobby lobby = null; // Lobby Class.
    /// <summary>
    /// Shared scratch buffer for the stat getters; each getter sets Length to 0 before formatting
    /// and copies the text out with ToString, so the buffer is reused on every call and the
    /// returned strings do not depend on it afterwards.
    /// </summary>
    System.Text.StringBuilder _sbTemp = new System.Text.StringBuilder();
    
    //////////////////////////////////////////////////////////////////////////
    // constructor
    //////////////////////////////////////////////////////////////////////////
    GeneralInfoUtil()
    {

    }
    
    ////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// 함수명 : 초기화
    /// 함수기능 : 역할 초기화
    /// </summary>
    ////////////////////////////////////////////////////////////////////////
    public bool Initialize()
    {

        // Does no work and always reports success.
        return true;
    }

    ////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// 함수명 : SetLobby
    /// </summary>
    ////////////////////////////////////////////////////////////////////////
    public void SetLobby(Lobby _lobby)
    {
        // Stored so that AddGeneralInUserTable and InitGeneral can ask the lobby to rebuild its
        // general list; while this is null both of them skip the refresh.
        lobby = _lobby;
    }

    ////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// 함수명 : LvUpExploit
    /// </summary>
    ////////////////////////////////////////////////////////////////////////
    public void LvUpExploit(int unitKind)
    {
        // The level-free lookup is only used to check that the kind exists and to read DISPOSABLE;
        // the level itself comes from the territory below.
        NrUnitInfo info = NrTSingleton<TableUnitInfo>.Instance.Get(unitKind, NrUnitInfoType.NEVICE);
        if (info == null)
            return;

        // With zero or negative exploit the user sees a notice and no request is sent.
        if (0 >= NrTSingleton<CUser>.Instance.Exploit)
        {
            string strSysMsg = NTextManager.Instance.GetText("Notify", "359");
            GlobalFunc.SetSystemMessage(strSysMsg, GameDef.eSYSTEM_MESSAGE_TYPE.DLG_MSG_OK, 0);
            return;
        }

        bool bPass = false;
        int nLv = 0;
        int nMaxLv = 0;

        // Only units whose DISPOSABLE is zero or less can level up, and only below the table's max
        // level; for example level 9 of max 10 passes, while level 10 of max 10 or any disposable
        // unit leaves bPass false.
        if (0 >= info.DISPOSABLE)
        {
            nLv = NrTSingleton<CTerritory>.Instance.GetUnitLevel(unitKind);
            nMaxLv = NrTSingleton<TableUnitInfo>.Instance.GetMaxLevel(unitKind, NrUnitInfoType.NEVICE);
            bPass = (nLv < nMaxLv) ? true : false;
        }
        
        if (bPass == false)
            return;

        GS_GENERAL_UPGRADE_REQ sPakcet = new GS_GENERAL_UPGRADE_REQ();
        sPakcet.generalkind = unitKind;
        // The amount sent is capped by GetNeedExploit at the user's current exploit, so the
        // request never asks for more than the user holds.
        sPakcet.exploit = GetNeedExploit(unitKind);
        PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_GENERAL_UPGRADE_REQ, sPakcet);
    }
    
    ////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// 함수명 : GetExpInfo
    /// </summary>
    ////////////////////////////////////////////////////////////////////////
    public void GetExpInfo(int unitKind, ref long expCur, ref long expMax, ref long beforeExpMax)
    {
        // When the unit group or its table row is missing the method returns early and leaves all
        // three ref values as the caller set them.
        CTerritoryUnitGroup unitGroup = NrTSingleton<CTerritory>.Instance.GetUnitGroup(unitKind);
        if (unitGroup == null)
            return;

        int nLv = unitGroup.level;
        NrUnitInfo info = NrTSingleton<TableUnitInfo>.Instance.Get(unitKind, nLv, NrUnitInfoType.NEVICE);
        if (info == null)
            return;

        // expMax is the table total for the current level, and beforeExpMax is the total for the
        // level before it, which callers can use as the lower bound of the current level's bar.
        expCur = unitGroup.exp;
        expMax = NrTSingleton<TableGeneralExp>.Instance.GetExp(nLv);

        beforeExpMax = 0;
        // Level 1 has no previous level, so beforeExpMax stays 0; at level 3 it becomes GetExp(2).
        if (1 < nLv)
            beforeExpMax = NrTSingleton<TableGeneralExp>.Instance.GetExp(nLv - 1);
    }

    ////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// 함수명 : GetNeedExploit
    /// </summary>
    ////////////////////////////////////////////////////////////////////////
    public int GetNeedExploit(int unitKind)
    {
        long expCur = 0;
        long expMax = 0;
        long beforeExpMax = 0;
        // If GetExpInfo returns early these stay 0, so need is 0 and the result is 0 unless the
        // user's exploit is below zero.
        GetExpInfo(unitKind, ref expCur, ref expMax, ref beforeExpMax);

        long need = expMax - expCur;
        // Returns the smaller of remaining experience and current exploit; with expMax 500, expCur
        // 320 and exploit 100, need is 180 and the result is 100, while with exploit 300 it is
        // 180. The cast to int assumes the chosen value fits in 32 bits.
        int exploit = (int)((need > NrTSingleton<CUser>.Instance.Exploit) ? NrTSingleton<CUser>.Instance.Exploit : need);
        return exploit;
    }

    ////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// 함수명 : GetStatAttackPower
    /// </summary>
    ////////////////////////////////////////////////////////////////////////
    public void GetStatAttackPower(GameDef.eBattleType battleType, int unitKind, out string title, out string value)
    {
        // PVP battles read the PVP table row and the PVP rune attribute; every other battle type
        // uses the normal row and attribute.
        NrUnitInfoType infoType = NrUnitInfoType.NEVICE;
        GameDef.eRUNEATB statType = GameDef.eRUNEATB.ATB_HERO_ATTACK;
        if (battleType == GameDef.eBattleType.PVP)
        {
            infoType = NrUnitInfoType.PVP;
            statType = GameDef.eRUNEATB.ATB_HERO_ATTACK_PVP;
        }

        int charKind = unitKind;

        bool existGeneral = NrTSingleton<CTerritory>.Instance.existGeneral(charKind);
        // A general the territory owns uses its own level; any other kind is looked up at the
        // palace level.
        int charLevel = (existGeneral == true) ? NrTSingleton<CTerritory>.Instance.GetUnitLevel(charKind) : NrTSingleton<CTerritory>.Instance.GetPalaceLevel();

        NrUnitInfo charLv_1 = NrTSingleton<TableUnitInfo>.Instance.Get(charKind, charLevel, infoType);
        // The rune total is the bonus from the user's runes for this kind, shown after the table
        // value.
        float value_atk_Att = NrTSingleton<MyInfoManager>.Instance.GetTotalRuneStatVal(unitKind, statType, NrRuneDetailInfo.eRUNE_OPTION.ATTACK);

        string who = ValtaNix.NTextManager.Instance.GetText("Interface", "8");

        // With no rune bonus only the base value is shown; otherwise it is appended in brackets,
        // for example base 1234 and bonus 56 give "1,234 (+56)" under a culture that groups with
        // commas, and N0 rounds a fractional float bonus to a whole number.
        if (value_atk_Att == 0)
        {
            _sbTemp.Length = 0;
            _sbTemp.AppendFormat("{0:N0}", charLv_1.AttackPower);
            value = _sbTemp.ToString();
        }
        else
        {
            _sbTemp.Length = 0;
            _sbTemp.AppendFormat("{0:N0} (+{1:N0})", charLv_1.AttackPower, value_atk_Att);
            value = _sbTemp.ToString();
        }

        title = who;
    }

    ////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// 함수명 : GetStatHp
    /// </summary>
    ////////////////////////////////////////////////////////////////////////
    public void GetStatHp(GameDef.eBattleType battleType, int unitKind, out string title, out string value)
    {
        NrUnitInfoType infoType = NrUnitInfoType.NEVICE;
        // Chooses the table row and rune attribute by battle type in the same way as
        // GetStatAttackPower, but reads the rune HP option.
        GameDef.eRUNEATB statType = GameDef.eRUNEATB.ATB_HERO_ATTACK;
        if (battleType == GameDef.eBattleType.PVP)
        {
            infoType = NrUnitInfoType.PVP;
            statType = GameDef.eRUNEATB.ATB_HERO_ATTACK_PVP;
        }

        int charKind = unitKind;

        bool existGeneral = NrTSingleton<CTerritory>.Instance.existGeneral(charKind);
        int charLevel = (existGeneral == true) ? NrTSingleton<CTerritory>.Instance.GetUnitLevel(charKind) : NrTSingleton<CTerritory>.Instance.GetPalaceLevel();

        NrUnitInfo charLv_1 = NrTSingleton<TableUnitInfo>.Instance.Get(charKind, charLevel, infoType);
        // The rune bonus is cast to int, so any fraction is dropped before formatting.
        int value_atk_HP = (int)NrTSingleton<MyInfoManager>.Instance.GetTotalRuneStatVal(unitKind, statType, NrRuneDetailInfo.eRUNE_OPTION.HP);

        string who = ValtaNix.NTextManager.Instance.GetText("Interface", "640");

        // Base HP alone when the bonus is 0, else base plus the bonus in brackets, as in "2,000
        // (+150)".
        if (value_atk_HP == 0)
        {
            _sbTemp.Length = 0;
            _sbTemp.AppendFormat("{0:N0}", charLv_1.HP);
            value = _sbTemp.ToString();
        }
        else
        {
            _sbTemp.Length = 0;
            _sbTemp.AppendFormat("{0:N0} (+{1:N0})", charLv_1.HP, value_atk_HP);
            value = _sbTemp.ToString();
        }

        title = who;
    }

    ////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// 함수명 : GetStatMagicLevel
    /// </summary>
    ////////////////////////////////////////////////////////////////////////
    public void GetStatMagicLevel(GameDef.eBattleType battleType, int unitKind, out string title, out string value)
    {
        NrUnitInfoType infoType = NrUnitInfoType.NEVICE;
        if (battleType == GameDef.eBattleType.PVP)
        {
            infoType = NrUnitInfoType.PVP;
        }

        int charKind = unitKind;

        bool existGeneral = NrTSingleton<CTerritory>.Instance.existGeneral(charKind);
        int charLevel = (existGeneral == true) ? NrTSingleton<CTerritory>.Instance.GetUnitLevel(charKind) : NrTSingleton<CTerritory>.Instance.GetPalaceLevel();

        NrUnitInfo charLv_1 = NrTSingleton<TableUnitInfo>.Instance.Get(charKind, charLevel, infoType);


        int level = 0;
        // Level stays 0 when the row has no positive GeneralSkill2 or the magic table has no entry
        // for it.
        if (charLv_1.GeneralSkill2 > 0)
        {
            // The magic entry is looked up with eBattleType.NONE whatever battle type was passed
            // in, so only the unit row, not the magic row, varies between PVP and normal.
            NrMagicInfo magicInfo = NrTSingleton<TableMagicInfo>.Instance.Get(charLv_1.GeneralSkill2, GameDef.eBattleType.NONE);
            if (magicInfo != null)
                level = magicInfo.MAGIC_LV;
        }

        string who = ValtaNix.NTextManager.Instance.GetText("Interface", "784");

        _sbTemp.Length = 0;
        _sbTemp.AppendFormat("{0:N0}", level);
        value = _sbTemp.ToString();

        title = who;

        return;
    }

    ////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// 함수명 : GetStatMagic
    /// </summary>
    ////////////////////////////////////////////////////////////////////////
    public void GetStatMagic(GameDef.eBattleType battleType, int unitKind, out string title, out string value)
    {
        NrUnitInfoType infoType = NrUnitInfoType.NEVICE;
        if (battleType == GameDef.eBattleType.PVP)
        {
            infoType = NrUnitInfoType.PVP;
        }

        int charKind = unitKind;

        bool existGeneral = NrTSingleton<CTerritory>.Instance.existGeneral(charKind);
        int charLevel = (existGeneral == true) ? NrTSingleton<CTerritory>.Instance.GetUnitLevel(charKind) : NrTSingleton<CTerritory>.Instance.GetPalaceLevel();

        NrUnitInfo charLv_1 = NrTSingleton<TableUnitInfo>.Instance.Get(charKind, charLevel, infoType);

        // Both outputs start empty, so a kind without magic data gets an empty value, and a kind
        // not in the list below gets an empty title.
        string who = "";
        value = "";


        if (charLv_1.GeneralSkill2 > 0)
        {
            NrMagicInfo magicInfo = NrTSingleton<TableMagicInfo>.Instance.Get(charLv_1.GeneralSkill2, GameDef.eBattleType.NONE);
            if (magicInfo != null)
            {
                // Values of 1000 and above get group separators, for example 1500 becomes "1,500",
                // while smaller values such as 850 are written as plain digits.
                if (magicInfo.SKILL_INFO >= 1000)
                    value = string.Format("{0:N0}", magicInfo.SKILL_INFO);
                else
                    value = string.Format("{0}", magicInfo.SKILL_INFO);
            }
        }

        // The title text key is chosen per unit kind, and several kinds share the same key; any
        // other kind keeps the empty title.
        if (charKind == 1021)		        who = ValtaNix.NTextManager.Instance.GetText("Interface", "1816");
        else if (charKind == 1014)	        who = ValtaNix.NTextManager.Instance.GetText("Interface", "1815");
        else if (charKind == 1013)	        who = ValtaNix.NTextManager.Instance.GetText("Interface", "1815");
        else if (charKind == 1011)	        who = ValtaNix.NTextManager.Instance.GetText("Interface", "1822");
        else if (charKind == 1015)		    who = ValtaNix.NTextManager.Instance.GetText("Interface", "1815");
        else if (charKind == 1012)	        who = ValtaNix.NTextManager.Instance.GetText("Interface", "1817");
        else if (unitKind == 1030)	        who = ValtaNix.NTextManager.Instance.GetText("Interface", "1815");
        else if (unitKind == 1033)	        who = ValtaNix.NTextManager.Instance.GetText("Interface", "1815");
        else if (unitKind == 1034)	        who = ValtaNix.NTextManager.Instance.GetText("Interface", "1817");
        else if (unitKind == 1035)	        who = ValtaNix.NTextManager.Instance.GetText("Interface", "1815");
        else if (unitKind == 1036)	        who = ValtaNix.NTextManager.Instance.GetText("Interface", "1815");
        else if (unitKind == 1037)	        who = ValtaNix.NTextManager.Instance.GetText("Interface", "3055");
        else if (unitKind == 1038)	        who = ValtaNix.NTextManager.Instance.GetText("Interface", "1815");

    	title = who;

        return;
    }

    ////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// 함수명 : GetStatRegistBind
    /// </summary>
    ////////////////////////////////////////////////////////////////////////
    public void GetStatRegistBind(GameDef.eBattleType battleType, int unitKind, out string title, out string value)
    {
        NrUnitInfoType infoType = NrUnitInfoType.NEVICE;
        if (battleType == GameDef.eBattleType.PVP)
        {
            infoType = NrUnitInfoType.PVP;
        }

        int charKind = unitKind;

        bool existGeneral = NrTSingleton<CTerritory>.Instance.existGeneral(charKind);
        int charLevel = (existGeneral == true) ? NrTSingleton<CTerritory>.Instance.GetUnitLevel(charKind) : NrTSingleton<CTerritory>.Instance.GetPalaceLevel();

        // The max level decides whether a next-level increase is shown.
        int charMaxLevel = NrTSingleton<TableUnitInfo>.Instance.GetMaxLevel(charKind, infoType);

        NrUnitInfo charLv_1 = NrTSingleton<TableUnitInfo>.Instance.Get(charKind, charLevel, infoType);
        // The next-level row is only read in the else branch below, which is reached only while
        // charLevel is below the max level.
        NrUnitInfo charLv_Up = NrTSingleton<TableUnitInfo>.Instance.Get(charKind, charLevel + 1, infoType);

        string who = ValtaNix.NTextManager.Instance.GetText("Interface", "1886");

        // At or above the max level only the current value is shown; below it the increase to the
        // next level follows, for example 20 at this level and 25 at the next gives "20 (+5)".
        if (charMaxLevel <= charLevel)
        {
            _sbTemp.Length = 0;
            _sbTemp.AppendFormat("{0:N0}", charLv_1.Regist_Bind);
            value = _sbTemp.ToString();
        }
        else
        {
            _sbTemp.Length = 0;
            _sbTemp.AppendFormat("{0:N0} (+{1:N0})", charLv_1.Regist_Bind, charLv_Up.Regist_Bind - charLv_1.Regist_Bind);
            value = _sbTemp.ToString();
        }

        title = who;
    }

    ////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// 함수명 : GetStatRegistFreeze
    /// </summary>
    ////////////////////////////////////////////////////////////////////////
    public void GetStatRegistFreeze(GameDef.eBattleType battleType, int unitKind, out string title, out string value)
    {
        NrUnitInfoType infoType = NrUnitInfoType.NEVICE;
        if (battleType == GameDef.eBattleType.PVP)
        {
            infoType = NrUnitInfoType.PVP;
        }

        int charKind = unitKind;

        bool existGeneral = NrTSingleton<CTerritory>.Instance.existGeneral(charKind);
        int charLevel = (existGeneral == true) ? NrTSingleton<CTerritory>.Instance.GetUnitLevel(charKind) : NrTSingleton<CTerritory>.Instance.GetPalaceLevel();

        // Same flow as GetStatRegistBind, applied to Regist_Freeze.
        int charMaxLevel = NrTSingleton<TableUnitInfo>.Instance.GetMaxLevel(charKind, infoType);

        NrUnitInfo charLv_1 = NrTSingleton<TableUnitInfo>.Instance.Get(charKind, charLevel, infoType);
        NrUnitInfo charLv_Up = NrTSingleton<TableUnitInfo>.Instance.Get(charKind, charLevel + 1, infoType);

        string who = ValtaNix.NTextManager.Instance.GetText("Interface", "1887");

        if (charMaxLevel <= charLevel)
        {
            _sbTemp.Length = 0;
            _sbTemp.AppendFormat("{0:N0}", charLv_1.Regist_Freeze);
            value = _sbTemp.ToString();
        }
        else
        {
            _sbTemp.Length = 0;
            // The bracketed number is the next-level value minus the current one, so a table where
            // the value falls shows a negative number after the plus sign, such as "(+-3)".
            _sbTemp.AppendFormat("{0:N0} (+{1:N0})", charLv_1.Regist_Freeze, charLv_Up.Regist_Freeze - charLv_1.Regist_Freeze);
            value = _sbTemp.ToString();
        }

        title = who;
    }

    ////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// 함수명 : AddEntryGeneralSlot
    /// </summary>
    ////////////////////////////////////////////////////////////////////////
    public void AddEntryGeneralSlot(int generalkind)
    {
        // Only kinds whose table row has Type 2 can be placed; a missing row or any other type
        // does nothing.
        NrUnitInfo ui = NrTSingleton<TableUnitInfo>.Instance.Get(generalkind);
        
        if (ui == null || ui.Type != 2)
            return;

        // Kinds of 0 or less are rejected because the slot array uses -1 to mark an empty slot.
        if (generalkind <= 0)
            return;

        // A negative result means no free slot, and the array is left unchanged.
        int emptySlot = NrTSingleton<CUser>.Instance.GetEmptyTableSlot();
        if (emptySlot < 0)
            return;

        // Logging here depends on HashLogWrite, unlike EntryUnitSlot, which always logs.
        if (NrTSingleton<CUser>.Instance.HashLogWrite)
        {
            string logStr = string.Format("[EntryUnitSlot] slot:{0} kind:{1}", emptySlot, generalkind);
            NDebug.Log(logStr);
        }

        // Clears any other slot already holding this kind so the kind ends up in exactly one slot;
        // the loop covers indices 0 to 6 and assumes the array has at least seven entries.
        for (int i = 0; i < 7; ++i)
        {
            if (emptySlot == i)
                continue;

            if (NrTSingleton<CUser>.Instance.UserGeneralTableSlot[i] == generalkind)
            {
                //원래 진형에 들어가있는것 빼주기..
                NrTSingleton<CUser>.Instance.UserGeneralTableSlot[i] = -1;
            }
        }

        // Only the local array changes here; no packet is sent, unlike EntryUnitSlot and
        // ChangeUnitSlot.
        NrTSingleton<CUser>.Instance.UserGeneralTableSlot[emptySlot] = generalkind;
    }

    ////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// 함수명 : EntryUnitSlot
    /// </summary>
    ////////////////////////////////////////////////////////////////////////
    public void EntryUnitSlot(int slotNum, int selectUnitKind)
    {
        string logStr = string.Format("[EntryUnitSlot] slot:{0} kind:{1}", slotNum, selectUnitKind);
        NDebug.Log(logStr);

        // A kind of 0 or less, such as -1 to clear a slot, skips the duplicate check, because
        // several slots may hold that value at once.
        if (selectUnitKind > 0)
        {
            for (int i = 0; i < 7; ++i)
            {
                if (slotNum == i)
                    continue;

                if (NrTSingleton<CUser>.Instance.UserGeneralTableSlot[i] == selectUnitKind)
                {
                    //원래 진형에 들어가있는것 빼주기..
                    NrTSingleton<CUser>.Instance.UserGeneralTableSlot[i] = -1;
                }
            }
        }

        // slotNum is written without a range check, so it must lie within the slot array.
        NrTSingleton<CUser>.Instance.UserGeneralTableSlot[slotNum] = selectUnitKind;

        // Each change sends the full seven-slot table, not only the slot that changed.
        SendGeneralTableSet();
    }


    ////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// 함수명 : ChangeUnitSlot
    /// </summary>
    ////////////////////////////////////////////////////////////////////////
    public void ChangeUnitSlot(int slotNum1, int slotNum2)
    {
        // This guard is required by the XOR swap below: XOR-ing a slot with itself would set it to
        // 0 and lose the kind.
        if (slotNum1 == slotNum2)
            return;

        int unitKind1 = NrTSingleton<CUser>.Instance.UserGeneralTableSlot[slotNum1];
        int unitKind2 = NrTSingleton<CUser>.Instance.UserGeneralTableSlot[slotNum2];

        string logStr = string.Format("[ChangeUnitSlot] slot1:{0} kind:{1} slot2:{2} kind:{3}", slotNum1, unitKind1, slotNum2, unitKind2);
        NDebug.Log(logStr);

        // XOR swap
        NrTSingleton<CUser>.Instance.UserGeneralTableSlot[slotNum1] ^= NrTSingleton<CUser>.Instance.UserGeneralTableSlot[slotNum2];
        // Traced with slot1 = 5 and slot2 = 9: slot1 becomes 5^9 = 12, slot2 becomes 9^12 = 5, and
        // slot1 becomes 12^5 = 9, so the two kinds trade places without a temporary.
        NrTSingleton<CUser>.Instance.UserGeneralTableSlot[slotNum2] ^= NrTSingleton<CUser>.Instance.UserGeneralTableSlot[slotNum1];
        NrTSingleton<CUser>.Instance.UserGeneralTableSlot[slotNum1] ^= NrTSingleton<CUser>.Instance.UserGeneralTableSlot[slotNum2];

        SendGeneralTableSet();
    }

    ////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// 함수명 : SendGeneralTableSet
    /// </summary>
    ////////////////////////////////////////////////////////////////////////
    public void SendGeneralTableSet()
    {
        string logStr = "[Send GS_USER_GENERAL_TABLE_SET_REQ] ";
        // The log string is built on every call, even when HashLogWrite is off and it is not
        // written.
        for (int i = 0; i < 7; ++i)
        {
            logStr += string.Format("{0} ", NrTSingleton<CUser>.Instance.UserGeneralTableSlot[i]);
        }
        if (NrTSingleton<CUser>.Instance.HashLogWrite)
            NDebug.Log(logStr);

        // The packet carries the user's UID and, for indices 0 to 6, each slot's kind with its
        // type from UserGeneralTableType at the same index.
        GS_USER_GENERAL_TABLE_SET_REQ pakcet = new GS_USER_GENERAL_TABLE_SET_REQ();
        pakcet.i64UID = NrTSingleton<CUser>.Instance.UID;
        for (int i = 0; i < 7; ++i)
        {
            pakcet.i32Slot[i] = NrTSingleton<CUser>.Instance.UserGeneralTableSlot[i];
            pakcet.i32Type[i] = NrTSingleton<CUser>.Instance.UserGeneralTableType[i];
        }

        PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_USER_GENERAL_TABLE_SET_REQ, pakcet);
    }

    ////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// 함수명 : GetLevelText
    /// </summary>
    ////////////////////////////////////////////////////////////////////////
    public string GetLevelText( int level )
    {
        // The text key is passed as a number, not as the string keys used elsewhere in this class.
        string templetStr = ValtaNix.NTextManager.Instance.GetText("interface", 2812);       // "Lv.{param}";

        string param = string.Empty;
        // The "param" placeholder in the template is filled with the level, and the result is
        // written into param, which is returned.
        NrTSingleton<CTextParser>.Instance.ReplaceParam(ref param, templetStr, "param", level);

        return param;
    }

    ////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// 함수명 : GetNationText
    /// </summary>
    ////////////////////////////////////////////////////////////////////////
    public string GetNationText(int kind)
    {
        // A kind with no PVP basic info logs an error and returns an empty string, so callers can
        // show the result without a null check.
        NrPvpUnitBasicInfo pvpUnitInfo = NrTSingleton<TablePvpUnitBasicInfo>.Instance.Get(kind);
        if (pvpUnitInfo == null)
        {
			NDebug.LogError(string.Format("[GetNationText] 해당 데이터를 지닌 유닛이 없습니다. kind :{0}",kind));
            return string.Empty; ;
        }

        // The nation text is looked up in the "pvp" text group by the key stored on the unit's
        // basic info.
        return ValtaNix.NTextManager.Instance.GetText("pvp", pvpUnitInfo.m_i32Text_Nation);   
    }


    ////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// 함수명 : AddGeneralInUserTable
    /// </summary>
    ////////////////////////////////////////////////////////////////////////
    public bool AddGeneralInUserTable(int generalkind)
    {
        NrUnitInfo ui = NrTSingleton<TableUnitInfo>.Instance.Get(generalkind);

        // Same type rule as AddEntryGeneralSlot: only rows with Type 2 are added, and false is
        // returned otherwise.
        if (ui == null || ui.Type != 2)
            return false;

        int emptySlot = NrTSingleton<CUser>.Instance.GetEmptyTableSlot();
        if (emptySlot < 0)
        {
            return false;
        }

        // The unit is added to the territory only if it is not already there, so calling this
        // again for an owned general does not add it twice.
        bool isGeneralSelected = NrTSingleton<CTerritory>.Instance.IsExistUnit(generalkind);
        
        if (!isGeneralSelected)
        {
            NrTSingleton<CTerritory>.Instance.AddUnit(generalkind, 1);
        }

        // EntryUnitSlot removes the kind from any other slot and sends the updated table, so
        // adding here reaches the server, while AddEntryGeneralSlot does not.
        EntryUnitSlot(emptySlot, generalkind);

        // The lobby list is rebuilt only in the lobby scene and only after SetLobby has stored a
        // lobby; in other scenes the slot data changes without a UI refresh.
        if (Scene.CurScene == Scene.Type.LOBBY && lobby != null)
        {
            lobby.InitGeneral();
        }

        return true;
    }
    
    ////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// 함수명 : InitGeneral
    /// </summary>
    ////////////////////////////////////////////////////////////////////////
    public void InitGeneral()
    {
        // Outside the lobby scene, or before SetLobby, this call does nothing.
        if (Scene.CurScene != Scene.Type.LOBBY) return;

        if (lobby != null)
        {
            lobby.InitGeneral();
        }
    }

    ////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// 함수명 : SetUnitFullImage
    /// </summary>
    ////////////////////////////////////////////////////////////////////////
    public void SetUnitFullImage(int unitKind, UISprite sprite, GameObject effectDm = null)
    {
        // A null sprite is logged and ignored before any table lookup or asset load.
        if (sprite == null)
        {
            NDebug.LogError("[SetUnitFullImage] sprite is null");
            return;
        }

        NrPvpUnitBasicInfo basicInfo = NrTSingleton<TablePvpUnitBasicInfo>.Instance.Get(unitKind);
        if (basicInfo == null)
        {
            NDebug.LogError("[SetUnitFullImage] 해당유닛의 pvpUnitBasicInfo 정보가 없습니다. Kind:{0}",unitKind);
            return;
        }

        // The stored image path is relative to ArtResources/UI; for a path "Hero/Knight" the
        // prefab loaded is "ArtResources/UI/Hero/Knight".
        string fullImgs = string.Format("ArtResources/UI/{0}", basicInfo.m_strFullImage);

        GameObject prefFullImage = TsLoaderManager.Instance.Load_Object(fullImgs.ToString(), TsLoadRequest.LoadType.None);
        if (null == prefFullImage)
        {
			NDebug.LogError(string.Format("[SetUnitFullImage] 해당 유닛의 아틀라스가 없습니다. kind:{0} atlas:{1}",unitKind,fullImgs));
            return;
        }

        // If the loaded prefab has no UIAtlas, the sprite is left unchanged and the method
        // continues to the effect handling.
        UIAtlas fullImage = prefFullImage.GetComponent<UIAtlas>();
        if (null != fullImage)
        {
            sprite.atlas = fullImage;
            // The sprite name is only the file name part of the stored path, so "Hero/Knight"
            // gives the sprite "Knight" inside the loaded atlas.
            fullImgs = string.Format("{0}", Path.GetFileName(basicInfo.m_strFullImage));
            sprite.spriteName = fullImgs.ToString();
        }

        // Effect handling happens only when a parent object is given; the sprite update above does
        // not depend on it.
        if (effectDm != null)
        {
            // An empty value or "0" both mean the unit has no talk effect.
            if (basicInfo.m_strQuestTalkEffect != string.Empty && basicInfo.m_strQuestTalkEffect != "0")
            {
                // Any talk effect already under the parent is removed first, so switching units
                // does not stack effects.
                InstantObject talkEffect = NkUtil.GetChild<InstantObject>(effectDm.transform);
                if (talkEffect != null)
                {
                    InstantObjectManager.Remove(talkEffect.prefName, talkEffect.gameObject);
                    talkEffect = null;
                }

                string talkEffectPrefebName = string.Format("Prefabs/Effects/{0}", basicInfo.m_strQuestTalkEffect);
                // The new effect is created from Prefabs/Effects under effectDm, starting at the
                // parent's world position.
                GameObject obj = InstantObjectManager.Make(talkEffectPrefebName, effectDm.transform.position, -1f, effectDm);
                if(null != obj)
                {
                    // The position is then reset to the parent's local origin and the scale set to
                    // 265 on each axis, so the effect sits centered on the parent at that size.
                    obj.transform.localPosition = Vector3.zero;
                    obj.transform.localScale = new Vector3(265f, 265f, 265f);
                }
            }
            else
            {
                // For a unit without an effect, any effect left over from the previous unit is
                // removed and nothing new is created.
                InstantObject talkEffect = NkUtil.GetChild<InstantObject>(effectDm.transform);
                if (talkEffect != null)
                {
                    InstantObjectManager.Remove(talkEffect.prefName, talkEffect.gameObject);
                    talkEffect = null;
                }
            }
        }
    }



}
