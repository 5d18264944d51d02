/*
 * Shows a detail popup for one PvP unit or building at a given level. It gives the title, cost and
 * portrait, the current level, attack power and HP, the next-level values with their gains, and
 * the skill when the kind is a general. Initailize drives all of it: it reads the basic-info,
 * unit-info, building or make-unit and magic tables by kind, writes into the controls bound once
 * in BindUIControls, and toggles which rows show. With bLevelUp it shows the previous level as
 * current and spawns an enchant effect on the portrait, which Close destroys if it is still alive.
 * CloseProcess then releases the POPUP_UNIT_INFO button check in PVP_ButtonManager.
 */
using UnityEngine;
using ValtaNix;
using BaseTable;

public class PVP_SelectedMyinfo : UIForm
{
	/// <summary>
	/// Every control bound from the prefab; the two tState members split the stat grid into a
	/// current column and a next-level column.
	/// </summary>
	struct tSelectedInfo
	{
		public UISprite Sprite_Port;
		public tState tPresentState;
		public tState tNextstate;
		public UILabel Label_CostText;
		public UILabel Label_CostNum;
		public Transform Trans_Skill;
		public UISprite Sprite_SkillIcon;
		public UILabel Label_SkillName;
		public UIButtonEx Button_Close;
		public UIButtonEx Button_OK;
		public UILabel Label_Title;
	}

	struct tPresentStateInfo
	{
		public string strLevel;
		public string strPower;
		public string strHP;
	}

	/// <summary>
	/// Next-level values plus their gains, which SetNextState renders as "value (+gain)".
	/// </summary>
	struct tNextStateInfo
	{
		public string strLevel;
		public string strPower;
		public string strHP;
		public string strIncreaseLevel;
		public string strIncreasePower;
		public string strIncreaseHP;
	}

	/// <summary>
	/// One column of the level, power and HP rows. The current column uses the caption and value
	/// labels; the next column uses the value labels and the arrows.
	/// </summary>
	struct tState
	{
		public UILabel Label_Level_Text;
		public UILabel Label_Power_Text;
		public UILabel Label_HP_Text;
		public UILabel Label_Level;
		public UILabel Label_Power;
		public UILabel Label_HP;
		public Transform Trans_Level_Arrow;
		public Transform Trans_Power_Arrow;
		public Transform Trans_HP_Arrow;
	}

	private int m_iKind;
	/// <summary>
	/// Set from the basic-info table in Initailize; it picks the cost table and decides, through
	/// CheckAttackPowerNeed, whether the power row shows.
	/// </summary>
	private int m_iType;

	private tSelectedInfo m_tSelectedInfo;
	
	/// <summary>
	/// Enchant effect from the last level-up call; it is destroyed after 5.5 seconds by timer, or
	/// sooner by Close.
	/// </summary>
	private GameObject		m_LevelUpEffect;

	/// <summary>
	/// Reused for the atlas path; Length is reset to 0 before each use so no earlier text remains.
	/// </summary>
	private System.Text.StringBuilder _sbTemp = new System.Text.StringBuilder();

	public PVP_SelectedMyinfo()
	{

	}

	public override void BindUIControls()
	{
		base.BindUIControls();

		BindControl(UIObject.transform, ref m_tSelectedInfo.Sprite_Port, "Sprite_Port");

		// The rows live under Stat/Grid_Stat in children "1", "2" and "3" for level, power and HP;
		// each row's Sprite_Arrow belongs to the next column.
		Transform Trans_StatBg = NkUtil.GetChildNoRecursive(UIObject.transform, "Stat");
		Transform Trans_Inner = NkUtil.GetChildNoRecursive(Trans_StatBg, "Grid_Stat");
		Transform Trans_0 = NkUtil.GetChildNoRecursive(Trans_Inner, "1");
		BindControl(Trans_0, ref m_tSelectedInfo.tPresentState.Label_Level_Text, "Label_LvText");
		BindControl(Trans_0, ref m_tSelectedInfo.tPresentState.Label_Level, "Label_LvNum");
		BindControl(Trans_0, ref m_tSelectedInfo.tNextstate.Label_Level, "Label_LvNum2");
		BindControl(Trans_0, ref m_tSelectedInfo.tNextstate.Trans_Level_Arrow, "Sprite_Arrow");
		Transform Trans_1 = NkUtil.GetChildNoRecursive(Trans_Inner, "2");
		BindControl(Trans_1, ref m_tSelectedInfo.tPresentState.Label_Power_Text, "Label_PowerText");
		BindControl(Trans_1, ref m_tSelectedInfo.tPresentState.Label_Power, "Label_PowerNum");
		BindControl(Trans_1, ref m_tSelectedInfo.tNextstate.Label_Power, "Label_PowerNum2");
		BindControl(Trans_1, ref m_tSelectedInfo.tNextstate.Trans_Power_Arrow, "Sprite_Arrow");
		Transform Trans_2 = NkUtil.GetChildNoRecursive(Trans_Inner, "3");
		BindControl(Trans_2, ref m_tSelectedInfo.tPresentState.Label_HP_Text, "Label_HPText");
		BindControl(Trans_2, ref m_tSelectedInfo.tPresentState.Label_HP, "Label_HPNum");
		BindControl(Trans_2, ref m_tSelectedInfo.tNextstate.Label_HP, "Label_HPNum2");
		BindControl(Trans_2, ref m_tSelectedInfo.tNextstate.Trans_HP_Arrow, "Sprite_Arrow");

		Transform Trans_CostBg = NkUtil.GetChildNoRecursive(Trans_StatBg, "Cost");
		BindControl(Trans_CostBg, ref m_tSelectedInfo.Label_CostText, "Label_CostText");
		BindControl(Trans_CostBg, ref m_tSelectedInfo.Label_CostNum, "Label_CostNum");

		// Kept as a field because ActiveSkill shows or hides the whole skill block, not only its
		// icon and label.
		m_tSelectedInfo.Trans_Skill = NkUtil.GetChildNoRecursive(Trans_StatBg, "Skill");
		BindControl(m_tSelectedInfo.Trans_Skill, ref m_tSelectedInfo.Sprite_SkillIcon, "Sprite_SkillIcon");
		BindControl(m_tSelectedInfo.Trans_Skill, ref m_tSelectedInfo.Label_SkillName, "Label_SkillText");

		BindControl(UIObject.transform, ref m_tSelectedInfo.Button_OK, "Button_Ok");

		Transform tRoot = NkUtil.GetChildNoRecursive(UIObject.transform, "Win");
		BindControl(tRoot, ref m_tSelectedInfo.Button_Close, "CloseButton");
		BindControl(tRoot, ref m_tSelectedInfo.Label_Title, "Label_Title");
	}

	public override void BindUIEvents()
	{
		base.BindUIEvents();
		// OK and the close button both just close the popup.
		BindEvent(m_tSelectedInfo.Button_OK, Close);
		BindEvent(m_tSelectedInfo.Button_Close, Close);
	}

	public override void Open()
	{
		base.Open();

		// Plays the strengthen sound on every open, with overlap play so a repeated open can layer
		// on a sound still playing.
		AudioManager.Instance.PlaySFX(UIObject, "ETC/UI_SFX_STRENGTHEN", false, AudioManager.ePlayType.OVERLAP);
	}

	public override void Close()
	{
		base.Close();

		// An effect that is still alive is destroyed with the popup; one already removed by its
		// 5.5-second timer compares equal to null under Unity and is skipped.
		if(null != m_LevelUpEffect)
		{
			GameObject.Destroy(m_LevelUpEffect);
		}
	}

	public override void CloseProcess()
	{
		base.CloseProcess();
		NrTSingleton<PVP_ButtonManager>.Instance.Release_ButtonCheck(pvp_state_in_ROOM.POPUP_UNIT_INFO);
	}

	/// <summary>
	/// Fills the popup for unit kind iKind at level ilevel. A missing basic-info, unit-info or
	/// building row, or a level of 0 or less, logs an error and returns early, and controls written
	/// before that point keep their new text.
	/// </summary>
	public void Initailize(int iKind, int ilevel, bool bLevelUp = false)
	{
		NrPvpUnitBasicInfo UnitBasicInfo = NrTSingleton<TablePvpUnitBasicInfo>.Instance.Get(iKind);
		if(null == UnitBasicInfo)
		{
			Debug.LogError(string.Format("UnitBasicInfo Not Find : {0}", iKind));
			return;
		}
		m_iKind = iKind;
		m_iType = UnitBasicInfo.m_i32Type;

		NrUnitInfo UnitInfo = NrTSingleton<TableUnitInfo>.Instance.Get(iKind, ilevel, NrUnitInfoType.ePvP);
		if(null == UnitInfo)
		{
			Debug.LogError(string.Format("UnitInfo Not Find : {0}", m_iKind));
			return;
		}

		string strTitle = string.Empty;
		string strPostFix = NTextManager.Instance.GetText("interface", "1424");
		string strName = NTextManager.Instance.GetText(UnitInfo.NameLangType, UnitInfo.NameLangIDX);
		// The "interface" 1424 template gets the unit's localized name as param1 and the requested
		// level as param2, so the title shows the level as passed in, even on a level-up call.
		NrTSingleton<CTextParser>.Instance.ReplaceParam(ref strTitle, strPostFix, "param1", strName, "param2", ilevel.ToString());
		m_tSelectedInfo.Label_Title.text = strTitle;

		if(m_iType == (int)NrPvpUnitBasicInfo.eUnitType.HOUSE ||
			m_iType == (int)NrPvpUnitBasicInfo.eUnitType.BUILDING)
		{
			//건물 디테일의 경우는 가격에 바로 visible_level을 적용한다
			NrPvpBuilding BuildingInfo = NrTSingleton<TablePvpBuildingInfo>.Instance.Get(m_iKind, GameDef.eBattleType.BT_ONE_BATTLE);
			if(null == BuildingInfo)
			{
				Debug.LogError(string.Format("PVPBuildingInfo Not Find : {0} - {1}", m_iKind, m_iType));
				return;
			}
			m_tSelectedInfo.Label_CostNum.text = BuildingInfo.cost.ToString();
		}
		else
		{
			//유닛의 상세보기는 레벨에 상관없이 visible_level로 가격을 보여준다
			NrPvPMakeUnitInfo PvpUnitInfo = NrTSingleton<TablePvPMakeUnitInfo>.Instance.Get(m_iKind, GameDef.eBattleType.BT_ONE_BATTLE);
			// A missing make-unit row is not fatal here: the cost label keeps its earlier text and
			// the method carries on.
			if(null != PvpUnitInfo)
			{
				m_tSelectedInfo.Label_CostNum.text = PvpUnitInfo.cost.ToString();
			}
		}

		// Icon
		m_tSelectedInfo.Sprite_Port.enabled = true;

		string strAltasPath;

		_sbTemp.Length = 0;
		// For m_strPot_Image "Portraits/Foo" the atlas loads from "ArtResources/UI/Portraits/Foo"
		// and, below, the sprite name is "Foo", the file-name part of the same path.
		strAltasPath = _sbTemp.AppendFormat("ArtResources/UI/{0}", UnitBasicInfo.m_strPot_Image).ToString();
		GameObject goTemp = TsLoaderManager.Instance.Load_Object(strAltasPath);
		if(null != goTemp)
		{
			UIAtlas tempAtlas = goTemp.GetComponent<UIAtlas>();

			if(null != tempAtlas)
			{
				m_tSelectedInfo.Sprite_Port.atlas = tempAtlas;

				_sbTemp.Length = 0;
				string strName2 = string.Format("{0}", System.IO.Path.GetFileName(UnitBasicInfo.m_strPot_Image));
				m_tSelectedInfo.Sprite_Port.spriteName = strName2;
			}
		}

		// 현재 정보 세팅
		int iMaxLevel = NrTSingleton<TableUnitInfo>.Instance.GetMaxLevel(m_iKind, NrUnitInfoType.ePvP);
		// The max check uses the level as passed in, before any level-up shift; with a max of 10,
		// level 10 gives false here, and the step to 11 below then sets it.
		bool bMaxLevel = (ilevel > iMaxLevel) ? true : false;

		if(bLevelUp)
		{
			// 레벨업 이펙트라면 강화하기 전의 상태를 디폴트로 보여줘야 한다.
			// 따라서 현재 상태의 레벨을 -1 해준다.
			ilevel -= 1;
			// UnitInfo is read again at the lower level, so the current column and the gains below
			// are both measured from the level before the upgrade.
			UnitInfo = NrTSingleton<TableUnitInfo>.Instance.Get(iKind, ilevel, NrUnitInfoType.ePvP);
		}

		// Level-up at level 1 shifts to 0 and stops here, after title, cost and portrait are
		// already set.
		if(0 >= ilevel)
		{
			Debug.LogError("Selected MyInfo Level Error !!");
			return;
		}

		tPresentStateInfo tPresentState = new tPresentStateInfo();
		tPresentState.strLevel = ilevel.ToString();
		tPresentState.strPower = UnitInfo.AttackPower.ToString();
		tPresentState.strHP = UnitInfo.HP.ToString();

		SetPresentState(tPresentState);

		// 강화 정보 세팅
		if(!bMaxLevel)
		{
			// Example with max level 10: a plain call at level 5 shows 5 now and 6 next; with
			// bLevelUp at level 5 it shows 4 now, 5 next, and gains of stats(5) minus stats(4).
			++ilevel;// 다음 강화될 레벨
			bMaxLevel = (ilevel > iMaxLevel) ? true : false;

			if(!bMaxLevel)
			{
				NrUnitInfo tempUnitInfo = NrTSingleton<TableUnitInfo>.Instance.Get(iKind, ilevel, NrUnitInfoType.ePvP);
				if(null != tempUnitInfo)
				{
					tNextStateInfo tNextState = new tNextStateInfo();
					tNextState.strLevel = ilevel.ToString();
					tNextState.strPower = tempUnitInfo.AttackPower.ToString();
					tNextState.strHP = tempUnitInfo.HP.ToString();
					tNextState.strIncreaseLevel = "1";
					// The power gain is formatted with up to two decimals, so 12.5 prints as
					// "12.5" and 3.0 as "3".
					float fIncreasePower = (tempUnitInfo.AttackPower - UnitInfo.AttackPower);
					tNextState.strIncreasePower = fIncreasePower.ToString("0.##");
					int iIncreaseHP = (tempUnitInfo.HP - UnitInfo.HP);
					tNextState.strIncreaseHP = iIncreaseHP.ToString();

					SetNextState(tNextState);
				}
			}
		}

		// 공격력 활성화 체크
		bool bAttackPowerNeed = CheckAttackPowerNeed(m_iType);

		// ActiveNextState runs after CheckAttackPowerNeed so that its choice for the next power
		// label and arrow overrides the one ActivePowerState made. Level and HP show whenever the
		// level is below max; power also needs a non-wall type.
		ActiveNextState(!bMaxLevel, (!bMaxLevel && bAttackPowerNeed), !bMaxLevel);

		// 장군일 경우 스킬을 세팅
		if(GameDef.IsGeneral(iKind))
		{
			// Only generals show the skill block; every other kind hides it.
			SetSkill(UnitInfo);
		}
		else
		{
			ActiveSkill(false);
		}

		if(bLevelUp)
		{
			string strPrefabName = "Prefabs/Effects/eff_ui_enchant";

			GameObject objTemp = TsLoaderManager.Instance.Load_Object(strPrefabName);
			// The effect is parented to the portrait at local position zero and destroyed by timer
			// after 5.5 seconds, unless Close destroys it first.
			m_LevelUpEffect = GameObject.Instantiate(objTemp) as GameObject;

			// 색을 바꾸기 위해 Sprite 뒤로
			m_LevelUpEffect.transform.parent = m_tSelectedInfo.Sprite_Port.transform;
			m_LevelUpEffect.transform.localPosition = Vector3.zero;

			GameObject.Destroy(m_LevelUpEffect, 5.5f);
		}
	}

	/// <summary>
	/// Returns false and hides the power row in both columns for WALL; every other type returns
	/// true and shows it. The result and this side effect are both used by Initailize.
	/// </summary>
	private bool CheckAttackPowerNeed(int iType)
	{
		bool bAttackPowerNeed = false;

		switch((TablePvpUnitBasicInfo.eUnitType)iType)
		{
		case TablePvpUnitBasicInfo.eUnitType.WALL:
			ActivePowerState(false);
			return bAttackPowerNeed;
		}

		bAttackPowerNeed = true;
		ActivePowerState(true);

		return bAttackPowerNeed;
	}

	private void SetPresentState(tPresentStateInfo tPresentState)
	{
		m_tSelectedInfo.tPresentState.Label_Level.text = tPresentState.strLevel;
		m_tSelectedInfo.tPresentState.Label_Power.text = tPresentState.strPower;
		m_tSelectedInfo.tPresentState.Label_HP.text = tPresentState.strHP;
	}

	private void SetNextState(tNextStateInfo tNextState)
	{
		// Example: level "6" with gain "1" renders as "6 (+1)".
		m_tSelectedInfo.tNextstate.Label_Level.text = string.Format("{0} (+{1})", tNextState.strLevel, tNextState.strIncreaseLevel);
		m_tSelectedInfo.tNextstate.Label_Power.text = string.Format("{0} (+{1})", tNextState.strPower, tNextState.strIncreasePower);
		m_tSelectedInfo.tNextstate.Label_HP.text = string.Format("{0} (+{1})", tNextState.strHP, tNextState.strIncreaseHP);
	}

	/// <summary>
	/// Toggles the whole power row in both columns, including its caption.
	/// </summary>
	private void ActivePowerState(bool bActive)
	{
		m_tSelectedInfo.tPresentState.Label_Power_Text.gameObject.SetActive(bActive);
		m_tSelectedInfo.tPresentState.Label_Power.gameObject.SetActive(bActive);
		m_tSelectedInfo.tNextstate.Label_Power.gameObject.SetActive(bActive);
		m_tSelectedInfo.tNextstate.Trans_Power_Arrow.gameObject.SetActive(bActive);
	}

	private void ActiveLevelState(bool bActive)
	{
		m_tSelectedInfo.tPresentState.Label_Level_Text.gameObject.SetActive(bActive);
		m_tSelectedInfo.tPresentState.Label_Level.gameObject.SetActive(bActive);
		m_tSelectedInfo.tNextstate.Label_Level.gameObject.SetActive(bActive);
		m_tSelectedInfo.tNextstate.Trans_Level_Arrow.gameObject.SetActive(bActive);
	}

	private void ActiveHPState(bool bActive)
	{
		m_tSelectedInfo.tPresentState.Label_HP_Text.gameObject.SetActive(bActive);
		m_tSelectedInfo.tPresentState.Label_HP.gameObject.SetActive(bActive);
		m_tSelectedInfo.tNextstate.Label_HP.gameObject.SetActive(bActive);
		m_tSelectedInfo.tNextstate.Trans_HP_Arrow.gameObject.SetActive(bActive);
	}

	private void ActivePresent(bool bActive)
	{
		m_tSelectedInfo.tPresentState.Label_Level.gameObject.SetActive(bActive);
		m_tSelectedInfo.tPresentState.Label_Power.gameObject.SetActive(bActive);
		m_tSelectedInfo.tPresentState.Label_HP.gameObject.SetActive(bActive);
	}

	/// <summary>
	/// Each row of the next column is toggled on its own, with its value label and arrow kept in
	/// step.
	/// </summary>
	private void ActiveNextState(bool bLevel, bool bPower, bool bHP)
	{
		m_tSelectedInfo.tNextstate.Label_Level.gameObject.SetActive(bLevel);
		m_tSelectedInfo.tNextstate.Label_Power.gameObject.SetActive(bPower);
		m_tSelectedInfo.tNextstate.Label_HP.gameObject.SetActive(bHP);

		m_tSelectedInfo.tNextstate.Trans_Level_Arrow.gameObject.SetActive(bLevel);
		m_tSelectedInfo.tNextstate.Trans_Power_Arrow.gameObject.SetActive(bPower);
		m_tSelectedInfo.tNextstate.Trans_HP_Arrow.gameObject.SetActive(bHP);
	}

	private void SetSkill(NrUnitInfo UnitInfo)
	{
		// Uses the unit's first general skill from the magic table with the normal battle type;
		// only the sprite name is set, so the icon comes from the atlas already on
		// Sprite_SkillIcon.
		NrMagicInfo MagicInfo = NrTSingleton<TableMagicInfo>.Instance.Get(UnitInfo.GeneralSkill1, GameDef.eBattleType.BT_NORMAL);

		m_tSelectedInfo.Sprite_SkillIcon.spriteName = MagicInfo.MAGIC_IMAGE;
		m_tSelectedInfo.Label_SkillName.text = NTextManager.Instance.GetText(MagicInfo.NAME_LANG_TYPE, MagicInfo.NAME_LANG_IDX);
	}

	private void ActiveSkill(bool bActive)
	{
		m_tSelectedInfo.Trans_Skill.gameObject.SetActive(bActive);
	}
}
