/*
 * Shows a PvP room's four player slots, each with a name, a team, five ping bars and a disconnect
 * mark. In battle type 4 each slot also shows a kill count and an eliminated marker.
 * BindUIControls builds the slot UIs from the "Slot_Num0" to "Slot_Num3" objects. Init sets the
 * default bar colour and kill-count visibility, and Open fills names and teams before the first
 * refresh. Update_UI refreshes ping and kill counts at most once every 3000 ticks, with bar
 * visibility and colours taken from TablePvpPingInfo.
 */
using UnityEngine;
using System.Collections.Generic;
using PROTOCOL;
using PROTOCOL.COMMON;

public class PVP_PingUIDlg : UIForm {

    /// <summary>
    /// Bound controls for one player slot; Sprite_Ping holds the five bars in the order
    /// Sprite_ping1 to Sprite_ping5.
    /// </summary>
    public class PingUserInfoUI
    {
        public Transform Trans_Root;
        public Transform Trans_Eliminated;
        public Transform Trans_Disconnect;
        public UILabel  Label_UserName;
        public UILabel Label_Team;
        public UISprite[] Sprite_Ping = new UISprite[5];

        public Transform Trans_KillCount;
        public UILabel Label_KillCount;

        public PingUserInfoUI()
        {
            for (int i = 0; i < 5; ++i)
                Sprite_Ping[i] = null;            
        }

        /// <summary>
        /// Shows or hides the root according to the argument.
        /// </summary>
        public void Acitve_Root(bool IsActive)
        {
            Trans_Root.gameObject.SetActive(IsActive);
        }

        public void Active_Eliminated(bool IsGameOver)
        {
            Trans_Eliminated.gameObject.SetActive(IsGameOver);
        }

        public void Active_Disconnect(bool IsDisconnect)
        {
            Trans_Disconnect.gameObject.SetActive(IsDisconnect);
        }

        public void Set_UserName(char[] a_cNickName)
        {
            Label_UserName.text = TKString.NEWString(a_cNickName);
        }

        public void Set_KillCount(int a_nKillCount)
        {
            Label_KillCount.text = string.Format("{0}", a_nKillCount);
        }

        public void Set_TeamID(int a_nTID)
        {
            Label_Team.text = string.Format("{0}", a_nTID);
        }
    }    

    UIButton Btn_Close;
    
    /// <summary>
    /// Tick of the last refresh. It starts at 0, so the first Update_UI refreshes once the tick
    /// exceeds 3000.
    /// </summary>
    long Last_Tick;

    PingUserInfoUI[] pingUserInfoUI = new PingUserInfoUI[4];        
    
    public override void BindUIControls()
    {
        Transform transWin = NkUtil.GetChildNoRecursive(UIObject.transform, "Win");
        BindControl<UIButton>(transWin, ref Btn_Close, "CloseButton");

        for (int i = 0; i < 4; ++i)
        {
            string strName = string.Format("Slot_Num{0}", i);
            Transform transRoot = NkUtil.GetChildNoRecursive(UIObject.transform, strName);            
            pingUserInfoUI[i] = SetControl_PingUI(transRoot);
        }
    }    

    /// <summary>
    /// Builds one slot from its root by binding the name label, the "ping" group with its
    /// disconnect sprite and five bars, the kill-count label and the team label.
    /// </summary>
    PingUserInfoUI SetControl_PingUI(Transform TransRoot)
    {
        PingUserInfoUI pingUserInfoUI = new PingUserInfoUI();
        pingUserInfoUI.Trans_Root = TransRoot;
        pingUserInfoUI.Trans_Eliminated = NkUtil.GetChildNoRecursive(TransRoot, "Eliminated");

        BindControl<UILabel>(TransRoot, ref pingUserInfoUI.Label_UserName, "Label_Name");

        //Ping
        Transform transPingInfo = NkUtil.GetChildNoRecursive(TransRoot, "ping");
        pingUserInfoUI.Trans_Disconnect = NkUtil.GetChildNoRecursive(transPingInfo, "Sprite_disconnected");
        for (int i = 0; i < 5; i++)
        {
            string strName = string.Format("Sprite_ping{0}", i+1);
            BindControl<UISprite>(transPingInfo, ref pingUserInfoUI.Sprite_Ping[i], strName);
        }

        //KillCount
        pingUserInfoUI.Trans_KillCount = NkUtil.GetChildNoRecursive(TransRoot, "KillCount");        
        BindControl<UILabel>(pingUserInfoUI.Trans_KillCount, ref pingUserInfoUI.Label_KillCount, "Label_GuideCondition");

        //TeamID
        Transform transTeam = NkUtil.GetChildNoRecursive(TransRoot, "Team");
        BindControl<UILabel>(transTeam, ref pingUserInfoUI.Label_Team, "Label_TeamName");
        return pingUserInfoUI;
    }
    
    public override void BindUIEvents()
    {
        BindEvent(Btn_Close, Close);        
    }

    public override void Init()
    {
        Init_PingColor();
        Init_KillCount();
    }

    public override void Open()
    {
        base.Open();
        Set_BasicUI();
        Update_UI();
    }


    /// <summary>
    /// Runs only for battle type 4 with a live battle room. For each player in the room it finds
    /// the room slot by UID and sets its eliminated marker and total kills. Players with no slot
    /// (index -1) are skipped.
    /// </summary>
    void Set_KillCountUI()
    {
        if (NrTSingleton<CPvproom>.Instance.BattleType != 4)
            return;
        
        if (null == SimBattleStage.battleRoom)
            return;

        List<long> PlayerUID = SimBattleStage.battleRoom.GetPlayerIdList();
        for (int i = 0; i < PlayerUID.Count; ++i)
        {
            Simulator.BattlePlayer bp = SimBattleStage.battleRoom.GetPlayer(PlayerUID[i]);
            if (null == bp)
            {
                NDebug.LogError("BattlePlayer is null");
            }
            else 
            {
                int nKillCount = bp.GetTotalKillUnit();
                int index = NrTSingleton<CPvproom>.Instance.GetUserSlotIndex(PlayerUID[i]);
                if (index == -1)
                    continue;
                NDebug.LogError("Index : {0}",index);
                pingUserInfoUI[index].Active_Eliminated(bp.GameOver);
                pingUserInfoUI[index].Set_KillCount(nKillCount);                
            }
        }
    }

    //최초 정보 갱신
    public void Set_BasicUI()
    {
        for (byte i = 0; i < 4; ++i)
        {
            PVP_USER_INFO userInfo = NrTSingleton<CPvproom>.Instance.GetUserInfo(i);
            if (userInfo.UID == 0)
            {
                pingUserInfoUI[i].Acitve_Root(false);
            }
            else
            {
                pingUserInfoUI[i].Acitve_Root(true);
                pingUserInfoUI[i].Set_UserName(userInfo.NickName);
                pingUserInfoUI[i].Set_TeamID(userInfo.Team);
            }
        }
    }
    
    /// <summary>
    /// Outside battle type 4 the kill counters are hidden. Otherwise they are shown and reset to 0.
    /// </summary>
    void Init_KillCount()
    {
        if (NrTSingleton<CPvproom>.Instance.BattleType != 4)
        {
            for (int i = 0; i < 4; ++i)
            {
                pingUserInfoUI[i].Trans_KillCount.gameObject.SetActive(false);
            }
            return;
        }

        for (int i = 0; i < 4; ++i)
        {
            pingUserInfoUI[i].Trans_KillCount.gameObject.SetActive(true);
            pingUserInfoUI[i].Set_KillCount(0);
        }
    }

    /// <summary>
    /// Paints every bar of every slot with colour entry 1 from the ping table. Channels are stored
    /// as 0–255 and divided by 255, e.g. R = 255 becomes 1.0.
    /// </summary>
    void Init_PingColor()
    {
        BaseTable.PvpPingColorInfo Info = NrTSingleton<BaseTable.TablePvpPingInfo>.Instance.GetColorInfo(1);
        if (null == Info)
        {
            NDebug.LogError("PvpPingColorInfo is null");
            return;
        }
        Color DefColor = new Color(Info.R / 255.0f, Info.G / 255.0f, Info.B / 255.0f, Info.A / 255.0f);

         for (int i = 0; i < 4; i++)
         {
             for (int j = 0; j < 5; j++)
             {
                 pingUserInfoUI[i].Sprite_Ping[j].color =  DefColor;
             }
         }
    }

    /// <summary>
    /// Throttles the refresh: ping and kill counts update only when more than 3000 ticks have
    /// passed since the last refresh, so calling this often is cheap.
    /// </summary>
    public void Update_UI()
    {
        long tick = PublicMethod.GetTick();
        if (tick - Last_Tick > 3000)
        {
            Last_Tick = PublicMethod.GetTick();
            for (int i = 0; i < 4; i++)
            {                
                Set_PingUI(i, NrTSingleton<CPvproom>.Instance.GetBattleRoomPing(i));
            }            
            Set_KillCountUI();
        }
    }    

    /// <summary>
    /// Maps a slot's ping to a table entry. A pingkind of 6 or more shows the disconnect mark. Each
    /// of the five bars is hidden when its colorvalue is 0 and is otherwise shown in that colour
    /// entry's colour. If a colour entry is missing, that bar is left as it was.
    /// </summary>
    void Set_PingUI(int index, int a_nPing)
    {
        BaseTable.NrPvpPingInfo pingInfo = NrTSingleton<BaseTable.TablePvpPingInfo>.Instance.GetFromPing(a_nPing);
        if (null == pingInfo)
        {
            NDebug.LogError("NrPvpPingInfo is null");
            return;
        }
        
        bool bActiveisconnect = (pingInfo.pingkind >= 6) ? true : false;

        pingUserInfoUI[index].Active_Disconnect(bActiveisconnect);

        for (int i = 0; i < 5; i++)
        {
            if (pingInfo.colorvalue[i] == 0)
            {
                pingUserInfoUI[index].Sprite_Ping[i].gameObject.SetActive(false);
            }
            else
            {
                BaseTable.PvpPingColorInfo Info = NrTSingleton<BaseTable.TablePvpPingInfo>.Instance.GetColorInfo(pingInfo.colorvalue[i]);
                if (null == Info)
                {
                    NDebug.LogError("PvpPingColorInfo is null");
                }
                else
                {
                    pingUserInfoUI[index].Sprite_Ping[i].gameObject.SetActive(true);
                    Color color = new Color(Info.R / 255.0f, Info.G / 255.0f, Info.B / 255.0f, Info.A / 255.0f);             
                    pingUserInfoUI[index].Sprite_Ping[i].color = color;
                }
            }            
        }
    }

}
