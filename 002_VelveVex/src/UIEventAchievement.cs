/*
 * Handles the clicks that open the achievement window and claim achievement rewards, choosing
 * between regular and PvP achievement data. In the town scene the regular dialog opens and the
 * regular notice is cleared; in any other scene the PvP dialog is fetched and opened. A reward
 * claim reads a "kind,category" string from the clicked button and checks that current progress
 * meets the next step's requirement. Only then does it send a completion request packet. The
 * public OnClickRewardGet() passes the clicked button to the GameObject overload, while the public
 * OnClickUIOpen() repeats the open logic but closes the menu through its SubMainDlg form.
 */
using System;
using UnityEngine;

public class UIEventAchievement : MonoBehaviour
{
    public UIEventAchievement() {}

    void Start()
    {}
    void Update()
    {}

    /// <summary>
    /// The sender is not read. The current scene alone decides which dialog opens, and the "Menu"
    /// panel is closed afterwards in both branches.
    /// </summary>
    void OnClickUIOpen(GameObject sender)
    {
        if (Teldetec.Framework.Stage.Scene.CurScene == Teldetec.Framework.Stage.Scene.Type.TOWN)
        {
            NrTSingleton<CTerritory>.Instance.ReleaseSelectedBuilding();
            // Town opens the form with OpenUIForm and then calls SetData(true), whereas the other
            // branch uses GetUIForm and calls Open on the result itself.
            AchievementDlg tForm = UIFormManager.Instance.OpenUIForm<AchievementDlg>("QuestAchievement_New2");
            if ( null != tForm )
            {
                tForm.SetData(true);
            }

            NrTSingleton<CAchievement>.Instance.SetNotice(false);
            UIPanelCache.ClosePanel("Menu", false);
        }
        else
        {
            PvPAchievementDlg tForm = UIFormManager.Instance.GetUIForm<PvPAchievementDlg>("questachievement_new3");
            if ( null != tForm )
            {
                tForm.Open();
            }

            NrTSingleton<CPvPAchievement>.Instance.SetNotice(false);
            UIPanelCache.ClosePanel("Menu", false);
        }
    }

    void OnClickRewardGet(GameObject sender)
    {
        UIButtonEx tSender = sender.GetComponent<UIButtonEx>();
		if (null == tSender) { return; }
		if (null == tSender.data) { return; }
        
        // The button data must be a string of the form "kind,category"; for example, "15,2" gives
        // kind 15 and category 2.
        string tStr = (string)tSender.data;
        string[] tArr = tStr.Split(',');
        int tKindID = Convert.ToInt32(tArr[0]);
        byte tAchievementKindInt = Convert.ToByte(tArr[1]);
        
        // Only category 2 uses the regular achievement tables; any other category value goes to
        // the PvP tables.
        if (tAchievementKindInt == 2) 
        {
            byte tStep = NrTSingleton<CAchievement>.Instance.GetStep(tKindID);
            // The lookup is for the step after the current one, so with step 3 the step 4 entry is
            // read; if no such entry exists, there is nothing to claim.
            NrAchievementInfo tAchievementInfo = NrTSingleton<TableAchievementInfo>.Instance.Get(tKindID, (byte)(tStep + 1));
            if( null == tAchievementInfo )
            {
                return;
            }

            // A claim is sent only when current progress reaches the entry's Param; for example,
            // Param 10 with progress 7 returns without sending a request.
            if( tAchievementInfo.Param > NrTSingleton<CAchievement>.Instance.GetParam(tKindID) )
            {
                return;
            }

            PROTOCOL.GAME.GS_ACHIEVEMENT_COMPLETE_REQ tPacket = new PROTOCOL.GAME.GS_ACHIEVEMENT_COMPLETE_REQ();
            tPacket.KInd = tKindID;
            PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_ACHIEVEMENT_COMPLETE_REQ, tPacket);

            // A sender named RewardGet_Button keeps its panel open; for any other sender, the
            // panel is closed after the request is sent.
            if( sender.name.Equals("RewardGet_Button") == false )
            {
                UITool.ClosePanel(sender);
            }
        }
        else
        {
            byte tStep = NrTSingleton<CPvPAchievement>.Instance.GetStep(tKindID);
            NrPvPAchievementInfo tAchievementInfo = NrTSingleton<TablePvPAchievementInfo>.Instance.Get(tKindID, (byte)(tStep + 1));
            if( null == tAchievementInfo )
            {
                return;
            }

            if( tAchievementInfo.Param > NrTSingleton<CPvPAchievement>.Instance.GetParam(tKindID) )
            {
                return;
            }

            // This mirrors the regular branch, using PvP progress, the PvP table and the PvP
            // packet ID.
            PROTOCOL.GAME.GS_PVP_ACHIEVEMENT_COMPLETE_REQ tPacket = new PROTOCOL.GAME.GS_PVP_ACHIEVEMENT_COMPLETE_REQ();
            tPacket.KInd = tKindID;
            PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_PVP_ACHIEVEMENT_COMPLETE_REQ, tPacket);

            if (sender.name.Equals("RewardGet_Button") == false)
            {
                UITool.ClosePanel(sender);
            }
        }
    }

	// 생성한 UIButton에서 호출한다.
    public void OnClickUIOpen()
    {
        if (Teldetec.Framework.Stage.Scene.CurScene == Teldetec.Framework.Stage.Scene.Type.TOWN)
        {
            NrTSingleton<CTerritory>.Instance.ReleaseSelectedBuilding();
            AchievementDlg tForm = UIFormManager.Instance.OpenUIForm<AchievementDlg>("QuestAchievement_New2");
            if ( null != tForm )
            {
                tForm.SetData(true);
            }

            NrTSingleton<CAchievement>.Instance.SetNotice(false);
            // Unlike the GameObject overload, this closes the menu through its SubMainDlg form,
            // and only when that form is found.
            SubMainDlg tSubMainDlg = UIFormManager.Instance.GetUIForm<SubMainDlg>("Menu");
            if ( null != tSubMainDlg )
            {
                tSubMainDlg.Close();
            }
        }
        else
        {
            PvPAchievementDlg tForm = UIFormManager.Instance.GetUIForm<PvPAchievementDlg>("questachievement_new3");
            if ( null != tForm )
            {
                tForm.Open();
            }

            NrTSingleton<CPvPAchievement>.Instance.SetNotice(false);
            SubMainDlg tSubMainDlg = UIFormManager.Instance.GetUIForm<SubMainDlg>("Menu");
            if ( null != tSubMainDlg )
            {
                tSubMainDlg.Close();
            }
        }
    }
    
	// 생성한 UIButton에서 호출한다.
    public void OnClickRewardGet()
    {
        // UIButton.current supplies the clicked button, so this method must run inside a button
        // click callback.
        GameObject tGameObject = UIButton.current.gameObject;
        OnClickRewardGet(tGameObject);
    }
}
