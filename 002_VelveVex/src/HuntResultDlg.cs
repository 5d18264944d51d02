/*
 * Shows the outcome of a hunt. Callers fill a kind-to-count reward map with reward_list_clear and
 * add_reward_item; update_reward then builds or reuses one grid child per entry. Open(bool)
 * toggles the win or fail labels and plays the matching sound. After the rewards are drawn,
 * update_make_possible_items looks in the market order sheet for recipes that use a rewarded item
 * kind and can be made now, and shows one of them at random. Open and update_reward both set the
 * grid and no-reward visibility, so whichever runs later decides; both buttons close this form
 * together with the HunterDlg form.
 */
using System.Collections.Generic;
using ValtaNix;
using System.Linq;
using BaseTable;
using UnityEngine;

public class HuntResultDlg : UIForm
{
    /// <summary>
    /// Prefab name under which this form is loaded and looked up.
    /// </summary>
    public static string PrefabName = "HuntResult3";
    // success
    private GameObject gameobj_success;
    private GameObject gameobj_sprite_glow;
    // fail
    private GameObject gameobj_fail;
    // reward
    private GameObject gameobj_label_noreward;
    private GameObject gameobj_label_reward;
	private GameObject gameobj_sprite_reward_glow;
	private UIGrid grid_reward;
    //하고 싶은 것들
    private GameObject gameobj_make_possible_item;
    private GameObject gameobj_label_nochange;
    private UISprite sprite_make_item;
    private UILabel label_make_item_level;
    private UILabel label_make_item_name;

    /// <summary>
    /// Item kind mapped to count; filled by add_reward_item and read by update_reward and
    /// update_make_possible_items.
    /// </summary>
    Dictionary<int, int> reward_list = new Dictionary<int, int>();

    public override void BindUIControls()
    {
        // Children are found without recursion, so each named object must sit directly under the
        // given parent.
        var win = NkUtil.GetChildNoRecursive(UIObject.transform, "Win");
		this.gameobj_success = NkUtil.GetChildNoRecursive(win, "Label_Success").gameObject;
        this.gameobj_sprite_glow = NkUtil.GetChildNoRecursive(win, "Sprite_Glow").gameObject;
		this.gameobj_fail = NkUtil.GetChildNoRecursive(win, "Label_Fail").gameObject;

		var reward = NkUtil.GetChildNoRecursive(this.UIObject.transform, "Reward");
		this.gameobj_sprite_reward_glow = NkUtil.GetChildNoRecursive(reward, "Sprite_RewardGlow").gameObject;
		this.gameobj_label_noreward = NkUtil.GetChildNoRecursive(reward, "Label_NoReward").gameObject;
		this.gameobj_label_reward = NkUtil.GetChildNoRecursive(reward, "Label_RewardItem").gameObject;
        UIForm.BindControl<UIGrid>(UIObject.transform, ref this.grid_reward, "RewardGrid");

        var response = NkUtil.GetChildNoRecursive(UIObject.transform, "MakePossible");
		gameobj_label_nochange = NkUtil.GetChildNoRecursive(response, "Label_NoChange").gameObject;
		gameobj_make_possible_item = NkUtil.GetChildNoRecursive(this.UIObject.transform, "MakePossibleItem").gameObject;
        UIForm.BindControl<UISprite>(this.gameobj_make_possible_item.transform, ref this.sprite_make_item, "Sprite_Body");
        UIForm.BindControl<UILabel>(this.gameobj_make_possible_item.transform, ref this.label_make_item_level, "Label_Level");
        UIForm.BindControl<UILabel>(this.gameobj_make_possible_item.transform, ref this.label_make_item_name, "Label_Guide");

        // The button is kept only as a local, since after binding only its click handler matters.
        UIButtonEx button_goto_market = null;
        UIForm.BindControl<UIButtonEx>(gameobj_make_possible_item.transform, ref button_goto_market, "Button_GotoMarket");
        UIForm.BindEvent(button_goto_market, new EventDelegate.Callback(onclick_goto_market));

        // ButtonOk
        UIButtonEx button_ok = null;
        UIForm.BindControl<UIButtonEx>(UIObject.transform, ref button_ok, "Button_Ok");
        UIForm.BindEvent(button_ok, new EventDelegate.Callback(this.onclick_ok));
    }

    /// <summary>
    /// Both buttons are already bound in BindUIControls, so nothing is left to do here.
    /// </summary>
    public override void BindUIEvents()
    {

    }

    public override void Init()
    {
    }

    /// <summary>
    /// The base Open runs first; visibility is then set from the result.
    /// </summary>
    public void Open(bool iswin)
    {
        this.Open();

        this.grid_reward.gameObject.SetActive(iswin);
        this.gameobj_label_noreward.SetActive(!iswin);

		gameobj_success.SetActive(iswin);
        gameobj_sprite_glow.SetActive(iswin);

		gameobj_fail.SetActive(!iswin);

        AudioManager.Instance.PlayUI(this.UIObject, iswin ? "etc/ui_sfx_hunt_win" : "etc/ui_sfx_hunt_lose", AudioManager.ePlayType.FORCE);
        // A win with an empty reward map still shows the no-reward label instead of an empty grid.
        if (iswin && this.reward_list.Count <= 0)
        {
            this.grid_reward.gameObject.SetActive(false);
            this.gameobj_label_noreward.SetActive(true);
        }
    }

    public void reward_list_clear()
    {
        this.reward_list.Clear();
    }

    public void add_reward_item(int _kind, int _count)
    {
        // A repeated kind replaces the earlier count rather than adding to it, e.g. adding kind 5
        // with 2 and then with 3 leaves 3.
        if (reward_list.ContainsKey(_kind))
        {
            reward_list[_kind] = _count;
        }
        else
        {
            reward_list.Add(_kind, _count);
        }
    }

    public void update_reward()
    {
        int child_count = this.grid_reward.transform.childCount;
        // Only missing children are created, e.g. with 2 children and 4 rewards, two HuntReward
        // prefabs are added; existing children are reused.
        for (int i = child_count; i < this.reward_list.Count; i++)
        {
            var obj = Load_Non_Instantiate("Interface/HuntReward", "UI Root (2D)");
            var prefab = obj as GameObject;
            NGUITools.AddChild(this.grid_reward.gameObject, prefab);
        }

        var item_num = this.reward_list.Count;
        this.gameobj_label_reward.SetActive(item_num > 0);
        this.gameobj_sprite_reward_glow.SetActive(item_num > 0);
        this.gameobj_label_noreward.SetActive(item_num <= 0);
        this.grid_reward.gameObject.SetActive(item_num > 0);

        int i2 = 0;
        // The i2-th child shows the i2-th map entry; its count label and body sprite are found by
        // name on every call.
        foreach (var it in this.reward_list)
        {
            var child = this.grid_reward.transform.GetChild(i2);
            if ((UnityEngine.Object)child == (UnityEngine.Object)null) {
                continue;
			}
            child.gameObject.SetActive(true);

            int item_kind = it.Key;
            int item_count = it.Value;
            BaseTable.NrItemInfo item_info = NrTSingleton<BaseTable.TableItem>.Instance.Get(item_kind);
            UILabel label_num = null;
            UIForm.BindControl<UILabel>(child, ref label_num, "Label_RewardNum");
            label_num.text = item_count.ToString();

            UISprite sprite = null;
            UIForm.BindControl<UISprite>(child, ref sprite, "Sprite_Body");
            sprite.spriteName = item_info.ITEM_IMAGE;

            i2++;
        }

        // Children left over from an earlier, longer list are hidden, e.g. with 4 children and 2
        // rewards, children 2 and 3 are turned off.
        for (int i = item_num; i < this.grid_reward.transform.childCount; i++)
        {
            var child = this.grid_reward.transform.GetChild(i);
            child.gameObject.SetActive(false);
        }

        // Lays the grid out again after children were added or toggled.
        this.grid_reward.Reposition();

        //다 만들 수 있는 장비가 있는지 표시
        update_make_possible_items();
    }

    private void update_make_possible_items()
    {
        // When building 48 exists and is EXTENDING, no suggestion is shown and the no-change label
        // appears instead.
        var building_own_unit = NrTSingleton<CTerritory>.Instance.GetBuilding(48);
        if (building_own_unit != null && building_own_unit.status == CTerritoryBuilding.Status.EXTENDING)
        {
            gameobj_make_possible_item.SetActive(false);
            gameobj_label_nochange.SetActive(true);
            return;
        }

        List<ItemRecipe> can_make_items_order = new List<ItemRecipe>();

        foreach (var it in reward_list)
        {
            int item_kind = it.Key;

            List<ItemRecipe> item_orders = NrTSingleton<ItemMake>.Instance.market_order_sheet;
            for (int i = 0; i < item_orders.Count; i++)
            {
                ItemRecipe order = item_orders[i];

                // Each order has three recipe slots to check. A rewarded kind that matches several
                // slots, or several rewards that match one order, add that order more than once,
                // which makes it more likely to be picked below.
                for (int j = 0; j < 3; j++)
                {
                    bool isSet, isMoney, isRefurb;
                    if (item_kind == order.recipe_kind[j] && NrTSingleton<ItemMake>.Instance.CanMakeItem(order.item_kind, order.item_level, 1, out isSet, out isMoney, out isRefurb))
                    {
                        can_make_items_order.Add(order);
                    }
                }
            }
        }

        //리스트중에 아무거나 선정
        gameobj_make_possible_item.SetActive(can_make_items_order.Count > 0);
        gameobj_label_nochange.SetActive(can_make_items_order.Count <= 0);

        if (can_make_items_order.Count <= 0) return;

        // Range with int arguments excludes its upper bound, so the index always falls inside the
        // list.
        int rand = UnityEngine.Random.Range(0, can_make_items_order.Count);

        BaseTable.NrItemInfo item_info = NrTSingleton<BaseTable.TableItem>.Instance.Get(can_make_items_order[rand].item_kind, can_make_items_order[rand].item_level);
        // If the item row is missing, the suggestion panel stays visible with its earlier sprite
        // and text.
        if (item_info == null)
            return;

        sprite_make_item.spriteName = item_info.ITEM_IMAGE;
        label_make_item_level.text = string.Format("Lv.{0}", item_info.ITEM_LV);
        // The level label is hidden unless SHOW_ITEM_LV is positive.
        label_make_item_level.gameObject.SetActive(item_info.SHOW_ITEM_LV > 0);
        label_make_item_name.text = item_info.ITEM_NAME;
    }

    public void onclick_ok()
    {
        // Closes this result and the hunter dialog together.
        this.Close();

        var hunter_dlg = UIFormManager.Instance.GetUIForm<HunterDlg>(HunterDlg.PrefabName);
        hunter_dlg.Close();
    }

    public void onclick_goto_market()
    {
        var market_building = NrTSingleton<CTerritory>.Instance.GetBuilding(48);
        // If building 48 is not found, nothing closes and the market does not open.
        if (market_building == null)
            return;

        var hunter_dlg = UIFormManager.Instance.GetUIForm<HunterDlg>(HunterDlg.PrefabName);
        hunter_dlg.Close();
        this.Close();

        // The building is selected before the market dialog is opened.
        market_building.buildingObj.Select(true);
        UIFormManager.Instance.GetUIForm<MarketDlg>(MarketDlg.PREFNAME).Open();
    }
}
