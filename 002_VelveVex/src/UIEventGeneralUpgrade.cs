/*
 * Handles clicks on the general-upgrade panel and redraws that panel's widgets for each general
 * kind. Click handlers read a unit kind from the clicked button's data. They then open the upgrade
 * or buy dialog, or post a system message. refresh_allgenerals reads each kind from the selection
 * toggle names under "UnitSelect" and calls refresh_general for it. refresh_general fills the
 * level, cost and stat labels, then calls refresh_upgradebutton, which stores the kind in the
 * button data those handlers later read. Throughout, a missing TableUpgradeInfo entry for the next
 * level means the general is at its maximum level.
 */
using UnityEngine;
using Teldetec.Framework.Stage;
using System;

public class UIEventGeneralUpgrade : MonoBehaviour
{
	// Use this for initialization
	void Start()
	{
	}
	
	// Update is called once per frame
	void Update()
	{
		// Polling only runs while the current scene is the territory. In other scenes the timer
		// refresh is skipped.
		if (Scene.CurScene == Scene.Type.TERRITORY)
		{
			refresh_upgradetime();
		}
	}
	
	void OnClickUIOpen(GameObject sender)
	{
		
	}

	public void OnClickSelectUnit()
	{
	}

	void OnClickUpgradeCost(GameObject sender)
	{
		UIButtonEx uibtn = sender.GetComponent<UIButtonEx>();
		// The data must be a boxed int. refresh_upgradebutton stores the unit kind there when the
		// cost button is shown.
		int unitkind = (int)uibtn.data;



		int errorcode;
		bool IsMaxLevel;
		bool IsShortageResource;
		bool IsUnderConstruction;
		bool IsOverUnitLevel;
		// The check below runs against the currently selected building. With nothing selected, the
		// click is ignored.
		CTerritoryBuilding building = NrTSingleton<CTerritory>.Instance.GetSelectedBuilding();
		if (null == building)
		{
			return;
		}

		// CanUnitUpgrade fills the out flags. The branches below are tried in order: success, then
		// a non-negative errorcode, then max level, then over-level. If none matches, nothing is
		// shown.
		bool IsEnableUpgrade = NrTSingleton<CTerritory>.Instance.CanUnitUpgrade(building, unitkind, out errorcode, out IsMaxLevel, out IsShortageResource, out IsUnderConstruction, out IsOverUnitLevel);
		if (IsEnableUpgrade)
		{
			UpgradeNoticeDlg dlg = UIFormManager.Instance.GetUIForm<UpgradeNoticeDlg>("UpgradeNotice_New");
			if (null != dlg)
			{
				// The dialog gets a category key built from the kind; for example, kind 1003 gives
				// "unit,1003".
				string category = string.Format("unit,{0}", unitkind);
				string message = ValtaNix.NTextManager.Instance.GetText("System", "220");
				dlg.SetMessageGeneral(building, unitkind, category, message);
				dlg.Open();
			
			}
		}
		else if (errorcode >= 0)
		{
			// When the upgrade is refused, a non-negative errorcode wins over the max-level and
			// over-level flags, and its message is shown instead.
			GlobalFunc.SetSystemMessage(ValtaNix.NTextManager.Instance.GetText("PvP", "617"));
		}
		else if (IsMaxLevel)
		{
			string text = ValtaNix.NTextManager.Instance.GetText("System", "221");
			string text2 = string.Empty;
			// Fills text2 from the template text, replacing "param" with the selected building's
			// name.
			NrTSingleton<CTextParser>.Instance.ReplaceParam(ref text2, new object[]
			{
				text,
				"param",
				building.buildinginfo.Name
			});
			GlobalFunc.SetSystemMessage(text2);
		}
		else if (IsOverUnitLevel)
		{
			GlobalFunc.SetSystemMessage(ValtaNix.NTextManager.Instance.GetText("PvP", "618"));
		}
	}

	void OnClickUpgradeCash(GameObject sender)
	{
		// Gets the building of kind 15 and prices its remaining build time (complete time minus
		// server time) in zem. It then calls on_unitupgrade_complete_yes directly with the pair
		// "IDX,zem", for example "42,30".
		CTerritoryBuilding building = NrTSingleton<CTerritory>.Instance.GetBuildingFromKind(15);
		int zem = GlobalFunc.GetCostZemFromBuild(building.GetCompleteTime() - PublicMethod.GetServerCurTime(), true);
		string userdata = string.Format("{0},{1}", building.IDX, zem);
		on_unitupgrade_complete_yes(userdata);
	}

	public void OnClickBuyGeneral()
	{
		// Reads the kind stored by refresh_upgradebutton on the buy button. Kind 1021 is refused
		// with a message before the buy dialog opens.
		int unitkind = (int)(UIButton.current as UIButtonEx).data;
		if (unitkind == 1021)
		{
			GlobalFunc.SetSystemMessage(ValtaNix.NTextManager.Instance.GetText("PvP", "620"));
			return;
		}
		
		GeneralBuyNotifyDlg dlg = UIFormManager.Instance.GetUIForm<GeneralBuyNotifyDlg>("GeneralBuyNotify_New");
		if (null != dlg)
		{
			// Uses the IMPERIAL_COMBAT table whatever the battle mode, and the overload without a
			// level argument.
			BaseTable.NrUnitInfo unitinfo = BaseTable.TableUnitInfo.Instance.Get(unitkind, BaseTable.NrUnitInfoType.IMPERIAL_COMBAT);
			string text = ValtaNix.NTextManager.Instance.GetText("System", "214");
			string title = string.Empty;
			NrTSingleton<CTextParser>.Instance.ReplaceParam(ref title, new object[]
			{
				text,
				"generalname",
				unitinfo.Name
			});
			string title2 = title;

			string desc = unitinfo.generalexplain;
			dlg.SetMessage(unitkind, title2, desc);
			dlg.Open();
		}
	}

	void on_unitupgrade_complete_yes(string userdata)
	{
		// Splits the "IDX,zem" pair from OnClickUpgradeCash; "42,30" gives building 42 and zem 30.
		// Both parts go through int.Parse, so each must fit in an int.
		string[] split = userdata.Split(',');

		long building_unique = int.Parse(split[0]);
		int zem = int.Parse(split[1]);

		// dele_gotocashshop_generalupgrade is passed along as the callback for
		// tryToFinshUnitUpgrade.
		NrTSingleton<TerritoryWorker>.Instance.tryToFinshUnitUpgrade(NrTSingleton<CTerritory>.Instance.GetBuilding(building_unique), zem, dele_gotocashshop_generalupgrade);
	}


	void dele_gotocashshop_generalupgrade()
	{
	}

	public void OnClickSelectMagic()
	{

	}



	

	/// <summary>
	/// Puts the general's action area into one of three states. Not owned shows the buy button with
	/// its rice cost. Owned and below max shows the cost button and upgrade time. Owned at max
	/// hides all three. The cash button is hidden in every state.
	/// </summary>
	static void refresh_upgradebutton(UIPanel panel, int unitkind)
	{
		Transform magictable_trans = NkUtil.GetChildNoRecursive(panel.transform, "MagicInfo");
		Transform magicinfo_trans = NkUtil.GetChildNoRecursive(magictable_trans.transform, string.Format("Unit{0}", unitkind));

		// A general counts as owned once at least one unit of its kind exists.
		bool isopen = (NrTSingleton<CTerritory>.Instance.GetUnitCount(unitkind) >= 1);
		int unitlevel = NrTSingleton<CTerritory>.Instance.GetUnitLevel(unitkind);
		// Looks up the entry for the next level. If there is none, the general is treated as
		// maxed.
		NrUpgradeInfo upgradeinfo = NrTSingleton<TableUpgradeInfo>.Instance.Get(unitkind, unitlevel + 1);
		bool isMax = (upgradeinfo == null);

		UIButtonEx upgradecost_btn = UITool.GetControl<UIButtonEx>(magicinfo_trans.gameObject, "CostButton");
		UIButtonEx upgradecash_btn = UITool.GetControl<UIButtonEx>(magicinfo_trans.gameObject, "CashButton");
		UIButtonEx buy_btn = UITool.GetControl<UIButtonEx>(magicinfo_trans.gameObject, "BuyButton");
		UILabel upgrade_time = UITool.GetControl<UILabel>(magicinfo_trans.gameObject, "Label_UpgradeTime");

		upgradecash_btn.gameObject.SetActive(false);

		if (isopen)
		{
			if (isMax)
			{
				upgradecost_btn.gameObject.SetActive(false);
				buy_btn.gameObject.SetActive(false);
				upgrade_time.gameObject.SetActive(false);
			}
			else
			{
				upgradecost_btn.gameObject.SetActive(true);
				buy_btn.gameObject.SetActive(false);
				upgrade_time.gameObject.SetActive(true);
				// The kind stored here is what OnClickUpgradeCost unboxes from the button.
				upgradecost_btn.data = unitkind;
				string text = ValtaNix.NTextManager.Instance.GetText("System", "222");
				string text2 = string.Empty;
				NrTSingleton<CTextParser>.Instance.ReplaceParam(ref text2, new object[]
				{
					text,
					"param",
					PublicMethod.ConvertTimeShortString(upgradeinfo.UPGRADE_TIME, false)
				});
				upgrade_time.text = text2;


				// Once the general can be upgraded, stops the blink on its selection checkbox. A
				// missing checkbox or blink component is skipped.
				Transform select = NkUtil.GetChildNoRecursive(panel.transform, "UnitSelect");
				UIToggle unit_toggle = UITool.GetControl<UIToggle>(select.gameObject, string.Format("CheckboxUnit{0}", unitkind));
				if (null != unit_toggle)
				{
					UIBlink unit_blink = unit_toggle.GetComponent<UIBlink>();
					if (null != unit_blink && unit_blink.enabled)
					{
						unit_blink.enabled = false;
					}
				}
			}
		}
		else
		{
			upgradecost_btn.gameObject.SetActive(false);
			buy_btn.gameObject.SetActive(true);
			upgrade_time.gameObject.SetActive(false);
			buy_btn.data = unitkind;
			

			// The unit table type follows the battle mode. Level 1 is read because an unowned
			// general has no level yet.
			BaseTable.NrUnitInfoType unitinfotype = BattleRoomViewer.IsRTS ? BaseTable.NrUnitInfoType.TILTEDBATTLE : BaseTable.NrUnitInfoType.IMPERIAL_COMBAT;
			BaseTable.NrUnitInfo unitinfo = BaseTable.TableUnitInfo.Instance.Get(unitkind, 1, unitinfotype);
			
			UILabel label_cost = UITool.GetControl<UILabel>(buy_btn.gameObject, "Label_Cost");
			if (label_cost != null)
			{
				// Equal rice counts as affordable. Otherwise the cost gets the red colour prefix;
				// for example, cost 1500 with 1200 rice shows "[ff0000]1,500".
				if (unitinfo.MakeCostRice <= NrTSingleton<CTerritory>.Instance.GetRice())
				{
					label_cost.text = string.Format("{0:N0}", unitinfo.MakeCostRice);
				}
				else
				{
					label_cost.text = string.Format("[ff0000]{0:N0}", unitinfo.MakeCostRice);
				}
			}
		}
	}


	static void refresh_upgradetime()
	{
	}

	static void refresh_magicinfo(int unitkind_cur, string magicname_cur)
	{
	}


	////////////////////////////////////////////////////////////////////////////////////////////////////////////////////
	// for general
	////////////////////////////////////////////////////////////////////////////////////////////////////////////////////
	public static void refresh_allgenerals(UIPanel panel)
	{
		Transform selectpanel_trans = NkUtil.GetChildNoRecursive(panel.transform, "UnitSelect");
		UIToggle[] generalsinfo_toggles = selectpanel_trans.GetComponentsInChildren<UIToggle>(true);

		foreach (UIToggle uitoggle in generalsinfo_toggles)
		{
			// Substring(12) removes the twelve-character "CheckboxUnit" prefix, so
			// "CheckboxUnit1003" gives 1003. Every toggle under "UnitSelect", inactive ones
			// included, must follow this naming or int.Parse throws.
			int unitkind = int.Parse(uitoggle.name.Substring(12));
			refresh_general(panel, unitkind);
		}
	}

	/// <summary>
	/// Redraws one general's selection toggle and info block, then its magic entries, and finally
	/// its action buttons.
	/// </summary>
	public static void refresh_general(UIPanel panel, int generalkind)
	{
		Transform selectpanel_trans = NkUtil.GetChildNoRecursive(panel.transform, "UnitSelect");
		Transform magictable_trans = NkUtil.GetChildNoRecursive(panel.transform, "MagicInfo");
		Transform magicinfo_trans = NkUtil.GetChildNoRecursive(magictable_trans.transform, string.Format("Unit{0}", generalkind));

		UIToggle general_toggle = UITool.GetControl<UIToggle>(selectpanel_trans.gameObject, string.Format("CheckboxUnit{0}", generalkind));
		UILabel general_level = UITool.GetControl<UILabel>(general_toggle.gameObject, string.Format("Label_Level{0}", generalkind));
		UISprite general_costicon = UITool.GetControl<UISprite>(general_toggle.gameObject, "Sprite (Icon_Rice)");
		UILabel general_costvalue = UITool.GetControl<UILabel>(general_toggle.gameObject, "Label_Cost");
		UISprite general_blackback = UITool.GetControl<UISprite>(general_toggle.gameObject, "Sprite (BlackBack)");
		Transform general_background2 = NkUtil.GetChildNoRecursive(general_toggle.transform, "Background2");

		// Owned means the unit count is above zero. Unowned generals get the black overlay and
		// have level and cost hidden.
		bool IsExistGeneral = NrTSingleton<CTerritory>.Instance.GetUnitCount(generalkind) > 0;
		int unitlevel = NrTSingleton<CTerritory>.Instance.GetUnitLevel(generalkind);
		NrUpgradeInfo upgradeinfo_now = NrTSingleton<TableUpgradeInfo>.Instance.Get(generalkind, unitlevel + 1);
		bool IsMax = (upgradeinfo_now == null);
		
		if (IsExistGeneral)
		{
			general_level.gameObject.SetActive(true);
			general_costicon.gameObject.SetActive(true);
			general_costvalue.gameObject.SetActive(true);
			general_blackback.gameObject.SetActive(false);
			general_background2.gameObject.SetActive(true);

			general_level.text = string.Format("Lv.{0}", NrTSingleton<CTerritory>.Instance.GetUnitLevel(generalkind));
			if (IsMax)
			{
				general_costicon.gameObject.SetActive(false);
				// At max level, the cost label shows a fixed text and the rice icon is hidden.
				general_costvalue.text = ValtaNix.NTextManager.Instance.GetText("System", "224");
			}
			else
			{
				general_costvalue.gameObject.SetActive(true);
				// The cost is drawn in red only when it strictly exceeds the stored rice, so
				// exactly enough rice shows it plain.
				if (upgradeinfo_now.REQUIRE_RESOURCE_RICE > NrTSingleton<CTerritory>.Instance.GetRice())
				{
					general_costvalue.text = string.Format("[FF4545]{0:N0}", upgradeinfo_now.REQUIRE_RESOURCE_RICE);
				}
				else
				{
					general_costvalue.text = string.Format("{0:N0}", upgradeinfo_now.REQUIRE_RESOURCE_RICE);
				}
			}
		}
		else
		{
			general_level.gameObject.SetActive(false);
			general_costicon.gameObject.SetActive(false);
			general_costvalue.gameObject.SetActive(false);
			general_blackback.gameObject.SetActive(true);
			general_background2.gameObject.SetActive(false);
		}



		// Stats are read for the current level and the next. The max branch below reads only the
		// current-level row.
		BaseTable.NrUnitInfoType unitinfotype = BattleRoomViewer.IsRTS ? BaseTable.NrUnitInfoType.TILTEDBATTLE : BaseTable.NrUnitInfoType.IMPERIAL_COMBAT;
		BaseTable.NrUnitInfo unitinfo = BaseTable.TableUnitInfo.Instance.Get(generalkind, unitlevel, unitinfotype);
		BaseTable.NrUnitInfo unitinfo_up = BaseTable.TableUnitInfo.Instance.Get(generalkind, unitlevel + 1, unitinfotype);

		UILabel Label_GeneralLevel = UITool.GetControl<UILabel>(magicinfo_trans.gameObject, string.Format("Label_GeneralLevel{0}", generalkind));
		UILabel Label_Status = UITool.GetControl<UILabel>(magicinfo_trans.gameObject, string.Format("Label_Status{0}", generalkind));
		if (IsMax)
		{
			Label_GeneralLevel.text = string.Format("Lv.{0}", unitlevel);

			string text = ValtaNix.NTextManager.Instance.GetText("System", "225");
			string text2 = string.Empty;
			NrTSingleton<CTextParser>.Instance.ReplaceParam(ref text2, new object[]
			{
				text,
				"param",
				unitinfo.AttackPower,
				"param1",
				unitinfo.HP
			});
			Label_Status.text = text2;
		}
		else
		{
			// For example, level 3 shows "Lv.3 - [2dffee]Lv.4[-]". The next level is coloured, and
			// [-] ends the colour.
			Label_GeneralLevel.text = string.Format("Lv.{0} - [2dffee]Lv.{1}[-]", unitlevel, unitlevel + 1);
			
			string text = ValtaNix.NTextManager.Instance.GetText("System", "226");

			string text2 = string.Empty;
			// param1 and param3 are the gains from the next level; for example, attack 120 going
			// to 135 gives a param1 of 15.
			NrTSingleton<CTextParser>.Instance.ReplaceParam(ref text2, new object[]
			{
				text,
				"param",
				unitinfo.AttackPower,
                "param1",
                (unitinfo_up.AttackPower - unitinfo.AttackPower),
                "param2",			
                unitinfo.HP,
                "param3",			
                (unitinfo_up.HP - unitinfo.HP)
			});
			Label_Status.text = text2;
		}

		UIToggle[] g_toggle = magicinfo_trans.GetComponentsInChildren<UIToggle>(true);

		foreach (UIToggle uitoggle in g_toggle)
		{
			// The magic name is the toggle name with its first nine characters removed.
			string magicname = uitoggle.name.Substring(9);
			refresh_magicinfo(generalkind, magicname);
		}

		// The buttons are refreshed last and also store the kind that the click handlers read.
		refresh_upgradebutton(panel, generalkind);
	}
    

	////////////////////////////////////////////////////////////////////////////////////////////////////
	// 구입 완료
	////////////////////////////////////////////////////////////////////////////////////////////////////
	public static void OnGeneralBought()
	{
	}

	////////////////////////////////////////////////////////////////////////////////////////////////////
	// 강화 완료
	////////////////////////////////////////////////////////////////////////////////////////////////////
	public static void OnGeneralLevelUp(int generalkind)
	{
	}
	
	void SelectGeneral(int unitkind)
	{
	}
}
