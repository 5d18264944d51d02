/*
 * Shows a ranking group window where each child of the Step object is a toggle for one group.
 * Choosing a toggle fills the Explain panel with that group's title, medal, rice bonus, jade
 * rewards and score range from TableRankingGroupInfo. BindUIControls builds step_infos keyed by
 * group number, and BindUIEvents then hooks each entry's toggle. set_myranking_group marks the
 * player's group, and the my-grade label is shown only while that group is selected.
 */
using ValtaNix;
using System.Collections.Generic;
using UnityEngine;

public class RankingInfoDlg : UIForm
{
	/// <summary>
	/// Controls of one step entry: the toggle selects the group, and the button's data carries the
	/// group number that OnClick_Ranking reads.
	/// </summary>
	private class StepInfo
	{
		private int groupkind;

		public UIToggle toggle;

		public UIButtonEx button;
	}

	private class ExplainInfo
	{
		public UILabel lb_title;

		public UISprite spr_medal;

		public Transform trans_goldreward;

		public UILabel lb_ricebonus;

		public Transform trans_jadereward;

		public UILabel lb_1st_reward;

		public UILabel lb_2nd_reward;

		public UILabel lb_3rd_reward;

		public Transform trans_info;

		public UILabel lb_score;

		public Transform trans_mygrade;
	}

	private UIButton btn_close;

	private Transform trans_mygrade;

	/// <summary>
	/// Group of the player, set by set_myranking_group and compared on every selection to show or
	/// hide the my-grade label.
	/// </summary>
	private int myranking_groupkind;

	/// <summary>
	/// Step entries keyed by group number, or by 0 for a step whose number has no row in
	/// TableRankingGroupInfo.
	/// </summary>
	private Dictionary<int, RankingInfoDlg.StepInfo> step_infos = new Dictionary<int, RankingInfoDlg.StepInfo>();

	private RankingInfoDlg.ExplainInfo explaininfo = new RankingInfoDlg.ExplainInfo();

	public override void BindUIControls()
	{
		Transform childNoRecursive = NkUtil.GetChildNoRecursive(this.UIObject.transform, "Step");
		for (int i = 0; i < childNoRecursive.childCount; i++)
		{
			Transform child = childNoRecursive.GetChild(i);
			// The group number is read from the child name starting at its 14th character, so a
			// name whose tail is not an integer makes int.Parse throw. Unknown groups are stored
			// under key 0, and Dictionary.Add throws if two children map to the same key.
			int num = int.Parse(child.name.Substring(13));
			RankingInfoDlg.StepInfo stepInfo = new RankingInfoDlg.StepInfo();
			stepInfo.button = child.GetComponent<UIButtonEx>();
			stepInfo.toggle = child.GetComponent<UIToggle>();
			NrRankingGroupInfo nrRankingGroupInfo = NrTSingleton<TableRankingGroupInfo>.Instance.Get(num);
			if (nrRankingGroupInfo != null)
			{
				stepInfo.button.data = num;
				this.step_infos.Add(num, stepInfo);
			}
			else
			{
				stepInfo.button.data = 0;
				this.step_infos.Add(0, stepInfo);
			}
		}
		Transform childNoRecursive2 = NkUtil.GetChildNoRecursive(this.UIObject.transform, "Win");
		UIForm.BindControl<UIButton>(childNoRecursive2, ref this.btn_close, "Button_Close", 0);
		Transform childNoRecursive3 = NkUtil.GetChildNoRecursive(this.UIObject.transform, "Explain");
		UIForm.BindControl<UILabel>(childNoRecursive3, ref this.explaininfo.lb_title, "Label_Title", 0);
		UIForm.BindControl<UISprite>(childNoRecursive3, ref this.explaininfo.spr_medal, "Sprite (Icon_Medal)", 0);
		this.explaininfo.trans_goldreward = NkUtil.GetChildNoRecursive(childNoRecursive3, "Gold_Reward");
		UIForm.BindControl<UILabel>(this.explaininfo.trans_goldreward, ref this.explaininfo.lb_ricebonus, "Label_RiceBonus", 0);
		this.explaininfo.trans_jadereward = NkUtil.GetChildNoRecursive(childNoRecursive3, "Jade_Reward");
		// The jade reward block is optional; its labels are bound, and later written, only when it
		// exists.
		if (null != this.explaininfo.trans_jadereward)
		{
			UIForm.BindControl<UILabel>(this.explaininfo.trans_jadereward, ref this.explaininfo.lb_1st_reward, "Label_1st_Reward", 0);
			UIForm.BindControl<UILabel>(this.explaininfo.trans_jadereward, ref this.explaininfo.lb_2nd_reward, "Label_2nd_Reward", 0);
			UIForm.BindControl<UILabel>(this.explaininfo.trans_jadereward, ref this.explaininfo.lb_3rd_reward, "Label_3rd_Reward", 0);
		}
		this.explaininfo.trans_info = NkUtil.GetChildNoRecursive(childNoRecursive3, "Info");
		UIForm.BindControl<UILabel>(this.explaininfo.trans_info, ref this.explaininfo.lb_score, "Label_score", 0);
		this.trans_mygrade = NkUtil.GetChildNoRecursive(childNoRecursive3, "Label_Mygrade");
	}

	public override void BindUIEvents()
	{
		UIForm.BindEvent(this.btn_close, new EventDelegate.Callback(this.OnClick_Close));
		foreach (KeyValuePair<int, RankingInfoDlg.StepInfo> current in this.step_infos)
		{
			UIForm.BindEvent(current.Value.toggle, new EventDelegate.Callback(this.OnClick_Ranking));
		}
	}

	/// <summary>
	/// Does nothing for a group that has no step. The group is stored before its toggle is switched
	/// on.
	/// </summary>
	public void set_myranking_group(int groupkind)
	{
		if (!this.step_infos.ContainsKey(groupkind))
		{
			return;
		}
		this.myranking_groupkind = groupkind;
		this.step_infos[groupkind].toggle.value = true;
	}

	/// <summary>
	/// Acts only when a toggle turns on. Group 0 hides the gold and info blocks and shows the group
	/// 0 ranking icon with an interface title. Other groups fill the title, medal, rice bonus and
	/// jade rewards from their group row. In both cases the jade block itself is set inactive.
	/// </summary>
	private void OnClick_Ranking()
	{
		if (!UIToggle.current.value)
		{
			return;
		}
		UIButtonEx component = UIToggle.current.GetComponent<UIButtonEx>();
		int num = (int)component.data;
		this.trans_mygrade.gameObject.SetActive(num == this.myranking_groupkind);
		bool flag = num == 0;
		this.explaininfo.trans_goldreward.gameObject.SetActive(!flag);
		if (null != this.explaininfo.trans_jadereward)
		{
			this.explaininfo.trans_jadereward.gameObject.SetActive(false);
		}
		this.explaininfo.trans_info.gameObject.SetActive(!flag);
		if (flag)
		{
			this.explaininfo.spr_medal.spriteName = NrTSingleton<TableRankingGroupInfo>.Instance.get_rankingIcon(num);
			this.explaininfo.lb_title.text = NTextManager.Instance.GetText("Interface", "670", new string[]
			{
				string.Empty
			});
			return;
		}
		NrRankingGroupInfo nrRankingGroupInfo = NrTSingleton<TableRankingGroupInfo>.Instance.Get(num);
		this.explaininfo.lb_title.text = NTextManager.Instance.GetText("pvp", nrRankingGroupInfo.tier_text_key);
		this.explaininfo.spr_medal.spriteName = nrRankingGroupInfo.SPRITENAME;
		this.explaininfo.lb_ricebonus.text = string.Format("{0:N0}", nrRankingGroupInfo.bonus_rice);
		if (null != this.explaininfo.trans_jadereward)
		{
			this.explaininfo.lb_1st_reward.text = string.Format("{0:N0}", nrRankingGroupInfo.reward_cash_1st);
			this.explaininfo.lb_2nd_reward.text = string.Format("{0:N0}", nrRankingGroupInfo.reward_cash_2nd);
			this.explaininfo.lb_3rd_reward.text = string.Format("{0:N0}", nrRankingGroupInfo.reward_cash_3rd);
		}
		// A maxscore of 0 is shown as an open range, so minscore 1500 reads "1,500~". Otherwise
		// both ends are shown, for example "1,500~2,999".
		if (nrRankingGroupInfo.maxscore == 0)
		{
			this.explaininfo.lb_score.text = string.Format("{0:N0}~", nrRankingGroupInfo.minscore);
			return;
		}
		this.explaininfo.lb_score.text = string.Format("{0:N0}~{1:N0}", nrRankingGroupInfo.minscore, nrRankingGroupInfo.maxscore);
	}

	private void OnClick_Close()
	{
		UIFormManager.Instance.CloseUIForm<RankingInfoDlg>(string.Empty);
	}
}
