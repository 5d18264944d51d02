/*
 * Shows the detail of one plunder battle record. BindUIControls binds the labels, buttons and slot
 * rows once, and SetControl clears them. set_plunderid sends the detail request and keeps the
 * record and viewer IDs; set_data then fills the view from the reply, so set_plunderid must run
 * first. Whether the viewer attacked (the attacker's ID equals the stored user ID) decides which
 * side's gold, score, name, guild and portrait appear, and whether revenge is offered. Used units
 * and then used items share one list of slot rows, and booty goes into cloned slots behind a
 * second tab.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Simulator;
using ValtaNix;
using Teldetec.Framework.Stage;

public class BattleRecordDetailDlg : UIForm
{
	/// <summary>
	/// Handles to the controls of one slot row under the used-unit grid; set_data fills a row with
	/// either a used unit or a used item.
	/// </summary>
	public class UsedUnitInfo
	{
		public Transform	trans			= null;
		public UISprite		spr_portrait	= null;
		public UILabel		lb_num			= null;
		public UILabel		lb_level		= null;
		public UILabel		Label_UsePopulationNum = null;
		public UILabel		label_exp			= null;
		public UISprite		sprite_background_exp	= null;
		public UIProgressBar	progressbar_foreground_exp	= null;
	}

	/// <summary>
	/// Minimum counts for the horse and prisoner booty slots; with both at 1, a reward of 0 or less
	/// gets no slot.
	/// </summary>
	const int		BOOTY_HORSE		= 1;
	const int		BOOTY_PRISONER	= 1;

    /// <summary>
    /// Rows in name order BattleResultUsedUnitList01, 02 and so on, filled once by BindUIControls.
    /// </summary>
    List<UsedUnitInfo> usedunit_infos = new List<UsedUnitInfo>();

    UIButtonEx	btn_close		= null;
	UIButtonEx	btn_replay		= null;
	UILabel		lb_replay		= null;
	UIButtonEx	btn_revenge		= null;
	UIButtonEx	btn_visit		= null;
	UIButtonEx	m_BtnShader		= null;
	UILabel		lb_name			= null;
	UILabel		lb_time			= null;
	Transform	trans_attack	= null;
	Transform	trans_defense	= null;
	UISprite	spr_rankinggroup= null;
	UILabel		lb_resource		= null;
	UILabel		lb_score		= null;
	UILabel		lb_destroy		= null;
	UILabel		lb_replay_filename = null;
	UILabel		lb_guildName	= null;
	UIScrollView sv_usedunit;
	UIGrid			grid_usedunit;
	UIGrid			grid_Booty;

	UIToggle		toggle_UsedUnit;
	UIButtonEx		btn_UsedUnit;
	Transform
					Trans_BootyTitle;
	UIToggle		toggle_Booty;
	UIButtonEx		btn_Booty;

	UILabel		lb_population		= null;
	UISprite	spr_face			= null;
	UITexture	tex_face			= null;

	/// <summary>
	/// Handles to one booty slot: its root object, icon sprite and count label.
	/// </summary>
	public class BootyInfo_UI
	{
		public  GameObject		GameObj_Root;
		public	UISprite		Sprite_Pot  = null;
		public	UILabel			Label_Num	= null;
	}
	/// <summary>
	/// One entry per bound booty slot, in child order, filled by SetControlBootyList; Set_UI_Booty
	/// fills them from index 0 up.
	/// </summary>
	List<BootyInfo_UI>	list_BootyInfos = new List<BootyInfo_UI>();

	/// <summary>
	/// Plunder ID from set_plunderid, posted to chat as the replay message by OnClick_Shader_Yes.
	/// </summary>
	long		m_i64PlundleID;
	/// <summary>
	/// User ID from set_plunderid; set_data compares it with the record's attacker ID to pick the
	/// viewer's side.
	/// </summary>
	long		m_i64UserID;

	public override void BindUIControls()
	{
		// Reloads the control settings for Grid_UsedUnit before its numbered rows are searched
		// below.
		NrTSingleton<PrefabControlSettings>.Instance.UnLoad( "BattleRecord_Detail2", "Grid_UsedUnit" );
		NrTSingleton<PrefabControlSettings>.Instance.Load( "BattleRecord_Detail2", "Grid_UsedUnit", null, true );

		// Plundle ID를 ReplayFILE 이름으로 사용하기 위한 코드
		BindControl<UILabel>( UIObject.transform, ref lb_replay_filename, "Label_ReplayCode" );
		BindControl<UILabel>( UIObject.transform, ref lb_population, "Label_Population" );
		
		Transform	TransTopControl = NkUtil.GetChildNoRecursive( UIObject.transform, "Win" );
		BindControl<UIButtonEx>( TransTopControl, ref btn_close, "CloseButton" );
		BindControl<UIButtonEx>	( TransTopControl, ref btn_replay, "Btn_Replay" );
		BindControl<UIButtonEx>	( TransTopControl, ref btn_revenge, "Btn_Revenge" );
		BindControl<UIButtonEx>	( TransTopControl, ref btn_visit, "Btn_Visit" );
		BindControl<UIButtonEx>	( TransTopControl, ref btn_visit, "Btn_Visit" );
		BindControl<UIButtonEx>	( TransTopControl, ref m_BtnShader, "Btn_Share" );

		BindControl<UILabel>( btn_replay.transform, ref lb_replay, "Label" );

		Transform TransTitle = NkUtil.GetChildNoRecursive( UIObject.transform, "Title" );
		BindControl<UILabel>( TransTitle, ref lb_name, "Label_Target" );
		BindControl<UILabel>( TransTitle, ref lb_time, "Label_receiveTime" );

		// EncounterInfo
		BindControl<UISprite>( TransTitle, ref spr_face, "Sprite_TargetFace" );
		// A UITexture is placed on the face sprite's object with the same pivot, depth and size,
		// so a downloaded portrait draws in the same spot; UpdateUserPortrait switches between the
		// two.
		if ( null != spr_face )
		{
			tex_face = spr_face.gameObject.GetComponent<UITexture>();
			if ( null == tex_face )
				tex_face = spr_face.gameObject.AddComponent<UITexture>();

			tex_face.pivot	= spr_face.pivot;
			tex_face.depth	= spr_face.depth;
			tex_face.SetDimensions( spr_face.width, spr_face.height );
		}

		trans_attack = NkUtil.GetChildNoRecursive(TransTitle, "TextBox_Attack");
		trans_defense = NkUtil.GetChildNoRecursive(TransTitle, "TextBox_Defence");
		BindControl<UISprite>(TransTitle, ref spr_rankinggroup, "Sprite_TargetGrade");
		Transform trans_resource = NkUtil.GetChildNoRecursive(TransTitle, "Resource1");
		BindControl<UILabel>(trans_resource, ref lb_resource, "Label_Resource1Qty");
		Transform trans_score = NkUtil.GetChildNoRecursive(TransTitle, "EnemyScore");
		BindControl<UILabel>(trans_score, ref lb_score, "Label_Score");
		BindControl<UILabel>(TransTitle, ref lb_destroy, "Label_DstroyRate");
		BindControl<UILabel>(TransTitle, ref lb_guildName, "Label_GuildName");

		// Toggle, Button
		Transform	TransToggle_UsedUnit		= NkUtil.GetChildNoRecursive(TransTitle, "Label_UsedUnitTitle");
		BindControl<UIToggle>(TransToggle_UsedUnit, ref toggle_UsedUnit, "Sprite_bg");
		BindControl<UIButtonEx>(TransToggle_UsedUnit, ref btn_UsedUnit, "Sprite_bg");

		Trans_BootyTitle			= NkUtil.GetChildNoRecursive(TransTitle, "Label_BootyTitle");
		BindControl<UIToggle>(Trans_BootyTitle, ref toggle_Booty, "Sprite_bg");
		BindControl<UIButtonEx>(Trans_BootyTitle, ref btn_Booty, "Sprite_bg");

		Transform TransUsedUnitPanel = NkUtil.GetChildNoRecursive( UIObject.transform, "UsedUnitPanel" );
		sv_usedunit = TransUsedUnitPanel.GetComponent<UIScrollView>();
		Transform Trans_Grid_UsedUnit	= NkUtil.GetChildNoRecursive( TransUsedUnitPanel, "Grid_UsedUnit" );
		grid_usedunit = Trans_Grid_UsedUnit.GetComponent<UIGrid>();

		// Rows are looked up by two-digit number from 01; the loop stops at the first missing
		// name, so rows after a gap in the numbering are not bound.
		int nCnt = 1;
		while (true)
        {
            string name = string.Format( "BattleResultUsedUnitList{0:D2}", nCnt );
            Transform trans = NkUtil.GetChild(Trans_Grid_UsedUnit, name );
			if (trans == null)
                break;

            UsedUnitInfo info = new UsedUnitInfo();
            info.trans = trans;

            BindControl<UISprite>(trans, ref info.spr_portrait, "Sprite_Face");
            BindControl<UILabel>(trans, ref info.lb_num, "Label_count");
            BindControl<UILabel>(trans, ref info.lb_level, "Label_Level");
			BindControl<UILabel>(trans, ref info.Label_UsePopulationNum, "Label_UsePopulationNum" );
			BindControl<UILabel>(trans, ref info.label_exp, "Label_Exp" );
			BindControl<UISprite>(trans, ref info.sprite_background_exp, "Background_Exp" );
			BindControl<UIProgressBar>(trans, ref info.progressbar_foreground_exp, "Foreground_Exp" );

            usedunit_infos.Add(info);

			nCnt++;
		}

		// The booty grid is activated before its slots are cloned and bound; set_data hides it
		// again so the used-unit tab shows first.
		BindControl<UIGrid>(TransUsedUnitPanel, ref grid_Booty, "Grid_BootySprite" );
		grid_Booty.gameObject.SetActive( true );
		SetControlBootyList();
	}

	#region Controller Booty
	/// <summary>
	/// Uses the grid's first child as a template: it is hidden, five copies are appended after it,
	/// and children 0 to 4 are then renamed and bound. Child 0 is the template itself, so the bound
	/// slots are the template plus the following copies. The copies are made from the hidden
	/// template, so they start hidden, and Set_UI_Booty shows the ones it fills.
	/// </summary>
	void SetControlBootyList()
	{
		Transform	TransBooty = grid_Booty.transform.GetChild(0);
		if ( null == TransBooty )
		{
			NDebug.LogError( "Transform is null" );
			return;
		}
		TransBooty.gameObject.SetActive( false );

		const int	nBOOTY_COUNT = 5;

		//갯수 맞추기 위해서 복사 해놓자.
		Copy_Grid_GameObject( TransBooty, nBOOTY_COUNT );

		for ( int i = 0; i < nBOOTY_COUNT; ++i )
		{
			GameObject	gameRoot= grid_Booty.transform.GetChild(i).gameObject;
			if ( null == gameRoot )
				continue ;

			// Slots are named Booty_01 to Booty_05 by their index plus one.
			gameRoot.name	= string.Format( "{0}_{1:D2}", "Booty", i + 1 );
			BootyInfo_UI	Booty_UI = new BootyInfo_UI();
			Booty_UI.GameObj_Root	= gameRoot;

			BindControl<UILabel>(gameRoot.transform, ref Booty_UI.Label_Num, "Label_count");
			BindControl<UISprite>(gameRoot.transform, ref Booty_UI.Sprite_Pot, "Sprite_Face");

			list_BootyInfos.Add( Booty_UI );
		}
	}

	#endregion

	/// <summary>
	/// Wires each button to its click handler; the used-unit and booty tab buttons sit on the same
	/// objects as their toggles.
	/// </summary>
	public override void BindUIEvents()
	{
		BindEvent(btn_close, new EventDelegate.Callback(OnClick_Close));
		BindEvent(btn_replay, new EventDelegate.Callback(OnClick_Replay));
		BindEvent(btn_revenge, new EventDelegate.Callback(OnClick_Revenge));
		BindEvent(btn_visit, new EventDelegate.Callback(OnClick_Visit));
		BindEvent( m_BtnShader, new EventDelegate.Callback(OnClick_Shader) );
		BindEvent(btn_UsedUnit, new EventDelegate.Callback(OnClick_UsedUnit));
		BindEvent(btn_Booty, new EventDelegate.Callback(OnClick_Booty));

	}

	/// <summary>
	/// Resets the view to empty: every unit row and both attack and defense boxes hidden and the
	/// text labels cleared, so values from a previously shown record do not linger before set_data
	/// runs.
	/// </summary>
	public override void SetControl()
	{
		base.SetControl();

		foreach (var info in usedunit_infos)
			info.trans.gameObject.SetActive(false);

		sv_usedunit.ResetPosition();
		grid_usedunit.Reposition();

		grid_Booty.Reposition();

		lb_name.text = string.Empty;
		lb_time.text = string.Empty;

		trans_attack.gameObject.SetActive(false);
		trans_defense.gameObject.SetActive(false);

		lb_resource.text = string.Empty;
		lb_score.text = string.Empty;

		lb_destroy.text = string.Empty;
		lb_guildName.text = string.Empty;
	}
	/// <summary>
	/// Clones TransChild a_nCopyCount times under the same parent with the same scale and name;
	/// clones are appended as the last children, so the indices of existing children stay the same.
	/// </summary>
	void	Copy_Grid_GameObject( Transform  TransChild, int a_nCopyCount )
	{
		for ( int i = 0; i < a_nCopyCount; ++i )
		{
			GameObject tempGameObj	= Instantiate( TransChild.gameObject ) as GameObject;

			tempGameObj.transform.parent		= TransChild.parent;
			tempGameObj.transform.localScale	= TransChild.localScale;
			tempGameObj.name		= TransChild.name;

		}
	}


	/// <summary>
	/// Sends the detail request for one record and shows the loading spinner, which set_data hides
	/// at its end. Both IDs are kept for set_data and for sharing.
	/// </summary>
	public void set_plunderid(long iUserID, long plunderid)
	{
		PROTOCOL.GAME.GS_PLUNDER_RESULT_DETAIL_REQ request = new PROTOCOL.GAME.GS_PLUNDER_RESULT_DETAIL_REQ();
        request.plunderid = plunderid;
        PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_PLUNDER_RESULT_DETAIL_REQ, request);
		GlobalFunc.ShowLoadingSpin(true);

		m_i64PlundleID		= plunderid;
		m_i64UserID			= iUserID;
    }

	// 병종별로 정렬하면 자동으로 레벨별로 사용된 유닛이 정렬되기 때문에 레벨별로는 추가 정렬을 하지 않아도 됨
	int _sort_unit_kind(PROTOCOL.COMMON.PLUNDER_RESULT_UNIT_INFO unit1, PROTOCOL.COMMON.PLUNDER_RESULT_UNIT_INFO unit2)
	{
		// The table side follows BattleRoomViewer.BattleType: PVP looks up defense-unit entries,
		// and PVE and any other type look up attack-unit entries.
		BaseTable.NrUnitInfoType unitinfotype;
		switch (BattleRoomViewer.BattleType) {
		case Simulator.SimBattleRoom.eBattleType.PVE:
			unitinfotype = BaseTable.NrUnitInfoType.ATK_UNIT;
			break;
		case Simulator.SimBattleRoom.eBattleType.PVP:
			unitinfotype = BaseTable.NrUnitInfoType.DEF_UNIT;
			break;
		default:
			unitinfotype = BaseTable.NrUnitInfoType.ATK_UNIT;
			break;
		}

		BaseTable.NrUnitInfo unitinfo1 = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(unit1.UnitKind, unitinfotype);
		BaseTable.NrUnitInfo unitinfo2 = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(unit2.UnitKind, unitinfotype);

		// Comparison for List.Sort by ascending sortnum; e.g. sortnum 3 and 7 give -4, so unit1
		// comes first.
		return unitinfo1.sortnum - unitinfo2.sortnum;
	}

    /// <summary>
    /// Fills the view from the detail reply. The opponent's side supplies the name, rank icon,
    /// guild, portrait and visit target, while the viewer's side supplies gold and score. Unit rows
    /// are filled first, item rows continue in the next free rows, leftover rows are hidden, and
    /// booty goes to Set_UI_Booty.
    /// </summary>
    public void set_data(PROTOCOL.COMMON.PLUNDER_RESULT_INFO2 info, List<PROTOCOL.COMMON.PLUNDER_RESULT_UNIT_INFO> usedUnits, List<PROTOCOL.COMMON.PLUNDER_RESULT_ITEM_INFO> usedItems, List<PROTOCOL.COMMON.ITEM_INFO> list_StealItem, int RewardPrisoner, int RewardHorse)
	{
		// A viewer whose ID is not the attacker's is treated as the defender.
		bool isAttackUser = (info.UserID_Attack==m_i64UserID);

		trans_attack.gameObject.SetActive(isAttackUser);
		trans_defense.gameObject.SetActive(!isAttackUser);

		string text = NTextManager.Instance.GetText("interface", 2186);
		lb_time.text = string.Format("{0} {1}", PublicMethod.ConvertTimeShortString((int)info.AttackTime, false), text);
		lb_resource.text = string.Format("{0:N0}", isAttackUser ? info.winGold_Attack : info.winGold_Defense);
		lb_destroy.text = string.Format("{0}%", info.DestroyPercent);
		spr_rankinggroup.spriteName = NrTSingleton<TableRankingGroupInfo>.Instance.get_rankingIcon(isAttackUser ? info.rankinggroup_defense : info.rankinggroup_attack);
		lb_name.text = isAttackUser ? TKString.NEWString(info.szID_Defense) : TKString.NEWString(info.szID_Attack);
		lb_score.text = string.Format("{0:N0}", isAttackUser ? info.winScore_Attack : info.winScore_Defense);
		btn_visit.data = isAttackUser ? info.UserID_Defense : info.UserID_Attack;

		// Portraits are requested only outside the editor; the result arrives through
		// DownloadUserPortrait or UpdateUserPortrait.
		if(TsPlatform.IsEditor == false)
		{
			long iUserID = isAttackUser ? info.UserID_Defense : info.UserID_Attack;

			NrTSingleton<PortraitManager>.Instance.SetUserPortrait( iUserID
																	, DownloadUserPortrait
																	, UpdateUserPortrait);
			

		}

		// The replay code label reads AttackDate_PlunderID, the same date and ID that
		// OnClick_Replay uses to build the replay URL.
		string AttackDate = TKString.NEWString(info.AttackDate);

		//Plundle ID를 ReplayFILE 이름으로 사용하기 위한 코드
		lb_replay_filename.text = string.Format( "{0}_{1}", AttackDate , info.PlunderID );

		//길드 이름
		string guildName = TKString.NEWString(isAttackUser ? info.szGuildName_defense : info.szGuildName_attack);
		// An empty or null guild name hides the label instead of showing blank text.
		bool bEnableName = !string.IsNullOrEmpty(guildName);
		lb_guildName.gameObject.SetActive(bEnableName);

		if (bEnableName)
			lb_guildName.text =guildName;

		// 되갚기 버튼
		bool bIsRevenge = (isAttackUser == false) && (info.IsRevenge == 0);

		// Revenge is offered only to the defender of a record with IsRevenge 0, and the button is
		// updated only while the battle record list dialog is visible; otherwise it keeps the
		// state set in Open.
		New_BattleRecordDlg battleRecoredDlg = UIFormManager.Instance.GetUIForm<New_BattleRecordDlg>("battlerecord_new2");


		if (battleRecoredDlg.Visible) {
			btn_revenge.isEnabled = bIsRevenge;
			btn_revenge.data = bIsRevenge ? info : null;
		}

		// 리플레이 데이터 여부
		bool bIsReplay = info.IsReplay > 0;

		// The replay button is enabled only when IsReplay is positive, and its label switches
		// between two interface texts. It carries the record for OnClick_Replay in both cases.
		btn_replay.isEnabled = bIsReplay;
		btn_replay.data = info;
        lb_replay.text = NTextManager.Instance.GetText("Interface", bIsReplay ? "71" : "75", string.Empty);


		// 사용 유닛 설정
		int unitSlot;
        var population = 0 ;
		int unitListNumber;
		
		// Sorts the caller's list in place before rows are filled, so row order follows sortnum.
		usedUnits.Sort(_sort_unit_kind);
		

		// unitSlot is shared with the item loop below. After this loop it points at the first row
		// not used by a unit; e.g. with 8 rows and 3 units it stays at 3, so items start in the
		// fourth row.
		for (unitSlot = 0; unitSlot < usedunit_infos.Count; ++unitSlot)
		{
			if (unitSlot >= usedUnits.Count)
				break;

			usedunit_infos[unitSlot].trans.gameObject.SetActive(true);
			UsedUnitInfo info1 = usedunit_infos[unitSlot];
			PROTOCOL.COMMON.PLUNDER_RESULT_UNIT_INFO info2 = usedUnits[unitSlot];


			// Same side choice as _sort_unit_kind, but this lookup also takes the unit level.
			BaseTable.NrUnitInfoType unitinfotype;
			switch (BattleRoomViewer.BattleType) {
			case Simulator.SimBattleRoom.eBattleType.PVE:
				unitinfotype = BaseTable.NrUnitInfoType.ATK_UNIT;
				break;
			case Simulator.SimBattleRoom.eBattleType.PVP:
				unitinfotype = BaseTable.NrUnitInfoType.DEF_UNIT;
				break;
			default:
				unitinfotype = BaseTable.NrUnitInfoType.ATK_UNIT;
				break;
			}


			BaseTable.NrUnitInfo info3 = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(info2.UnitKind, info2.UnitLevel, unitinfotype);

			// Population adds Space times UnitCount for each unit; e.g. 10 units of Space 2 and 4
			// of Space 5 give 40.
			population += info3.Space * info2.UnitCount;

			// Unit 이미지 설정
			GameObject pPortraitAtlasObject  = TsLoaderManager.Instance.Load_Object( "ArtResources/UI/Atlas/NewImageAtlas_Attack", TsLoadRequest.LoadType.None);
			info1.spr_portrait.atlas = pPortraitAtlasObject.GetComponent<UIAtlas>();
			info1.spr_portrait.spriteName = string.Format( "Pot_{0}_attackMain", info3.Code );

			info1.lb_level.text = string.Format("Lv.{0}", info2.UnitLevel);
            info1.lb_num.text = string.Format("{0}", info2.UnitCount);
			// Count and population labels are hidden for units whose Space is 0.
			info1.lb_num.gameObject.SetActive( 0 != info3.Space );

			info1.Label_UsePopulationNum.text = info3.Space.ToString();
			info1.Label_UsePopulationNum.gameObject.SetActive( 0 != info3.Space );

			info1.label_exp.text = string.Format("+{0:N0}", info2.UnitExpAdd);
			// The exp label shows only for a positive gain, and both exp bar parts are hidden on
			// every unit row.
			info1.label_exp.gameObject.SetActive(0 < info2.UnitExpAdd);
			if( null != info1.sprite_background_exp )
				info1.sprite_background_exp.gameObject.SetActive(false);
			if(info1.progressbar_foreground_exp)
				info1.progressbar_foreground_exp.gameObject.SetActive(false);
        }

		lb_population.text = string.Format("{0}",population);

		// 사용 아이템 설정
		unitListNumber = 0;

		// Items take one row each from unitSlot onward until rows or items run out; unitListNumber
		// indexes usedItems separately from the row index.
		while (unitSlot < usedunit_infos.Count)
		{
			if (unitListNumber >= usedItems.Count)
				break;

			usedunit_infos[unitSlot].trans.gameObject.SetActive(true);
			UsedUnitInfo info1 = usedunit_infos[unitSlot];
			PROTOCOL.COMMON.PLUNDER_RESULT_ITEM_INFO info2 = usedItems[unitListNumber];

			BaseTable.NrItemInfo info3 = NrTSingleton<BaseTable.TableItem>.Instance.Get(info2.itemkind, info2.itemlevel);

			// Unit 이미지 설정
			GameObject pPortraitAtlasObject  = TsLoaderManager.Instance.Load_Object( "ArtResources/UI/Atlas/IconItemAtlas", TsLoadRequest.LoadType.None);
			info1.spr_portrait.atlas = pPortraitAtlasObject.GetComponent<UIAtlas>();
			info1.spr_portrait.spriteName = info3.ITEM_IMAGE;

			info1.lb_level.text = string.Format("Lv.{0}", info3.ITEM_LV);
            info1.lb_num.text = string.Format("{0}", info2.itemcount);
			unitSlot++;
			unitListNumber++;
        }

		// Rows past the last unit or item are hidden, so rows used by a previous record do not
		// stay visible.
		for ( ; unitSlot < usedunit_infos.Count; ++unitSlot)
			usedunit_infos[unitSlot].trans.gameObject.SetActive(false);

		Set_UI_Booty( list_StealItem, RewardPrisoner, RewardHorse, isAttackUser );
		
		sv_usedunit.ResetPosition();
		grid_usedunit.Reposition();

		// Both grids are repositioned, and then the booty grid is hidden so the used-unit tab
		// shows first, matching the toggle Open selects.
		grid_Booty.Reposition();

		grid_usedunit.gameObject.SetActive( true );
		grid_Booty.gameObject.SetActive( false );

		// Hides the spinner started by set_plunderid.
		GlobalFunc.ShowLoadingSpin(false);
	}

	/// <summary>
	/// Hides every booty slot and refills from slot 0 in a fixed order: prisoners, then horses
	/// (both only when the viewer attacked), then stolen items. nInputIndex is the next free slot.
	/// </summary>
	public void		Set_UI_Booty( List<PROTOCOL.COMMON.ITEM_INFO> list_StealItem, int RewardPrisoner, int RewardHorse, bool isAttackUser )
	{
		for ( int i = 0; i < list_BootyInfos.Count; ++i )
			list_BootyInfos[i].GameObj_Root.SetActive(false);


		// The booty title is hidden when there is nothing to show, and shown again otherwise.
		if ( 0 >= RewardPrisoner && 0 >= RewardHorse && 0 >= list_StealItem.Count )
		{
			Trans_BootyTitle.gameObject.SetActive( false );
			return;
		}
		Trans_BootyTitle.gameObject.SetActive( true );

		// 순서대로 정보를 넣기 위한 Index
		int		nInputIndex	= 0;

		// Prisoner and horse counts get slots only for the attacker; a defender's slots hold
		// stolen items alone.
		if ( isAttackUser )
		{
			// 죄수
			if ( BOOTY_PRISONER <= RewardPrisoner )
			{
				list_BootyInfos[nInputIndex].GameObj_Root.SetActive(true);
				list_BootyInfos[nInputIndex].Label_Num.text			= string.Format("{0}", RewardPrisoner );
				list_BootyInfos[nInputIndex].Sprite_Pot.spriteName	= "Icon_prisoner";
				nInputIndex++;
			}

			// 군마
			if ( BOOTY_HORSE <= RewardHorse )
			{
				list_BootyInfos[nInputIndex].GameObj_Root.SetActive(true);
				list_BootyInfos[nInputIndex].Label_Num.text		= string.Format("{0}", RewardHorse );
				// The horse slot takes its icon from table item 56; if that entry is missing, the
				// sprite keeps its earlier name.
				BaseTable.NrItemInfo ItemInfo = NrTSingleton<BaseTable.TableItem>.Instance.Get( 56 ) as BaseTable.NrItemInfo;
				if ( null != ItemInfo)
				{
					list_BootyInfos[nInputIndex].Sprite_Pot.spriteName	= ItemInfo.ITEM_IMAGE;
				}
				nInputIndex++;
			}
		}

		// 볶은 아이템
		if ( 0 < list_StealItem.Count )
		{
			// Each entry takes the next slot; entries beyond list_BootyInfos.Count are not shown.
			for ( int i = 0; i < list_StealItem.Count && nInputIndex < list_BootyInfos.Count; ++i )
			{
				PROTOCOL.COMMON.ITEM_INFO		NodeItemInfo = list_StealItem[i];

				list_BootyInfos[nInputIndex].GameObj_Root.SetActive(true);
				list_BootyInfos[nInputIndex].Label_Num.text		= string.Format("{0}", NodeItemInfo.ItemNum );
				// The icon comes from the item table by kind, and the count label shows ItemNum.
				BaseTable.NrItemInfo ItemInfo = NrTSingleton<BaseTable.TableItem>.Instance.Get( NodeItemInfo.ItemKind ) as BaseTable.NrItemInfo;
				if ( null != ItemInfo)
				{
					list_BootyInfos[nInputIndex].Sprite_Pot.spriteName	= ItemInfo.ITEM_IMAGE;
				}
				nInputIndex++;
			}
		}
	}




	/// <summary>
	/// Turns the button's BoxCollider on or off with bActive, so clicks are blocked when it is
	/// false, and sets the Normal or Disabled visual state to match; the button needs a
	/// BoxCollider.
	/// </summary>
	void SetButtonDisable
	(UIButtonEx Button, bool bActive)
	{
		BoxCollider collider = Button.GetComponent<BoxCollider>();
		collider.enabled = bActive;
		
		if (bActive) {
			Button.SetState(UIButtonColor.State.Normal, true);
		} else {
			Button.SetState(UIButtonColor.State.Disabled, true);		
		}
	}

	/// <summary>
	/// Each time the form opens, the used-unit tab is selected at once without tweening. Share is
	/// enabled only while ChatManager.Instance.IsGuild is true and the battle record list dialog is
	/// visible, and revenge follows the list's visibility alone.
	/// </summary>
	public override void Open()
	{
		const bool	bPVP	= true;
		base.Open();

		toggle_UsedUnit.value = true;
		toggle_UsedUnit.instantTween = true;


		New_BattleRecordDlg	battleRecoredDlg = UIFormManager.Instance.GetUIForm<New_BattleRecordDlg>("battlerecord_new2");
		SetButtonDisable( m_BtnShader
						, ( ChatManager.Instance.IsGuild && ( battleRecoredDlg.Visible == bPVP ) ) );
		SetButtonDisable( btn_revenge, battleRecoredDlg.Visible );
	}

	/// <summary>
	/// Same as the UIButtonEx overload, for plain UIButton arguments.
	/// </summary>
	void SetButtonDisable(UIButton Button, bool bActive)
	{
		BoxCollider collider = Button.GetComponent<BoxCollider>();
		collider.enabled = bActive;

		if (bActive)
		{
			Button.SetState(UIButtonColor.State.Normal, true);
		}
		else
		{
			Button.SetState(UIButtonColor.State.Disabled, true);
		}
	}

	void OnClick_Close()
	{
		UIFormManager.Instance.CloseUIForm<BattleRecordDetailDlg>();
	}



	/// <summary>
	/// Returns early when toggle_UsedUnit.value is already true; otherwise it shows the used-unit
	/// grid, hides the booty grid and repositions.
	/// </summary>
	void	OnClick_UsedUnit()
	{
		if ( toggle_UsedUnit.value)
			return ;
		grid_Booty.gameObject.SetActive( false );
		grid_usedunit.gameObject.SetActive( true );

		grid_usedunit.Reposition();
	}

	/// <summary>
	/// Returns early when toggle_Booty.value is already true; otherwise it shows the booty grid,
	/// hides the used-unit grid and repositions.
	/// </summary>
	void	OnClick_Booty()
	{
		if ( toggle_Booty.value)
			return ;
		grid_Booty.gameObject.SetActive( true );
		grid_usedunit.gameObject.SetActive( false );

		grid_Booty.Reposition();
	}

	/// <summary>
	/// Reads the record from the clicked button's data. fm.simulatordata is split on '_' into a
	/// date part and a time part. A record dated before that date, or on that date while the
	/// current time is at or before the time part, gets a system message instead of a replay.
	/// </summary>
	void OnClick_Replay()
	{
		PROTOCOL.COMMON.PLUNDER_RESULT_INFO2 info = (PROTOCOL.COMMON.PLUNDER_RESULT_INFO2)(((UIButtonEx)UIButton.current).data);

		string AttackDate = TKString.NEWString(info.AttackDate);
		GameObject fmGO = GameObject.Find("@MainFrameWork");
		MainFramework fm = fmGO.GetComponent<MainFramework>();

		if(fm != null)
		{
			string[] replayValidDateTime = fm.simulatordata.Split(new Char[] { '_' });

			// Both dates are compared as integers, so both strings must be all digits or
			// Convert.ToInt32 throws.
			if(System.Convert.ToInt32(AttackDate) <= System.Convert.ToInt32(replayValidDateTime[0]))
			{
				if(System.Convert.ToInt32(AttackDate) == System.Convert.ToInt32(replayValidDateTime[0]))
				{
					// Hour is unpadded and minute padded to two digits, so 9:05 gives 905 and
					// 14:30 gives 1430; at 9:05 against a time part of 930, 905 is at or below it
					// and the replay is refused.
					string nowTime = string.Format("{0}{1:D2}", System.DateTime.Now.Hour,System.DateTime.Now.Minute);
					
					if(System.Convert.ToInt32(nowTime) <= System.Convert.ToInt32(replayValidDateTime[1]))
					{
						GlobalFunc.SetSystemMessage(NTextManager.Instance.GetText("System", 294), GameDef.eSYSTEM_MESSAGE_TYPE.DEFAULT_MESSAGE);
						return;
					}
				}
				else
				{
					GlobalFunc.SetSystemMessage(NTextManager.Instance.GetText("System", 294), GameDef.eSYSTEM_MESSAGE_TYPE.DEFAULT_MESSAGE);
					return;
				}
			}
		}

		NDebug.LogWarning("OnClick_Replay date = " + AttackDate);
		// Otherwise the replay stage is built from the record's date and plunder ID and the stage
		// move is reserved.
		SimReplayStage stage = new SimReplayStage(GlobalFunc.GetReplayURL(true, AttackDate, info.PlunderID));
		stage.set_plunder_result_info(info);
		StageSystem.ReserveMoveStage(stage);
    }

	/// <summary>
	/// Stops with a message when soldier capacity is under 20 and the quest check is true. With no
	/// guard time left, it sends a revenge target search against the record's attacker at once.
	/// Otherwise it asks for confirmation and passes the defender, attacker and plunder IDs as
	/// comma-separated user data to DeleGetRevengeInfo.
	/// </summary>
	void OnClick_Revenge()
	{
		PROTOCOL.COMMON.PLUNDER_RESULT_INFO2 info = (PROTOCOL.COMMON.PLUNDER_RESULT_INFO2)(((UIButtonEx)UIButton.current).data);

		int nTotalUnitCount = NrTSingleton<CTerritory>.Instance.GetTotalUnitCapacity(GameDef.eSOLIDER_TYPE.SOLIDER); //로얄보병, 활궁병, 기병대만 얻어옴
		if (20 > nTotalUnitCount && NrTSingleton<QuestManager>.Instance.IsComplete(1, 1, 5))
		{
			string textENo = NTextManager.Instance.GetText("Interface", "1524", string.Empty);
			string textF = string.Empty;

			NrTSingleton<CTextParser>.Instance.ReplaceParam(ref textF, textENo, "param", 20);
			GlobalFunc.SetSystemMessage(textF, GameDef.eSYSTEM_MESSAGE_TYPE.DEFAULT_MESSAGE);
			return;
		}

		// Set before the request on both the immediate path and the confirmation path.
		NrTSingleton<CTerritory>.Instance.IsSimulatorBattle = true;

		//보호 시간 만료
		if ( 0L == NrTSingleton<CTerritory>.Instance.GuardTime )
		{
			PROTOCOL.GAME.GS_PLUNDER_TARGET_SEARCH_REQ	request = new PROTOCOL.GAME.GS_PLUNDER_TARGET_SEARCH_REQ();
			request.UID				= NrTSingleton<CUser>.Instance.UID;
			request.DefenseUIDX		= info.UserID_Attack;
			request.PlunderID		= info.PlunderID;
			request.Type			= (int)PROTOCOL.GAME.GS_PLUNDER_TARGET_SEARCH_REQ.eSEARCH_TYPE.REVENGE;
			PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_PLUNDER_TARGET_SEARCH_REQ, request);
		} 
		else
		{
			string text = NTextManager.Instance.GetText( "Interface", "1525", string.Empty );
			string	TextInfo = string.Format("{0},{1},{2}",info.UserID_Defense,info.UserID_Attack, info.PlunderID);
			NrTSingleton<MessageBox>.Instance.SetMessage( MessageBox.Type.MESSAGEBOX_TYPE1
														, DeleGetRevengeInfo
														, null, NTextManager.Instance.GetText("Interface","1526", string.Empty)
														, text, TextInfo );
		}

	}

	/// <summary>
	/// Parses the user data built in OnClick_Revenge: index 1 is the attacker, used as the target,
	/// and index 2 is the plunder ID, while index 0 is not read. E.g. "5,9,100" targets user 9 for
	/// plunder 100.
	/// </summary>
	void DeleGetRevengeInfo(string userdata)
	{
		string[] str = userdata.Split(new[] { ',' });
		long defenseUIDX = long.Parse(str[1]);
		long plunderID = long.Parse(str[2]);

		PROTOCOL.GAME.GS_PLUNDER_TARGET_SEARCH_REQ request = new PROTOCOL.GAME.GS_PLUNDER_TARGET_SEARCH_REQ();
		request.UID				= NrTSingleton<CUser>.Instance.UID;
		request.DefenseUIDX		= defenseUIDX;
		request.PlunderID		= plunderID;
		request.Type			= (int)PROTOCOL.GAME.GS_PLUNDER_TARGET_SEARCH_REQ.eSEARCH_TYPE.REVENGE; 
		PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_PLUNDER_TARGET_SEARCH_REQ, request);
	}

	void OnClick_Visit()
	{
		// The target comes from the button data, which set_data sets to the opponent's user ID.
		long visitUserID = (long)(((UIButtonEx)UIButton.current).data);

		PROTOCOL.GAME.GS_TERRITORY_VISIT_REQ request = new PROTOCOL.GAME.GS_TERRITORY_VISIT_REQ();
		request.visitUserID = visitUserID;
		PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_TERRITORY_VISIT_REQ, request);
	}

	/// <summary>
	/// Shows a confirmation box, with OnClick_Shader_Yes as its callback.
	/// </summary>
	void OnClick_Shader()
	{
		string text1 = NTextManager.Instance.GetText( "Interface", "169" );
		string text2 = NTextManager.Instance.GetText( "Interface", "1527" );

		NrTSingleton<MessageBox>.Instance.SetMessage(MessageBox.Type.MESSAGEBOX_TYPE1
													, OnClick_Shader_Yes
													, null, text2, text1);
	}
	/// <summary>
	/// Posts the plunder ID as a replay chat message, closes both the list and detail dialogs, and
	/// sets StartResultReplay on the chat manager.
	/// </summary>
	void OnClick_Shader_Yes(string UserData)
	{
		ChatManager.Instance.SendChatMassage( m_i64PlundleID.ToString(), ChatManager.eChatType.CT_REPLAY );
		UIFormManager.Instance.CloseUIForm<New_BattleRecordDlg>("battlerecord_new2");
		UIFormManager.Instance.CloseUIForm<BattleRecordDetailDlg>("BattleRecord_Detail2");

		ChatManager.Instance.StartResultReplay	= true;
	}

	/// <summary>
	/// Download callback. It gets the user ID from the request URL and shows the texture, or the
	/// fallback sprite on error. Only successful downloads are cached in PortraitManager, and all
	/// the work is done before the single yield break.
	/// </summary>
	IEnumerator DownloadUserPortrait(WWW www, bool error)
	{
		long userID = GlobalFunc.GetUserIDFromURL(www.url);
		Texture texture = error ? null : www.texture;
		UpdateUserPortrait(userID, texture, error);

		if (!error)
		{
			NrTSingleton<PortraitManager>.Instance.AddUserPortrait(userID, texture);
		}

		yield break;
	}

	void UpdateUserPortrait(long userID, Texture texture, bool error)
	{
		const bool	bEnable	= true;
		// Unity's overloaded null check makes this true once the form's object is destroyed, so
		// late downloads are ignored; hidden forms are skipped too.
		if (null == this)
			return;

		if (!UIObject.activeInHierarchy)
			return;

		// tex_face or spr_face 중에 하나는 이미지 설정이 실패해도 보여야 됨
		tex_face.enabled	= !error;
		// spr_face is enabled exactly when error is true, so the texture shows on success and the
		// sprite on error.
		spr_face.enabled	= bEnable == error;

		if (error)
			return;

		// A non-positive user ID or a null texture leaves mainTexture unchanged.
		if (0L >= userID)
			return;

		if (null == texture)
			return;

		tex_face.mainTexture	= texture;
	}
}
