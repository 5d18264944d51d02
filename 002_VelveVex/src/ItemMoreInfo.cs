/*
 * Two item detail dialogs built on UIForm. Both bind their widgets by child name in BindUIControls
 * and wire the close and OK buttons to Close. On Open with a non-null item, both show its icon,
 * name and tip, plus a level label that appears only when SHOW_ITEM_LV is positive.
 * ItemMaterialInfoDlg also lists the items whose recipes use the chosen kind, growing its grid
 * from a prefab as needed and hiding surplus entries. A null item returns before Open is called,
 * so the dialog is not opened.
 */
using System;
using System.Collections.Generic;
using BaseTable;
using UnityEngine;

// 아이템 재료 설명창에서 사용되는 UIFrom
public class ItemMaterialInfoDlg : UIForm
{
    public static string PREFNAME = "Item_Material_MoreInfo";

    private UISprite sprite_item;
    private UILabel label_level;
    private UILabel label_name;
    private UILabel label_tip;
    private UIScrollView scroll_make_possible;
    private UIGrid grid_make_possible;
    /// <summary>
    /// Set by Open and read by update_make_possible_items; it is stored even when null.
    /// </summary>
    private NrItemInfo select_item;

    public override void BindUIControls()
    {
        Transform win = NkUtil.GetChildNoRecursive(UIObject.transform, "Win");

        UIButtonEx close = null;
        BindControl(win, ref close, "CloseButton", 0);
        BindEvent(close, new EventDelegate.Callback(Close));

        Transform item = NkUtil.GetChildNoRecursive(UIObject.transform, "MoreInfoItem");
        BindControl(item, ref this.sprite_item, "Sprite_Item", 0);
        BindControl(item, ref label_level, "Label_Level", 0);
        BindControl(item, ref label_name, "Label_itemName", 0);
        BindControl(item, ref label_tip, "Label_itemtip", 0);

        BindControl(UIObject.transform, ref scroll_make_possible, "DranPanel", 0);
        BindControl(UIObject.transform, ref grid_make_possible, "MakePossibleGrid", 0);

        UIButtonEx btn_ok = null;
        BindControl(UIObject.transform, ref btn_ok, "btn_ok", 0);
        BindEvent(btn_ok, new EventDelegate.Callback(Close));
    }

    public override void Init()
    {
    }

    public void Open(NrItemInfo _item)
    {
        select_item = _item;
        if (null == select_item)
        {
            return;
        }

        Open();

        sprite_item.spriteName = select_item.ITEM_IMAGE;
        label_level.text = string.Format("Lv.{0}", select_item.ITEM_LV);
        label_level.gameObject.SetActive(0 < select_item.SHOW_ITEM_LV);
        label_tip.text = select_item.EXPLAIN;
        label_name.text = select_item.ITEM_NAME;

        update_make_possible_items();
    }

    /// <summary>
    /// For example, with 2 grid children and 5 recipe users, the first loop adds 3 entries; a later
    /// call with 1 user fills child 0 and hides children 1 to 4. Children are never removed, so the
    /// grid only grows.
    /// </summary>
    private void update_make_possible_items()
    {
        int child_count = grid_make_possible.transform.childCount;
        List<NrItemInfo> item_child = NrTSingleton<TableItem>.Instance.GetItemsbyRecipe(select_item.ITEM_KIND);

        // Starts at the current child count, so only the missing entries are instantiated.
        for (int i = child_count; i < item_child.Count; ++i)
        {
            // The prefab is loaded without being instantiated; NGUITools.AddChild makes the copy
            // under the grid.
            UnityEngine.Object obj_item = Load_Non_Instantiate("Interface/MakePossibleItem", "UI Root (2D)", TsLoadRequest.LoadType.None);
            UnityEngine.GameObject game_object = (obj_item as UnityEngine.GameObject);
            NGUITools.AddChild(grid_make_possible.gameObject, game_object);
        }

        for (int i = 0; i < item_child.Count; ++i)
        {
            Transform child = grid_make_possible.transform.GetChild(i);
            if (null == child)
            {
                continue;
            }

            child.gameObject.SetActive(true);

            NrItemInfo sub_item = item_child[i];
            // The table row is fetched again by kind and level before drawing.
            NrItemInfo item_info = NrTSingleton<TableItem>.Instance.Get(sub_item.ITEM_KIND, sub_item.ITEM_LV);
            UISprite sprite_makeitem = null;
            BindControl(child, ref sprite_makeitem, "Sprite_Body", 0);
            sprite_makeitem.spriteName = item_info.ITEM_IMAGE;

            // An entry whose sprite has no atlas gets the item icon atlas loaded from resources;
            // if that load fails, the sprite is left without an atlas.
            if (sprite_makeitem.atlas == null)
            {
                UnityEngine.GameObject obj = TsLoaderManager.Instance.Load_Object("ArtResources/UI/Atlas/IconItemAtlas", TsLoadRequest.LoadType.None);
                if (null != obj)
                {
                    UIAtlas atlas = obj.GetComponent<UIAtlas>();
                    if (atlas != null)
                    {
                        sprite_makeitem.atlas = atlas;
                    }
                }
            }

            UILabel label_makeitem_level = null;
            BindControl(child, ref label_makeitem_level, "Label_Level", 0);
            label_makeitem_level.text = string.Format("Lv.{0}", item_info.ITEM_LV);
            label_makeitem_level.gameObject.SetActive(0 < item_info.SHOW_ITEM_LV);
        }

        for (int i = item_child.Count; i < grid_make_possible.transform.childCount; ++i)
        {
            Transform child = grid_make_possible.transform.GetChild(i);
            child.gameObject.SetActive(false);
        }

        // The scroll view goes back to its start, then the grid lays out the entries just shown or
        // hidden.
        scroll_make_possible.ResetPosition();
        grid_make_possible.Reposition();
    }
}



// 아이템 인벤토리, 제작시설 등 아이템설명창에서 사용되는 UIFrom
public class ItemMoreInfo : UIForm
{
    public static string PREFNAME = "Item_MoreInfo";

    private UISprite sprite_item;
    private UILabel label_level;
    private UILabel label_name;
    private UILabel label_tip;

    private NrItemInfo select_item;

    public override void BindUIControls()
    {
        Transform win = NkUtil.GetChildNoRecursive(UIObject.transform, "Win");

        UIButtonEx close = null;
        BindControl(win, ref close, "CloseButton", 0);
        BindEvent(close, new EventDelegate.Callback(Close));

        Transform item = NkUtil.GetChildNoRecursive(UIObject.transform, "MoreInfoItem");
        BindControl(item, ref this.sprite_item, "Sprite_Item", 0);
        BindControl(item, ref label_level, "Label_Level", 0);
        BindControl(item, ref label_name, "Label_itemName", 0);
        BindControl(item, ref label_tip, "Label_itemtip", 0);

        UIButtonEx btn_ok = null;
        BindControl(UIObject.transform, ref btn_ok, "btn_ok", 0);
        BindEvent(btn_ok, new EventDelegate.Callback(Close));
    }

    public override void Init()
    {
    }

    /// <summary>
    /// Same as ItemMaterialInfoDlg.Open, without the list of recipe users.
    /// </summary>
    public void Open(NrItemInfo _item)
    {
        select_item = _item;
        if (null == select_item)
        {
            return;
        }

        Open();

        sprite_item.spriteName = select_item.ITEM_IMAGE;
        label_level.text = string.Format("Lv.{0}", select_item.ITEM_LV);
        label_level.gameObject.SetActive(0 < select_item.SHOW_ITEM_LV);
        label_tip.text = select_item.EXPLAIN;
        label_name.text = select_item.ITEM_NAME;
    }
}
