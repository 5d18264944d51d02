/*
 * Drives the crafting panel. MakeUI reloads its three grid prefabs and stores widgets for the
 * craft buttons, the owned item list, the wait queue's cancel buttons and the bottom bar.
 * UpdateUI, called by Open, refreshes owned items, the queue and the craft buttons from the
 * Inventory, ItemMake and item table singletons. Update is meant to be called repeatedly: it does
 * nothing while the panel is inactive, redraws the queue on every call so timers advance, and
 * redraws items and craft buttons only after on_changed_inventory_item has set the dirty flag.
 * Item kinds travel through each button's data field and are cast back to int when read.
 */
using System.Collections.Generic;
using BaseTable;
using UnityEngine;

public class ItemCraftDlg : NrTSingleton<ItemCraftDlg>
{
    private UIPanel panel;

    private UIGrid grid_cancelbutton;
    private UIGrid grid_itemlist;

    private UILabel lb_emtpy;

    /// <summary>
    /// Dirty flag. on_changed_inventory_item sets it, and Update clears it after redrawing items
    /// and craft buttons. Open also clears it, since UpdateUI has just redrawn them.
    /// </summary>
    private bool update_myitem = false;

    /// <summary>
    /// The three lists are filled only by MakeUI, in grid child order, and the update methods index
    /// them directly.
    /// </summary>
    private List<MyItem> myitems = new List<MyItem>();

    private List<MakeItemButton> makeitem_buttons = new List<MakeItemButton>();

    private List<CancelButton> cancel_buttons = new List<CancelButton>();

    private CancelAreaBack cancelareaback = new CancelAreaBack();

    private ItemCraftDlg()
    {
    }

    public bool Initialize()
    {
       MakeUI();
       return true;
    }

    private void MakeUI()
    {
        // The three grids are unloaded and loaded again so each Initialize starts from fresh
        // prefab children. The lists are cleared for the same reason; otherwise a second call
        // would append duplicate entries.
        NrTSingleton<PrefabControlSettings>.Instance.UnLoad("ItemStorage_Craft", "CancelButtonGrid");
        NrTSingleton<PrefabControlSettings>.Instance.UnLoad("ItemStorage_Craft", "MakeItemGrid");
        NrTSingleton<PrefabControlSettings>.Instance.UnLoad("ItemStorage_Craft", "ItemListGrid");

        NrTSingleton<PrefabControlSettings>.Instance.Load("ItemStorage_Craft", "CancelButtonGrid", null, true);
        NrTSingleton<PrefabControlSettings>.Instance.Load("ItemStorage_Craft", "MakeItemGrid", null, true);
        NrTSingleton<PrefabControlSettings>.Instance.Load("ItemStorage_Craft", "ItemListGrid", null, true);
        makeitem_buttons.Clear();
        myitems.Clear();
        cancel_buttons.Clear();

        panel = UITool.GetPanel("ItemStorage_Craft");
        lb_emtpy = UITool.GetControl<UILabel>(panel.gameObject, "Label_Empty");

        Transform makeitem_dragpanel = null;
        makeitem_dragpanel = NkUtil.GetChildNoRecursive(panel.transform, "MakeItemDragPanel");
        Transform makeitem_dragpanel_grid = NkUtil.GetChildNoRecursive(makeitem_dragpanel, "MakeItemGrid");
        for (int i = 0; i < makeitem_dragpanel_grid.childCount; ++i)
        {
            Transform child = makeitem_dragpanel_grid.GetChild(i);
            UIButtonEx button = child.GetComponent<UIButtonEx>();
            // Only children whose button carries data become craft buttons; that data is the item
            // kind later read by GetItemKind.
            if (null == button.data)
            {
                continue;
            }

            MakeItemButton info = new MakeItemButton();
            info.button = button;
            info.lb_name = UITool.GetControl<UILabel>(child.gameObject, "Label_Name");
            info.spr_item = UITool.GetControl<UISprite>(child.gameObject, "Sprite_item");
            info.spr_resource1 = UITool.GetControl<UISprite>(child.gameObject, "Sprite_Resource1");
            info.spr_resource2 = UITool.GetControl<UISprite>(child.gameObject, "Sprite_Resource2");
            info.lb_costresource1 = UITool.GetControl<UILabel>(child.gameObject, "Label_CostResource1");
            info.lb_costresource2 = UITool.GetControl<UILabel>(child.gameObject, "Label_CostResource2");
            info.lb_requirelevel = UITool.GetControl<UILabel>(child.gameObject, "Label_RequireLevel");
            info.spr_requirelevel = UITool.GetControl<UISprite>(child.gameObject, "Sprite_RequireLevel");

            makeitem_buttons.Add(info);
        }


        for (int i = 0; i < makeitem_buttons.Count; ++i)
        {
            MakeItemButton info = makeitem_buttons[i];
            int kind = info.GetItemKind();
            // Name, icon and resource icons use the level 1 table row and are set once here; costs
            // come later from the current level in UpdateMakeItemButton.
            BaseTable.NrItemInfo item = NrTSingleton<BaseTable.TableItem>.Instance.Get(kind, 1);

            info.lb_name.text = string.Format("{0}", item.ITEM_NAME);
            info.spr_item.spriteName = item.ITEM_IMAGE;

            List<NrRecipeItemInfo> recipe = item.Recipe;

            info.spr_resource1.gameObject.SetActive(false);
            info.lb_costresource1.gameObject.SetActive(false);

            info.spr_resource2.gameObject.SetActive(false);
            info.lb_costresource2.gameObject.SetActive(false);

            // Only the first two recipe lines have widgets. A one-line recipe hides the second
            // resource, an empty one hides both, and lines past two are not shown.
            if (recipe.Count >= 1)
            {
                info.spr_resource1.gameObject.SetActive(true);
                info.lb_costresource1.gameObject.SetActive(true);

                NrItemInfo item1 = NrTSingleton<BaseTable.TableItem>.Instance.Get(recipe[0].ItemKind, 1);
                info.spr_resource1.spriteName = item1.ITEM_IMAGE;
            }
            if (recipe.Count >= 2)
            {
                info.spr_resource2.gameObject.SetActive(true);
                info.lb_costresource2.gameObject.SetActive(true);

                NrItemInfo item2 = NrTSingleton<BaseTable.TableItem>.Instance.Get(recipe[1].ItemKind, 1);
                info.spr_resource2.spriteName = item2.ITEM_IMAGE;
            }
        }

        Transform dragpanel = null;
        dragpanel = NkUtil.GetChildNoRecursive(panel.transform, "DragPanel");
        grid_itemlist = UITool.GetControl<UIGrid>(dragpanel.gameObject, "ItemListGrid");
        for (int i = 1; i < grid_itemlist.transform.childCount; ++i) // 첫 트렌스폼은 스프라이트고 초기화할 트렌스폼이 아님
        {
            Transform child = grid_itemlist.transform.GetChild(i);
            MyItem info = new MyItem();
            info.transform = child;
            info.lb_count = UITool.GetControl<UILabel>(child.gameObject, "Label_count");
            info.spr_item = UITool.GetControl<UISlicedSprite>(child.gameObject, "SlicedSprite (Imsi_Swordman)");

            myitems.Add(info);
        }

        // 취소 리스트는 여러개가 있을 수 있으니, 스크롤뷰가 필요
        Transform cancelbutton = null;
        cancelbutton = NkUtil.GetChildNoRecursive(panel.transform, "CancelButton");
        Transform cancelbutton_grid = NkUtil.GetChildNoRecursive(cancelbutton, "CancelButtonGrid");
        grid_cancelbutton = cancelbutton_grid.GetComponent<UIGrid>();
        for (int i = 1; i < cancelbutton_grid.childCount;++i)// 첫 트렌스폼은 스프라이트고 초기화할 트렌스폼이 아님
        {
            Transform child = cancelbutton_grid.GetChild(i);


            CancelButton info = new CancelButton();
            info.transform = child;
            info.button = child.GetComponent<UIButtonEx>();
            info.lb_count = UITool.GetControl<UILabel>(child.gameObject, "Label_count");
            info.lb_time = UITool.GetControl<UILabel>(child.gameObject, "Label_time");
            info.spr_item = UITool.GetControl<UISprite>(child.gameObject, "Sprite_item");
            info.sld_timegauge = UITool.GetControl<UISlider>(child.gameObject, "timegauge");

            cancel_buttons.Add(info);
        }
        
        // 최하단 취소 및 완료대 시간
        Transform backbar = NkUtil.GetChildNoRecursive(panel.transform, "CancleAreaBack");
        cancelareaback.transform = backbar;
        cancelareaback.lb_remaintime = UITool.GetControl<UILabel>(backbar.gameObject, "LabelRemainTime");
        cancelareaback.lb_button_cash_cost = UITool.GetControl<UILabel>(backbar.gameObject, "Label_cost");
    }

    /// <summary>
    /// Sets each craft button's cost labels and enabled state from ItemMake.CanMakeItem at the
    /// player's current level for that kind, so costs can differ from the level 1 icons set in
    /// MakeUI.
    /// </summary>
    public void UpdateMakeItemButton()
    {
        for (int i = 0; i < makeitem_buttons.Count;++i )
        {
            MakeItemButton info = makeitem_buttons[i];
            int kind = info.GetItemKind();

            int level = NrTSingleton<Inventory>.Instance.GetItemLevel(kind);

            NrItemInfo item = NrTSingleton<BaseTable.TableItem>.Instance.Get(kind, level);

            List<NrRecipeItemInfo> recipe = item.Recipe;

            bool lack_resource1 = false;
            bool lack_resource2 = false;
            bool enough = false;
            if (NrTSingleton<ItemMake>.Instance.CanMakeItem(kind, level, 1, out lack_resource1, out lack_resource2, out enough))
            {
                info.lb_requirelevel.gameObject.SetActive(false);
                info.spr_requirelevel.gameObject.SetActive(false);

                info.lb_costresource1.text = string.Format("{0:N0}", recipe[0].ItemNum);
                info.lb_costresource2.text = string.Format("{0:N0}", recipe[1].ItemNum);

                info.button.isEnabled = true;
            }
            else
            {
                // A button is disabled only when a resource is flagged as lacking. If CanMakeItem
                // refuses with neither flag set, the costs are drawn normally and the button stays
                // enabled.
                bool bDefault = true;
                info.lb_requirelevel.gameObject.SetActive(false);
                info.spr_requirelevel.gameObject.SetActive(false);

                if (lack_resource1)
                {
                    // The cost text gets an NGUI color tag prefix so a lacking resource stands
                    // out.
                    info.lb_costresource1.text = string.Format("[ff0000]{0:N0}", recipe[0].ItemNum);
                    bDefault = false;
                }
                else
                {
                    info.lb_costresource1.text = string.Format("{0:N0}", recipe[0].ItemNum);
                }

                if (lack_resource2)
                {
                    info.lb_costresource2.text = string.Format("[ff0000]{0:N0}", recipe[1].ItemNum);
                    bDefault = false;
                }
                else
                {
                    info.lb_costresource2.text = string.Format("{0:N0}", recipe[1].ItemNum);
                }
                info.button.isEnabled = bDefault;
            }
        }
    }

    /// <summary>
    /// Comparison for List.Sort by the table's SORT value at level 1. For example, SORT 3 against 7
    /// returns -4, so the first item goes first.
    /// </summary>
    private int _sort_item(Item item1, Item item2)
    {
        NrItemInfo item_info1 = NrTSingleton<BaseTable.TableItem>.Instance.Get(item1.kind, 1);
        NrItemInfo item_info2 = NrTSingleton<BaseTable.TableItem>.Instance.Get(item2.kind, 1);

        return item_info1.SORT - item_info2.SORT;
    }

    /// <summary>
    /// Lists the player's items in the table's order, one a slot; empty stacks and slots past the
    /// list are hidden.
    /// </summary>
    public void UpdateMyItem()
    {
        // A copy is sorted, so the inventory's own list keeps its order.
        List<Item> items = new List<Item>(NrTSingleton<Inventory>.Instance.GetItems());
        items.Sort(_sort_item);
        for (int i = 0; i < myitems.Count; ++i)
        {
            MyItem info = myitems[i];
            // Slot i always shows items[i], so a stack with a count below 1 hides its slot rather
            // than moving later items up.
            if (i >= items.Count || items[i].num < 1)
            {
                info.transform.gameObject.SetActive(false);
                continue;
            }

            NrItemInfo item = NrTSingleton<BaseTable.TableItem>.Instance.Get(items[i].kind, items[i].level);
            info.transform.gameObject.SetActive(true);
            info.lb_count.text = string.Format("{0:N0}", items[i].num);
            info.spr_item.spriteName = item.ITEM_IMAGE;
        }
        // Asks the grid to lay out its children again after slots were shown or hidden.
        grid_itemlist.repositionNow = true;
    }

    /// <summary>
    /// Shows one cancel button per queued entry, in queue order; entries past the number of buttons
    /// are not drawn.
    /// </summary>
    private void UpdateCancelButton()
    {
        CItemWaitQue itemwaitque = NrTSingleton<ItemMake>.Instance.GetItemWaitQue();
        List<CItemWaitQue.ObjWait> waitQue = itemwaitque.waitQue;

        int button_index = 0;
        for(int i = 0; i < waitQue.Count;++i)
        {
            CancelButton info = cancel_buttons[button_index];
            info.transform.gameObject.SetActive(true);
            CItemWaitQue.ObjWait wait = waitQue[i];
            int level = NrTSingleton<Inventory>.Instance.GetItemLevel(wait.Kind);
            NrItemInfo item = NrTSingleton<BaseTable.TableItem>.Instance.Get(wait.Kind, level);
            // The queued kind is stored in the button's data for the cast in the timer loop below.
            info.button.data = wait.Kind;
            info.lb_count.text = string.Format("{0}", wait.WaitCount);
            info.spr_item.spriteName = item.ITEM_IMAGE;
            ++button_index;
            if (button_index >= cancel_buttons.Count)
            {
                break;
            }
        }

        float progress = 0.0f;
        int kind = 0;
        long remain_time = 0;
        // GetWorkInfo reports the kind in progress, its progress and its remaining time through
        // the ref arguments; only buttons of that kind show a timer and gauge.
        NrTSingleton<ItemMake>.Instance.GetWorkInfo(ref progress, ref kind, ref remain_time);
        for(int i = 0; i < button_index; ++i)
        {
            CancelButton cbtn = cancel_buttons[i];
            // Each shown button's data is cast to int. Only buttons filled from the queue above
            // are visited, so each carries an item kind in its data.
            int btn_kind = (int)cbtn.button.data;
            if (kind == btn_kind)
            {
                cbtn.lb_time.gameObject.SetActive(true);
                cbtn.sld_timegauge.gameObject.SetActive(true);
                // Shows minutes and seconds without padding, so 125 becomes 2:5.
                cbtn.lb_time.text = string.Format("{0}:{1}", remain_time / 60, remain_time % 60);
                cbtn.sld_timegauge.value = (float)progress;
            }
            else
            {
                cbtn.lb_time.gameObject.SetActive(false);
                cbtn.sld_timegauge.gameObject.SetActive(false);
            }
        }
        
        // Continues from the first unused button and hides the rest, so buttons left over from a
        // longer queue disappear.
        for (; button_index < cancel_buttons.Count; ++button_index)
        {
            CancelButton cbtn = cancel_buttons[button_index];
            cbtn.transform.gameObject.SetActive(false);
        }

        // An empty queue hides the bottom bar and shows the empty label instead.
        if (waitQue.Count == 0)
        {
            cancelareaback.transform.gameObject.SetActive(false);
            lb_emtpy.gameObject.SetActive(true);
        }
        else
        {
            cancelareaback.transform.gameObject.SetActive(true);
            lb_emtpy.gameObject.SetActive(false);
            // The bar shows the total remaining work time, and the cash cost that
            // GlobalFunc.GetCostZemFromBuild derives from that same time.
            string str_remain_time = PublicMethod.ConvertTimeShortString((int)NrTSingleton<ItemMake>.Instance.GetWorkRemainTime(), true);
            cancelareaback.lb_remaintime.text = GlobalFunc.Get_TextMsg("system", 82, "param", str_remain_time);
            int cost = GlobalFunc.GetCostZemFromBuild(NrTSingleton<ItemMake>.Instance.GetWorkRemainTime(), false);
            cancelareaback.lb_button_cash_cost.text = string.Format("{0:N0}", cost);
        }

        grid_cancelbutton.repositionNow = true;
    }

    public void Open(CTerritoryBuilding building)
    {
        // Opens the panel by name and redraws all three areas at once.
        UITool.OpenPanel("ItemStorage_Craft");
        UpdateUI();

        update_myitem = false;
    }
    public void UpdateUI()
    {
        UpdateMyItem();
        UpdateCancelButton();
        UpdateMakeItemButton();
    }

    public void Update()
    {
        // Returns at once while the panel or any parent is inactive, so a hidden panel does no
        // table lookups.
        if(false == panel.gameObject.activeInHierarchy)
        {
            return;
        }
        if(update_myitem)
        {
            UpdateMakeItemButton();
            UpdateMyItem();
            update_myitem = false;
        }
        
        // The queue is redrawn on every call so countdowns and gauges move.
        UpdateCancelButton();
    }

    /// <summary>
    /// Only marks the item views as stale. The redraw waits for the next Update with the panel
    /// active, so several changes before that Update cost one redraw.
    /// </summary>
    public void on_changed_inventory_item()
    {
        update_myitem = true;
    }

    /// <summary>
    /// Widgets for one slot of the owned item grid.
    /// </summary>
    private class MyItem
    {
        public Transform transform;
        public UILabel lb_count;
        public UISlicedSprite spr_item;
    }

    private class MakeItemButton
    {
        public UIButtonEx button;
        public UILabel lb_name;
        public UISprite spr_item;
        public UISprite spr_resource1;
        public UISprite spr_resource2;
        public UILabel lb_costresource1;
        public UILabel lb_costresource2;
        public UILabel lb_requirelevel;
        public UISprite spr_requirelevel;

        /// <summary>
        /// Unboxes the kind stored in the button's data; MakeUI keeps only buttons whose data is
        /// set.
        /// </summary>
        public int GetItemKind()
        {
            return (int)button.data;
        }
    }

    /// <summary>
    /// Widgets for one queued entry; its button's data holds the queued item kind.
    /// </summary>
    private class CancelButton
    {
        public Transform transform;
        public UIButtonEx button;
        public UILabel lb_count;
        public UILabel lb_time;
        public UISprite spr_item;
        public UISlider sld_timegauge;
    }

    /// <summary>
    /// Widgets of the bottom bar that shows the queue's total remaining time and cash cost.
    /// </summary>
    private class CancelAreaBack
    {
        public Transform transform;
        public UILabel lb_remaintime;
        public UILabel lb_button_cash_cost;
    }
}
