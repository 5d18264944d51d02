/*
 * Drives a conquest map screen with seven target positions. BindUIControls finds the close and
 * help buttons, an in-progress panel and a result panel, and the widgets of positions "Position01"
 * to "Position07". Open calls update_conquest, which reads targets and reward state from
 * ConquestWorker. It fills each position's destroy rate and completion marker, and stores the
 * target's user ID on its button. It also picks which panel to show. A map piece click sends a
 * target search for the stored ID, and the reward button sends a reward request, first asking for
 * confirmation when a unit count reaches a table limit.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ConquestDlg : UIForm
{
	/// <summary>
	/// Number of map positions; sizes the widget array and is the denominator of the progress text.
	/// </summary>
	private const int max_conquest = 7;

	/// <summary>
	/// Widgets of one map position.
	/// </summary>
	private class conquest_obj
	{
		public GameObject obj;
		public GameObject go_complete;
		public GameObject go_class;
		public UISprite sprite_class;
		public UILabel label_class;
		public GameObject go_rate;
		public UILabel label_rate;
		public UIButtonEx btn_enterbattle;
	}

	public static string UI_PREFAB_NAME = "Conquest3";
	/// <summary>
	/// Index i holds position "Position{i+1:D2}" and matches target order i+1.
	/// </summary>
	private conquest_obj[] conquest_targets_ui = new conquest_obj[max_conquest];

	private GameObject go_condition_ing;
	private UILabel label_conquest_ing_num;
	private UISprite sprite_rank;

	private GameObject go_condition_result;
	private UISprite sprite_reward_class;
	private UILabel label_reward_gold;
	private UIButtonEx btn_reward;

	private UILabel label_kangketo_level;


	public override void BindUIControls()
	{
		UIButton btn_colse = null;
		UIForm.BindControl<UIButton>(this.UIObject.transform, ref btn_colse, "Btn_Close");
		UIForm.BindEvent(btn_colse, Close);

		// Lookup results are dereferenced without a null check, so the prefab must contain these
		// children.
		go_condition_ing = NkUtil.GetChildNoRecursive(UIObject.transform , "Condition_Ing").gameObject;
		UIForm.BindControl<UILabel>(go_condition_ing.transform, ref label_conquest_ing_num, "Label_ConquestIngText");
		UIForm.BindControl<UISprite>(go_condition_ing.transform, ref sprite_rank, "Sprite_Rank");
		UIButtonEx btn_help_ing = null;
		UIForm.BindControl<UIButtonEx>(go_condition_ing.transform, ref btn_help_ing, "Btn_Help");
		// Both help buttons open the same ConquestInfoDlg.
		UIForm.BindEvent(btn_help_ing, onclick_help);

		go_condition_result = NkUtil.GetChildNoRecursive(UIObject.transform , "Condition_Result").gameObject;
		UIForm.BindControl<UISprite>(go_condition_result.transform, ref sprite_reward_class, "Sprite_Class");
		UIForm.BindControl<UILabel>(go_condition_result.transform, ref label_reward_gold, "Label_ResourceNum");
		UIForm.BindControl<UILabel>(go_condition_result.transform, ref label_kangketo_level, "Label_Level");
		UIButtonEx btn_help_result = null;
		UIForm.BindControl<UIButtonEx>(go_condition_result.transform, ref btn_help_result, "Btn_Help");
		UIForm.BindEvent(btn_help_result, onclick_help);
		UIForm.BindControl<UIButtonEx>(go_condition_result.transform, ref btn_reward, "Button_GetReward");
		UIForm.BindEvent(btn_reward, onclick_reward);

		Transform dragpanel = NkUtil.GetChildNoRecursive(UIObject.transform, "DragPanel");
		Transform tran_conqueseMap = NkUtil.GetChildNoRecursive(dragpanel , "ConquestMap3");


		for (int i = 0; i < max_conquest; ++i)
		{
			conquest_targets_ui[i] = new conquest_obj();
			conquest_obj target = conquest_targets_ui[i];
			// For example i = 0 finds "Position01" and i = 6 finds "Position07".
			target.obj = NkUtil.GetChildNoRecursive(tran_conqueseMap , string.Format("Position{0:D2}",i+1)).gameObject;

			Transform tran_mappiece = NkUtil.GetChildNoRecursive(target.obj.transform , "MapPiece");

            target.go_complete = NkUtil.GetChildNoRecursive(tran_mappiece, "Sprite_MapPiece").gameObject;
            // The button is the "MapPiece" child, and the completion sprite is a child of that
            // same object.
            UIForm.BindControl<UIButtonEx>(target.obj.transform, ref target.btn_enterbattle, "MapPiece");
            UIForm.BindEvent(target.btn_enterbattle, onclick_battlestart);

			target.go_rate = NkUtil.GetChildNoRecursive(target.obj.transform, "Info_Enemy").gameObject;
			UIForm.BindControl<UILabel>(target.go_rate.transform, ref target.label_rate, "Label_Rate");
		}
	}

	
	// Use this for initialization
	public override void Open()
	{
		base.Open();
		update_conquest();
	}
	
	// Update is called once per frame
	public override void Update()
	{
		base.Update();
	}

	void update_conquest()
	{
		List<PROTOCOL.COMMON.CONQUEST_TARGET_INFO> targets = NrTSingleton<ConquestWorker>.Instance.get_conquest_targets();

		for (int i = 0; i < targets.Count ; ++i)
		{
			PROTOCOL.COMMON.CONQUEST_TARGET_INFO target = targets[i];
			// Target order is 1-based: order 1 goes to index 0. An order outside 1 to 7 indexes
			// past the array.
			int order = target.order - 1;

			// The rate group is shown only above 0 percent and the completion marker from 50
			// percent. For example 35 shows "35%" without the marker, and 0 hides the rate
			// entirely.
			conquest_targets_ui[order].go_rate.SetActive(target.destroy_percent > 0);
			conquest_targets_ui[order].label_rate.text = string.Format("{0}%", target.destroy_percent);
			conquest_targets_ui[order].go_complete.SetActive(target.destroy_percent >= 50);
			// onclick_battlestart casts this back to long for the search request. Positions with
			// no target keep whatever data they had.
			conquest_targets_ui[order].btn_enterbattle.data = target.userID;
		}

		// 랭크 표시
		NrConquestInfo conqueseInfo = NrTSingleton<ConquestWorker>.Instance.GetReward();
		// Without reward info the rank sprite is hidden.
		if(null != conqueseInfo)
		{
			sprite_rank.gameObject.SetActive(true);
			sprite_rank.spriteName = conqueseInfo.RANK_SPRITE_NAME;
		}
		else
		{
			sprite_rank.gameObject.SetActive(false);
		}

		// 점령 텍스트 표시
		string str = ValtaNix.NTextManager.Instance.GetText("pvp", 293);
		// For example, with 3 completed targets this reads "<text> 3/7".
		label_conquest_ing_num.text = string.Format("{0} {1}/{2}",str, NrTSingleton<ConquestWorker>.Instance.GetCompleteCount(), max_conquest);

		// 리워드
		bool bReward = NrTSingleton<ConquestWorker>.Instance.CanReward();
		// The result and in-progress panels are shown one at a time, chosen by CanReward.
		go_condition_result.SetActive(bReward);
		go_condition_ing.SetActive(!bReward);

		if(NrTSingleton<ConquestWorker>.Instance.CanReward())
		{
			NrConquestInfo rewardInfo = NrTSingleton<ConquestWorker>.Instance.GetReward();
			if (rewardInfo != null)
			{
				sprite_reward_class.spriteName = rewardInfo.RANK_SPRITE_NAME;
				label_reward_gold.text = string.Format ("{0:N0}" , rewardInfo.GOLD_REWARD);
				label_kangketo_level.text = string.Format ("Lv.{0}",rewardInfo.REWARD_GENERAL_LV);
			}
		}
		// The reward button is shown again on every refresh so it can be hidden below only when
		// needed.
		btn_reward.gameObject.SetActive(true);

		// READIED overrides the CanReward choice: the result panel shows without its reward
		// button. If CanReward was false, the result labels keep their earlier text.
		if (NrTSingleton<ConquestWorker>.Instance.conquest_state == GameDef.eCONQUEST_STATE.READIED)
		{
			go_condition_result.SetActive(true);
			btn_reward.gameObject.SetActive(false);
			go_condition_ing.SetActive(false);
		}


	}
	
	void onclick_help()
	{

		ConquestInfoDlg conquest = UIFormManager.Instance.GetUIForm<ConquestInfoDlg>(ConquestInfoDlg.UI_PREFAB_NAME,"UI Root (2D)" ,TsLoadRequest.LoadType.None );
		conquest.Open();
	}

	/// <summary>
	/// The limit defaults to 3 unless LIMIT_CONQUEST_KING gives its first PARAM. The count is taken
	/// from the first disposable unit entry, or 0 if the list is empty. For example, with limit 3 a
	/// count of 3 shows the confirmation box and a count of 2 sends the request at once.
	/// </summary>
	void onclick_reward()
	{
		int regu_count = 0;
		int max_regu = 3;

        BaseTable.NrSiegeConstant siegeInfo = NrTSingleton<BaseTable.TableSiegeConstant>.Instance.Get("LIMIT_CONQUEST_KING");
        if (siegeInfo != null)
            max_regu = (int)siegeInfo.PARAM[0];

		List<CDisposableUnit> regulars = NrTSingleton<CTerritory>.Instance.GetDisposableUnitList();
		if (regulars.Count > 0)
			regu_count = regulars[0].m_count;

		if (max_regu <= regu_count)
		{
			string str1 = ValtaNix.NTextManager.Instance.GetText("Interface", 1581);
			string str2 = ValtaNix.NTextManager.Instance.GetText("Interface", 2247);

			NrTSingleton<MessageBox>.Instance.SetMessage(MessageBox.Type.MESSAGEBOX_TYPE1, on_reward_yes, null, str1, str2, null);
		}
		else
		{
			on_reward_yes(null);
		}
	}

	/// <summary>
	/// Called from the confirmation box's yes callback or directly from onclick_reward; the request
	/// has no fields set here.
	/// </summary>
	void on_reward_yes(string userdata)
	{
		PROTOCOL.GAME.GS_CONQUEST_REWARD_REQ send_packet = new PROTOCOL.GAME.GS_CONQUEST_REWARD_REQ();
		PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_CONQUEST_REWARD_REQ, send_packet);
	}

	/// <summary>
	/// UIButton.current is the map piece being clicked, whose data update_conquest set to the
	/// target's user ID. The simulator-battle flag is set after the request is sent.
	/// </summary>
	void onclick_battlestart()
	{
		PROTOCOL.GAME.GS_CONQUEST_TARGET_SEARCH_REQ pkt = new PROTOCOL.GAME.GS_CONQUEST_TARGET_SEARCH_REQ();
		pkt.Type = 1;
        pkt.UID = NrTSingleton<CUser>.Instance.UID;
		pkt.TargetUID = (long)(((UIButtonEx)UIButton.current).data);
		PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_CONQUEST_TARGET_SEARCH_REQ, pkt);
		NrTSingleton<CTerritory>.Instance.IsSimulatorBattle = true;
	}
}
