/*
 * Drives the PvP attack screen's skill-targeting indicators and its network-status (ping) panel,
 * and declares the holder classes for the screen's top, top-left, top-right, bottom-left and guide
 * controls. InitMagicObject lazily builds a "magicRoot" object under the UI root that parents
 * range, line, circle, straight and sector indicators, all left hidden until a skill uses them.
 * DisableMagicUseEffect hides them only for the object recorded as their user, and
 * ReleaseMagicObject destroys the root so the next init rebuilds it. For the ping panel,
 * Init_PingUI paints the bars and calls Event_Ping, which flips m_bIsPingUIOpen and slides the
 * panel. While the panel is open, ShowPingUI refreshes the four slots and the colosseum kill
 * counts, throttled through Last_Tick.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PROTOCOL.GAME;
using PROTOCOL;
using BaseTable;

public partial class AttackMainPvPDlg : UIForm
{

    public enum eSection
    {
        TOP,
        TOP_LEFT,
        TOP_RIGHT,
        BOTTOM_LEFT, // 디테일컨트롤
        GUIDE
    }

    private delegate void USEMAGIC();

    /// <summary>
    /// Creates whichever indicator objects are missing, so it can be called repeatedly and only
    /// fills the gaps.
    /// </summary>
    private void InitMagicObject()
    {
        // With no root, any leftover object named "magicRoot" is destroyed first, so the scene
        // never holds two roots.
        if (magicRoot == null)
        {
            GameObject parentObject = GameObject.Find("magicRoot");
            DestroyImmediate(parentObject);

            magicRoot = new GameObject("magicRoot");
            magicRoot.transform.parent = GlobalFunc.GetUIRoot().transform;

            // The old children died with the destroyed root, so clearing these references makes
            // every block below rebuild under the new root.
            magicRange = null;
            magicLine = null;
            magicCircle = null;
            magicStraight = null;
            magicSector = null;
        }

        if (magicRange == null)
        {
            string rangeFovPath = "Prefabs/UI/Interface/attack_fov";
            UnityEngine.Object objRangeFov = TsLoaderManager.Instance.Load_Object(rangeFovPath, TsLoadRequest.LoadType.None);
            magicRangeRoot = Instantiate(objRangeFov) as GameObject;
            magicRangeRoot.transform.parent = magicRoot.transform;

            magicRange = NkUtil.GetChild(magicRangeRoot, "attack_range_large");
            magicRange.transform.localScale = new Vector3(1f, 1f, 1f);
            magicRange.transform.position = new Vector3(0f, 0f, 0f);
            // GetComponentInChildren() skips inactive objects by default, so the range object is
            // switched on just long enough to fetch its Renderer, then hidden again.
            magicRange.SetActive(true);
            magicRangeRenderer = magicRange.GetComponentInChildren<Renderer>();
            magicRange.SetActive(false);
        }

        if (magicLine == null)
        {
            string trailPath = "ArtResources/Effects/eff_trail/Trail_general";
            UnityEngine.Object obj = TsLoaderManager.Instance.Load_Object(trailPath, TsLoadRequest.LoadType.None);
            magicLine = Instantiate(obj) as GameObject;
            magicLine.transform.parent = magicRoot.transform;
            magicLine.transform.localScale = new Vector3(1f, 1f, 1f);
            magicLine.transform.position = new Vector3(0f, 0f, 0f);

            // The LineRenderer comes from the direct child "dm_trail", and the "Trail" child is
            // switched off so only the line part of the prefab is visible.
            Transform tr = NkUtil.GetChildNoRecursive(magicLine.transform, "dm_trail");
            magicLine_Render = tr.GetComponent<LineRenderer>();

            Transform tr2 = NkUtil.GetChildNoRecursive(magicLine.transform, "Trail");
            tr2.gameObject.SetActive(false);
        }

        // target (hightlight)
        if (magicCircle == null)
        {
            string circlePath = "Prefabs/Effects/eff_grid_skillrange";
            UnityEngine.Object obj = TsLoaderManager.Instance.Load_Object(circlePath, TsLoadRequest.LoadType.None);
            magicCircle = Instantiate(obj) as GameObject;
            magicCircle.transform.parent = magicRoot.transform;
            // The circle is widened five times on X and Z, and Y stays at 1.
            magicCircle.transform.localScale = new Vector3(5f, 1f, 5f);
            magicCircle.SetActive(false);
        }

        if (magicStraight == null)
        {
            string lineStraightPath = "Prefabs/Effects/eff_grid_skillrange_line";
            UnityEngine.Object obj = TsLoaderManager.Instance.Load_Object(lineStraightPath, TsLoadRequest.LoadType.None);
            magicStraight = Instantiate(obj) as GameObject;
            magicStraight.transform.parent = magicRoot.transform;
            magicStraight.transform.localScale = new Vector3(1f, 1f, 1f);
            magicStraight.transform.position = new Vector3(0f, 0f, 0f);
            magicStraight.SetActive(false);
        }

        if (magicSector == null)
        {
            string lineSectorPath = "Prefabs/Effects/eff_grid_skillrange_sector";
            UnityEngine.Object obj = TsLoaderManager.Instance.Load_Object(lineSectorPath, TsLoadRequest.LoadType.None);
            magicSector = Instantiate(obj) as GameObject;
            magicSector.transform.parent = magicRoot.transform;
            magicSector.transform.localScale = new Vector3(1f, 1f, 1f);
            magicSector.transform.position = new Vector3(0f, 0f, 0f);
            magicSector.SetActive(false);

            // fov case
            magicSectorFov = new GameObject[strUseMagicFov.Length];
            // magicSectorFov is parallel to strUseMagicFov: entry i is the first sector child
            // whose name contains strUseMagicFov[i], and it stays null when no child matches.
            for (int i = 0; i < strUseMagicFov.Length; ++i)
            {
                string fov = strUseMagicFov[i];
                Transform mySector = NkUtil.GetChildContains(magicSector.transform, fov);
                if (mySector != null)
                {
                    magicSectorFov[i] = mySector.gameObject;
                    magicSectorFov[i].SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Converts the angle to text (60 becomes "60") and uses the string lookup.
    /// </summary>
    private GameObject GetUseMagicSector(int fov)
    {
        return GetUseMagicSector(fov.ToString());
    }

    /// <summary>
    /// Linear search over strUseMagicFov. It returns null when the fov is not listed, and also when
    /// it is listed but no child matched it during init.
    /// </summary>
    private GameObject GetUseMagicSector(string fov)
    {
        for (int i = 0; i < strUseMagicFov.Length; ++i)
        {
            if (strUseMagicFov[i] == fov)
            {
                return magicSectorFov[i];
            }
        }
        return null;
    }

    private void MagicRangeDye(Color color)
    {
        // Repeating the last applied color does nothing. lastColor is stored before the renderer
        // check.
        if (color == lastColor)
        {
            return;
        }

        lastColor = color;

        if (magicRangeRenderer == null)
        {
            Debug.LogError("magicRangeRenderer is null");
            return;
        }

        // Renderer.material gives this renderer its own material instance, so setting "_TintColor"
        // recolours only the range indicator and not the shared asset.
        magicRangeRenderer.material.SetColor("_TintColor", color);
    }

    /// <summary>
    /// Destroys the root found by name together with its child indicators, and clears the cached
    /// references so a later InitMagicObject builds fresh objects.
    /// </summary>
    private void ReleaseMagicObject()
    {
        GameObject parentObject = GameObject.Find("magicRoot");
        DestroyImmediate(parentObject);

        magicRangeRoot = null;
        magicRange = null;
        magicRangeRenderer = null;

        magicLine = null;
        magicStraight = null;
        magicSector = null;

        magicSectorFov = null;

        magicRoot = null;
    }

    public void DisableMagicUseEffect(TBaseObj useObj)
    {
        // Only the object currently recorded in magicUseObj can turn the indicators off. A call
        // for any other object is ignored.
        if (!GameObject.ReferenceEquals(useObj, magicUseObj))
        {
            return;
        }

        magicUseObj = null;

        if (magicRange != null)
        {
            magicRange.SetActive(false);
        }
        if (magicLine != null)
        {
            magicLine.SetActive(false);
        }
        if (magicCircle != null)
        {
            magicCircle.SetActive(false);
        }
        if (magicStraight != null)
        {
            magicStraight.SetActive(false);
        }
        if (magicSector != null)
        {
            magicSector.SetActive(false);

            // magicSectorFov is built in the same init block as magicSector, so it is only walked
            // when the sector exists. Null entries are unmatched angles.
            for (int i = 0; i < magicSectorFov.Length; ++i)
            {
                if (magicSectorFov[i] != null)
                {
                    magicSectorFov[i].SetActive(false);
                }
            }
        }

        // Hiding the indicators also resets both skill-use flags, so the next skill press starts
        // from a clean state.
        IsSkillButtonClick = false;
        isSkillUse = false;
    }

    /// <summary>
    /// Returns the bottom bar's usable width and its height in screen pixels, scaled from a
    /// 1280x720 layout. Example: on a 1920x1080 screen both rates are 1.5. A bar of 1000x100 gives
    /// W2 = (1000 - 362) * 1.5 = 957 and H = 150.
    /// </summary>
    public Vector2 Get_BottomUI_WH()
    {
        float xRate = UnityEngine.Screen.width / 1280f;
        float yRate = UnityEngine.Screen.height / 720f;

        float fWidth_Sub = 362f;

        float H = (float) _bottomLeftCtrl.Sprite_backImagebar.height * yRate;
        float W = (float) _bottomLeftCtrl.Sprite_backImagebar.width;
        // The raw sprite width has 362 removed before scaling, while the height is scaled whole.
        float W2 = (W - fWidth_Sub) * xRate;

        Vector2 v = new Vector2(W2, H);
        return v;
    }

    #region LeftTopUI

    public class TopLeftCtrl //: TopCtrl
    {
        public UILabel Label_ResourceQty;
        public UISlider Slider_Resource;

        public UILabel Label_DropLimitText;
        public UILabel Label_DropLimitTitleText;
        public UISlider Slider_DropLimit;

        public UILabel Label_GuideCondition;
        public UILabel Label_GuideConditionInfo;
        public GameObject Gameobj_GuideCondition_WIN;

        public Transform Trans_RewardGet_Button2;

        public Transform Trans_NetworkStatus;

        public UIButtonEx Btn_Side;
        public UIButtonEx Btn_KillCount;
        public Transform Trans_Icon1;
        public Transform Trans_Icon2;

        /// <summary>
        /// One entry per battle-room slot index 0 to 3. The constructor leaves them null, and the
        /// ping methods index them directly, so they must be assigned before Init_PingUI runs.
        /// </summary>
        public PingUI[] LeftPingUI = new PingUI[4];

        public TopLeftCtrl()
        {
            for (int i = 0; i < 4; ++i)
                LeftPingUI[i] = null;
        }
    }
    public class PingUI
    {
        public UnityEngine.Transform Trans_PingRoot;
        public UnityEngine.Transform Trans_Disconnect;
        public UISprite Sprite_TeamColor;
        /// <summary>
        /// Five bar sprites per slot, matching the five-step loops in Init_PingUI and Set_PingUI.
        /// </summary>
        public UISprite[] Sprite_Ping = new UISprite[5];
        public UILabel Label_KillCount;

        public PingUI()
        {
            for (int i = 0; i < 5; ++i)
                Sprite_Ping[i] = null;
        }

        public void Active_Disconnect(bool IsDisconnect)
        {
            Trans_Disconnect.gameObject.SetActive(IsDisconnect);
        }

        public void Active_PingRoot(bool IsGameOver)
        {
            // The root is shown when the argument is true. Callers pass "slot occupied" or "player
            // not game over".
            Trans_PingRoot.gameObject.SetActive(IsGameOver);
        }

        public void Set_KillCount(int a_nKillCount)
        {
            Label_KillCount.text = string.Format("{0}", a_nKillCount);
        }
    }
    #endregion

    #region TopCenterUI
    public class TopCtrl
    {

        public UILabel Label_CountDown;
        public UILabel Label_CountDownText;

        public TopCtrl()
        {
        }
    }
    #endregion

    #region RightTopUI;
    public class TopRightCtrl
    {
        public GameObject Gameobj_Message;

        public UILabel Label_SelectedName;
        public UISprite Sprite_Img_Kangketo;

        public UIScrollView scrollView_General;
        public UIGrid Gird_GeneralControl;

        public GameObject Gameobj_AllSelcetButton_Sliced;

        public Transform Trans_Palace;
        public GameObject Gameobj_SelctPalace;
        public UIFilledSprite FilledSprite_Palace;
        public UISprite Sprite_Palace;

        public GameObject Gameobj_SelectMechanic;
        public GameObject Gameobj_SelectMechanic_Sliced;
    }
    #endregion

    #region LeftDetailBottom
    public class BottomLeftCtrl
    {
        public UIScrollView _scrollView;
        /// <summary>
        /// Both dictionaries map each eGridType to its grid, one set for normal items and one for
        /// the cancel area.
        /// </summary>
        public Dictionary<eGridType, UIGrid> GirdList;
        public Dictionary<eGridType, UIGrid> CancelGirdList;

        public GameObject Gameobj_General;
        public GameObject Gameobj_General_All;
        public UIGrid Gird_GeneralAll_Info;
        public UIGrid Gird_GeneralAll_Skill;
        /// <summary>
        /// Its width and height feed Get_BottomUI_WH.
        /// </summary>
        public UISprite Sprite_backImagebar;
        public UISprite Spriet_MinimapFrame;
        
        public GameObject Gameobj_ButtonBasicInfo;
        public UIProgressBar Progress_HPbar;
        public UISprite Sprite_Face;
        public UILabel Label_GeneralName;
        public UILabel Label_RemainTime;

        public GameObject Gameobj_GeneralSkill;
        public GameObject Gameobj_BtnSkill;
        public UISprite Sprite_Skill;
        public UIFilledSprite fillsprite_generalSkill;
        public UILabel Label_Skill;


        public UIButtonEx Button_SmartPing;
        public Transform Trans_SmartPingOn;
        public Transform Trans_SelectSmartPing;
        public UIButtonEx Button_SelectSmartPingCancel;
        public Transform Trans_SelectSmartPingType;
        public UIButtonEx Button_SmartPingType_Omw;
        public UIToggle Toggle_SmartPingType_Omw;
        public UIButtonEx Button_SmartPingType_Warning;
        public UIToggle Toggle_SmartPingType_Warning;
        public UIButtonEx Button_SmartPingType_Attack;
        public UIToggle Toggle_SmartPingType_Attack;
        public Transform Trans_SmartPingSystemMessage;

        public struct tDistribute
        {
            public Transform Trans_Distribute;
            public UIButtonEx Button_Plus;
            public UIButtonEx Button_Minus;
            public UIButtonEx Button_Save;
        }

        public tDistribute m_tDistribute;

        public GameObject Gameobj_SelectCancel;
        public UISprite Sprite_Cancel_Face;

        public GameObject Gameobj_Menu;
        public UIButtonEx Button_Menu;
        public UIButtonEx Button_AutoMake;
        public UISprite Sprite_AutoMake;

        public GameObject Gameobj_MakeUnit;
        public GameObject Gameobj_AdditionalBg_Unit;
        public GameObject Gameobj_BuildingCancel;
        public GameObject GameObj_BuildCancelButton;
        public UIButtonEx Button_BuildingCanel;
        public UISprite Sprite_BuildingCancel;
        public UILabel Label_BuildingCancel;

        public GameObject GameObj_Minimap;

        // minimap 영역
        public UISprite Sprite_Minimap;
        public UIEventTrigger Trigger_Minimap;

        // selectedInfo 영역
        public GameObject GameObj_SelectedInfo;
        public UILabel Label_SelectedInfoTitle;
        public UILabel Label_SelectedInfo;
        public UILabel Label_price;

        public UISlicedSprite Sprite_building;

        public Transform Trans_RemoveBuilding;
        public UIButtonEx Button_RemoveBuilding;
        public UISprite Sprite_RemoveBuilding;
        public UILabel Label_RemoveBuilding;
        public UIBlink Blink_RemoveBuilding;
        public float fClippingWidth;
    }
    #endregion

    #region LeftGuide
    public class Guide
    {
        public UILabel Label_GuideContents;
        public GameObject Gameobj_Guide_WIN; 
    }
    #endregion

    public enum eGridType
    {
        NONE,
        DEFAULT,
        BUILDING,
        GENERAL
    }

    public void OnClick_Ping()
    {
        Event_Ping();
    }

    /// <summary>
    /// In a NORMAL battle the panel is simply hidden and the open state is left untouched.
    /// </summary>
    public void Event_Ping()
    {
        if (NrTSingleton<CPvproom>.Instance.BattleType == (int)SIM.BattleType.NORMAL)
        {
            _topLeftCtrl.Trans_NetworkStatus.gameObject.SetActive(false);
            return;
        }

        // The slide distance is 150 units in COLOSSEUM (4 vs 4) and 71 otherwise. Opening moves
        // the panel right and closing moves it left by the same amount, so an open followed by a
        // close restores the original local position.
        bool bIs4Vs4 = (NrTSingleton<CPvproom>.Instance.BattleType == (int)SIM.BattleType.COLOSSEUM) ? true : false;

        Vector3 v = Vector3.zero;
        if (m_bIsPingUIOpen == false)
        {
            m_bIsPingUIOpen = true;
            v = (bIs4Vs4) ? (Vector3.right * 150) : (Vector3.right * 71);
        }
        else
        {
            m_bIsPingUIOpen = false;
            v =  (bIs4Vs4)? (Vector3.left * 150) : (Vector3.left * 71);
        }


        _topLeftCtrl.Trans_NetworkStatus.localPosition = _topLeftCtrl.Trans_NetworkStatus.localPosition + v;
        // Icon1 is visible while the panel is open, and Icon2 while it is closed.
        _topLeftCtrl.Trans_Icon1.gameObject.SetActive(m_bIsPingUIOpen);
        _topLeftCtrl.Trans_Icon2.gameObject.SetActive(!m_bIsPingUIOpen);

        StartCoroutine(Co_PingActive());

        
    }

    /// <summary>
    /// Switches the panel off for one frame and back on. Every toggle that reaches the coroutine
    /// therefore ends with the panel active, whichever way it slid.
    /// </summary>
    IEnumerator Co_PingActive()
    {
        _topLeftCtrl.Trans_NetworkStatus.gameObject.SetActive(false);
        yield return null;
        _topLeftCtrl.Trans_NetworkStatus.gameObject.SetActive(true);
    }

    public void ShowPingUI()
    {
        // Refreshes nothing while the panel is closed.
        if (m_bIsPingUIOpen == false)
            return;

        long Tick = PublicMethod.GetTick();
        // Throttle: the four slots are re-read only when more than 3000 ticks of
        // PublicMethod.GetTick have passed since the last refresh.
        if ((Tick - Last_Tick) <= 3000)
            return;

        Last_Tick = PublicMethod.GetTick();
        {

            // Each slot index 0 to 3 gets the battle room's ping for that slot.
            for (int index = 0; index < 4; ++index)
            {
                Set_PingUI(index, NrTSingleton<CPvproom>.Instance.GetBattleRoomPing(index));
            }

            Set_KillCountUI();
        }
    }

    public void Init_PingUI()
    {
        // Solo play has no other players to monitor, so the panel is hidden and nothing is
        // initialised.
        if (SimBattleStage.battleRoom.IsSoloPlay)
        {
            _topLeftCtrl.Trans_NetworkStatus.gameObject.SetActive(false);
            return;
        }


        int nPingDefaultKind = 1;
        // Colour kind 1 is the starting colour for every bar. Without that table row the method
        // stops before touching the bars or opening the panel.
        PvpPingColorInfo _ColorInfo = NrTSingleton<TablePvpPingInfo>.Instance.GetColorInfo(nPingDefaultKind);
        if (_ColorInfo == null)
        {
            NDebug.LogError("PvpPingColorInfo is null");
            return;
        }

        // Table channels are 0–255 and Unity's Color takes 0–1. For example, R = 255 gives 1.0 and
        // R = 128 gives about 0.502.
        Color color = new Color(_ColorInfo.R / 255f, _ColorInfo.G / 255f, _ColorInfo.B / 255f, _ColorInfo.A / 255f);

        for (int i = 0; i < 4; ++i)
        {
            for (int j = 0; j < 5; ++j)
            {
                _topLeftCtrl.LeftPingUI[i].Sprite_Ping[j].color = color;
                _topLeftCtrl.LeftPingUI[i].Set_KillCount(0);
            }
        }

        // Event_Ping flips the open flag, so from the initial closed state this opens the panel
        // and slides it right.
        Event_Ping();
    }

    /// <summary>
    /// Updates one slot from a ping value looked up in the ping table.
    /// </summary>
    public void Set_PingUI(int index, int a_nPing)
    {
        // A slot UID of 0 marks an empty slot, which is hidden and skipped.
        if (NrTSingleton<CPvproom>.Instance.GetSlotUID(index) == 0)
        {
            _topLeftCtrl.LeftPingUI[index].Active_PingRoot(false);
            return;
        }

        _topLeftCtrl.LeftPingUI[index].Active_PingRoot(true);

        NrPvpPingInfo _PingInfo = NrTSingleton<TablePvpPingInfo>.Instance.GetFromPing(a_nPing);
        if (_PingInfo == null)
        {
            NDebug.LogError("NrPvpPingInfo is null");
            return;
        }

        // A ping kind of 6 or higher turns on the disconnect marker.
        bool IsDisconnect = (_PingInfo.pingkind >= 6) ? true : false;
        _topLeftCtrl.LeftPingUI[index].Active_Disconnect(IsDisconnect);

        for (int i = 0; i < 5; ++i)
        {
            // A colorvalue of 0 hides that bar. Any other value is a colour kind looked up in the
            // table.
            if (_PingInfo.colorvalue[i] == 0)
            {
                _topLeftCtrl.LeftPingUI[index].Sprite_Ping[i].gameObject.SetActive(false);
            }
            else
            {
                PvpPingColorInfo _ColorInfo = NrTSingleton<TablePvpPingInfo>.Instance.GetColorInfo(_PingInfo.colorvalue[i]);
                // If the colour row is missing, the error is logged and the bar keeps its previous
                // visibility and colour.
                if (_ColorInfo == null)
                {
                    NDebug.LogError("PvpPingColorInfo is null");
                }
                else
                {
                    _topLeftCtrl.LeftPingUI[index].Sprite_Ping[i].gameObject.SetActive(true);
                    Color color = new Color(_ColorInfo.R / 255f, _ColorInfo.G / 255f, _ColorInfo.B / 255f, _ColorInfo.A / 255f);
                    _topLeftCtrl.LeftPingUI[index].Sprite_Ping[i].color = color;
                }
            }
        }

    }

    /// <summary>
    /// Kill counts are shown only in COLOSSEUM battles.
    /// </summary>
    private void Set_KillCountUI()
    {
        if (NrTSingleton<CPvproom>.Instance.BattleType != (int)SIM.BattleType.COLOSSEUM)
            return;

        if (SimBattleStage.battleRoom == null)
            return;

        List<long> PlayerIdList = SimBattleStage.battleRoom.GetPlayerIdList();
        for (int i = 0; i < PlayerIdList.Count; ++i)
        {

            Simulator.BattlePlayer _Player = SimBattleStage.battleRoom.GetPlayer(PlayerIdList[i]);
            if (_Player == null)
            {
                NDebug.LogError("BattlePlayer is null");
                continue;
            }

            int nKillcount = _Player.GetTotalKillUnit();
            int nIndex = NrTSingleton<CPvproom>.Instance.GetUserSlotIndex(PlayerIdList[i]);

            // An index of -1 means the player has no slot on the panel.
            if (nIndex == -1)
                continue;

            // A slot's row stays visible only while its player is not game over.
            _topLeftCtrl.LeftPingUI[nIndex].Active_PingRoot(!_Player.GameOver);
            _topLeftCtrl.LeftPingUI[nIndex].Set_KillCount(nKillcount);
        }
    }

    public void OnClick_PingDetail()
    {
        // Opens the detailed network-status window, PVP_PingUIDlg, from the "NetworkStatus_Win"
        // prefab under "UI Root (2D)".
        UIFormManager.Instance.OpenUIForm<PVP_PingUIDlg>("NetworkStatus_Win", TsLoadRequest.LoadType.None, "UI Root (2D)");
    }
}
