/*
 * Holds the client's copy of the select-box list sent by the server, sends the requests to open a
 * box or delete the list, and applies the server's reply to the list. InsertRangeBoxList fills the
 * list. Send_GS_SELECTBOX_REWARD_SET_REQ asks for the box at a clicked slot. RewardGet then swaps
 * the server's chosen box into that slot, marks it taken and refreshes SelectBoxDlg if it is open.
 * The list and the current cost are shared state, and both are cleared by DelBoxList.
 */
using UnityEngine;
using System.Collections.Generic;

public class SelectBoxManager : MonoBehaviourSingleTon<SelectBoxManager> {

    /// <summary>
    /// Cost last reported by RewardGet; reset to 0 by DelBoxList.
    /// </summary>
    private int m_i32Cost_Cur;
    private List<PROTOCOL.COMMON.SELECT_BOX_INFO> m_SelectBoxList = new List<PROTOCOL.COMMON.SELECT_BOX_INFO>();

    public SelectBoxManager()
    {
    }

    // 서버에서 받은 정보 클라로 등록
    public void InsertRangeBoxList(List<PROTOCOL.COMMON.SELECT_BOX_INFO> infolist)
    {
        // Clearing first makes this a full replacement. The inserted entries are the same objects
        // as those in infolist, not copies.
        m_SelectBoxList.Clear();
        m_SelectBoxList.InsertRange(0, infolist);

        for(int i = 0; i < m_SelectBoxList.Count; ++i)
        {
            DEBUG_LOG("InsertRangeBoxList KIND : {0} DESTROYPERCENT : {1} ISGET : {2} VALUE : {3} LEVEL : {4}", 
                TKString.NEWString(m_SelectBoxList[i].szBoxType), m_SelectBoxList[i].i32DestroyPercent, m_SelectBoxList[i].byIsGet, m_SelectBoxList[i].i32RewardValue, m_SelectBoxList[i].i32ItemLevel);
        }
    }

    // 클릭해서 정보를 알아와서 저장
    public void RewardGet(int i32ClientBoxIDX, long i64BoxID, int i32RewardValue, int i32Cost, int i32UnitExp_Vip)
    {
        // Only indexes past the end are rejected here; nothing is changed for them.
        if (i32ClientBoxIDX >= m_SelectBoxList.Count) return;

        SetCostCur(i32Cost);
        // The server's box is found by ID and its data swapped into the clicked slot. If the ID is
        // not found, GetIDX gives 0, so slot 0 is used. Example: click slot 2, server box at index
        // 5, and slots 2 and 5 exchange data.
        int i32IDX = GetIDX(i64BoxID);

        ReplaceInfo(i32ClientBoxIDX, i32IDX);

        // These fields are set after the swap on purpose. ReplaceInfo also moves byIsGet and
        // i32RewardValue, so setting them earlier would carry them to the other slot.
        m_SelectBoxList[i32ClientBoxIDX].byIsGet = 1;
        m_SelectBoxList[i32ClientBoxIDX].i32RewardValue = i32RewardValue;
        m_SelectBoxList[i32ClientBoxIDX].i32UnitExp_VipBonus = i32UnitExp_Vip;

        // The dialog is only refreshed if it is already open; RewardGet does not open it.
        SelectBoxDlg _slectboxdlg = UIFormManager.Instance.FindUIForm<SelectBoxDlg>(SelectBoxDlg.FORM_NAME);
        if (_slectboxdlg != null)
        {
            _slectboxdlg.RewardGet();
        }
    }

    // 선택한 상자 정보 얻어오기
    public PROTOCOL.COMMON.SELECT_BOX_INFO GetInfo(int i32IDX)
    {
        // Returns null for an index past the end instead of throwing.
        if (i32IDX >= m_SelectBoxList.Count) return null;

        return m_SelectBoxList[i32IDX];
    }

    // 선택한 상자와 서버 상자와 대조 
    int GetIDX(long i64BoxID)
    {
        // Linear search; the first slot with a matching ID wins.
        for (int i = 0; i < m_SelectBoxList.Count; ++i)
        {
            if (m_SelectBoxList[i].i64BoxID == i64BoxID)
                return i;
        }

        return 0;
    }

    // 상자의 정보 교체
    void ReplaceInfo(int i32Temp, int i32Dest)
    {
        // Swaps eight fields between two slots through a temporary object. i32UnitExp_VipBonus is
        // not swapped and stays in its slot. The slot objects keep their identity, so references
        // from GetInfo or GetBoxList see the new data. Equal indexes leave the slot unchanged.
        PROTOCOL.COMMON.SELECT_BOX_INFO info = new PROTOCOL.COMMON.SELECT_BOX_INFO();
        info.i64BoxID = m_SelectBoxList[i32Temp].i64BoxID;
        info.szBoxType = m_SelectBoxList[i32Temp].szBoxType;
        info.i32DestroyPercent = m_SelectBoxList[i32Temp].i32DestroyPercent;
        info.byIsGet = m_SelectBoxList[i32Temp].byIsGet;
        info.i32RewardValue = m_SelectBoxList[i32Temp].i32RewardValue;
        info.i32ItemKind = m_SelectBoxList[i32Temp].i32ItemKind;
        info.i32ItemLevel = m_SelectBoxList[i32Temp].i32ItemLevel;
        info.i32BoxGroup = m_SelectBoxList[i32Temp].i32BoxGroup;


        m_SelectBoxList[i32Temp].i64BoxID = m_SelectBoxList[i32Dest].i64BoxID;
        m_SelectBoxList[i32Temp].szBoxType = m_SelectBoxList[i32Dest].szBoxType;
        m_SelectBoxList[i32Temp].i32DestroyPercent = m_SelectBoxList[i32Dest].i32DestroyPercent;
        m_SelectBoxList[i32Temp].byIsGet = m_SelectBoxList[i32Dest].byIsGet;
        m_SelectBoxList[i32Temp].i32RewardValue = m_SelectBoxList[i32Dest].i32RewardValue;
        m_SelectBoxList[i32Temp].i32ItemKind = m_SelectBoxList[i32Dest].i32ItemKind;
        m_SelectBoxList[i32Temp].i32ItemLevel = m_SelectBoxList[i32Dest].i32ItemLevel;
        m_SelectBoxList[i32Temp].i32BoxGroup = m_SelectBoxList[i32Dest].i32BoxGroup;


        m_SelectBoxList[i32Dest].i64BoxID = info.i64BoxID;
        m_SelectBoxList[i32Dest].szBoxType = info.szBoxType;
        m_SelectBoxList[i32Dest].i32DestroyPercent = info.i32DestroyPercent;
        m_SelectBoxList[i32Dest].byIsGet = info.byIsGet;
        m_SelectBoxList[i32Dest].i32RewardValue = info.i32RewardValue;
        m_SelectBoxList[i32Dest].i32ItemKind = info.i32ItemKind;
        m_SelectBoxList[i32Dest].i32ItemLevel = info.i32ItemLevel;
        m_SelectBoxList[i32Dest].i32BoxGroup = info.i32BoxGroup;
    }

    public void DelBoxList()
    {
        m_SelectBoxList.Clear();
        m_i32Cost_Cur = 0;

        DEBUG_LOG("DelBoxList");
    }

    public bool GetBoxCheck(string strBoxType)
    {
        for (int i = 0; i < m_SelectBoxList.Count; ++i)
        {
            // Compares the converted szBoxType string, so the match is exact and case-sensitive.
            if (TKString.NEWString(m_SelectBoxList[i].szBoxType) == strBoxType)
                return true;
        }

        return false;
    }

    public List<PROTOCOL.COMMON.SELECT_BOX_INFO> GetBoxList()
    {
        // Returns the live list, not a copy; changes made through it affect this manager.
        return m_SelectBoxList;
    }

    public int GetPickUpCnt()
    {
        int i32Count = 0;
       
        for(int i = 0; i < m_SelectBoxList.Count; ++i)
        {
            // Counts only slots whose byIsGet is exactly 1.
            if (m_SelectBoxList[i].byIsGet == 1)
                i32Count++;
        }

        return i32Count;
    }

    public int GetCostCur()
    {
        return m_i32Cost_Cur;
    }
    public void SetCostCur(int i32Cost_Cur)
    {
        m_i32Cost_Cur = i32Cost_Cur;
    }

    //--------------------------------------------------
    //		Send Packet
    //--------------------------------------------------

    public void Send_GS_SELECTBOX_LIST_DEL_REQ()
    {
        PROTOCOL.GAME.GS_SELECTBOX_LIST_DEL_REQ _REQ = new PROTOCOL.GAME.GS_SELECTBOX_LIST_DEL_REQ();
        PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_SELECTBOX_LIST_DEL_REQ, _REQ);
    }

    public void Send_GS_SELECTBOX_REWARD_SET_REQ(int i32BoxKind)
    {
        // Nothing is sent for a slot past the end or one already taken.
        if (m_SelectBoxList.Count <= i32BoxKind) return;
        if (m_SelectBoxList[i32BoxKind].byIsGet == 1)
        {
            return;
        }

        PROTOCOL.GAME.GS_SELECTBOX_REWARD_SET_REQ _REQ = new PROTOCOL.GAME.GS_SELECTBOX_REWARD_SET_REQ();
        _REQ.i32DestroyPercent = m_SelectBoxList[i32BoxKind].i32DestroyPercent;
        // The slot index goes in i32ClientBoxIDX, together with that slot's destroy percent.
        _REQ.i32ClientBoxIDX = i32BoxKind;
        PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_SELECTBOX_REWARD_SET_REQ, _REQ);
    }

    public void SelectBoxCheck()
    {
        // The dialog is opened only when a list is held; InitializeUI runs once the form is
        // returned.
        if (m_SelectBoxList.Count == 0) return;

        SelectBoxDlg _selectdlg = UIFormManager.Instance.OpenUIForm<SelectBoxDlg>(SelectBoxDlg.FORM_NAME, TsLoadRequest.LoadType.None, "UI Root (2D)");
        if (_selectdlg != null)
        {
            _selectdlg.InitializeUI();
        }
    }

    //--------------------------------------------------
    //		LOG
    //--------------------------------------------------
    void DEBUG_LOG(string strLOG, params object[] args)
    {
    }
}
