/*
 * Drives the in-battle attack HUD. SetControl walks the prefab hierarchy once and binds widgets
 * into separate control sets for NORMAL, QUEST, HUNT and TUTO, kept in arrays indexed by the enum
 * value. Modes that share a section GameObject end up pointing at the same widgets. SetUI stores
 * the mode in _type, and most setters then write only into the set at that index, so SetControl
 * must run before Open, SetUI or any setter. Battle code pushes timer, loot, score, drop-limit and
 * reserve-unit data in through public methods, while Update, only while visible, steps the
 * countdown blink and the general cooldown gauges.
 */
using static AC;
using ValtaNix;
using Teldetec.Framework.Stage;
using PROTOCOL;
using PROTOCOL.GAME;
using Simulator;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// Each control-set array has four slots, filled by the SetControl* methods at 0 for NORMAL, 1 for
/// QUEST, 2 for HUNT and 3 for TUTO. That is the declaration order of eType, so reordering the enum
/// would make (int)_type pick the wrong set.
/// </summary>
public class AttackMainDlg : UIForm
{
	/// <summary>
	/// COUNT equals 4, the length of the control-set arrays. It has no entry in _goSectionList and
	/// no control set, so it is not a usable argument for SetUI.
	/// </summary>
	public enum eType
	{
		NORMAL,
		QUEST,
		HUNT,
		TUTO,
		COUNT
	}

	/// <summary>
	/// Keys for the root GameObject of each screen area. SetControlSection maps the same root under
	/// several modes; for example, TOP_RIGHT and CENTER are one object for all four modes.
	/// </summary>
	public enum eSection
	{
		TOP_LEFT,
		TOP_RIGHT,
		BOTTOM_LEFT,
		CENTER
	}

	/// <summary>
	/// These values index both fBlinkTypeTick and BattleTimeColor in tBattleTimeBlink, which are
	/// allocated with two entries, so only BCT_DEFAULT (0) and BCT_BLINK (1) are usable states.
	/// </summary>
	private enum BlinkColorType
	{
		BCT_DEFAULT,
		BCT_BLINK,
		BCT_MAX
	}

	/// <summary>
	/// One slot of the reserve-unit grid, stored in _unitCtrlList under its child name such as
	/// "Unit03". The update code sets _spriteBlack's fillAmount to 1 to cover the slot as blocked
	/// (drop-limited, zero count, not enough drop space, no items left) and to 0 as ready. Values
	/// in between show item cooldowns.
	/// </summary>
	public class BottomLeftUnit
	{
		public GameObject _go;

		public UIToggle _toggle;

		public UIButtonEx _button;

		public UISprite _spriteFace;

		public UIFilledSprite _spriteBlack;

		public UILabel _labelCount;

		public UISprite _spriteBonus;

		public UILabel Label_UsePopulationNum;

		public UILabel Label_level;
	}

	public class BottomLeftBuilding
	{
		public GameObject _go;

		public UIToggle _toggle;

		public UIButtonEx _button;

		public UISlicedSprite _spriteFace;

		public UIFilledSprite _spriteBlack;

		public UILabel _labelPrice;

		public UILabel _labelLevel;

		public UISprite _spritePrice;
	}

	/// <summary>
	/// Despite the name, instances are built from the "UnitNN" children of the bottom-left
	/// Grid_General and kept in BottomLeftCtrl._generalCtrlList. _spriteBlack is switched to a
	/// vertical, non-inverted fill for the deploy cooldown. _spriteHp shows the general's health,
	/// and _goNextLife is shown for a general that is in treatment or reported dead.
	/// </summary>
	public class TopRightGeneral
	{
		public GameObject _go;

		public UIToggle _toggle;

		public UIButtonEx _button;

		public UISlicedSprite _spriteFace;

		public UIFilledSprite _spriteBlack;

		public UIProgressBar _spriteHp;

		public GameObject _goNextLife;

		public UILabel _labelRemainTime;

		public UIFilledSprite _spriteRed;
	}

	/// <summary>
	/// Which fields get bound depends on the mode. NORMAL also gets the ranking icon, score and
	/// defeat-score panels, victory stars and grade-gold bonus. QUEST gets the guide-condition
	/// widgets. HUNT and TUTO get only the name, resource and win-rate widgets plus the minimised
	/// victory object. Unbound fields stay null, which is why several setters check for null before
	/// use.
	/// </summary>
	public class TopLeftCtrl
	{
		public GameObject _goName;

		public UISprite _spriteRanking;

		public UILabel _labelName;

		public GameObject _goPlayerAlly1;

		public UILabel _labelPlayerAllyName1;

		public GameObject _goPlayerAlly2;

		public UILabel _labelPlayerAllyName2;

		public GameObject _goPlayerEnemy1;

		public UILabel _labelPlayerEnemyName1;

		public GameObject _goPlayerEnemy2;

		public UILabel _labelPlayerEnemyName2;

		public GameObject _goScore;

		public UILabel _labelAchievement;

		public GameObject _goDefeatScore;

		public UILabel _labelDefeatScore;

		public UISprite _spriteRice;

		public UILabel _labelResourceQty;

		public UISlider _sliderResource;

		public UISprite _spriteResourceEffect;

		public UILabel Label_GuideCondition;

		public UILabel Label_GuideConditionInfo;

		public GameObject Gameobj_GuideCondition_WIN;

		public Transform Trans_RewardGet_Button2;

		public UISlider _sliderWinRate;

		public UILabel _labelDestroyNum;

		public UISprite _spriteBar;

		public GameObject gameObj_Victory;

		public GameObject gameObj_victory_star_1;

		public GameObject gameObj_victory_star_2;

		public GameObject gameObj_victory_star_3;

		public UIGrid grid_stars;

		public Transform Trans_PlunderGrade_Gold_Bonus;

		public UILabel Label_PlunderGrade_Gold_Bonus;

		public UILabel Label_PlunderGrade_Gold_Bonus_Title;
	}

	/// <summary>
	/// All four modes share the 02.TopRight root, so the four TopRightCtrl instances reference the
	/// same countdown labels and finish button. _sliderCountDown is bound only for NORMAL and
	/// QUEST, and only the NORMAL setup attaches the finish-battle click handler.
	/// </summary>
	public class TopRightCtrl
	{
		public UIButton _buttonFinishBattle;

		public UILabel _labelCountDown;

		public UILabel _labelCountDownText;

		public UISlider _sliderCountDown;

		public Transform _transIcon_Time;

		public UILabel _labelDestroyNumMy;

		public UILabel _labelDestroyNumEnemy;
	}

	/// <summary>
	/// Filled per mode by the SetControlBottomLeft* methods. NORMAL, QUEST and HUNT read the shared
	/// 05.BottomLeft root. TUTO reads 06.BottomLeft_Tuto and binds only the unit grid and the
	/// drop-limit slider. HUNT and TUTO leave _buttonFindEnemy and _labelCostFindEnemy null.
	/// </summary>
	public class BottomLeftCtrl
	{
		public UIButton _buttonFindEnemy;

		public UILabel _labelCostFindEnemy;

		public UIScrollView _scrollView;

		public UIGrid _gridUnit;

		public UIGrid _gridBuilding;

		public UISlider _sliderDropLimit;

		public UILabel _labelDropLimitText;

		public UIFilledSprite _spriteBlack;

		public GameObject _goGeneral;

		public UIButtonEx _buttonDistributtion;

		public UIButtonEx _buttonCall;

		public UISprite _spriteFace;

		public UILabel _labelName;

		public GameObject _goMinimap;

		public UISprite _spriteMinimap;

		public UIButtonEx _buttonExtension;

		public UILabel _labelReservation;

		/// <summary>
		/// Keys are "Unit01", "Unit02" and so on, built from the grid's child names. A slot whose
		/// child is missing is simply absent, so lookups by key assume the prefab has a contiguous
		/// run of slots up to the count the caller iterates.
		/// </summary>
		public Dictionary<string, BottomLeftUnit> _unitCtrlList = new Dictionary<string, BottomLeftUnit>();

		public Dictionary<int, BottomLeftBuilding> _buildingCtrlList = new Dictionary<int, BottomLeftBuilding>();

		/// <summary>
		/// Keyed like _unitCtrlList. The general at GeneralTableList[i] is shown in slot "Unit"
		/// plus i, so GeneralTableList[1] goes to "Unit01" and index 0 of that list never gets a
		/// slot.
		/// </summary>
		public Dictionary<string, TopRightGeneral> _generalCtrlList = new Dictionary<string, TopRightGeneral>();

		public UIScrollView _scrollView_general;

		public UIGrid _gridGeneral;

		public Transform trans_specialGeneral;

		public UIToggle toggle_specialGeneral;

		public UIButtonEx btn_specialGeneral;

		public UIFilledSprite _fill_specialGeneral;
	}

	/// <summary>
	/// Built only for NORMAL (index 0) and QUEST (index 1), both from the shared Center root.
	/// UpdateVictoryEffect only runs in NORMAL, so it reads index 0.
	/// </summary>
	public class CenterCtrl
	{
		public GameObject gameObj_Victory_50;

		public GameObject gameObj_Victory_75;

		public GameObject gameObj_Victory_100;
	}

	/// <summary>
	/// Countdown-blink state. All times are snapshots of m_fBattleTime, which counts down, so
	/// elapsed time is always an earlier snapshot minus the current value. Because this is a struct
	/// held in a field, the code mutates it in place through this.m_tBattleTimeBlick; copying it
	/// into a local would change only the copy.
	/// </summary>
	private struct tBattleTimeBlink
	{
		public bool bStart;

		public float fStartTime;

		public float fElapseTime;

		/// <summary>
		/// Remaining time when the current burst of flashes began. A new burst may start once at
		/// least one second of countdown has passed since then.
		/// </summary>
		public float fTotalBlinkTick;

		public bool bColorStart;

		/// <summary>
		/// Remaining time at the last colour change; the hold time for the current colour state is
		/// measured from it.
		/// </summary>
		public float fColorTick;

		/// <summary>
		/// Hold time per colour state: 0.25 s on the default colour and 0.05 s on red.
		/// </summary>
		public float[] fBlinkTypeTick;

		public int iColorState;

		/// <summary>
		/// Completed red flashes in the current burst; the burst stops after two.
		/// </summary>
		public int iBlinkCnt;

		public Color[] BattleTimeColor;
	}

	private const string UI_NAME = "AttackMain_New7";

	private AttackMainDlg.eType _type;

	/// <summary>
	/// Maps mode to section to root GameObject and is filled by SetControlSection. Several entries
	/// hold the same object, so SetActive through one mode's entry also changes what every other
	/// mode sharing that root shows.
	/// </summary>
	private Dictionary<AttackMainDlg.eType, Dictionary<AttackMainDlg.eSection, GameObject>> _goSectionList = new Dictionary<AttackMainDlg.eType, Dictionary<AttackMainDlg.eSection, GameObject>>();

	/// <summary>
	/// Each array has four slots, but _centerCtrlList gets only indices 0 and 1, while the other
	/// three arrays get all four. Reading an unfilled slot yields null.
	/// </summary>
	private AttackMainDlg.CenterCtrl[] _centerCtrlList = new AttackMainDlg.CenterCtrl[4];

	private AttackMainDlg.TopLeftCtrl[] _topLeftCtrlList = new AttackMainDlg.TopLeftCtrl[4];

	private AttackMainDlg.TopRightCtrl[] _topRightCtrlList = new AttackMainDlg.TopRightCtrl[4];

	private AttackMainDlg.BottomLeftCtrl[] _bottomLeftCtrlList = new AttackMainDlg.BottomLeftCtrl[4];

	/// <summary>
	/// Shared scratch buffer for formatting. Callers clear Length before appending, so earlier text
	/// is not carried into the result.
	/// </summary>
	private StringBuilder m_sbTempString = new StringBuilder();

	/// <summary>
	/// Holds the achievement text between UpdateMainGenerallUI calls. After the battle has ended,
	/// that method leaves it unchanged and writes the last value back to the label.
	/// </summary>
	private string m_strAchievement;

	/// <summary>
	/// Seconds left in the current phase, clamped to at least 0 by UpdateMainGenerallUI. The blink
	/// timing and GetPlayTime read this value instead of frame time, so the blink only advances
	/// when that method feeds a new value.
	/// </summary>
	private float m_fBattleTime;

	private AttackMainDlg.tBattleTimeBlink m_tBattleTimeBlick;

	public TBaseObj selObj;

	/// <summary>
	/// Set by SetUseSpecialGeneral for kind 1030 and cleared only by initdata. While it is set,
	/// UpdateReservedUnitCountUI keeps the special-general slot hidden.
	/// </summary>
	private bool isUseSpecialGeneral;

	/// <summary>
	/// Makes ShowTimeEffect spawn the time-up effect at most once until this is cleared; Open and
	/// ShowStartNormalBattle clear it.
	/// </summary>
	private bool istimeeffectrender;

	/// <summary>
	/// The spawned time-up effect. Open and ShowStartNormalBattle destroy it early; otherwise it is
	/// removed 30 seconds after spawning.
	/// </summary>
	private GameObject time_eff;

	/// <summary>
	/// One flag per victory threshold, so each overlay plays at most once per opening; initdata
	/// clears all three.
	/// </summary>
	private bool show_break_effect_50;

	private bool show_break_effect_75;

	private bool show_break_effect_100;

	/// <summary>
	/// Number of victory overlays that have finished. CompleteVictoryEffect uses it to light stars
	/// one to three in order.
	/// </summary>
	private int show_start_count;

	/// <summary>
	/// Guards ShowStartNormalBattle so the start text and the effect cleanup happen once per
	/// opening.
	/// </summary>
	private bool isStartBattleUI;

	private const float BATTLE_BLINK_TIME = 1f;

	private const int BATTLE_BLINK_CNT = 2;

	/// <summary>
	/// Kinds reported dead through UpdateGeneralUntilNextLifeButtonActive. The per-frame cooldown
	/// update sets their gauge to 0, and initdata empties the list. A kind can appear more than
	/// once, which Contains tolerates.
	/// </summary>
	private List<int> die_general_list = new List<int>();

	public override void BindUIControls()
	{
	}

	public override void BindUIEvents()
	{
	}

	/// <summary>
	/// Allocates and seeds the blink arrays. It has to run before StartBattleTimeBlink, which
	/// writes into BattleTimeColor.
	/// </summary>
	public override void Init()
	{
		this.InitializeBattleTimeBlink();
	}

	/// <summary>
	/// Order matters here. SetControlSection builds _goSectionList, which every later SetControl*
	/// call reads. The top-right and bottom-left calls also look up the UIEventAttackMain scene
	/// object by name, so that object must already exist and be active.
	/// </summary>
	public override void SetControl()
	{
		// Each call passes the dialog name, a grid name and the UIEventAttackMain object name. The
		// same dialog and grid names are read back later with TablePrefabControl.GetList to size
		// the slot loops.
		NrTSingleton<PrefabControlSettings>.Instance.Load("AttackMain_New7", "UnitGrid", "UIEventAttackMain", true);
		NrTSingleton<PrefabControlSettings>.Instance.Load("AttackMain_New7", "Grid_General", "UIEventAttackMain", true);
		NrTSingleton<PrefabControlSettings>.Instance.Load("AttackMain_New7", "TutoUnitGrid", "UIEventAttackMain", true);
		this.SetControlSection();
		this.SetControlCenter();
		this.SetControlCenterQuest();
		this.SetControlTopLeft();
		this.SetControlTopLeftQuest();
		this.SetControlTopLeftTuto();
		this.SetControlTopLeftHunt();
		this.SetControlTopRight();
		this.SetControlTopRightQuest();
		this.SetControlTopRightTuto();
		this.SetControlTopRightHunt();
		this.SetControlBottomLeft();
		this.SetControlBottomLeftQuest();
		this.SetControlBottomLeftTuto();
		this.SetControlBottomLeftHunt();
	}

	/// <summary>
	/// All per-frame work is skipped while the dialog is hidden, so the blink and the cooldown
	/// gauges freeze until it is visible again.
	/// </summary>
	public override void Update()
	{
		if (!base.Visible)
		{
			return;
		}
		base.Update();
		this.BattleTimeBlinkUpdate();
		this.update_general_deploy_cooltime();
	}

	/// <summary>
	/// Open refreshes the find-enemy cost and the next-life markers for the current _type before
	/// clearing per-battle state, so SetUI should already have chosen the mode.
	/// SimBattleStage.battleRoom must be set, because InitGeneralUntilNextLifeButton reads it
	/// directly.
	/// </summary>
	public override void Open()
	{
		base.Open();
		long cost = NrTSingleton<CTerritory>.Instance.CostFindEnemy();
		this.UpdateAttackFindEnemyUI(cost);
		this.InitGeneralUntilNextLifeButton();
		this.istimeeffectrender = false;
		this.isStartBattleUI = false;
		// A time-up effect can still exist from the previous battle. Destroying it and calling
		// EndBattleTimeBlick puts the countdown labels back to their captured colour. If no effect
		// exists, the blink state is left as it was.
		if (this.time_eff != null)
		{
			UnityEngine.Object.DestroyImmediate(this.time_eff);
			this.EndBattleTimeBlick();
		}
		// Clears the special-general flag, the mission text, the dead-general list, the victory
		// flags and the overlays. OpenInitialize runs the same reset.
		this.initdata();
	}

	public override void OpenInitialize()
	{
		base.OpenInitialize();
		this.initdata();
	}

	private void initdata()
	{
		this.isUseSpecialGeneral = false;
		this.inactive_mission_text();
		this.die_general_list.Clear();
		// Turning optionCanBeNone on lets the toggle be switched off even when it belongs to a
		// group that would otherwise keep one option checked. Turning it back off restores the
		// group rule. The same three steps recur wherever a toggle is cleared in this class.
		if (this._bottomLeftCtrlList[(int)this._type].toggle_specialGeneral.value)
		{
			this._bottomLeftCtrlList[(int)this._type].toggle_specialGeneral.optionCanBeNone = true;
			this._bottomLeftCtrlList[(int)this._type].toggle_specialGeneral.value = false;
			this._bottomLeftCtrlList[(int)this._type].toggle_specialGeneral.optionCanBeNone = false;
		}
		this.show_start_count = 0;
		this.show_break_effect_50 = false;
		this.show_break_effect_75 = false;
		this.show_break_effect_100 = false;
		// Only the NORMAL overlays and stars are reset, because only NORMAL binds the stars and
		// UpdateVictoryEffect runs only in NORMAL mode.
		this._centerCtrlList[0].gameObj_Victory_50.SetActive(false);
		this._centerCtrlList[0].gameObj_Victory_75.SetActive(false);
		this._centerCtrlList[0].gameObj_Victory_100.SetActive(false);
		this._topLeftCtrlList[0].gameObj_Victory.SetActive(false);
		this._topLeftCtrlList[0].gameObj_victory_star_1.SetActive(false);
		this._topLeftCtrlList[0].gameObj_victory_star_2.SetActive(false);
		this._topLeftCtrlList[0].gameObj_victory_star_3.SetActive(false);
	}

	public override void Close()
	{
		base.Close();
	}

	public override void Hide()
	{
		base.Hide();
	}

	public override void Show()
	{
		base.Show();
	}

	/// <summary>
	/// Builds the mode-to-root map; the Clear keeps a second call from hitting duplicate keys in
	/// Add. NORMAL and HUNT use 01.TopLeft, QUEST and TUTO use 01.TopLeft_Quest, all four use
	/// 02.TopRight and Center, and only TUTO has its own bottom-left root. The lookups are used
	/// without null checks, so each named child must exist.
	/// </summary>
	private void SetControlSection()
	{
		this._goSectionList.Clear();
		this._goSectionList.Add(AttackMainDlg.eType.NORMAL, new Dictionary<AttackMainDlg.eSection, GameObject>());
		this._goSectionList.Add(AttackMainDlg.eType.QUEST, new Dictionary<AttackMainDlg.eSection, GameObject>());
		this._goSectionList.Add(AttackMainDlg.eType.HUNT, new Dictionary<AttackMainDlg.eSection, GameObject>());
		this._goSectionList.Add(AttackMainDlg.eType.TUTO, new Dictionary<AttackMainDlg.eSection, GameObject>());
		Transform transform = null;
		transform = NkUtil.GetChildNoRecursive(base.UIObject.transform, "01.TopLeft");
		this._goSectionList[AttackMainDlg.eType.NORMAL].Add(AttackMainDlg.eSection.TOP_LEFT, transform.gameObject);
		this._goSectionList[AttackMainDlg.eType.HUNT].Add(AttackMainDlg.eSection.TOP_LEFT, transform.gameObject);
		transform = NkUtil.GetChildNoRecursive(base.UIObject.transform, "01.TopLeft_Quest");
		this._goSectionList[AttackMainDlg.eType.QUEST].Add(AttackMainDlg.eSection.TOP_LEFT, transform.gameObject);
		this._goSectionList[AttackMainDlg.eType.TUTO].Add(AttackMainDlg.eSection.TOP_LEFT, transform.gameObject);
		transform = NkUtil.GetChildNoRecursive(base.UIObject.transform, "02.TopRight");
		this._goSectionList[AttackMainDlg.eType.NORMAL].Add(AttackMainDlg.eSection.TOP_RIGHT, transform.gameObject);
		this._goSectionList[AttackMainDlg.eType.HUNT].Add(AttackMainDlg.eSection.TOP_RIGHT, transform.gameObject);
		this._goSectionList[AttackMainDlg.eType.QUEST].Add(AttackMainDlg.eSection.TOP_RIGHT, transform.gameObject);
		this._goSectionList[AttackMainDlg.eType.TUTO].Add(AttackMainDlg.eSection.TOP_RIGHT, transform.gameObject);
		// NORMAL, HUNT and QUEST share this bottom-left root, so the three BottomLeftCtrl sets
		// built from it hold separate dictionaries over the same slot widgets.
		transform = NkUtil.GetChildNoRecursive(base.UIObject.transform, "05.BottomLeft");
		this._goSectionList[AttackMainDlg.eType.NORMAL].Add(AttackMainDlg.eSection.BOTTOM_LEFT, transform.gameObject);
		this._goSectionList[AttackMainDlg.eType.HUNT].Add(AttackMainDlg.eSection.BOTTOM_LEFT, transform.gameObject);
		this._goSectionList[AttackMainDlg.eType.QUEST].Add(AttackMainDlg.eSection.BOTTOM_LEFT, transform.gameObject);
		transform = NkUtil.GetChildNoRecursive(base.UIObject.transform, "06.BottomLeft_Tuto");
		this._goSectionList[AttackMainDlg.eType.TUTO].Add(AttackMainDlg.eSection.BOTTOM_LEFT, transform.gameObject);
		transform = NkUtil.GetChildNoRecursive(base.UIObject.transform, "Center");
		this._goSectionList[AttackMainDlg.eType.NORMAL].Add(AttackMainDlg.eSection.CENTER, transform.gameObject);
		this._goSectionList[AttackMainDlg.eType.HUNT].Add(AttackMainDlg.eSection.CENTER, transform.gameObject);
		this._goSectionList[AttackMainDlg.eType.QUEST].Add(AttackMainDlg.eSection.CENTER, transform.gameObject);
		this._goSectionList[AttackMainDlg.eType.TUTO].Add(AttackMainDlg.eSection.CENTER, transform.gameObject);
	}

	/// <summary>
	/// Activates the three overlays right after binding; initdata hides them again on each open
	/// before play.
	/// </summary>
	private void SetControlCenter()
	{
		Transform parent = this._goSectionList[AttackMainDlg.eType.NORMAL][AttackMainDlg.eSection.CENTER].transform;
		AttackMainDlg.CenterCtrl centerCtrl = new AttackMainDlg.CenterCtrl();
		centerCtrl.gameObj_Victory_50 = NkUtil.GetChildNoRecursive(parent, "OverVictory").gameObject;
		centerCtrl.gameObj_Victory_75 = NkUtil.GetChildNoRecursive(parent, "OverVictory75").gameObject;
		centerCtrl.gameObj_Victory_100 = NkUtil.GetChildNoRecursive(parent, "OverVictory100").gameObject;
		centerCtrl.gameObj_Victory_50.SetActive(true);
		centerCtrl.gameObj_Victory_75.SetActive(true);
		centerCtrl.gameObj_Victory_100.SetActive(true);
		this._centerCtrlList[0] = centerCtrl;
	}

	/// <summary>
	/// Reads the same Center root as SetControlCenter, so the QUEST set references the same overlay
	/// objects as NORMAL. It leaves their active state alone.
	/// </summary>
	private void SetControlCenterQuest()
	{
		Transform parent = this._goSectionList[AttackMainDlg.eType.QUEST][AttackMainDlg.eSection.CENTER].transform;
		AttackMainDlg.CenterCtrl centerCtrl = new AttackMainDlg.CenterCtrl();
		centerCtrl.gameObj_Victory_50 = NkUtil.GetChildNoRecursive(parent, "OverVictory").gameObject;
		centerCtrl.gameObj_Victory_75 = NkUtil.GetChildNoRecursive(parent, "OverVictory75").gameObject;
		centerCtrl.gameObj_Victory_100 = NkUtil.GetChildNoRecursive(parent, "OverVictory100").gameObject;
		this._centerCtrlList[1] = centerCtrl;
	}

	/// <summary>
	/// Binds the fullest top-left set, for NORMAL. The win-rate slider and the resource slider are
	/// both looked up under the name ProgressBar_Resource1, but from different parents (WinRate and
	/// Resource1), so they are distinct widgets.
	/// </summary>
	private void SetControlTopLeft()
	{
		Transform parent = this._goSectionList[AttackMainDlg.eType.NORMAL][AttackMainDlg.eSection.TOP_LEFT].transform;
		AttackMainDlg.TopLeftCtrl topLeftCtrl = new AttackMainDlg.TopLeftCtrl();
		Transform childNoRecursive = NkUtil.GetChildNoRecursive(parent, "Name");
		topLeftCtrl._goName = childNoRecursive.gameObject;
		UIForm.BindControl<UISprite>(childNoRecursive, ref topLeftCtrl._spriteRanking, "Icon_Ranking", false);
		UIForm.BindControl<UILabel>(childNoRecursive, ref topLeftCtrl._labelName, "Label_Name", false);
		Transform childNoRecursive2 = NkUtil.GetChildNoRecursive(parent, "EnemyScore");
		topLeftCtrl._goScore = childNoRecursive2.gameObject;
		UIForm.BindControl<UILabel>(childNoRecursive2, ref topLeftCtrl._labelAchievement, "Label_Achievement", false);
		topLeftCtrl._goDefeatScore = NkUtil.GetChildNoRecursive(parent, "DefeatEnemyScore").gameObject;
		UIForm.BindControl<UILabel>(topLeftCtrl._goDefeatScore.transform, ref topLeftCtrl._labelDefeatScore, "Label_DefeatScore", false);
		Transform childNoRecursive3 = NkUtil.GetChildNoRecursive(parent, "Resource1");
		UIForm.BindControl<UISprite>(childNoRecursive3, ref topLeftCtrl._spriteRice, "Icon_Rice", false);
		UIForm.BindControl<UILabel>(childNoRecursive3, ref topLeftCtrl._labelResourceQty, "Label_Resource1Qty", false);
		UIForm.BindControl<UISlider>(childNoRecursive3, ref topLeftCtrl._sliderResource, "ProgressBar_Resource1", false);
		UIForm.BindControl<UISprite>(childNoRecursive3, ref topLeftCtrl._spriteResourceEffect, "EffectSprite", false);
		Transform childNoRecursive4 = NkUtil.GetChildNoRecursive(parent, "WinRate");
		childNoRecursive4.gameObject.SetActive(true);
		UIForm.BindControl<UISlider>(childNoRecursive4, ref topLeftCtrl._sliderWinRate, "ProgressBar_Resource1", false);
		UIForm.BindControl<UILabel>(childNoRecursive4, ref topLeftCtrl._labelDestroyNum, "Label_DestroyNumber", false);
		UIForm.BindControl<UISprite>(childNoRecursive4, ref topLeftCtrl._spriteBar, "Sprite_Bar", false);
		topLeftCtrl.gameObj_Victory = NkUtil.GetChildNoRecursive(parent, "OverVictory_minimize").gameObject;
		UIForm.BindControl<UIGrid>(parent, ref topLeftCtrl.grid_stars, "StarGrid", false);
		topLeftCtrl.gameObj_victory_star_1 = NkUtil.GetChildNoRecursive(topLeftCtrl.grid_stars.transform, "Sprite_starFrame1").gameObject;
		topLeftCtrl.gameObj_victory_star_2 = NkUtil.GetChildNoRecursive(topLeftCtrl.grid_stars.transform, "Sprite_starFrame2").gameObject;
		topLeftCtrl.gameObj_victory_star_3 = NkUtil.GetChildNoRecursive(topLeftCtrl.grid_stars.transform, "Sprite_starFrame3").gameObject;
		// Transform.Find takes a slash-separated path relative to parent, so these reach
		// Label_Gold and Label_Bonus inside GradeGold.
		topLeftCtrl.Trans_PlunderGrade_Gold_Bonus = parent.Find("GradeGold");
		topLeftCtrl.Label_PlunderGrade_Gold_Bonus = parent.Find("GradeGold/Label_Gold").GetComponent<UILabel>();
		topLeftCtrl.Label_PlunderGrade_Gold_Bonus_Title = parent.Find("GradeGold/Label_Bonus").GetComponent<UILabel>();
		this._topLeftCtrlList[0] = topLeftCtrl;
	}

	/// <summary>
	/// QUEST and TUTO share 01.TopLeft_Quest, so the widgets bound here are the same ones
	/// SetControlTopLeftTuto binds. Only QUEST adds the guide-condition panel, and the mission-text
	/// methods always address this set at index 1.
	/// </summary>
	private void SetControlTopLeftQuest()
	{
		Transform parent = this._goSectionList[AttackMainDlg.eType.QUEST][AttackMainDlg.eSection.TOP_LEFT].transform;
		AttackMainDlg.TopLeftCtrl topLeftCtrl = new AttackMainDlg.TopLeftCtrl();
		Transform childNoRecursive = NkUtil.GetChildNoRecursive(parent, "Name");
		topLeftCtrl._goName = childNoRecursive.gameObject;
		UIForm.BindControl<UILabel>(childNoRecursive, ref topLeftCtrl._labelName, "Label_Name", false);
		Transform childNoRecursive2 = NkUtil.GetChildNoRecursive(parent, "Resource1");
		UIForm.BindControl<UISprite>(childNoRecursive2, ref topLeftCtrl._spriteRice, "Icon_Rice", false);
		UIForm.BindControl<UILabel>(childNoRecursive2, ref topLeftCtrl._labelResourceQty, "Label_Resource1Qty", false);
		UIForm.BindControl<UISlider>(childNoRecursive2, ref topLeftCtrl._sliderResource, "ProgressBar_Resource1", false);
		UIForm.BindControl<UISprite>(childNoRecursive2, ref topLeftCtrl._spriteResourceEffect, "EffectSprite", false);
		Transform childNoRecursive3 = NkUtil.GetChildNoRecursive(parent, "GuideCondition_WIN");
		// The reward button's transform is kept so Show_mission_success_eff can place its effect
		// there. The same child's UIButtonEx is wired to ShowGuideInfo, which toggles the info
		// label.
		topLeftCtrl.Trans_RewardGet_Button2 = NkUtil.GetChildNoRecursive(childNoRecursive3, "RewardGet_Button2");
		UIButtonEx uIButtonEx = null;
		UIForm.BindControl<UIButtonEx>(childNoRecursive3, ref uIButtonEx, "RewardGet_Button2", false);
		UIForm.BindEvent(uIButtonEx, new EventDelegate.Callback(this.ShowGuideInfo));
		UIForm.BindControl<UILabel>(childNoRecursive3, ref topLeftCtrl.Label_GuideConditionInfo, "Label_GuideConditionInfo", false);
		topLeftCtrl.Gameobj_GuideCondition_WIN = childNoRecursive3.gameObject;
		// Both the info label and the whole guide panel start hidden; set_mission_text reveals the
		// panel when a mission is set.
		topLeftCtrl.Label_GuideConditionInfo.gameObject.SetActive(false);
		UIForm.BindControl<UILabel>(childNoRecursive3, ref topLeftCtrl.Label_GuideCondition, "Label_GuideCondition", false);
		topLeftCtrl.Gameobj_GuideCondition_WIN.SetActive(false);
		Transform childNoRecursive4 = NkUtil.GetChildNoRecursive(parent, "WinRate");
		childNoRecursive4.gameObject.SetActive(true);
		UIForm.BindControl<UISlider>(childNoRecursive4, ref topLeftCtrl._sliderWinRate, "ProgressBar_Resource1", false);
		UIForm.BindControl<UILabel>(childNoRecursive4, ref topLeftCtrl._labelDestroyNum, "Label_DestroyNumber", false);
		UIForm.BindControl<UISprite>(childNoRecursive4, ref topLeftCtrl._spriteBar, "Sprite_Bar", false);
		topLeftCtrl.gameObj_Victory = NkUtil.GetChildNoRecursive(parent, "OverVictory_minimize").gameObject;
		this._topLeftCtrlList[1] = topLeftCtrl;
	}

	/// <summary>
	/// Stored at index 3, the TUTO ordinal, over the same widgets as the QUEST set.
	/// </summary>
	private void SetControlTopLeftTuto()
	{
		Transform parent = this._goSectionList[AttackMainDlg.eType.TUTO][AttackMainDlg.eSection.TOP_LEFT].transform;
		AttackMainDlg.TopLeftCtrl topLeftCtrl = new AttackMainDlg.TopLeftCtrl();
		Transform childNoRecursive = NkUtil.GetChildNoRecursive(parent, "Name");
		topLeftCtrl._goName = childNoRecursive.gameObject;
		UIForm.BindControl<UILabel>(childNoRecursive, ref topLeftCtrl._labelName, "Label_Name", false);
		Transform childNoRecursive2 = NkUtil.GetChildNoRecursive(parent, "Resource1");
		UIForm.BindControl<UISprite>(childNoRecursive2, ref topLeftCtrl._spriteRice, "Icon_Rice", false);
		UIForm.BindControl<UILabel>(childNoRecursive2, ref topLeftCtrl._labelResourceQty, "Label_Resource1Qty", false);
		UIForm.BindControl<UISlider>(childNoRecursive2, ref topLeftCtrl._sliderResource, "ProgressBar_Resource1", false);
		UIForm.BindControl<UISprite>(childNoRecursive2, ref topLeftCtrl._spriteResourceEffect, "EffectSprite", false);
		Transform childNoRecursive3 = NkUtil.GetChildNoRecursive(parent, "WinRate");
		childNoRecursive3.gameObject.SetActive(true);
		UIForm.BindControl<UISlider>(childNoRecursive3, ref topLeftCtrl._sliderWinRate, "ProgressBar_Resource1", false);
		UIForm.BindControl<UILabel>(childNoRecursive3, ref topLeftCtrl._labelDestroyNum, "Label_DestroyNumber", false);
		UIForm.BindControl<UISprite>(childNoRecursive3, ref topLeftCtrl._spriteBar, "Sprite_Bar", false);
		topLeftCtrl.gameObj_Victory = NkUtil.GetChildNoRecursive(parent, "OverVictory_minimize").gameObject;
		this._topLeftCtrlList[3] = topLeftCtrl;
	}

	/// <summary>
	/// Reads 01.TopLeft, the root NORMAL uses, so these are NORMAL's widgets without the
	/// NORMAL-only extras. The set is stored at index 2, the HUNT ordinal.
	/// </summary>
	private void SetControlTopLeftHunt()
	{
		Transform parent = this._goSectionList[AttackMainDlg.eType.HUNT][AttackMainDlg.eSection.TOP_LEFT].transform;
		AttackMainDlg.TopLeftCtrl topLeftCtrl = new AttackMainDlg.TopLeftCtrl();
		Transform childNoRecursive = NkUtil.GetChildNoRecursive(parent, "Name");
		topLeftCtrl._goName = childNoRecursive.gameObject;
		UIForm.BindControl<UILabel>(childNoRecursive, ref topLeftCtrl._labelName, "Label_Name", false);
		Transform childNoRecursive2 = NkUtil.GetChildNoRecursive(parent, "Resource1");
		UIForm.BindControl<UISprite>(childNoRecursive2, ref topLeftCtrl._spriteRice, "Icon_Rice", false);
		UIForm.BindControl<UILabel>(childNoRecursive2, ref topLeftCtrl._labelResourceQty, "Label_Resource1Qty", false);
		UIForm.BindControl<UISlider>(childNoRecursive2, ref topLeftCtrl._sliderResource, "ProgressBar_Resource1", false);
		UIForm.BindControl<UISprite>(childNoRecursive2, ref topLeftCtrl._spriteResourceEffect, "EffectSprite", false);
		Transform childNoRecursive3 = NkUtil.GetChildNoRecursive(parent, "WinRate");
		childNoRecursive3.gameObject.SetActive(true);
		UIForm.BindControl<UISlider>(childNoRecursive3, ref topLeftCtrl._sliderWinRate, "ProgressBar_Resource1", false);
		UIForm.BindControl<UILabel>(childNoRecursive3, ref topLeftCtrl._labelDestroyNum, "Label_DestroyNumber", false);
		UIForm.BindControl<UISprite>(childNoRecursive3, ref topLeftCtrl._spriteBar, "Sprite_Bar", false);
		topLeftCtrl.gameObj_Victory = NkUtil.GetChildNoRecursive(parent, "OverVictory_minimize").gameObject;
		this._topLeftCtrlList[2] = topLeftCtrl;
	}

	/// <summary>
	/// Since 02.TopRight is shared by all modes, the click handler added here sits on the one
	/// finish button that every mode shows.
	/// </summary>
	private void SetControlTopRight()
	{
		Transform parent = this._goSectionList[AttackMainDlg.eType.NORMAL][AttackMainDlg.eSection.TOP_RIGHT].transform;
		AttackMainDlg.TopRightCtrl topRightCtrl = new AttackMainDlg.TopRightCtrl();
		UIForm.BindControl<UIButton>(parent, ref topRightCtrl._buttonFinishBattle, "Button_finishbattle", false);
		// GameObject.Find only returns active scene objects, and EventDelegate calls
		// OnClickFinishBattle by method name on the first MonoBehaviour of that object. Renaming
		// either the object or that method breaks the button without a compile error.
		GameObject gameObject = GameObject.Find("UIEventAttackMain");
		MonoBehaviour behaviour = gameObject.GetComponent<MonoBehaviour>();
		topRightCtrl._buttonFinishBattle.onClick.Add(new EventDelegate(behaviour, "OnClickFinishBattle"));
		UIForm.BindControl<UILabel>(parent, ref topRightCtrl._labelCountDown, "Label_CountDown", false);
		UIForm.BindControl<UILabel>(parent, ref topRightCtrl._labelCountDownText, "Label_CountDownText", false);
		UIForm.BindControl<UISlider>(parent, ref topRightCtrl._sliderCountDown, "ProgressBar_Time", false);
		Transform childNoRecursive = NkUtil.GetChildNoRecursive(parent, "Time");
		topRightCtrl._transIcon_Time = NkUtil.GetChildNoRecursive(childNoRecursive, "Icon_Time");
		this._topRightCtrlList[0] = topRightCtrl;
	}

	/// <summary>
	/// Rebinds the same top-right widgets as NORMAL for index 1; no click handler is added here.
	/// </summary>
	private void SetControlTopRightQuest()
	{
		Transform parent = this._goSectionList[AttackMainDlg.eType.QUEST][AttackMainDlg.eSection.TOP_RIGHT].transform;
		AttackMainDlg.TopRightCtrl topRightCtrl = new AttackMainDlg.TopRightCtrl();
		UIForm.BindControl<UIButton>(parent, ref topRightCtrl._buttonFinishBattle, "Button_finishbattle", false);
		UIForm.BindControl<UILabel>(parent, ref topRightCtrl._labelCountDown, "Label_CountDown", false);
		UIForm.BindControl<UILabel>(parent, ref topRightCtrl._labelCountDownText, "Label_CountDownText", false);
		UIForm.BindControl<UISlider>(parent, ref topRightCtrl._sliderCountDown, "ProgressBar_Time", false);
		Transform childNoRecursive = NkUtil.GetChildNoRecursive(parent, "Time");
		topRightCtrl._transIcon_Time = NkUtil.GetChildNoRecursive(childNoRecursive, "Icon_Time");
		this._topRightCtrlList[1] = topRightCtrl;
	}

	/// <summary>
	/// Skips the countdown slider, so _sliderCountDown stays null in the TUTO set.
	/// </summary>
	private void SetControlTopRightTuto()
	{
		Transform parent = this._goSectionList[AttackMainDlg.eType.TUTO][AttackMainDlg.eSection.TOP_RIGHT].transform;
		AttackMainDlg.TopRightCtrl topRightCtrl = new AttackMainDlg.TopRightCtrl();
		UIForm.BindControl<UIButton>(parent, ref topRightCtrl._buttonFinishBattle, "Button_finishbattle", false);
		UIForm.BindControl<UILabel>(parent, ref topRightCtrl._labelCountDown, "Label_CountDown", false);
		UIForm.BindControl<UILabel>(parent, ref topRightCtrl._labelCountDownText, "Label_CountDownText", false);
		Transform childNoRecursive = NkUtil.GetChildNoRecursive(parent, "Time");
		topRightCtrl._transIcon_Time = NkUtil.GetChildNoRecursive(childNoRecursive, "Icon_Time");
		this._topRightCtrlList[3] = topRightCtrl;
	}

	private void SetControlTopRightHunt()
	{
		Transform parent = this._goSectionList[AttackMainDlg.eType.HUNT][AttackMainDlg.eSection.TOP_RIGHT].transform;
		AttackMainDlg.TopRightCtrl topRightCtrl = new AttackMainDlg.TopRightCtrl();
		UIForm.BindControl<UIButton>(parent, ref topRightCtrl._buttonFinishBattle, "Button_finishbattle", false);
		UIForm.BindControl<UILabel>(parent, ref topRightCtrl._labelCountDown, "Label_CountDown", false);
		UIForm.BindControl<UILabel>(parent, ref topRightCtrl._labelCountDownText, "Label_CountDownText", false);
		Transform childNoRecursive = NkUtil.GetChildNoRecursive(parent, "Time");
		topRightCtrl._transIcon_Time = NkUtil.GetChildNoRecursive(childNoRecursive, "Icon_Time");
		this._topRightCtrlList[2] = topRightCtrl;
	}

	/// <summary>
	/// Builds the NORMAL bottom-left set: the find-enemy button, the unit-grid slots, the
	/// general-grid slots and the special-general toggle.
	/// </summary>
	private void SetControlBottomLeft()
	{
		Transform parent = this._goSectionList[AttackMainDlg.eType.NORMAL][AttackMainDlg.eSection.BOTTOM_LEFT].transform;
		AttackMainDlg.BottomLeftCtrl bottomLeftCtrl = new AttackMainDlg.BottomLeftCtrl();
		UIForm.BindControl<UIButton>(parent, ref bottomLeftCtrl._buttonFindEnemy, "Button_FindEnemy", false);
		UIForm.BindControl<UILabel>(bottomLeftCtrl._buttonFindEnemy.transform, ref bottomLeftCtrl._labelCostFindEnemy, "Label_CostFindEnemy", false);
		UIForm.BindControl<UIScrollView>(parent, ref bottomLeftCtrl._scrollView, "DragPanel_New", false);
		UIForm.BindEvent(bottomLeftCtrl._buttonFindEnemy, new EventDelegate.Callback(this.OnClickFindEnemySimulator));
		UIForm.BindControl<UIGrid>(bottomLeftCtrl._scrollView.transform, ref bottomLeftCtrl._gridUnit, "UnitGrid", false);
		UIForm.BindControl<UISlider>(parent, ref bottomLeftCtrl._sliderDropLimit, "DropLimit", false);
		UIForm.BindControl<UILabel>(bottomLeftCtrl._sliderDropLimit.transform, ref bottomLeftCtrl._labelDropLimitText, "DropLimitText", false);
		Transform transform = bottomLeftCtrl._gridUnit.transform;
		// childCount is only an upper bound on the slot names tried. Names run from Unit01 up to
		// the child count, and missing ones are skipped. With 12 children of which one is not a
		// slot, Unit01 to Unit12 are tried and Unit12 is skipped if it does not exist.
		int childCount = transform.childCount;
		for (int i = 0; i < childCount; i++)
		{
			this.m_sbTempString.Length = 0;
			string text = this.m_sbTempString.AppendFormat("Unit{0:D2}", i + 1).ToString();
			Transform childNoRecursive = NkUtil.GetChildNoRecursive(transform, text);
			if (null == childNoRecursive)
			{
				continue;
			}
			AttackMainDlg.BottomLeftUnit bottomLeftUnit = new AttackMainDlg.BottomLeftUnit();
			bottomLeftUnit._go = childNoRecursive.gameObject;
			// The toggle, button and face sprite are bound using the slot's own name, while the
			// count, gauge, bonus and labels use fixed child names.
			UIForm.BindControl<UIToggle>(childNoRecursive, ref bottomLeftUnit._toggle, text, false);
			UIForm.BindControl<UIButtonEx>(childNoRecursive, ref bottomLeftUnit._button, text, false);
			UIForm.BindControl<UISprite>(childNoRecursive, ref bottomLeftUnit._spriteFace, text, false);
			UIForm.BindControl<UILabel>(childNoRecursive, ref bottomLeftUnit._labelCount, "Label_count", false);
			UIForm.BindControl<UIFilledSprite>(childNoRecursive, ref bottomLeftUnit._spriteBlack, "FilledSprite (GaugeBlackBack)", false);
			// QUEST and HUNT reuse these same widgets through the shared root, so the gauges
			// forced active here are active for them too.
			bottomLeftUnit._spriteBlack.gameObject.SetActive(true);
			UIForm.BindControl<UISprite>(childNoRecursive, ref bottomLeftUnit._spriteBonus, "Sprite_BonusBg", false);
			UIForm.BindControl<UILabel>(childNoRecursive, ref bottomLeftUnit.Label_UsePopulationNum, "Label_UsePopulationNum", false);
			UIForm.BindControl<UILabel>(childNoRecursive, ref bottomLeftUnit.Label_level, "Label_Level", false);
			bottomLeftCtrl._unitCtrlList.Add(text, bottomLeftUnit);
		}
		UIForm.BindControl<UIScrollView>(parent, ref bottomLeftCtrl._scrollView_general, "DragPanel_General", false);
		UIForm.BindControl<UIGrid>(bottomLeftCtrl._scrollView_general.transform, ref bottomLeftCtrl._gridGeneral, "Grid_General", false);
		Transform transform2 = bottomLeftCtrl._gridGeneral.transform;
		// The GeneralControl child is hidden but stays in the grid, so it still counts toward
		// childCount2 below.
		Transform childNoRecursive2 = NkUtil.GetChildNoRecursive(transform2, "GeneralControl");
		if (null != childNoRecursive2)
		{
			childNoRecursive2.gameObject.SetActive(false);
		}
		int childCount2 = transform2.childCount;
		for (int j = 0; j < childCount2; j++)
		{
			this.m_sbTempString.Length = 0;
			string text2 = this.m_sbTempString.AppendFormat("Unit{0:D2}", j + 1).ToString();
			Transform childNoRecursive3 = NkUtil.GetChildNoRecursive(transform2, text2);
			if (null == childNoRecursive3)
			{
				continue;
			}
			AttackMainDlg.TopRightGeneral topRightGeneral = new AttackMainDlg.TopRightGeneral();
			topRightGeneral._go = childNoRecursive3.gameObject;
			UIForm.BindControl<UIToggle>(childNoRecursive3, ref topRightGeneral._toggle, text2, false);
			UIForm.BindControl<UIButtonEx>(childNoRecursive3, ref topRightGeneral._button, text2, false);
			UIForm.BindControl<UISlicedSprite>(childNoRecursive3, ref topRightGeneral._spriteFace, "Pot_General", false);
			UIForm.BindControl<UIFilledSprite>(childNoRecursive3, ref topRightGeneral._spriteBlack, "FilledSprite (GaugeBlackBack)", false);
			topRightGeneral._spriteBlack.gameObject.SetActive(true);
			// Sets a vertical, non-inverted fill for the deploy cooldown gauge once here; later
			// code only changes fillAmount.
			topRightGeneral._spriteBlack.fillDirection = UIBasicSprite.FillDirection.Vertical;
			topRightGeneral._spriteBlack.invert = false;
			UIForm.BindControl<UIProgressBar>(childNoRecursive3, ref topRightGeneral._spriteHp, "Foreground_HP", false);
			// UntilNextLife is used without a null check, so every general slot must contain it.
			Transform childNoRecursive4 = NkUtil.GetChildNoRecursive(childNoRecursive3, "UntilNextLife");
			topRightGeneral._goNextLife = childNoRecursive4.gameObject;
			UIForm.BindControl<UILabel>(childNoRecursive4, ref topRightGeneral._labelRemainTime, "Label_RemainTime", false);
			UIForm.BindControl<UIFilledSprite>(childNoRecursive4, ref topRightGeneral._spriteRed, "FilledSprite (GaugeBlackBack)", false);
			bottomLeftCtrl._generalCtrlList.Add(text2, topRightGeneral);
		}
		// SpecialGeneral is a single toggle outside the general grid that later carries kind 1030.
		// Its onChange calls OnClickDeployUnit by name on the UIEventAttackMain object.
		bottomLeftCtrl.trans_specialGeneral = NkUtil.GetChildNoRecursive(parent, "SpecialGeneral");
		bottomLeftCtrl.toggle_specialGeneral = bottomLeftCtrl.trans_specialGeneral.GetComponent<UIToggle>();
		GameObject gameObject = GameObject.Find("UIEventAttackMain");
		MonoBehaviour behaviour = gameObject.GetComponent<MonoBehaviour>();
		bottomLeftCtrl.toggle_specialGeneral.onChange.Add(new EventDelegate(behaviour, "OnClickDeployUnit"));
		bottomLeftCtrl.btn_specialGeneral = bottomLeftCtrl.trans_specialGeneral.GetComponent<UIButtonEx>();
		UIForm.BindControl<UIFilledSprite>(bottomLeftCtrl.trans_specialGeneral, ref bottomLeftCtrl._fill_specialGeneral, "FilledSprite (GaugeBlackBack)", false);
		bottomLeftCtrl._fill_specialGeneral.gameObject.SetActive(true);
		this._bottomLeftCtrlList[0] = bottomLeftCtrl;
		// Hidden after the slot loop so it does not appear among the unit slots. The loop never
		// picked it up, because its name does not match the UnitNN pattern.
		Transform childNoRecursive5 = NkUtil.GetChildNoRecursive(transform, "UnitContent_New2");
		if (null != childNoRecursive5)
		{
			childNoRecursive5.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Runs after SetControlBottomLeft over the same 05.BottomLeft hierarchy, so the GeneralControl
	/// and UnitContent_New2 children that method hid stay hidden without being touched here.
	/// </summary>
	private void SetControlBottomLeftQuest()
	{
		Transform parent = this._goSectionList[AttackMainDlg.eType.QUEST][AttackMainDlg.eSection.BOTTOM_LEFT].transform;
		AttackMainDlg.BottomLeftCtrl bottomLeftCtrl = new AttackMainDlg.BottomLeftCtrl();
		UIForm.BindControl<UIButton>(parent, ref bottomLeftCtrl._buttonFindEnemy, "Button_FindEnemy", false);
		UIForm.BindControl<UILabel>(bottomLeftCtrl._buttonFindEnemy.transform, ref bottomLeftCtrl._labelCostFindEnemy, "Label_CostFindEnemy", false);
		UIForm.BindControl<UIScrollView>(parent, ref bottomLeftCtrl._scrollView, "DragPanel_New", false);
		UIForm.BindControl<UIGrid>(bottomLeftCtrl._scrollView.transform, ref bottomLeftCtrl._gridUnit, "UnitGrid", false);
		UIForm.BindControl<UISlider>(parent, ref bottomLeftCtrl._sliderDropLimit, "DropLimit", false);
		UIForm.BindControl<UILabel>(bottomLeftCtrl._sliderDropLimit.transform, ref bottomLeftCtrl._labelDropLimitText, "DropLimitText", false);
		Transform transform = bottomLeftCtrl._gridUnit.transform;
		int childCount = transform.childCount;
		for (int i = 0; i < childCount; i++)
		{
			this.m_sbTempString.Length = 0;
			string text = this.m_sbTempString.AppendFormat("Unit{0:D2}", i + 1).ToString();
			Transform childNoRecursive = NkUtil.GetChildNoRecursive(transform, text);
			if (null == childNoRecursive)
			{
				continue;
			}
			AttackMainDlg.BottomLeftUnit bottomLeftUnit = new AttackMainDlg.BottomLeftUnit();
			bottomLeftUnit._go = childNoRecursive.gameObject;
			UIForm.BindControl<UIToggle>(childNoRecursive, ref bottomLeftUnit._toggle, text, false);
			UIForm.BindControl<UIButtonEx>(childNoRecursive, ref bottomLeftUnit._button, text, false);
			UIForm.BindControl<UISprite>(childNoRecursive, ref bottomLeftUnit._spriteFace, text, false);
			UIForm.BindControl<UILabel>(childNoRecursive, ref bottomLeftUnit._labelCount, "Label_count", false);
			UIForm.BindControl<UIFilledSprite>(childNoRecursive, ref bottomLeftUnit._spriteBlack, "FilledSprite (GaugeBlackBack)", false);
			UIForm.BindControl<UISprite>(childNoRecursive, ref bottomLeftUnit._spriteBonus, "Sprite_BonusBg", false);
			UIForm.BindControl<UILabel>(childNoRecursive, ref bottomLeftUnit.Label_UsePopulationNum, "Label_UsePopulationNum", false);
			UIForm.BindControl<UILabel>(childNoRecursive, ref bottomLeftUnit.Label_level, "Label_Level", false);
			bottomLeftCtrl._unitCtrlList.Add(text, bottomLeftUnit);
		}
		UIForm.BindControl<UIScrollView>(parent, ref bottomLeftCtrl._scrollView_general, "DragPanel_General", false);
		UIForm.BindControl<UIGrid>(bottomLeftCtrl._scrollView_general.transform, ref bottomLeftCtrl._gridGeneral, "Grid_General", false);
		Transform transform2 = bottomLeftCtrl._gridGeneral.transform;
		int childCount2 = transform2.childCount;
		for (int j = 0; j < childCount2; j++)
		{
			this.m_sbTempString.Length = 0;
			string text2 = this.m_sbTempString.AppendFormat("Unit{0:D2}", j + 1).ToString();
			Transform childNoRecursive2 = NkUtil.GetChildNoRecursive(transform2, text2);
			if (null == childNoRecursive2)
			{
				continue;
			}
			AttackMainDlg.TopRightGeneral topRightGeneral = new AttackMainDlg.TopRightGeneral();
			topRightGeneral._go = childNoRecursive2.gameObject;
			UIForm.BindControl<UIToggle>(childNoRecursive2, ref topRightGeneral._toggle, text2, false);
			UIForm.BindControl<UIButtonEx>(childNoRecursive2, ref topRightGeneral._button, text2, false);
			UIForm.BindControl<UISlicedSprite>(childNoRecursive2, ref topRightGeneral._spriteFace, "Pot_General", false);
			UIForm.BindControl<UIFilledSprite>(childNoRecursive2, ref topRightGeneral._spriteBlack, "FilledSprite (GaugeBlackBack)", false);
			topRightGeneral._spriteBlack.gameObject.SetActive(true);
			topRightGeneral._spriteBlack.fillDirection = UIBasicSprite.FillDirection.Vertical;
			topRightGeneral._spriteBlack.invert = false;
			UIForm.BindControl<UIProgressBar>(childNoRecursive2, ref topRightGeneral._spriteHp, "Foreground_HP", false);
			Transform childNoRecursive3 = NkUtil.GetChildNoRecursive(childNoRecursive2, "UntilNextLife");
			topRightGeneral._goNextLife = childNoRecursive3.gameObject;
			UIForm.BindControl<UILabel>(childNoRecursive3, ref topRightGeneral._labelRemainTime, "Label_RemainTime", false);
			UIForm.BindControl<UIFilledSprite>(childNoRecursive3, ref topRightGeneral._spriteRed, "FilledSprite (GaugeBlackBack)", false);
			bottomLeftCtrl._generalCtrlList.Add(text2, topRightGeneral);
		}
		bottomLeftCtrl.trans_specialGeneral = NkUtil.GetChildNoRecursive(parent, "SpecialGeneral");
		bottomLeftCtrl.toggle_specialGeneral = bottomLeftCtrl.trans_specialGeneral.GetComponent<UIToggle>();
		GameObject gameObject = GameObject.Find("UIEventAttackMain");
		MonoBehaviour behaviour = gameObject.GetComponent<MonoBehaviour>();
		bottomLeftCtrl.toggle_specialGeneral.onChange.Add(new EventDelegate(behaviour, "OnClickDeployUnit"));
		bottomLeftCtrl.btn_specialGeneral = bottomLeftCtrl.trans_specialGeneral.GetComponent<UIButtonEx>();
		UIForm.BindControl<UIFilledSprite>(bottomLeftCtrl.trans_specialGeneral, ref bottomLeftCtrl._fill_specialGeneral, "FilledSprite (GaugeBlackBack)", false);
		bottomLeftCtrl._fill_specialGeneral.gameObject.SetActive(true);
		this._bottomLeftCtrlList[1] = bottomLeftCtrl;
	}

	/// <summary>
	/// TUTO binds only the unit grid and the drop-limit slider. Its scroll view, general grid,
	/// special-general and find-enemy fields stay null.
	/// </summary>
	private void SetControlBottomLeftTuto()
	{
		Transform parent = this._goSectionList[AttackMainDlg.eType.TUTO][AttackMainDlg.eSection.BOTTOM_LEFT].transform;
		AttackMainDlg.BottomLeftCtrl bottomLeftCtrl = new AttackMainDlg.BottomLeftCtrl();
		Transform childNoRecursive = NkUtil.GetChildNoRecursive(parent, "UnitPanel");
		UIForm.BindControl<UIGrid>(childNoRecursive, ref bottomLeftCtrl._gridUnit, "TutoUnitGrid", false);
		UIForm.BindControl<UISlider>(parent, ref bottomLeftCtrl._sliderDropLimit, "DropLimit", false);
		UIForm.BindControl<UILabel>(bottomLeftCtrl._sliderDropLimit.transform, ref bottomLeftCtrl._labelDropLimitText, "DropLimitText", false);
		Transform transform = bottomLeftCtrl._gridUnit.transform;
		int childCount = transform.childCount;
		for (int i = 0; i < childCount; i++)
		{
			this.m_sbTempString.Length = 0;
			string text = this.m_sbTempString.AppendFormat("Unit{0:D2}", i + 1).ToString();
			Transform childNoRecursive2 = NkUtil.GetChildNoRecursive(transform, text);
			if (null == childNoRecursive2)
			{
				continue;
			}
			AttackMainDlg.BottomLeftUnit bottomLeftUnit = new AttackMainDlg.BottomLeftUnit();
			bottomLeftUnit._go = childNoRecursive2.gameObject;
			UIForm.BindControl<UIToggle>(childNoRecursive2, ref bottomLeftUnit._toggle, text, false);
			UIForm.BindControl<UIButtonEx>(childNoRecursive2, ref bottomLeftUnit._button, text, false);
			UIForm.BindControl<UISprite>(childNoRecursive2, ref bottomLeftUnit._spriteFace, text, false);
			UIForm.BindControl<UILabel>(childNoRecursive2, ref bottomLeftUnit._labelCount, "Label_count", false);
			UIForm.BindControl<UIFilledSprite>(childNoRecursive2, ref bottomLeftUnit._spriteBlack, "FilledSprite (GaugeBlackBack)", false);
			bottomLeftUnit._spriteBlack.gameObject.SetActive(true);
			UIForm.BindControl<UISprite>(childNoRecursive2, ref bottomLeftUnit._spriteBonus, "Sprite_BonusBg", false);
			UIForm.BindControl<UILabel>(childNoRecursive2, ref bottomLeftUnit.Label_UsePopulationNum, "Label_UsePopulationNum", false);
			UIForm.BindControl<UILabel>(childNoRecursive2, ref bottomLeftUnit.Label_level, "Label_Level", false);
			bottomLeftCtrl._unitCtrlList.Add(text, bottomLeftUnit);
		}
		this._bottomLeftCtrlList[3] = bottomLeftCtrl;
		Transform childNoRecursive3 = NkUtil.GetChildNoRecursive(transform, "UnitContent_New2");
		if (null != childNoRecursive3)
		{
			childNoRecursive3.gameObject.SetActive(false);
		}
	}

	public void SetRefillBoxFillAmount(float value)
	{
		// HUNT is excluded. No BottomLeftCtrl binds the refill gauge _spriteBlack, so it is set
		// only where it is bound.
		if (this._type == AttackMainDlg.eType.NORMAL || this._type == AttackMainDlg.eType.QUEST || this._type == AttackMainDlg.eType.TUTO)
		{
			AttackMainDlg.BottomLeftCtrl bottomLeftCtrl = this._bottomLeftCtrlList[(int)this._type];
			if (bottomLeftCtrl._spriteBlack != null)
			{
				bottomLeftCtrl._spriteBlack.fillAmount = value;
			}
		}
	}

	/// <summary>
	/// Builds the HUNT set from the shared 05.BottomLeft root without the find-enemy button.
	/// Otherwise it repeats the NORMAL binding, so its dictionaries wrap the same widgets.
	/// </summary>
	private void SetControlBottomLeftHunt()
	{
		Transform parent = this._goSectionList[AttackMainDlg.eType.HUNT][AttackMainDlg.eSection.BOTTOM_LEFT].transform;
		AttackMainDlg.BottomLeftCtrl bottomLeftCtrl = new AttackMainDlg.BottomLeftCtrl();
		UIForm.BindControl<UIScrollView>(parent, ref bottomLeftCtrl._scrollView, "DragPanel_New", false);
		UIForm.BindControl<UIGrid>(bottomLeftCtrl._scrollView.transform, ref bottomLeftCtrl._gridUnit, "UnitGrid", false);
		UIForm.BindControl<UISlider>(parent, ref bottomLeftCtrl._sliderDropLimit, "DropLimit", false);
		UIForm.BindControl<UILabel>(bottomLeftCtrl._sliderDropLimit.transform, ref bottomLeftCtrl._labelDropLimitText, "DropLimitText", false);
		Transform transform = bottomLeftCtrl._gridUnit.transform;
		int childCount = transform.childCount;
		for (int i = 0; i < childCount; i++)
		{
			this.m_sbTempString.Length = 0;
			string text = this.m_sbTempString.AppendFormat("Unit{0:D2}", i + 1).ToString();
			Transform childNoRecursive = NkUtil.GetChildNoRecursive(transform, text);
			if (null == childNoRecursive)
			{
				continue;
			}
			AttackMainDlg.BottomLeftUnit bottomLeftUnit = new AttackMainDlg.BottomLeftUnit();
			bottomLeftUnit._go = childNoRecursive.gameObject;
			UIForm.BindControl<UIToggle>(childNoRecursive, ref bottomLeftUnit._toggle, text, false);
			UIForm.BindControl<UIButtonEx>(childNoRecursive, ref bottomLeftUnit._button, text, false);
			UIForm.BindControl<UISprite>(childNoRecursive, ref bottomLeftUnit._spriteFace, text, false);
			UIForm.BindControl<UILabel>(childNoRecursive, ref bottomLeftUnit._labelCount, "Label_count", false);
			UIForm.BindControl<UIFilledSprite>(childNoRecursive, ref bottomLeftUnit._spriteBlack, "FilledSprite (GaugeBlackBack)", false);
			UIForm.BindControl<UISprite>(childNoRecursive, ref bottomLeftUnit._spriteBonus, "Sprite_BonusBg", false);
			UIForm.BindControl<UILabel>(childNoRecursive, ref bottomLeftUnit.Label_UsePopulationNum, "Label_UsePopulationNum", false);
			UIForm.BindControl<UILabel>(childNoRecursive, ref bottomLeftUnit.Label_level, "Label_Level", false);
			bottomLeftCtrl._unitCtrlList.Add(text, bottomLeftUnit);
		}
		UIForm.BindControl<UIScrollView>(parent, ref bottomLeftCtrl._scrollView_general, "DragPanel_General", false);
		UIForm.BindControl<UIGrid>(bottomLeftCtrl._scrollView_general.transform, ref bottomLeftCtrl._gridGeneral, "Grid_General", false);
		Transform transform2 = bottomLeftCtrl._gridGeneral.transform;
		int childCount2 = transform2.childCount;
		for (int j = 0; j < childCount2; j++)
		{
			this.m_sbTempString.Length = 0;
			string text2 = this.m_sbTempString.AppendFormat("Unit{0:D2}", j + 1).ToString();
			Transform childNoRecursive2 = NkUtil.GetChildNoRecursive(transform2, text2);
			if (null == childNoRecursive2)
			{
				continue;
			}
			AttackMainDlg.TopRightGeneral topRightGeneral = new AttackMainDlg.TopRightGeneral();
			topRightGeneral._go = childNoRecursive2.gameObject;
			UIForm.BindControl<UIToggle>(childNoRecursive2, ref topRightGeneral._toggle, text2, false);
			UIForm.BindControl<UIButtonEx>(childNoRecursive2, ref topRightGeneral._button, text2, false);
			UIForm.BindControl<UISlicedSprite>(childNoRecursive2, ref topRightGeneral._spriteFace, "Pot_General", false);
			UIForm.BindControl<UIFilledSprite>(childNoRecursive2, ref topRightGeneral._spriteBlack, "FilledSprite (GaugeBlackBack)", false);
			topRightGeneral._spriteBlack.gameObject.SetActive(true);
			topRightGeneral._spriteBlack.fillDirection = UIBasicSprite.FillDirection.Vertical;
			topRightGeneral._spriteBlack.invert = false;
			UIForm.BindControl<UIProgressBar>(childNoRecursive2, ref topRightGeneral._spriteHp, "Foreground_HP", false);
			Transform childNoRecursive3 = NkUtil.GetChildNoRecursive(childNoRecursive2, "UntilNextLife");
			topRightGeneral._goNextLife = childNoRecursive3.gameObject;
			UIForm.BindControl<UILabel>(childNoRecursive3, ref topRightGeneral._labelRemainTime, "Label_RemainTime", false);
			UIForm.BindControl<UIFilledSprite>(childNoRecursive3, ref topRightGeneral._spriteRed, "FilledSprite (GaugeBlackBack)", false);
			bottomLeftCtrl._generalCtrlList.Add(text2, topRightGeneral);
		}
		bottomLeftCtrl.trans_specialGeneral = NkUtil.GetChildNoRecursive(parent, "SpecialGeneral");
		bottomLeftCtrl.toggle_specialGeneral = bottomLeftCtrl.trans_specialGeneral.GetComponent<UIToggle>();
		GameObject gameObject = GameObject.Find("UIEventAttackMain");
		MonoBehaviour behaviour = gameObject.GetComponent<MonoBehaviour>();
		bottomLeftCtrl.toggle_specialGeneral.onChange.Add(new EventDelegate(behaviour, "OnClickDeployUnit"));
		bottomLeftCtrl.btn_specialGeneral = bottomLeftCtrl.trans_specialGeneral.GetComponent<UIButtonEx>();
		UIForm.BindControl<UIFilledSprite>(bottomLeftCtrl.trans_specialGeneral, ref bottomLeftCtrl._fill_specialGeneral, "FilledSprite (GaugeBlackBack)", false);
		bottomLeftCtrl._fill_specialGeneral.gameObject.SetActive(true);
		this._bottomLeftCtrlList[2] = bottomLeftCtrl;
	}

	/// <summary>
	/// _type is stored first because every later setter indexes the control arrays with it. Each
	/// branch turns on the roots that mode uses and turns off the other group's roots, which
	/// matters because roots are shared. TUTO hides the top-left and top-right entirely, along with
	/// the 05.BottomLeft root.
	/// </summary>
	public void SetUI(AttackMainDlg.eType type)
	{
		this._type = type;
		if (type == AttackMainDlg.eType.NORMAL)
		{
			this._goSectionList[type][AttackMainDlg.eSection.TOP_LEFT].SetActive(true);
			this._goSectionList[type][AttackMainDlg.eSection.TOP_RIGHT].SetActive(true);
			this._goSectionList[AttackMainDlg.eType.QUEST][AttackMainDlg.eSection.TOP_LEFT].SetActive(false);
			this._goSectionList[type][AttackMainDlg.eSection.BOTTOM_LEFT].SetActive(true);
			this._goSectionList[AttackMainDlg.eType.TUTO][AttackMainDlg.eSection.BOTTOM_LEFT].SetActive(false);
			// Without a battle room, the NORMAL find-enemy button keeps whatever state it had. It
			// is hidden for ENEMY_PROPOSE and SET_ATTACK rooms and shown for any other room type.
			if (SimBattleStage.battleRoom != null)
			{
				SimBattleRoom.eType eType = SimBattleStage.battleRoom.Type;
				if (eType != SimBattleRoom.eType.ENEMY_PROPOSE)
				{
					if (eType != SimBattleRoom.eType.SET_ATTACK)
					{
						this._bottomLeftCtrlList[(int)type]._buttonFindEnemy.gameObject.SetActive(true);
					}
					else
					{
						this._bottomLeftCtrlList[(int)type]._buttonFindEnemy.gameObject.SetActive(false);
					}
				}
				else
				{
					this._bottomLeftCtrlList[(int)type]._buttonFindEnemy.gameObject.SetActive(false);
				}
			}
		}
		else if (type == AttackMainDlg.eType.QUEST)
		{
			// The QUEST find-enemy button is the same object as NORMAL's, so hiding it here also
			// hides it for NORMAL. It stays hidden until SetUI(NORMAL) runs with a room of another
			// type, or SetActiveFindEnemyButton(true) is called.
			this._goSectionList[type][AttackMainDlg.eSection.TOP_LEFT].SetActive(true);
			this._goSectionList[type][AttackMainDlg.eSection.TOP_RIGHT].SetActive(true);
			this._goSectionList[AttackMainDlg.eType.NORMAL][AttackMainDlg.eSection.TOP_LEFT].SetActive(false);
			this._bottomLeftCtrlList[(int)type]._buttonFindEnemy.gameObject.SetActive(false);
			this._goSectionList[type][AttackMainDlg.eSection.BOTTOM_LEFT].SetActive(true);
			this._goSectionList[AttackMainDlg.eType.TUTO][AttackMainDlg.eSection.BOTTOM_LEFT].SetActive(false);
		}
		else if (type == AttackMainDlg.eType.TUTO)
		{
			// Because TOP_RIGHT is shared by all modes, hiding it here lasts until SetUI runs for
			// NORMAL, QUEST or HUNT.
			this._goSectionList[type][AttackMainDlg.eSection.TOP_LEFT].SetActive(false);
			this._goSectionList[type][AttackMainDlg.eSection.TOP_RIGHT].SetActive(false);
			this._goSectionList[AttackMainDlg.eType.NORMAL][AttackMainDlg.eSection.TOP_LEFT].SetActive(false);
			this._goSectionList[type][AttackMainDlg.eSection.BOTTOM_LEFT].SetActive(true);
			this._goSectionList[AttackMainDlg.eType.NORMAL][AttackMainDlg.eSection.BOTTOM_LEFT].SetActive(false);
		}
		else if (type == AttackMainDlg.eType.HUNT)
		{
			this._goSectionList[type][AttackMainDlg.eSection.TOP_LEFT].SetActive(true);
			this._goSectionList[type][AttackMainDlg.eSection.TOP_RIGHT].SetActive(true);
			this._goSectionList[AttackMainDlg.eType.QUEST][AttackMainDlg.eSection.TOP_LEFT].SetActive(false);
			this._bottomLeftCtrlList[(int)type]._buttonFindEnemy.gameObject.SetActive(false);
			this._goSectionList[type][AttackMainDlg.eSection.BOTTOM_LEFT].SetActive(true);
			this._goSectionList[AttackMainDlg.eType.TUTO][AttackMainDlg.eSection.BOTTOM_LEFT].SetActive(false);
		}
		// Every branch already activates this root; this line repeats it for whichever mode was
		// chosen.
		this._goSectionList[type][AttackMainDlg.eSection.BOTTOM_LEFT].SetActive(true);
	}

	public void SetCountDownText(string strText)
	{
		// All four top-right sets point at the same label, so this text shows in every mode.
		this._topRightCtrlList[(int)this._type]._labelCountDownText.text = strText;
	}

	public void SetActiveCountDownText(bool isShow)
	{
		this._topRightCtrlList[(int)this._type]._labelCountDown.gameObject.SetActive(isShow);
		this._topRightCtrlList[(int)this._type]._labelCountDownText.gameObject.SetActive(isShow);
	}

	/// <summary>
	/// Runs each frame. For every general from list index 1, it picks the slot gauge, or the
	/// special-general gauge for kind 1030, and applies the first rule that fits. Drop-limited
	/// gives 1 and reported dead gives 0. Quest reserve above 0 gives 0. In treatment shows the
	/// next-life marker and gives 0. General reserve above 0 gives 0 if deployable now, otherwise 1
	/// minus the cooldown amount. Anything else gives 1.
	/// </summary>
	private void update_general_deploy_cooltime()
	{
		AttackMainDlg.BottomLeftCtrl bottomLeftCtrl = this._bottomLeftCtrlList[(int)this._type];
		if (SimBattleStage.battleRoom == null)
		{
			return;
		}
		BattlePlayer offensePlayer = SimBattleStage.battleRoom.GetOffensePlayer();
		if (offensePlayer != null)
		{
			List<int> generalTableList = offensePlayer.GeneralTableList;
			if (generalTableList != null)
			{
				for (int i = 1; i < generalTableList.Count; i++)
				{
					int num = generalTableList[i];
					BaseTable.NrUnitInfo nrUnitInfo = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(num, (BaseTable.NrUnitInfoType)0);
					if (nrUnitInfo != null)
					{
						UIFilledSprite uIFilledSprite = null;
						string text = string.Empty;
						// Kind 1030 has no grid slot key, so text stays empty for it and its gauge
						// is the special-general fill instead.
						if (1030 != num)
						{
							this.m_sbTempString.Length = 0;
							text = this.m_sbTempString.AppendFormat("Unit{0:00}", i).ToString();
							uIFilledSprite = bottomLeftCtrl._generalCtrlList[text]._spriteBlack;
						}
						else
						{
							uIFilledSprite = bottomLeftCtrl._fill_specialGeneral;
						}
						if (nrUnitInfo.UnitDropLimit)
						{
							uIFilledSprite.fillAmount = 1f;
						}
						else if (this.die_general_list.Contains(num))
						{
							uIFilledSprite.fillAmount = 0f;
						}
						else
						{
							Dictionary<int, ACInt32> reserveUnit = offensePlayer.GetReserveUnit(GameDef.eReserveUnitType.eRUT_QUEST);
							if (reserveUnit.ContainsKey(num) && reserveUnit[num].value > 0)
							{
								uIFilledSprite.fillAmount = 0f;
							}
							else if (NrTSingleton<CTerritory>.Instance.IsTreatmentGeneral(num))
							{
								bottomLeftCtrl._generalCtrlList[text]._goNextLife.SetActive(true);
								uIFilledSprite.fillAmount = 0f;
							}
							else
							{
								Dictionary<int, ACInt32> reserveUnit2 = offensePlayer.GetReserveUnit(GameDef.eReserveUnitType.eRUT_GENERAL);
								if (reserveUnit2.ContainsKey(num) && reserveUnit2[num].value > 0)
								{
									if (offensePlayer.CanGeneralDeploy(num))
									{
										uIFilledSprite.fillAmount = 0f;
									}
									else
									{
										// Example: a cooldown amount of 0.25 gives fillAmount
										// 0.75, and an amount of 1 gives 0.
										uIFilledSprite.fillAmount = (1f - (float)offensePlayer.GeneralDeployCooltimeAmount());
									}
								}
								else
								{
									// With no reserve stock left the gauge stays fully covered,
									// and for kind 1030 the whole special-general slot is hidden.
									uIFilledSprite.fillAmount = 1f;
									if (num == 1030)
									{
										bottomLeftCtrl.trans_specialGeneral.gameObject.SetActive(false);
									}
								}
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Kinds other than 1030 are ignored. The flag only clears in initdata, so it holds for the
	/// rest of the opening.
	/// </summary>
	public void SetUseSpecialGeneral(int unitKind)
	{
		if (unitKind == 1030)
		{
			this.isUseSpecialGeneral = true;
		}
	}

	/// <summary>
	/// Rebuilds the unit and item slots and the general slots from reservedtotalunitlist. Entries
	/// fill slots from Unit01 onward in list order. Item slots are registered in
	/// item_cooltime_update_data for UpdateUI_ItemCooltime. The ref selection arguments are reset
	/// when isQuestAddUnit is set, and the caller's list is emptied at the end.
	/// </summary>
	public void UpdateReservedUnitCountUI(ref List<ReserveUnitInfo> reservedtotalunitlist, ref bool isQuestAddUnit, ref int selectedUnitKind, ref int selectedItemKind, ItemWorker itemworker, ItemWorker questitemworker, ref Dictionary<ItemWorkerObject, UIFilledSprite> item_cooltime_update_data, float elapsedTime, DropLimit droplimit, bool isResetPosition)
	{
		AttackMainDlg.BottomLeftCtrl bottomLeftCtrl = this._bottomLeftCtrlList[(int)this._type];
		// The tutorial swaps in the TutoUnitGrid table, whose entry count drives the trailing-slot
		// hide loop below. A missing table returns before anything, including the item map, is
		// touched.
		SortedDictionary<int, NrPrefabControlInfo> list = NrTSingleton<TablePrefabControl>.Instance.GetList("AttackMain_New7", "UnitGrid");
		if (NrTSingleton<QuestManager>.Instance.TutorialInfo.IsTutorial())
		{
			list = NrTSingleton<TablePrefabControl>.Instance.GetList("AttackMain_New7", "TutoUnitGrid");
		}
		if (list == null)
		{
			return;
		}
		// Cleared before the loop so the map holds only items placed in this rebuild.
		item_cooltime_update_data.Clear();
		int num = list.Count;
		int num2 = 0;
		// num2 counts slots actually filled, so entries whose unit info has Type 2 leave no gap.
		// With [A, B, C] where B has Type 2, A goes to Unit01 and C to Unit02.
		for (int i = 0; i < reservedtotalunitlist.Count; i++)
		{
			ReserveUnitInfo reserveUnitInfo = reservedtotalunitlist[i];
			if (reserveUnitInfo.ReserveUnitType == "Unit")
			{
				BaseTable.NrUnitInfo nrUnitInfo = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(reserveUnitInfo.kind, (BaseTable.NrUnitInfoType)0);
				if (nrUnitInfo != null)
				{
					if (nrUnitInfo.Type == 2)
					{
						continue;
					}
				}
			}
			// The stop test uses the list index i, not the filled-slot count, so skipped entries
			// still count toward the limit. With 10 slots, the loop stops at the eleventh entry
			// even if some earlier entries were skipped.
			if (i + 1 > bottomLeftCtrl._unitCtrlList.Count)
			{
				break;
			}
			int kind = reserveUnitInfo.kind;
			int level = reserveUnitInfo.level;
			int count = reserveUnitInfo.count;
			this.m_sbTempString.Length = 0;
			string text = this.m_sbTempString.AppendFormat("Unit{0:00}", ++num2).ToString();
			UIToggle toggle = bottomLeftCtrl._unitCtrlList[text]._toggle;
			if (!(toggle == null))
			{
				// A slot with zero stock is unchecked so it cannot stay selected. isQuestAddUnit
				// clears every slot touched here the same way.
				if (count == 0)
				{
					toggle.optionCanBeNone = true;
					toggle.value = false;
					toggle.optionCanBeNone = false;
				}
				if (isQuestAddUnit)
				{
					toggle.optionCanBeNone = true;
					toggle.value = false;
					toggle.optionCanBeNone = false;
				}
				toggle.option = UIToggle.ToggleOptions.None;
				UISprite spriteFace = bottomLeftCtrl._unitCtrlList[text]._spriteFace;
				UISprite spriteBonus = bottomLeftCtrl._unitCtrlList[text]._spriteBonus;
				UILabel uILabel = bottomLeftCtrl._unitCtrlList[text].Label_level;
				// Entries with quest or unit support show the bonus backdrop instead of the level
				// label.
				if (reserveUnitInfo.SupportUnitTypeCheck(GameDef.eReserveUnitType.eRUT_QUEST) || reserveUnitInfo.SupportUnitTypeCheck(GameDef.eReserveUnitType.eRUT_UNIT))
				{
					spriteBonus.gameObject.SetActive(true);
					uILabel.gameObject.SetActive(false);
				}
				else
				{
					spriteBonus.gameObject.SetActive(false);
					uILabel.gameObject.SetActive(true);
				}
				UILabel labelCount = bottomLeftCtrl._unitCtrlList[text]._labelCount;
				UIButtonEx x = bottomLeftCtrl._unitCtrlList[text]._button;
				if (x == null)
				{
					x = toggle.gameObject.AddComponent<UIButtonEx>();
				}
				toggle.option = UIToggle.ToggleOptions.None;
				// The slot's data is a packed "kind,type,support,level" string. Example: kind 12,
				// type "Unit", support 0 and level 3 give "12,Unit,0,3". General slots use the
				// same layout, and UpdateGeneralHp parses field 0 of it.
				object data = string.Format("{0},{1},{2},{3}", new object[]
				{
					kind,
					reserveUnitInfo.ReserveUnitType,
					(int)reserveUnitInfo.GetSupportUnitType(),
					level
				});
				x.data = data;
				// For unit entries, missing unit info leaves the slot with its data set but no
				// face or count update. In the tutorial, kinds the tutorial info does not accept
				// are hidden.
				if (reserveUnitInfo.ReserveUnitType == "Unit")
				{
					BaseTable.NrUnitInfo nrUnitInfo2 = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(kind, (BaseTable.NrUnitInfoType)0);
					if (nrUnitInfo2 == null)
					{
						continue;
					}
					if (NrTSingleton<QuestManager>.Instance.TutorialInfo.IsTutorial() && !NrTSingleton<QuestManager>.Instance.TutorialInfo.IsUnitKind(kind))
					{
						toggle.gameObject.SetActive(false);
						continue;
					}
					// Shows the population cost, or nothing for a zero-cost unit.
					if (nrUnitInfo2.Space != 0)
					{
						bottomLeftCtrl._unitCtrlList[text].Label_UsePopulationNum.text = nrUnitInfo2.Space.ToString();
					}
					else
					{
						bottomLeftCtrl._unitCtrlList[text].Label_UsePopulationNum.text = string.Empty;
					}
					// A unit whose Code is "abc" gets the sprite "Pot_abc_attackMain" for both the
					// face and the button.
					spriteFace.spriteName = string.Format("Pot_{0}_attackMain", nrUnitInfo2.Code);
					x.normalSprite = string.Format("Pot_{0}_attackMain", nrUnitInfo2.Code);
					UIFilledSprite spriteBlack = bottomLeftCtrl._unitCtrlList[text]._spriteBlack;
					uILabel.text = string.Empty;
					// A count of -1 leaves the count label and visibility untouched. Otherwise the
					// cover starts at 0 and becomes 1 if the unit is drop-limited or out of stock.
					if (count > -1)
					{
						labelCount.text = count.ToString();
						toggle.gameObject.SetActive(true);
						spriteBlack.fillAmount = 0f;
						if (nrUnitInfo2.UnitDropLimit)
						{
							spriteBlack.fillAmount = 1f;
						}
						if (count == 0)
						{
							spriteBlack.fillAmount = 1f;
						}
					}
					// Drop space is compared in whole units. A current limit of 2.7 truncates to
					// 2, so a unit with Space 3 is covered.
					if (droplimit != null && toggle.enabled && (int)droplimit.Current < nrUnitInfo2.Space)
					{
						spriteBlack.fillAmount = 1f;
					}
				}
				else
				{
					// Items with quest support come from questitemworker, others from itemworker.
					// The count label shows the worker's itemnum, and the level label shows "Lv."
					// plus the level.
					ItemWorker itemWorker = (!reserveUnitInfo.SupportUnitTypeCheck(GameDef.eReserveUnitType.eRUT_QUEST)) ? itemworker : questitemworker;
					ItemWorkerObject itemWorkerObject = itemWorker.get_object(kind, level, reserveUnitInfo.SupportUnitTypeCheck(GameDef.eReserveUnitType.eRUT_QUEST));
					BaseTable.NrItemInfo nrItemInfo = NrTSingleton<BaseTable.TableItem>.Instance.Get(kind, level);
					spriteFace.spriteName = string.Format("{0}", nrItemInfo.ITEM_IMAGE);
					x.normalSprite = string.Format("{0}", nrItemInfo.ITEM_IMAGE);
					UIFilledSprite uIFilledSprite = bottomLeftCtrl._unitCtrlList[text]._spriteBlack;
					uIFilledSprite.fillDirection = UIBasicSprite.FillDirection.Vertical;
					uIFilledSprite.invert = false;
					uIFilledSprite.fillAmount = 0f;
					toggle.gameObject.SetActive(true);
					UILabel labelCount2 = bottomLeftCtrl._unitCtrlList[text]._labelCount;
					labelCount2.gameObject.SetActive(true);
					string text2 = string.Format("{0}", itemWorkerObject.itemnum);
					labelCount2.text = text2;
					UISprite spriteFace2 = bottomLeftCtrl._unitCtrlList[text]._spriteFace;
					spriteFace2.spriteName = nrItemInfo.ITEM_IMAGE;
					uILabel.text = string.Format("Lv.{0}", level);
					bottomLeftCtrl._unitCtrlList[text].Label_UsePopulationNum.text = string.Empty;
					// Each item slot's gauge is registered here so UpdateUI_ItemCooltime can drive
					// it from elapsed time.
					item_cooltime_update_data.Add(itemWorkerObject, uIFilledSprite);
				}
			}
		}
		// Hides the slots past the last one filled. With 12 table slots and 5 filled, Unit06 to
		// Unit12 are hidden.
		for (int j = num2 + 1; j <= num; j++)
		{
			this.m_sbTempString.Length = 0;
			string text3 = this.m_sbTempString.AppendFormat("Unit{0:00}", j).ToString();
			UIToggle toggle2 = bottomLeftCtrl._unitCtrlList[text3]._toggle;
			if (!(toggle2 == null))
			{
				toggle2.gameObject.SetActive(false);
			}
		}
		if (isResetPosition && bottomLeftCtrl._scrollView != null)
		{
			bottomLeftCtrl._scrollView.ResetPosition();
		}
		// The unit scroll view is hidden during the tutorial.
		bool flag = !NrTSingleton<QuestManager>.Instance.TutorialInfo.IsTutorial();
		bottomLeftCtrl._scrollView.gameObject.SetActive(flag);
		// Unlike the per-frame cooldown update, this reads SimBattleStage.battleRoom directly, so
		// a battle room must exist here.
		BattlePlayer offensePlayer = SimBattleStage.battleRoom.GetOffensePlayer();
		if (offensePlayer != null)
		{
			List<int> generalTableList = offensePlayer.GeneralTableList;
			if (generalTableList != null)
			{
				// General slots follow GeneralTableList from index 1; a kind with no unit info
				// hides its slot.
				for (int k = 1; k < generalTableList.Count; k++)
				{
					this.m_sbTempString.Length = 0;
					string text4 = this.m_sbTempString.AppendFormat("Unit{0:00}", k).ToString();
					int num3 = generalTableList[k];
					BaseTable.NrUnitInfo nrUnitInfo3 = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(num3, (BaseTable.NrUnitInfoType)0);
					if (nrUnitInfo3 == null)
					{
						bottomLeftCtrl._generalCtrlList[text4]._go.SetActive(false);
					}
					else
					{
						bottomLeftCtrl._generalCtrlList[text4]._go.SetActive(true);
						UISprite spriteFace3 = bottomLeftCtrl._generalCtrlList[text4]._spriteFace;
						UIToggle toggle3 = bottomLeftCtrl._generalCtrlList[text4]._toggle;
						toggle3.option = UIToggle.ToggleOptions.None;
						if (isQuestAddUnit)
						{
							toggle3.optionCanBeNone = true;
							toggle3.value = false;
							toggle3.optionCanBeNone = false;
						}
						UIButtonEx uIButtonEx = bottomLeftCtrl._generalCtrlList[text4]._button;
						if (uIButtonEx == null)
						{
							uIButtonEx = toggle3.gameObject.AddComponent<UIButtonEx>();
						}
						toggle3.option = UIToggle.ToggleOptions.None;
						// The first reserve entry with the same kind supplies the packed button
						// data, with level 0. A general with no reserve entry gets its kind as a
						// boxed int instead, which UpdateGeneralHp and
						// UpdateGeneralUntilNextLifeButtonActive skip because they only parse
						// string data.
						ReserveUnitInfo reserveUnitInfo2 = null;
						for (int l = 0; l < reservedtotalunitlist.Count; l++)
						{
							ReserveUnitInfo reserveUnitInfo3 = reservedtotalunitlist[l];
							if (num3 == reserveUnitInfo3.kind)
							{
								reserveUnitInfo2 = reserveUnitInfo3;
								break;
							}
						}
						if (reserveUnitInfo2 != null)
						{
							object data2 = string.Format("{0},{1},{2},{3}", new object[]
							{
								num3,
								reserveUnitInfo2.ReserveUnitType,
								(int)reserveUnitInfo2.GetSupportUnitType(),
								0
							});
							uIButtonEx.data = data2;
						}
						else
						{
							uIButtonEx.data = num3;
						}
						spriteFace3.spriteName = string.Format("Pot_{0}_attackMain", nrUnitInfo3.Code);
						uIButtonEx.normalSprite = string.Format("Pot_{0}_attackMain", nrUnitInfo3.Code);
					}
				}
			}
		}
		// The quest-add request is consumed here. Through the ref parameters, the caller's
		// selected unit and item kinds become -1 and the flag becomes false.
		if (isQuestAddUnit)
		{
			selectedUnitKind = -1;
			selectedItemKind = -1;
			isQuestAddUnit = false;
		}
		// The special-general slot is shown only when the list has kind 1030 with count above 0
		// and it has not been used this opening. Its data is fixed to type "Unit", support 3 and
		// the entry's level, and its cover is cleared.
		bool flag2 = false;
		for (int m = 0; m < reservedtotalunitlist.Count; m++)
		{
			if (reservedtotalunitlist[m].kind == 1030 && reservedtotalunitlist[m].count > 0)
			{
				if (this.isUseSpecialGeneral)
				{
					break;
				}
				if (!this.isUseSpecialGeneral)
				{
					flag2 = true;
					bottomLeftCtrl.btn_specialGeneral.data = string.Format("{0},{1},{2},{3}", new object[]
					{
						1030,
						"Unit",
						3,
						reservedtotalunitlist[m].level
					});
					bottomLeftCtrl._fill_specialGeneral.fillAmount = 0f;
				}
			}
		}
		bottomLeftCtrl.trans_specialGeneral.gameObject.SetActive(flag2);
		// Empties the caller's list through the ref parameter, so a later UpdateDropLimitUI on the
		// same list updates nothing until the list is refilled.
		reservedtotalunitlist.Clear();
	}

	/// <summary>
	/// Refreshes the drop-limit slider and text, then re-evaluates the cover on each unit slot
	/// using the same slot numbering as UpdateReservedUnitCountUI.
	/// </summary>
	public void UpdateDropLimitUI(ref List<ReserveUnitInfo> reservedtotalunitlist, DropLimit droplimit)
	{
		AttackMainDlg.BottomLeftCtrl bottomLeftCtrl = this._bottomLeftCtrlList[(int)this._type];
		float num = (float)droplimit.Current;
		int max = droplimit.Max;
		UISlider sliderDropLimit = bottomLeftCtrl._sliderDropLimit;
		// The slider uses the whole part of the current value: Current 7.6 with Max 10 gives 0.7.
		sliderDropLimit.value = ((float)((int)num) / (float)max);
		UILabel labelDropLimitText = bottomLeftCtrl._labelDropLimitText;
		// Subtracting 0.05 before one-decimal formatting keeps the text from rounding up. 7.68
		// becomes 7.63 and shows "7.6", and values under 0.05 show "0.0".
		float num2 = Math.Max(0f, num - 0.05f);
		this.m_sbTempString.Length = 0;
		labelDropLimitText.text = this.m_sbTempString.AppendFormat("{0:0.0}", num2).ToString();
		AttackMainDlg.BottomLeftCtrl bottomLeftCtrl2 = this._bottomLeftCtrlList[(int)this._type];
		SortedDictionary<int, NrPrefabControlInfo> list = NrTSingleton<TablePrefabControl>.Instance.GetList("AttackMain_New7", "UnitGrid");
		if (NrTSingleton<QuestManager>.Instance.TutorialInfo.IsTutorial())
		{
			list = NrTSingleton<TablePrefabControl>.Instance.GetList("AttackMain_New7", "TutoUnitGrid");
		}
		if (list == null)
		{
			return;
		}
		int num3 = 0;
		for (int i = 0; i < reservedtotalunitlist.Count; i++)
		{
			ReserveUnitInfo reserveUnitInfo = reservedtotalunitlist[i];
			// Item entries and units without info still advance the slot number, while Type 2
			// units do not.
			if (reserveUnitInfo.ReserveUnitType != "Unit")
			{
				num3++;
				continue;
			}
			BaseTable.NrUnitInfo nrUnitInfo = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(reserveUnitInfo.kind, (BaseTable.NrUnitInfoType)0);
			if (nrUnitInfo == null)
			{
				num3++;
				continue;
			}
			if (nrUnitInfo.Type == 2)
			{
				continue;
			}
			num3++;
			// Here the slot key comes from a packed counter, as in UpdateReservedUnitCountUI, so
			// it lines up with the built slots even when earlier entries were skipped.
			if (i + 1 > bottomLeftCtrl2._unitCtrlList.Count)
			{
				break;
			}
			int kind = reserveUnitInfo.kind;
			int count = reserveUnitInfo.count;
			this.m_sbTempString.Length = 0;
			string key = this.m_sbTempString.AppendFormat("Unit{0:00}", num3).ToString();
			UIToggle toggle = bottomLeftCtrl2._unitCtrlList[key]._toggle;
			if (!(toggle == null))
			{
				if (NrTSingleton<QuestManager>.Instance.TutorialInfo.IsTutorial() && !NrTSingleton<QuestManager>.Instance.TutorialInfo.IsUnitKind(kind))
				{
					toggle.gameObject.SetActive(false);
				}
				else
				{
					UIFilledSprite spriteBlack = bottomLeftCtrl2._unitCtrlList[key]._spriteBlack;
					// With the toggle enabled, too little drop space covers the slot. Enough space
					// uncovers it unless the unit is drop-limited or out of stock. Example: Space
					// 3 with Current 5 and count 2 gives 0, while Current 2 gives 1.
					if (droplimit != null && toggle.enabled)
					{
						if ((int)droplimit.Current < nrUnitInfo.Space)
						{
							spriteBlack.fillAmount = 1f;
						}
						else if (!nrUnitInfo.UnitDropLimit && count != 0)
						{
							spriteBlack.fillAmount = 0f;
						}
					}
					// Drop-limited or empty units end up covered whatever the drop space.
					if (nrUnitInfo.UnitDropLimit || count == 0)
					{
						spriteBlack.fillAmount = 1f;
					}
				}
			}
		}
	}

	public void SetActiveFindEnemyButton(bool isShow)
	{
		AttackMainDlg.BottomLeftCtrl bottomLeftCtrl = this._bottomLeftCtrlList[(int)this._type];
		// HUNT and TUTO never bind the button, so the call has no effect in those modes.
		if (null == bottomLeftCtrl._buttonFindEnemy)
		{
			return;
		}
		bottomLeftCtrl._buttonFindEnemy.gameObject.SetActive(isShow);
	}

	public void SetUserName(string strName)
	{
		AttackMainDlg.TopLeftCtrl topLeftCtrl = this._topLeftCtrlList[(int)this._type];
		topLeftCtrl._labelName.text = strName;
	}

	public void SetUserRankingIcon(int battleFieldGroupKind)
	{
		AttackMainDlg.TopLeftCtrl topLeftCtrl = this._topLeftCtrlList[(int)this._type];
		// Only NORMAL binds the ranking icon; other modes return here.
		if (null == topLeftCtrl._spriteRanking)
		{
			return;
		}
		topLeftCtrl._spriteRanking.spriteName = NrTSingleton<TableRankingGroupInfo>.Instance.get_rankingIcon(battleFieldGroupKind);
	}

	public void SetPlunderGradeBonusGold(bool bActive)
	{
		// Returns when the bonus is 0 or less, so the panel then keeps its previous visibility
		// even if bActive is false. Only NORMAL's set binds these widgets; in other modes the null
		// checks skip the update.
		if (NrTSingleton<CUser>.Instance.PlunderGrade_Bonus_Gold <= 0)
		{
			return;
		}
		AttackMainDlg.TopLeftCtrl topLeftCtrl = this._topLeftCtrlList[(int)this._type];
		if (topLeftCtrl.Trans_PlunderGrade_Gold_Bonus != null && topLeftCtrl.Label_PlunderGrade_Gold_Bonus != null && topLeftCtrl.Label_PlunderGrade_Gold_Bonus_Title != null)
		{
			topLeftCtrl.Trans_PlunderGrade_Gold_Bonus.gameObject.SetActive(bActive);
			topLeftCtrl.Label_PlunderGrade_Gold_Bonus.gameObject.SetActive(bActive);
			topLeftCtrl.Label_PlunderGrade_Gold_Bonus_Title.gameObject.SetActive(bActive);
			// "n0" adds group separators with no decimals; for example, 12500 shows as "12,500"
			// under an English culture.
			topLeftCtrl.Label_PlunderGrade_Gold_Bonus.text = NrTSingleton<CUser>.Instance.PlunderGrade_Bonus_Gold.ToString("n0");
		}
	}

	public void SetResourceUI(bool isRun, int AccrueCoin, DepotLootInfo riceLootInfo, long rice, long perlootrice = 0L)
	{
		AttackMainDlg.TopLeftCtrl topLeftCtrl = this._topLeftCtrlList[(int)this._type];
		UILabel labelResourceQty = topLeftCtrl._labelResourceQty;
		UISlider sliderResource = topLeftCtrl._sliderResource;
		// The counting target is rice plus the per-loot amount, capped at the maximum. A value one
		// short of the maximum is rounded up to it. Example: max 1000, rice 900 and perlootrice 99
		// give 999, which becomes 1000.
		long num = rice + perlootrice;
		if (num >= riceLootInfo.maxlootAmount)
		{
			num = riceLootInfo.maxlootAmount;
		}
		if (num == riceLootInfo.maxlootAmount - 1L)
		{
			num = riceLootInfo.maxlootAmount;
		}
		NrTSingleton<CountingNumeric>.Instance.Add(labelResourceQty, (int)rice, (int)num, "{0}");
		this.m_sbTempString.Length = 0;
		labelResourceQty.text = this.m_sbTempString.AppendFormat("{0:N0}", rice).ToString();
		// While running, the bar shows the looted amount plus the pending per-loot amount over the
		// maximum. AccrueCoin 400 and perlootrice 100 with max 1000 give 0.5. Otherwise the bar is
		// full.
		if (isRun)
		{
			sliderResource.value = (float)(AccrueCoin + perlootrice) / (float)riceLootInfo.maxlootAmount;
		}
		else
		{
			sliderResource.value = 1f;
		}
	}

	/// <summary>
	/// Differs from SetAchievementUI only in passing the score through PublicMethod.SecureInt
	/// first. The trailing "[-]" is NGUI's colour-tag close. Only NORMAL binds the label.
	/// </summary>
	public void InitAchievementUI(int WinAddScore)
	{
		AttackMainDlg.TopLeftCtrl topLeftCtrl = this._topLeftCtrlList[(int)this._type];
		if (null == topLeftCtrl._labelAchievement)
		{
			return;
		}
		this.m_sbTempString.Length = 0;
		topLeftCtrl._labelAchievement.text = this.m_sbTempString.AppendFormat("{0:N0}[-]", PublicMethod.SecureInt(WinAddScore)).ToString();
	}

	public void SetAchievementUI(int WinAddScore)
	{
		AttackMainDlg.TopLeftCtrl topLeftCtrl = this._topLeftCtrlList[(int)this._type];
		if (null == topLeftCtrl._labelAchievement)
		{
			return;
		}
		this.m_sbTempString.Length = 0;
		topLeftCtrl._labelAchievement.text = this.m_sbTempString.AppendFormat("{0:N0}[-]", WinAddScore).ToString();
	}

	/// <summary>
	/// Reads text 55 from the "system" table and replaces its "param" placeholder with the whole
	/// seconds left, so 9.8 seconds shows as 9.
	/// </summary>
	public void UpdateLastReadyWaitTimeUI(float LastSec)
	{
		AttackMainDlg.TopRightCtrl topRightCtrl = this._topRightCtrlList[(int)this._type];
		if (null == topRightCtrl._labelCountDown)
		{
			return;
		}
		this.m_sbTempString.Length = 0;
		string text = NTextManager.Instance.GetText("system", 55);
		string parseText = string.Empty;
		NrTSingleton<CTextParser>.Instance.ReplaceParam(ref parseText, new object[]
		{
			text,
			"param",
			(int)LastSec
		});
		topRightCtrl._labelCountDown.text = parseText;
	}

	public void UpdateLastPlayTime(string strPlayTime, float value)
	{
		AttackMainDlg.TopRightCtrl topRightCtrl = this._topRightCtrlList[(int)this._type];
		if (null == topRightCtrl._labelCountDown)
		{
			return;
		}
		// In the tutorial, the label shows the literal "unlimited" and the slider is left
		// untouched.
		if (NrTSingleton<QuestManager>.Instance.TutorialInfo.IsTutorial())
		{
			topRightCtrl._labelCountDown.text = "unlimited";
		}
		else
		{
			topRightCtrl._labelCountDown.text = strPlayTime;
			topRightCtrl._sliderCountDown.value = value;
		}
	}

	/// <summary>
	/// Spawns the time-up effect on the timer icon and starts the label blink, at most once until
	/// the flag is cleared. The blink starts before loading, so if the prefab fails to load the
	/// flag stays false, and the next call tries again and restarts the blink timing.
	/// </summary>
	private void ShowTimeEffect()
	{
		if (this.istimeeffectrender)
		{
			return;
		}
		AttackMainDlg.TopRightCtrl topRightCtrl = this._topRightCtrlList[(int)this._type];
		this.StartBattleTimeBlink();
		string path = "Prefabs/Effects/eff_ui_timesup";
		UnityEngine.Object @object = TsLoaderManager.Instance.Load_Object(path, TsLoadRequest.LoadType.None);
		if (@object == null)
		{
			return;
		}
		this.time_eff = (UnityEngine.Object.Instantiate(@object) as GameObject);
		if (this.time_eff != null)
		{
			// Parenting to the timer icon, which all modes share, keeps the effect on that icon at
			// its local origin.
			this.time_eff.transform.parent = topRightCtrl._transIcon_Time;
			this.time_eff.transform.localPosition = new Vector3(0f, 0f, 0f);
			this.time_eff.SetActive(true);
			AudioManager.Instance.PlayUI(this.time_eff, "ui_sfx_time_alarm", AudioManager.ePlayType.NONE);
			// Removed after 30 seconds, the same span after which BattleTimeBlinkUpdate ends the
			// blink.
			UnityEngine.Object.DestroyObject(this.time_eff, 30f);
		}
		this.istimeeffectrender = true;
	}

	public void UpdateUI_ItemCooltime(BattleItem item)
	{
		AttackMainDlg.BottomLeftCtrl bottomLeftCtrl = this._bottomLeftCtrlList[(int)this._type];
		this.m_sbTempString.Length = 0;
		// control_index picks the slot directly, so 3 updates "Unit03", and it must name a bound
		// slot.
		string key = this.m_sbTempString.AppendFormat("Unit{0:00}", item.control_index).ToString();
		UIFilledSprite spriteBlack = bottomLeftCtrl._unitCtrlList[key]._spriteBlack;
		spriteBlack.fillAmount = item.fillAmount;
	}

	public void UpdateUI_ItemCooltime(ref Dictionary<ItemWorkerObject, UIFilledSprite> item_cooltime_update_data, float elapsedTime)
	{
		foreach (KeyValuePair<ItemWorkerObject, UIFilledSprite> current in item_cooltime_update_data)
		{
			ItemWorkerObject key = current.Key;
			UIFilledSprite value = current.Value;
			// Items out of stock are fully covered. Otherwise the gauge follows the worker's
			// cooldown progress for the elapsed time.
			if (key.itemnum <= 0)
			{
				value.fillAmount = 1f;
			}
			else
			{
				float fillAmount = (float)key.cooltime_progressed((double)elapsedTime);
				value.fillAmount = fillAmount;
			}
		}
	}

	public void BattleRefill(bool RefillUse, ref float unitDropLimit, int unitDropMax)
	{
		// Only a false RefillUse changes the caller's value, resetting it to the maximum through
		// the ref parameter.
		if (!RefillUse)
		{
			unitDropLimit = (float)unitDropMax;
		}
	}

	/// <summary>
	/// Both getters return the NORMAL sets whatever _type is. The top-right set shares its widgets
	/// with every mode.
	/// </summary>
	public AttackMainDlg.TopRightCtrl GetNormalTopRightCtrl()
	{
		return this._topRightCtrlList[0];
	}

	public AttackMainDlg.TopLeftCtrl GetNormalTopLeftCtrl()
	{
		return this._topLeftCtrlList[0];
	}

	public void SetEnableBattleTopUI(bool isEnableBattleTop)
	{
		AttackMainDlg.TopRightCtrl topRightCtrl = this._topRightCtrlList[(int)this._type];
		topRightCtrl._labelCountDown.gameObject.SetActive(isEnableBattleTop);
		topRightCtrl._labelCountDownText.gameObject.SetActive(isEnableBattleTop);
		topRightCtrl._buttonFinishBattle.gameObject.SetActive(isEnableBattleTop);
	}

	/// <summary>
	/// Acts only when a quest is selected. The countdown labels stay hidden until the quest trigger
	/// reports the battle started, and are shown after that.
	/// </summary>
	public void SetBattleCount()
	{
		if (string.IsNullOrEmpty(NrTSingleton<QuestManager>.Instance.SelectedQuest))
		{
			return;
		}
		AttackMainDlg.TopRightCtrl topRightCtrl = this._topRightCtrlList[(int)this._type];
		UILabel labelCountDownText = topRightCtrl._labelCountDownText;
		UILabel labelCountDown = topRightCtrl._labelCountDown;
		if (!NrTSingleton<CQuestTrigger>.Instance.IsBattleStart)
		{
			if (null != labelCountDownText)
			{
				labelCountDownText.gameObject.SetActive(false);
			}
			if (null != labelCountDown)
			{
				labelCountDown.gameObject.SetActive(false);
			}
		}
		else
		{
			if (null != labelCountDownText)
			{
				labelCountDownText.gameObject.SetActive(true);
			}
			if (null != labelCountDown)
			{
				labelCountDown.gameObject.SetActive(true);
			}
		}
	}

	public void UpdateAttackFindEnemyUI(long cost)
	{
		AttackMainDlg.BottomLeftCtrl bottomLeftCtrl = this._bottomLeftCtrlList[(int)this._type];
		UILabel labelCostFindEnemy = bottomLeftCtrl._labelCostFindEnemy;
		// The label is null for HUNT and TUTO, which do not bind it. The cost is formatted with
		// group separators.
		if (null == labelCostFindEnemy)
		{
			return;
		}
		this.m_sbTempString.Length = 0;
		labelCostFindEnemy.text = this.m_sbTempString.AppendFormat("{0:N0}", cost).ToString();
	}

	/// <summary>
	/// Unchecks every checked unit and general toggle. The slot counts come from the prefab-control
	/// tables, so every key from Unit01 up to those counts must be bound. A missing unit table also
	/// skips the general loop.
	/// </summary>
	public void InitUnitList()
	{
		AttackMainDlg.BottomLeftCtrl bottomLeftCtrl = this._bottomLeftCtrlList[(int)this._type];
		SortedDictionary<int, NrPrefabControlInfo> list = NrTSingleton<TablePrefabControl>.Instance.GetList("AttackMain_New7", "UnitGrid");
		if (NrTSingleton<QuestManager>.Instance.TutorialInfo.IsTutorial())
		{
			list = NrTSingleton<TablePrefabControl>.Instance.GetList("AttackMain_New7", "TutoUnitGrid");
		}
		if (list == null)
		{
			return;
		}
		for (int i = 1; i <= list.Count; i++)
		{
			this.m_sbTempString.Length = 0;
			string key = this.m_sbTempString.AppendFormat("Unit{0:D2}", i).ToString();
			UIToggle toggle = bottomLeftCtrl._unitCtrlList[key]._toggle;
			if (toggle.value)
			{
				toggle.optionCanBeNone = true;
				toggle.value = false;
				toggle.optionCanBeNone = false;
			}
		}
		SortedDictionary<int, NrPrefabControlInfo> list2 = NrTSingleton<TablePrefabControl>.Instance.GetList("AttackMain_New7", "Grid_General");
		if (list2 == null)
		{
			return;
		}
		for (int j = 1; j <= list2.Count; j++)
		{
			this.m_sbTempString.Length = 0;
			string key2 = this.m_sbTempString.AppendFormat("Unit{0:D2}", j).ToString();
			UIToggle toggle2 = bottomLeftCtrl._generalCtrlList[key2]._toggle;
			if (toggle2.value)
			{
				toggle2.optionCanBeNone = true;
				toggle2.value = false;
				toggle2.optionCanBeNone = false;
			}
		}
	}

	public void SetWinRate(float percent)
	{
		AttackMainDlg.TopLeftCtrl topLeftCtrl = this._topLeftCtrlList[(int)this._type];
		topLeftCtrl._sliderWinRate.value = percent;
		this.m_sbTempString.Length = 0;
		// percent is a 0 to 1 fraction. Math.Round rounds halves to even, so 0.456 shows "46%" and
		// 0.125 shows "12%".
		topLeftCtrl._labelDestroyNum.text = this.m_sbTempString.AppendFormat("{0}%", (int)Math.Round((double)(percent * 100f))).ToString();
	}

	/// <summary>
	/// Acts only in NORMAL. The else-if chain plays at most one overlay per call, lowest unplayed
	/// threshold first. A jump from 40 to 100 plays the 50 overlay now, the 75 overlay on the next
	/// call and the 100 overlay on the call after that.
	/// </summary>
	public void UpdateVictoryEffect(int percent)
	{
		if (this._type != AttackMainDlg.eType.NORMAL)
		{
			return;
		}
		AttackMainDlg.CenterCtrl centerCtrl = this._centerCtrlList[(int)this._type];
		if (percent >= 50 && !this.show_break_effect_50)
		{
			this.show_break_effect_50 = true;
			this.PlayVictoryEffect(centerCtrl.gameObj_Victory_50, percent);
		}
		else if (percent >= 75 && !this.show_break_effect_75)
		{
			this.show_break_effect_75 = true;
			this.PlayVictoryEffect(centerCtrl.gameObj_Victory_75, percent);
		}
		else if (percent >= 100 && !this.show_break_effect_100)
		{
			this.show_break_effect_100 = true;
			this.PlayVictoryEffect(centerCtrl.gameObj_Victory_100, percent);
		}
	}

	/// <summary>
	/// Resets the overlay to its start pose and full opacity; the short 1-to-1 alpha tween undoes
	/// the 0.4 fade left by an earlier run. It then punches the scale for one second. iTween then
	/// calls PlayVictoryEffect_1 by name on UIObject, passing the overlay and the percent, so that
	/// method name must not change.
	/// </summary>
	private void PlayVictoryEffect(GameObject obj, int break_percent)
	{
		obj.SetActive(true);
		obj.transform.localPosition = new Vector3(0f, 61f, 0f);
		obj.transform.localScale = new Vector3(1f, 1f, 1f);
		TweenAlpha tweenAlpha = obj.GetComponent<TweenAlpha>();
		if (null == tweenAlpha)
		{
			tweenAlpha = obj.AddComponent<TweenAlpha>();
		}
		tweenAlpha.from = 1f;
		tweenAlpha.to = 1f;
		tweenAlpha.duration = 0.1f;
		tweenAlpha.ResetToBeginning();
		tweenAlpha.enabled = true;
		Hashtable hashtable = new Hashtable();
		hashtable.Add("amount", new Vector3(2f, 2f, 0f));
		hashtable.Add("time", 1f);
		hashtable.Add("oncomplete", "PlayVictoryEffect_1");
		hashtable.Add("oncompletetarget", this.UIObject);
		Hashtable hashtable2 = new Hashtable();
		hashtable2.Add("gameObj", obj);
		hashtable2.Add("break_percent", break_percent);
		hashtable.Add("oncompleteparams", hashtable2);
		iTween.PunchScale(obj, hashtable);
	}

	/// <summary>
	/// After a 0.5 s delay, the overlay moves from (0, 61) to (-610, 255), fades to 0.4 and shrinks
	/// to 0.2 over 0.6 s. When the scale tween finishes, it calls CompleteVictoryEffect with the
	/// overlay as its single argument.
	/// </summary>
	private void PlayVictoryEffect_1(object param)
	{
		GameObject gameObject = (GameObject)((Hashtable)param)["gameObj"];
		TweenPosition tweenPosition = gameObject.GetComponent<TweenPosition>();
		if (null == tweenPosition)
		{
			tweenPosition = gameObject.AddComponent<TweenPosition>();
		}
		tweenPosition.delay = 0.5f;
		tweenPosition.from = new Vector3(0f, 61f, 0f);
		tweenPosition.to = new Vector3(-610f, 255f, 0f);
		tweenPosition.duration = 0.6f;
		tweenPosition.enabled = true;
		tweenPosition.ResetToBeginning();
		TweenAlpha tweenAlpha = gameObject.GetComponent<TweenAlpha>();
		if (null == tweenAlpha)
		{
			tweenAlpha = gameObject.AddComponent<TweenAlpha>();
		}
		tweenAlpha.delay = 0.5f;
		tweenAlpha.from = 1f;
		tweenAlpha.to = 0.4f;
		tweenAlpha.duration = 0.6f;
		tweenAlpha.ResetToBeginning();
		tweenAlpha.enabled = true;
		TweenScale tweenScale = gameObject.GetComponent<TweenScale>();
		if (null == tweenScale)
		{
			tweenScale = gameObject.AddComponent<TweenScale>();
		}
		tweenScale.delay = 0.5f;
		tweenScale.from = new Vector3(1f, 1f, 1f);
		tweenScale.to = new Vector3(0.2f, 0.2f, 0.2f);
		tweenScale.duration = 0.6f;
		EventDelegate eventDelegate = new EventDelegate(this, "CompleteVictoryEffect");
		eventDelegate.parameters[0] = new EventDelegate.Parameter();
		eventDelegate.parameters[0].obj = gameObject;
		eventDelegate.parameters[0].expectedType = typeof(GameObject);
		EventDelegate.Add(tweenScale.onFinished, eventDelegate);
		tweenScale.ResetToBeginning();
		tweenScale.enabled = true;
	}

	/// <summary>
	/// Hides the overlay, shows the minimised victory panel and lights the next star. The first
	/// finished overlay lights star 1, the second star 2 and the third star 3; later ones only
	/// raise the count. Reposition re-lays the star grid after the change.
	/// </summary>
	private void CompleteVictoryEffect(GameObject obj)
	{
		obj.SetActive(false);
		this._topLeftCtrlList[(int)this._type].gameObj_Victory.SetActive(true);
		if (this.show_start_count == 0)
		{
			this._topLeftCtrlList[(int)this._type].gameObj_victory_star_1.SetActive(true);
		}
		else if (this.show_start_count == 1)
		{
			this._topLeftCtrlList[(int)this._type].gameObj_victory_star_2.SetActive(true);
		}
		else if (this.show_start_count == 2)
		{
			this._topLeftCtrlList[(int)this._type].gameObj_victory_star_3.SetActive(true);
		}
		this.show_start_count++;
		this._topLeftCtrlList[(int)this._type].grid_stars.Reposition();
	}

	public float GetWinRate()
	{
		AttackMainDlg.TopLeftCtrl topLeftCtrl = this._topLeftCtrlList[(int)this._type];
		return topLeftCtrl._sliderWinRate.value;
	}

	/// <summary>
	/// Total siege time minus the seconds left gives the time played; for example, 180 total with
	/// 45 left gives 135.
	/// </summary>
	public float GetPlayTime()
	{
		return NrTSingleton<CTerritory>.Instance.GetSiegePlayTime() - this.m_fBattleTime;
	}

	/// <summary>
	/// Runs once per opening, at the start of the run phase. It sets the start text and, if a
	/// time-up effect from the ready phase exists, destroys it and ends the blink so the run phase
	/// can raise its own alert.
	/// </summary>
	public void ShowStartNormalBattle()
	{
		if (this.isStartBattleUI)
		{
			return;
		}
		this.isStartBattleUI = true;
		AttackMainDlg.TopRightCtrl topRightCtrl = this._topRightCtrlList[(int)this._type];
		UILabel labelCountDownText = topRightCtrl._labelCountDownText;
		if (null != labelCountDownText)
		{
			this.m_sbTempString.Length = 0;
		}
		// The text is used as a format string with no arguments, so any braces in it must be
		// escaped to avoid a FormatException.
		labelCountDownText.text = this.m_sbTempString.AppendFormat(NTextManager.Instance.GetText("PvP", 334), new object[0]).ToString();
		if (this.time_eff != null)
		{
			UnityEngine.Object.DestroyImmediate(this.time_eff);
			this.istimeeffectrender = false;
			this.EndBattleTimeBlick();
		}
	}

	/// <summary>
	/// Called per tick with phase data. The countdown fraction divides the seconds left by the
	/// room's PlayTime while running and by WaitTime while waiting, and the alert fires under 30 s
	/// running or under 10 s waiting. The top-left block shows loot while running and the totals
	/// while waiting. After the end it only rewrites the last achievement text.
	/// </summary>
	public void UpdateMainGenerallUI(string strName, float LaftSec, bool IsBattleRun, bool IsBattleEnd, int LootAmount, int TotalLootRice, float myBreakPercent, int WinScore)
	{
		AttackMainDlg.TopLeftCtrl topLeftCtrl = this._topLeftCtrlList[(int)this._type];
		AttackMainDlg.TopRightCtrl topRightCtrl = this._topRightCtrlList[(int)this._type];
		if (!IsBattleRun)
		{
			// Before the run starts, SetBattleCount decides whether the quest countdown labels are
			// visible.
			this.SetBattleCount();
		}
		UILabel labelName = topLeftCtrl._labelName;
		this.m_sbTempString.Length = 0;
		labelName.text = this.m_sbTempString.AppendFormat("{0}", strName).ToString();
		UILabel labelCountDown = topRightCtrl._labelCountDown;
		UISlider sliderCountDown = topRightCtrl._sliderCountDown;
		// Negative remaining time is clamped to 0, so the label and the fraction bottom out at
		// zero.
		if (LaftSec < 0f)
		{
			LaftSec = 0f;
		}
		this.m_fBattleTime = LaftSec;
		float value = 0f;
		if (IsBattleRun)
		{
			if (this.m_fBattleTime < 30f)
			{
				this.ShowTimeEffect();
			}
			value = this.m_fBattleTime / (float)SimBattleStage.battleRoom.PlayTime;
			this.ShowStartNormalBattle();
		}
		else
		{
			if (this.m_fBattleTime < 10f)
			{
				this.ShowTimeEffect();
			}
			value = this.m_fBattleTime / (float)SimBattleStage.battleRoom.WaitTime;
		}
		labelCountDown.text = PublicMethod.BattleConvertTimeShortString((int)this.m_fBattleTime, true);
		sliderCountDown.value = value;
		UILabel labelResourceQty = topLeftCtrl._labelResourceQty;
		UISlider sliderResource = topLeftCtrl._sliderResource;
		if (topLeftCtrl._goScore != null)
		{
			topLeftCtrl._goScore.SetActive(true);
		}
		UILabel labelAchievement = topLeftCtrl._labelAchievement;
		if (null != labelResourceQty && null != sliderResource)
		{
			if (IsBattleRun)
			{
				this.m_sbTempString.Length = 0;
				labelResourceQty.text = this.m_sbTempString.AppendFormat("{0}", string.Format("{0:N0}", LootAmount)).ToString();
				sliderResource.value = (float)LootAmount / (float)TotalLootRice;
				// While running, achievement is 0 below 50% destruction. From 50% it starts at
				// WinScore times 2/3 in integer math, plus WinScore × (percent − 50) × 0.664 /
				// 100; the floor of 1 applies only to that second term. Example with WinScore 300:
				// 75% gives 200 + 49.8 = 249, and 100% gives 299.6, truncated to 299 and then
				// raised to 300.
				int num = WinScore;
				float num2 = (float)(num * 2 / 3);
				if (num < 1)
				{
					num = 1;
				}
				int num3 = (int)(myBreakPercent * 100f);
				if (num3 >= 50)
				{
					float num4 = (float)num * ((float)(num3 - 50) * 0.664f / 100f);
					num = (int)(num2 + num4);
					// At 100%, the truncated result is raised by one when it falls short of
					// WinScore.
					if (num3 >= 100 && num < WinScore)
					{
						num++;
					}
					this.m_strAchievement = num.ToString();
				}
				else
				{
					// Under 50%, the defeat-score panel is hidden.
					this.m_strAchievement = "0";
					if (topLeftCtrl._goDefeatScore != null)
					{
						topLeftCtrl._goDefeatScore.SetActive(false);
					}
				}
			}
			else if (!IsBattleRun && !IsBattleEnd)
			{
				// In the waiting phase, this shows the total loot with a full bar, the full
				// WinScore as achievement, and the defeat panel with LoseScore. In an
				// ENEMY_PROPOSE room, both score panels are hidden.
				this.m_sbTempString.Length = 0;
				string text = string.Format("{0:N0}", TotalLootRice);
				labelResourceQty.text = this.m_sbTempString.AppendFormat("{0}", text).ToString();
				sliderResource.value = 1f;
				this.m_strAchievement = WinScore.ToString();
				if (topLeftCtrl._goDefeatScore != null)
				{
					topLeftCtrl._goDefeatScore.SetActive(true);
					if (SimBattleStage.battleRoom != null)
					{
						if (SimBattleStage.battleRoom.Type == SimBattleRoom.eType.ENEMY_PROPOSE)
						{
							topLeftCtrl._goDefeatScore.SetActive(false);
							topLeftCtrl._goScore.SetActive(false);
						}
					}
				}
				if (topLeftCtrl._labelDefeatScore != null)
				{
					topLeftCtrl._labelDefeatScore.text = SimBattleStage.battleRoom.LoseScore.ToString();
				}
			}
			// Only NORMAL binds the achievement label, so other modes skip writing it.
			if (null != labelAchievement)
			{
				this.m_sbTempString.Length = 0;
				labelAchievement.text = this.m_strAchievement;
			}
		}
	}

	public void UpdateDropoutBtn(bool IsActive)
	{
	}

	public UIScrollView GetScrollView(AttackMainDlg.eType type)
	{
		// Uses the given type rather than _type. The TUTO set has no scroll view, so the result is
		// null for that type.
		AttackMainDlg.BottomLeftCtrl bottomLeftCtrl = this._bottomLeftCtrlList[(int)type];
		return bottomLeftCtrl._scrollView;
	}

	public void InitWinRate()
	{
		AttackMainDlg.TopLeftCtrl topLeftCtrl = this._topLeftCtrlList[(int)this._type];
		// Resets only the slider; the percentage label keeps its last text until SetWinRate runs.
		topLeftCtrl._sliderWinRate.value = 0f;
	}

	public void OnClickBattleRefill()
	{
		// Routes the refill to the battle room in BATTLE scenes and to the viewer in GUILD_DUNGEON
		// scenes; other scenes do nothing.
		if (Scene.CurScene == Scene.Type.BATTLE)
		{
			NrTSingleton<BattleRoom>.Instance.BattleRefill();
		}
		else if (Scene.CurScene == Scene.Type.GUILD_DUNGEON)
		{
			BattleRoomViewer.viewer.BattleRefill();
		}
	}

	/// <summary>
	/// Finds the general slot whose packed button data starts with the given kind and sets its HP
	/// bar; the first match wins. Slots with no data or with boxed-int data are skipped, and field
	/// 0 must be numeric for Convert.ToInt32.
	/// </summary>
	public void UpdateGeneralHp(int _kind, float value)
	{
		AttackMainDlg.BottomLeftCtrl bottomLeftCtrl = this._bottomLeftCtrlList[(int)this._type];
		Transform transform = bottomLeftCtrl._gridGeneral.transform;
		if (null == transform)
		{
			return;
		}
		int childCount = transform.childCount;
		for (int i = 0; i < childCount; i++)
		{
			this.m_sbTempString.Length = 0;
			string text = this.m_sbTempString.AppendFormat("Unit{0:00}", i + 1).ToString();
			if (bottomLeftCtrl._generalCtrlList.ContainsKey(text))
			{
				UIButtonEx uIButtonEx = bottomLeftCtrl._generalCtrlList[text]._button;
				if (!(null == uIButtonEx))
				{
					if (!(uIButtonEx.data == null))
					{
						if (uIButtonEx.data as string != null)
						{
							string text2 = uIButtonEx.data as string;
							string[] array = text2.Split(new char[]
							{
								','
							});
							if (0 >= array.Length)
							{
								continue;
							}
							int num = Convert.ToInt32(array[0]);
							if (num == _kind)
							{
								bottomLeftCtrl._generalCtrlList[text]._spriteHp.value = value;
								break;
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Marks a general as dead: empties its HP bar and shows the next-life marker on its slot.
	/// Slots are matched the same way UpdateGeneralHp matches them.
	/// </summary>
	public void UpdateGeneralUntilNextLifeButtonActive(int _kind)
	{
		AttackMainDlg.BottomLeftCtrl bottomLeftCtrl = this._bottomLeftCtrlList[(int)this._type];
		Transform transform = bottomLeftCtrl._gridGeneral.transform;
		if (null == transform)
		{
			return;
		}
		int childCount = transform.childCount;
		// The kind is recorded before the slot search, so the cooldown gauge treats it as dead
		// even if no slot matches.
		this.die_general_list.Add(_kind);
		for (int i = 0; i < childCount; i++)
		{
			this.m_sbTempString.Length = 0;
			string text = this.m_sbTempString.AppendFormat("Unit{0:00}", i + 1).ToString();
			if (bottomLeftCtrl._generalCtrlList.ContainsKey(text))
			{
				UIButtonEx uIButtonEx = bottomLeftCtrl._generalCtrlList[text]._button;
				if (!(null == uIButtonEx))
				{
					if (!(uIButtonEx.data == null))
					{
						if (uIButtonEx.data as string != null)
						{
							string text2 = uIButtonEx.data as string;
							string[] array = text2.Split(new char[]
							{
								','
							});
							if (0 >= array.Length)
							{
								continue;
							}
							int num = Convert.ToInt32(array[0]);
							if (num == _kind)
							{
								bottomLeftCtrl._generalCtrlList[text]._spriteHp.value = 0f;
								bottomLeftCtrl._generalCtrlList[text]._goNextLife.SetActive(true);
								break;
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Called from Open. For each general from list index 1, it shows the next-life marker only if
	/// the territory reports the general in treatment, and it fills the HP bar.
	/// </summary>
	private void InitGeneralUntilNextLifeButton()
	{
		AttackMainDlg.BottomLeftCtrl bottomLeftCtrl = this._bottomLeftCtrlList[(int)this._type];
		BattlePlayer offensePlayer = SimBattleStage.battleRoom.GetOffensePlayer();
		if (offensePlayer != null)
		{
			List<int> generalTableList = offensePlayer.GeneralTableList;
			if (generalTableList != null)
			{
				for (int i = 1; i < generalTableList.Count; i++)
				{
					int num = generalTableList[i];
					BaseTable.NrUnitInfo nrUnitInfo = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(num, (BaseTable.NrUnitInfoType)0);
					if (nrUnitInfo != null)
					{
						this.m_sbTempString.Length = 0;
						string key = this.m_sbTempString.AppendFormat("Unit{0:00}", i).ToString();
						bool active = NrTSingleton<CTerritory>.Instance.IsTreatmentGeneral(num);
						bottomLeftCtrl._generalCtrlList[key]._goNextLife.SetActive(active);
						bottomLeftCtrl._generalCtrlList[key]._spriteHp.value = 1f;
					}
				}
			}
		}
	}

	/// <summary>
	/// Resetting keeps the existing arrays rather than reallocating them. BattleTimeColor[0], the
	/// colour captured by StartBattleTimeBlink, therefore survives, and EndBattleTimeBlick can
	/// restore it right after calling this. Before any start, that entry is the default Color.
	/// </summary>
	private void InitializeBattleTimeBlink()
	{
		this.m_tBattleTimeBlick.bStart = false;
		this.m_tBattleTimeBlick.bColorStart = false;
		this.m_tBattleTimeBlick.fStartTime = 0f;
		this.m_tBattleTimeBlick.fTotalBlinkTick = 0f;
		this.m_tBattleTimeBlick.fElapseTime = 0f;
		this.m_tBattleTimeBlick.fColorTick = 0f;
		if (this.m_tBattleTimeBlick.fBlinkTypeTick == null)
		{
			this.m_tBattleTimeBlick.fBlinkTypeTick = new float[2];
		}
		if (this.m_tBattleTimeBlick.BattleTimeColor == null)
		{
			this.m_tBattleTimeBlick.BattleTimeColor = new Color[2];
		}
		this.m_tBattleTimeBlick.iColorState = 0;
		this.m_tBattleTimeBlick.iBlinkCnt = 0;
		// The blink colour is opaque red.
		this.m_tBattleTimeBlick.BattleTimeColor[1] = new Color(1f, 0f, 0f, 1f);
		// State 0 holds the default colour for 0.25 s, and state 1 holds red for 0.05 s.
		for (int i = 0; i < 2; i++)
		{
			AttackMainDlg.BlinkColorType blinkColorType = (AttackMainDlg.BlinkColorType)i;
			if (blinkColorType != AttackMainDlg.BlinkColorType.BCT_DEFAULT)
			{
				if (blinkColorType == AttackMainDlg.BlinkColorType.BCT_BLINK)
				{
					this.m_tBattleTimeBlick.fBlinkTypeTick[i] = 0.05f;
				}
			}
			else
			{
				this.m_tBattleTimeBlick.fBlinkTypeTick[i] = 0.25f;
			}
		}
	}

	/// <summary>
	/// Captures the label's current colour as the default, records the start and opens the first
	/// burst at once.
	/// </summary>
	private void StartBattleTimeBlink()
	{
		this.m_tBattleTimeBlick.bStart = true;
		this.m_tBattleTimeBlick.BattleTimeColor[0] = this._topRightCtrlList[(int)this._type]._labelCountDown.color;
		this.m_tBattleTimeBlick.fStartTime = this.m_fBattleTime;
		this.m_tBattleTimeBlick.fTotalBlinkTick = this.m_fBattleTime;
		this.m_tBattleTimeBlick.bColorStart = true;
		this.m_tBattleTimeBlick.fColorTick = this.m_fBattleTime;
	}

	/// <summary>
	/// Restores both countdown labels to the captured default colour after resetting the state.
	/// </summary>
	private void EndBattleTimeBlick()
	{
		this.InitializeBattleTimeBlink();
		this._topRightCtrlList[(int)this._type]._labelCountDown.color = this.m_tBattleTimeBlick.BattleTimeColor[0];
		this._topRightCtrlList[(int)this._type]._labelCountDownText.color = this.m_tBattleTimeBlick.BattleTimeColor[0];
	}

	/// <summary>
	/// Stops after 30 seconds of countdown since the start. Until then, a new burst starts once at
	/// least 1 s of countdown has passed since the last burst began and the previous burst has
	/// finished.
	/// </summary>
	private void BattleTimeBlinkUpdate()
	{
		if (!this.m_tBattleTimeBlick.bStart)
		{
			return;
		}
		this.m_tBattleTimeBlick.fElapseTime = this.m_tBattleTimeBlick.fStartTime - this.m_fBattleTime;
		if (this.m_tBattleTimeBlick.fElapseTime >= 30f)
		{
			this.EndBattleTimeBlick();
			return;
		}
		float num = this.m_tBattleTimeBlick.fTotalBlinkTick - this.m_fBattleTime;
		if (num >= 1f && !this.m_tBattleTimeBlick.bColorStart)
		{
			this.m_tBattleTimeBlick.fTotalBlinkTick = this.m_fBattleTime;
			this.m_tBattleTimeBlick.bColorStart = true;
			this.m_tBattleTimeBlick.fColorTick = this.m_fBattleTime;
		}
		this.StartBattleTimeBlickColor();
	}

	/// <summary>
	/// Trace from a burst start: red after 0.25 s, default after 0.05 s (first flash), red after
	/// 0.25 s, default after 0.05 s (second flash). After another 0.25 s the burst stops, 0.85 s in
	/// total, so the next burst begins at the 1 s mark.
	/// </summary>
	private void StartBattleTimeBlickColor()
	{
		if (!this.m_tBattleTimeBlick.bColorStart)
		{
			return;
		}
		float num = this.m_tBattleTimeBlick.fColorTick - this.m_fBattleTime;
		if (num >= this.m_tBattleTimeBlick.fBlinkTypeTick[this.m_tBattleTimeBlick.iColorState])
		{
			if (this.m_tBattleTimeBlick.iBlinkCnt == 2)
			{
				this.m_tBattleTimeBlick.bColorStart = false;
				this.m_tBattleTimeBlick.iBlinkCnt = 0;
			}
			else
			{
				AttackMainDlg.BlinkColorType blinkColorType = (AttackMainDlg.BlinkColorType)this.m_tBattleTimeBlick.iColorState;
				if (blinkColorType != AttackMainDlg.BlinkColorType.BCT_DEFAULT)
				{
					if (blinkColorType == AttackMainDlg.BlinkColorType.BCT_BLINK)
					{
						this.m_tBattleTimeBlick.iColorState = 0;
						this.m_tBattleTimeBlick.iBlinkCnt++;
					}
				}
				else
				{
					this.m_tBattleTimeBlick.iColorState = 1;
				}
				// Both labels change together, and fColorTick restarts the hold for the new state.
				this._topRightCtrlList[(int)this._type]._labelCountDown.color = this.m_tBattleTimeBlick.BattleTimeColor[this.m_tBattleTimeBlick.iColorState];
				this._topRightCtrlList[(int)this._type]._labelCountDownText.color = this.m_tBattleTimeBlick.BattleTimeColor[this.m_tBattleTimeBlick.iColorState];
				this.m_tBattleTimeBlick.fColorTick = this.m_fBattleTime;
			}
		}
	}

	/// <summary>
	/// Delays the NORMAL find-enemy button for one second even when the request is refused. If
	/// finding is not allowed, a system message is shown and nothing is sent. Otherwise the
	/// simulator flag is set and a plunder target search request with Type 3 is sent.
	/// </summary>
	public void OnClickFindEnemySimulator()
	{
		ButtonDelayManager.Instance.StartDelay(1f, this._bottomLeftCtrlList[0]._buttonFindEnemy);
		if (!NrTSingleton<CTerritory>.Instance.CanFindEnemy())
		{
			GlobalFunc.SetSystemMessage(NTextManager.Instance.GetText("System", 342), GameDef.eSYSTEM_MESSAGE_TYPE.NORMAL_MESSAGE, 0L);
			return;
		}
		NrTSingleton<CTerritory>.Instance.IsSimulatorBattle = true;
		GS_PLUNDER_TARGET_SEARCH_REQ gS_PLUNDER_TARGET_SEARCH_REQ = new GS_PLUNDER_TARGET_SEARCH_REQ();
		gS_PLUNDER_TARGET_SEARCH_REQ.Type = 3;
		SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_PLUNDER_TARGET_SEARCH_REQ, gS_PLUNDER_TARGET_SEARCH_REQ);
	}

	/// <summary>
	/// Always targets the QUEST set, whatever _type is. activeInHierarchy is false while a parent
	/// is hidden, so SetActive(true) may run on an object that is already active itself; it shows
	/// nothing until the parent is shown.
	/// </summary>
	public void set_mission_text(string msg)
	{
		AttackMainDlg.TopLeftCtrl topLeftCtrl = this._topLeftCtrlList[1];
		topLeftCtrl.Label_GuideCondition.text = msg;
		if (!topLeftCtrl.Label_GuideCondition.gameObject.activeInHierarchy)
		{
			topLeftCtrl.Label_GuideCondition.gameObject.SetActive(true);
		}
		if (!topLeftCtrl.Gameobj_GuideCondition_WIN.activeInHierarchy)
		{
			topLeftCtrl.Gameobj_GuideCondition_WIN.SetActive(true);
		}
	}

	/// <summary>
	/// Also addresses only the QUEST set; active sets the info label's visibility directly.
	/// </summary>
	public void set_mission_info_text(string msg, bool active)
	{
		AttackMainDlg.TopLeftCtrl topLeftCtrl = this._topLeftCtrlList[1];
		topLeftCtrl.Label_GuideConditionInfo.text = msg;
		topLeftCtrl.Label_GuideConditionInfo.gameObject.SetActive(active);
	}

	/// <summary>
	/// Places the effect at the reward button's world position, adjusted by the fixed factors
	/// below. The sound plays even if the effect fails to instantiate, and the effect is removed
	/// after 2 seconds.
	/// </summary>
	public void Show_mission_success_eff()
	{
		AttackMainDlg.TopLeftCtrl topLeftCtrl = this._topLeftCtrlList[1];
		Transform trans_RewardGet_Button = topLeftCtrl.Trans_RewardGet_Button2;
		Vector3 position = trans_RewardGet_Button.position;
		position.x /= 360f;
		position.y *= 0.8f;
		string path = "Prefabs/Effects/eff_ui_beginnerachievement";
		UnityEngine.Object @object = TsLoaderManager.Instance.Load_Object(path, TsLoadRequest.LoadType.None);
		GameObject gameObject = UnityEngine.Object.Instantiate(@object) as GameObject;
		AudioManager.Instance.PlayUI(this.UIObject, "etc/ui_goal_complete", AudioManager.ePlayType.NONE);
		if (gameObject != null)
		{
			gameObject.transform.parent = this.UIObject.transform;
			gameObject.transform.position = position;
			UnityEngine.Object.DestroyObject(gameObject, 2f);
		}
	}

	/// <summary>
	/// Called from initdata on every open, so the QUEST set must be bound before Open.
	/// </summary>
	public void inactive_mission_text()
	{
		AttackMainDlg.TopLeftCtrl topLeftCtrl = this._topLeftCtrlList[1];
		topLeftCtrl.Label_GuideCondition.gameObject.SetActive(false);
		topLeftCtrl.Gameobj_GuideCondition_WIN.SetActive(false);
		topLeftCtrl.Label_GuideConditionInfo.gameObject.SetActive(false);
	}

	/// <summary>
	/// Flips the info label. It reads activeInHierarchy, so while the guide panel is hidden it
	/// reads false and the label is set active.
	/// </summary>
	private void ShowGuideInfo()
	{
		AttackMainDlg.TopLeftCtrl topLeftCtrl = this._topLeftCtrlList[1];
		bool activeInHierarchy = topLeftCtrl.Label_GuideConditionInfo.gameObject.activeInHierarchy;
		topLeftCtrl.Label_GuideConditionInfo.gameObject.SetActive(!activeInHierarchy);
	}
}
