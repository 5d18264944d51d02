/*
 * Fills a quest-start dialog from the quest that QuestManager currently has selected, and starts
 * that quest when the battle button is pressed. SetControl finds and binds the child widgets by
 * name. SetGroupIndex stores a zero-based group number that Open later shows. Open parses the
 * selected quest key into package, group and quest kinds, looks the quest up, and fills in the
 * title, texts, portrait, group label and rewards. Cash, exploit and unit rewards are counted only
 * while the quest is not complete. The rune reward is always checked, and when it resolves to an
 * item the rune panel replaces the cash panel.
 */
using System;
using System.Text;
using System.Collections.Generic;
using UnityEngine;
using Quest;
using GAME;

/// <summary>
/// 미션 실행 안내 다이얼로그
/// </summary>
public class PVP_QuestSelectBattleStartDlg : UIForm
{
	#region Control 변수
	/// <summary>
	/// Bound to "Label_RiceNumber" under "01.Rice", but Open fills it with the summed EXPLOIT
	/// rewards.
	/// </summary>
	public UILabel Label_ExlpoitNumber;
	public UILabel Label_CashNumber;
	public UIButtonEx Btn_BattleStartButton;
	public UILabel Label_Title;
	public UILabel Label_Group;
	public UILabel Label_Contents;
	public UILabel Label_Mission;
	/// <summary>
	/// Private because only SetControl binds it and only Open sets its text.
	/// </summary>
	private UILabel Label_BattleStart;
	public UISprite Sprite_Face;
	/// <summary>
	/// Holds the unit-reward widgets; Open shows it only when a UNIT reward code was found.
	/// </summary>
	private Transform trans_Event;
	public UISprite Sprite_RewardGeneral;
	public UILabel Label_RewardGeneral;
    #endregion

	#region 바인딩 및 초기화
	public override void BindUIControls()
	{
	}

	public override void BindUIEvents()
	{
	}

	public override void Init()
	{
	}

	/// <summary>
	/// All binding happens here, because BindUIControls and BindUIEvents are empty. The cash and
	/// rune roots are kept in fields so that Open can switch between them.
	/// </summary>
	public override void SetControl()
	{
		Transform trans;

		trans = NkUtil.GetChildNoRecursive(UIObject.transform, "01.Rice");
		BindControl(trans, ref Label_ExlpoitNumber, "Label_RiceNumber");

		gameobj_cash = NkUtil.GetChildNoRecursive(UIObject.transform, "03.Cash").gameObject;
		BindControl(gameobj_cash.transform, ref Label_CashNumber, "Label_CashNumber");

		gameobj_rune = NkUtil.GetChildNoRecursive(UIObject.transform, "04.Rune").gameObject;
		BindControl(gameobj_rune.transform, ref label_rune_name, "Label_RuneName");
		BindControl(gameobj_rune.transform, ref sprite_rune, "Sprite_Rune");
		BindControl(gameobj_rune.transform, ref sprite_atb, "Sprite_ATB");
		BindControl(gameobj_rune.transform, ref label_rune_roma_grade, "Label_Text");

		trans = NkUtil.GetChildNoRecursive(UIObject.transform, "BattleStartButton");
		BindControl(trans, ref Btn_BattleStartButton, "BattleStartButton");
		// The start button is wired to OnClickStartBattle; it is the only handler bound besides
		// Close.
		BindEvent( Btn_BattleStartButton, OnClickStartBattle );
		BindControl(trans, ref Label_BattleStart, "Label_BattleStart");

		trans = NkUtil.GetChildNoRecursive(UIObject.transform, "Title");
		// The title bar holds both the quest title and the group category label.
		BindControl(trans, ref Label_Title, "20Label_Group2");
		BindControl(trans, ref Label_Group, "20Label_Group2Category");

		trans = NkUtil.GetChildNoRecursive(UIObject.transform, "Win");
		UIButton btn = null;
		BindControl(trans, ref btn, "CloseButton");
		BindEvent( btn, Close );
		
		trans = NkUtil.GetChildNoRecursive(UIObject.transform, "Contents");
		BindControl(trans, ref Label_Contents, "Label_Contents");

		Transform chTrans;
		chTrans = NkUtil.GetChildNoRecursive(trans, "Sprite_Port");
		BindControl(chTrans, ref Sprite_Face, "Sprite_Port");

		// "Event" is searched under "Contents", not under the dialog root.
		trans_Event = NkUtil.GetChildNoRecursive(trans, "Event");
		BindControl(trans_Event, ref Sprite_RewardGeneral, "Sprite_Pic");
		BindControl(trans_Event, ref Label_RewardGeneral, "Label_UnitName");

		trans = NkUtil.GetChildNoRecursive(UIObject.transform, "Mission");
		BindControl(trans, ref Label_Mission, "Label_Mission");
	}

	public override void Update()
    {
    }

    /// <summary>
    /// Reads state from the QuestManager singleton and from groupIndex, so SetGroupIndex has to be
    /// called before Open if the group label should be right.
    /// </summary>
    public override void Open()
    {
        base.Open();
		string strCurSelectedQuest = NrTSingleton<QuestManager>.Instance.SelectedQuest;

		byte package, group;
		short quest;
		package = QuestManager.ParseQuestPackageKind(strCurSelectedQuest);
		group = QuestManager.ParseQuestGroupKind(strCurSelectedQuest);
		quest = QuestManager.ParseQuestKind(strCurSelectedQuest);
		
		// If no quest matches, the dialog stays open but every label keeps the value from its
		// previous Open.
		Quest.Quest quest_instance = NrTSingleton<QuestManager>.Instance.GetQuest(package, group, quest);
		if (null == quest_instance)
			return;

		string title = quest_instance.GetTitle();
		Label_Title.text = title;

		Label_Contents.text = quest_instance.GetMissionText(package, group, quest, true);
		Label_Mission.text = quest_instance.GetMissionText(package, group, quest, false);

		_sbTemp.Length = 0;
		// Reuses the shared StringBuilder after clearing it, so no new builder is allocated on
		// each Open.
		_sbTemp.AppendFormat("ArtResources/UI/QuestPortrait/{0}"
							, quest_instance.GetFaceName(package, group, quest));
		GameObject obj = TsLoaderManager.Instance.Load_Object(_sbTemp.ToString(), TsLoadRequest.LoadType.None);
		// If the load fails or the object has no UIAtlas, Sprite_Face keeps its previous atlas and
		// sprite.
		if (null != obj)
		{
			UIAtlas atlas = obj.GetComponent<UIAtlas>();
			if (atlas != null)
			{
				Sprite_Face.atlas = atlas;
				Sprite_Face.spriteName = quest_instance.GetFaceName(package, group, quest);
			}
		}

		string category = ValtaNix.NTextManager.Instance.GetText("interface", 1671);
		string desc = string.Empty;
		// groupIndex counts from zero, so it is shown plus one; for example, groupIndex 2 is shown
		// as "3" in place of "param".
		NrTSingleton<CTextParser>.Instance.ReplaceParam(ref desc, category, "param", (groupIndex + 1).ToString());
		Label_Group.text = desc;

		int cash = 0;
		int exploit = 0;
		int item_type = 0;
		int item_kind = 0;
		string unitcode = string.Empty;
		// For a completed quest, cash and exploit stay 0 and unitcode stays empty, which hides the
		// unit reward; the rune lookup below still runs.
		if (!quest_instance.IsComplete())
		{
			Quest.QuestReward[] listCashRewards = quest_instance.FindReward( Quest.QuestReward.QUESTREWARD.CASH );
			foreach (Quest.QuestReward reward in listCashRewards)
			{
				// int.Parse throws on a non-numeric Param1. Several cash rewards are added
				// together; for example, 100 and 50 give 150.
				cash += int.Parse(reward.Param1);
			}

			Quest.QuestReward[] listExploitRewards = quest_instance.FindReward(Quest.QuestReward.QUESTREWARD.EXPLOIT);
			foreach (Quest.QuestReward reward in listExploitRewards)
			{
				exploit += int.Parse(reward.Param1);
			}

			Quest.QuestReward[] listUnitRewards = quest_instance.FindReward(Quest.QuestReward.QUESTREWARD.UNIT);
			foreach (Quest.QuestReward reward in listUnitRewards)
			{
				// Only the last UNIT reward's code is kept.
				unitcode = reward.Param1;
			}
		}

		Quest.QuestReward[] listItemRewards = quest_instance.FindReward(Quest.QuestReward.QUESTREWARD.RUNE);
		foreach (Quest.QuestReward reward in listItemRewards)
		{
			// The last RUNE reward wins. With none, type and kind stay 0, and the item lookup at
			// the end decides whether a rune is shown.
			item_type = System.Int32.Parse(reward.Param1);
			item_kind = System.Int32.Parse(reward.Param2);
		}

		if (string.IsNullOrEmpty(unitcode))
		{
			trans_Event.gameObject.SetActive(false);
		}
		else
		{
			trans_Event.gameObject.SetActive(true);

			// The portrait sprite name is built from the unit code; for example, code "A1" becomes
			// "Pot_A1_attackMain".
			Sprite_RewardGeneral.spriteName = string.Format("Pot_{0}_attackMain", unitcode);
			int unit_kind = NrTSingleton<BaseTable.TableUnitInfo>.Instance.FindKindByCode(unitcode, BaseTable.NrUnitInfoType.Character);
			BaseTable.NrUnitInfo unitInfo = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(unit_kind, BaseTable.NrUnitInfoType.Character);
			Label_RewardGeneral.text = unitInfo.Name;
		}

		// N0 inserts group separators and drops decimals, so 12345 becomes "12,345" in an en-US
		// culture; "[-]" is NGUI's color-reset tag.
		Label_CashNumber.text = string.Format( "{0:N0}[-]", cash );
		Label_ExlpoitNumber.text = string.Format( "{0:N0}[-]", exploit );
		Label_BattleStart.text = ValtaNix.NTextManager.Instance.GetText("Interface", "186");

		BaseTable.NrItemBasicInfo item = NrTSingleton<BaseTable.TableItemBasicInfo>.Instance.Get(item_type, item_kind);
		bool has_rune = (null != item);
		// The cash panel and the rune panel are mutually exclusive: a resolved rune item hides the
		// cash amount.
		gameobj_cash.SetActive(!has_rune);
		gameobj_rune.SetActive(has_rune);

		if (has_rune)
		{
			sprite_rune.spriteName = item.icon_sprite;
			sprite_atb.spriteName = NrTSingleton<BaseTable.TableRuneDetailInfo>.Instance.GetSpriteATB(item_type, item_kind);
			label_rune_name.text = ValtaNix.NTextManager.Instance.GetText(item.text_type_name, item.text_key_name);

			BaseTable.NrRuneDetailInfo rune = NrTSingleton<BaseTable.TableRuneDetailInfo>.Instance.Get(item_type, item_kind);
			// The rune's grade selects a compose entry whose grade_text_key supplies the grade
			// label text.
			BaseTable.NrRuneComposeInfo compose = NrTSingleton<BaseTable.TableRuneCompose>.Instance.Get(rune.grade);
			label_rune_roma_grade.text = ValtaNix.NTextManager.Instance.GetText("item", compose.grade_text_key);
		}
	}

	public override void Close()
	{
		base.Close();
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

	/// <summary>
	/// If the string does not parse, TryParse writes 0, so the group label then shows "1".
	/// </summary>
	public void SetGroupIndex(string strGroupIndex)
	{
		Int32.TryParse(strGroupIndex, out groupIndex);
	}
	
	/// <summary>
	/// Looks the quest up through the manager's separately stored Select*Kind values, not the
	/// SelectedQuest string that Open parsed, and starts it with the quest's own kinds.
	/// </summary>
	private void OnClickStartBattle()
	{
		QuestManager questManager = NrTSingleton<QuestManager>.Instance;
		Quest.Quest selected = questManager.GetQuest(questManager.SelectQuestPackageKind, questManager.SelectQuestGroupKind, questManager.SelectQuestKind);
		questManager.StratQuest(selected.PackageKind, selected.GroupKind, selected.Kind);
	}

	#region StringBuilder
	/// <summary>
	/// Shared scratch buffer for building the portrait path in Open.
	/// </summary>
	private StringBuilder _sbTemp = new StringBuilder();
	#endregion

	/// <summary>
	/// The rune and cash roots are toggled against each other in Open.
	/// </summary>
	private GameObject gameobj_rune;
	private GameObject gameobj_cash;
	private UILabel label_rune_name;
	private UISprite sprite_rune;
	private UISprite sprite_atb;
	private UILabel label_rune_roma_grade;

	/// <summary>
	/// Zero-based group number set by SetGroupIndex and displayed plus one.
	/// </summary>
	private int groupIndex;
}
