/*
 * Handles presses and releases on item-making and cancel buttons, sending GS_ITEM_WAITQUE_REQ with
 * Type 0 to make and Type 1 to cancel. A press records the item kind and resets the count, and the
 * matching release sends the request. The fields are shared between the two events, so each
 * release relies on its own press having run first.
 */
using UnityEngine;
using BaseTable;
using SendPacket = PROTOCOL.SendPacket;
using PROTOCOL.GAME;
using PROTOCOL.GAME.ID;

///////////////////////////////////////////////////////////////////////////////////////////////////////////
// UIEventMakeItem
///////////////////////////////////////////////////////////////////////////////////////////////////////////


public class UIEventMakeItem : MonoBehaviour
{
    /// <summary>
    /// Set on a make press and read on the following release.
    /// </summary>
    private int PressMakeItemKind = 0;
    /// <summary>
    /// Reset by every press and after every send. A release turns a count of zero into one, so each
    /// tap sends a count of 1.
    /// </summary>
    private short SendItemCnt = 0;
    /// <summary>
    /// Lets a cancel release send only after a cancel press. Clearing it after sending stops a
    /// second release from sending again.
    /// </summary>
    private bool IsReleasePress = false;
    private int PressReleaseItemKind = 0;
    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    void OnPressCancel(GameObject sender)
    {
        SendItemCnt = 0;
        UIButtonEx btn = sender.GetComponent<UIButtonEx>();
        int itemkind = (int)btn.data;
        PressReleaseItemKind = itemkind;
        IsReleasePress = true;
    }

    void OnReleaseCancel(GameObject sender)
    {
        if (false == IsReleasePress)
        {
            return;
        }

        // A count of zero becomes one, so a single tap cancels one item.
        if (0 == SendItemCnt)
            SendItemCnt += 1;

        GS_ITEM_WAITQUE_REQ sendInfo = new GS_ITEM_WAITQUE_REQ();
        // Type 1 marks a cancel request, while the make release sends Type 0.
        sendInfo.Type = 1;
        sendInfo.ITEMKIND = PressReleaseItemKind;
        sendInfo.Cnt = SendItemCnt;
        PROTOCOL.SendPacket.GetInstance().SendObject(ePACKET_ID.GS_ITEM_WAITQUE_REQ, sendInfo);

        IsReleasePress = false;
        SendItemCnt = 0;
    }

    void OnPressMakeItem(GameObject sender)
    {
        SendItemCnt = 0;

        UIButtonEx btn = sender.GetComponent<UIButtonEx>();
        int itemkind = (int)btn.data;
        // The pressed kind is kept even when its item row is missing, so the release finds no row
        // and sends nothing rather than an earlier kind.
        PressMakeItemKind = itemkind;
        int itemlevel = NrTSingleton<Inventory>.Instance.GetItemLevel(itemkind);
        NrItemInfo itemInfo = BaseTable.TableItem.Instance.Get(itemkind, itemlevel);
        if (null == itemInfo)
        {
            return;
        }
    }

    void OnReleaseMakeItem(GameObject sender)
    {
        // Since the press reset the count, this path always runs. It validates the item row, and
        // returns without sending when the row is missing.
        if (0 == SendItemCnt)
        {
            SendItemCnt += 1;

            int itemkind = PressMakeItemKind;
            int itemlevel = NrTSingleton<Inventory>.Instance.GetItemLevel(itemkind);
            NrItemInfo itemInfo = BaseTable.TableItem.Instance.Get(itemkind, itemlevel);
            if (null == itemInfo)
            {
                return;
            }
        }

        // For example, a press then a release on a valid item sends Cnt 1 for PressMakeItemKind.
        if (0 < SendItemCnt)
        {
            GS_ITEM_WAITQUE_REQ sendInfo = new GS_ITEM_WAITQUE_REQ();
            sendInfo.Type = 0;
            sendInfo.ITEMKIND = PressMakeItemKind;
            sendInfo.Cnt = SendItemCnt;
            PROTOCOL.SendPacket.GetInstance().SendObject(ePACKET_ID.GS_ITEM_WAITQUE_REQ, sendInfo);
        }

        // The count is reset even when nothing was sent.
        SendItemCnt = 0;
    }

    UIPanel GetPanel()
    {
        return null;
    }
}
