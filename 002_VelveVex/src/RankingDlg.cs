/*
 * A ranking dialog with three views: the user's battlefield (plunder) ranking, the overall
 * ranking, and a user search. Each view has its own scroll panel, grid and fixed set of ten row
 * widgets, all looked up by name in BindUIControls. The category toggles and the paging buttons
 * call SetCategory or _setpage. Those send a request or read RankingManager data, and the results
 * come back through one of three fill methods. Each fill method works out the page count, shows or
 * hides rows, writes each row through set_common_userinfo and asks for portraits. The matching
 * Download/Update portrait pair then places each portrait in the row whose stored userID matches.
 * cur_page, last_page, move_myranking and catergory are the state these methods share.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// A UIForm whose widgets are bound once in BindUIControls and wired in BindUIEvents, then filled
/// again on each category change or page change.
/// </summary>
public class RankingDlg : UIForm
{
	//---

	public enum eCATEGORY
	{
		/// <summary>
		/// NONE means no category has been chosen yet; Open checks for it to pick the starting tab.
		/// </summary>
		NONE = 0,
		BATTLEFIELD_RANKING,
		ALL_RANKING,
		SEARCH_USER
	}

	//---

	eCATEGORY catergory = eCATEGORY.NONE;
	/// <summary>
	/// Rows per page. The three row arrays below are sized from this value when the dialog is
	/// constructed, and every fill loop and portrait loop indexes those arrays up to this same
	/// value, so the two must agree.
	/// </summary>
	public static short RANKING_NUM_PER_PAGE = 10;

	/// <summary>
	/// One-based page being shown; each fill method overwrites it with the page it actually
	/// displayed.
	/// </summary>
	int cur_page = 1;
	/// <summary>
	/// Page count for the current data, kept at 1 or more by the fill methods; NextPage and
	/// LastPage clamp against it.
	/// </summary>
	int last_page = 0;
	/// <summary>
	/// Set by SetCategory so that the next search or battlefield result jumps to the page holding
	/// the current user; each fill method clears it after one use.
	/// </summary>
	bool move_myranking = false;

	/// <summary>
	/// The three category toggles; they are bound to OnClick_AllRanking, OnClick_MyBattleField and
	/// OnClick_SearchUser.
	/// </summary>
	class UICategoryInfo
	{
		public UIToggle cb_allranking;
		public UIToggle cb_mybattlefield;
		public UIToggle cb_searchuser;
	}
	UICategoryInfo ui_categoryinfo = new UICategoryInfo();

	/// <summary>
	/// Search input area, shown only in the SEARCH_USER category; the button reads input_name and
	/// starts a search from page 1.
	/// </summary>
	class UIMyRankingInfo_SearchUser
	{
		public Transform trans;
		public UIButtonEx btn_search;
		public UIInput input_name;
	}
	UIMyRankingInfo_SearchUser ui_myrankinginfo_searchuser = new UIMyRankingInfo_SearchUser();

	Transform trans_rankinginfo_common = null;
	Transform trans_rankinginfo_toprank = null;
	Transform trans_rankinginfo_searchuser = null;

	UIGrid grid_rankinginfo_common = null;
	UIGrid grid_rankinginfo_toprank = null;
	UIGrid grid_rankinginfo_searchuser = null;

	UIScrollView draggablepanel_rankinginfo_common = null;
	UIScrollView draggablepanel_rankinginfo_toprank = null;
	UIScrollView draggablepanel_rankinginfo_searchuser = null;

	/// <summary>
	/// Widgets shared by every kind of row half, so set_common_userinfo can fill a "my" half and an
	/// "other" half alike.
	/// </summary>
	class ui_common_userinfo
	{
		// my
		public Transform trans_ranking;
		public UILabel lb_ranking;
		public UISprite spr_ranking_icon;
		public UILabel lb_score;
		public UISprite spr_score_icon;

		public UILabel lb_username;
		public UISprite spr_userface;
		public UILabel lb_guildName;	// guildName 추가
		/// <summary>
		/// Only spr_face is used for portraits: a UITexture on the same object shows a downloaded
		/// image, and the sprite is the fallback when the download fails.
		/// </summary>
		public UISprite spr_face;		// 포트레이트 사용

		/// <summary>
		/// Created or fetched in BindUIControls, sized and layered to match spr_face so that a
		/// portrait covers the sprite exactly.
		/// </summary>
		public UITexture tex_face;
	}

	/// <summary>
	/// The half of a battlefield row that is shown when the row is the current user's own entry; it
	/// carries the battlefield-info button in place of a visit button.
	/// </summary>
	class UIRankingInfo_Common_MyInfo : ui_common_userinfo
	{
		public Transform trans;
		public UIButtonEx btn_battlefieldinfo;
	}

	/// <summary>
	/// The half of a battlefield row shown for any other user; btn_visit.data holds that user's id
	/// for OnClick_Visit.
	/// </summary>
	class UIRankingInfo_Common_OtherInfo : ui_common_userinfo
	{
		public Transform trans;
		public UIButtonEx btn_visit;
	}

	/// <summary>
	/// One battlefield row: both halves share the same row transform, and exactly one of them is
	/// active after a fill.
	/// </summary>
	class UIRankingInfo_Common
	{
		public Transform trans;
		public UIRankingInfo_Common_MyInfo myinfo;
		public UIRankingInfo_Common_OtherInfo otherinfo;

		//---
		public long userID = 0;
	}
	/// <summary>
	/// Ten row slots for the battlefield grid; they are filled in BindUIControls from children
	/// named Ranking_List_One_New01 through 10.
	/// </summary>
	UIRankingInfo_Common[] ui_rankinginfo_common = new UIRankingInfo_Common[ RANKING_NUM_PER_PAGE ];

	class UIRankingInfo_TopRank_MyInfo : ui_common_userinfo
	{
		public Transform trans;
		public UIButtonEx btn_battlefieldinfo;
	}

	class UIRankingInfo_TopRank_OtherInfo : ui_common_userinfo
	{
		public Transform trans;
		public UIButtonEx btn_visit;
	}

	/// <summary>
	/// One row of the overall ranking grid, with the same my/other split and userID matching as the
	/// battlefield rows.
	/// </summary>
	class UIRankingInfo_TopRank
	{
		public Transform trans;
		public UIRankingInfo_TopRank_MyInfo myinfo;
		public UIRankingInfo_TopRank_OtherInfo otherinfo;

		//---
		public long userID = 0;
	}
	/// <summary>
	/// Row slots for the overall ranking grid, bound to TopGrid children named
	/// Ranking_List_All_New01 through 10.
	/// </summary>
	UIRankingInfo_TopRank[] ui_rankinginfo_toprank = new UIRankingInfo_TopRank[ RANKING_NUM_PER_PAGE ];

	class UIRankingInfo_SearchUser_MyInfo : ui_common_userinfo
	{
		public Transform trans;
		public UIButtonEx btn_battlefieldinfo;
	}

	class UIRankingInfo_SearchUser_OtherInfo : ui_common_userinfo
	{
		public Transform trans;
		public UIButtonEx btn_visit;
	}

	/// <summary>
	/// One row of the search result grid; SetControl hides the ranking part of both halves for
	/// these rows.
	/// </summary>
	class UIRankingInfo_SearchUser
	{
		public Transform trans;
		public UIRankingInfo_SearchUser_MyInfo myinfo;
		public UIRankingInfo_SearchUser_OtherInfo otherinfo;

		//---
		public long userID = 0;
	}
	/// <summary>
	/// Row slots for the search grid, bound to DragGrid children with the same names as the
	/// top-rank rows but under a different parent.
	/// </summary>
	UIRankingInfo_SearchUser[] ui_rankinginfo_searchuser = new UIRankingInfo_SearchUser[ RANKING_NUM_PER_PAGE ];

	UIButton btn_close = null;

	/// <summary>
	/// Shows "current/last", rewritten by each fill method and reset to "1/1" by SetCategory.
	/// </summary>
	UILabel ui_lb_page = null;
	UIButton btn_page_firstpage = null;
	UIButton btn_page_lastpage = null;
	UIButton btn_page_nextpage = null;
	UIButton btn_page_prevpage = null;

	/// <summary>
	/// Label and icon on the battlefield toggle that show the current user's own grade, set in
	/// Open.
	/// </summary>
	UILabel ui_lb_my_battle_field = null;
	UISprite spr_my_battle_field = null;

	#region [ Help, Tab]

	UIButtonEx m_Btn_Help;

	/// <summary>
	/// Next and Before both open the PvP ranking dialog through OnClick_OpenPVPRanking.
	/// </summary>
	UIButtonEx m_Btn_Next;
	UIButtonEx m_Btn_Before;

	#endregion

	//---

	//---

	public override void BindUIControls()
	{
		// The three grid entries unloaded and then loaded here are the same names later used to
		// look up the grids: CommonGrid, TopGrid and DragGrid.
		NrTSingleton< PrefabControlSettings >.Instance.UnLoad( "Ranking_New_New", "CommonGrid" );
		NrTSingleton< PrefabControlSettings >.Instance.UnLoad( "Ranking_New_New", "TopGrid" );
		NrTSingleton< PrefabControlSettings >.Instance.UnLoad( "Ranking_New_New", "DragGrid" );

		NrTSingleton< PrefabControlSettings >.Instance.Load( "Ranking_New_New", "CommonGrid" );
		NrTSingleton< PrefabControlSettings >.Instance.Load( "Ranking_New_New", "TopGrid" );
		NrTSingleton< PrefabControlSettings >.Instance.Load( "Ranking_New_New", "DragGrid" );

		// Only the close button sits under the "Win" child; the other groups are looked up
		// directly under the form root.
		Transform trans_win = NkUtil.GetChildNoRecursive( this.UIObject.transform, "Win" );
		UIForm.BindControl< UIButton >( trans_win, ref this.btn_close, "Button_Close" );

		//---

		// category info
		Transform trans_categoryinfo = NkUtil.GetChildNoRecursive( this.UIObject.transform, "CheckBox" );
		UIForm.BindControl< UIToggle >( trans_categoryinfo, ref this.ui_categoryinfo.cb_allranking, "Checkbox_TopRanking" );
		UIForm.BindControl< UIToggle >( trans_categoryinfo, ref this.ui_categoryinfo.cb_mybattlefield, "Checkbox_MyBattleField" );
		UIForm.BindControl< UIToggle >( trans_categoryinfo, ref this.ui_categoryinfo.cb_searchuser, "Checkbox_SearchUser" );
		// The grade label and icon are children of the battlefield toggle itself, not of the
		// CheckBox group.
		UIForm.BindControl< UILabel >( ui_categoryinfo.cb_mybattlefield.transform, ref this.ui_lb_my_battle_field, "Label" );
		UIForm.BindControl< UISprite >( ui_categoryinfo.cb_mybattlefield.transform, ref this.spr_my_battle_field, "Sprite_MyBattleField" );

		// page info
		Transform trans_pagecontrol = NkUtil.GetChildNoRecursive( this.UIObject.transform, "Page" );
		UIForm.BindControl< UILabel >( trans_pagecontrol, ref this.ui_lb_page, "Label_Page" );
		UIForm.BindControl< UIButton >( trans_pagecontrol, ref this.btn_page_firstpage, "Button_FirstPage" );
		UIForm.BindControl< UIButton >( trans_pagecontrol, ref this.btn_page_lastpage, "Button_LastPage" );
		UIForm.BindControl< UIButton >( trans_pagecontrol, ref this.btn_page_nextpage, "Button_NextPage" );
		UIForm.BindControl< UIButton >( trans_pagecontrol, ref this.btn_page_prevpage, "Button_PreviousPage" );

		//---

		// search user ranking
		Transform trans_myrankinginfo_searchuser = NkUtil.GetChildNoRecursive( this.UIObject.transform, "MyInformation_SearchUser" );
		// The transform is kept so SetCategory can show the search input only in the SEARCH_USER
		// category.
		ui_myrankinginfo_searchuser.trans = trans_myrankinginfo_searchuser;
		UIForm.BindControl< UIButtonEx >( trans_myrankinginfo_searchuser, ref this.ui_myrankinginfo_searchuser.btn_search, "Button" );
		UIForm.BindControl< UIInput >( trans_myrankinginfo_searchuser, ref this.ui_myrankinginfo_searchuser.input_name, "Input" );

		// common
		this.trans_rankinginfo_common = NkUtil.GetChildNoRecursive( this.UIObject.transform, "DragPanel_Common" );
		// The scroll view sits on the panel transform itself and the grid is a child of it; the
		// fill methods call ResetPosition on the scroll view after the grid is repositioned.
		draggablepanel_rankinginfo_common = this.trans_rankinginfo_common.GetComponent< UIScrollView >();
		grid_rankinginfo_common = UITool.GetControl< UIGrid >(this.trans_rankinginfo_common.gameObject , "CommonGrid");

		// Binds the ten battlefield rows. Each row is looked up by a two-digit suffix built from i
		// + 1, so index 0 maps to "...01" and index 9 to "...10". Each row then gets a my half and
		// an other half, bound from its MyInfo and OtherInfo children.
		for(int i=0 ; i<ui_rankinginfo_common.Length ; ++i)
		{
			string str_name = string.Format( "Ranking_List_One_New{0:D2}", (i + 1) );
			Transform trans = NkUtil.GetChildNoRecursive( grid_rankinginfo_common.transform, str_name );
			this.ui_rankinginfo_common[ i ] = new UIRankingInfo_Common();
			this.ui_rankinginfo_common[ i ].trans = trans;
			this.ui_rankinginfo_common[ i ].myinfo = new UIRankingInfo_Common_MyInfo();
			this.ui_rankinginfo_common[ i ].otherinfo = new UIRankingInfo_Common_OtherInfo();

			//---

			// my
			this.ui_rankinginfo_common[ i ].myinfo.trans = NkUtil.GetChildNoRecursive( trans, "MyInfo" );
			// The battlefield-info button exists only in the my half, and the visit button only in
			// the other half; BindUIEvents relies on that split.
			this.ui_rankinginfo_common[ i ].myinfo.btn_battlefieldinfo = UITool.GetControl< UIButtonEx >(this.ui_rankinginfo_common[ i ].myinfo.trans , "Button_BattleFieldInfo");
			this.ui_rankinginfo_common[ i ].myinfo.trans_ranking = NkUtil.GetChildNoRecursive( this.ui_rankinginfo_common[ i ].myinfo.trans, "Ranking" );
			this.ui_rankinginfo_common[ i ].myinfo.lb_ranking = UITool.GetControl< UILabel >(this.ui_rankinginfo_common[ i ].myinfo.trans_ranking.gameObject , "Label_Ranking");
			this.ui_rankinginfo_common[ i ].myinfo.spr_ranking_icon = UITool.GetControl< UISprite >(this.ui_rankinginfo_common[ i ].myinfo.trans_ranking.gameObject , "Sprite_MyBattleField");
	
			Transform trans_myscore = NkUtil.GetChildNoRecursive(this.ui_rankinginfo_common[ i ].myinfo.trans, "ScoreInfo" );
			this.ui_rankinginfo_common[ i ].myinfo.lb_score = UITool.GetControl< UILabel >(trans_myscore.gameObject , "Label_Score");
			this.ui_rankinginfo_common[ i ].myinfo.spr_score_icon = UITool.GetControl< UISprite >(trans_myscore.gameObject , "Sprite_Icon_Score");

			Transform trans_myusershowinfo = NkUtil.GetChildNoRecursive( this.ui_rankinginfo_common[ i ].myinfo.trans, "UserInfo" );
			this.ui_rankinginfo_common[ i ].myinfo.lb_username = UITool.GetControl< UILabel >(trans_myusershowinfo.gameObject , "Label_Name");
			this.ui_rankinginfo_common[ i ].myinfo.spr_userface = UITool.GetControl< UISprite >(trans_myusershowinfo.gameObject , "Sprite_Face");
			UIForm.BindControl< UILabel >( trans_myusershowinfo, ref this.ui_rankinginfo_common[ i ].myinfo.lb_guildName, "Label_GuildName" );
			UIForm.BindControl< UISprite >( trans_myusershowinfo, ref this.ui_rankinginfo_common[ i ].myinfo.spr_face, "Sprite_Face" );
			// A portrait texture is set up only when the face sprite was found. Rows without one
			// keep tex_face null, and the portrait update methods would then have nothing to draw
			// on.
			if(null != this.ui_rankinginfo_common[ i ].myinfo.spr_face)
			{
				// A UITexture already on the sprite's object is reused; one is added only when
				// none exists, so binding again does not stack textures.
				this.ui_rankinginfo_common[ i ].myinfo.tex_face = this.ui_rankinginfo_common[ i ].myinfo.spr_face.gameObject.GetComponent<UITexture>();
				if(null == this.ui_rankinginfo_common[ i ].myinfo.tex_face)
					this.ui_rankinginfo_common[ i ].myinfo.tex_face = this.ui_rankinginfo_common[ i ].myinfo.spr_face.gameObject.AddComponent<UITexture>();

				// Copying pivot, depth and size puts the texture in the sprite's exact place, so
				// switching between the two in the portrait update methods does not move the
				// layout.
				this.ui_rankinginfo_common[ i ].myinfo.tex_face.pivot = this.ui_rankinginfo_common[ i ].myinfo.spr_face.pivot;
				this.ui_rankinginfo_common[ i ].myinfo.tex_face.depth = this.ui_rankinginfo_common[ i ].myinfo.spr_face.depth;
				this.ui_rankinginfo_common[ i ].myinfo.tex_face.SetDimensions(this.ui_rankinginfo_common[ i ].myinfo.spr_face.width, this.ui_rankinginfo_common[ i ].myinfo.spr_face.height);
			}

			// other
			this.ui_rankinginfo_common[ i ].otherinfo.trans = NkUtil.GetChildNoRecursive( trans, "OtherInfo" );
			this.ui_rankinginfo_common[ i ].otherinfo.btn_visit = UITool.GetControl< UIButtonEx >(this.ui_rankinginfo_common[ i ].otherinfo.trans , "Button_Visit");
			this.ui_rankinginfo_common[ i ].otherinfo.trans_ranking = NkUtil.GetChildNoRecursive( this.ui_rankinginfo_common[ i ].otherinfo.trans, "Ranking" );
			this.ui_rankinginfo_common[ i ].otherinfo.lb_ranking = UITool.GetControl< UILabel >(this.ui_rankinginfo_common[ i ].otherinfo.trans_ranking.gameObject , "Label_Ranking");
			this.ui_rankinginfo_common[ i ].otherinfo.spr_ranking_icon = UITool.GetControl< UISprite >(this.ui_rankinginfo_common[ i ].otherinfo.trans_ranking.gameObject , "Sprite_MyBattleField");
	
			Transform trans_otherscore = NkUtil.GetChildNoRecursive(this.ui_rankinginfo_common[ i ].otherinfo.trans, "ScoreInfo" );
			this.ui_rankinginfo_common[ i ].otherinfo.lb_score = UITool.GetControl< UILabel >(trans_otherscore.gameObject , "Label_Score");
			this.ui_rankinginfo_common[ i ].otherinfo.spr_score_icon = UITool.GetControl< UISprite >(trans_otherscore.gameObject , "Sprite_Icon_Score");

			Transform trans_othershowinfo = NkUtil.GetChildNoRecursive( this.ui_rankinginfo_common[ i ].otherinfo.trans, "UserInfo" );
			this.ui_rankinginfo_common[ i ].otherinfo.lb_username = UITool.GetControl< UILabel >(trans_othershowinfo.gameObject , "Label_Name");
			this.ui_rankinginfo_common[ i ].otherinfo.spr_userface = UITool.GetControl< UISprite >(trans_othershowinfo.gameObject , "Sprite_Face");
			UIForm.BindControl< UILabel >( trans_othershowinfo, ref this.ui_rankinginfo_common[ i ].otherinfo.lb_guildName, "Label_GuildName" );
			UIForm.BindControl< UISprite >( trans_othershowinfo, ref this.ui_rankinginfo_common[ i ].otherinfo.spr_face, "Sprite_Face" );
			// Same texture setup as the my half, so each half has its own portrait target.
			if(null != this.ui_rankinginfo_common[ i ].otherinfo.spr_face)
			{
				this.ui_rankinginfo_common[ i ].otherinfo.tex_face = this.ui_rankinginfo_common[ i ].otherinfo.spr_face.gameObject.GetComponent<UITexture>();
				if(null == this.ui_rankinginfo_common[ i ].otherinfo.tex_face)
					this.ui_rankinginfo_common[ i ].otherinfo.tex_face = this.ui_rankinginfo_common[ i ].otherinfo.spr_face.gameObject.AddComponent<UITexture>();

				this.ui_rankinginfo_common[ i ].otherinfo.tex_face.pivot = this.ui_rankinginfo_common[ i ].otherinfo.spr_face.pivot;
				this.ui_rankinginfo_common[ i ].otherinfo.tex_face.depth = this.ui_rankinginfo_common[ i ].otherinfo.spr_face.depth;
				this.ui_rankinginfo_common[ i ].otherinfo.tex_face.SetDimensions(this.ui_rankinginfo_common[ i ].otherinfo.spr_face.width, this.ui_rankinginfo_common[ i ].otherinfo.spr_face.height);
			}
		}

		// toprank
		this.trans_rankinginfo_toprank = NkUtil.GetChildNoRecursive( this.UIObject.transform, "DragPanel_TopRank" );
		draggablepanel_rankinginfo_toprank = this.trans_rankinginfo_toprank.GetComponent< UIScrollView >();
		grid_rankinginfo_toprank = UITool.GetControl< UIGrid >(this.trans_rankinginfo_toprank.gameObject , "TopGrid");
		// Binds the overall ranking rows the same way as the battlefield rows, from the TopGrid
		// panel.
		for(int i=0 ; i<ui_rankinginfo_toprank.Length ; ++i)
		{
			string str_name = string.Format( "Ranking_List_All_New{0:D2}", (i + 1) );
			Transform trans = NkUtil.GetChildNoRecursive( grid_rankinginfo_toprank.transform, str_name );
			this.ui_rankinginfo_toprank[ i ] = new UIRankingInfo_TopRank();
			this.ui_rankinginfo_toprank[ i ].trans = trans;
			this.ui_rankinginfo_toprank[ i ].myinfo = new UIRankingInfo_TopRank_MyInfo();
			this.ui_rankinginfo_toprank[ i ].otherinfo = new UIRankingInfo_TopRank_OtherInfo();

			//---

			// my
			this.ui_rankinginfo_toprank[ i ].myinfo.trans = NkUtil.GetChildNoRecursive( trans, "MyInfo" );
			this.ui_rankinginfo_toprank[ i ].myinfo.btn_battlefieldinfo = UITool.GetControl< UIButtonEx >(this.ui_rankinginfo_toprank[ i ].myinfo.trans , "Button_BattleFieldInfo");
			this.ui_rankinginfo_toprank[ i ].myinfo.trans_ranking = NkUtil.GetChildNoRecursive( this.ui_rankinginfo_toprank[ i ].myinfo.trans, "Ranking" );
			this.ui_rankinginfo_toprank[ i ].myinfo.lb_ranking = UITool.GetControl< UILabel >(this.ui_rankinginfo_toprank[ i ].myinfo.trans_ranking.gameObject , "Label_Ranking");
			this.ui_rankinginfo_toprank[ i ].myinfo.spr_ranking_icon = UITool.GetControl< UISprite >(this.ui_rankinginfo_toprank[ i ].myinfo.trans_ranking.gameObject , "Sprite_MyBattleField");
	
			Transform trans_myscore = NkUtil.GetChildNoRecursive(this.ui_rankinginfo_toprank[ i ].myinfo.trans, "ScoreInfo" );
			this.ui_rankinginfo_toprank[ i ].myinfo.lb_score = UITool.GetControl< UILabel >(trans_myscore.gameObject , "Label_Score");
			this.ui_rankinginfo_toprank[ i ].myinfo.spr_score_icon = UITool.GetControl< UISprite >(trans_myscore.gameObject , "Sprite_Icon_Score");

			Transform trans_myusershowinfo = NkUtil.GetChildNoRecursive( this.ui_rankinginfo_toprank[ i ].myinfo.trans, "UserInfo" );
			this.ui_rankinginfo_toprank[ i ].myinfo.lb_username = UITool.GetControl< UILabel >(trans_myusershowinfo.gameObject , "Label_Name");
			this.ui_rankinginfo_toprank[ i ].myinfo.spr_userface = UITool.GetControl< UISprite >(trans_myusershowinfo.gameObject , "Sprite_Face");
			UIForm.BindControl< UILabel >( trans_myusershowinfo, ref this.ui_rankinginfo_toprank[ i ].myinfo.lb_guildName, "Label_GuildName" );
			UIForm.BindControl< UISprite >( trans_myusershowinfo, ref this.ui_rankinginfo_toprank[ i ].myinfo.spr_face, "Sprite_Face" );
			if(null != this.ui_rankinginfo_toprank[ i ].myinfo.spr_face)
			{
				this.ui_rankinginfo_toprank[ i ].myinfo.tex_face = this.ui_rankinginfo_toprank[ i ].myinfo.spr_face.gameObject.GetComponent<UITexture>();
				if(null == this.ui_rankinginfo_toprank[ i ].myinfo.tex_face)
					this.ui_rankinginfo_toprank[ i ].myinfo.tex_face = this.ui_rankinginfo_toprank[ i ].myinfo.spr_face.gameObject.AddComponent<UITexture>();

				this.ui_rankinginfo_toprank[ i ].myinfo.tex_face.pivot = this.ui_rankinginfo_toprank[ i ].myinfo.spr_face.pivot;
				this.ui_rankinginfo_toprank[ i ].myinfo.tex_face.depth = this.ui_rankinginfo_toprank[ i ].myinfo.spr_face.depth;
				this.ui_rankinginfo_toprank[ i ].myinfo.tex_face.SetDimensions(this.ui_rankinginfo_toprank[ i ].myinfo.spr_face.width, this.ui_rankinginfo_toprank[ i ].myinfo.spr_face.height);
			}

			// other
			this.ui_rankinginfo_toprank[ i ].otherinfo.trans = NkUtil.GetChildNoRecursive( trans, "OtherInfo" );
			this.ui_rankinginfo_toprank[ i ].otherinfo.btn_visit = UITool.GetControl< UIButtonEx >(this.ui_rankinginfo_toprank[ i ].otherinfo.trans , "Button_Visit");
			this.ui_rankinginfo_toprank[ i ].otherinfo.trans_ranking = NkUtil.GetChildNoRecursive( this.ui_rankinginfo_toprank[ i ].otherinfo.trans, "Ranking" );
			this.ui_rankinginfo_toprank[ i ].otherinfo.lb_ranking = UITool.GetControl< UILabel >(this.ui_rankinginfo_toprank[ i ].otherinfo.trans_ranking.gameObject , "Label_Ranking");
			this.ui_rankinginfo_toprank[ i ].otherinfo.spr_ranking_icon = UITool.GetControl< UISprite >(this.ui_rankinginfo_toprank[ i ].otherinfo.trans_ranking.gameObject , "Sprite_MyBattleField");
	
			Transform trans_otherscore = NkUtil.GetChildNoRecursive(this.ui_rankinginfo_toprank[ i ].otherinfo.trans, "ScoreInfo" );
			this.ui_rankinginfo_toprank[ i ].otherinfo.lb_score = UITool.GetControl< UILabel >(trans_otherscore.gameObject , "Label_Score");
			this.ui_rankinginfo_toprank[ i ].otherinfo.spr_score_icon = UITool.GetControl< UISprite >(trans_otherscore.gameObject , "Sprite_Icon_Score");

			Transform trans_othershowinfo = NkUtil.GetChildNoRecursive( this.ui_rankinginfo_toprank[ i ].otherinfo.trans, "UserInfo" );
			this.ui_rankinginfo_toprank[ i ].otherinfo.lb_username = UITool.GetControl< UILabel >(trans_othershowinfo.gameObject , "Label_Name");
			this.ui_rankinginfo_toprank[ i ].otherinfo.spr_userface = UITool.GetControl< UISprite >(trans_othershowinfo.gameObject , "Sprite_Face");
			UIForm.BindControl< UILabel >( trans_othershowinfo, ref this.ui_rankinginfo_toprank[ i ].otherinfo.lb_guildName, "Label_GuildName" );
			UIForm.BindControl< UISprite >( trans_othershowinfo, ref this.ui_rankinginfo_toprank[ i ].otherinfo.spr_face, "Sprite_Face" );
			if(null != this.ui_rankinginfo_toprank[ i ].otherinfo.spr_face)
			{
				this.ui_rankinginfo_toprank[ i ].otherinfo.tex_face = this.ui_rankinginfo_toprank[ i ].otherinfo.spr_face.gameObject.GetComponent<UITexture>();
				if(null == this.ui_rankinginfo_toprank[ i ].otherinfo.tex_face)
					this.ui_rankinginfo_toprank[ i ].otherinfo.tex_face = this.ui_rankinginfo_toprank[ i ].otherinfo.spr_face.gameObject.AddComponent<UITexture>();

				this.ui_rankinginfo_toprank[ i ].otherinfo.tex_face.pivot = this.ui_rankinginfo_toprank[ i ].otherinfo.spr_face.pivot;
				this.ui_rankinginfo_toprank[ i ].otherinfo.tex_face.depth = this.ui_rankinginfo_toprank[ i ].otherinfo.spr_face.depth;
				this.ui_rankinginfo_toprank[ i ].otherinfo.tex_face.SetDimensions(this.ui_rankinginfo_toprank[ i ].otherinfo.spr_face.width, this.ui_rankinginfo_toprank[ i ].otherinfo.spr_face.height);
			}
		}

		// searchuser
		this.trans_rankinginfo_searchuser = NkUtil.GetChildNoRecursive( this.UIObject.transform, "DragPanel_SearchUser" );
		draggablepanel_rankinginfo_searchuser = this.trans_rankinginfo_searchuser.GetComponent< UIScrollView >();
		grid_rankinginfo_searchuser = UITool.GetControl< UIGrid >(this.trans_rankinginfo_searchuser.gameObject , "DragGrid");
		// Binds the search rows with the same child names as the top-rank rows, but under the
		// DragGrid of the search panel.
		for(int i=0 ; i<ui_rankinginfo_searchuser.Length ; ++i)
		{
			string str_name = string.Format( "Ranking_List_All_New{0:D2}", (i + 1) );
			Transform trans = NkUtil.GetChildNoRecursive( grid_rankinginfo_searchuser.transform, str_name );
			this.ui_rankinginfo_searchuser[ i ] = new UIRankingInfo_SearchUser();
			this.ui_rankinginfo_searchuser[ i ].trans = trans;
			this.ui_rankinginfo_searchuser[ i ].myinfo = new UIRankingInfo_SearchUser_MyInfo();
			this.ui_rankinginfo_searchuser[ i ].otherinfo = new UIRankingInfo_SearchUser_OtherInfo();

			//---

			// my
			this.ui_rankinginfo_searchuser[ i ].myinfo.trans = NkUtil.GetChildNoRecursive( trans, "MyInfo" );
			this.ui_rankinginfo_searchuser[ i ].myinfo.btn_battlefieldinfo = UITool.GetControl< UIButtonEx >(this.ui_rankinginfo_searchuser[ i ].myinfo.trans , "Button_BattleFieldInfo");
			this.ui_rankinginfo_searchuser[ i ].myinfo.trans_ranking = NkUtil.GetChildNoRecursive( this.ui_rankinginfo_searchuser[ i ].myinfo.trans, "Ranking" );
			this.ui_rankinginfo_searchuser[ i ].myinfo.lb_ranking = UITool.GetControl< UILabel >(this.ui_rankinginfo_searchuser[ i ].myinfo.trans_ranking.gameObject , "Label_Ranking");
			this.ui_rankinginfo_searchuser[ i ].myinfo.spr_ranking_icon = UITool.GetControl< UISprite >(this.ui_rankinginfo_searchuser[ i ].myinfo.trans_ranking.gameObject , "Sprite_MyBattleField");
	
			Transform trans_myscore = NkUtil.GetChildNoRecursive(this.ui_rankinginfo_searchuser[ i ].myinfo.trans, "ScoreInfo" );
			this.ui_rankinginfo_searchuser[ i ].myinfo.lb_score = UITool.GetControl< UILabel >(trans_myscore.gameObject , "Label_Score");
			this.ui_rankinginfo_searchuser[ i ].myinfo.spr_score_icon = UITool.GetControl< UISprite >(trans_myscore.gameObject , "Sprite_Icon_Score");

			Transform trans_myusershowinfo = NkUtil.GetChildNoRecursive( this.ui_rankinginfo_searchuser[ i ].myinfo.trans, "UserInfo" );
			this.ui_rankinginfo_searchuser[ i ].myinfo.lb_username = UITool.GetControl< UILabel >(trans_myusershowinfo.gameObject , "Label_Name");
			this.ui_rankinginfo_searchuser[ i ].myinfo.spr_userface = UITool.GetControl< UISprite >(trans_myusershowinfo.gameObject , "Sprite_Face");
			UIForm.BindControl< UILabel >( trans_myusershowinfo, ref this.ui_rankinginfo_searchuser[ i ].myinfo.lb_guildName, "Label_GuildName" );
			UIForm.BindControl< UISprite >( trans_myusershowinfo, ref this.ui_rankinginfo_searchuser[ i ].myinfo.spr_face, "Sprite_Face" );
			if(null != this.ui_rankinginfo_searchuser[ i ].myinfo.spr_face)
			{
				this.ui_rankinginfo_searchuser[ i ].myinfo.tex_face = this.ui_rankinginfo_searchuser[ i ].myinfo.spr_face.gameObject.GetComponent<UITexture>();
				if(null == this.ui_rankinginfo_searchuser[ i ].myinfo.tex_face)
					this.ui_rankinginfo_searchuser[ i ].myinfo.tex_face = this.ui_rankinginfo_searchuser[ i ].myinfo.spr_face.gameObject.AddComponent<UITexture>();

				this.ui_rankinginfo_searchuser[ i ].myinfo.tex_face.pivot = this.ui_rankinginfo_searchuser[ i ].myinfo.spr_face.pivot;
				this.ui_rankinginfo_searchuser[ i ].myinfo.tex_face.depth = this.ui_rankinginfo_searchuser[ i ].myinfo.spr_face.depth;
				this.ui_rankinginfo_searchuser[ i ].myinfo.tex_face.SetDimensions(this.ui_rankinginfo_searchuser[ i ].myinfo.spr_face.width, this.ui_rankinginfo_searchuser[ i ].myinfo.spr_face.height);
			}

			// other
			this.ui_rankinginfo_searchuser[ i ].otherinfo.trans = NkUtil.GetChildNoRecursive( trans, "OtherInfo" );
			this.ui_rankinginfo_searchuser[ i ].otherinfo.btn_visit = UITool.GetControl< UIButtonEx >(this.ui_rankinginfo_searchuser[ i ].otherinfo.trans , "Button_Visit");
			this.ui_rankinginfo_searchuser[ i ].otherinfo.trans_ranking = NkUtil.GetChildNoRecursive( this.ui_rankinginfo_searchuser[ i ].otherinfo.trans, "Ranking" );
			this.ui_rankinginfo_searchuser[ i ].otherinfo.lb_ranking = UITool.GetControl< UILabel >(this.ui_rankinginfo_searchuser[ i ].otherinfo.trans_ranking.gameObject , "Label_Ranking");
			this.ui_rankinginfo_searchuser[ i ].otherinfo.spr_ranking_icon = UITool.GetControl< UISprite >(this.ui_rankinginfo_searchuser[ i ].otherinfo.trans_ranking.gameObject , "Sprite_MyBattleField");

			Transform trans_otherscore = NkUtil.GetChildNoRecursive(this.ui_rankinginfo_searchuser[ i ].otherinfo.trans, "ScoreInfo" );
			this.ui_rankinginfo_searchuser[ i ].otherinfo.lb_score = UITool.GetControl< UILabel >(trans_otherscore.gameObject , "Label_Score");
			this.ui_rankinginfo_searchuser[ i ].otherinfo.spr_score_icon = UITool.GetControl< UISprite >(trans_otherscore.gameObject , "Sprite_Icon_Score");

			Transform trans_othershowinfo = NkUtil.GetChildNoRecursive( this.ui_rankinginfo_searchuser[ i ].otherinfo.trans, "UserInfo" );
			this.ui_rankinginfo_searchuser[ i ].otherinfo.lb_username = UITool.GetControl< UILabel >(trans_othershowinfo.gameObject , "Label_Name");
			this.ui_rankinginfo_searchuser[ i ].otherinfo.spr_userface = UITool.GetControl< UISprite >(trans_othershowinfo.gameObject , "Sprite_Face");
			UIForm.BindControl< UILabel >( trans_othershowinfo, ref this.ui_rankinginfo_searchuser[ i ].otherinfo.lb_guildName, "Label_GuildName" );
			UIForm.BindControl< UISprite >( trans_othershowinfo, ref this.ui_rankinginfo_searchuser[ i ].otherinfo.spr_face, "Sprite_Face" );
			if(null != this.ui_rankinginfo_searchuser[ i ].otherinfo.spr_face)
			{
				this.ui_rankinginfo_searchuser[ i ].otherinfo.tex_face = this.ui_rankinginfo_searchuser[ i ].otherinfo.spr_face.gameObject.GetComponent<UITexture>();
				if(null == this.ui_rankinginfo_searchuser[ i ].otherinfo.tex_face)
					this.ui_rankinginfo_searchuser[ i ].otherinfo.tex_face = this.ui_rankinginfo_searchuser[ i ].otherinfo.spr_face.gameObject.AddComponent<UITexture>();

				this.ui_rankinginfo_searchuser[ i ].otherinfo.tex_face.pivot = this.ui_rankinginfo_searchuser[ i ].otherinfo.spr_face.pivot;
				this.ui_rankinginfo_searchuser[ i ].otherinfo.tex_face.depth = this.ui_rankinginfo_searchuser[ i ].otherinfo.spr_face.depth;
				this.ui_rankinginfo_searchuser[ i ].otherinfo.tex_face.SetDimensions(this.ui_rankinginfo_searchuser[ i ].otherinfo.spr_face.width, this.ui_rankinginfo_searchuser[ i ].otherinfo.spr_face.height);
			}
		}

		#region [ Help, Tab ]

		// Unlike the other lookups, the help button is found by a slash path into the Btn_Help
		// child.
		m_Btn_Help = UIObject.transform.Find("Btn_Help/Sprite_Btn").GetComponent<UIButtonEx>();

		// Before and Next are each looked up as a child of the same name under a root child of
		// that name.
		var btnBeforeTf = NkUtil.GetChildNoRecursive(this.UIObject.transform, "Btn_Before");
		UIForm.BindControl<UIButtonEx>(btnBeforeTf, ref m_Btn_Before, "Btn_Before");

		var btnNextTf = NkUtil.GetChildNoRecursive(this.UIObject.transform, "Btn_Next");
		UIForm.BindControl<UIButtonEx>(btnNextTf, ref m_Btn_Next, "Btn_Next");

		#endregion
	}

	public override void BindUIEvents()
	{
		UIForm.BindEvent( this.btn_close, OnClick_Close );

		// Every row in all three grids shares one pair of handlers. The visit handler tells rows
		// apart only by the button's data, so nothing here depends on the row index.
		foreach(UIRankingInfo_Common ranking_info in ui_rankinginfo_common)
		{
			UIForm.BindEvent( ranking_info.myinfo.btn_battlefieldinfo, OnClick_BattleFieldInfo );
			UIForm.BindEvent( ranking_info.otherinfo.btn_visit, OnClick_Visit );
		}

		foreach(UIRankingInfo_TopRank ranking_info in ui_rankinginfo_toprank)
		{
			UIForm.BindEvent( ranking_info.myinfo.btn_battlefieldinfo, OnClick_BattleFieldInfo );
			UIForm.BindEvent( ranking_info.otherinfo.btn_visit, OnClick_Visit );
		}

		foreach(UIRankingInfo_SearchUser ranking_info in ui_rankinginfo_searchuser)
		{
			UIForm.BindEvent( ranking_info.myinfo.btn_battlefieldinfo, OnClick_BattleFieldInfo );
			UIForm.BindEvent( ranking_info.otherinfo.btn_visit, OnClick_Visit );
		}

		// The search button starts a page-1 search with the typed name; paging afterwards goes
		// through _setpage.
		UIForm.BindEvent( ui_myrankinginfo_searchuser.btn_search, OnClick_Search );

		// The toggles fire on both check and uncheck, and each handler ignores the uncheck call.
		UIForm.BindEvent( ui_categoryinfo.cb_allranking, OnClick_AllRanking );
		UIForm.BindEvent( ui_categoryinfo.cb_mybattlefield, OnClick_MyBattleField );
		UIForm.BindEvent( ui_categoryinfo.cb_searchuser, OnClick_SearchUser );

		UIForm.BindEvent(this.btn_page_firstpage, OnClick_FirstPage);
		UIForm.BindEvent(this.btn_page_lastpage, OnClick_LastPage);
		UIForm.BindEvent(this.btn_page_nextpage, OnClick_NextPage);
		UIForm.BindEvent(this.btn_page_prevpage, OnClick_PrevPage);

		UIForm.BindEvent( m_Btn_Help, OnClickHelp );

		// Both tab arrows go to the same handler, which leaves this dialog for the PvP ranking
		// dialog.
		UIForm.BindEvent(m_Btn_Next, OnClick_OpenPVPRanking);
		UIForm.BindEvent(m_Btn_Before, OnClick_OpenPVPRanking);

		
	}

	public override void SetControl()
	{
		// Search rows never show the rank area; set_common_userinfo still writes into those hidden
		// labels.
		foreach(UIRankingInfo_SearchUser ranking_info in ui_rankinginfo_searchuser)
		{
			ranking_info.myinfo.trans_ranking.gameObject.SetActive( false );
			ranking_info.otherinfo.trans_ranking.gameObject.SetActive( false );
		}
	}

	public override void Open()
	{
		// Base opening runs before the category is chosen, so the toggles and panels are already
		// live when they are changed below.
		base.Open();

		//---

		// 자신이 공성 순위에 아직 들어가지 않았다면, 전체탭을 연다
		if(eCATEGORY.NONE == catergory)
		{
			// A Plunder_Grade of 0 or more starts on the battlefield tab; a negative grade starts
			// on the overall ranking. Switching the toggle on sends control through its bound
			// handler into SetCategory.
			if(NrTSingleton< CUser >.Instance.Plunder_Grade >= 0)
				ui_categoryinfo.cb_mybattlefield.value = true;
			else
				ui_categoryinfo.cb_allranking.value = true;
		}

		// When the dialog is reopened with a category already chosen, battlefield and overall data
		// are requested again. SEARCH_USER is left as it was, because a search needs a typed name.
		if( catergory == eCATEGORY.BATTLEFIELD_RANKING ||
			catergory == eCATEGORY.ALL_RANKING )
			this.SetCategory( catergory );

		string grade = string.Empty;
		// The own-grade label and icon are refreshed on each Open from the current Plunder_Grade.
		grade = NrTSingleton< RankingManager >.Instance.GetRankingName( NrTSingleton< CUser >.Instance.Plunder_Grade );

		this.ui_lb_my_battle_field.text = grade;
		this.spr_my_battle_field.spriteName = NrTSingleton< TableRankingGroupInfo >.Instance.get_rankingIcon( NrTSingleton< CUser >.Instance.Plunder_Grade );
	}

	/// <summary>
	/// Result callback for the overall ranking. user_ranking_info holds only the requested page's
	/// entries, so slot i maps straight to entry i, with no page offset. Entries past the array's
	/// end leave their rows hidden.
	/// </summary>
	void on_update_allranking_userranking( int total_userranking_num, int page, AllRanking_UserRankingInfo[] user_ranking_info )
	{
		//---

		// last page
		this.last_page = total_userranking_num / RANKING_NUM_PER_PAGE;
		if( (total_userranking_num % RANKING_NUM_PER_PAGE) > 0 ) ++this.last_page;
		this.last_page = Math.Max(this.last_page, 1);

		// move_myranking
		if(true == move_myranking)
			move_myranking = false;

		// cur page
		cur_page = page;
		
		// page
		this.ui_lb_page.text = string.Format( "{0}/{1}", this.cur_page, this.last_page );

		//---

		// 10명씩 짤라 출력
		for(int i=0 ; i<RANKING_NUM_PER_PAGE ; ++i)
		{
			if(i >= user_ranking_info.Length)
			{
				this.ui_rankinginfo_toprank[ i ].trans.gameObject.SetActive( false );
				continue;
			}

			this.ui_rankinginfo_toprank[ i ].trans.gameObject.SetActive( true );

			// The own entry is found by comparing character names, and it decides which half of
			// the row is shown and filled.
			bool b_my_ranking_info = (user_ranking_info[ i ].name == NrTSingleton< CUser >.Instance.CharName);
			ui_common_userinfo ui_userinfo = null;
			if(b_my_ranking_info)
			{
				this.ui_rankinginfo_toprank[ i ].myinfo.trans.gameObject.SetActive( true );
				this.ui_rankinginfo_toprank[ i ].otherinfo.trans.gameObject.SetActive( false );
				ui_userinfo = this.ui_rankinginfo_toprank[ i ].myinfo;
			}
			else
			{
				this.ui_rankinginfo_toprank[ i ].myinfo.trans.gameObject.SetActive( false );
				this.ui_rankinginfo_toprank[ i ].otherinfo.trans.gameObject.SetActive( true );
				ui_userinfo = this.ui_rankinginfo_toprank[ i ].otherinfo;
			}

			// Stored so that UpdateAllRankingPortrait can match a finished download back to this
			// row.
			ui_rankinginfo_toprank[ i ].userID = user_ranking_info[ i ].uid;

			set_common_userinfo( ui_userinfo,
				user_ranking_info[ i ].name,
				user_ranking_info[ i ].rank,
				user_ranking_info[ i ].score,
				user_ranking_info[ i ].ranking_group,
				user_ranking_info[ i ].guildName );

			// Portrait requests are skipped in the editor, so rows there keep the sprite in place
			// of a downloaded face.
			if (TsPlatform.IsEditor == false)
			{
				// 포트레이트 사용
				NrTSingleton<PortraitManager>.Instance.SetUserPortrait(
					user_ranking_info[ i ].uid,
					new RPU.WWWDownloadCallback(DownloadAllRankingPortrait),
					new PortraitManager.PortraitCallback(UpdateAllRankingPortrait)
					);
			}

			// Set even when the own half is shown; only the other half's visit button reads it.
			this.ui_rankinginfo_toprank[ i ].otherinfo.btn_visit.data = user_ranking_info[ i ].uid;
		}

		// Rows were toggled on and off above, so the grid lays them out again and the scroll view
		// goes back to its top.
		this.grid_rankinginfo_toprank.Reposition();
		this.draggablepanel_rankinginfo_toprank.ResetPosition();
	}

	/// <summary>
	/// Switching to the overall tab here runs the same path as the user clicking that toggle.
	/// </summary>
	public void on_battlefieldranking_nogroup_yes( string userdata )
	{
		ui_categoryinfo.cb_allranking.value = true;
	}

	/// <summary>
	/// Result callback for searches. Unlike the overall ranking, the list holds every match, and
	/// the page is cut out of it here using start_index.
	/// </summary>
	void on_update_searchuser_userranking( int page, System.Collections.Generic.List< SearchUserRanking_RankingInfo > searchuserranking_rankinginfo )
	{
		// 널일 경우, 검색 결과가 없음을 보여줌.
		if(0 == searchuserranking_rankinginfo.Count)
		{
			// An empty result only shows a message; the code below still runs and hides all ten
			// rows, with the label showing page 1 of 1.
			GlobalFunc.SetSystemMessage( ValtaNix.NTextManager.Instance.GetText( "PvP", 288 ), GameDef.eSYSTEM_MESSAGE_TYPE.INFO_MESSAGE );
		}

		//---

		// last page
		this.last_page = searchuserranking_rankinginfo.Count / RANKING_NUM_PER_PAGE;
		if( (searchuserranking_rankinginfo.Count % RANKING_NUM_PER_PAGE) > 0 ) ++this.last_page;
		this.last_page = Math.Max(this.last_page, 1);

		// move_myranking
		if(true == move_myranking)
		{
			move_myranking = false;
			foreach(SearchUserRanking_RankingInfo searchuserranking_item in searchuserranking_rankinginfo)
			{
				if(searchuserranking_item.name != NrTSingleton< CUser >.Instance.CharName)
					continue;
				
				// rank는 1부터 시작하므로 page 구할때는 1빼서 처리
				page = (searchuserranking_item.rank - 1) / RANKING_NUM_PER_PAGE + 1;
				break;
			}
		}

		// cur page
		cur_page = page;
		
		// page
		this.ui_lb_page.text = string.Format( "{0}/{1}", this.cur_page, this.last_page );

		//---

		int start_index = (cur_page - 1) * RANKING_NUM_PER_PAGE;

		// 10명씩 짤라 출력
		for(int i=0 ; i<RANKING_NUM_PER_PAGE ; ++i)
		{
			int index = start_index + i;

			if(index >= searchuserranking_rankinginfo.Count)
			{
				this.ui_rankinginfo_searchuser[ i ].trans.gameObject.SetActive( false );
				continue;
			}

			this.ui_rankinginfo_searchuser[ i ].trans.gameObject.SetActive( true );

			bool b_my_ranking_info = (searchuserranking_rankinginfo[ index ].name == NrTSingleton< CUser >.Instance.CharName);
			ui_common_userinfo ui_userinfo = null;
			if(b_my_ranking_info)
			{
				this.ui_rankinginfo_searchuser[ i ].myinfo.trans.gameObject.SetActive( true );
				this.ui_rankinginfo_searchuser[ i ].otherinfo.trans.gameObject.SetActive( false );
				ui_userinfo = this.ui_rankinginfo_searchuser[ i ].myinfo;
			}
			else
			{
				this.ui_rankinginfo_searchuser[ i ].myinfo.trans.gameObject.SetActive( false );
				this.ui_rankinginfo_searchuser[ i ].otherinfo.trans.gameObject.SetActive( true );
				ui_userinfo = this.ui_rankinginfo_searchuser[ i ].otherinfo;
			}

			// The row is indexed by slot i while the data is indexed by index, so the portrait
			// match finds the slot holding this user on the current page.
			ui_rankinginfo_searchuser[ i ].userID = searchuserranking_rankinginfo[ index ].uid;

			set_common_userinfo( ui_userinfo,
				searchuserranking_rankinginfo[ index ].name,
				searchuserranking_rankinginfo[ index ].rank,
				searchuserranking_rankinginfo[ index ].score,
				searchuserranking_rankinginfo[ index ].ranking_group,
				searchuserranking_rankinginfo[ index ].guildName );

			if (TsPlatform.IsEditor == false)
			{
				// 포트레이트 사용
				NrTSingleton<PortraitManager>.Instance.SetUserPortrait(
					searchuserranking_rankinginfo[ index ].uid,
					new RPU.WWWDownloadCallback(DownloadSearchListPortrait),
					new PortraitManager.PortraitCallback(UpdateSearchListPortrait)
					);
			}

			this.ui_rankinginfo_searchuser[ i ].otherinfo.btn_visit.data = searchuserranking_rankinginfo[ index ].uid;
		}

		// Same re-layout as the other fill methods, on the search grid and panel.
		this.grid_rankinginfo_searchuser.Reposition();
		this.draggablepanel_rankinginfo_searchuser.ResetPosition();
	}

	/// <summary>
	/// Reads the battlefield data already held by RankingManager and shows the given page; it sends
	/// no request.
	/// </summary>
	public void PlunderRankingUpdate( int i32Page )
	{
		this.Plunder_Ranking_Update( i32Page,
			NrTSingleton< RankingManager >.Instance.GetPlunderRankingData().Count(),
			NrTSingleton< RankingManager >.Instance.GetPlunderRankingData().GetPlunderRankingInfoList() );
	}

	/// <summary>
	/// Fills the battlefield grid from a full list. i32TotalGroupCnt sets the page count, while the
	/// list is sliced by page locally.
	/// </summary>
	public void Plunder_Ranking_Update( int i32Page, int i32TotalGroupCnt, System.Collections.Generic.List< PROTOCOL.COMMON.PLUNDER_RANGKING_INFO > PlunderRankingInfoList )
	{
		//---

		// last page
		this.last_page = i32TotalGroupCnt / RANKING_NUM_PER_PAGE;
		if( (i32TotalGroupCnt % RANKING_NUM_PER_PAGE) > 0 ) ++this.last_page;
		this.last_page = Math.Max(this.last_page, 1);

		// move_myranking
		if(true == move_myranking)
		{
			move_myranking = false;

			// The own entry is matched by UID here, not by name. The rank comes from the list
			// position plus the offset of cur_page, which SetCategory has just reset to 1.
			// Position 14 gives rank 15 and page (15 - 1) / 10 + 1 = 2.
			for(int i=0 ; i<PlunderRankingInfoList.Count ; ++i)
			{
				if( PlunderRankingInfoList[ i ].i64UserID != NrTSingleton< CUser >.Instance.UID )
					continue;

				int i32Rank = i + 1 + (cur_page - 1) * RANKING_NUM_PER_PAGE;
				i32Page = (i32Rank - 1) / RANKING_NUM_PER_PAGE + 1;
				break;
			}
		}

		// cur page
		cur_page = i32Page;
		
		// page
		this.ui_lb_page.text = string.Format( "{0}/{1}", this.cur_page, this.last_page );

		//---

		int start_index = (cur_page - 1) * RANKING_NUM_PER_PAGE;

		// 10명씩 짤라 출력
		for(int i=0 ; i<RANKING_NUM_PER_PAGE ; ++i)
		{
			int index = start_index + i;
			if(index >= PlunderRankingInfoList.Count)
			{
				this.ui_rankinginfo_common[ i ].trans.gameObject.SetActive( false );
				continue;
			}

			this.ui_rankinginfo_common[ i ].trans.gameObject.SetActive( true );

			// The nickname field is converted to a string before the comparison; the same
			// conversion feeds the name label below.
			bool b_my_ranking_info = (TKString.NEWString(PlunderRankingInfoList[ index ].szNickName) == NrTSingleton< CUser >.Instance.CharName);
			ui_common_userinfo ui_userinfo = null;
			if(b_my_ranking_info)
			{
				this.ui_rankinginfo_common[ i ].myinfo.trans.gameObject.SetActive( true );
				this.ui_rankinginfo_common[ i ].otherinfo.trans.gameObject.SetActive( false );
				ui_userinfo = this.ui_rankinginfo_common[ i ].myinfo;
			}
			else
			{
				this.ui_rankinginfo_common[ i ].myinfo.trans.gameObject.SetActive( false );
				this.ui_rankinginfo_common[ i ].otherinfo.trans.gameObject.SetActive( true );
				ui_userinfo = this.ui_rankinginfo_common[ i ].otherinfo;
			}

			ui_rankinginfo_common[ i ].userID = PlunderRankingInfoList[ index ].i64UserID;

			set_common_userinfo( ui_userinfo,
				TKString.NEWString(PlunderRankingInfoList[ index ].szNickName),
				i + 1 + (cur_page - 1) * RANKING_NUM_PER_PAGE,
				PlunderRankingInfoList[index].i32Score,
				PlunderRankingInfoList[ index ].i32Grade,
				TKString.NEWString(PlunderRankingInfoList[index].szGuildName) );

			if (TsPlatform.IsEditor == false)
			{
				// 포트레이트 사용
				NrTSingleton<PortraitManager>.Instance.SetUserPortrait(
					PlunderRankingInfoList[ index ].i64UserID,
					new RPU.WWWDownloadCallback(DownloadBattleFieldPortrait),
					new PortraitManager.PortraitCallback(UpdateBattleFieldPortrait)
					);
			}

			// Lets OnClick_Visit send this user's id when the other half's visit button is
			// pressed.
			this.ui_rankinginfo_common[ i ].otherinfo.btn_visit.data = PlunderRankingInfoList[ index ].i64UserID;
		}

		// Re-layout of the battlefield grid after rows were shown or hidden.
		this.grid_rankinginfo_common.Reposition();
		this.draggablepanel_rankinginfo_common.ResetPosition();
	}

	/// <summary>
	/// Sends a page change to the active category. The overall ranking and search go through
	/// RankingManager with a callback, while the battlefield view is filled at once from held data.
	/// The search passes a null name, unlike OnClick_Search, which passes the typed name. NONE does
	/// nothing.
	/// </summary>
	void _setpage( int page )
	{
		switch(this.catergory)
		{
		case eCATEGORY.ALL_RANKING:
			NrTSingleton< RankingManager >.Instance.AllRanking_UserRanking_Get( page, on_update_allranking_userranking );
			break;
		case eCATEGORY.BATTLEFIELD_RANKING:
			this.PlunderRankingUpdate( page );
			break;
		case eCATEGORY.SEARCH_USER:
			NrTSingleton< RankingManager >.Instance.SearchUserRanking_Get( null, page, on_update_searchuser_userranking );
			break;
		}
	}

	public void NextPage()
	{
		// Clamped to last_page: on page 3 of 3 this asks for page 3 again instead of page 4.
		this._setpage( Math.Min( this.cur_page + 1, this.last_page ) );
	}

	public void PrevPage()
	{
		// Clamped at 1, so Prev on the first page asks for page 1 again.
		this._setpage( Math.Max( this.cur_page - 1, 1 ) );
	}

	public void FirstPage()
	{
		this._setpage( 1 );
	}

	public void LastPage()
	{
		// last_page is kept at 1 or more by the fill methods, so this never asks for page 0.
		this._setpage( this.last_page );
	}

	public void SetCategory( RankingDlg.eCATEGORY _category )
	{
		// Raised on each category change so that the first result after it can jump to the user's
		// own page; each fill method clears it.
		move_myranking = true;

		this.catergory = _category;
		// Resetting to 1 also sets the offset Plunder_Ranking_Update uses when it works out the
		// user's rank during the jump.
		this.cur_page = 1;

		switch( this.catergory )
		{
		case eCATEGORY.BATTLEFIELD_RANKING:
			NrTSingleton< RankingManager >.Instance.Send_GS_PLUNDER_RANKING_GET_REQ( 0 );	// 공성 순위는 다른 곳에서 직접 SetCategory를 호출하므로, 여기서 갱신해준다.

			// The search input is shown only in the SEARCH_USER case, and exactly one of the three
			// panels is left active for each category.
			this.ui_myrankinginfo_searchuser.trans.gameObject.SetActive( false );

			//---

			trans_rankinginfo_common.gameObject.SetActive( true );
			trans_rankinginfo_toprank.gameObject.SetActive( false );
			trans_rankinginfo_searchuser.gameObject.SetActive( false );
			break;
		case eCATEGORY.ALL_RANKING:
			NrTSingleton< RankingManager >.Instance.AllRanking_UserRanking_Get( 0, on_update_allranking_userranking );	// 전체는 다른 곳에서 직접 SetCategory를 호출하므로, 여기서 갱신해준다.
		
			this.ui_myrankinginfo_searchuser.trans.gameObject.SetActive( false );

			trans_rankinginfo_common.gameObject.SetActive( false );
			trans_rankinginfo_toprank.gameObject.SetActive( true );
			trans_rankinginfo_searchuser.gameObject.SetActive( false );
			break;
		case eCATEGORY.SEARCH_USER:
			// Search sends no request here; nothing is shown until OnClick_Search runs with a
			// typed name.
			this.ui_myrankinginfo_searchuser.trans.gameObject.SetActive( true );

			trans_rankinginfo_common.gameObject.SetActive( false );
			trans_rankinginfo_toprank.gameObject.SetActive( false );
			trans_rankinginfo_searchuser.gameObject.SetActive( true );
			break;
		}

		//---

		for(int i=0 ; i<ui_rankinginfo_common.Length ; ++i)
			this.ui_rankinginfo_common[ i ].trans.gameObject.SetActive( false );
		
		for(int i=0 ; i<ui_rankinginfo_toprank.Length ; ++i)
			this.ui_rankinginfo_toprank[ i ].trans.gameObject.SetActive( false );
		
		for(int i=0 ; i<ui_rankinginfo_searchuser.Length ; ++i)
			this.ui_rankinginfo_searchuser[ i ].trans.gameObject.SetActive( false );

		// All three grids are laid out again so that hidden rows leave no gaps when a panel is
		// next shown.
		this.grid_rankinginfo_toprank.Reposition();
		this.grid_rankinginfo_common.Reposition();
		this.grid_rankinginfo_searchuser.Reposition();

		// The label stays at 1/1 until a fill method writes the real page count.
		this.ui_lb_page.text = string.Format( "{0}/{1}", 1, 1 );
	}

	public void OnClick_AllRanking()
	{
		// true가 구해지는 시점이 false,true가 번갈이 들어오기 때문에 이런식으로 구함
		if(false == UIToggle.current.value)
			return;

		//---

		SetCategory( eCATEGORY.ALL_RANKING );
	}

	public void OnClick_MyBattleField()
	{
		// true가 구해지는 시점이 false,true가 번갈이 들어오기 때문에 이런식으로 구함
		if(false == UIToggle.current.value)
			return;

		//---
		SetCategory( eCATEGORY.BATTLEFIELD_RANKING );
	}

	public void OnClick_SearchUser()
	{
		// true가 구해지는 시점이 false,true가 번갈이 들어오기 때문에 이런식으로 구함
		if(false == UIToggle.current.value)
			return;

		//---

		SetCategory( eCATEGORY.SEARCH_USER );
	}

	public void OnClick_Visit()
	{
		// UIButton.current is the button that raised the click; only the other half's visit
		// buttons are bound here, and the fill methods set their data.
		UIButtonEx button = (UIButtonEx)UIButton.current;

		//---

		// 영지를 방문한다.
		PROTOCOL.GAME.GS_TERRITORY_VISIT_REQ territory_visit_req = new PROTOCOL.GAME.GS_TERRITORY_VISIT_REQ();
		// The user id stored in the button's data by the fill method becomes the visit target of
		// the request.
		territory_visit_req.visitUserID = (long)button.data;
		PROTOCOL.SendPacket.GetInstance().SendObject( PROTOCOL.GAME.ID.ePACKET_ID.GS_TERRITORY_VISIT_REQ, territory_visit_req );
	}

	public void OnClick_Search()
	{
		string name = this.ui_myrankinginfo_searchuser.input_name.value;
		// An empty name shows a system message and sends no search.
		if(0 >= name.Length)
		{
			GlobalFunc.SetSystemMessage( ValtaNix.NTextManager.Instance.GetText( "PvP", 289 ), GameDef.eSYSTEM_MESSAGE_TYPE.INFO_MESSAGE );
			return;
		}

		// A new search always starts at page 1; on_update_searchuser_userranking may still jump
		// elsewhere if move_myranking is set.
		NrTSingleton< RankingManager >.Instance.SearchUserRanking_Get( name, 1, on_update_searchuser_userranking );
	}

	public void OnClick_Close()
	{
		UIFormManager.Instance.CloseUIForm< RankingDlg >();
	}

	public void OnClick_FirstPage()
	{
		this.FirstPage();
	}

	public void OnClick_LastPage()
	{
		this.LastPage();
	}

	public void OnClick_NextPage()
	{
		this.NextPage();
	}

	public void OnClick_PrevPage()
	{
		this.PrevPage();
	}

	public void OnClick_BattleFieldInfo()
	{
		// Every battlefield-info button opens the same siege rank info form, whatever row it sits
		// in.
		UIFormManager.Instance.OpenUIForm< Siege_RankinfoDlg >(
			"siege_rankinginfo",
			TsLoadRequest.LoadType.None,
			"UI Root (2D)" );
	}

	// Common
	void set_common_userinfo( ui_common_userinfo ui, 
		string name, int ranking, int score, int rankingGroup,
		string guildName )
	{
		// Missing row widgets are logged and the row is skipped; only the form and the name label
		// are checked before the other widgets are written.
		if( ui == null )
		{
			NDebug.LogError("ui is null.");
			return;
		}

		if( null == ui.lb_username )
		{
			NDebug.LogError("ui,.lb_username is null.");
			return;
		}

		ui.lb_username.text = name;
		// N0 adds group separators with no decimals, so 12345 shows as "12,345" in a culture that
		// uses commas.
		ui.lb_ranking.text = string.Format( "{0:N0}", ranking );
		ui.lb_score.text = string.Format( "{0:N0}", score );

		// The group id is looked up in the ranking group table for the icon; the battlefield view
		// passes i32Grade here.
		ui.spr_ranking_icon.spriteName = NrTSingleton< TableRankingGroupInfo >.Instance.get_rankingIcon( rankingGroup );
		
		// 길드 이름
		// 길드 명을 표시한다.
		
		bool isEnableGuildName = !string.IsNullOrEmpty(guildName);
		// The guild label is hidden when the name is null or empty, and its text is written only
		// when it will be shown.
		ui.lb_guildName.gameObject.SetActive( isEnableGuildName );
		if( isEnableGuildName == true )
		{
			ui.lb_guildName.text = guildName;
		}
	}
	
	// 포트레이트 사용
	IEnumerator DownloadAllRankingPortrait(WWW www, bool error)
	{
		long userID = GlobalFunc.GetUserIDFromURL(www.url);
		Texture texture = error ? null : www.texture;
		
		UpdateAllRankingPortrait(userID, texture, error);
		if (error == false)
		{
			NrTSingleton<PortraitManager>.Instance.AddUserPortrait(userID, texture);
		}
		
		yield break;
	}
	
	/// <summary>
	/// Puts a portrait into the overall ranking row whose userID matches. This runs either from the
	/// download callback or directly from PortraitManager.
	/// </summary>
	void UpdateAllRankingPortrait(long userID, Texture texture, bool error)
	{
		bool isActive = true;
		// Returns early when this compares equal to null or when the dialog's object is not
		// active, so a late callback does not touch a hidden dialog.
		if (null == this)
			return;
		
		if (false == this.UIObject.activeInHierarchy)
			return;
		
		UIRankingInfo_TopRank rankerInfo = null;
		// rankerInfo is reset on every slot and is non-null only for a match, so it ends as the
		// first matching row, or null when the user is no longer on the shown page.
		for (int i = 0; i < RANKING_NUM_PER_PAGE; ++i)
		{
			rankerInfo = (ui_rankinginfo_toprank[i] != null && userID == ui_rankinginfo_toprank[i].userID) ? ui_rankinginfo_toprank[i] : null;
			if (rankerInfo == null)
				continue;
			
			if (userID == rankerInfo.userID)
				break;
		}
		
		if (rankerInfo == null)
			return;
		
		UITexture t = null;
		UISprite s = null;
		// The half is chosen by the logged-in UID, whereas the fill methods chose by name, so this
		// picks the half whose face widgets receive the portrait.
		if (userID == NrTSingleton<CUser>.Instance.UID)
		{
			t = rankerInfo.myinfo.tex_face;
			s = rankerInfo.myinfo.spr_face;
		}
		else
		{
			t = rankerInfo.otherinfo.tex_face;
			s = rankerInfo.otherinfo.spr_face;
		}
		
		// isActive is always true, so the sprite is enabled exactly when error is true. On failure
		// the sprite shows and the texture hides; on success the texture shows and the sprite
		// hides.
		t.enabled = !error;
		s.enabled = (isActive == error);
		if (error)
			return;
		
		// A texture is assigned only for a positive user id and a non-null texture, after the
		// enable states have already been set.
		if (0 >= userID)
			return;
		
		if (null == texture)
			return;
		
		t.mainTexture = texture;
	}
	
	// 포트레이트 사용
	IEnumerator DownloadBattleFieldPortrait(WWW www, bool error)
	{
		long userID = GlobalFunc.GetUserIDFromURL(www.url);
		Texture texture = error ? null : www.texture;
		
		UpdateBattleFieldPortrait(userID, texture, error);
		if (error == false)
		{
			NrTSingleton<PortraitManager>.Instance.AddUserPortrait(userID, texture);
		}
		
		yield break;
	}
	
	/// <summary>
	/// Finds the battlefield row holding userID and shows its portrait or its fallback sprite, by
	/// the same rules as UpdateAllRankingPortrait.
	/// </summary>
	void UpdateBattleFieldPortrait(long userID, Texture texture, bool error)
	{
		bool isActive = true;
		if (null == this)
			return;
		
		if (false == this.UIObject.activeInHierarchy)
			return;
		
		UIRankingInfo_Common rankerInfo = null;
		for (int i = 0; i < RANKING_NUM_PER_PAGE; ++i)
		{
			// The first row whose stored userID matches wins; no match leaves rankerInfo null, and
			// the method returns.
			rankerInfo = (ui_rankinginfo_common[i] != null && userID == ui_rankinginfo_common[i].userID) ? ui_rankinginfo_common[i] : null;
			if (rankerInfo == null)
				continue;
			
			if (userID == rankerInfo.userID)
				break;
		}
		
		if (rankerInfo == null)
			return;
		
		UITexture t = null;
		UISprite s = null;
		if (userID == NrTSingleton<CUser>.Instance.UID)
		{
			t = rankerInfo.myinfo.tex_face;
			s = rankerInfo.myinfo.spr_face;
		}
		else
		{
			t = rankerInfo.otherinfo.tex_face;
			s = rankerInfo.otherinfo.spr_face;
		}
		
		// Texture on and sprite off on success, the reverse on error, as isActive is fixed at
		// true.
		t.enabled = !error;
		s.enabled = (isActive == error);
		if (error)
			return;
		
		if (0 >= userID)
			return;
		
		if (null == texture)
			return;
		
		t.mainTexture = texture;
	}
	
	// 포트레이트 사용
	IEnumerator DownloadSearchListPortrait(WWW www, bool error)
	{
		long userID = GlobalFunc.GetUserIDFromURL(www.url);
		Texture texture = error ? null : www.texture;
		
		UpdateSearchListPortrait(userID, texture, error);
		if (error == false)
		{
			NrTSingleton<PortraitManager>.Instance.AddUserPortrait(userID, texture);
		}
		
		yield break;
	}
	
	/// <summary>
	/// Places a portrait into the search row holding userID, using the same match, enable and
	/// assign rules as the other two update methods.
	/// </summary>
	void UpdateSearchListPortrait(long userID, Texture texture, bool error)
	{
		bool isActive = true;
		if (null == this)
			return;
		
		if (false == this.UIObject.activeInHierarchy)
			return;
		
		UIRankingInfo_SearchUser rankerInfo = null;
		for (int i = 0; i < RANKING_NUM_PER_PAGE; ++i)
		{
			rankerInfo = (ui_rankinginfo_searchuser[i] != null && userID == ui_rankinginfo_searchuser[i].userID) ? ui_rankinginfo_searchuser[i] : null;
			if (rankerInfo == null)
				continue;
			
			if (userID == rankerInfo.userID)
				break;
		}
		
		if (rankerInfo == null)
			return;
		
		UITexture t = null;
		UISprite s = null;
		
		if (userID == NrTSingleton<CUser>.Instance.UID)
		{
			t = rankerInfo.myinfo.tex_face;
			s = rankerInfo.myinfo.spr_face;
		}
		else
		{
			t = rankerInfo.otherinfo.tex_face;
			s = rankerInfo.otherinfo.spr_face;
		}
		
		t.enabled = !error;

		// With isActive always true, the sprite shows only when the download failed.
		s.enabled = (isActive == error);

		if (error)
			return;
		
		if (0 >= userID)
			return;
		
		if (null == texture)
			return;

		t.mainTexture = texture;
	}

	void OnClickHelp()
	{
		// The help form is fetched by name under the 2D UI root; the help kind is set only if a
		// form came back.
		ContentsHelpDlg contentsHelpDlg = UIFormManager.Instance.GetUIForm< ContentsHelpDlg >( ContentsHelpDlg.FORM_NAME, "UI Root (2D)", TsLoadRequest.LoadType.None );
		if( contentsHelpDlg != null )
			contentsHelpDlg.SetInfo( ContentsHelpDlg.eContentsKind.CK_SIEGE_GRADE );
	}

	void OnClick_OpenPVPRanking()
	{
		// This dialog closes before the PvP ranking dialog opens, so the two are not shown
		// together.
		Close();

		UIFormManager.Instance.OpenUIForm< PvP_RankingDlg >(
			"PvP_Ranking2",
			TsLoadRequest.LoadType.None,
			"UI Root (2D)" );
	}
}
