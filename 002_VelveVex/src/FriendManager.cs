/*
 * Keeps the client's friend and recommended-friend lists as the game server sends them, sorts
 * them, and refreshes the friend dialogs when those are open. Server replies come in through
 * InsertFriendList, InsertRecommandFriendList, AddFriendList, DeleteFriendList and FriendAccept.
 * Some of these also pass the new state to the UI, to the analytics friend count, or to both.
 * Confirmed friends and pending entries share one list and are told apart only by IsFriend on the
 * grade. The Get methods filter that list into fresh lists, and the Send methods only build and
 * send request packets.
 */
using System.Collections.Generic;
using PROTOCOL;
using UnityEngine;

public class FriendManager : MonoBehaviourSingleTon<FriendManager>
{
    /// <summary>
    /// The same value goes out in Send_GS_FRIEND_LIST_GET_REQ and comes back as InsertFriendList's
    /// i32Type, where TypeProgress uses it to pick which dialog to refresh.
    /// </summary>
    public enum eListGetType
    {
        LGT_NONE,
        LGT_FRIEND_UI_OPEN,
        LGT_FRIEND_INVITE,
        LGT_MAX,
    }

    /// <summary>
    /// Stored in FRIEND_INFO.i32Grade; IsFriend treats any value above FGT_NONE (0) as a friend, so
    /// both FGT_NEW (1) and FGT_NORMAL (2) count.
    /// </summary>
    public enum eFriendGradeType
    {
        FGT_NONE,
        FGT_NEW,
        FGT_NORMAL,
        FGT_MAX,
    }

    /// <summary>
    /// Holds confirmed friends and pending requests together, and is re-sorted by FriendListSort
    /// after every bulk replace or add.
    /// </summary>
    private List<PROTOCOL.COMMON.FRIEND_INFO> m_FriendList = new List<PROTOCOL.COMMON.FRIEND_INFO>();
    private List<PROTOCOL.COMMON.FRIEND_INFO> m_RecommandFriendList = new List<PROTOCOL.COMMON.FRIEND_INFO>();

    public void InsertFriendList(List<PROTOCOL.COMMON.FRIEND_INFO> InfoList, int i32Type)
    {
        // Replaces the list instead of merging into it, so entries missing from the reply
        // disappear; the list is sorted before any dialog reads it.
        m_FriendList.Clear();
        m_FriendList.InsertRange(0, InfoList);
        FriendListSort(m_FriendList);

        TypeProgress(i32Type);
        FiveRocksFriendCountUpdate();
    }

    public void InsertRecommandFriendList(List<PROTOCOL.COMMON.FRIEND_INFO> InfoList)
    {
        m_RecommandFriendList.Clear();
        m_RecommandFriendList.InsertRange(0, InfoList);
        FriendListSort(m_RecommandFriendList);

        // A refresh of the recommendations also resets the dialog's waiting list, because both
        // views depend on the stored lists.
        FriendDlg dlg = UIFormManager.Instance.FindUIForm<FriendDlg>(FriendDlg.FORM_NAME);
        if (dlg != null)
        {
            dlg.ResetRecommandList();
            dlg.ResetWaitingList();
        }
    }

    private void TypeProgress(int i32Type)
    {
        // Any value other than the two handled cases, LGT_NONE included, skips the UI refresh; the
        // list has already been stored either way.
        eListGetType eType = (eListGetType)i32Type;

        switch (eType)
        {
            case eListGetType.LGT_FRIEND_UI_OPEN:
                {
                    FriendDlg dlg = UIFormManager.Instance.FindUIForm<FriendDlg>(FriendDlg.FORM_NAME);
                    if (dlg != null)
                    {
                        dlg.ResetFriendList();
                    }
                }
                break;
            case eListGetType.LGT_FRIEND_INVITE:
                {
                    PVP_PartyInviteDlg pvpInviteDlg = UIFormManager.Instance.FindUIForm<PVP_PartyInviteDlg>(PVP_PartyInviteDlg.FORM_NAME);
                    // The invite dialog is refreshed only while it is visible, whereas the friend
                    // dialog is refreshed whenever it exists.
                    if (pvpInviteDlg != null && pvpInviteDlg.Visible)
                    {
                        pvpInviteDlg.Set_FriendList();
                    }
                }
                break;
        }
    }

    public void AddFriendList(PROTOCOL.COMMON.FRIEND_INFO info, int i32Result)
    {
        string strSystemMessage = string.Empty;
        string sMessage = string.Empty;

        // A result of 0 adds the friend; each listed negative result only picks a text-table
        // message, and any other value leaves sMessage empty, so no message is shown.
        switch (i32Result)
        {
            case 0:
                // Appends the entry and re-sorts the whole list, so the entry's position follows
                // activity and logout time, not the order it arrived in.
                m_FriendList.Add(info);
                FriendListSort(m_FriendList);

                FriendDlg addWaitingDlg = UIFormManager.Instance.FindUIForm<FriendDlg>(FriendDlg.FORM_NAME);
                if (addWaitingDlg != null)
                {
                    // Places the new entry at the end of the dialog's waiting list, using the
                    // current count as its index, and removes it from the recommendations by UID.
                    addWaitingDlg.CreateWaitingFriendContentsPrefab(info, addWaitingDlg.GetWaitingFriendGameObjectListCount());
                    addWaitingDlg.DelRecommendFriendGameObjectList(info.i64FriendUID);
                }
                strSystemMessage = NrTSingleton<ValtaNix.NTextManager>.Instance.GetText("Interface", 2663);
                // Substitutes the converted nickname for the "param" placeholder of the fetched
                // text.
                NrTSingleton<CTextParser>.Instance.ReplaceParam(ref sMessage, strSystemMessage, "param", TKString.NEWString(info.szNickName));
                FiveRocksFriendCountUpdate();
                break;
            case -1:
                sMessage = NrTSingleton<ValtaNix.NTextManager>.Instance.GetText("Interface", 2669);
                break;
            case -2:
                sMessage = NrTSingleton<ValtaNix.NTextManager>.Instance.GetText("Interface", 2669);
                break;
            case -3 :
                sMessage = NrTSingleton<ValtaNix.NTextManager>.Instance.GetText("Interface", 2661);
                break;
            case -4 :
                sMessage = NrTSingleton<ValtaNix.NTextManager>.Instance.GetText("Interface", 2673);
                break;
            case -5 :
                sMessage = NrTSingleton<ValtaNix.NTextManager>.Instance.GetText("Interface", 2673);
                break;
        }

        if (!string.IsNullOrEmpty(sMessage))
        {
            GlobalFunc.SetSystemMessage(sMessage, GameDef.eSYSTEM_MESSAGE_TYPE.YES_OR_NO, 0);
        }
    }

    private void FriendListSort(List<PROTOCOL.COMMON.FRIEND_INFO> list)
    {
        int iSortResult = 0;
        int iActiveCompare = 0;

        // Sorts in descending order: a higher byActive comes first, and on a tie a larger
        // i64LogOutTime comes first. For example, (active 0, logout 500), (1, 100) and (1, 300)
        // end up as (1, 300), (1, 100), (0, 500). The two captured locals are overwritten on every
        // comparison and carry nothing between them. List.Sort is not stable, so entries that are
        // equal on both keys may swap places.
        list.Sort((tTemp, tDest) =>
        {
            iActiveCompare = tDest.byActive.CompareTo(tTemp.byActive);

            if(iActiveCompare == 0)
            {
                iSortResult = tDest.i64LogOutTime.CompareTo(tTemp.i64LogOutTime);
            }
            else
            {
                iSortResult = iActiveCompare;
            }
            return iSortResult;
        });
    }

    public void DeleteFriendList(long i64FriendUID)
    {
        // Works only on the first entry with a matching UID. The dialog is told while that entry
        // is still in the list, and it receives whether the entry counted as a friend along with
        // its UID.
        for (int iLoop = 0; iLoop < m_FriendList.Count; iLoop++)
        {
            if (m_FriendList[iLoop].i64FriendUID == i64FriendUID)
            {
                FriendDlg deleteFrindDlg = UIFormManager.Instance.FindUIForm<FriendDlg>(FriendDlg.FORM_NAME);
                if (deleteFrindDlg != null)
                {
                    deleteFrindDlg.DeleteFriend(IsFriend(m_FriendList[iLoop].i32Grade), m_FriendList[iLoop].i64FriendUID);
                }
                // Removing the entry and breaking straight away means the loop never reads the
                // indices that shift after the removal.
                m_FriendList.Remove(m_FriendList[iLoop]);
                GlobalFunc.SetSystemMessage(NrTSingleton<ValtaNix.NTextManager>.Instance.GetText("Interface", 2665), GameDef.eSYSTEM_MESSAGE_TYPE.YES_OR_NO, 0);
                break;
            }
        }
    }

    public void FriendAccept(long i64FriendUID, int i32Result)
    {
        string sMessage = string.Empty;
        switch (i32Result)
        {
            // On success, every entry with the UID is set to grade 1 (FGT_NEW), which IsFriend
            // already counts as a friend. There is no break, so duplicate UIDs are all updated and
            // each one is passed to the dialog.
            case 0:
                for (int iLoop = 0; iLoop < m_FriendList.Count; iLoop++)
                {
                    if (m_FriendList[iLoop].i64FriendUID == i64FriendUID)
                    {
                        m_FriendList[iLoop].i32Grade = 1;
                        FriendDlg acceptFrindDlg = UIFormManager.Instance.FindUIForm<FriendDlg>(FriendDlg.FORM_NAME);
                        if (acceptFrindDlg != null)
                        {
                            acceptFrindDlg.AcceptFriend(m_FriendList[iLoop]);
                        }
                    }
                }

                break;
            case -1:
                sMessage = NrTSingleton<ValtaNix.NTextManager>.Instance.GetText("Interface", 2676);
                break;
            case -2:
                sMessage = NrTSingleton<ValtaNix.NTextManager>.Instance.GetText("Interface", 2669);
                break;
            case -3:
                sMessage = NrTSingleton<ValtaNix.NTextManager>.Instance.GetText("Interface", 2667);
                break;
            case -4 :
                sMessage = NrTSingleton<ValtaNix.NTextManager>.Instance.GetText("Interface", 2661);
                break;
        }

        if (!string.IsNullOrEmpty(sMessage))
        {
            GlobalFunc.SetSystemMessage(sMessage, GameDef.eSYSTEM_MESSAGE_TYPE.YES_OR_NO, 0);
        }
    }

    /// <summary>
    /// Each Get method builds a new list, so callers can change that list without touching the
    /// stored one. The FRIEND_INFO elements are shared references, however, as the in-place grade
    /// writes elsewhere in this class show.
    /// </summary>
    public List<PROTOCOL.COMMON.FRIEND_INFO> GetApplicationList()
    {
        List<PROTOCOL.COMMON.FRIEND_INFO> List = new List<PROTOCOL.COMMON.FRIEND_INFO>();
        for (int i32Loop = 0; i32Loop < m_FriendList.Count; i32Loop++)
        {
            // Pending entries whose i8Application is 1. With GetReceiveList (value 0), these split
            // the pending entries by flag, while GetWaitingList returns every pending entry
            // whatever its flag.
            if (m_FriendList[i32Loop].i8Application == 1 && !IsFriend(m_FriendList[i32Loop].i32Grade))
            {
                List.Add(m_FriendList[i32Loop]);
            }
        }
        return List;
    }

    public List<PROTOCOL.COMMON.FRIEND_INFO> GetReceiveList()
    {
        List<PROTOCOL.COMMON.FRIEND_INFO> List = new List<PROTOCOL.COMMON.FRIEND_INFO>();
        for (int i32Loop = 0; i32Loop < m_FriendList.Count; i32Loop++)
        {
            if (m_FriendList[i32Loop].i8Application == 0 && !IsFriend(m_FriendList[i32Loop].i32Grade))
            {
                List.Add(m_FriendList[i32Loop]);
            }
        }
        return List;
    }

    public List<PROTOCOL.COMMON.FRIEND_INFO> GetWaitingList()
    {
        List<PROTOCOL.COMMON.FRIEND_INFO> List = new List<PROTOCOL.COMMON.FRIEND_INFO>();
        for (int i32Loop = 0; i32Loop < m_FriendList.Count; i32Loop++)
        {
            if (!IsFriend(m_FriendList[i32Loop].i32Grade))
            {
                List.Add(m_FriendList[i32Loop]);
            }
        }
        return List;
    }

    public List<PROTOCOL.COMMON.FRIEND_INFO> GetRecommandList()
    {
        // Returns a shallow copy of the whole recommendation list, with no filtering.
        List<PROTOCOL.COMMON.FRIEND_INFO> List = new List<PROTOCOL.COMMON.FRIEND_INFO>();
        for(int i32Loop = 0; i32Loop < m_RecommandFriendList.Count; i32Loop++)
        {
            List.Add(m_RecommandFriendList[i32Loop]);
        }
        return List;
    }

    public List<PROTOCOL.COMMON.FRIEND_INFO> GetFriendList()
    {
        List<PROTOCOL.COMMON.FRIEND_INFO> List = new List<PROTOCOL.COMMON.FRIEND_INFO>();
        for (int i32Loop = 0; i32Loop < m_FriendList.Count; i32Loop++)
        {
            if (IsFriend(m_FriendList[i32Loop].i32Grade))
            {
                List.Add(m_FriendList[i32Loop]);
            }
        }
        return List;
    }

    public List<PROTOCOL.COMMON.FRIEND_INFO> GetOnConnectedFriendList()
    {
        List<PROTOCOL.COMMON.FRIEND_INFO> List = new List<PROTOCOL.COMMON.FRIEND_INFO>();
        for (int i32Loop = 0; i32Loop < m_FriendList.Count; i32Loop++)
        {
            if (true == IsFriend(m_FriendList[i32Loop].i32Grade))
            {
                // Only friends whose byActive is exactly 1 are included; any other value counts as
                // not connected.
                if(m_FriendList[i32Loop].byActive == 1)
                {
                    List.Add(m_FriendList[i32Loop]);
                }
            }
        }
        return List;
    }

    /// <summary>
    /// Changes the grade only locally, with no packet sent and no re-sort, and updates every entry
    /// that has the UID.
    /// </summary>
    public void SetFriendGrade(long i64FrinedUID ,int i32Grade)
    {
        for(int iLoop = 0; iLoop < m_FriendList.Count; iLoop++)
        {
            if(m_FriendList[iLoop].i64FriendUID == i64FrinedUID)
            {
                m_FriendList[iLoop].i32Grade = i32Grade;
            }
        }
    }

    /// <summary>
    /// Sends one request per FGT_NEW entry asking for FGT_NORMAL, keeping that entry's application
    /// flag; the local grades are not changed here.
    /// </summary>
    public void NewFriendChangeGrade()
    {
        for (int iLoop = 0; iLoop < m_FriendList.Count; iLoop++)
        {
            if (m_FriendList[iLoop].i32Grade == (int)eFriendGradeType.FGT_NEW)
            {
                Send_GS_FRIEND_GRADE_SET_REQ(m_FriendList[iLoop].i64FriendUID,m_FriendList[iLoop].i8Application, (int)eFriendGradeType.FGT_NORMAL);
            }
        }
    }

    /// <summary>
    /// Reports only entries with a grade above zero. GetFriendList always returns a new list, so
    /// the null check always passes.
    /// </summary>
    private void FiveRocksFriendCountUpdate()
    {
        List<PROTOCOL.COMMON.FRIEND_INFO> List = GetFriendList();
        if (List != null)
        {
            FiveRocksEventManager.Instance.SetUserFriendCount(List.Count);
        }
    }

    public bool IsFriend(int i32Grade)
    {
        // A grade of 0 or below, including any negative value, counts as pending rather than a
        // friend.
        return i32Grade > (int)eFriendGradeType.FGT_NONE;
    }

    #region Send
    /// <summary>
    /// Each sender fills one request packet and hands it to SendPacket; none of them touches the
    /// local lists.
    /// </summary>
    public void Send_GS_FRIEND_APPLICATION_SET_REQ(long i64TargetUID)
    {
        PROTOCOL.GAME.GS_FRIEND_APPLICATION_SET_REQ kPacket = new PROTOCOL.GAME.GS_FRIEND_APPLICATION_SET_REQ();
        kPacket.i64TargetUID = i64TargetUID;
        PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_FRIEND_APPLICATION_SET_REQ, kPacket);
    }

    public void Send_GS_FRIEND_REJECT_REQ(long i64TargetUID)
    {
        PROTOCOL.GAME.GS_FRIEND_REJECT_REQ kPacket = new PROTOCOL.GAME.GS_FRIEND_REJECT_REQ();
        kPacket.i64TargetUID = i64TargetUID;
        PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_FRIEND_REJECT_REQ, kPacket);
    }

    public void Send_GS_FRIEND_ACCEPT_REQ(long i64TargetUID)
    {
        PROTOCOL.GAME.GS_FRIEND_ACCEPT_REQ kPacket = new PROTOCOL.GAME.GS_FRIEND_ACCEPT_REQ();
        kPacket.i64TargetUID = i64TargetUID;
        PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_FRIEND_ACCEPT_REQ, kPacket);
    }

    public void Send_GS_FRIEND_LIST_GET_REQ(FriendManager.eListGetType eType)
    {
        PROTOCOL.GAME.GS_FRIEND_LIST_GET_REQ kPacket = new PROTOCOL.GAME.GS_FRIEND_LIST_GET_REQ();
        kPacket.i32Type = (int)eType;
        PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_FRIEND_LIST_GET_REQ, kPacket);
    }

    public void Send_GS_FRIEND_USER_SEARCH_REQ(string strName)
    {
        PROTOCOL.GAME.GS_FRIEND_USER_SEARCH_REQ kPacket = new PROTOCOL.GAME.GS_FRIEND_USER_SEARCH_REQ();
        // The name is copied into the packet's szNickName field through TKString.StringChar rather
        // than assigned directly.
        TKString.StringChar(strName, ref kPacket.szNickName);
        PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_FRIEND_USER_SEARCH_REQ, kPacket);
    }

    public void Send_GS_FRIEND_RECOMMAND_LIST_GET_REQ()
    {
        PROTOCOL.GAME.GS_FRIEND_RECOMMAND_LIST_GET_REQ kPacket = new PROTOCOL.GAME.GS_FRIEND_RECOMMAND_LIST_GET_REQ();
        PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_FRIEND_RECOMMAND_LIST_GET_REQ, kPacket);
    }

    /// <summary>
    /// Called only from NewFriendChangeGrade within this class.
    /// </summary>
    private void Send_GS_FRIEND_GRADE_SET_REQ(long i64FriendUID, byte byApplication ,int i32Grade)
    {
        PROTOCOL.GAME.GS_FRIEND_GRADE_SET_REQ kPacket = new PROTOCOL.GAME.GS_FRIEND_GRADE_SET_REQ();
        kPacket.i64FriendUID = i64FriendUID;
        kPacket.i32Grade = i32Grade;
        kPacket.byApplication = byApplication;
        PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_FRIEND_GRADE_SET_REQ, kPacket);
    }
    #endregion
}
