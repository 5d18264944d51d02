/*
 * Drives a building's market window that lists the items on the current market order sheet, shows
 * the ingredients needed to make a chosen item, and shows the player's inventory. BindUIControls
 * finds the widgets by child name, Init creates the goods and ingredient rows, and Open resets the
 * selection and switches to the market tab before refreshing everything. Clicking a goods row sets
 * select_item. UpdateIngredients then compares each recipe quantity with inventory counts, and
 * StartMakeItem or the buy handlers send requests built from select_item, select_item_num and
 * market_level. Update refreshes a countdown about once per second while the window is active in
 * the hierarchy.
 */
using ValtaNix;
using PROTOCOL;
using PROTOCOL.GAME;
using PROTOCOL.GAME.ID;
using System;
using System.Collections.Generic;
using UnityEngine;

public class MarketDlg : UIForm
{
	/// <summary>
	/// Tabs of the window; EnterShop activates the panel mapped to the chosen value in shops and
	/// deactivates the rest.
	/// </summary>
	private enum shop
	{
		market = 0,
		pharmacy,
		inventory
	}

	public static string PREFNAME = "Market3";

	private Transform trans_win;

	private UILabel label_level;

	private UILabel label_buycash;

	private UILabel label_buygold;

	private UILabel label_market_select_item_num;

	private UILabel label_time;

	private UIScrollView scrl_market_goods;

	private UIGrid grid_market_goods;

	private UIScrollView scrl_market_ingredient;

	private UIGrid grid_market_ingredient;

	private UIScrollView scrl_inventory;

	private UIGrid grid_inventory;

	private UIToggle toggle_inventory;

	/// <summary>
	/// Filled by BindUIControls with only the market and inventory panels, so selecting pharmacy
	/// deactivates both and shows neither.
	/// </summary>
	private Dictionary<MarketDlg.shop, GameObject> shops = new Dictionary<MarketDlg.shop, GameObject>();

	/// <summary>
	/// Level of the selected building, read on Open and ShowInventoryTap; it scales the gold make
	/// limit and is sent with buy requests.
	/// </summary>
	private int market_level = 1;

	private int _select_item_num = 1;

	/// <summary>
	/// Item chosen on the market tab, or null when nothing is chosen; the cost properties and the
	/// ingredient grid depend on it.
	/// </summary>
	public BaseTable.NrItemInfo select_item;

	/// <summary>
	/// realtimeSinceStartup at the last countdown refresh; Update compares against it to throttle
	/// set_label_time.
	/// </summary>
	private float update_time;

	private UIToggle toggle_market_checkbox;

	private UILabel label_soldout;

	/// <summary>
	/// realtimeSinceStartup when an NPC voice last played; EnterShop plays another only after more
	/// than 5 seconds.
	/// </summary>
	public float delay_sound;

	/// <summary>
	/// Quantity to make or buy, never below 1; every write refreshes the quantity and cost labels.
	/// </summary>
	private int select_item_num
	{
		get
		{
			return this._select_item_num;
		}
		set
		{
			this._select_item_num = value;
			// Clamping lets OnClickMinus_MarketItem go no lower than 1, e.g. 1 - 1 = 0 is stored
			// as 1.
			if (this._select_item_num < 1)
			{
				this._select_item_num = 1;
			}
			if (this.label_market_select_item_num != null)
			{
				this.label_market_select_item_num.text = this._select_item_num.ToString();
			}
			if (this.label_buycash != null)
			{
				this.label_buycash.text = string.Format("{0:N0}[-]", this.buy_cash_cost);
			}
			if (this.label_buygold != null)
			{
				this.label_buygold.text = string.Format("{0:N0}[-]", this.buy_gold_cost);
			}
		}
	}

	/// <summary>
	/// Total cash price: per-item COST_CASH times the quantity, e.g. 20 x 3 = 60, or 0 with no
	/// selection.
	/// </summary>
	private int buy_cash_cost
	{
		get
		{
			if (this.select_item == null)
			{
				return 0;
			}
			return this.select_item.COST_CASH * this.select_item_num;
		}
	}

	/// <summary>
	/// Total gold price, e.g. COST_GOLD 150 x quantity 3 = 450; OnClickBuyGold checks this against
	/// GetRice.
	/// </summary>
	private int buy_gold_cost
	{
		get
		{
			if (this.select_item == null)
			{
				return 0;
			}
			return this.select_item.COST_GOLD * this.select_item_num;
		}
	}

	/// <summary>
	/// Looks up the widgets by child name under "Win", "CheckBox", "RandomMarket" and "Inventory",
	/// and wires the buttons to their handlers; the panel names must match the prefab.
	/// </summary>
	public override void BindUIControls()
	{
		this.trans_win = NkUtil.GetChildNoRecursive(this.UIObject.transform, "Win");
		Transform childNoRecursive = NkUtil.GetChildNoRecursive(this.trans_win, "CloseButton");
		UIButton uIButton = null;
		UIForm.BindControl<UIButton>(childNoRecursive, ref uIButton, "CloseButton", 0);
		UIForm.BindEvent(uIButton, new EventDelegate.Callback(this.Close));
		Transform childNoRecursive2 = NkUtil.GetChildNoRecursive(this.trans_win, "Title");
		UIForm.BindControl<UILabel>(childNoRecursive2, ref this.label_level, "Label_level", 0);
		Transform childNoRecursive3 = NkUtil.GetChildNoRecursive(this.UIObject.transform, "CheckBox");
		UIButtonEx uIButtonEx = null;
		// The same checkbox object is bound twice: once as a button for the click event and once
		// as a toggle so Open can set its value.
		UIForm.BindControl<UIButtonEx>(childNoRecursive3, ref uIButtonEx, "Checkbox_RandomMarket", 0);
		UIForm.BindEvent(uIButtonEx, new EventDelegate.Callback(this.OnClickMarket));
		UIForm.BindControl<UIToggle>(childNoRecursive3, ref this.toggle_market_checkbox, "Checkbox_RandomMarket", 0);
		UIButtonEx uIButtonEx2 = null;
		UIForm.BindControl<UIButtonEx>(childNoRecursive3, ref uIButtonEx2, "Checkbox_inventory", 0);
		UIForm.BindEvent(uIButtonEx2, new EventDelegate.Callback(this.OnClickInventory));
		UIForm.BindControl<UIToggle>(childNoRecursive3, ref this.toggle_inventory, "Checkbox_inventory", 0);
		GameObject gameObject = NkUtil.GetChildNoRecursive(this.UIObject.transform, "RandomMarket").gameObject;
		this.shops.Add(MarketDlg.shop.market, gameObject);
		UIForm.BindControl<UIScrollView>(gameObject.transform, ref this.scrl_market_goods, "GoodsDragPanel", 0);
		UIForm.BindControl<UIGrid>(gameObject.transform, ref this.grid_market_goods, "Grid_Goods", 0);
		UIForm.BindControl<UILabel>(gameObject.transform, ref this.label_time, "Label_Time", 0);
		UIForm.BindControl<UILabel>(gameObject.transform, ref this.label_soldout, "Label_Soldout", 0);
		Transform childNoRecursive4 = NkUtil.GetChildNoRecursive(gameObject.transform, "Button_Start");
		UIButtonEx component = childNoRecursive4.GetComponent<UIButtonEx>();
		UIForm.BindEvent(component, new EventDelegate.Callback(this.OnClickStartMaking));
		UIForm.BindControl<UIScrollView>(gameObject.transform, ref this.scrl_market_ingredient, "IngredientsDragPanel", 0);
		UIForm.BindControl<UIGrid>(gameObject.transform, ref this.grid_market_ingredient, "Grid_Ingredients", 0);
		GameObject gameObject2 = NkUtil.GetChildNoRecursive(this.UIObject.transform, "Inventory").gameObject;
		this.shops.Add(MarketDlg.shop.inventory, gameObject2);
		UIForm.BindControl<UIScrollView>(gameObject2.transform, ref this.scrl_inventory, "InventoryDragPanel", 0);
		UIForm.BindControl<UIGrid>(gameObject2.transform, ref this.grid_inventory, "Grid_Inventory", 0);
		Transform childNoRecursive5 = NkUtil.GetChildNoRecursive(gameObject.transform, "Button_reset");
		UIButtonEx component2 = childNoRecursive5.GetComponent<UIButtonEx>();
		UIForm.BindEvent(component2, new EventDelegate.Callback(this.OnClickReset));
		UILabel uILabel = null;
		UIForm.BindControl<UILabel>(childNoRecursive5, ref uILabel, "Label_Cost", 0);
		// The reset price shown here matches the 10 that OnClickReset requires the player to have
		// in Cash.
		uILabel.text = "10";
	}

	public override void BindUIEvents()
	{
	}

	public override void SetControl()
	{
	}

	/// <summary>
	/// Builds the goods rows and the pool of ingredient rows once, and starts the countdown
	/// throttle from now.
	/// </summary>
	public override void Init()
	{
		this.InitMarketGoods();
		this.InitIngredients(this.grid_market_ingredient);
		this.update_time = Time.realtimeSinceStartup;
	}

	public override void Update()
	{
		// Skips frames until more than one second has passed since the last refresh; the absolute
		// value also lets the check pass if the stored time were ahead of the clock.
		if (Math.Abs(this.update_time - Time.realtimeSinceStartup) <= 1f)
		{
			return;
		}
		if (!this.UIObject.activeInHierarchy)
		{
			return;
		}
		this.set_label_time();
	}

	/// <summary>
	/// Shows the time left until two hours (7200 s) after building 48's production start, never
	/// negative. Example: 3725 s left gives 1 hour, 2 minutes, 5 seconds and the text "1:02:05".
	/// </summary>
	private void set_label_time()
	{
		// Stored first so that the one-second throttle restarts even if the building lookup fails
		// below.
		this.update_time = Time.realtimeSinceStartup;
		CTerritoryBuilding building = NrTSingleton<CTerritory>.Instance.GetBuilding(48);
		if (building == null)
		{
			return;
		}
		long production_start_time = building.get_production_start_time();
		long num = Math.Max(0L, production_start_time + 7200L - PublicMethod.GetServerCurTime());
		string text = string.Empty;
		uint num2 = 0u;
		uint num3 = 0u;
		uint num4 = 0u;
		num2 = (uint)(num / 3600L);
		// Minutes are taken from what is left after whole hours, and seconds from what is left
		// after hours and minutes.
		num3 = (uint)((num - (long)((ulong)(num2 * 3600u))) / 60L);
		num4 = (uint)(num - (long)((ulong)(num2 * 3600u)) - (long)((ulong)(num3 * 60u)));
		text = string.Format("{0}:{1}:{2}", num2, num3.ToString("00"), num4.ToString("00"));
		this.label_time.text = text;
	}

	/// <summary>
	/// Resets the selection, reads the building level, creates any goods rows now needed, forces
	/// the market tab, and refreshes every grid and the countdown before the enter sound plays.
	/// </summary>
	public override void Open()
	{
		base.Open();
		this.select_item_num = 1;
		this.select_item = null;
		this.market_level = NrTSingleton<TSelectBuildingManager>.Instance.SelectObj.level;
		this.label_level.text = string.Format("Lv. {0}", this.market_level);
		this.grid_market_ingredient.gameObject.SetActive(false);
		this.toggle_market_checkbox.value = true;
		this.InitMarketGoods();
		this.EnterShop(MarketDlg.shop.market);
		this.UpdateMarket();
		this.set_label_time();
		AudioManager.Instance.PlaySFX(NrTSingleton<TSelectBuildingManager>.Instance.SelectObj.baseGO, "ETC/ui_sfx_market_enter_button", true, AudioManager.ePlayType.OVERLAP);
	}

	/// <summary>
	/// Clears the goods-row toggles before hiding, so no row appears selected next time.
	/// </summary>
	public override void Close()
	{
		this.InitToggle();
		base.Close();
	}

	/// <summary>
	/// Setting optionCanBeNone around the assignment lets a grouped toggle switch off; it is turned
	/// back off afterwards. Iteration covers one child per order-sheet entry, so it relies on
	/// InitMarketGoods having created at least that many rows.
	/// </summary>
	public void InitToggle()
	{
		for (int i = 0; i < NrTSingleton<ItemMake>.Instance.market_order_sheet.Count; i++)
		{
			Transform child = this.grid_market_goods.gameObject.transform.GetChild(i);
			UIToggle component = child.GetComponent<UIToggle>();
			component.optionCanBeNone = true;
			component.value = false;
			component.optionCanBeNone = false;
		}
	}

	/// <summary>
	/// Adds rows only when the grid has fewer children than order-sheet entries, and never removes
	/// any; UpdateMarketGoods hides surplus rows.
	/// </summary>
	public void InitMarketGoods()
	{
		UnityEngine.Object obj = Load_Non_Instantiate("Interface/Market_Goods3", "UI Root (2D)", TsLoadRequest.LoadType.None);
		GameObject gameObject = obj as GameObject;
		int childCount = this.grid_market_goods.gameObject.transform.childCount;
		int count = NrTSingleton<ItemMake>.Instance.market_order_sheet.Count;
		for (int i = childCount; i < count; i++)
		{
			NGUITools.AddChild(this.grid_market_goods.gameObject, gameObject);
		}
		this.UpdateMarketGoods();
	}

	/// <summary>
	/// Fills only the first ten order-sheet rows. An entry whose table lookup returns null leaves
	/// its row unchanged. Rows at or beyond the sheet count are hidden, and a sold-out label shows
	/// when the sheet is empty.
	/// </summary>
	private void UpdateMarketGoods()
	{
		for (int i = 0; i < NrTSingleton<ItemMake>.Instance.market_order_sheet.Count; i++)
		{
			if (i >= 10)
			{
				break;
			}
			Transform child = this.grid_market_goods.gameObject.transform.GetChild(i);
			int item_kind = NrTSingleton<ItemMake>.Instance.market_order_sheet[i].item_kind;
			int item_level = NrTSingleton<ItemMake>.Instance.market_order_sheet[i].item_level;
			BaseTable.NrItemInfo nrItemInfo = NrTSingleton<BaseTable.TableItem>.Instance.Get(item_kind, item_level);
			if (nrItemInfo != null)
			{
				child.gameObject.SetActive(true);
				UILabel uILabel = null;
				UIForm.BindControl<UILabel>(child, ref uILabel, "Label_Name", 0);
				uILabel.text = NTextManager.Instance.GetText(nrItemInfo.ITEM_NAME_Type, nrItemInfo.ITEM_NAME_Idx, string.Empty);
				UISprite uISprite = null;
				UIForm.BindControl<UISprite>(child, ref uISprite, "Sprite_body", 0);
				uISprite.spriteName = nrItemInfo.ITEM_IMAGE;
				UILabel uILabel2 = null;
				UIForm.BindControl<UILabel>(child, ref uILabel2, "Label_Level", 0);
				uILabel2.text = string.Format("Lv.{0}", item_level);
				// The level badge shows only for items whose table entry sets SHOW_ITEM_LV above
				// zero.
				uILabel2.gameObject.SetActive(nrItemInfo.SHOW_ITEM_LV > 0);
				UIButtonEx uIButtonEx = null;
				uIButtonEx = child.GetComponent<UIButtonEx>();
				// The row carries its item info in data; OnClickMarketGood reads it back from
				// UIButton.current.
				uIButtonEx.data = nrItemInfo;
				UIForm.BindEvent(uIButtonEx, new EventDelegate.Callback(this.OnClickMarketGood));
				UIButtonEx uIButtonEx2 = null;
				UIForm.BindControl<UIButtonEx>(child, ref uIButtonEx2, "Button_Help", 0);
				UIForm.BindEvent(uIButtonEx2, new EventDelegate.Callback(this.onclick_help));
				uIButtonEx2.data = nrItemInfo;
			}
		}
		for (int j = NrTSingleton<ItemMake>.Instance.market_order_sheet.Count; j < this.grid_market_goods.gameObject.transform.childCount; j++)
		{
			this.grid_market_goods.gameObject.transform.GetChild(j).gameObject.SetActive(false);
		}
		this.grid_market_goods.Reposition();
		this.label_soldout.gameObject.SetActive(NrTSingleton<ItemMake>.Instance.market_order_sheet.Count <= 0);
	}

	/// <summary>
	/// Creates one row fewer than the number of MATERIAL items in the table, then hides the grid
	/// until an item is chosen. UpdateIngredients reuses these rows and never creates more.
	/// </summary>
	private void InitIngredients(UIGrid _gird)
	{
		UnityEngine.Object obj = Load_Non_Instantiate("Interface/Market_Ingredients3", "UI Root (2D)", TsLoadRequest.LoadType.None);
		GameObject gameObject = obj as GameObject;
		List<BaseTable.NrItemInfo> itemsbyType = NrTSingleton<BaseTable.TableItem>.Instance.GetItemsbyType("MATERIAL");
		int count = itemsbyType.Count - 1;
		for (int i = 0; i < count; i++)
		{
			NGUITools.AddChild(_gird.gameObject, gameObject);
		}
		_gird.gameObject.SetActive(false);
	}

	/// <summary>
	/// Does nothing while the window is inactive in the hierarchy; otherwise refreshes goods,
	/// inventory and the ingredients of the current selection.
	/// </summary>
	public void UpdateMarket()
	{
		if (!this.UIObject.activeInHierarchy)
		{
			return;
		}
		this.UpdateMarketGoods();
		this.UpdateInventory();
		this.UpdateIngredients(this.grid_market_ingredient, this.select_item);
	}

	/// <summary>
	/// Shows up to three recipe ingredients for _item with held/needed counts. The grid is hidden
	/// when nothing is selected, and it is left as is if no order-sheet recipe exists for the
	/// item's kind and level.
	/// </summary>
	private void UpdateIngredients(UIGrid _gird, BaseTable.NrItemInfo _item)
	{
		if (_item == null)
		{
			_gird.gameObject.SetActive(false);
			return;
		}
		ItemRecipe market_odersheet = NrTSingleton<ItemMake>.Instance.get_market_odersheet(_item.ITEM_KIND, _item.ITEM_LV);
		if (market_odersheet == null)
		{
			return;
		}
		_gird.gameObject.SetActive(true);
		int num = 0;
		// Recipe slots with kind 0 are skipped and the shown ones are packed into consecutive
		// rows. Example: recipe_kind {12, 0, 30} fills rows 0 and 1 and hides the rest.
		for (int i = 0; i < 3; i++)
		{
			int num2 = market_odersheet.recipe_kind[i];
			if (num2 > 0)
			{
				Transform child = _gird.gameObject.transform.GetChild(num);
				child.gameObject.SetActive(true);
				int itemNum = NrTSingleton<Inventory>.Instance.GetItemNum(num2, 1);
				BaseTable.NrItemInfo nrItemInfo = NrTSingleton<BaseTable.TableItem>.Instance.Get(num2);
				// Required amount scales with the chosen quantity, e.g. recipe_num 4 with quantity
				// 3 needs 12.
				int num3 = market_odersheet.recipe_num[i] * this.select_item_num;
				UISprite uISprite = null;
				UIForm.BindControl<UISprite>(child, ref uISprite, "Sprite_Item", 0);
				uISprite.spriteName = nrItemInfo.ITEM_IMAGE;
				UILabel uILabel = null;
				UIForm.BindControl<UILabel>(child, ref uILabel, "Label_Quantity", 0);
				UILabel uILabel2 = null;
				UIForm.BindControl<UILabel>(child, ref uILabel2, "Label_Name", 0);
				uILabel2.text = nrItemInfo.ITEM_NAME;
				UIButtonEx uIButtonEx = null;
				UIForm.BindControl<UIButtonEx>(child, ref uIButtonEx, "Button_Help", 0);
				UIForm.BindEvent(uIButtonEx, new EventDelegate.Callback(this.onclick_help));
				uIButtonEx.data = nrItemInfo;
				// The [FF2211] colour tag marks a shortfall, e.g. holding 7 of 12 shows the text
				// "7/12" in that colour.
				if (itemNum < num3)
				{
					uILabel.text = string.Format("[FF2211]{0}/{1}", itemNum, num3);
				}
				else
				{
					uILabel.text = string.Format("{0}/{1}", itemNum, num3);
				}
				num++;
			}
		}
		for (int j = num; j < _gird.transform.childCount; j++)
		{
			Transform child2 = _gird.gameObject.transform.GetChild(j);
			child2.gameObject.SetActive(false);
		}
		_gird.Reposition();
	}

	/// <summary>
	/// Works on a sorted copy of the inventory, so sorting does not reorder the inventory's own
	/// list. Rows are grown to match the item count, and each row is filled or hidden.
	/// </summary>
	private void UpdateInventory()
	{
		List<Item> list = new List<Item>(NrTSingleton<Inventory>.Instance.GetItems());
		list.Sort(new Comparison<Item>(this._sort_item));
		int childCount = this.grid_inventory.transform.childCount;
		if (childCount < list.Count)
		{
			UnityEngine.Object obj = Load_Non_Instantiate("Interface/Market_invenItem3", "UI Root (2D)", TsLoadRequest.LoadType.None);
			GameObject gameObject = obj as GameObject;
			int num = list.Count - childCount;
			for (int i = 0; i < num; i++)
			{
				NGUITools.AddChild(this.grid_inventory.gameObject, gameObject);
			}
		}
		for (int j = 0; j < list.Count; j++)
		{
			Transform child = this.grid_inventory.transform.GetChild(j);
			Item item = list[j];
			BaseTable.NrItemInfo nrItemInfo = NrTSingleton<BaseTable.TableItem>.Instance.Get(item.kind, item.level);
			// Items with a count below 1 and items of type HORSE keep their row but hide it, so
			// row indices still match list positions.
			if (item.num < 1 || nrItemInfo.ITEM_TYPE == "HORSE")
			{
				child.gameObject.SetActive(false);
			}
			else
			{
				child.gameObject.SetActive(true);
				UISprite uISprite = null;
				UIForm.BindControl<UISprite>(child, ref uISprite, "Sprite_body", 0);
				uISprite.spriteName = nrItemInfo.ITEM_IMAGE;
				UILabel uILabel = null;
				UIForm.BindControl<UILabel>(child, ref uILabel, "Quantity", 0);
				uILabel.text = item.num.ToString();
				UILabel uILabel2 = null;
				UIForm.BindControl<UILabel>(child, ref uILabel2, "Label_Level", 0);
				uILabel2.text = string.Format("Lv.{0}", item.level);
				uILabel2.gameObject.SetActive(nrItemInfo.SHOW_ITEM_LV > 0);
				UIButtonEx component = child.GetComponent<UIButtonEx>();
				UIForm.BindEvent(component, new EventDelegate.Callback(this.onclick_help));
				component.data = nrItemInfo;
			}
		}
		// Hides rows left from an earlier, longer list. childCount is the value before growth, so
		// nothing runs when rows were just added.
		for (int k = list.Count; k < childCount; k++)
		{
			Transform child2 = this.grid_inventory.transform.GetChild(k);
			child2.gameObject.SetActive(false);
		}
		this.scrl_inventory.ResetPosition();
		this.grid_inventory.Reposition();
	}

	/// <summary>
	/// Opens the detail dialog for the item attached to the clicked button: the material dialog for
	/// MATERIAL items and the general item dialog for any other type.
	/// </summary>
	private void onclick_help()
	{
		BaseTable.NrItemInfo nrItemInfo = (BaseTable.NrItemInfo)((UIButtonEx)UIButton.current).data;
		if (nrItemInfo.ITEM_TYPE == "MATERIAL")
		{
			ItemMaterialInfoDlg uIForm = UIFormManager.Instance.GetUIForm<ItemMaterialInfoDlg>(ItemMaterialInfoDlg.PREFNAME, "UI Root (2D)", TsLoadRequest.LoadType.None);
			uIForm.Open(nrItemInfo);
		}
		else
		{
			ItemMoreInfo uIForm2 = UIFormManager.Instance.GetUIForm<ItemMoreInfo>(ItemMoreInfo.PREFNAME, "UI Root (2D)", TsLoadRequest.LoadType.None);
			uIForm2.Open(nrItemInfo);
		}
	}

	/// <summary>
	/// Orders items by ascending SORT value from the item table; a negative result puts item1
	/// first.
	/// </summary>
	private int _sort_item(Item item1, Item item2)
	{
		BaseTable.NrItemInfo nrItemInfo = NrTSingleton<BaseTable.TableItem>.Instance.Get(item1.kind, item1.level);
		BaseTable.NrItemInfo nrItemInfo2 = NrTSingleton<BaseTable.TableItem>.Instance.Get(item2.kind, item2.level);
		return nrItemInfo.SORT - nrItemInfo2.SORT;
	}

	/// <summary>
	/// Selecting a good resets the quantity to 1 and shows its ingredients.
	/// </summary>
	private void OnClickMarketGood()
	{
		UIButtonEx component = UIButton.current.gameObject.GetComponent<UIButtonEx>();
		this.select_item = (BaseTable.NrItemInfo)component.data;
		this.select_item_num = 1;
		this.UpdateIngredients(this.grid_market_ingredient, this.select_item);
	}

	/// <summary>
	/// Builds the confirmation text with the item name and packs kind, quantity, market level and
	/// total cash cost into a comma-separated string. The message box hands that string back to
	/// on_buy_item_yes on confirmation.
	/// </summary>
	private void OnclickBuyCash()
	{
		if (this.select_item == null)
		{
			return;
		}
		int num = this.buy_cash_cost;
		string iTEM_NAME = this.select_item.ITEM_NAME;
		string text = NTextManager.Instance.GetText("System", "217", string.Empty);
		string text2 = string.Empty;
		NrTSingleton<CTextParser>.Instance.ReplaceParam(ref text2, new object[]
		{
			text,
			"ItemName",
			iTEM_NAME
		});
		string userData = string.Format("{0},{1},{2},{3}", new object[]
		{
			this.select_item.ITEM_KIND,
			this.select_item_num,
			this.market_level,
			num
		});
		string text3 = NTextManager.Instance.GetText("System", "218", string.Empty);
		NrTSingleton<MessageBox>.Instance.SetCashMessage(new ButtnEventDelegate(this.on_buy_item_yes), null, text3, text2, num, userData, false, 0f);
	}

	/// <summary>
	/// Parses the four fields in the same order OnclickBuyCash wrote them, for example
	/// "101,3,2,60", and passes them to tryToBuyItem.
	/// </summary>
	private void on_buy_item_yes(string userdata)
	{
		string[] array = userdata.Split(new char[]
		{
			','
		});
		int itemKind = int.Parse(array[0]);
		int itemGroupNum = int.Parse(array[1]);
		int num = int.Parse(array[2]);
		int num2 = int.Parse(array[3]);
		NrTSingleton<TerritoryWorker>.Instance.tryToBuyItem(itemKind, itemGroupNum, num, num2);
		AudioManager.Instance.PlaySFX(NrTSingleton<TSelectBuildingManager>.Instance.SelectObj.baseGO, "ETC/ui_sfx_jewel_use", true, AudioManager.ePlayType.OVERLAP);
	}

	/// <summary>
	/// Rejects the purchase when GetRice is below the gold cost or when it would exceed the daily
	/// make limit for this market level, and otherwise sends a buy request paid only in gold.
	/// </summary>
	private void OnClickBuyGold()
	{
		if (this.select_item == null)
		{
			return;
		}
		int num = this.buy_gold_cost;
		if (NrTSingleton<CTerritory>.Instance.GetRice() < num)
		{
			string text = NTextManager.Instance.GetText("Interface", "266", string.Empty);
			GlobalFunc.SetSystemMessage(text, GameDef.eSYSTEM_MESSAGE_TYPE.NONE, 0L);
			return;
		}
		int makeNum = NrTSingleton<TableMarketInfo>.Instance.GetMakeNum(this.market_level, this.select_item.ITEM_KIND);
		int item_make_count = NrTSingleton<ItemMake>.Instance.get_daily_item_make_count(this.select_item.ITEM_KIND);
		// Remaining daily allowance after this purchase, e.g. limit 5, 3 already made and 3
		// requested gives -1, which is rejected.
		int num2 = makeNum - item_make_count - this.select_item_num;
		if (num2 < 0)
		{
			string text2 = NTextManager.Instance.GetText("Interface", "1622", string.Empty);
			GlobalFunc.SetSystemMessage(text2, GameDef.eSYSTEM_MESSAGE_TYPE.NONE, 0L);
			return;
		}
		AudioManager.Instance.PlaySFX(NrTSingleton<TSelectBuildingManager>.Instance.SelectObj.baseGO, "ETC/ui_sfx_gold_use", true, AudioManager.ePlayType.OVERLAP);
		GS_ITEM_BUY_REQ gS_ITEM_BUY_REQ = new GS_ITEM_BUY_REQ();
		gS_ITEM_BUY_REQ.ItemKind = this.select_item.ITEM_KIND;
		gS_ITEM_BUY_REQ.ItemGroupNum = this.select_item_num;
		gS_ITEM_BUY_REQ.UseCash = 0;
		gS_ITEM_BUY_REQ.UseGold = num;
		gS_ITEM_BUY_REQ.MarketLevel = this.market_level;
		SendPacket.GetInstance().SendObject(ePACKET_ID.GS_ITEM_BUY_REQ, gS_ITEM_BUY_REQ);
	}

	/// <summary>
	/// Both this handler and OnClickChangeItem delegate to StartMakeItem after the same selection
	/// guard.
	/// </summary>
	private void OnClickStartMaking()
	{
		if (this.select_item == null || this.select_item_num < 1)
		{
			return;
		}
		this.StartMakeItem();
	}

	private void OnClickChangeItem()
	{
		if (this.select_item == null || this.select_item_num < 1)
		{
			return;
		}
		this.StartMakeItem();
	}

	/// <summary>
	/// The client checks that Cash is at least 10 before asking for a new order sheet; the result
	/// arrives through whatever handles that request.
	/// </summary>
	private void OnClickReset()
	{
		if (NrTSingleton<CUser>.Instance.Cash < 10)
		{
			string text = NTextManager.Instance.GetText("Interface", "1620", string.Empty);
			GlobalFunc.SetSystemMessage(text, GameDef.eSYSTEM_MESSAGE_TYPE.NONE, 0L);
			return;
		}
		AudioManager.Instance.PlaySFX(NrTSingleton<TSelectBuildingManager>.Instance.SelectObj.baseGO, "ETC/ui_sfx_jewel_use", true, AudioManager.ePlayType.OVERLAP);
		GlobalFunc.send_item_order_sheet(false);
	}

	/// <summary>
	/// Asks ItemMake whether the chosen item and quantity can be made, ignoring its three detail
	/// flags, and shows a generic message on failure. On success it sends the make request and
	/// clears the selection.
	/// </summary>
	private void StartMakeItem()
	{
		if (this.select_item == null || this.select_item_num < 1)
		{
			return;
		}
		bool flag;
		bool flag2;
		bool flag3;
		if (!NrTSingleton<ItemMake>.Instance.CanMakeItem(this.select_item.ITEM_KIND, this.select_item.ITEM_LV, this.select_item_num, out flag, out flag2, out flag3))
		{
			string text = NTextManager.Instance.GetText("Interface", "1621", string.Empty);
			GlobalFunc.SetSystemMessage(text, GameDef.eSYSTEM_MESSAGE_TYPE.NONE, 0L);
			return;
		}
		AudioManager.Instance.PlaySFX(NrTSingleton<TSelectBuildingManager>.Instance.SelectObj.baseGO, "ETC/ui_sfx_exchangs_button", true, AudioManager.ePlayType.OVERLAP);
		GS_ITEM_MAKE_REQ gS_ITEM_MAKE_REQ = new GS_ITEM_MAKE_REQ();
		gS_ITEM_MAKE_REQ.Make_ItemKind = this.select_item.ITEM_KIND;
		gS_ITEM_MAKE_REQ.Make_ItemLevel = this.select_item.ITEM_LV;
		gS_ITEM_MAKE_REQ.Make_ItemGroupNum = this.select_item_num;
		gS_ITEM_MAKE_REQ.isSecret = false;
		gS_ITEM_MAKE_REQ.isFree = false;
		SendPacket.GetInstance().SendObject(ePACKET_ID.GS_ITEM_MAKE_REQ, gS_ITEM_MAKE_REQ);
		this.select_item = null;
	}

	/// <summary>
	/// Switches tabs. When more than 5 seconds have passed since the last voice line, it plays a
	/// voice for the market or pharmacy tab. It then clears the selection, hides the ingredient
	/// grid, activates only the matching panel and unselects all goods rows.
	/// </summary>
	private void EnterShop(MarketDlg.shop val)
	{
		if (Math.Abs(this.delay_sound - Time.realtimeSinceStartup) > 5f)
		{
			this.delay_sound = Time.realtimeSinceStartup;
			// Integer Random.Range excludes its upper bound, so this yields 1 and the clip name
			// ends in 01.
			int min = UnityEngine.Random.Range(1, 2);
			switch (val)
			{
			case MarketDlg.shop.market:
				AudioManager.Instance.PlaySFX(NrTSingleton<TSelectBuildingManager>.Instance.SelectObj.baseGO, string.Format("BUILDING/market_npc_woman_vox_0{0}", min), true, AudioManager.ePlayType.OVERLAP);
				break;
			case MarketDlg.shop.pharmacy:
				AudioManager.Instance.PlaySFX(NrTSingleton<TSelectBuildingManager>.Instance.SelectObj.baseGO, string.Format("BUILDING/market_npc_man_vox_0{0}", min), true, AudioManager.ePlayType.OVERLAP);
				break;
			}
		}
		this.select_item_num = 1;
		this.select_item = null;
		this.grid_market_ingredient.gameObject.SetActive(false);
		using (Dictionary<MarketDlg.shop, GameObject>.Enumerator enumerator = this.shops.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				KeyValuePair<MarketDlg.shop, GameObject> current = enumerator.Current;
				if (current.Key == val)
				{
					current.Value.SetActive(true);
				}
				else
				{
					current.Value.SetActive(false);
				}
			}
		}
		this.InitToggle();
	}

	/// <summary>
	/// Quantity changes apply only with a selection, and the ingredient counts are redrawn for the
	/// new multiplier.
	/// </summary>
	private void OnClickPlus_MarketItem()
	{
		if (this.select_item == null)
		{
			return;
		}
		this.select_item_num++;
		this.UpdateIngredients(this.grid_market_ingredient, this.select_item);
	}

	private void OnClickMinus_MarketItem()
	{
		if (this.select_item == null)
		{
			return;
		}
		this.select_item_num--;
		this.UpdateIngredients(this.grid_market_ingredient, this.select_item);
	}

	private void OnClickMarket()
	{
		this.EnterShop(MarketDlg.shop.market);
	}

	private void OnClickPharmacy()
	{
		this.EnterShop(MarketDlg.shop.pharmacy);
	}

	/// <summary>
	/// The inventory is rebuilt on every switch to this tab, so counts reflect the latest inventory
	/// contents.
	/// </summary>
	private void OnClickInventory()
	{
		this.EnterShop(MarketDlg.shop.inventory);
		this.UpdateInventory();
	}

	/// <summary>
	/// Opens the window straight onto the inventory tab. Unlike Open, it does not rebuild the goods
	/// rows, refresh the countdown or play the enter sound.
	/// </summary>
	public void ShowInventoryTap()
	{
		base.Open();
		this.select_item_num = 1;
		this.select_item = null;
		this.market_level = NrTSingleton<TSelectBuildingManager>.Instance.SelectObj.level;
		this.label_level.text = string.Format("Lv. {0}", this.market_level);
		this.grid_market_ingredient.gameObject.SetActive(false);
		this.toggle_inventory.value = true;
		this.EnterShop(MarketDlg.shop.inventory);
		this.UpdateInventory();
	}
}
