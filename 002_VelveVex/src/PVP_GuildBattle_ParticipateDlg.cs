/*
 * Shows which guild members take part in guild battles. Open sends a join-user list request for
 * the player's own guild. The public Set_Data and Set_Label_ParticipateCnt fill the list and the
 * count label; nothing in this class calls them. Set_Data sorts members by MMR from highest to
 * lowest, numbers them from 1 and replaces the grid rows. OpenInitialize binds the grid to an
 * empty list and the hidden row template set up in BindUIControls.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Net.Mime;
using ScrollGrid;
using PROTOCOL.COMMON;
using PROTOCOL.GAME;
using ValtaNix;

public class PVP_GuildBattle_ParticipateDlg : UIForm
{
    //-----------------------------------
    // Class : PVP_GuildBattle_ParticipateDlg
    // Summary : "길드" > "길드연습전" > "참여인원" 버튼 클릭 후 나타나는 UI
    //-----------------------------------

    ScrollGrid.CustomGrid Grid_Participate;
    GameObject Grid_Root_Participate;

    UIButton Btn_OK;
    UILabel Label_ParticipateCnt;
    
    public PVP_GuildBattle_ParticipateDlg()
	{
    }
    
    public override void BindUIControls()
    {
        Transform Trans_Count = NkUtil.GetChildNoRecursive(UIObject.transform, "Join_Count");
        BindControl(Trans_Count, ref Label_ParticipateCnt, "Label_Count");

        Transform _Trans_OKButton = NkUtil.GetChildNoRecursive(UIObject.transform, "Win");
        BindControl(_Trans_OKButton, ref Btn_OK, "CloseButton");       

        Transform _Trans_DragPanel = NkUtil.GetChildNoRecursive(UIObject.transform, "DragPanel");
        Transform _Trans_Grid = NkUtil.GetChildNoRecursive(_Trans_DragPanel, "GWParticipantGrid");
        Grid_Participate = _Trans_Grid.gameObject.GetComponent<CustomGrid>();
        // The PVP_GuildWar_ParticipantMember child is the grid's row template. It gets the
        // CGF_PVP_GuildBattle_ParticipateDlg component and stays hidden itself.
        Grid_Root_Participate = NkUtil.GetChildNoRecursive(_Trans_Grid, "PVP_GuildWar_ParticipantMember").gameObject;
        Grid_Root_Participate.AddComponent<CGF_PVP_GuildBattle_ParticipateDlg>();
        Grid_Root_Participate.SetActive(false);
    }


    public override void BindUIEvents()
    {
        BindEvent(Btn_OK, OnClick_Close);
    }

    public override void Open()
    {
        base.Open();

        // 참여 유저 정보 요청
        Send_GS_PVP_GUILDBATTLE_JOINUSER_LIST_GET_REQ();
    }

    //----------------------------------------------------------------------
    // Function					:   Send_GS_PVP_GUILDBATTLE_JOINUSER_LIST_GET_REQ
    // Explain					:   참여유저 정보 요청
    //----------------------------------------------------------------------
    public void Send_GS_PVP_GUILDBATTLE_JOINUSER_LIST_GET_REQ()
    {        
        long guildID = NrTSingleton<NewGuildManager>.Instance.GetGuildID();        
        // A guild ID of zero or less counts as not being in a guild. A system message is shown and
        // no packet is sent, so the grid keeps its empty initial list.
        if (guildID <= 0)
        {
            // 길드에 가입되어 있지 않습니다.
            GlobalFunc.SetSystemMessageTextKey("interface", 2023);
            return;
        }

        GS_PVP_GUILDBATTLE_JOINUSER_LIST_GET_REQ packet = new GS_PVP_GUILDBATTLE_JOINUSER_LIST_GET_REQ();
        packet.i64GuildID = guildID;

        PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_PVP_GUILDBATTLE_JOINUSER_LIST_GET_REQ, packet);
    }

    public void OnClick_Close()
    {
        Close();
    }

    public override void OpenInitialize()
    {
        base.OpenInitialize();

        List<object> List = new List<object>();

        Grid_Participate.Init(List, Grid_Root_Participate);
    }

    public void Set_Label_ParticipateCnt( int a_nParticipateCnt, int a_nGuildMemberCnt)
    {
        string strParticipate = NTextManager.Instance.GetText("interface", 1960);

        // For example, 12 participants out of 30 members give the looked-up text followed by " 12
        // / 30".
        Label_ParticipateCnt.text = string.Format("{0} {1} / {2}", strParticipate, a_nParticipateCnt, a_nGuildMemberCnt);
    }
    
    public void Set_Data( List<PVP_GUILDBATTLE_JOINUSER_INFO> a_listData )
    {
        // An empty list only shows a system message; the existing grid rows are left unchanged.
        if (a_listData.Count <= 0)
        {
            GlobalFunc.SetSystemMessageTextKey("notify", 199);

            return;
        }

        // The sort happens in place, so the caller's list is reordered too.
        a_listData.Sort(Sort_MMR);

        List<object> list = new List<object>();

        for (int i = 0; i < a_listData.Count; ++i)
        {
            // Each entry's i32Index is overwritten with its 1-based rank after sorting, so the
            // highest-MMR entry gets 1.
            a_listData[i].i32Index = i + 1;

            list.Add(a_listData[i]);
        }

        // The old rows are cleared, then the new ones are inserted at the recounted end, which
        // replaces the grid contents.
        Grid_Participate.RemoveRange(0, Grid_Participate._dataManager._TotalDataCount);
        Grid_Participate.InsertRange(Grid_Participate._dataManager._TotalDataCount, list);
    }


    //----------------------------------------------------------------------
    // Function					: Sort_MMR
    // Explain					: 참여인원 정보 MMR 내림차순 정렬
    // return					: int
    //----------------------------------------------------------------------
    public int Sort_MMR(PVP_GUILDBATTLE_JOINUSER_INFO info1, PVP_GUILDBATTLE_JOINUSER_INFO info2)
    {
        // This returns -1 when info1 has the higher MMR, so that entry sorts first: 1500 against
        // 1200 puts the 1500 entry ahead. Equal MMR returns 0. List.Sort does not keep the
        // original order of ties, but tied entries still receive consecutive indices.
        if (info1.i32MMR > info2.i32MMR)
            return -1;

        if (info1.i32MMR == info2.i32MMR)
            return 0;

        return 1;
    }
}
