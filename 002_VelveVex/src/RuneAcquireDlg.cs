/*
 * Shows the outcome of a rune purchase or compose. Callers first pick a box kind with
 * set_item_box_kind and queue runes with add_rune, because Open calls update_runes, which fills
 * one child slot under Runes_Info per rune and sets the cost label for that box kind. Open also
 * resets compose_grade and the one-more-time guard, so SetComposeGrade belongs after Open. Most
 * reveal steps (success or fail panel, rune slots, sounds, button grid, notices) are scheduled by
 * method name through Unity's Invoke with a delay, letting callers stage them in sequence; Close
 * empties the rune list.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using ValtaNix;


using PROTOCOL;
using PROTOCOL.GAME;
using PROTOCOL.GAME.ID;

using Simulator;

public class RuneAcquireDlg : UIForm
{
	public static string UI_NAME = @"Runes_Get";

	Transform	trans_runes;

	UILabel		label_runes_get;
	UILabel		label_cost_cash;
	UILabel		label_cost_exploit;

	GameObject	gameobj_cash;
	GameObject	gameobj_exploit;

	GameObject	gameobj_btn_grid;
	GameObject	gameobj_sprite_bg;

	GameObject	gameobj_fail_info;
	GameObject	gameobj_success_info;
	GameObject	gameobj_btn_ok;

	GameObject	gameobj_Notice_RunesGet;
	GameObject	gameobj_Notice_Mail;

	UILabel		label_ComfortItem;

	/// <summary>
	/// Both table rows below are looked up with this same kind in set_item_box_kind; update_runes
	/// skips the cost labels when either row is null.
	/// </summary>
	int											item_box_kind;
	BaseTable.NrItemBoxInfo						item_box_info;
	BaseTable.NrRuneStore						rune_store_info;

	/// <summary>
	/// Order matters: runes[i] is drawn into child i of trans_runes, and child 0 is the slot
	/// ActiveFixRune reveals while the rest are revealed by ActiveSideRune.
	/// </summary>
	List<Simulator.RUNE_INFO>					runes			= new List<RUNE_INFO>();

	int											compose_grade = 0;

	/// <summary>
	/// Set on the first one-more-time click and cleared only by Open, so later clicks do nothing,
	/// even when that first click returned early without sending a request.
	/// </summary>
	bool										check_one_more_btn = false;

	#region override Method
	public override void BindUIControls()
	{
		Transform trans_win = NkUtil.GetChildNoRecursive( UIObject.transform, @"Win" );
		gameobj_sprite_bg		= NkUtil.GetChildNoRecursive( trans_win, @"Sprite_BlackBg" ).gameObject;

		trans_runes				= NkUtil.GetChildNoRecursive( UIObject.transform, @"Runes_Info" );

		Transform trans_btn_grid	= NkUtil.GetChildNoRecursive( UIObject.transform, @"BtnGrid" );
		gameobj_btn_grid			= trans_btn_grid.gameObject;

		UIButton btn_one_more_time = null;
		BindControl<UIButton>( trans_btn_grid, ref btn_one_more_time, @"Btn_OneMoreTime" );
		BindEvent( btn_one_more_time, onclick_one_more_time );

		UIButtonEx btn_enter = null;
		BindControl<UIButtonEx>( trans_btn_grid, ref btn_enter, @"Btn_Enter" );
		// Btn_Enter here, the notice's Btn_Ok and the compose Btn_Ok all close the form.
		BindEvent( btn_enter, Close );

		gameobj_cash = NkUtil.GetChild( trans_btn_grid, @"CostCash" ).gameObject;
		BindControl<UILabel>( gameobj_cash.transform, ref label_cost_cash, @"Label_Cost" );

		gameobj_exploit = NkUtil.GetChild( trans_btn_grid, @"CostExploit" ).gameObject;
		BindControl<UILabel>( gameobj_exploit.transform, ref label_cost_exploit, @"Label_Cost" );

		BindControl<UILabel>( UIObject.transform, ref label_runes_get, @"Label_RunesGet" );

		Transform trans_compose		= NkUtil.GetChildNoRecursive( UIObject.transform, @"Compose" );
		// The Compose parent is switched on once here; its Success_Info, Fail_Info and Btn_Ok
		// children are hidden one by one in Open instead.
		trans_compose.gameObject.SetActive( true );

		gameobj_Notice_RunesGet = NkUtil.GetChildNoRecursive( UIObject.transform, @"Notice_RunesGet" ).gameObject;
		UIButtonEx btn_ok_Notice_RunesGet_temp = null;
		BindControl( gameobj_Notice_RunesGet.transform, ref btn_ok_Notice_RunesGet_temp, @"Btn_Ok" );
		BindEvent( btn_ok_Notice_RunesGet_temp, Close );

		gameobj_Notice_Mail		= NkUtil.GetChildNoRecursive( UIObject.transform, @"Notice_Mail" ).gameObject;

		gameobj_fail_info		= NkUtil.GetChildNoRecursive( trans_compose, @"Fail_Info" ).gameObject;
		BindControl<UILabel>( gameobj_fail_info.transform, ref label_ComfortItem, @"Label_ComfortItem" );

		gameobj_success_info	= NkUtil.GetChildNoRecursive( trans_compose, @"Success_Info" ).gameObject;

		gameobj_btn_ok			= NkUtil.GetChildNoRecursive( trans_compose, @"Btn_Ok" ).gameObject;
		UIButtonEx btn_ok = null;
		BindControl<UIButtonEx>( gameobj_btn_ok.transform, ref btn_ok, @"Btn_Ok" );
		BindEvent( btn_ok, Close );
	}

	/// <summary>
	/// Open resets this to 0, so call it after Open and before ActiveFailInfo, which reads it.
	/// </summary>
	public void SetComposeGrade( int grade )
	{
		compose_grade = grade;
	}

	public override void Open()
	{
		base.Open();

		// update_runes hides every slot before filling it, so the runes stay invisible after Open
		// until ActiveRunes reveals them.
		update_runes();


		ActiveBtnGrid( false );
		ActiveLabelRuneGet( false );
		ActiveNoticeMail( false );


		gameobj_success_info.SetActive( false );
		gameobj_fail_info.SetActive( false );
		gameobj_btn_ok.SetActive( false );


		// Grade 0 is what ActiveFailInfo looks up unless SetComposeGrade runs afterwards.
		compose_grade = 0;

		check_one_more_btn = false;
	}
	
	public void Open( float delay_time )
	{
		Invoke( "Open", delay_time );
	}

	public void Close( float delay_time )
	{
		Invoke( "Close", delay_time );
	}

	public override void Close()
	{
		base.Close();


		// Clearing here means the next Open shows only runes added after this Close.
		runes_clear();
	}
	#endregion

	public void set_item_box_kind( int _kind )
	{
		item_box_kind	= _kind;
		item_box_info	= NrTSingleton<BaseTable.TableItemBoxInfo>.Instance.Get( item_box_kind );
		rune_store_info	= NrTSingleton<BaseTable.TableRuneStore>.Instance.Get( item_box_kind );
	}

	public void runes_clear()
	{
		runes.Clear();
	}

	public void add_rune( int rune_kind, int rune_level )
	{
		Simulator.RUNE_INFO info = new Simulator.RUNE_INFO();
		info.kind	= rune_kind;
		info.level	= rune_level;
		runes.Add( info );
	}

	public void ActiveSuccessInfo( float delay_time )
	{
		Invoke( "active_success_info", delay_time );
	}

	void active_success_info()
	{
		gameobj_success_info.SetActive( true );
		gameobj_btn_ok.SetActive( true );

		TweenAlpha alpha = gameobj_success_info.GetComponent< TweenAlpha >();
		alpha.ResetToBeginning();
		alpha.PlayForward();

		TweenScale scale = gameobj_success_info.GetComponent< TweenScale >();
		scale.ResetToBeginning();
		scale.PlayForward();
	}

	public void ActiveFailInfo( float delay_time )
	{
		Invoke( "active_fail_info", delay_time );

		// The label text is set at once, while the panel itself appears only after the delay; e.g.
		// fail_take_exploit 12500 shows as "12,500" in an en-US culture, and a missing row leaves
		// the label empty.
		BaseTable.NrRuneComposeInfo compose_info = NrTSingleton<BaseTable.TableRuneCompose>.Instance.Get( compose_grade );
		if( compose_info != null )
		{
			label_ComfortItem.text = string.Format( "{0:N0}", compose_info.fail_take_exploit );
		}
		else
		{
			label_ComfortItem.text = string.Empty;
		}
	}

	void active_fail_info()
	{
		gameobj_fail_info.SetActive( true );
		gameobj_btn_ok.SetActive( true );

		TweenAlpha alpha = gameobj_fail_info.GetComponent< TweenAlpha >();
		alpha.ResetToBeginning();
		alpha.PlayForward();

		TweenScale scale = gameobj_fail_info.GetComponent< TweenScale >();
		scale.ResetToBeginning();
		scale.PlayForward();
	}

	/// <summary>
	/// true reveals slot 0 only; false reveals slots 1 and up.
	/// </summary>
	public void ActiveRunes( float delay_time, bool fix_rune )
	{
		if( fix_rune == true )
			Invoke( "ActiveFixRune", delay_time );
		else
			Invoke( "ActiveSideRune", delay_time );
	}


	public void PlayComposeSuccessSound( float delay_time )
	{
		Invoke( "play_compose_success_sound", delay_time );
	}

	void play_compose_success_sound()
	{
		AudioManager.Instance.PlayUI( MainCameraController.FollowTarget, @"ETC/ui_sfx_runes_comp_success", AudioManager.ePlayType.FORCE );
	}

	public void PlayComposeFailSound( float delay_time )
	{
		Invoke( "play_compose_fail_sound", delay_time );
	}

	void play_compose_fail_sound()
	{
		AudioManager.Instance.PlayUI( MainCameraController.FollowTarget, @"ETC/ui_sfx_runes_comp_fail", AudioManager.ePlayType.FORCE );
	}



	void ActiveFixRune()
	{
		Transform trans = trans_runes.GetChild( 0 );
		trans.gameObject.SetActive( true );
	}

	void ActiveSideRune()
	{
		// Starts at 1 to skip the slot 0 that ActiveFixRune handles.
		for( int i=1; i<trans_runes.childCount; i++ )
		{
			Transform trans = trans_runes.GetChild( i );
			trans.gameObject.SetActive( true );			
		}
	}

	/// <summary>
	/// Fills slots from the rune list and shows the cost for the current box. With 3 runes and 5
	/// child slots, slots 0 to 2 get icon, attribute sprite, grade text and name, and slots 3 and 4
	/// are skipped; all 5 end inactive either way.
	/// </summary>
	void update_runes()
	{
		// With no runes the whole Runes_Info group is hidden and the cost labels are left as they
		// were.
		if( runes.Count <= 0 )
		{
			trans_runes.gameObject.SetActive( false );
			return;
		}

		trans_runes.gameObject.SetActive( true );

		for( int i=0; i<trans_runes.childCount; i++ )
		{
			Transform trans = trans_runes.GetChild( i );
			trans.gameObject.SetActive( false );

			if( i >= runes.Count )
				continue;

			RUNE_INFO _rune_info = runes[ i ];

			BaseTable.NrItemBasicInfo basic_info = NrTSingleton< BaseTable.TableItemBasicInfo >.Instance.Get( _rune_info.kind, _rune_info.level ); 
			BaseTable.NrRuneDetailInfo detail_info = NrTSingleton< BaseTable.TableRuneDetailInfo >.Instance.Get( _rune_info.kind, _rune_info.level );
	
			UISprite sprite = null;
			BindControl( trans, ref sprite, @"Sprite_port" );
			sprite.spriteName = basic_info.icon_sprite;

			UISprite sprite_atb = null;
			BindControl( trans, ref sprite_atb, @"Sprite_ATB" );
			sprite_atb.spriteName = NrTSingleton<BaseTable.TableRuneDetailInfo>.Instance.GetSpriteATB( _rune_info.kind, _rune_info.level );

			UILabel label = null;

			BindControl( trans, ref label, @"Label_Text" );

			// The grade text comes from the compose table row for the rune's detail grade, not
			// from the rune's level.
			BaseTable.NrRuneComposeInfo compose_info = NrTSingleton<BaseTable.TableRuneCompose>.Instance.Get( detail_info.grade );

			label.text = NTextManager.Instance.GetText( "item", compose_info.grade_text_key );

			BindControl( trans, ref label, @"Label_Name" );
			label.text = NTextManager.Instance.GetText( basic_info.text_type_name, basic_info.text_key_name, string.Empty );
		}

		// Without both table rows the cost labels keep whatever text they had before.
		if( item_box_info == null )
			return;

		if( rune_store_info == null )
			return;

		label_cost_cash.text		= string.Format( "{0:N0}", rune_store_info.cash );
		label_cost_exploit.text		= string.Format( "{0:N0}", rune_store_info.exploit );


		// Only CASH and EXPLOIT boxes toggle the cost groups; any other type leaves both in their
		// earlier state.
		if( item_box_info._type == GameDef.eITEM_BOX.CASH )
		{
			gameobj_cash.SetActive( true );
			gameobj_exploit.SetActive( false );
		}
		else if( item_box_info._type == GameDef.eITEM_BOX.EXPLOIT )
		{
			gameobj_cash.SetActive( false );
			gameobj_exploit.SetActive( true );
		}
	}


	/// <summary>
	/// Checks the user's balance against the store price for the current box kind and, if it is
	/// enough, sends a buy request for that kind.
	/// </summary>
	void onclick_one_more_time()
	{
		if( check_one_more_btn == true )
			return;

		check_one_more_btn = true;

		// The tables are read again here rather than reusing the cached fields; this local
		// item_box_info shadows the field.
		int								box_kind		= item_box_kind;
		BaseTable.NrItemBoxInfo			item_box_info	= NrTSingleton< BaseTable.TableItemBoxInfo >.Instance.Get( box_kind );
		if( item_box_info == null )
			return;

		BaseTable.NrRuneStore			store_info		= NrTSingleton< BaseTable.TableRuneStore >.Instance.Get( box_kind );
		if( store_info == null )
			return;

		if( item_box_info._type == GameDef.eITEM_BOX.CASH )
		{
			if( NrTSingleton< CUser >.Instance.Cash < store_info.cash )				//보유 캐쉬 부족
			{
				 GlobalFunc.SetSystemMessage( 73 );						//	메세지 출력
				return;
			}
		}
		else if( item_box_info._type == GameDef.eITEM_BOX.EXPLOIT )
		{
			if( NrTSingleton< CUser >.Instance.Exploit < store_info.exploit )		//보유 전공 포인트 부족
			{
				GlobalFunc.SetSystemMessage( 74 );						//	메세지 출력
				return;
			}
		}

		// The request carries only the box kind.
		GS_RUNE_BUY_REQ body		= new GS_RUNE_BUY_REQ();
		body.kind = box_kind;

		PROTOCOL.SendPacket.GetInstance().SendObject( ePACKET_ID.GS_RUNE_BUY_REQ, body );	
	}

	/// <summary>
	/// The Delay variants can only switch their object on; the matching Active methods switch on or
	/// off at once.
	/// </summary>
	public void DelayActiveBtnGrid( float delay_time )
	{
		Invoke( "trueBtnGrid", delay_time );
	}


	void trueBtnGrid()
	{
		gameobj_btn_grid.SetActive( true );
	}

	public void ActiveBtnGrid( bool active )
	{
		gameobj_btn_grid.SetActive( active );
	}

	public void ActiveBackSprite( bool active )
	{
		gameobj_sprite_bg.SetActive( active );
	}

	public void DelayActiveLabelRuneGet( float delay_time )
	{
		Invoke( "trueLabelRuneGet", delay_time );
	}

	void trueLabelRuneGet()
	{
		gameobj_Notice_RunesGet.SetActive( true );
	}

	public void ActiveLabelRuneGet( bool active )
	{
		gameobj_Notice_RunesGet.SetActive( active );
	}

	public void DelayActiveNoticeMail( float delay_time )
	{
		Invoke( "trueNoticeMail", delay_time );
	}

	void trueNoticeMail()
	{
		gameobj_Notice_Mail.SetActive( true );
	}

	public void ActiveNoticeMail( bool active )
	{
		gameobj_Notice_Mail.SetActive( active );
	}
}
