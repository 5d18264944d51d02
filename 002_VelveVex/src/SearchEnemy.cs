/*
 * Starts an enemy search for a simulated attack after a chain of confirmations. OnSearchEnemy
 * works out the search cost from the palace level, then shows a warning naming the highest-level
 * wounded general, if there is one. Confirming that warning leads to the guard-time step, which
 * asks for confirmation only while guard time remains. DeleSearchEnmey is the last step: it
 * receives the cost as a string and rechecks capacity, cost, guard state and unit count. Only then
 * does it mark the battle as a simulation and send the search request.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using PROTOCOL;
using PROTOCOL.GAME;
using Teldetec.Framework.Stage;
using BaseTable;

public class SearchEnemy : NrTSingleton<SearchEnemy>
{
    // 공격 비용
    long m_lCost;
    /// <summary>
    /// True while the territory's GuardTime is nonzero; set in OnSearchEnemy and read by the
    /// guard-time step.
    /// </summary>
    bool IsRemainGuardTime;
    string m_strContents = string.Empty;
    private SearchEnemy() { }

    public void OnSearchEnemy( GameObject sender )
    {
        AudioManager.Instance.PlayUI(MainCameraController.FollowTarget, "ETC/vox_battle_start_v01(1)", AudioManager.ePlayType.NONE);

        NrSearchCostInfo cost = NrTSingleton<TableSearchCostInfo>.Instance.Get(NrTSingleton<CTerritory>.Instance.GetPalaceLevel());
        if (cost == null)
        {
            return;
        }

        // The rice cost is used when nonzero, otherwise the tree cost; DeleSearchEnmey repeats
        // this same choice.
        if (0 != cost.REQUIRERICE)
        {
            m_lCost = cost.REQUIRERICE;
        }
        else
        {
            m_lCost = cost.REQUIRETREE;
        }

        int generalKind_Wound = Get_Wound_GeneralKind();
        IsRemainGuardTime = !(0 == NrTSingleton<CTerritory>.Instance.GuardTime);

        if (0 != generalKind_Wound)
        {
            Show_Messagebox_Wound(true, generalKind_Wound);
        }
        else
        {
            Show_Messagebox_GuardTime(m_strContents, m_lCost);
        }
    }

    int Get_Wound_GeneralKind()
    {
        NrTSingleton<OwnedGenerals>.Instance.refresh();
        List<int> generals = NrTSingleton<OwnedGenerals>.Instance.get_owned_general_kinds();

        List<CTerritoryUnitGroup> listWoundUnit = new List<CTerritoryUnitGroup>();

        if (generals.Count <= 0)
        {
            return 0;
        }

        for (int i = 0; i < generals.Count; ++i)
        {
            CTerritoryUnitGroup ugUnit = NrTSingleton<CTerritory>.Instance.GetUnitGroup(generals[i]);

            // A general counts as wounded while its treatment completion time is above zero.
            if (0 < ugUnit.GetTreatmentCompleteSec())
            {
                listWoundUnit.Add(ugUnit);
            }
        }

        // Sorting puts the highest level first, so that general's kind is returned, and 0 means no
        // wounded general. List.Sort is not stable, so which of several equal-level generals wins
        // is not fixed.
        listWoundUnit.Sort(Sort_UnitLevel);

        if (0 < listWoundUnit.Count)
        {
            return listWoundUnit[0].kind;
        }
        else
        {
            return 0;
        }
    }

    /// <summary>
    /// Orders by level, highest first: levels 5 and 3 compare as -1, putting 5 ahead of 3.
    /// </summary>
    int Sort_UnitLevel(CTerritoryUnitGroup a_ugUnitGroup1, CTerritoryUnitGroup a_ugUnitGroup2)
    {
        if (a_ugUnitGroup1.level == a_ugUnitGroup2.level)
        {
            return 0;
        }
        else if (a_ugUnitGroup1.level > a_ugUnitGroup2.level)
        {
            return -1;
        }
        else
        {
            return 1;
        }
    }

    // 다음 공격 명령 하면 출진불가 부상자가 있습니다. 출진 하시겠습니까? ( 예 / 아니오 )
    void Show_Messagebox_Wound(bool a_bIsShow, int a_nWound_GeneralKind)
    {
        if (false == a_bIsShow)
        {
            return;
        }

        NrUnitInfo kind = NrTSingleton<TableUnitInfo>.Instance.Get(a_nWound_GeneralKind, NrUnitInfoType.NrUnitInfoType_NONE);
        string outputTextConvert = null;
        string outputText = ValtaNix.NTextManager.Instance.GetText("interface", 114);
        // The interface text's param placeholder is replaced with the wounded unit's name.
        NrTSingleton<CTextParser>.Instance.ReplaceParam(ref outputTextConvert, outputText, "param", kind.Name);

        // SearchEnemy_Wound is given as the callback and moves on to the guard-time step.
        NrTSingleton<MessageBox>.Instance.SetMessage(MessageBox.Type.MESSAGEBOX_TYPE1, SearchEnemy_Wound, null, ValtaNix.NTextManager.Instance.GetText("Interface",  "1560", string.Empty), outputTextConvert);
    }

    // 공격 가능 시간이 {0} 남았습니다.
    void Show_Messagebox_GuardTime(string a_strContents, long a_lCost)
    {
        if (true == IsRemainGuardTime)
        {
            string strSource = ValtaNix.NTextManager.Instance.GetText("System", "285", string.Empty); //공격 가능 시간이 {param} 남았습니다.
            string convertParam = string.Empty;
            // The remaining time shown is GuardTime minus the current server time.
            NrTSingleton<CTextParser>.Instance.ReplaceParam(ref convertParam, strSource, "param", PublicMethod.ConvertTimeShortString(NrTSingleton<CTerritory>.Instance.GuardTime - PublicMethod.GetServerCurTime(), true));
            a_strContents = convertParam;

            // The cost string is passed along for DeleSearchEnmey, the same value the
            // no-guard-time path below passes to it directly.
            NrTSingleton<MessageBox>.Instance.SetMessage(MessageBox.Type.MESSAGEBOX_TYPE1, DeleSearchEnmey, null, ValtaNix.NTextManager.Instance.GetText("System",  "14", string.Empty), a_strContents, a_lCost.ToString());
        }
        else
        {
            DeleSearchEnmey(a_lCost.ToString());
        }
    }

    void SearchEnemy_Wound(string userdata)
    {
        // 가드타임 메세지 출력
        Show_Messagebox_GuardTime(m_strContents, m_lCost);
    }

    void DeleSearchEnmey(string userdata)
    {
        //출진가능 병력
        int nMoveableGeneralCount_Final = NrTSingleton<CTerritory>.Instance.GetTotalUnitCapacity(GameDef.eSOLIDER_TYPE.SHIP);
        // At least 20 of the army's capacity is needed to go on a raid.
        if (20 > nMoveableGeneralCount_Final)
        {
            string strMoveCount = ValtaNix.NTextManager.Instance.GetText("System", "105", string.Empty); // 출진가능병력이 {param}명 이상 이어야 합니다.
            string strConvertMoveCount = string.Empty;
            // The threshold 20 is passed separately here, so it must change together with the
            // check above.
            NrTSingleton<CTextParser>.Instance.ReplaceParam(ref strConvertMoveCount, strMoveCount, "param", 20);
            GlobalFunc.SetSystemMessage(strConvertMoveCount, GameDef.eSYSTEM_MESSAGE_TYPE.ERROR);
            return;
        }

        NrSearchCostInfo cost = NrTSingleton<TableSearchCostInfo>.Instance.Get(NrTSingleton<CTerritory>.Instance.GetPalaceLevel());
        if (cost == null)
        {
            return;
        }

        long lCost = 0;
        if (0 != cost.REQUIRERICE)
            lCost = cost.REQUIRERICE;
        else
            lCost = cost.REQUIRETREE;

        // The cost is recomputed from the current palace level and must equal the one carried in
        // userdata. If the level changed while a box was open, the search stops with an error.
        if (lCost != Convert.ToInt64(userdata))
        {
            GlobalFunc.SetSystemMessage(ValtaNix.NTextManager.Instance.GetText("System",  "283", string.Empty), GameDef.eSYSTEM_MESSAGE_TYPE.ERROR);
            return;
        }

        // 가드타임간에는 출정 할 수 없다
        if (false == NrTSingleton<CTerritory>.Instance.CanFindEnemy())
        {
            GlobalFunc.SetSystemMessage(ValtaNix.NTextManager.Instance.GetText("System",  "284", string.Empty), GameDef.eSYSTEM_MESSAGE_TYPE.ERROR);
            return;
        }

        // 군주 0명은 출정 할 수 없다
        if (0 == NrTSingleton<CTerritory>.Instance.GetTotalUnitCount())
        {
            GlobalFunc.SetSystemMessage( ValtaNix.NTextManager.Instance.GetText("System", 267), GameDef.eSYSTEM_MESSAGE_TYPE.ERROR);
            return;
        }
        //공격  &  시뮬실행..
        NrTSingleton<CTerritory>.Instance.IsSimulatorBattle = true;
        
        // IsSimulatorBattle is set before the request goes out, and the request asks for a
        // SIMULATOR_ATTACK search.
        GS_PLUNDER_TARGET_SEARCH_REQ packet = new GS_PLUNDER_TARGET_SEARCH_REQ();
        packet.Type = (byte)PlunderType.SIMULATOR_ATTACK;

        SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_PLUNDER_TARGET_SEARCH_REQ, packet);
    }
}
