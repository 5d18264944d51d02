/*
 * Drives the on-screen controls for watching a PvP battle or replay. BindUIControls allocates the
 * slot arrays, finds child objects by name and binds them, and BindUIEvents then wires the
 * buttons, so binding must finish before events are bound. OpenInitialize clears the player
 * labels. Each Update refreshes the countdown, player stats, general portraits and the selected
 * building or general panel from SimBattleStage.battleRoom, TeamManager and the base tables.
 * SettingBuildingInfo and SettingUnitInfo share the selection fields, so at most one of the two
 * bottom-left panels is active. OnReplay_Start must supply the replay stage before the speed
 * button is used.
 */
using UnityEngine;
using System.Collections.Generic;
using Teldetec.Framework.Stage;
using Simulator;

public partial class PVP_ObserveMainDlg : UIForm
{
    /// <summary>
    /// Form name the form manager can use to find or open this dialog.
    /// </summary>
    public const string FORM_NAME = "pvp_specmode2";
    /// <summary>
    /// Set only by OnReplay_Start and read by OnClickSpeedUp; it stays null until a replay starts.
    /// </summary>
    PVP_SimReplayStage m_Replaystage;   

    /// <summary>
    /// TK_MAX is the team count (2) and sizes the per-team loops and arrays below.
    /// </summary>
    private enum eTeamKind
    {
        TK_A = 0,
        TK_B = 1,
        TK_MAX = 2
    };

    /// <summary>
    /// PK_MAX is the player count per team (2) and sizes the second dimension of tPlayerInfos.
    /// </summary>
    private enum ePlayerKind
    {
        PK_PLAYER1 = 0,
        PK_PLAYER2 = 1,
        PK_MAX = 2
    };

    struct tTopCenter
    {
        public Transform Trans_TopCenterRoot;
        public UILabel Label_CountDown;
    }

    struct tTopRight
    {
        public Transform Trans_TopRightRoot;
        public UIButtonEx Button_Team;
        public UILabel Label_Team;
    }

    struct tTopLeft
    {
        public Transform Trans_TopLeftRoot;
    }

    /// <summary>
    /// One entry per team, indexed by the eTeamKind value; the arrays inside each entry are created
    /// by TeamInfo_Init.
    /// </summary>
    private tTeamInfo[] m_tTeamInfo = new tTeamInfo[(int)eTeamKind.TK_MAX];

    /// <summary>
    /// Per-team portrait strip; the 2D arrays are indexed [player, general slot], with three
    /// general slots per player.
    /// </summary>
    struct tTeamInfo
    {
        public Transform[] Trans_Root;
        public UIGrid[] Grid;
        public UIToggle[,] Toggle;
        public UIButtonEx[,] ButtonEx;
        public UISlicedSprite[,] Sprite_Pot;
        public UISlicedSprite[,] Pot_Frame;
        public UIProgressBar[,] ProgressBar_HP;
        public UIFilledSprite[,] FilledSprite_SkillTime;
    }

    struct tBottomRight
    {
        public Transform Trans_BottomRightRoot;
        public UISprite Sprite_Minimap;
        public GameObject GameObj_Minimap;
        public UIEventTrigger Trigger_Minimap;

		public UIButtonEx Button_Menu;
		public UIButtonEx Button_ToogleFullscreen;
    }

    struct tBottomLeft
    {
        public Transform Trans_BottomLeftRoot;
        public tPlayerInfo[,] tPlayerInfos;

        public tSelectBuildingInfo tBuildingInfo;
        public tSelectGeneralInfo tGeneralInfo;
    }

    /// <summary>
    /// Stat labels for one player slot, filled each frame by UpdateBottomTeamInfo.
    /// </summary>
    struct tPlayerInfo
    {
        public Transform Trans_PlayerRoot;
        public UILabel Label_Name;      //플레이어 이름
        public UILabel Label_Rice;      //쌀아이콘 옆 숫자
        public UILabel Label_Num;
        public UILabel Label_Kill;      //킬 수 
    }

    tTopCenter m_tTopCenter;
    tTopRight m_tTopRight;             //상단 우
    tTopLeft m_tTopLeft;               //상단 좌
    tBottomLeft m_tBottomLeft;        // 하단 좌
    tBottomRight m_tBottomRight;        // 하단 우

    /// <summary>
    /// Holds the visibility to apply on the next fullscreen toggle, so it starts false and the
    /// first click hides the side panels.
    /// </summary>
    bool m_bToggleFullScreen = false;

    /// <summary>
    /// The building and unit selection pairs are kept mutually exclusive: choosing one kind clears
    /// the other, and each Update* method returns early while its pair is null.
    /// </summary>
    private TBuildingObj m_SelectBuilding = null;
    private BaseTable.NrBuildingInfo m_SelectBuildingInfo = null;
    private TUnitObj m_SelectUnit = null;
    private BaseTable.NrUnitInfo m_SelectUnitInfo = null;

    private UIButton  m_Btn_PlayAgain = null;
    private UIButtonEx    m_Btn_BattleExit = null;
    private UIButton m_Btn_SpeedUp;
    private UILabel m_Label_SpeedUp;

    /// <summary>
    /// Widgets of the selected-building panel; Sprite_Build holds five tech slots, allocated in
    /// BottomLeft_Init.
    /// </summary>
    private struct tSelectBuildingInfo
    {
        public Transform Trans_Root;
        public Transform Trans_Upgrade;
        public UISprite Sprite_Face;
        public UISprite Sprite_Upgrade;
        public UILabel Label_UpgradeTime;
        public UIFilledSprite FilledSprite_Upgragde;
        public UILabel Label_Name;
        public UILabel Label_HP;
        public UIProgressBar ProgressBar_HP;
        public UISprite[] Sprite_Build;
    }

    /// <summary>
    /// Widgets of the selected-general panel; Sprite_Unit holds five soldier slots, allocated in
    /// BottomLeft_Init.
    /// </summary>
    private struct tSelectGeneralInfo
    {
        public Transform Trans_Root;
        public Transform Trans_Skill;
        public UISprite Sprite_Face;
        public UISprite Sprite_Skill;
        public UIFilledSprite FiledlSprite_SkillTime;
        public UILabel Label_Name;
        public UILabel Label_SkillTime;
        public UILabel Label_HP;
        public UIProgressBar ProgressBar_HP;
        public UISprite[] Sprite_Unit;
    }

	/// <summary>
	/// Match length in seconds; UpdateTopCenterSetting only draws the countdown while this still
	/// equals GameDef.PLAYTIME_SEC_PVP.
	/// </summary>
	private float m_fPlayTime;

    public override void Init()
    {
        base.Init();
        m_fPlayTime = GameDef.PLAYTIME_SEC_PVP;
    }

    /// <summary>
    /// The binding code writes into elements of these arrays by ref, so they must exist before any
    /// binding runs. Each 2D array is sized [2, 3], so it is indexed by player and then by general
    /// slot.
    /// </summary>
    void TeamInfo_Init()
    {
        for (int i = 0; i < (int)eTeamKind.TK_MAX; i++)
        {
            m_tTeamInfo[i].Trans_Root = new Transform[2];
            m_tTeamInfo[i].Grid = new UIGrid[2];
            m_tTeamInfo[i].Toggle = new UIToggle[(int)eTeamKind.TK_MAX, 3];
            m_tTeamInfo[i].ButtonEx = new UIButtonEx[(int)eTeamKind.TK_MAX, 3];
            m_tTeamInfo[i].Sprite_Pot = new UISlicedSprite[(int)eTeamKind.TK_MAX, 3];
            m_tTeamInfo[i].ProgressBar_HP = new UIProgressBar[(int)eTeamKind.TK_MAX, 3];
            m_tTeamInfo[i].FilledSprite_SkillTime = new UIFilledSprite[(int)eTeamKind.TK_MAX, 3];
            m_tTeamInfo[i].Pot_Frame = new UISlicedSprite[(int)eTeamKind.TK_MAX, 3];
        }
    }

    void TopRight_Init()
    {
        
    }

    void TopLeft_Init()
    {
        
    }

    void BottomRight_Init()
    {
        
    }

    /// <summary>
    /// Five slots each for tech icons and soldier faces, matching the five-iteration bind and
    /// update loops.
    /// </summary>
    void BottomLeft_Init()
    {
        m_tBottomLeft.tBuildingInfo.Sprite_Build = new UISprite[5];
        m_tBottomLeft.tGeneralInfo.Sprite_Unit = new UISprite[5];
    }


    public override void BindUIControls()
    {
        //---------------------------------------------------
        // @brief 해당 UI Object로 부터 자식 Object를
        // 순차적으로 Find 해서 NGUI의 각 Control에 Binding을 수행한다.
        //---------------------------------------------------
        base.BindUIControls();

        // Allocation has to come before the lookups below, because BindControl writes through refs
        // into these arrays.
        TeamInfo_Init();
        TopRight_Init();
        TopLeft_Init();
        BottomRight_Init();
        BottomLeft_Init();

        // Each section root is a direct child of the form object, found by its exact name without
        // a recursive search.
        m_tTopCenter.Trans_TopCenterRoot = NkUtil.GetChildNoRecursive(UIObject.transform, "00.Top_PvP2");
        m_tTopCenter.Trans_TopCenterRoot.gameObject.SetActive(true);

        //팀1 리스트
        m_tTopLeft.Trans_TopLeftRoot = NkUtil.GetChildNoRecursive(UIObject.transform, "01.TopLeft_PvP2");

        //팀2 리스트
        m_tTopRight.Trans_TopRightRoot = NkUtil.GetChildNoRecursive(UIObject.transform, "02.TopRight_PvP2");

        m_tBottomRight.Trans_BottomRightRoot = NkUtil.GetChildNoRecursive(UIObject.transform, "04.BottomRight_PvP2");

        //유닛,건물 정보

        m_tBottomLeft.Trans_BottomLeftRoot = NkUtil.GetChildNoRecursive(UIObject.transform, "05.BottomLeft_PvP2");

        // Created here, after the init calls and before BottomLeft_BindUIControls, which binds
        // each [team, player] cell in place.
        m_tBottomLeft.tPlayerInfos = new tPlayerInfo[(int)eTeamKind.TK_MAX, (int)ePlayerKind.PK_MAX];

        m_Btn_PlayAgain = UIObject.transform.FindChild("Center").FindChild("Button_PlayAgain").GetComponent<UIButton>();
        m_Btn_BattleExit = UIObject.transform.FindChild("Center").FindChild("Button_BattleExit").GetComponent<UIButtonEx>();

        m_Btn_SpeedUp = m_tBottomLeft.Trans_BottomLeftRoot.FindChild("Button_SpeedUp").GetComponent<UIButton>();
        // The speed button is clickable only in the RTS replay mode; in any other mode it is
        // disabled.
        m_Btn_SpeedUp.isEnabled = NrTSingleton<CUser>.Instance.ReplayMode == CUser.eReplayMode.RM_RTS ? true : false ;

        m_Label_SpeedUp = m_Btn_SpeedUp.transform.FindChild("Label").GetComponent<UILabel>();
        
        // These run last because they depend on the roots resolved above.
        TeamInfo_BindUIControls();
        TopCenter_BindUIControls();
        BottomRight_BindUIControls();
        BottomLeft_BindUIControls();
    }

    void TopCenter_BindUIControls()
    {
        UIForm.BindControl<UILabel>(m_tTopCenter.Trans_TopCenterRoot, ref m_tTopCenter.Label_CountDown, "Label_CountDown");
    }

    void BottomRight_BindUIControls()
    {
        MiniMapBindUIControls();
        BottonMenuBindUIControls();
    }

    /// <summary>
    /// Binds four player slots named by team letter and a 1-based index (PlayerA1, PlayerA2,
    /// PlayerB1, PlayerB2), then the building and general panels. The local trans is reused as a
    /// cursor to each intermediate child.
    /// </summary>
    void BottomLeft_BindUIControls()
    {
        Transform trans = null;
        
        string strPlayerName = string.Empty;

        for (int nTeamKind = 0; nTeamKind < (int)eTeamKind.TK_MAX; ++nTeamKind)
        {
            switch ((eTeamKind)nTeamKind)
            {
                case eTeamKind.TK_A:
                    strPlayerName = "PlayerA";
                    break;

                case eTeamKind.TK_B:
                    strPlayerName = "PlayerB";
                    break;
            }

            for ( int nPlayerKind = 0; nPlayerKind < (int)ePlayerKind.PK_MAX; ++nPlayerKind )
            {
                // For example, team TK_B with nPlayerKind 0 gives the child name "PlayerB1".
                UIForm.BindControl<Transform>(m_tBottomLeft.Trans_BottomLeftRoot, ref m_tBottomLeft.tPlayerInfos[nTeamKind, nPlayerKind].Trans_PlayerRoot, string.Format("{0}{1}", strPlayerName, nPlayerKind + 1));
            }
        }

        for (int nTeamKind = 0; nTeamKind < (int)eTeamKind.TK_MAX; ++nTeamKind)
        {
            for (int nPlayerKind = 0; nPlayerKind < (int)ePlayerKind.PK_MAX; ++nPlayerKind)
            {
                UIForm.BindControl<Transform>(m_tBottomLeft.tPlayerInfos[nTeamKind, nPlayerKind].Trans_PlayerRoot, ref trans, "A_Name");
                UIForm.BindControl<UILabel>(trans, ref m_tBottomLeft.tPlayerInfos[nTeamKind, nPlayerKind].Label_Name, "Label");

                UIForm.BindControl<Transform>(m_tBottomLeft.tPlayerInfos[nTeamKind, nPlayerKind].Trans_PlayerRoot, ref trans, "A_Num");
                UIForm.BindControl<UILabel>(trans, ref m_tBottomLeft.tPlayerInfos[nTeamKind, nPlayerKind].Label_Num, "Label");

                UIForm.BindControl<Transform>(m_tBottomLeft.tPlayerInfos[nTeamKind, nPlayerKind].Trans_PlayerRoot, ref trans, "A_Rice");
                UIForm.BindControl<UILabel>(trans, ref m_tBottomLeft.tPlayerInfos[nTeamKind, nPlayerKind].Label_Rice, "Label");

                UIForm.BindControl<Transform>(m_tBottomLeft.tPlayerInfos[nTeamKind, nPlayerKind].Trans_PlayerRoot, ref trans, "A_Kill");
                UIForm.BindControl<UILabel>(trans, ref m_tBottomLeft.tPlayerInfos[nTeamKind, nPlayerKind].Label_Kill, "Label");
            }
        }

        UIForm.BindControl<Transform>(m_tBottomLeft.Trans_BottomLeftRoot, ref m_tBottomLeft.tBuildingInfo.Trans_Root, "Building_info");
        // Hidden until SettingBuildingInfo selects a building.
        m_tBottomLeft.tBuildingInfo.Trans_Root.gameObject.SetActive(false);

        UIForm.BindControl<Transform>(m_tBottomLeft.tBuildingInfo.Trans_Root, ref trans, "Button_Basic");
        UIForm.BindControl<UISprite>(trans, ref m_tBottomLeft.tBuildingInfo.Sprite_Face, "Sprite_Face");
        UIForm.BindControl<UILabel>(trans, ref m_tBottomLeft.tBuildingInfo.Label_Name, "Label_BuildingName");
        UIForm.BindControl<UILabel>(trans, ref m_tBottomLeft.tBuildingInfo.Label_HP, "Label_GeneralLv.");
        UIForm.BindControl<UIProgressBar>(trans, ref m_tBottomLeft.tBuildingInfo.ProgressBar_HP, "Foreground_HP");

        // The upgrade widgets sit under Btn_upgrade, a child of Button_Basic, so the cursor trans
        // must still point at Button_Basic here.
        UIForm.BindControl<Transform>(trans, ref m_tBottomLeft.tBuildingInfo.Trans_Upgrade, "Btn_upgrade");
        UIForm.BindControl<UISprite>(m_tBottomLeft.tBuildingInfo.Trans_Upgrade, ref m_tBottomLeft.tBuildingInfo.Sprite_Upgrade, "Sprite_Skill");
        UIForm.BindControl<UILabel>(m_tBottomLeft.tBuildingInfo.Trans_Upgrade, ref m_tBottomLeft.tBuildingInfo.Label_UpgradeTime, "Label_Time");
        UIForm.BindControl<UIFilledSprite>(m_tBottomLeft.tBuildingInfo.Trans_Upgrade, ref m_tBottomLeft.tBuildingInfo.FilledSprite_Upgragde, "FilledSprite (GaugeBlackBack)");

        for (int nBuildIdx = 0; nBuildIdx < 5; ++nBuildIdx)
        {
            // Children are named build1 to build5 and stored at indexes 0 to 4.
            UIForm.BindControl<UISprite>(trans, ref m_tBottomLeft.tBuildingInfo.Sprite_Build[nBuildIdx], string.Format("build{0}", nBuildIdx + 1));
        }

        //유닛
        UIForm.BindControl<Transform>(m_tBottomLeft.Trans_BottomLeftRoot, ref m_tBottomLeft.tGeneralInfo.Trans_Root, "General_info");
        // Hidden until SettingUnitInfo selects a general.
        m_tBottomLeft.tGeneralInfo.Trans_Root.gameObject.SetActive(false);

        UIForm.BindControl<Transform>(m_tBottomLeft.tGeneralInfo.Trans_Root, ref trans, "Button_Basic");
        UIForm.BindControl<UISprite>(trans, ref m_tBottomLeft.tGeneralInfo.Sprite_Face, "Sprite_Face");

        UIForm.BindControl<Transform>(trans, ref m_tBottomLeft.tGeneralInfo.Trans_Skill, "Btn_Skill");
        UIForm.BindControl<UISprite>(m_tBottomLeft.tGeneralInfo.Trans_Skill, ref m_tBottomLeft.tGeneralInfo.Sprite_Skill, "Sprite_Skill");
        UIForm.BindControl<UIFilledSprite>(m_tBottomLeft.tGeneralInfo.Trans_Skill, ref m_tBottomLeft.tGeneralInfo.FiledlSprite_SkillTime, "FilledSprite (GaugeBlackBack)");
        UIForm.BindControl<UILabel>(m_tBottomLeft.tGeneralInfo.Trans_Skill, ref m_tBottomLeft.tGeneralInfo.Label_SkillTime, "Label_Time");
        // The skill gauge starts active; UpdateUnitInfo then shows or hides it by cooldown each
        // frame.
        m_tBottomLeft.tGeneralInfo.FiledlSprite_SkillTime.gameObject.SetActive(true);

        UIForm.BindControl<UILabel>(trans, ref m_tBottomLeft.tGeneralInfo.Label_Name, "Label_GeneralName");
        UIForm.BindControl<UILabel>(trans, ref m_tBottomLeft.tGeneralInfo.Label_HP, "Label_GeneralLv.");
        UIForm.BindControl<UIProgressBar>(trans, ref m_tBottomLeft.tGeneralInfo.ProgressBar_HP, "Foreground_HP");

        for (int nUnitIdx = 0; nUnitIdx < 5; ++nUnitIdx)
        {
            // Soldier faces are named Face1 to Face5 and stored at indexes 0 to 4.
            UIForm.BindControl<UISprite>(trans, ref m_tBottomLeft.tGeneralInfo.Sprite_Unit[nUnitIdx], string.Format("Face{0}", nUnitIdx + 1));
        }
    }

    void BottonMenuBindUIControls()
    {
		Transform menuParent = m_tBottomRight.Trans_BottomRightRoot.FindChild("PvP_Menu");

		UIForm.BindControl<UIButtonEx>(menuParent, ref m_tBottomRight.Button_Menu, "Button_Menu");
		UIForm.BindControl<UIButtonEx>(menuParent, ref m_tBottomRight.Button_ToogleFullscreen, "Button_ToogleFullscreen");
    }

    /// <summary>
    /// Resolves the minimap sprite, attaches the camera-position marker component, and routes the
    /// minimap's release, hover and press events to the UIEventPvp component found in the scene by
    /// object name.
    /// </summary>
    void MiniMapBindUIControls()
    {
        Transform minimap_node = NkUtil.GetChildNoRecursive(m_tBottomRight.Trans_BottomRightRoot, "MiniMap");

        UIForm.BindControl<UISprite>(minimap_node, ref m_tBottomRight.Sprite_Minimap, "Sprite_Minimap");
        Transform camera_pos_2d_root = NkUtil.GetChildNoRecursive(m_tBottomRight.Sprite_Minimap.transform, "Sprite_CameraPosition");
        // A new component is added on every call, so this should run once per bind.
        camera_pos_2d_root.gameObject.AddComponent<PvpMiniMapCameraPosition>();

        m_tBottomRight.GameObj_Minimap = minimap_node.gameObject;
        UIEventPvp uievnt_prv = GameObject.Find("UIEventPvp").GetComponent<UIEventPvp>();

        UIForm.BindControl<UIEventTrigger>(minimap_node, ref m_tBottomRight.Trigger_Minimap, "Sprite_Minimap");

        EventDelegate.Add(m_tBottomRight.Trigger_Minimap.onRelease, uievnt_prv.OnReleaseMiniMap);
        EventDelegate.Add(m_tBottomRight.Trigger_Minimap.onHoverOver, uievnt_prv.OnMouseOverMiniMap);
        EventDelegate.Add(m_tBottomRight.Trigger_Minimap.onHoverOut, uievnt_prv.OnMouseOutMiniMap);
        EventDelegate.Add(m_tBottomRight.Trigger_Minimap.onPress, uievnt_prv.OnMousePressMiniMap);
    }

    /// <summary>
    /// Expects BindUIControls to have filled every button field first.
    /// </summary>
    public override void BindUIEvents()
    {
        base.BindUIEvents();

        UIForm.BindEvent(m_tBottomRight.Button_Menu, OnClickMenu);
        UIForm.BindEvent(m_tBottomRight.Button_ToogleFullscreen, OnClickToogleFullScreen);
        UIForm.BindEvent(m_Btn_PlayAgain, OnClickPlayAgain);
        UIForm.BindEvent(m_Btn_BattleExit, OnClickBattleExit);        
        UIForm.BindEvent(m_Btn_SpeedUp, OnClickSpeedUp);
    }

    void OnClickMenu()
    {
		UIFormManager.Instance.OpenUIForm<PvPMenuPopUpDlg>("AttackMain_PVP_MenuPopup",TsLoadRequest.LoadType.None, "UI Root (2D)");
    }

    /// <summary>
    /// Applies the stored flag to the three side panels and then flips it: the first click hides
    /// them and the second click shows them again.
    /// </summary>
    void OnClickToogleFullScreen()
    {
        m_tBottomLeft.Trans_BottomLeftRoot.gameObject.SetActive(m_bToggleFullScreen);
        m_tTopLeft.Trans_TopLeftRoot.gameObject.SetActive(m_bToggleFullScreen);
        m_tTopRight.Trans_TopRightRoot.gameObject.SetActive(m_bToggleFullScreen);

        m_bToggleFullScreen = !m_bToggleFullScreen;
    }

    /// <summary>
    /// Reads the BattleUnit that UpdateTeamInfoSetting stored on the clicked portrait button, moves
    /// the camera to the unit's x and z position, and passes the unit's controller to
    /// SettingUnitInfo. It stops quietly if no viewer or controller is found.
    /// </summary>
    void OnClickGeneral()
    {
        BattleUnit unit = ((UIButtonEx)UIButtonEx.current).data as BattleUnit;

        // 클릭한 위치로 카메라 이동
        GlobalFunc.GetCamera().SetCameraPos(unit.Pos.x, unit.Pos.z);

        // 유닛의 확대 뷰어 표시
        BattleUnitViewer view = BattleRoomViewer.viewer.GetUnit(unit.ID);
        if (view == null)
            return;

        UnitController ui_unit = view.get_obj().baseGO.GetComponent<UnitController>();
        if (ui_unit == null)
            return;

        SettingUnitInfo(ui_unit);
    }

    void OnClickPlayAgain()
    {
        //재시합
        StageSystem.ReloadStage();
		
    }

    /// <summary>
    /// Tells the server to go to character select, clears the RTS flag and the battle room, and
    /// then queues a move to the lobby stage. Clearing battleRoom also makes Update return early
    /// from then on.
    /// </summary>
    void OnClickBattleExit()
    {
        //처음 캐릭터 선택 으로 이동
        PROTOCOL.GAME.GS_MOVE_SCENE_POS_NFY cPacket_Move = new PROTOCOL.GAME.GS_MOVE_SCENE_POS_NFY();
		cPacket_Move.ScenePos = (int)PROTOCOL.GAME.E_SCENE_POS.CHARACTER_SELECT;

		PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_MOVE_SCENE_POS_NFY, cPacket_Move);

        BattleRoomViewer.IsRTS = false;
        SimBattleStage.battleRoom = null; // ExitRoom에 의해서 Destroy가 안돼서 여기서 BattleRoom 객체 제거 시켜준다.

        StageSystem.ReserveMoveStage(GlobalFunc.GetLobbyStage);
    }

    /// <summary>
    /// Steps the replay speed through 1, 2, 4 and 0: a speed of 0 becomes 1, anything else doubles,
    /// and any result above 4 wraps to 0. For example, 4 doubles to 8, which is above 4, so it
    /// becomes 0. Needs m_Replaystage set by OnReplay_Start.
    /// </summary>
    void OnClickSpeedUp()
    {        
        float speed = m_Replaystage.get_replay_speed();
        if (speed == 0)
            speed = 1.0f;
        else
            speed *= 2.0f;

        if (speed > 4.0f) speed = 0.0f;

        m_Replaystage.set_replay_speed(speed); 
        m_Label_SpeedUp.text = string.Format("x {0}", speed);     
        // SetSpeedUpText writes the label last, so its "x{0}" format is what stays on screen.
        SetSpeedUpText(speed);
    }

    /// <summary>
    /// Hides the end-of-match buttons while the replay runs, keeps the stage for the speed button,
    /// and shows the stage's current speed.
    /// </summary>
    public void OnReplay_Start(PVP_SimReplayStage Stage)
    {
        m_Btn_PlayAgain.gameObject.SetActive(false);
        m_Btn_BattleExit.gameObject.SetActive(false);
        m_Replaystage = Stage; //null일경우 주의!
        SetSpeedUpText( m_Replaystage.get_replay_speed());
    }

    /// <summary>
    /// Brings the replay-again and exit buttons back once the replay finishes.
    /// </summary>
    public void OnReplay_End()
    {
        m_Btn_PlayAgain.gameObject.SetActive(true);
        m_Btn_BattleExit.gameObject.SetActive(true);
    }

    private void SetSpeedUpText(float strSpeed)
    {
        m_Label_SpeedUp.text = string.Format( "x{0}", strSpeed);
    }

    public override void OpenInitialize()
    {
        base.OpenInitialize();

        // Clears the player labels on open, so slots with no player stay blank, since
        // UpdateBottomTeamInfo skips null players.
        BottomLeftSetting();
    }

    private void BottomLeftSetting()
    {
        for (int i = 0; i < (int)eTeamKind.TK_MAX; ++i)
        {
            for (int j = 0; j < (int)ePlayerKind.PK_MAX; ++j)
            {
                m_tBottomLeft.tPlayerInfos[i, j].Label_Name.text = string.Empty;
                m_tBottomLeft.tPlayerInfos[i, j].Label_Rice.text = string.Empty;
                m_tBottomLeft.tPlayerInfos[i, j].Label_Num.text = string.Empty;
                m_tBottomLeft.tPlayerInfos[i, j].Label_Kill.text = string.Empty;
            }
        }
    }

    /// <summary>
    /// Shows the building panel and hides the general panel, then sets the icon and name. It stores
    /// the selection that UpdateBuildingInfo reads, and unmarks and clears any selected unit so
    /// only one selection is live.
    /// </summary>
    public void SettingBuildingInfo(TBuildingObj BuildingObj, BaseTable.NrBuildingInfo BuildingInfo)
    {
        m_tBottomLeft.tBuildingInfo.Trans_Root.gameObject.SetActive(true);
        m_tBottomLeft.tGeneralInfo.Trans_Root.gameObject.SetActive(false);

        // The D2 format pads the 1 to "01", so a code of "BARRACK" gives "Body_barrack_01".
        string strIcon = string.Format("Body_{0}_{1:D2}", BuildingInfo.Code.ToLower(), 1).ToString();

        m_tBottomLeft.tBuildingInfo.Sprite_Face.spriteName = strIcon;
        m_tBottomLeft.tBuildingInfo.Label_Name.text = BuildingInfo.Name;

        m_SelectBuilding = BuildingObj;
        m_SelectBuildingInfo = BuildingInfo;

        if (null != m_SelectUnit &&
            null != m_SelectUnitInfo)
        {
            m_SelectUnit.UnitSelect_Observe(false);
            m_SelectUnit = null;
            m_SelectUnitInfo = null;
        }
    }

    /// <summary>
    /// Ignores anything that is not a general. Otherwise it switches to the general panel, drops
    /// any building selection, and moves the observe highlight from the old unit to the new one. It
    /// then looks up the table row by kind, level and battle type for the icon and name.
    /// </summary>
    public void SettingUnitInfo(UnitController UnitInfoController)
    {
        if ( !GameDef.IsGeneral( UnitInfoController.obj.kind ) )
        {
            return;
        }

        m_tBottomLeft.tGeneralInfo.Trans_Root.gameObject.SetActive(true);
        m_tBottomLeft.tBuildingInfo.Trans_Root.gameObject.SetActive(false);

        if (null != m_SelectBuilding &&
            null != m_SelectBuildingInfo)
        {
            m_SelectBuilding = null;
            m_SelectBuildingInfo = null;
        }

        // Selecting the same general again leaves its highlight and table data as they are.
        if (null != m_SelectUnit &&
            m_SelectUnit == UnitInfoController.obj)
        {
            return;
        }

        if (null != m_SelectUnit)
        {
            m_SelectUnit.UnitSelect_Observe(false);
        }
        UnitInfoController.obj.UnitSelect_Observe(true);

        BaseTable.NrUnitInfo UnitInfo = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(UnitInfoController.obj.kind, UnitInfoController.obj.level, SimBattleStage.battleRoom.Type);
        
        string strIcon = string.Format("Pot_{0}_attackMain", UnitInfo.Code).ToString();

        m_tBottomLeft.tGeneralInfo.Sprite_Face.spriteName = strIcon;
        m_tBottomLeft.tGeneralInfo.Label_Name.text = UnitInfo.Name;

        m_SelectUnit = UnitInfoController.obj;
        m_SelectUnitInfo = UnitInfo;
    }

    /// <summary>
    /// Every refresh step reads battleRoom, so nothing is updated while there is no room, for
    /// example after leaving through OnClickBattleExit.
    /// </summary>
    public override void Update()
    {
        base.Update();

        if ( null == SimBattleStage.battleRoom )
        {
            return;
        }

        UpdateTopCenterSetting();
        UpdateBottomTeamInfo();
        UpdateTeamInfoSetting();
        UpdateBuildingInfo();
        UpdateUnitInfo();
    }

    /// <summary>
    /// Shows the remaining time as the play time minus the room's elapsed seconds, with the
    /// fraction dropped by the int cast. For example, 300 minus 125.7 gives 174.3, which is passed
    /// as 174.
    /// </summary>
    private void UpdateTopCenterSetting()
    {
        if (GameDef.PLAYTIME_SEC_PVP != m_fPlayTime)
            return;

		float time = m_fPlayTime - (float)SimBattleStage.battleRoom.ElapsedTime;
		m_tTopCenter.Label_CountDown.text = PublicMethod.BattleConvertTimeShortString((int)time, true);          

    }

    /// <summary>
    /// Copies each player's nickname, rice amount, total unit space and kill count into the
    /// matching [team, player] labels every frame. Missing players leave their labels as they were.
    /// </summary>
    private void UpdateBottomTeamInfo()
    {
        for (int nTeamKind = 0; nTeamKind < (int)eTeamKind.TK_MAX; ++nTeamKind)
        {
            for (int nPlayerKind = 0; nPlayerKind < (int)ePlayerKind.PK_MAX; ++nPlayerKind)
            {
                BattlePlayer teamPlayer = TeamManager.Instance.GetTeamPlayer( nTeamKind, nPlayerKind );

                if ( null == teamPlayer )
                {
                    continue;
                }

                m_tBottomLeft.tPlayerInfos[nTeamKind, nPlayerKind].Label_Name.text = teamPlayer.NickName;
                m_tBottomLeft.tPlayerInfos[nTeamKind, nPlayerKind].Label_Rice.text = teamPlayer.GetAmount().ToString();
                m_tBottomLeft.tPlayerInfos[nTeamKind, nPlayerKind].Label_Num.text = teamPlayer.GetTotalUnitSpace().ToString();
                m_tBottomLeft.tPlayerInfos[nTeamKind, nPlayerKind].Label_Kill.text = teamPlayer.GetTotalKillUnit().ToString();
            }
        }
    }

    /// <summary>
    /// For each team's players, fills three general portrait slots. A slot is hidden when the
    /// general is missing or flagged bedeceived. Otherwise the slot gets the unit on its button, a
    /// portrait by table code, HP as a ratio against the level-1 table HP, and a frame in the
    /// player's team color.
    /// </summary>
    private void UpdateTeamInfoSetting()
    {
        for (int nTeamKind = 0; nTeamKind < (int)eTeamKind.TK_MAX; ++nTeamKind)
        {
            List<BattlePlayer> playerList = TeamManager.Instance.GetTeamPlayerList( nTeamKind );

            for (int nPlayerKind = 0; nPlayerKind < playerList.Count; ++nPlayerKind)
            {
                for ( int nGeneralIndex = 0; nGeneralIndex < 3; ++nGeneralIndex )
                {
                    BattleUnit generalUnit = playerList[nPlayerKind].GetGeneralbyIndex( nGeneralIndex );
                    if (null == generalUnit)
                    {
                        m_tTeamInfo[nTeamKind].Toggle[nPlayerKind, nGeneralIndex].gameObject.SetActive(false);
                        continue;
                    }

                    // 맵에서 사망되었을 경우.
                    if ( generalUnit.bedeceived == true)
                    {
                        m_tTeamInfo[nTeamKind].Toggle[nPlayerKind, nGeneralIndex].gameObject.SetActive(false);
                        continue;
                    }

                    // Level 1 is always used here, so the HP bar's maximum comes from the level-1
                    // row. For example, 450 HP against a table HP of 900 fills the bar to 0.5.
                    BaseTable.NrUnitInfo generalUnitInfo = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(generalUnit.Kind, 1, SimBattleStage.battleRoom.Type );
                                        
                    m_tTeamInfo[nTeamKind].Toggle[nPlayerKind, nGeneralIndex].gameObject.SetActive(true);
                    // OnClickGeneral reads this back as a BattleUnit through UIButtonEx.current.
                    m_tTeamInfo[nTeamKind].ButtonEx[nPlayerKind, nGeneralIndex].data = System.Convert.ChangeType(generalUnit, generalUnit.GetType());
                    m_tTeamInfo[nTeamKind].Sprite_Pot[nPlayerKind, nGeneralIndex].spriteName = string.Format("Pot_{0}_attackMain", generalUnitInfo.Code).ToString(); //장수초상 아이콘
                    m_tTeamInfo[nTeamKind].ProgressBar_HP[nPlayerKind, nGeneralIndex].value = (float)generalUnit.HP / (float)generalUnitInfo.HP;     //생명력 표시 바
                    m_tTeamInfo[nTeamKind].Pot_Frame[nPlayerKind, nGeneralIndex].color = TeamManager.Instance.GetTeamColor( BaseTable.TableColorInfo.eColorType.UserInfo, playerList[nPlayerKind]);  //테두리 색 (위치에 따라)

                    if (null != generalUnit.magics &&
                        0 < generalUnit.magics.Count &&
                        null != generalUnit.magics[0])
                    {
                        // The cooldown overlay appears only from 0.1 upward; below that it is
                        // hidden and its fill amount is left unchanged.
                        float fGauge = (float)generalUnit.magics[0].GetMagicCoolTimePercent();
                        m_tTeamInfo[nTeamKind].FilledSprite_SkillTime[nPlayerKind, nGeneralIndex].gameObject.SetActive(0.1f <= fGauge);
                        if (0.1f <= fGauge)
                            m_tTeamInfo[nTeamKind].FilledSprite_SkillTime[nPlayerKind, nGeneralIndex].fillAmount = fGauge;
                    }

                    // Repositions the player's grid after each slot so hidden slots collapse.
                    m_tTeamInfo[nTeamKind].Grid[nPlayerKind].Reposition();
                }
            }
        }
    }

    /// <summary>
    /// Refreshes the selected building's HP, in-progress upgrade and completed tech icons. The
    /// panel is hidden if the room no longer has the building's unit. Tech rows belong to the
    /// building when their required building kind matches the building's kind.
    /// </summary>
    private void UpdateBuildingInfo()
    {
        if (null == m_SelectBuilding ||
            null == m_SelectBuildingInfo)
        {
            return;
        }

        // The HP fraction is scaled to the table maximum and truncated. For example, 0.5 of 1200
        // shows "600 / 1200".
        m_tBottomLeft.tBuildingInfo.Label_HP.text = string.Format("{0} / {1}", (int)(m_SelectBuilding.GetCurrentHPValue() * m_SelectBuildingInfo.HP), m_SelectBuildingInfo.HP);
        m_tBottomLeft.tBuildingInfo.ProgressBar_HP.value = m_SelectBuilding.GetCurrentHPValue();

        BattleUnit SelectedBuildingUnit = SimBattleStage.battleRoom.GetUnit(m_SelectBuilding.ID);
        if (null == SelectedBuildingUnit)
        {
            m_tBottomLeft.tBuildingInfo.Trans_Root.gameObject.SetActive(false);
            return;
        }

        m_tBottomLeft.tBuildingInfo.Trans_Root.gameObject.SetActive(true);

        if (null == SelectedBuildingUnit.CurPlayer)
        {
            return;
        }

        BattlePlayer Player = SelectedBuildingUnit.CurPlayer;
        if (null == Player)
        {
            return;
        }

        // 해당 건물이 테크를 연구하는 건물인지 체크
        Dictionary<int, BaseTable.NrPvpTech> TableTechList = NrTSingleton<BaseTable.TablePvpTech>.Instance.GetDictionary(SimBattleStage.battleRoom.Type);
        if ( null == TableTechList )
        {
            return;
        }

        List<int> buildingUpdateIDList = new List<int>();
        List<int> buildingUpgradeList = new List<int>();

        foreach ( KeyValuePair<int, BaseTable.NrPvpTech> oTechInfo in TableTechList )
        {
            if ( oTechInfo.Value.require_building_kind == m_SelectBuilding.kind )
            {
                // A tech counts as complete if either the owning player or this building unit
                // records it.
                if ( Player.upgrade_IsComplete.ContainsKey( oTechInfo.Value.techKind ) || 
                     SelectedBuildingUnit.upgradeComplete.ContainsKey( oTechInfo.Value.techKind ) )
                {
                    buildingUpdateIDList.Add(oTechInfo.Value.techKind);
                }

                if ( Player.dic_nowKindUpgrade.ContainsKey( oTechInfo.Value.techKind ) )
                {
                    buildingUpgradeList.Add( oTechInfo.Value.techKind );
                }
            }
        }

        if ( buildingUpgradeList.Count > 0 )
        {
            // Only the last in-progress tech collected in the dictionary's enumeration order is
            // shown.
            int idx = buildingUpgradeList[buildingUpgradeList.Count - 1];

            BaseTable.NrPvpTech CurrentUpgradeInfo = NrTSingleton<BaseTable.TablePvpTech>.Instance.Get(idx, SimBattleStage.battleRoom.Type);
            if ( null != CurrentUpgradeInfo )
            {
                m_tBottomLeft.tBuildingInfo.Sprite_Upgrade.spriteName = CurrentUpgradeInfo.imageName;

                // 현재 건물이 업그레이드 중이고, 해당 업그레이드가 이 건물에서 진행되는 중이면
                if ( Player.upgrade_time.ContainsKey( (int)SelectedBuildingUnit.ID ) == true )
                {
                    Dictionary<int, double> buildingUpgradeTimeList = Player.upgrade_time[(int)SelectedBuildingUnit.ID];
                    if ( buildingUpgradeTimeList.ContainsKey( idx ) == true )
                    {
                        BuildingUpgradeActive(true);

                        m_tBottomLeft.tBuildingInfo.Sprite_Upgrade.spriteName = CurrentUpgradeInfo.imageName;
                        float fCoolTime = (float)buildingUpgradeTimeList[idx];
                        // Shows the table upgrade time minus the stored value, with no decimals,
                        // and fills by the same fraction. For example, a total of 30 and a stored
                        // value of 12 show "18" with a fill of 0.6.
                        m_tBottomLeft.tBuildingInfo.Label_UpgradeTime.text = string.Format("{0:F0}", CurrentUpgradeInfo.upgrade_time - fCoolTime);

                        m_tBottomLeft.tBuildingInfo.FilledSprite_Upgragde.fillAmount = 1.0f - (fCoolTime / CurrentUpgradeInfo.upgrade_time);
                    }
                    else
                    {
                        BuildingUpgradeActive(false);
                    }
                }
            }
        }
        else
        {
            BuildingUpgradeActive(false);
        }

        BaseTable.NrPvpTech BuildingTechInfo = null;
        // Up to five completed techs get icons in collection order; extra ones are not shown, and
        // a slot is hidden when there is no entry or no table row for it.
        for ( int nTechSlot = 0; nTechSlot < 5; ++nTechSlot )
        {
            if ( buildingUpdateIDList.Count <= nTechSlot ||
                 buildingUpdateIDList.Count == 0 )
            {
                m_tBottomLeft.tBuildingInfo.Sprite_Build[nTechSlot].gameObject.SetActive(false);
                continue;
            }

            BuildingTechInfo = NrTSingleton<BaseTable.TablePvpTech>.Instance.Get(buildingUpdateIDList[nTechSlot], SimBattleStage.battleRoom.Type);
            if ( null != BuildingTechInfo )
            {
                m_tBottomLeft.tBuildingInfo.Sprite_Build[nTechSlot].spriteName = BuildingTechInfo.imageName;
            }

            m_tBottomLeft.tBuildingInfo.Sprite_Build[nTechSlot].gameObject.SetActive(null != BuildingTechInfo);
        }
    }

    /// <summary>
    /// Refreshes the selected general's HP, skill icon and cooldown, and up to five soldier faces.
    /// The panel is hidden if the room no longer has the unit, and the method stops early if the
    /// general's table row is missing.
    /// </summary>
    private void UpdateUnitInfo()
    {
        if (null == m_SelectUnit ||
            null == m_SelectUnitInfo)
        {
            return;
        }

        m_tBottomLeft.tGeneralInfo.Label_HP.text = string.Format("{0} / {1}", (int)(m_SelectUnit.GetCurrentHPValue() * m_SelectUnitInfo.HP), m_SelectUnitInfo.HP);
        m_tBottomLeft.tGeneralInfo.ProgressBar_HP.value = m_SelectUnit.GetCurrentHPValue();

        BattleUnit SelectedUnit = SimBattleStage.battleRoom.GetUnit(m_SelectUnit.ID);
        if (null == SelectedUnit)
        {
            m_tBottomLeft.tGeneralInfo.Trans_Root.gameObject.SetActive(false);
            return;
        }

        m_tBottomLeft.tGeneralInfo.Trans_Root.gameObject.SetActive(true);

        List<BattleUnit> soldierList = SelectedUnit.generalSoldiers;

        BaseTable.NrUnitInfo GeneralInfo = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(m_SelectUnit.kind, SimBattleStage.battleRoom.Type);
        BaseTable.NrUnitInfo SoldierInfo = null;

        BattleUnitViewer unitViewer = null;

        if ( null == GeneralInfo )
        {
            return;
        }

        // The skill icon comes from the general's first skill in the magic table, looked up with
        // battle type NONE.
        BaseTable.NrMagicInfo sMagicInfo = NrTSingleton<BaseTable.TableMagicInfo>.Instance.Get(GeneralInfo.GeneralSkill1, GameDef.eBattleType.NONE);
        if ( null != sMagicInfo )
        {
            m_tBottomLeft.tGeneralInfo.Sprite_Skill.spriteName = sMagicInfo.MAGIC_IMAGE;
        }

        if (null != SelectedUnit.magics &&
            0 < SelectedUnit.magics.Count &&
            null != SelectedUnit.magics[0])
        {
            float fGauge = (float)SelectedUnit.magics[0].GetMagicCoolTimePercent();
            float fCoolTime = (float)SelectedUnit.magics[0].GetMagicCoolTime();
            // The gauge and the time label are shown only at 0.2 or more, and the label shows the
            // cooldown value rounded to whole units.
            m_tBottomLeft.tGeneralInfo.FiledlSprite_SkillTime.gameObject.SetActive(0.2f <= fGauge);
            m_tBottomLeft.tGeneralInfo.Label_SkillTime.gameObject.SetActive(0.2f <= fGauge);
            if (0.2f <= fGauge)
            {
                m_tBottomLeft.tGeneralInfo.FiledlSprite_SkillTime.fillAmount = fGauge;
                m_tBottomLeft.tGeneralInfo.Label_SkillTime.text = string.Format("{0:F0}", fCoolTime);
            }
        }

        for (int nSoldierIndex = 0; nSoldierIndex < 5; nSoldierIndex++)
        {
            // With no soldier list the loop stops at once, so all five soldier slots keep their
            // previous state.
            if (null == soldierList)
                break;

            if (0 == soldierList.Count ||
                nSoldierIndex >= soldierList.Count)
            {
                m_tBottomLeft.tGeneralInfo.Sprite_Unit[nSoldierIndex].gameObject.SetActive(false);
            }
            else
            {
                unitViewer = BattleRoomViewer.viewer.GetUnit(soldierList[nSoldierIndex].ID);
                if (null == unitViewer)
                {
                    // Skipping here leaves this slot as it was in the last frame.
                    continue;
                }

				SoldierInfo = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(unitViewer.get_obj().kind, SimBattleStage.battleRoom.Type);
                m_tBottomLeft.tGeneralInfo.Sprite_Unit[nSoldierIndex].gameObject.SetActive(true);
                m_tBottomLeft.tGeneralInfo.Sprite_Unit[nSoldierIndex].spriteName = string.Format("Pot_{0}_attackMain", SoldierInfo.Code);
            }
        }
    }

    /// <summary>
    /// Shows or hides the whole upgrade group together: its root, icon, time label and fill gauge.
    /// </summary>
    private void BuildingUpgradeActive( bool bActive )
    {
        m_tBottomLeft.tBuildingInfo.Trans_Upgrade.gameObject.SetActive(bActive);
        m_tBottomLeft.tBuildingInfo.Sprite_Upgrade.gameObject.SetActive(bActive);
        m_tBottomLeft.tBuildingInfo.Label_UpgradeTime.gameObject.SetActive(bActive);
        m_tBottomLeft.tBuildingInfo.FilledSprite_Upgragde.gameObject.SetActive(bActive);
    }

}
