/*
 * Keeps a scrolling log of up to 50 tag and text entries in a grid. Init clones the grid's first
 * child into a pool of hidden lines. SetLineData then fills and shows the next free line. Once all
 * lines are used, it moves every entry up one line, drops the oldest and writes the new entry into
 * the last line. BindUIControls must run before Init, because cloning reads LogGrid.
 */
using UnityEngine;

public class GMLogDlg : UIForm
{
    private const string GM_LOGMENU_NAME = "gm_log";
    private const string GM_LOGGRID_NAME = "ChatGrid";
    private const string GM_LOGCONTENT_NAME = "ChatContent_New2";

    /// <summary>
    /// Sets the pool size and the most entries shown at once.
    /// </summary>
    private const int Capacity = 50;

    private UIButton CloseButton;
    private UIGrid LogGrid;

    private GameObject[] LinePool = new GameObject[Capacity];

    // Position of empty line
    private int iCurrentGridIdx = 0;

    public override void Init()
    {
        for (int i = 0; i < Capacity; i++)
        {
            InitializeLine(i);
        }
    }

    public override void Open()
    {
        base.Open();
    }

    public override void Close()
    {
        base.Close();
    }

    public override void BindUIControls()
    {
        BindControl<UIButton>(UIObject.transform, ref CloseButton, "CloseButton");
        BindControl<UIGrid>(UIObject.transform, ref LogGrid, GM_LOGGRID_NAME);
    }

    /// <summary>
    /// Binds the event.
    /// </summary>
    public override void BindUIEvents()
    {
        BindEvent(CloseButton, OnClickUIClose);
    }

    private void OnClickUIClose()
    {
        Owner.CloseUIForm<GMLogDlg>(GM_LOGMENU_NAME);
    }

    public void InitializeLine(int iIdx)
    {
        GameObject goLine = null;

        // The grid's first child is the template for every pooled line.
        if (LogGrid.gameObject.transform.GetChild(0) != null)
        {
            GameObject goOnst = LogGrid.gameObject.transform.GetChild(0).gameObject;
            goLine = GameObject.Instantiate(goOnst) as GameObject;

            LinePool[iIdx] = goLine;
        }
        else
        {
            return;
        }

        // Each clone is placed under the grid and takes the grid's scale, so it joins the grid's
        // layout.
        goLine.transform.parent = LogGrid.transform;
        goLine.transform.localScale = LogGrid.transform.localScale;
        // The index is padded to two digits, so index 7 gives "ChatContent_New2_07".
        goLine.name = string.Format("{0}_{1:D2}", GM_LOGCONTENT_NAME, iIdx);

        UILabel lbChat = UITool.GetControl<UILabel>(goLine, "Label_chat");
        UILabel lbName = UITool.GetControl<UILabel>(goLine, "Label_name");

        lbChat.text = string.Empty;
        lbName.text = string.Empty;

        // Lines stay hidden until SetLineData writes to them.
        goLine.SetActive(false);        
    }

    public void SetLineData(string strTag, string strData)
    {
        UILabel lbChat = null;
        UILabel lbName = null;
        UILabel lbChatAfter = null;
        UILabel lbNameAfter = null;

        if (iCurrentGridIdx == Capacity)
        {
            for (int i = 1; i < LinePool.Length; ++i)
            {
                lbChat = UITool.GetControl<UILabel>(LinePool[i], "Label_chat");
                lbName = UITool.GetControl<UILabel>(LinePool[i], "Label_name");
                lbChatAfter = UITool.GetControl<UILabel>(LinePool[(i - 1)], "Label_chat");
                lbNameAfter = UITool.GetControl<UILabel>(LinePool[(i - 1)], "Label_name");

                lbChatAfter.text = lbChat.text;
                lbNameAfter.text = lbName.text;
            }
            iCurrentGridIdx--;
        }        

        lbChatAfter = UITool.GetControl<UILabel>(LinePool[iCurrentGridIdx], "Label_chat");
        lbNameAfter = UITool.GetControl<UILabel>(LinePool[iCurrentGridIdx], "Label_name");
                
        // The tag goes into the name label and the data into the chat label.
        lbNameAfter.text = strTag;
        lbChatAfter.text = strData;        
        
        // This only changes anything while the pool is filling, because after that every line is
        // already active.
        LinePool[iCurrentGridIdx].SetActive(true);

        // Move line
        iCurrentGridIdx++;
        
    }
}
