using System;
using System.Collections.Generic;
using UnityEngine;
using ValtaNix;
using DEFINE;

public class BuildingUpgradeInfoDlg : UIForm
{
	UILabel lb_next_level;

	UIButton btn_detail;



	Transform trans_new_available_unit;

	UISprite spr_new_portrait;
	UILabel lb_new_unit_population_num;



	UITexture spr_body_ing;
	UITexture spr_body;


	UILabel lb_title;
	UILabel lb_level;

	UIButton btn_close;
	UIButton btn_upgrade;

	UILabel lb_upgrade_text;
	UILabel lb_upgrade_red_text;

	UILabel lb_upgrade_cost;
	UILabel lb_upgrade_cost_red;
	UISprite spr_upgrade_cost_bg;
	UISprite spr_upgrade_cost_bg_red;
	UISprite spr_upgrade_icon;

	UILabel lb_ugprade_time;
	UILabel lb_require_condition_number;
	UILabel lb_require_condition_number_red;

	List<UILabel> lb_upgrade_notify = new List<UILabel>();



	GameObject go_market_label;



	/// <summary>
	/// Holds one stat row: a text key for the name, an optional value text key, and the current,
	/// next and highest level values. Int inputs are stored as floats so the bar ratios divide as
	/// floats.
	/// </summary>
	class InfoObjectValue
	{
		public string textkey;
		public string value_textkey;
		public float value;
		public float value_next;
		public float value_max;

		public string format = string.Empty;

		public InfoObjectValue(string _textkey, string _value_textkey, float _value, float _value_next, float _value_max)
		{
			textkey = _textkey;
			value_textkey = _value_textkey;
			value = _value;
			value_next = _value_next;
			value_max = _value_max;
		}
		public InfoObjectValue(string _textkey, string _value_textkey, int _value, int _value_next, int _value_max)
		{
			textkey = _textkey;
			value_textkey = _value_textkey;
			value = _value;
			value_next = _value_next;
			value_max = _value_max;
		}
	}
	
	/// <summary>
	/// This type is used as a Dictionary key. Equality and hashing both use only kind and level, so
	/// two separately built keys with the same pair find the same entry. The XOR hash makes pairs
	/// like (3,5) and (5,3) collide, which costs speed but not correctness.
	/// </summary>
	class NewAvailableUnitKey : IEquatable<NewAvailableUnitKey>
	{
		public int building_kind;
		public int building_level;
		public NewAvailableUnitKey(int kind, int level)
		{
			building_kind = kind;
			building_level = level;
		}
		public bool Equals(NewAvailableUnitKey other)
		{
			return building_kind == other.building_kind && building_level == other.building_level;
		}
		public override int GetHashCode()
		{
			return building_kind.GetHashCode() ^ building_level.GetHashCode();
		}
	}


	/// <summary>
	/// 유닛 정보, 기술 정보의 구조체입니다. UI 항목 개수에 맞게 List를 생성합니다.
	/// </summary>
	class InfoObject
	{
		public UILabel lb_name;
		public UILabel lb_value1;
		public UILabel lb_value2;

		public UIProgressBar progress1;
		public UIProgressBar progress2;
	}



	Dictionary<int, Transform> trans_info_types = new Dictionary<int, Transform>();
	Dictionary<int, List<InfoObject>> info_objects = new Dictionary<int, List<InfoObject>>();
	Dictionary<NewAvailableUnitKey, List<int>> new_available_unit = new Dictionary<NewAvailableUnitKey, List<int>>();
	


	CTerritoryBuilding building_selected = null;


	/// <summary>
	/// Binds controls by fixed child names, so renaming a node in the prefab breaks binding here.
	/// </summary>
	public override void BindUIControls()
	{
		Transform trans_info_port = NkUtil.GetChildNoRecursive(UIObject.transform, "01.Info_Port");

		BindControl<UIButton>(trans_info_port, ref btn_detail, "PalaceUpgradeInfo");
		BindControl<UILabel>(trans_info_port, ref lb_next_level, "Label_NextLevel");
		BindControl<UITexture>(trans_info_port, ref spr_body, "Sprite (Body_palace_14)");
		BindControl<UITexture>(trans_info_port, ref spr_body_ing, "Sprite (Body_palace_14)_ing");

		trans_new_available_unit = NkUtil.GetChildNoRecursive(trans_info_port, "new");
		BindControl<UISprite>(trans_new_available_unit, ref spr_new_portrait, "Sprite (Pot_swordman_attackMain)");
		BindControl<UILabel>(trans_new_available_unit, ref lb_new_unit_population_num, "Label_PopulationNum");
		
		// Each "02.Info_TypeN" panel holds exactly N stat rows, so N is both the dictionary key
		// and the row count. Discovery stops at the first missing index, so a gap in numbering
		// hides every later panel.
		for (int max = 1; ; ++max)
		{
			Transform trans_info_type = NkUtil.GetChildNoRecursive(UIObject.transform, string.Format("02.Info_Type{0}", max));
			if (null == trans_info_type)
				break;

			trans_info_types.Add(max, trans_info_type);
			info_objects.Add(max, new List<InfoObject>());

			Transform trans_grid = NkUtil.GetChildNoRecursive(trans_info_type, "Grid");
			// Rows are named from 1 while the list is filled from 0, so info_objects[N][k] binds
			// the row named k + 1.
			for (int i = 0; i < max; ++i)
			{
				int j = i + 1;
				Transform tr = NkUtil.GetChildNoRecursive(trans_grid, string.Format("{0}", j));
				
				InfoObject io = new InfoObject();
				BindControl<UILabel>(tr, ref io.lb_name, string.Format("Label_{0}", j));
				BindControl<UILabel>(tr, ref io.lb_value1, string.Format("Label_{0}_Number", j));
				BindControl<UILabel>(tr, ref io.lb_value2, string.Format("Label_{0}_Number2", j));
				BindControl<UIProgressBar>(tr, ref io.progress1, string.Format("Sprite_{0}_bar", j));
				BindControl<UIProgressBar>(tr, ref io.progress2, string.Format("Sprite_{0}_bar2", j));
				
				info_objects[max].Add(io);
			}
		}

		Transform trans_info_upgrade = NkUtil.GetChildNoRecursive(UIObject.transform, "03.Info_Upgrade");
		BindControl<UIButton>(trans_info_upgrade, ref this.btn_upgrade, "Button_Amount2");
		BindControl<UILabel>(this.btn_upgrade.transform, ref this.lb_upgrade_text, "Label");
		BindControl<UILabel>(this.btn_upgrade.transform, ref this.lb_upgrade_red_text, "Label_red");
		BindControl<UILabel>(this.btn_upgrade.transform, ref this.lb_upgrade_cost, "Label_Amount");
		BindControl<UILabel>(this.btn_upgrade.transform, ref this.lb_upgrade_cost_red, "Label_Amount_red");
		BindControl<UISprite>(this.btn_upgrade.transform, ref this.spr_upgrade_cost_bg, "Sprite_CostBg");
		BindControl<UISprite>(this.btn_upgrade.transform, ref this.spr_upgrade_cost_bg_red, "Sprite_CostBg_red");
		BindControl<UISprite>(this.btn_upgrade.transform, ref this.spr_upgrade_icon, "Sprite (icon_06Jade)");

		BindControl<UILabel>(trans_info_upgrade, ref lb_ugprade_time, "Label_1.requireTimeNumber");
		BindControl<UILabel>(trans_info_upgrade, ref lb_require_condition_number, "Label_2.requireConditionNumber");
		BindControl<UILabel>(trans_info_upgrade, ref lb_require_condition_number_red, "Label_2.requireConditionNumber2");

		// One temporary reference is reused for each notify label. The list stores the label that
		// the reference held at each add.
		UILabel temp = null;
		BindControl<UILabel>(trans_info_upgrade, ref temp, "Label_4.notify");
		lb_upgrade_notify.Add(temp);

		BindControl<UILabel>(trans_info_upgrade, ref temp, "Label_4.notify2");
		lb_upgrade_notify.Add(temp);

		BindControl<UILabel>(trans_info_upgrade, ref temp, "Label_4.notify3");
		lb_upgrade_notify.Add(temp);


		Transform trans_title = NkUtil.GetChildNoRecursive(UIObject.transform, "00.Title");
		BindControl<UILabel>(trans_title, ref lb_level, "Label_level");
		BindControl<UILabel>(trans_title, ref lb_title, "Label_Title");

		Transform trans_win = NkUtil.GetChildNoRecursive(UIObject.transform, "Win");
		BindControl<UIButton>(trans_win, ref btn_close, "CloseButton");

		Transform trans_market = NkUtil.GetChildNoRecursive(trans_win, "market_Label");
		go_market_label = trans_market.gameObject;

	}

	public override void BindUIEvents()
	{
		BindEvent(btn_upgrade, OnClickAmount);
		BindEvent(btn_detail, OnClickPalaceUpgradeInfo);


		BindEvent(btn_close, OnClickClose);
	}



	/// <summary>
	/// Builds a map from (building kind, level) to the camp units that the building unlocks at that
	/// level. Each unit is filed under the first nonzero requirement in the order barracks,
	/// special, temple, horse house. A unit with none of these is skipped. Units that share a key
	/// are kept in table order.
	/// </summary>
	void make_new_available_unit()
	{
		List<Int32> unit_kind = NrTSingleton<BaseTable.TableUnitInfo>.Instance.KindList(BaseTable.NrUnitInfoType.CAMP);
		foreach (int i in unit_kind)
		{
			BaseTable.NrUnitInfo unitinfo = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(i, BaseTable.NrUnitInfoType.CAMP);

			int _building_kind = 0;
			int _building_level = 0;
			
			if (unitinfo.RequireSoldierMakeLevel > 0)
			{
				_building_kind = (int)GameDefine.eTERRITORY_TYPE.BARRACKS;
				_building_level = unitinfo.RequireSoldierMakeLevel;
			}
			else if (unitinfo.RequireSpecialMakeLevel > 0)
			{
				_building_kind = (int)GameDefine.eTERRITORY_TYPE.BATTLE_FIELD;
				_building_level = unitinfo.RequireSpecialMakeLevel;
			}
			else if (unitinfo.RequireTempleLevel > 0)
			{
				_building_kind = (int)GameDefine.eTERRITORY_TYPE.TRANSPORTER_TRAINING_CENTER;
				_building_level = unitinfo.RequireTempleLevel;
			}
            else if (unitinfo.RequireHorseHouseMakeLevel > 0)
            {
                _building_kind = (int)GameDefine.eTERRITORY_TYPE.HORSE_HABITAT;
                _building_level = unitinfo.RequireHorseHouseMakeLevel;
            }
			else
				continue;

			NewAvailableUnitKey key = new NewAvailableUnitKey(_building_kind, _building_level);
			if (!new_available_unit.ContainsKey(key))
			{
				new_available_unit.Add(key, new List<Int32>());
			}

			new_available_unit[key].Add(i);
		}
	}


	/// <summary>
	/// Init runs the map build once. Running it again would append duplicate unit kinds to the
	/// existing lists.
	/// </summary>
	public override void Init()
	{
		make_new_available_unit();
	}

	public override void SetControl()
	{
	}


	public override void Update()
	{
	}



	/// <summary>
	/// Builds the stat rows for a building kind from its current, next and highest level records.
	/// The unit records at those levels are looked up for every kind, including kinds that never
	/// use them. Kinds without a case return an empty list.
	/// </summary>
	List<InfoObjectValue> make_infoobject_values(BaseTable.NrBuildingInfo current, BaseTable.NrBuildingInfo next, BaseTable.NrBuildingInfo max)
	{
		List<InfoObjectValue> list = new List<InfoObjectValue>();

		BaseTable.NrUnitInfo unit_current = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(current.Kind, current.Level, BaseTable.NrUnitInfoType.CAMP);
		BaseTable.NrUnitInfo unit_next = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(next.Kind, next.Level, BaseTable.NrUnitInfoType.CAMP);
		BaseTable.NrUnitInfo unit_max = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(max.Kind, max.Level, BaseTable.NrUnitInfoType.CAMP);



		switch ((GameDefine.eTERRITORY_TYPE)current.Kind)
		{
			//번식장, 둥지, 기타, 나무, 장애물
			case GameDefine.eTERRITORY_TYPE.BREED:
			case GameDefine.eTERRITORY_TYPE.NEST:
			case GameDefine.eTERRITORY_TYPE.OTHER_LINE:

			case GameDefine.eTERRITORY_TYPE.TREE_OLD_TYPE_FIRST:
			case GameDefine.eTERRITORY_TYPE.TREE_NEW_TYPE_FIRST:
			case GameDefine.eTERRITORY_TYPE.TREE_NEW_TYPE_SECOND:
			case GameDefine.eTERRITORY_TYPE.TREE_OLD_TYPE_TWO:
			case GameDefine.eTERRITORY_TYPE.TREE_NEW_TYPE_THIRD:
			case GameDefine.eTERRITORY_TYPE.TREE_OLD_TYPE_THIRD:
			case GameDefine.eTERRITORY_TYPE.OBSTACLE:
				// 내구력
				list.Add(new InfoObjectValue("267", "0", current.HP, next.HP, max.HP));
				break;


			//감옥
			case GameDefine.eTERRITORY_TYPE.PRISON:
				// 내구력
				list.Add(new InfoObjectValue("269", "0", current.HP, next.HP, max.HP));
				// 제국 내 최대 포로 수
				list.Add(new InfoObjectValue("286", "0", NrTSingleton<CTerritory>.Instance.GetMaxPrisonerCnt(), NrTSingleton<CTerritory>.Instance.GetNextLevel_MaxPrisonerCnt(), NrTSingleton<CTerritory>.Instance.GetMaxLevel_MaxPrisonerCnt()));
				break;

			//기원의 제단
			case GameDefine.eTERRITORY_TYPE.ALTAR:
				// 내구력
				list.Add(new InfoObjectValue("270", "0", current.HP, next.HP, max.HP));
				list.Add(new InfoObjectValue("292", "0", current.CapacitySoldier, next.CapacitySoldier, max.CapacitySoldier));
				break;


			//보병훈련소, 승무원훈련소
			case GameDefine.eTERRITORY_TYPE.BARRACKS:
			case GameDefine.eTERRITORY_TYPE.TRANSPORTER_TRAINING_CENTER:
				// 내구력
				list.Add(new InfoObjectValue("271", "0", current.HP, next.HP, max.HP));
				break;

            //기마족 사육장
            case GameDefine.eTERRITORY_TYPE.HORSE_HABITAT:
                list.Add(new InfoObjectValue("271", "0", current.HP, next.HP, max.HP));
                list.Add(new InfoObjectValue("2258", "0", current.horse_make_get, next.horse_make_get, max.horse_make_get));
                break;

			//전장
			case GameDefine.eTERRITORY_TYPE.BATTLE_FIELD:

				// 내구력
				list.Add(new InfoObjectValue("271", "0", current.HP, next.HP, max.HP));

				// 수비병 생산 배치 최대치
				int defense_current_num = NrTSingleton<BaseTable.TableCampCapacity>.Instance.GetCapacity(current.Kind, current.Level);
				int defense_next_num = NrTSingleton<BaseTable.TableCampCapacity>.Instance.GetCapacity(next.Kind, next.Level);
				int defense_max_num = NrTSingleton<BaseTable.TableCampCapacity>.Instance.GetCapacity(max.Kind, max.Level);

				list.Add(new InfoObjectValue("1819", "0", defense_current_num, defense_next_num, defense_max_num));
				
				break;


			
			//교역소
			case GameDefine.eTERRITORY_TYPE.BARTER:
				// 내구력
				list.Add(new InfoObjectValue("271", "0", current.HP, next.HP, max.HP));

				// 수송선 경작법 레벨
				list.Add(new InfoObjectValue("1511", "0", current.CapacityResource, next.CapacityResource, max.CapacityResource));
				break;




			//기사단 막사
			case GameDefine.eTERRITORY_TYPE.KINGHT_BARRACKS:
				// Area and range values are shown one higher than stored. For example, a stored 0
				// is shown as 1.
				list.Add(new InfoObjectValue("1810", "0", unit_current.AttackArea + 1, unit_next.AttackArea + 1, unit_max.AttackArea + 1));
				list.Add(new InfoObjectValue("244", "0", unit_current.AttackRangeMax + 1, unit_next.AttackRangeMax + 1, unit_max.AttackRangeMax + 1));
				break;


			//약탈의탑, 변경의 탑
			case GameDefine.eTERRITORY_TYPE.ROBO_TOWER:
			case GameDefine.eTERRITORY_TYPE.OPERATION_TOWER:
				list.Add(new InfoObjectValue("1808", "0", unit_current.AttackPower, unit_next.AttackPower, unit_max.AttackPower));
				list.Add(new InfoObjectValue("1809", "0", unit_current.attack_EndTime, unit_next.attack_EndTime, unit_max.attack_EndTime));
				list.Add(new InfoObjectValue("1810", "0", unit_current.AttackArea + 1, unit_next.AttackArea + 1, unit_max.AttackArea + 1));
				list.Add(new InfoObjectValue("244", "0", unit_current.AttackRangeMax + 1, unit_next.AttackRangeMax + 1, unit_max.AttackRangeMax + 1));

				break;


			//경작지
			case GameDefine.eTERRITORY_TYPE.FARM:

				// 내구력
				list.Add(new InfoObjectValue("268", "0", current.HP, next.HP, max.HP));

				// 자원 곡창
				list.Add(new InfoObjectValue("290", "1112", current.CapacityResource, next.CapacityResource, max.CapacityResource));

				break;


			//벽타워
			case GameDefine.eTERRITORY_TYPE.WALL_TOWER:
				//내구력
				list.Add(new InfoObjectValue("274", "0", current.HP, next.HP, max.HP));

				//벽 방어력
				BaseTable.NrUnitInfo unit_current_atk = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get((int)GameDefine.eUNIT_TYPE.ARROW_TOWER_FOR_WALL, current.Level, BaseTable.NrUnitInfoType.CAMP);
				BaseTable.NrUnitInfo unit_next_atk = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get((int)GameDefine.eUNIT_TYPE.ARROW_TOWER_FOR_WALL, unit_next.Level, BaseTable.NrUnitInfoType.CAMP);
				BaseTable.NrUnitInfo unit_max_atk = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get((int)GameDefine.eUNIT_TYPE.ARROW_TOWER_FOR_WALL, unit_max.Level, BaseTable.NrUnitInfoType.CAMP);
				// The shown defense is twice the arrow tower unit's attack power at the matching
				// level.
				list.Add(new InfoObjectValue("263", "0", unit_current_atk.AttackPower * 2, unit_next_atk.AttackPower * 2, unit_max_atk.AttackPower * 2));
				//벽 공격 사거리
				list.Add(new InfoObjectValue("280", "0", unit_current.AttackRangeMax, unit_next.AttackRangeMax, unit_max.AttackRangeMax));

				break;

			//상점, 성문1~4
			case GameDefine.eTERRITORY_TYPE.MARKET:
			case GameDefine.eTERRITORY_TYPE.CASTLEDOOR:
			case GameDefine.eTERRITORY_TYPE.CASTLEDOOR2:
			case GameDefine.eTERRITORY_TYPE.CASTLEDOOR3:
			case GameDefine.eTERRITORY_TYPE.CASTLEDOOR4:

				//내구력
				list.Add(new InfoObjectValue("274", "0", current.HP, next.HP, max.HP));

				//성문 방어력
				list.Add(new InfoObjectValue("263", "0", unit_current.AttackPower, unit_next.AttackPower, unit_max.AttackPower));
				//성문 공격 사거리
				list.Add(new InfoObjectValue("280", "0", unit_current.AttackRangeMax, unit_next.AttackRangeMax, unit_max.AttackRangeMax));
				break;


			//보조게이트
			case GameDefine.eTERRITORY_TYPE.SUB_GATE:
				//내구력
				list.Add(new InfoObjectValue("274", "0", current.HP, next.HP, max.HP));
				//성문 방어력
				list.Add(new InfoObjectValue("263", "0", unit_current.AttackPower, unit_next.AttackPower, unit_max.AttackPower));
				//성문 공격 사거리
				list.Add(new InfoObjectValue("280", "0", unit_current.AttackRangeMax, unit_next.AttackRangeMax, unit_max.AttackRangeMax));

				break;


			//영지성(손상됨)
			case GameDefine.eTERRITORY_TYPE.MOAT:

				//내구력
				list.Add(new InfoObjectValue("272", "0", current.HP, next.HP, max.HP));
				break;


			//궁정
			case GameDefine.eTERRITORY_TYPE.PALACE:
				// Production is a per-unit-time rate plus the VIP bonus, multiplied by 60. For
				// example, a rate of 1.5 with a 0.5 bonus shows (1.5 + 0.5) * 60 = 120. The bonus
				// is added at all three levels so the bars compare like with like.
				float pal_cur = ((float)current.ProductionRate + NrTSingleton<CUser>.Instance.GetVipFarmGoldRate()) * 60.0f;
				float pal_next = ((float)next.ProductionRate + NrTSingleton<CUser>.Instance.GetVipFarmGoldRate()) * 60.0f;
				float pal_max = ((float)max.ProductionRate + NrTSingleton<CUser>.Instance.GetVipFarmGoldRate()) * 60.0f;
				// 내구력
				list.Add(new InfoObjectValue("273", "0", current.HP, next.HP, max.HP));
				list.Add(new InfoObjectValue("283", "1114", pal_cur, pal_next, pal_max));

				list.Add(new InfoObjectValue("291", "1112", current.CapacityResource, next.CapacityResource, max.CapacityResource));

				break;


			//불가사의 제단
			case GameDefine.eTERRITORY_TYPE.WONDER_ALTAR:
				
				// 브레스 공격력
				float atk_pow_bless_cur = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get((int)GameDefine.eUNIT_TYPE.CURE_BREATH_OF_DRAGON_MIN, (int)current.Level, BaseTable.NrUnitInfoType.CAMP).AttackPower;
				float atk_pow_bless_next = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get((int)GameDefine.eUNIT_TYPE.CURE_BREATH_OF_DRAGON_MIN, (int)next.Level, BaseTable.NrUnitInfoType.CAMP).AttackPower;
				float atk_pow_bless_max = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get((int)GameDefine.eUNIT_TYPE.CURE_BREATH_OF_DRAGON_MIN, (int)max.Level, BaseTable.NrUnitInfoType.CAMP).AttackPower;
				list.Add(new InfoObjectValue("1899", "0", atk_pow_bless_cur, atk_pow_bless_next, atk_pow_bless_max));
				// 브레스 공격 사거리
				float hp_bless_cur = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get((int)GameDefine.eUNIT_TYPE.CURE_BREATH_OF_DRAGON_MIN, (int)current.Level, BaseTable.NrUnitInfoType.CAMP).HP;
				float hp_bless_next = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get((int)GameDefine.eUNIT_TYPE.CURE_BREATH_OF_DRAGON_MIN, (int)next.Level, BaseTable.NrUnitInfoType.CAMP).HP;
				float hp_bless_max = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get((int)GameDefine.eUNIT_TYPE.CURE_BREATH_OF_DRAGON_MIN, (int)max.Level, BaseTable.NrUnitInfoType.CAMP).HP;
				list.Add(new InfoObjectValue("1900", "0", hp_bless_cur, hp_bless_next, hp_bless_max));
				// 내구력
				list.Add(new InfoObjectValue("3", "0", current.HP, next.HP, max.HP));


				break;

			//마구간
			case GameDefine.eTERRITORY_TYPE.STABLE:
			case GameDefine.eTERRITORY_TYPE.STABLE2:
				// 탈것 배치 수
				int cavalry_current_num = NrTSingleton<BaseTable.TableCampCapacity>.Instance.GetCapacity(current.Kind, current.Level);
				int cavalry_next_num = NrTSingleton<BaseTable.TableCampCapacity>.Instance.GetCapacity(next.Kind, next.Level);
				int cavalry_max_num = NrTSingleton<BaseTable.TableCampCapacity>.Instance.GetCapacity(max.Kind, max.Level);


				// 수비 유닛 배치 수
				int defence_current_num = NrTSingleton<BaseTable.TableCampCapacity>.Instance.GetDefenseNum(current.Kind, current.Level);
				int defence_next_num = NrTSingleton<BaseTable.TableCampCapacity>.Instance.GetDefenseNum(next.Kind, next.Level);
				int defence_max_num = NrTSingleton<BaseTable.TableCampCapacity>.Instance.GetDefenseNum(max.Kind, max.Level);

				// 탈것 회복 시간
				float time_current = NrTSingleton<BaseTable.TableCampCapacity>.Instance.GetRechargeTime(current.Kind, current.Level);
				float time_next = NrTSingleton<BaseTable.TableCampCapacity>.Instance.GetRechargeTime(next.Kind, next.Level);
				float time_max = NrTSingleton<BaseTable.TableCampCapacity>.Instance.GetRechargeTime(max.Kind, max.Level);

				list.Add(new InfoObjectValue("275", "0", current.HP, next.HP, max.HP));
				list.Add(new InfoObjectValue("277", "0", cavalry_current_num, cavalry_next_num, cavalry_max_num));
				list.Add(new InfoObjectValue("285", "0", defence_current_num, defence_next_num, defence_max_num));
				// These times are not whole numbers, so the general "G" format keeps their
				// fractional part. The default "N0" format used for other rows would round it
				// away.
				InfoObjectValue obj = new InfoObjectValue("261", "1113", time_current, time_next, time_max);
				obj.format = "{0:G}";
				list.Add(obj);
				break;

			//연무장 
			case GameDefine.eTERRITORY_TYPE.PARADE_GROUND:
				list.Add(new InfoObjectValue("1003", "1112", current.CapacityResource, next.CapacityResource, max.CapacityResource));
				break;
			//상회
			case GameDefine.eTERRITORY_TYPE.BUSINESS_SMALL:
				// 내구력
				list.Add(new InfoObjectValue("1703", "0", current.HP, next.HP, max.HP));
				break;

		}




		return list;
	}











	/// <summary>
	/// 외부에서 이 함수를 호출해 이 창을 띄웁니다. 건물의 정보를 받아와 데이터를 설정합니다.
	/// </summary>
	public void SetBuildingUpgradeInfo(CTerritoryBuilding NowLevel_building)
	{
		BaseTable.NrBuildingInfo next = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.Get(NowLevel_building.kind, NowLevel_building.level + 1, BaseTable.NrBuildingInfoType.CAMP);
		BaseTable.NrBuildingInfo max = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.Getmaxlevel(NowLevel_building.kind, BaseTable.NrBuildingInfoType.CAMP);

		lb_title.text = NowLevel_building.buildinginfo.Name;
		lb_level.text = string.Format("Lv.{0}", NowLevel_building.level);
		lb_next_level.text = string.Format("Lv.{0}", NowLevel_building.level+1);

		// This unexplained kind number switches the market label on. All other kinds hide it, so
		// the label is set on every call.
		if (NowLevel_building.kind == 48)
			go_market_label.SetActive(true);
		else
			go_market_label.SetActive(false);

		// The current level's image goes into the "_ing" texture and the next level's image into
		// the main body texture. The file name pads the image number to two digits, for example 7
		// becomes "07".
		spr_body_ing.mainTexture = load_portrait_png(string.Format("body_{0}_{1:D2}.png", NowLevel_building.buildinginfo.Code, NowLevel_building.buildinginfo.IMG_NUM));
		spr_body.mainTexture = load_portrait_png(string.Format("body_{0}_{1:D2}.png", next.Code, next.IMG_NUM));



		// The shown time is the base build time reduced by the VIP rate. For example, 3600 s at a
		// rate of 0.2 gives 3600 - 720 = 2880 s, truncated to an int.
		lb_ugprade_time.text = PublicMethod.ConvertTimeShortString((int)(next.BuildTime - (NrTSingleton<CUser>.Instance.GetVipBuildTimeRate() * next.BuildTime)), false);

		List<InfoObjectValue> infovalues = make_infoobject_values(NowLevel_building.buildinginfo, next, max);
		// The number of stat rows chosen for this building kind selects the panel. A kind with no
		// case, or with more rows than any panel holds, gives a count with no key. The method then
		// returns here, so the stat panels, the unit preview and the upgrade button state are left
		// as the last call set them.
		int line = infovalues.Count;
		if (!info_objects.ContainsKey(line))
			return;

		// Only the panel whose row count matches is shown. All others are hidden so a previous
		// building's panel does not stay visible.
		foreach (KeyValuePair<int, Transform> kv in trans_info_types)
			kv.Value.gameObject.SetActive(kv.Key == line);

		List<InfoObject> infoobjects = info_objects[line];
		for (int i = 0; i < line; ++i)
		{
			infoobjects[i].lb_name.text = NTextManager.Instance.GetText("Interface", infovalues[i].textkey);
			set_infoobject_value(infoobjects[i], infovalues[i]);
		}


		// The detail button is shown only for the moat kind. It opens the palace upgrade info
		// dialog.
		btn_detail.gameObject.SetActive(NowLevel_building.kind == (int)GameDefine.eTERRITORY_TYPE.MOAT);


		// Looks up the level being upgraded to, not the current one, so the preview shows what
		// this upgrade unlocks. When several units share the key, only the first is shown.
		NewAvailableUnitKey key = new NewAvailableUnitKey(next.Kind, next.Level);
		if (new_available_unit.ContainsKey(key))
		{
			trans_new_available_unit.gameObject.SetActive(true);

			BaseTable.NrUnitInfo unitinfo = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(new_available_unit[key][0], BaseTable.NrUnitInfoType.CAMP);

			GameObject go = TsLoaderManager.Instance.Load_Object("ArtResources/UI/Atlas/NewImageAtlas_Attack", TsLoadRequest.LoadType.None);

			spr_new_portrait.atlas = go.GetComponent<UIAtlas>();
			spr_new_portrait.spriteName = string.Format("Pot_{0}_attackMain", unitinfo.Code);

			// The trailing [-] closes any NGUI color tag that may precede this text in the label.
			lb_new_unit_population_num.text = string.Format("{0:N0}[-]", unitinfo.Space);
		}
		else
			trans_new_available_unit.gameObject.SetActive(false);



		// The checker reports through these ref flags. They must start false because a flag the
		// checker leaves untouched is still read below.
		bool noti_need_level, noti_need_prisonner, noti_upgrading, noti_already_bodyguard, costjade;
		noti_need_level = noti_need_prisonner = noti_upgrading = noti_already_bodyguard = costjade = false;
		// This position value is passed by ref. Only the values 2 and 3 are tested below, and each
		// selects its own notice.
		int upgrade_check_position = 1;
		bool can_upgrade = NowLevel_building.CheckUpgrade_UINotify(ref noti_need_level, ref noti_upgrading, ref noti_need_prisonner, ref noti_already_bodyguard, ref costjade, ref upgrade_check_position);
		// When the upgrade is allowed, the normal cost and requirement labels replace the red
		// ones, and every notify line is hidden.
		if (can_upgrade)
		{
			lb_upgrade_cost.gameObject.SetActive(true);
			lb_upgrade_cost_red.gameObject.SetActive(false);
			lb_upgrade_red_text.gameObject.SetActive(false);
			spr_upgrade_cost_bg.gameObject.SetActive(true);
			spr_upgrade_cost_bg_red.gameObject.SetActive(false);
			lb_require_condition_number.gameObject.SetActive(true);
			lb_require_condition_number_red.gameObject.SetActive(false);

			if (IsTree(NowLevel_building.kind))
			{
				lb_upgrade_text.text = NTextManager.Instance.GetText("Interface", 1018);
			}
			else
			{
				lb_upgrade_text.text = NTextManager.Instance.GetText("Interface", 294);
			}
			lb_upgrade_text.gameObject.SetActive(true);

			foreach (var item in lb_upgrade_notify)
				item.gameObject.SetActive(false);

			// The market kind is paid in cash and shown with a green tag and the jade icon. All
			// other kinds are paid in rice and shown with a gold tag and the rice icon. This check
			// must stay in step with the icon choice at the end of this method.
			if (NowLevel_building.kind != (int)GameDefine.eTERRITORY_TYPE.MARKET)
				lb_upgrade_cost.text = string.Format("[FFD70F]{0:N0}", next.CostRice);
			else
				lb_upgrade_cost.text = string.Format("[00FF8B]{0:N0}", next.CostCash);
					
			string str_need_level = NTextManager.Instance.GetText("System", 65);
			string need = string.Empty;
			NrTSingleton<CTextParser>.Instance.ReplaceParam(ref need, new object[] { str_need_level, "param", next.RequirePalaceLevel });
			lb_require_condition_number.text = need;
		}
		else
		{
			lb_upgrade_cost.gameObject.SetActive(false);
			lb_upgrade_cost_red.gameObject.SetActive(true);
			lb_upgrade_text.gameObject.SetActive(true);
			lb_upgrade_red_text.gameObject.SetActive(false);
			spr_upgrade_cost_bg.gameObject.SetActive(false);
			spr_upgrade_cost_bg_red.gameObject.SetActive(true);
			lb_upgrade_cost_red.text = string.Format("{0:N0}", NowLevel_building.kind != (int)GameDefine.eTERRITORY_TYPE.MARKET ? next.CostRice : next.CostCash);

			// A palace level shortfall switches both the requirement line and the button caption
			// to their red forms.
			if (noti_need_level) //궁정레벨 부족
			{
				lb_require_condition_number.gameObject.SetActive(false);
				lb_require_condition_number_red.gameObject.SetActive(true);

				string str_need_level = NTextManager.Instance.GetText("System", 65);
				string need = string.Empty;
				NrTSingleton<CTextParser>.Instance.ReplaceParam(ref need, new object[] { str_need_level, "param", next.RequirePalaceLevel });
				lb_require_condition_number_red.text = need;

				lb_upgrade_red_text.gameObject.SetActive(true);
				lb_upgrade_text.gameObject.SetActive(false);
			}
			else
			{
				lb_require_condition_number.gameObject.SetActive(true);
				lb_require_condition_number_red.gameObject.SetActive(false);

				string str_need_level = NTextManager.Instance.GetText("System", 65);
				string need = string.Empty;
				NrTSingleton<CTextParser>.Instance.ReplaceParam(ref need, new object[] { str_need_level, "param", next.RequirePalaceLevel });
				lb_require_condition_number.text = need;
			}

			// Notices are collected in priority order. Only as many as there are notify labels are
			// shown, currently three, and the rest are dropped.
			List<string> stringList = new List<string>();
			if (noti_upgrading)  //이미 업그레이드 중입니다.
				stringList.Add(NTextManager.Instance.GetText("Interface", "88"));
			if (noti_need_prisonner)
			{
				string str = NTextManager.Instance.GetText("Interface", "289");
				// The required prisoner count is based on the same VIP-reduced build time shown in
				// the time label, so the two stay consistent.
				int req = NrTSingleton<CTerritory>.Instance.GetRequirePrisonerNum((int)(next.BuildTime - (NrTSingleton<CUser>.Instance.GetVipBuildTimeRate() * next.BuildTime)));
				string need = string.Empty;
				NrTSingleton<CTextParser>.Instance.ReplaceParam(ref need, new object[] { str, "param", req });
				stringList.Add(need);
			}
			if (noti_already_bodyguard && upgrade_check_position == 2)  //호박장은 업그레이드 할 수 없습니다.
			{
				stringList.Add(NTextManager.Instance.GetText("Interface", "90"));
				lb_upgrade_red_text.gameObject.SetActive(true);
				lb_upgrade_text.gameObject.SetActive(false);
			}
			if (noti_already_bodyguard && upgrade_check_position == 3)  //왕족은 업그레이드 할 수 없습니다.
			{
				stringList.Add(NTextManager.Instance.GetText("Interface", "91"));
				lb_upgrade_red_text.gameObject.SetActive(true);
				lb_upgrade_text.gameObject.SetActive(false);
			}
			if (costjade)
			{
				stringList.Add(NTextManager.Instance.GetText("Interface", "86"));
				lb_upgrade_red_text.gameObject.SetActive(true);
				lb_upgrade_text.gameObject.SetActive(false);
			}
			

			int i = 0;
			for (i = 0; i < stringList.Count; ++i)
			{
				if (i >= lb_upgrade_notify.Count)
					break;
				lb_upgrade_notify[i].gameObject.SetActive(true);
				lb_upgrade_notify[i].text = stringList[i];
			}
			// Labels left over after the notices are hidden, so lines from an earlier call do not
			// persist.
			for (; i < lb_upgrade_notify.Count; ++i)
				lb_upgrade_notify[i].gameObject.SetActive(false);

		}

		string spr_name = "Icon_Rice";
		if (NowLevel_building.kind == (int)GameDefine.eTERRITORY_TYPE.MARKET)
			spr_name = "Icon_Jade";

		spr_upgrade_icon.spriteName = spr_name;
	}


	/// <summary>
	/// Lists the tree kinds, which take a different caption on the upgrade button.
	/// </summary>
	bool IsTree(int kind)
	{
		if (kind == (int)GameDefine.eTERRITORY_TYPE.TREE_NEW_TYPE_FIRST ||
			kind == (int)GameDefine.eTERRITORY_TYPE.TREE_NEW_TYPE_SECOND ||
			kind == (int)GameDefine.eTERRITORY_TYPE.TREE_NEW_TYPE_THIRD ||
			kind == (int)GameDefine.eTERRITORY_TYPE.TREE_OLD_TYPE_FIRST ||
			kind == (int)GameDefine.eTERRITORY_TYPE.TREE_OLD_TYPE_TWO ||
			kind == (int)GameDefine.eTERRITORY_TYPE.TREE_OLD_TYPE_THIRD)
			return true;
		return false;
	}



	void set_infoobject_value(InfoObject infoObject, InfoObjectValue infoObjectValue)
	{
		string str_1 = string.Empty;
		string str_2 = string.Empty;

		string temp_value_str = string.Empty;
		string temp_value_next_str = string.Empty;
		// An empty format means "N0": whole numbers with group separators, with fractions rounded
		// away.
		if (infoObjectValue.format == string.Empty)
		{
			temp_value_str = string.Format("{0:N0}", infoObjectValue.value);
			temp_value_next_str = string.Format("{0:N0}", infoObjectValue.value_next);
		}
		else
		{
			temp_value_str = string.Format(infoObjectValue.format, infoObjectValue.value);
			temp_value_next_str = string.Format(infoObjectValue.format, infoObjectValue.value_next);
		}


		// The value key "0" means the number is shown without a wrapping text. Any other key names
		// an Interface text whose "num" placeholder receives the formatted number.
		if (infoObjectValue.value_textkey != "0")
		{
			string temp_str = NTextManager.Instance.GetText("Interface", infoObjectValue.value_textkey);

			NrTSingleton<CTextParser>.Instance.ReplaceParam(ref str_1, new object[] { temp_str, "num", temp_value_str });
			NrTSingleton<CTextParser>.Instance.ReplaceParam(ref str_2, new object[] { temp_str, "num", temp_value_next_str });
		}
		else
		{
			str_1 = temp_value_str;
			str_2 = temp_value_next_str;
		}

		infoObject.lb_value1.text = str_1;
		infoObject.lb_value2.text = str_2;

		// The bars show the current and next values as fractions of the highest level's value. For
		// example, HP 300 now, 400 next and 800 max fills 0.375 and 0.5. The max value is assumed
		// to be nonzero.
		infoObject.progress1.value = infoObjectValue.value / infoObjectValue.value_max;
		infoObject.progress2.value = infoObjectValue.value_next / infoObjectValue.value_max;
	}



	void OnClickAmount()
	{
		// building_selected is set separately through SelectBuilding. Until it is set, clicking
		// the button does nothing.
		if (null == building_selected)
			return;

		// During the tutorial, the upgrade is blocked until the build arrow is enabled. Clicking
		// only closes the attention dialog.
		if (NrTSingleton<QuestManager>.Instance.TutorialInfo.IsTutorial() &&
			!NrTSingleton<QuestManager>.Instance.TutorialInfo.IsEnableBuildArrow)
		{
			UIFormManager.Instance.CloseUIForm<ControlAttentionDlg>();
			return;
		}

		bool bMaxLevel = false;
        bool bNotEnoughResource = false;
        bool bIsJustStatus = false;
        bool bIsActionTower = false;

		// When the upgrade is refused, only the first matching reason is reported, in the order
		// max level, action tower, resources, status.
		bool bEnable = building_selected.CanUpgrade(ref bMaxLevel, ref bNotEnoughResource, ref bIsActionTower, ref bIsJustStatus, true);
		if (false == bEnable)
		{
			if(bMaxLevel)
			{
				GlobalFunc.SetSystemMessage(NTextManager.Instance.GetText("System", 250), GameDef.eSYSTEM_MESSAGE_TYPE.GENERAL, 0);
			}
            else if (bIsActionTower)
            {
                GlobalFunc.SetSystemMessage(NTextManager.Instance.GetText("System", 251), GameDef.eSYSTEM_MESSAGE_TYPE.GENERAL, 0);
            }
			else if (bNotEnoughResource)
			{
				int RequireRice = 0;
				string strResourceName = string.Empty;
				int RequireCash = 0;

				BaseTable.NrBuildingInfo NextLevelBuildingInfo = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.Get(building_selected.kind, building_selected.level + 1, BaseTable.NrBuildingInfoType.CAMP);
				if (NextLevelBuildingInfo != null)
				{
					// Only the rice shortfall is priced here. If the next level costs no rice, the
					// dialog offers zero rice for zero cash and shows an empty resource name.
					if(0 < NextLevelBuildingInfo.CostRice)
					{
						// The shortfall is the cost minus the rice held. For example, a cost of
						// 5000 with 3200 held needs 1800.
						RequireRice = (int)NextLevelBuildingInfo.CostRice - NrTSingleton<CTerritory>.Instance.GetRice();
						strResourceName = NTextManager.Instance.GetText("System", 66);	// 곡물
					}

					RequireCash = GlobalFunc.GetCostZemFromResource(RequireRice);
				}

				CashNoticeDlg dlg = UIFormManager.Instance.GetUIForm<CashNoticeDlg>("CashNotice_New");
				if (null != dlg)
				{
					string strTitle = NTextManager.Instance.GetText("System", 67);	//capacity_full_title
                    string strPrice = NTextManager.Instance.GetText("System", 68);
					string strMessage = string.Empty;
					NrTSingleton<CTextParser>.Instance.ReplaceParam(ref strMessage, new object[] { strPrice, "param", strResourceName, "param1", RequireRice.ToString("N0") });

					dlg.SetMessge(strTitle, strMessage, RequireCash);
					dlg.Open();
				}

				// The cash event type is set even when the notice dialog is not found.
				UIEventCash.SetType(UIEventCash.eType.EXTEND);
			}
			else if (bIsJustStatus)
			{
				string str = NTextManager.Instance.GetText("Notify", "152");
				GlobalFunc.SetSystemMessage(str, GameDef.eSYSTEM_MESSAGE_TYPE.GENERAL);
			}
			return;
		}

		// Cell coordinates are narrowed to short for the request, so they are assumed to fit in
		// that range.
		NrTSingleton<TerritoryWorker>.Instance.tryToExtend((short)building_selected.cell.X, (short)building_selected.cell.Y, building_selected.kind, building_selected.level + 1);


		// After the request is sent, the dialog closes and the selection is released. The close
		// button instead reselects the building.
		UIFormManager.Instance.CloseUIForm<BuildingUpgradeInfoDlg>();
		NrTSingleton<CTerritory>.Instance.ReleaseSelectedBuilding();
		UIFormManager.Instance.CloseUIForm<ControlAttentionDlg>();
	}


	//업그레이드 직전의 building 설정
	public void SelectBuilding(CTerritoryBuilding building)
	{
		building_selected = building;
	}


	void OnClickPalaceUpgradeInfo()
	{
		PalaceUpgradeInfoDlg dlg = UIFormManager.Instance.OpenUIForm<PalaceUpgradeInfoDlg>("PalaceUpgradeInfo_New3");
		if (null != dlg)
		{
			dlg.SetData(false);
		}

		UIFormManager.Instance.CloseUIForm<BuildingUpgradeInfoDlg>();
	}


	void OnClickClose()
	{
		UIFormManager.Instance.CloseUIForm<BuildingUpgradeInfoDlg>();
		NrTSingleton<CTerritory>.Instance.ReSelectBuilding();
	}



	private Texture load_portrait_png(string filename)
	{
		string file_path = string.Format("artresources/ui/BodyPortraits/{0}", filename);
		UnityEngine.Object o = TsLoaderManager.Instance.Load_Resouce(file_path);
		// A missing asset and an asset that is not a texture both log the path and return null,
		// which leaves the target UITexture empty.
		if (null == o)
		{
			Debug.LogError(string.Format("Load Fail : {0}", file_path));
			return null;
		}

		if (o is Texture)
		{
			Texture t = o as Texture;
			return t;
		}
		else
		{
			Debug.LogError(string.Format("Load Fail : {0}", file_path));
			return null;
		}
	}
}
