/*
 * Shows the in-battle menu popup with a battle-end button, a close button and on/off choices for
 * effects and music kept in the GameSetting singleton. BindUIControls binds the sound controls and
 * sets each pair's starting toggle from the current setting, and BindUIEvents then wires clicks
 * that write straight to GameSetting. Open snapshots the two values as a string, and Close saves
 * them and compares against the snapshot to show a system message on change. Ending the battle
 * runs DeleDropoutBattle, directly for observers or through a confirmation box, which picks the
 * exit path by room type and play mode.
 */
using System;
using ValtaNix;
using UnityEngine;
using Teldetec.Framework.Stage;
using PROTOCOL;
using Simulator;

public class PvPMenuPopUpDlg : UIForm
{
	/// <summary>
	/// The same ON or OFF checkbox is bound twice, once as a button for clicks and once as a toggle
	/// for its starting checked state.
	/// </summary>
	private struct tSoundSettingInfo
	{
		public UIButton Button_ON;
		public UIButton Button_OFF;
		public UIToggle Toggle_ON;
		public UIToggle Toggle_OFF;
	}

	/// <summary>
	/// ST_MAX equals 2, the length of m_tSoundSettingInfo, and the other values index that array.
	/// </summary>
	private enum eSoundType
	{
		ST_SFX,
		ST_SOUND,
		ST_MAX,
	}

	private const string UI_NAME = "AttackMain_PVP_MenuPopup";

    private UIButtonEx Button_BattleEnd;
	private UIButtonEx Button_Close;

	/// <summary>
	/// Open builds this from music then sfx, each bool appended as text, so music on and sfx off
	/// gives TrueFalse.
	/// </summary>
	private string					m_strSettingData;
	private tSoundSettingInfo[]		m_tSoundSettingInfo = new tSoundSettingInfo[2];	// index는 eSoundType을 활용해주세요.

	public PvPMenuPopUpDlg()
    {
    }

	#region Bind / Init
    public override void BindUIControls()
    {
        Transform trans = NkUtil.GetChildNoRecursive(UIObject.transform, "Button_EndBattle");
        BindControl(trans, ref Button_BattleEnd, "Button_EndBattle");

		trans = NkUtil.GetChildNoRecursive(UIObject.transform, "Win");
        BindControl(trans, ref Button_Close, "CloseButton");

        Transform trans_ShowMeTheMoney = NkUtil.GetChildNoRecursive(UIObject.transform, "Button_ShowMeTheMoney");
        // This button is hidden on every bind and gets no event here.
        trans_ShowMeTheMoney.gameObject.SetActive(false);
		
		// Each sound group binds only if SoundSetting and its SFX or Sound child exist, yet the
		// controls are looked up under SoundSetting itself, not under that child.
		Transform		trans_soundSetting = UIObject.transform.FindChild("SoundSetting");

		if( trans_soundSetting != null )
		{
			Transform	sfx_setting = trans_soundSetting.FindChild("SFX");

			if( sfx_setting != null )
			{
				BindControl(trans_soundSetting, ref m_tSoundSettingInfo[(int)eSoundType.ST_SFX].Button_ON, "Checkbox_SFX_ON");
				BindControl(trans_soundSetting, ref m_tSoundSettingInfo[(int)eSoundType.ST_SFX].Button_OFF, "Checkbox_SFX_OFF");

				BindControl(trans_soundSetting, ref m_tSoundSettingInfo[(int)eSoundType.ST_SFX].Toggle_ON, "Checkbox_SFX_ON");
				BindControl(trans_soundSetting, ref m_tSoundSettingInfo[(int)eSoundType.ST_SFX].Toggle_OFF, "Checkbox_SFX_OFF");

				// startsActive is set on just one of the pair, chosen by the saved sfx value, and
				// only when both toggles bound.
				if( m_tSoundSettingInfo[(int)eSoundType.ST_SFX].Toggle_ON != null &&
					m_tSoundSettingInfo[(int)eSoundType.ST_SFX].Toggle_OFF != null )
				{
					if( NrTSingleton<GameSetting>.Instance.get_sfx() == true )
					{
						m_tSoundSettingInfo[(int)eSoundType.ST_SFX].Toggle_ON.startsActive = true;
					}
					else
					{
						m_tSoundSettingInfo[(int)eSoundType.ST_SFX].Toggle_OFF.startsActive = true;
					}
				}
			}

			Transform	sound_setting = trans_soundSetting.FindChild("Sound");

			if( sound_setting != null )
			{
				BindControl(trans_soundSetting, ref m_tSoundSettingInfo[(int)eSoundType.ST_SOUND].Button_ON, "Checkbox_Sound_ON");
				BindControl(trans_soundSetting, ref m_tSoundSettingInfo[(int)eSoundType.ST_SOUND].Button_OFF, "Checkbox_Sound_OFF");

				BindControl(trans_soundSetting, ref m_tSoundSettingInfo[(int)eSoundType.ST_SOUND].Toggle_ON, "Checkbox_Sound_ON");
				BindControl(trans_soundSetting, ref m_tSoundSettingInfo[(int)eSoundType.ST_SOUND].Toggle_OFF, "Checkbox_Sound_OFF");

				if( m_tSoundSettingInfo[(int)eSoundType.ST_SOUND].Toggle_ON != null &&
					m_tSoundSettingInfo[(int)eSoundType.ST_SOUND].Toggle_OFF != null )
				{
					if( NrTSingleton<GameSetting>.Instance.get_music() == true )
					{
						m_tSoundSettingInfo[(int)eSoundType.ST_SOUND].Toggle_ON.startsActive = true;
					}
					else
					{
						m_tSoundSettingInfo[(int)eSoundType.ST_SOUND].Toggle_OFF.startsActive = true;
					}
				}
			}
		}
    }

    /// <summary>
    /// This must follow BindUIControls; sound entries that never bound are still null when passed
    /// to BindEvent.
    /// </summary>
    public override void BindUIEvents()
    {
        BindEvent(Button_BattleEnd, OnClickBattleEnd);
		BindEvent(Button_Close, Close);

		BindEvent(m_tSoundSettingInfo[(int)eSoundType.ST_SFX].Button_ON, OnClickSound_SFX_ON);
		BindEvent(m_tSoundSettingInfo[(int)eSoundType.ST_SFX].Button_OFF, OnClickSound_SFX_OFF);

		BindEvent(m_tSoundSettingInfo[(int)eSoundType.ST_SOUND].Button_ON, OnClickSound_SOUND_ON);
		BindEvent(m_tSoundSettingInfo[(int)eSoundType.ST_SOUND].Button_OFF, OnClickSound_SOUND_OFF);
    }
    #endregion

    public override void Init()
    {
    }

    public override void SetControl()
    {
    }

    #region Open / Close / Hide / Show
    public override void Open()
    {
        base.Open();

		// The snapshot is taken after base.Open, so Close compares only changes made while the
		// popup was open.
		m_strSettingData = string.Empty;
		m_strSettingData += NrTSingleton<GameSetting>.Instance.get_music();
		m_strSettingData += NrTSingleton<GameSetting>.Instance.get_sfx();
    }

    public override void Close()
    {
        base.Close();
		// Settings are saved on every close, whether or not they changed.
		NrTSingleton<GameSetting>.Instance.save_music_sfx();

		string	strSettingData	= string.Empty;
		strSettingData	+= NrTSingleton<GameSetting>.Instance.get_music();
		strSettingData	+= NrTSingleton<GameSetting>.Instance.get_sfx();

		// The message shows only if music or effects differ from the snapshot, so switching one
		// and back again shows nothing.
		if( strSettingData != m_strSettingData )
		{
			GlobalFunc.SetSystemMessage(NTextManager.Instance.GetText("System", 260), GameDef.eSYSTEM_MESSAGE_TYPE.ERROR_MSG, 0);
		}
    }

    public override void Hide()
    {
        base.Hide();
    }

    public override void Show()
    {
        base.Show();
    }
    #endregion

    public void OnClickBattleEnd()
    {
        // Observers leave at once, with no confirmation box and without closing this popup here.
        if ( NrTSingleton<CUser>.Instance.IsObserveMode )
        {
            DeleDropoutBattle(string.Empty);
        }
        else
        {               
            //전투 종료
            SpecialMsgBoxDlg dlg = UIFormManager.Instance.GetUIForm<SpecialMsgBoxDlg>("SpecialPanel", "UI Root (2D)");
            // The box opens with 5 and gets DeleDropoutBattle as its callback; the popup closes
            // either way, even if the box was not found.
            if (dlg != null)
            {
                dlg.Open(5);
                dlg.Set_Delegate(DeleDropoutBattle, null);
            }

            Close();
        }
    }

    private void DeleDropoutBattle(string userdata)
    {
		// Sound settings are saved first because the paths below may leave the battle without
		// passing through Close.
		NrTSingleton<GameSetting>.Instance.save_music_sfx();
        // Campaign battles report result 0 through the quest manager and return, skipping the
        // cleanup after the branches.
        if (SimBattleStage.battleRoom.Type == SimBattleRoom.eType.CAMPAIGN)
        {
            NrTSingleton<QuestManager>.Instance.SendResult_CampainBattle(0);
            return;
        }
        else if (NrTSingleton<CUser>.Instance.ReplayMode == CUser.eReplayMode.RM_RTS)
        {
            //전투를 종료하고 초기화면으로 돌아간다.
            PROTOCOL.GAME.GS_MOVE_SCENE_POS_NFY pAction = new PROTOCOL.GAME.GS_MOVE_SCENE_POS_NFY();
            // In RTS replay it tells the server of the scene move, clears the RTS flag and the
            // room, and schedules the lobby stage.
            pAction.ScenePos = 2;
            SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_MOVE_SCENE_POS_NFY, pAction);


            BattleRoomViewer.IsRTS = false;
            SimBattleStage.battleRoom = null;
            //초기화면으로 돌아간다
            StageSystem.ReserveMoveStage(GlobalFunc.GetLobbyStage);
        }
        else if (SimBattleStage.battleRoom.GetUserCnt() == 1 || SimBattleStage.battleRoom.IsSoloPlay)
        {
            // A room with one user or marked solo quits locally by setting forceQuit; only other
            // rooms send a dropout request for the room.
            SimBattleStage.forceQuit = true;
        }
        else
        {
            PROTOCOL.GAME.GS_PVP_PLUNDER_DROPOUT_REQ sDropArmy = new PROTOCOL.GAME.GS_PVP_PLUNDER_DROPOUT_REQ();
            sDropArmy.i32RoomID = SimBattleStage.battleRoom.RoomID;
            SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_PVP_PLUNDER_DROPOUT_REQ, sDropArmy);
            NDebug.Log("GS_PVP_PLUNDER_DROPOUT_REQ");
        }
      
        // Every non-campaign path reaches this: it hides quest talk, closes and releases the PvP
        // main dialog, and sends a custom event when the battle type is 2.
        PvPAction_QuestTalkHide skill = PvPAction_QuestTalkHide.CreateInstance<PvPAction_QuestTalkHide>();
        skill.Init();

		UIFormManager.Instance.CloseForReleaseUIForm<AttackMainPvPDlg>(string.Empty); 

        if (NrTSingleton<CPvproom>.Instance.BattleType == 2)
        {
            MonoBehaviourSingleTon<FiveRocksEventManager>.Instance.CustomEvent("Scenario", "Strategy-Free battle",
                                                                               NrTSingleton<CPvproom>.Instance.PvpMapKind.ToString(), "전투 기권", 0);
        }
    }
    private void OnClickSound_SFX_ON()
    {
        // The sound handlers only change GameSetting; saving happens on Close or when the battle
        // is dropped.
        NrTSingleton<GameSetting>.Instance.set_sfx(true);
    }

    private void OnClickSound_SFX_OFF()
    {
        NrTSingleton<GameSetting>.Instance.set_sfx(false);
    }

    private void OnClickSound_SOUND_ON()
    {
        NrTSingleton<GameSetting>.Instance.set_music(true);
    }

    private void OnClickSound_SOUND_OFF()
    {
        NrTSingleton<GameSetting>.Instance.set_music(false);
    }
}
