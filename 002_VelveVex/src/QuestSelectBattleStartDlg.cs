/*
 * Builds the pre-battle panel for the quest currently selected in QuestManager. SetControl binds
 * the currency, rune, title and button controls, clears the reward grid and spawns MAX_CONTENT
 * reward slots from the QuestRewardUnit prefab, stored under 1-based keys. Open reads the selected
 * quest and fills the title, stage text, rice and either cash or rune reward. It then fills slots
 * with unit rewards followed by item rewards and hides unused slots. SetGroupIndex rewrites the
 * stage label and stores the index the next Open uses. The start button asks QuestManager to start
 * the quest, and the close button closes this form.
 */
using System.Text;
using System.Collections.Generic;
using UnityEngine;

public class QuestSelectBattleStartDlg : UIForm
{
	const string UI_NAME = "QuestSelect_BattleStart_New";
	const string UI_CONTENT_NAME = "QuestRewardUnit";

	// 내가 가지고 있는 보상 관련 재화들
	UILabel _labelRice;
	UILabel _labelCash;

	UILabel _labelRewardUnitTitle;
	UIGrid _gridQuestRewardUnit;

	// 퀘스트 타이틀
	UILabel _labelQuestGroup;
	UILabel _labelQuestTitle;

	GameObject _goRewardUnitControl;

	// 이벤트 핸들러
	UIButtonEx _buttonBattleStart;

	// 버튼
	UILabel _labelBattleStart;

	UIButton _buttonClose;

	/// <summary>
	/// Zero-based group index; it is displayed plus one, so index 0 shows as 1.
	/// </summary>
	int _groupIndex;

	/// <summary>
	/// Controls of one spawned reward slot, bound in SetControl and rewritten by Open.
	/// </summary>
	public class RewardUnitInfo
	{
		public GameObject _go;
		public UILabel _labelRewardUnitCnt;
		public UISprite _spriteRewardUnitFace;		// Pot_03_attackMain
		public UILabel _labelRewardUnitLevel;		// 1Lv
		public UILabel _labelRewardUnitPopulation;	// 2 Population
	}

	const int MAX_CONTENT = 3;
	/// <summary>
	/// Keyed 1 to MAX_CONTENT, matching the spawned slot names and the slot counter in Open.
	/// </summary>
	SortedDictionary<int, RewardUnitInfo> _rewardUnitInfoList = new SortedDictionary<int, RewardUnitInfo>();
	
	//////////////////////////////////////////////////////////////////////////////////////////

	public override void BindUIControls()
	{
	}

	public override void BindUIEvents()
	{
	}

	public override void Init() {}

	public override void SetControl()
    {
		// Without a UI root nothing gets bound, and the form keeps null controls.
		if (null == UIObject)
			return;

		Transform transRice = NkUtil.GetChildNoRecursive( UIObject.transform, "01.Rice");
		if (null != transRice)
		{
			BindControl( transRice, ref _labelRice, "Label_RiceNumber");
		}

		// The cash and rune roots are kept in fields so Open can show exactly one of them.
		transCash = NkUtil.GetChildNoRecursive(UIObject.transform, "03.Cash");
		if (null != transCash)
		{
			BindControl(transCash, ref _labelCash, "Label_CashNumber");
		}
		transRune = NkUtil.GetChildNoRecursive(UIObject.transform, "04.Rune");
		if (null != transRune)
		{
			BindControl(transRune, ref label_rune_name, "Label_RuneName");
			BindControl(transRune, ref sprite_rune, "Sprite_Rune");
			BindControl(transRune, ref sprite_atb, "Sprite_ATB");
			BindControl(transRune, ref label_rune_roma_grade, "Label_Text");
		}

		BindControl( UIObject.transform, ref _labelRewardUnitTitle, "Label_RewardUnitTitle");
		Transform transQuestRewardUnitControl = NkUtil.GetChildNoRecursive( UIObject.transform, "QuestRewardUnitControl");

		if (null != transQuestRewardUnitControl)
		{
			_goRewardUnitControl = transQuestRewardUnitControl.gameObject;

			BindControl( transQuestRewardUnitControl, ref _gridQuestRewardUnit, "QuestRewardUnitGrid");
			// Children are read by index while destroying, which works because Unity removes
			// destroyed objects only at the end of the frame, so childCount stays the same during
			// the loop.
			for( int i = 0; i < _gridQuestRewardUnit.transform.childCount; ++i )
			{
				Transform trans =_gridQuestRewardUnit.transform.GetChild(i);
				if(null == trans)
				{
					continue;
				}
				
				// Destruction is deferred, so the child is deactivated first to hide it at once.
				trans.gameObject.SetActive(false);
				GameObject.Destroy( trans.gameObject );
			}

			string path = string.Format("Interface/{0}", UI_CONTENT_NAME);			
			
			UnityEngine.Object obj = Load_Non_Instantiate( path, "UI Root (2D)", TsLoadRequest.LoadType.None );
			
			if( null != obj )
			{
				// Spawns exactly MAX_CONTENT slots, numbered 1 to 3.
				for (int i = 1; i <= MAX_CONTENT; i++)
				{
					GameObject go =  Instantiate(obj) as GameObject;
					if(null != go)
					{
						go.transform.parent = _gridQuestRewardUnit.transform;						
						go.transform.localScale = _gridQuestRewardUnit.transform.localScale;
						
						Vector3 pos = Vector3.zero;
						// Slots are placed by hand along x; with a cellWidth of 120, slots 1 to 3
						// sit at 0, 120 and 240.
						pos.x = _gridQuestRewardUnit.cellWidth * (i - 1);

						go.transform.localPosition = pos;

						// D2 pads the number, giving QuestRewardUnit01 through QuestRewardUnit03.
						go.name = string.Format("{0}{1:D2}", UI_CONTENT_NAME, i);

						RewardUnitInfo info = new RewardUnitInfo();
						info._go = go;
						BindControl(go.transform, ref info._labelRewardUnitCnt, "Label_count");
						BindControl(go.transform, ref info._spriteRewardUnitFace, "Sprite_Face");
						BindControl(go.transform, ref info._labelRewardUnitLevel, "Label_Level");
						BindControl(go.transform, ref info._labelRewardUnitPopulation, "Label_usepopulation");

						// The level label is hidden on every slot, and nothing here shows it
						// again.
						info._labelRewardUnitLevel.gameObject.SetActive(false);

						// An existing key is removed first so a repeated SetControl replaces the
						// entry; SortedDictionary.Add would throw on a duplicate key.
						if (_rewardUnitInfoList.ContainsKey(i))
							_rewardUnitInfoList.Remove(i);

						_rewardUnitInfoList.Add(i, info);
					}
				}
			}
			
		}

		Transform transTitle = NkUtil.GetChildNoRecursive( UIObject.transform, "Title");
		if (null != transTitle)
		{
			BindControl( transTitle, ref _labelQuestGroup, "20Label_Group2Category");
			BindControl( transTitle, ref _labelQuestTitle, "20Label_Group2");
		}

		BindControl( UIObject.transform, ref _buttonBattleStart, "BattleStartButton");
		BindControl( _buttonBattleStart.transform, ref _labelBattleStart, "Label_BattleStart");

		Transform transWin = NkUtil.GetChildNoRecursive(UIObject.transform, "Win");
		BindControl( transWin, ref _buttonClose, "CloseButton" );


		// Both handlers are bound by delegate, so clicks call the private methods below.
		BindEvent( _buttonBattleStart, OnClickBattleStart );
		BindEvent( _buttonClose, OnClickQuestBattleStartClose );
    }	

	public override void Update()
	{
	}

	public override void Open()
	{
		base.Open();

		// 퀘스트 제목
		string kind = NrTSingleton<QuestManager>.Instance.SelectedQuest;
		// The selected quest string is split into package, group and quest kinds for the lookup.
		byte packageKind = QuestManager.ParseQuestPackageKind(kind);
		byte groupKind = QuestManager.ParseQuestGroupKind(kind);
		short questKind = QuestManager.ParseQuestKind(kind);

		Quest.Quest quest = NrTSingleton<QuestManager>.Instance.GetQuest( packageKind, groupKind, questKind );
		// On an unknown quest, Open stops here and the labels keep whatever they last showed.
		if (quest == null)
		{
			Debug.LogWarning("Selected Quest is invalid (null)! Please check packageKind and groupKind...");
            return;
		}
		

		string questTitle = quest.GetTitle();
		_labelQuestTitle.text = questTitle;

		string questStage = ValtaNix.NTextManager.Instance.GetText("System", 96);		// "단계 {param}-{param1}"
		string text = string.Empty;
		// Example: packageKind 2 with _groupIndex 0 fills param with 2 and param1 with 1; this
		// replaces any text SetGroupIndex wrote.
		NrTSingleton<CTextParser>.Instance.ReplaceParam(ref text, questStage, "param", packageKind, "param1", _groupIndex + 1);

		_labelQuestGroup.text = text;
		
		_labelBattleStart.text = ValtaNix.NTextManager.Instance.GetText("Interface", "547");

		// Shows net rice, floored at zero; a reward of 100 with 150 taken displays 0.
		int rice = quest.RewardRice - quest.TakeRice;

		if (rice < 0)
			rice = 0;

		int rewardCash = 0;
		
		int rewardRuneGroupCode = 0;
		int rewardRuneKindCode = 0;

		// Cash rewards are summed only for a quest that is not yet complete; int.Parse throws if a
		// Param1 is not an integer.
		if( false == quest.IsComplete())
		{
			Quest.QuestReward[] rewardsCash = quest.FindReward(Quest.QuestReward.QUESTREWARD.CASH);
			foreach (Quest.QuestReward reward in rewardsCash)
				rewardCash += int.Parse(reward.Param1);				
		}

		Quest.QuestReward[] rewardsRune = quest.FindReward(Quest.QuestReward.QUESTREWARD.RUNE);
		// Each rune reward overwrites the codes, so only the last one found is shown.
		foreach (Quest.QuestReward reward in rewardsRune)
		{
			rewardRuneGroupCode = int.Parse(reward.Param1);
			rewardRuneKindCode = int.Parse(reward.Param2);
		}

		BaseTable.NrItemBasicInfo itemBasicInfo 
			= NrTSingleton<BaseTable.TableItemBasicInfo>.Instance.Get(rewardRuneGroupCode, rewardRuneKindCode);

		// The rune panel shows only when the item table returns an entry for those codes, and the
		// cash panel shows exactly when the rune panel does not.
		bool isRuneReward = ( null != itemBasicInfo );

		transCash.gameObject.SetActive(!isRuneReward);
		transRune.gameObject.SetActive(isRuneReward);


		if( null != itemBasicInfo )
		{
			sprite_rune.spriteName = itemBasicInfo.icon_sprite;
			sprite_atb.spriteName = NrTSingleton<BaseTable.TableRuneDetailInfo>.Instance.GetSpriteATB( rewardRuneGroupCode, rewardRuneKindCode );

			label_rune_name.text = ValtaNix.NTextManager.Instance.GetText( itemBasicInfo.text_type_name, itemBasicInfo.text_key_name, string.Empty );

			BaseTable.NrRuneDetailInfo detailInfo 
				= NrTSingleton<BaseTable.TableRuneDetailInfo>.Instance.Get( rewardRuneGroupCode, rewardRuneKindCode );

			BaseTable.NrRuneComposeInfo composeInfo 
				= NrTSingleton<BaseTable.TableRuneCompose>.Instance.Get( detailInfo.grade );

			// The grade text comes from the compose table entry for the rune's grade in the detail
			// table.
			label_rune_roma_grade.text 
				= ValtaNix.NTextManager.Instance.GetText( "item", composeInfo.grade_text_key);
		}
		

		// N0 adds group separators with no decimals, so 12345 becomes 12,345 in an invariant-like
		// culture; "[-]" is NGUI markup that ends a color span.
		_labelRice.text = string.Format("{0:N0}[-]", rice);
		_labelCash.text = string.Format("{0:N0}[-]", rewardCash);
		
		// 유닛 보상
		Quest.QuestReward[] rewardUnits = quest.FindReward(Quest.QuestReward.QUESTREWARD.UNIT);
		Quest.QuestReward[] rewardItems = quest.FindReward(Quest.QuestReward.QUESTREWARD.ITEM);
		// Slots show only when the quest has unit or item rewards and is not complete; otherwise
		// the whole reward section is hidden.
		if ((0 < rewardUnits.Length || 0 < rewardItems.Length) && false == quest.IsComplete())
		{
			{
				int index = 1;
				foreach (Quest.QuestReward reward in rewardUnits)
				{
					// index starts at 1 and runs through MAX_CONTENT, so at most MAX_CONTENT slots,
					// units plus items, are ever filled.
					if (index > MAX_CONTENT)
						break;

					// A unit slot's face sprite name is built from Param1, and its count label
					// shows Param2.
					string fileName = string.Format("Pot_{0}_attackMain", reward.Param1);
					string level = reward.Param2;

					if (_rewardUnitInfoList.ContainsKey(index))
					{
						_rewardUnitInfoList[index]._spriteRewardUnitFace.spriteName = fileName;
						_rewardUnitInfoList[index]._labelRewardUnitCnt.text = level;

						int rewardKind = NrTSingleton<BaseTable.TableUnitInfo>.Instance.FindKindByCode(reward.Param1, BaseTable.NrUnitInfoType.UNIT);
						BaseTable.NrUnitInfo unitInfoData = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(rewardKind, BaseTable.NrUnitInfoType.UNIT);
						if (null != unitInfoData)
						{
							_rewardUnitInfoList[index]._labelRewardUnitPopulation.text = string.Format("{0:N0}", unitInfoData.Space);
							// Population is shown for every unit type except 2.
							_rewardUnitInfoList[index]._labelRewardUnitPopulation.gameObject.SetActive( unitInfoData.Type != 2 );
						}
						

						_rewardUnitInfoList[index]._go.SetActive(true);
					}
					index++;
				}

				foreach (Quest.QuestReward reward in rewardItems)
				{
					if (index > MAX_CONTENT)
						break;

					int rewardKind = NrTSingleton<BaseTable.TableItem>.Instance.FindKindByCode(reward.Param1);
					BaseTable.NrItemInfo itemInfo = NrTSingleton<BaseTable.TableItem>.Instance.Get(rewardKind);
					// An item missing from the table is skipped without using up a slot, so the
					// next item takes that index.
					if (null == itemInfo)
						continue;
					
					string fileName = itemInfo.ITEM_IMAGE.ToLower();
					string itemCount = reward.Param2;

					if (_rewardUnitInfoList.ContainsKey(index))
					{
						_rewardUnitInfoList[index]._spriteRewardUnitFace.spriteName = fileName;
						_rewardUnitInfoList[index]._labelRewardUnitCnt.text = itemCount;
						_rewardUnitInfoList[index]._labelRewardUnitPopulation.gameObject.SetActive( false );

						_rewardUnitInfoList[index]._go.SetActive(true);
					}

					index++;
				}

				// Hides the slots that received nothing; for example, one unit plus one item
				// leaves index at 3, so slot 3 is hidden.
				for (int i = index; i <= MAX_CONTENT; i++)
				{
					if (_rewardUnitInfoList.ContainsKey(i))
						_rewardUnitInfoList[i]._go.SetActive(false);
				}

				_labelRewardUnitTitle.gameObject.SetActive(true);
				_goRewardUnitControl.gameObject.SetActive(true);
			}
		}
		else
		{
			_labelRewardUnitTitle.gameObject.SetActive(false);
			_goRewardUnitControl.gameObject.SetActive(false);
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

	public void SetGroupIndex(string strGroupIndex)
	{
		// A non-numeric string leaves the label and _groupIndex unchanged.
		int groupIndex = 0;
		bool isParse = int.TryParse(strGroupIndex, out groupIndex);

		if (false == isParse)
			return;

		string kind = NrTSingleton<QuestManager>.Instance.SelectedQuest;
		byte packageKind = QuestManager.ParseQuestPackageKind(kind);
		byte groupKind = QuestManager.ParseQuestGroupKind(kind);
		short questKind = QuestManager.ParseQuestKind(kind);

		Quest.Quest quest = NrTSingleton<QuestManager>.Instance.GetQuest(packageKind, groupKind, questKind);
		if (quest == null)
		{
			Debug.LogWarning("Selected Quest is invalid (null)! Please check packageKind and groupKind...");
			return;
		}

		string text = string.Empty;
		string questStage = ValtaNix.NTextManager.Instance.GetText("Interface", "1671");
		// Example: the string "0" fills param with 1.
		NrTSingleton<CTextParser>.Instance.ReplaceParam(ref text, questStage, "param", groupIndex + 1);
		_labelQuestGroup.text = text;

		// Stored for Open, which rewrites the group label using this index plus one.
		_groupIndex = groupIndex;
	}

	void OnClickBattleStart()
	{
		// Looks up the quest through the Select*Kind properties rather than by parsing
		// SelectedQuest as Open does.
		Quest.Quest quest = NrTSingleton<QuestManager>.Instance.GetQuest(
			NrTSingleton<QuestManager>.Instance.SelectQuestPackageKind,
			NrTSingleton<QuestManager>.Instance.SelectQuestGroupKind,
			NrTSingleton<QuestManager>.Instance.SelectQuestKind);

		NrTSingleton<QuestManager>.Instance.StratQuest(quest.PackageKind, quest.GroupKind, quest.Kind);
	}
	
	void OnClickQuestBattleStartClose()
	{
		// Closes this form through the form manager, passing an empty string.
		UIFormManager.Instance.CloseUIForm<QuestSelectBattleStartDlg>(string.Empty);
	}

	/// <summary>
	/// Bound in SetControl under 03.Cash and 04.Rune and filled by Open, which also toggles the
	/// cash and rune roots.
	/// </summary>
	Transform		transCash;
	Transform		transRune;
	UILabel			label_rune_name;
	UISprite		sprite_rune;
	UISprite		sprite_atb;
	UILabel			label_rune_roma_grade;
}
