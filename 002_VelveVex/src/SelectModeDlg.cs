/*
 * Shows a mode-selection dialog with a territory choice and a PVP choice, and moves the game to
 * the chosen mode. Both buttons start disabled, and the opening animation's end callback enables
 * them. A click plays a sound and waits 0.3 s. It then registers move_territory or move_pvp as the
 * end callback of the dialog's DPAnimation. Next it closes the dialog, either at once or after an
 * intro movie that plays once per login ID on this device. Pressing a button also spawns a
 * short-lived effect under its paired frame.
 */
using UnityEngine;
using PROTOCOL;
using PROTOCOL.GAME;
using PROTOCOL.GAME.ID;
using Teldetec.Framework.Stage;

public class SelectModeDlg : UIForm
{
	#region [MEMBER VARIABLE]
	/// <summary>
	/// Only ST_START, ST_END and ST_CLICK map to a sound in PlayUISound; the other values fall
	/// through and play nothing.
	/// </summary>
	private enum eSoundType{
		ST_OPEN = 0,
		ST_CLOSE,
		ST_START,
		ST_END,
		ST_CLICK,

		ST_MAX
	};

	// 열기 완료 여부
	public bool isEndOpenningAnim = false;

    // 버튼
    UIButtonEx Btn_Territory;
    UIButtonEx Btn_PVP;

    // 설명 텍스트
    UILabel Label_Territory;
	UILabel Label_PVP;

	// 배경
	Transform Trans_Territory;
	Transform Trans_PVP;

	// 버튼 텍스트
	UILabel Label_Territory_Title; //땅따먹기
	UILabel Label_PVP_Title;//채환전

	// 클릭 효과 프레임
	Transform Trans_Frame_L;
	Transform Trans_Frame_R;

	/// <summary>
	/// Components added at bind time that forward a press on a button to UIObject by method name,
	/// so OnPressPVP and OnPressTerritory are reached as Unity messages and not through BindEvent.
	/// </summary>
	UIButtonMessage Button_Frame_L;
	UIButtonMessage Button_Frame_R;
	#endregion

	#region [INTERFACE FUNCTION]
	// 바인드
	public override void BindUIControls()
	{
		Trans_Territory = NkUtil.GetChildNoRecursive(UIObject.transform, "Sprite_L");
		Trans_PVP = NkUtil.GetChildNoRecursive(UIObject.transform, "Sprite_R");

		// The buttons sit on the same Sprite_L and Sprite_R objects as the transforms above, and
		// they stay disabled until EPEndCallBackFuntion runs, so clicks during the opening
		// animation do nothing.
		BindControl(UIObject.transform, ref Btn_Territory, "Sprite_L");
		BindControl(UIObject.transform, ref Btn_PVP, "Sprite_R");

		// 선택 불가능 설정
		Btn_Territory.isEnabled = false;
		Btn_PVP.isEnabled = false;

		// 버튼 라벨 연결
		BindControl(Btn_Territory.transform, ref Label_Territory_Title, "Label");
		BindControl(Btn_PVP.transform, ref Label_PVP_Title, "Label");

		BindControl(UIObject.transform, ref Label_Territory, "Label_Guide1");
		BindControl(UIObject.transform, ref Label_PVP, "Label_Guide2");

		// Frame_L comes from Mode_PVP and Frame_R from Mode_Castle, matching the PVP and territory
		// buttons they are paired with below.
		Transform pvp = UIObject.transform.FindChild("Mode_PVP");
		Trans_Frame_L = pvp.FindChild("SelectMode_FrameBg01");

		Transform castle = UIObject.transform.FindChild("Mode_Castle");
		Trans_Frame_R = castle.FindChild("SelectMode_FrameBg02");

		Button_Frame_L = Btn_PVP.gameObject.AddComponent<UIButtonMessage>();
		Button_Frame_R = Btn_Territory.gameObject.AddComponent<UIButtonMessage>();

		Button_Frame_L.trigger = UIButtonMessage.Trigger.OnPress;
		Button_Frame_R.trigger = UIButtonMessage.Trigger.OnPress;
		
		Button_Frame_L.target = UIObject;
		Button_Frame_R.target = UIObject;

		Button_Frame_L.functionName = "OnPressPVP";
		Button_Frame_R.functionName = "OnPressTerritory";


		// Without an EPAnimation the end callback is never set, so the territory button stays
		// disabled and the PVP button can only be enabled through DisablePVPBtn.
		EPAnimation ep_anim = UIObject.GetComponent<EPAnimation>();
		if(ep_anim)
		{
			ep_anim.SetEndCallback(EPEndCallBackFuntion);
		}
	}

	// 이벤트 연결
	public override void BindUIEvents()
	{
		BindEvent(Btn_Territory, OnClickTerritory);
		BindEvent(Btn_PVP, OnClickPVP);
	}

	// 초기화
	public override void Init()
	{
		Label_Territory_Title.text =	ValtaNix.NTextManager.Instance.GetText("PvP", "179",string.Empty );

		Label_PVP_Title.text =			ValtaNix.NTextManager.Instance.GetText("PvP", "180",string.Empty );

		Label_Territory.text =			ValtaNix.NTextManager.Instance.GetText("PvP", "177",string.Empty );

		Label_PVP.text =				ValtaNix.NTextManager.Instance.GetText("PvP", "178",string.Empty );
	}

	// 오픈
	public override void Open()
	{
		base.Open();

		// Reset on every open so the flag reads false until the opening animation's end callback
		// sets it again.
		isEndOpenningAnim = false;

		PlayUISound( UIObject, eSoundType.ST_START, AudioManager.ePlayType.NONE );   
	}

	// 클로즈
	public override void Close()
	{
		// The end sound uses OVERLAP and is started before base.Close, while the open sound uses
		// NONE.
		PlayUISound( UIObject, eSoundType.ST_END, AudioManager.ePlayType.OVERLAP );

		base.Close();
	}

	private void Show_ButtonUI()
	{
		Trans_Territory.gameObject.SetActive(true);
		Trans_PVP.gameObject.SetActive(true);
	}

	/// <summary>
	/// The flag is written straight to isEnabled, so true enables the PVP button and false disables
	/// it.
	/// </summary>
	public void DisablePVPBtn(bool flag)
	{
		Btn_PVP.isEnabled = flag;
	}
	#endregion


	#region [CALL BACK]

	// 튜토리얼용 버튼 활성화
	// 한프레임이후에 되지 않는쪽을 고려해서 하는용도
	private void EPEndCallBackFuntion()
	{
		Btn_Territory.isEnabled = true;
		Btn_PVP.isEnabled = true;

		isEndOpenningAnim = true;
	}


	//인트로 동영상 재생 코드
	public bool IntroMovieCheck()
	{
		// In the editor the movie never plays and the preference key is never written.
		if( TsPlatform.IsEditor )
		{
			return false;
		}

		// One key per login ID hash: the first call finds 0, stores 1 and returns true, and every
		// later call for that ID returns false.
		string key = string.Format("{0}{1}", "INTRO_MOVIE_", NrTSingleton<LoginStageWorker>.Instance.GetUserLoginID().GetHashCode());
		bool flag = PlayerPrefs.GetInt(key, 0) == 0;
		if( flag )
		{
			PlayerPrefs.SetInt(key, 1);
		}
		return flag;
	}

	#endregion
	private void move_territory()
	{
		// A pending territory change sends the player to the edit stage in extend mode; otherwise
		// the server is notified with ScenePos 1 and the normal territory stage is reserved.
		if( NrTSingleton<CTerritory>.Instance.GetTerritoryChange() )
		{
			StageSystem.ReserveMoveStage (new TerritoryEditStage ());
			NrTSingleton<CTerritoryEdit>.Instance.IsExtendMode = true;
		}
		else
		{
			// 마을 씬으로 이동 확정 패킷을 보낸다.
			GS_MOVE_SCENE_POS_NFY	info	= new GS_MOVE_SCENE_POS_NFY();
			info.ScenePos	= 1;
			info.IsFirstMove=true;
			PROTOCOL.SendPacket.GetInstance().SendObject(ePACKET_ID.GS_MOVE_SCENE_POS_NFY, info);

			StageSystem.ReserveMoveStage (new TerritoryStage ());
		}
	}

	private void move_pvp()
	{
		// 채환전 씬으로 이동 확정 패킷을 보낸다.
		GS_MOVE_SCENE_POS_NFY	info	= new GS_MOVE_SCENE_POS_NFY();
		// ScenePos 2 here, against 1 in move_territory, tells the server which scene is entered.
		info.ScenePos	= 2;
		info.IsFirstMove =true;
		PROTOCOL.SendPacket.GetInstance().SendObject(ePACKET_ID.GS_MOVE_SCENE_POS_NFY, info);

		// 퀘스트 체크
		string package_group_kind = NrTSingleton<QuestManager>.Instance.Get_OpenLimitNum(10002);
		byte package_kind = QuestManager.ParseQuestPackageKind(package_group_kind);
		byte group_kind = QuestManager.ParseQuestGroupKind(package_group_kind);
		short kind = QuestManager.ParseQuestKind(package_group_kind);
		
		// 완료하지 않았으면 강제 퀘스트 발동
		if( NrTSingleton<QuestManager>.Instance.IsComplete(package_kind, group_kind, kind) == false )
		{
			// While that quest is incomplete it is started instead, and none of the PVP setup in
			// the else branch runs.
			NrTSingleton<QuestManager>.Instance.StratQuest(package_kind, group_kind, kind);
		}
		// 완료했으면 채환전 입장
		else
		{
			// 채환전 UI 오픈
			PVP_MainUIDlg dlg = UIFormManager.Instance.GetUIForm<PVP_MainUIDlg>("PVP_MainUI6", "UI Root (2D)", TsLoadRequest.LoadType.None);
			if (dlg != null)
			{
				dlg.Open ();
			}
			
			NrTSingleton<NpcGuide>.Instance.SetEnableGuideButton();
			
			NrTSingleton<MailDetector>.Instance.checkNewMail();

			GlobalFunc.ShowGMButton(NrTSingleton<CUser>.Instance.MasterLevel);
			
			AudioManager.Instance.PlayBGMSet("pvp_battle_wait", false);
			
			NrTSingleton<MyInfoManager>.Instance.Send_GS_PVP_REINFORCEMENT_GET_REQ();
		}
	}

	#region [EVENT FUNCTION]

	private void OnClickPVP()
	{
		PlayUISound(Btn_PVP.gameObject, eSoundType.ST_CLICK, AudioManager.ePlayType.OVERLAP);

		// Invoke resolves the method by its string name after 0.3 s, so renaming InvokeClickPVP
		// breaks this call without a compile error.
		Invoke ("InvokeClickPVP", 0.3f);
	}

	private void OnClickTerritory()
	{
		PlayUISound(Btn_Territory.gameObject, eSoundType.ST_CLICK, AudioManager.ePlayType.OVERLAP);

		Invoke ("InvokeClickTerritory", 0.3f);
	}

	private void InvokeClickPVP()
	{
		// 부모의 엔드 콜백 지정
		DPAnimation dp_anim = UIObject.GetComponent<DPAnimation>();
		if(dp_anim)
		{
			dp_anim.SetEndCallback(move_pvp);
		}
		
		if( IntroMovieCheck() )
		{
			// Close is passed as the movie's completion callback, so the dialog closes, and the
			// move follows, only after the movie.
			NrTSingleton<MoviePlayer>.Instance.PlayFromAsset ("gt_intro.mp4", true, Close);
		}
		else
		{
			Close();
		}
	}

	private void InvokeClickTerritory()
	{
		// 부모의 엔드 콜백 지정
		DPAnimation dp_anim = UIObject.GetComponent<DPAnimation>();
		if(dp_anim)
		{
			dp_anim.SetEndCallback(move_territory);
		}
		
		if( IntroMovieCheck() )
		{
			NrTSingleton<MoviePlayer>.Instance.PlayFromAsset ("gt_intro.mp4", true, Close);
		}
		else
		{
			Close();
		}
	}
	#endregion 

	#region [PRIVATE]
	// 사운드 재생
	private void PlayUISound( GameObject SoundTarget, eSoundType eType, AudioManager.ePlayType ePlayType )
	{
		switch(eType)
		{
		case eSoundType.ST_START:
			AudioManager.Instance.PlayUI( SoundTarget, "ETC/UI_SFX_MENU_MODE_START", ePlayType );      
			break;
		case eSoundType.ST_END:
			AudioManager.Instance.PlayUI( SoundTarget, "ETC/UI_SFX_MENU_MODE_END", ePlayType );      
			break;
		case eSoundType.ST_CLICK:
			AudioManager.Instance.PlayUI( SoundTarget, "ETC/UI_SFX_MENU_MODE_CLICK", ePlayType );      
			break;
		}
	}
	#endregion

	void OnPressPVP(){
		// Each press loads the prefab and makes a new instance at the frame's local origin, which
		// is destroyed after 0.2 s.
		string as_prefab_dir				= "Prefabs/Effects/eff_ui_selectmode_button";
		
		GameObject prefab						= TsLoaderManager.Instance.Load_Object(as_prefab_dir, TsLoadRequest.LoadType.None);
		GameObject temp							= Instantiate(prefab) as GameObject;
		temp.transform.parent					= Trans_Frame_L;
		temp.transform.localPosition			= Vector3.zero;
		UnityEngine.Object.Destroy(temp, 0.2f);
	}

	void OnPressTerritory(){
		string as_prefab_dir				= "Prefabs/Effects/eff_ui_selectmode_button";
		
		GameObject prefab						= TsLoaderManager.Instance.Load_Object(as_prefab_dir, TsLoadRequest.LoadType.None);
		GameObject temp							= Instantiate(prefab) as GameObject;
		temp.transform.parent					= Trans_Frame_R;
		temp.transform.localPosition			= Vector3.zero;
		UnityEngine.Object.Destroy(temp, 0.2f);
	}
};
