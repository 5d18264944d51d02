/*
 * Shows the ranking event detail window with two tabs. The event tab holds the base reward steps,
 * the score explanation, and a ranking reward list that switches between a daily and a weekly
 * table. The ranking tab holds a list of events and a rank grid. BindUIControls builds both tabs
 * once, cloning a grid's first child when more rows are needed, and Open picks the current daily
 * event and rebuilds the event list. Rank rows are never read here directly: toggles and buttons
 * send requests through RankingEventManager, and the grid is filled later by the public Refresh
 * and Add methods, with m_i64ViewEventTime recording which event is being viewed.
 */
using PROTOCOL.COMMON;
using System.Collections.Generic;
using UnityEngine;

public class RankingEventDetailDlg : UIForm
{
	private UIButtonEx m_Btn_Close;
	private UIToggle m_Toggle_EventInfo;
	private UIToggle m_Toggle_RankingInfo;
	private Transform m_Trans_EventInfoTab;
	private Transform m_Trans_RankingInfoTab;
	/// <summary>
	/// Table row for the current daily event type, fetched in Open and used there only for the
	/// window title.
	/// </summary>
	private NrRankingEventInfo m_DailyRankingEventInfo;
	private UIButtonEx m_Btn_TotalRank;
	private UILabel m_Label_Tile;
	private UIScrollViewEx m_ScrollView_Rank;
	private ScrollGrid.CustomGrid m_Grid_Rank;
	private Transform m_Trans_RankContent;
	/// <summary>
	/// Set on the first activation of the ranking tab so the rank grid is initialised once;
	/// m_bGridInit_Reward does the same for the reward grid on the event tab.
	/// </summary>
	private bool m_bGridInit_Rank;
	/// <summary>
	/// Start time of the event whose ranking is shown. Open sets it to the daily start time, event
	/// buttons set it to their own start time, and 0 marks the overall ranking;
	/// OnClickToggleRankingInfo and OnClickEvent test it before sending requests.
	/// </summary>
	private long m_i64ViewEventTime;
	private UILabel m_Label_EventInfo;
	private UIScrollViewEx m_ScrollView_Reward;
	private ScrollGrid.CustomGrid m_Grid_Reward;
	private Transform m_Trans_RewardContent;
	private bool m_bGridInit_Reward;
	private UILabel m_Label_HowtogetScore;
	private UIToggle m_Toggle_DailyReward;
	private UIToggle m_Toggle_WeekReward;
	private Transform m_Trans_TotalRankingNotice;
	public static string FORM_NAME = "Events_Ranking_Detail";

	public override void BindUIControls()
	{
		base.BindUIControls();
		Transform transform = this.UIObject.transform.FindChild("Win");
		UIForm.BindControl(transform, ref this.m_Btn_Close, "CloseButton", 0);
		UIForm.BindControl(transform, ref this.m_Label_Tile, "Label_Title", 0);
		UIForm.BindControl(this.UIObject.transform, ref this.m_Toggle_EventInfo, "Checkbox_EventInfo", 0);
		UIForm.BindControl(this.UIObject.transform, ref this.m_Toggle_RankingInfo, "Checkbox_RankingInfo", 0);
		UIForm.BindControl(this.UIObject.transform, ref this.m_Trans_EventInfoTab, "EventInfoTab", 0);
		UIForm.BindControl(this.UIObject.transform, ref this.m_Trans_RankingInfoTab, "RankingInfoTab", 0);
		Transform transform2 = this.m_Trans_EventInfoTab.FindChild("Event");
		UIForm.BindControl(transform2, ref this.m_Label_EventInfo, "Label_EventInfo", 0);
		UIForm.BindControl(this.m_Trans_EventInfoTab, ref this.m_Trans_TotalRankingNotice, "TotalRankingNotice", 0);
		Transform transform3 = this.m_Trans_EventInfoTab.FindChild("Reward");
		Transform transform4 = transform3.FindChild("RewardGrid");
		int childCount = transform4.transform.childCount;
		// Only the count of this step list is used below, to size the RewardGrid, so the sort does
		// not change which row gets which reward.
		List<int> rewardStepList = NrTSingleton<TableRankingEventReward_Base>.Instance.GetRewardStepList();
		int count = rewardStepList.Count;
		rewardStepList.Sort((int data1, int data2) => data1.CompareTo(data2));
		// Extra rows are cloned from the grid's first child. For example, 5 steps and 2 rows give
		// num 3, and the clones are named after the first child with _Clone_0 to _Clone_2. Nothing
		// is cloned when the grid already has enough rows or has no child to copy.
		int num = count - childCount;
		if (num > 0 && childCount > 0)
		{
			for (int i = 0; i < num; i++)
			{
				GameObject gameObject = transform4.transform.GetChild(0).gameObject;
				GameObject gameObject2 = UnityEngine.Object.Instantiate(gameObject) as GameObject;
				gameObject2.transform.parent = gameObject.transform.parent;
				gameObject2.transform.localPosition = Vector3.zero;
				gameObject2.transform.localScale = Vector3.one;
				gameObject2.name = string.Format("{0}_Clone_{1}", gameObject.name, i);
			}
		}
		// Rows are filled only when the row count now matches the step count. With more rows than
		// steps, or an empty grid and a non-empty step list, the rows and the notice keep their
		// authored state.
		if (rewardStepList.Count == transform4.childCount)
		{
			// Collects the rewards already shown, so each row takes the next matching reward
			// instead of repeating the first one.
			List<NrRankingEventReward_Base> list = new List<NrRankingEventReward_Base>();
			int dailyType = MonoBehaviourSingleTon<RankingEventManager>.Instance.GetDailyType();
			for (int j = 0; j < transform4.childCount; j++)
			{
				Transform child = transform4.GetChild(j);
				// Every row reads the same reward list for the daily type; which entry it gets
				// depends only on what earlier rows already took.
				List<NrRankingEventReward_Base> list2 = NrTSingleton<TableRankingEventReward_Base>.Instance.Get(dailyType);
				if (list2 != null)
				{
					UILabel component = child.FindChild("Label_Score").GetComponent<UILabel>();
					UISprite component2 = child.FindChild("Sprite_RewardImage").GetComponent<UISprite>();
					UILabel component3 = child.FindChild("Label_RewardNum").GetComponent<UILabel>();
					UILabel component4 = child.FindChild("Label_Level").GetComponent<UILabel>();
					// Type 5 matches rewards by the PVP level range the event started with, and
					// every other type matches the exact palace level at start. Each row binds the
					// first matching reward not yet used and stops; a row with no unused match
					// keeps its authored content.
					if (dailyType == 5)
					{
						for (int k = 0; k < list2.Count; k++)
						{
							if (MonoBehaviourSingleTon<RankingEventManager>.Instance.GetStartPVPLevel() >= list2[k].PVP_LEVEL_MIN && MonoBehaviourSingleTon<RankingEventManager>.Instance.GetStartPVPLevel() <= list2[k].PVP_LEVEL_MAX)
							{
								if (!list.Contains(list2[k]))
								{
									this.BaseRewardBindControl(list2[k], component4, component3, component, component2);
									list.Add(list2[k]);
									break;
								}
							}
						}
					}
					else
					{
						for (int l = 0; l < list2.Count; l++)
						{
							if (MonoBehaviourSingleTon<RankingEventManager>.Instance.GetStartPalaceLevel() == list2[l].PALACE_LEVEL)
							{
								if (!list.Contains(list2[l]))
								{
									this.BaseRewardBindControl(list2[l], component4, component3, component, component2);
									list.Add(list2[l]);
									break;
								}
							}
						}
					}
				}
			}
			// The notice appears only when no row matched a reward while the event is running, and
			// its text follows the same type 5 split.
			bool flag = list.Count == 0 && MonoBehaviourSingleTon<RankingEventManager>.Instance.IsIng();
			this.m_Trans_EventInfoTab.FindChild("Notice").gameObject.SetActive(flag);
			if (flag)
			{
				if (dailyType == 5)
				{
					this.m_Trans_EventInfoTab.Find("Notice/Label_Notice").GetComponent<UILabel>().text = ValtaNix.NTextManager.Instance.GetText("Interface", 2093);
				}
				else
				{
					this.m_Trans_EventInfoTab.Find("Notice/Label_Notice").GetComponent<UILabel>().text = ValtaNix.NTextManager.Instance.GetText("Interface", 2040);
				}
			}
		}
		Transform transform5 = this.m_Trans_EventInfoTab.FindChild("HowtogetScore");
		this.m_Label_HowtogetScore = transform5.FindChild("TextPanel").FindChild("Label_HowtogetScore").GetComponent<UILabel>();
		Transform transform6 = this.m_Trans_EventInfoTab.FindChild("RankingReward");
		// The reward content object is the template of the ranking reward grid: it gets a
		// CGF_RankingEvent_RewardDlg here and is handed to m_Grid_Reward.Init on the event tab's
		// first activation.
		this.m_ScrollView_Reward = transform6.FindChild("DragPanel").GetComponent<UIScrollViewEx>();
		this.m_Grid_Reward = this.m_ScrollView_Reward.transform.FindChild("EventRankingRewardGrid").GetComponent<ScrollGrid.CustomGrid>();
		this.m_Trans_RewardContent = this.m_Grid_Reward.transform.FindChild("EventRankingRewardContents");
		this.m_Trans_RewardContent.gameObject.AddComponent<CGF_RankingEvent_RewardDlg>();
		UIForm.BindControl(this.m_Trans_EventInfoTab, ref this.m_Toggle_DailyReward, "Checkbox_NowEventRewardInfo", 0);
		UIForm.BindControl(this.m_Trans_EventInfoTab, ref this.m_Toggle_WeekReward, "Checkbox_TotalEventRewardInfo", 0);
		// Builds the event list now; Open builds it again once the daily event is known.
		this.RefreshEventList();
		Transform transform7 = this.m_Trans_RankingInfoTab.FindChild("EventListBtn_Total");
		UIForm.BindControl(transform7, ref this.m_Btn_TotalRank, "Sprite_ContentsFrame2", 0);
		Transform transform8 = this.m_Trans_RankingInfoTab.FindChild("EventRanking");
		UIForm.BindControl(transform8, ref this.m_ScrollView_Rank, "DragPanel", 0);
		UIForm.BindControl<ScrollGrid.CustomGrid>(this.m_ScrollView_Rank.transform, ref this.m_Grid_Rank, "EventRankingGrid", 0);
		UIForm.BindControl(this.m_Grid_Rank.transform, ref this.m_Trans_RankContent, "EventRankingContents", 0);
		// Same template setup for the rank grid, initialised on the ranking tab's first
		// activation.
		this.m_Trans_RankContent.gameObject.AddComponent<CGF_RankingEvent_RankingDlg>();
		// Marks the event tab's toggle as the one that starts on, so the event tab rather than the
		// ranking tab is shown first.
		this.m_Toggle_EventInfo.startsActive = true;
	}

	public override void BindUIEvents()
	{
		base.BindUIEvents();
		UIForm.BindEvent(this.m_Toggle_EventInfo, new EventDelegate.Callback(this.OnClickToggleEventInfo));
		UIForm.BindEvent(this.m_Toggle_RankingInfo, new EventDelegate.Callback(this.OnClickToggleRankingInfo));
		UIForm.BindEvent(this.m_Btn_TotalRank, new EventDelegate.Callback(this.OnClickTotalRank));
		UIForm.BindEvent(this.m_Btn_Close, new EventDelegate.Callback(base.Close));
		UIForm.BindEvent(this.m_Toggle_DailyReward, new EventDelegate.Callback(this.OnClickDailyReward));
		UIForm.BindEvent(this.m_Toggle_WeekReward, new EventDelegate.Callback(this.OnClickWeekReward));
	}

	public override void Open()
	{
		base.Open();
		// The daily start time becomes the viewed event, so the ranking tab first asks for that
		// event's hall of fame instead of the overall ranking.
		this.m_i64ViewEventTime = MonoBehaviourSingleTon<RankingEventManager>.Instance.GetDailyStartTime();
		this.m_DailyRankingEventInfo = NrTSingleton<TableRankingEventInfo>.Instance.Get(MonoBehaviourSingleTon<RankingEventManager>.Instance.GetDailyType());
		this.m_Label_Tile.text = ValtaNix.NTextManager.Instance.GetText(this.m_DailyRankingEventInfo.TITLE_LANG_TYPE, this.m_DailyRankingEventInfo.TITLE_LANG_IDX);
		this.RefreshEventList();
	}

	public override void OpenInitialize()
	{
		base.OpenInitialize();
	}

	/// <summary>
	/// Makes one row in EventListBtnGrid per event state from RankingEventManager. It clones the
	/// first row when there are too few and hides rows past the state count, so a shorter list
	/// keeps its extra rows but inactive.
	/// </summary>
	private void RefreshEventList()
	{
		int stateCnt = MonoBehaviourSingleTon<RankingEventManager>.Instance.GetStateCnt();
		UIGrid uIGrid = null;
		UIForm.BindControl(this.m_Trans_RankingInfoTab, ref uIGrid, "EventListBtnGrid", 0);
		int childCount = uIGrid.transform.childCount;
		int num = stateCnt - childCount;
		if (childCount > 0 && num > 0)
		{
			for (int i = 0; i < num; i++)
			{
				GameObject gameObject = uIGrid.transform.GetChild(0).gameObject;
				GameObject gameObject2 = UnityEngine.Object.Instantiate(gameObject) as GameObject;
				gameObject2.transform.parent = gameObject.transform.parent;
				gameObject2.transform.localPosition = Vector3.zero;
				gameObject2.transform.localScale = Vector3.one;
				gameObject2.name = string.Format("{0}_Clone_{1}", gameObject.name, i);
			}
		}
		for (int j = 0; j < uIGrid.transform.childCount; j++)
		{
			Transform child = uIGrid.transform.GetChild(j);
			if (j >= stateCnt)
			{
				child.gameObject.SetActive(false);
			}
			else
			{
				child.gameObject.SetActive(true);
				// Each visible row shows its event's title and image and marks whether that event
				// kind is in progress. It also stores the state's start time in the button data,
				// which OnClickEvent reads back as a long.
				RANKING_EVENT_STATE_INFO stateInfo = MonoBehaviourSingleTon<RankingEventManager>.Instance.GetStateInfo(j);
				NrRankingEventInfo nrRankingEventInfo = NrTSingleton<TableRankingEventInfo>.Instance.Get(stateInfo.i32EventType);
				Transform transform = child.FindChild("ing");
				transform.gameObject.SetActive(MonoBehaviourSingleTon<RankingEventManager>.Instance.IsIng(nrRankingEventInfo.EVENT_KIND));
				Transform transform2 = child.FindChild("Sprite_ContentsFrame");
				UILabel uILabel = null;
				UIForm.BindControl(transform2, ref uILabel, "Label_ContentsTitle", 0);
				uILabel.text = ValtaNix.NTextManager.Instance.GetText(nrRankingEventInfo.TITLE_LANG_TYPE, nrRankingEventInfo.TITLE_LANG_IDX);
				UIButtonEx uIButtonEx = null;
				UIForm.BindControl(child, ref uIButtonEx, "Sprite_ContentsFrame", 0);
				uIButtonEx.data = stateInfo.i64StartTime;
				UIForm.BindEvent(uIButtonEx, new EventDelegate.Callback(this.OnClickEvent));
				child.Find("Sprite_ContentsFrame/Sprite_Contents").GetComponent<UISprite>().spriteName = nrRankingEventInfo.IMG_NAME;
			}
		}
	}

	/// <summary>
	/// Fills one base reward row. The level label shows only for item rewards, and the score label
	/// gets the required score placed into interface text. The icon and count are set by cash, then
	/// gold, then item, so the later one wins: cash 100 with gold 500 shows Icon_Rice and 500. An
	/// item kind missing from the item table leaves whatever cash or gold set.
	/// </summary>
	public void BaseRewardBindControl(NrRankingEventReward_Base info, UILabel level, UILabel num, UILabel score, UISprite sprite)
	{
		level.gameObject.SetActive(info.BASEREWARD_ITEMKIND != 0);
		score.text = info.REQUIRE_SCORE.ToString("n0");
		string text = ValtaNix.NTextManager.Instance.GetText("Interface", 1976);
		string empty = string.Empty;
		NrTSingleton<CTextParser>.Instance.ReplaceParam(ref empty, new object[]
		{
			text,
			"param",
			info.REQUIRE_SCORE
		});
		score.text = string.Format("{0:N0}", empty);
		if (info.BASEREWARD_CASH != 0)
		{
			sprite.spriteName = "Icon_Jade";
			num.text = info.BASEREWARD_CASH.ToString("n0");
		}
		if (info.BASEREWARD_GOLD != 0)
		{
			sprite.spriteName = "Icon_Rice";
			num.text = info.BASEREWARD_GOLD.ToString("n0");
		}
		if (info.BASEREWARD_ITEMKIND != 0)
		{
			BaseTable.NrItemInfo itemInfo = NrTSingleton<BaseTable.TableItem>.Instance.Get(info.BASEREWARD_ITEMKIND);
			if (itemInfo != null)
			{
				sprite.spriteName = itemInfo.ITEM_IMAGE;
				level.text = string.Format("Lv.{0}", info.BASEREWARD_ITEMLEVEL.ToString("n0"));
				num.text = info.BASEREWARD_ITEMCOUNT.ToString("n0");
			}
		}
	}

	/// <summary>
	/// Appends one row, with the rank given by the caller, at the end of the rank grid and scrolls
	/// back to the top. Earlier rows stay, so a fresh list needs ClearRankGrid before its first
	/// row.
	/// </summary>
	public void AddDailyTopRanking(int i32Rank, RANKING_EVENT_INFO info)
	{
		List<object> list = new List<object>();
		CGF_RankingEvent_RankingDlg.tCGF_RankingEventInfo tCGF_RankingEventInfo = default(CGF_RankingEvent_RankingDlg.tCGF_RankingEventInfo);
		tCGF_RankingEventInfo.BaseInfo = info;
		tCGF_RankingEventInfo.i32Rank = i32Rank;
		list.Add(tCGF_RankingEventInfo);
		this.m_Grid_Rank.InsertRange(this.m_Grid_Rank._dataManager._TotalDataCount, list);
		this.m_ScrollView_Rank.contentPivot = UIWidget.Pivot.Top;
		this.m_ScrollView_Rank.ResetPosition();
	}

	/// <summary>
	/// Removes every row, using the grid's total data count as the range length.
	/// </summary>
	public void ClearRankGrid()
	{
		this.m_Grid_Rank.RemoveRange(0, this.m_Grid_Rank._dataManager._TotalDataCount);
	}

	public override void Close()
	{
		base.Close();
	}

	/// <summary>
	/// Shows or hides the event tab with its toggle. On first activation the reward grid is
	/// initialised with no data, its template is hidden, and the daily reward toggle is marked to
	/// start on.
	/// </summary>
	private void OnClickToggleEventInfo()
	{
		this.m_Trans_EventInfoTab.gameObject.SetActive(UIToggle.current.value);
		if (UIToggle.current.value && !this.m_bGridInit_Reward)
		{
			this.m_bGridInit_Reward = true;
			List<object> list = new List<object>();
			this.m_Grid_Reward.Init(list, this.m_Trans_RewardContent.gameObject);
			this.m_Trans_RewardContent.gameObject.SetActive(false);
			this.m_ScrollView_Reward.contentPivot = UIWidget.Pivot.Top;
			this.m_ScrollView_Reward.ResetPosition();
			this.m_Toggle_DailyReward.startsActive = true;
		}
	}

	/// <summary>
	/// Shows or hides the ranking tab; the rank grid is initialised empty on the first activation
	/// only.
	/// </summary>
	private void OnClickToggleRankingInfo()
	{
		this.m_Trans_RankingInfoTab.gameObject.SetActive(UIToggle.current.value);
		if (UIToggle.current.value)
		{
			if (!this.m_bGridInit_Rank)
			{
				this.m_bGridInit_Rank = true;
				List<object> list = new List<object>();
				this.m_Grid_Rank.Init(list, this.m_Trans_RankContent.gameObject);
				this.m_Trans_RankContent.gameObject.SetActive(false);
				this.m_ScrollView_Rank.contentPivot = UIWidget.Pivot.Top;
				this.m_ScrollView_Rank.ResetPosition();
			}
			// The request goes out on every activation; the list is drawn when the reply calls
			// RefreshHalloffameList, or RefreshToTalRankList for the overall ranking.
			if (this.m_i64ViewEventTime == 0L)
			{
				MonoBehaviourSingleTon<RankingEventManager>.Instance.Send_GS_RANKING_EVENT_DAILY_TOPRANKING_GET_REQ();
			}
			else
			{
				this.RefreshTopRanking(this.m_i64ViewEventTime);
			}
		}
	}

	private void OnClickEvent()
	{
		// The button data holds the event start time set in RefreshEventList; picking the event
		// already shown sends no request.
		long num = (long)((UIButtonEx)UIButtonEx.current).data;
		if (this.m_i64ViewEventTime == num)
		{
			return;
		}
		this.m_i64ViewEventTime = num;
		this.RefreshTopRanking(this.m_i64ViewEventTime);
	}

	/// <summary>
	/// Only sends the hall of fame request for the given start time; the grid changes when
	/// RefreshHalloffameList runs.
	/// </summary>
	public void RefreshTopRanking(long i64EventTime)
	{
		MonoBehaviourSingleTon<RankingEventManager>.Instance.Send_GS_RANKING_EVENT_HALLOFFAME_LIST_GET_REQ(i64EventTime);
	}

	/// <summary>
	/// Replaces the rank grid with the hall of fame stored for that start time, ranking rows by
	/// position so the first entry gets rank 1. A null list leaves the grid empty.
	/// </summary>
	public void RefreshHalloffameList(long i64EventTime)
	{
		this.ClearRankGrid();
		List<RANKING_EVENT_INFO> halloffameList = MonoBehaviourSingleTon<RankingEventManager>.Instance.GetHalloffameList(i64EventTime);
		if (halloffameList == null)
		{
			return;
		}
		List<object> list = new List<object>();
		int i = 0;
		int count = halloffameList.Count;
		while (i < count)
		{
			CGF_RankingEvent_RankingDlg.tCGF_RankingEventInfo tCGF_RankingEventInfo = default(CGF_RankingEvent_RankingDlg.tCGF_RankingEventInfo);
			tCGF_RankingEventInfo.BaseInfo = halloffameList[i];
			tCGF_RankingEventInfo.i32Rank = i + 1;
			list.Add(tCGF_RankingEventInfo);
			i++;
		}
		this.m_Grid_Rank.InsertRange(this.m_Grid_Rank._dataManager._TotalDataCount, list);
		this.m_ScrollView_Rank.contentPivot = UIWidget.Pivot.Top;
		this.m_ScrollView_Rank.ResetPosition();
	}

	private void OnClickTotalRank()
	{
		// Zeroing the viewed time makes later activations of the ranking tab request the overall
		// list again.
		this.m_i64ViewEventTime = 0L;
		MonoBehaviourSingleTon<RankingEventManager>.Instance.Send_GS_RANKING_EVENT_DAILY_TOPRANKING_GET_REQ();
	}

	/// <summary>
	/// Works like RefreshHalloffameList, but takes the overall list from RankingEventManager
	/// instead of a per-event one.
	/// </summary>
	public void RefreshToTalRankList()
	{
		this.ClearRankGrid();
		List<RANKING_EVENT_INFO> totalRankList = MonoBehaviourSingleTon<RankingEventManager>.Instance.GetTotalRankList();
		if (totalRankList == null)
		{
			return;
		}
		List<object> list = new List<object>();
		int i = 0;
		int count = totalRankList.Count;
		while (i < count)
		{
			CGF_RankingEvent_RankingDlg.tCGF_RankingEventInfo tCGF_RankingEventInfo = default(CGF_RankingEvent_RankingDlg.tCGF_RankingEventInfo);
			tCGF_RankingEventInfo.BaseInfo = totalRankList[i];
			tCGF_RankingEventInfo.i32Rank = i + 1;
			list.Add(tCGF_RankingEventInfo);
			i++;
		}
		this.m_Grid_Rank.InsertRange(this.m_Grid_Rank._dataManager._TotalDataCount, list);
		this.m_ScrollView_Rank.contentPivot = UIWidget.Pivot.Top;
		this.m_ScrollView_Rank.ResetPosition();
	}

	private void OnClickDailyReward()
	{
		// Acts only when the toggle turns on, not when it turns off.
		if (!UIToggle.current.value)
		{
			return;
		}
		this.SettingReward(MonoBehaviourSingleTon<RankingEventManager>.Instance.GetDailyType());
		// The total ranking notice shows only while IsIng reports false.
		this.m_Trans_TotalRankingNotice.gameObject.SetActive(!MonoBehaviourSingleTon<RankingEventManager>.Instance.IsIng());
	}

	private void OnClickWeekReward()
	{
		if (!UIToggle.current.value)
		{
			return;
		}
		// The week toggle always uses reward type 6 and always shows the total ranking notice.
		this.SettingReward(6);
		this.m_Trans_TotalRankingNotice.gameObject.SetActive(true);
	}

	/// <summary>
	/// Clears the reward grid, fills it with the ranking rewards of the given type in table order,
	/// then updates the explain and score labels from that type's event info. A type with no reward
	/// list returns early, leaving the grid empty and both labels with their earlier text.
	/// </summary>
	private void SettingReward(int iType)
	{
		this.m_Grid_Reward.RemoveRange(0, this.m_Grid_Reward._dataManager._TotalDataCount);
		int rankingType = iType;
		List<NrRankingEventReward_Ranking> list = NrTSingleton<TableRankingEventReward_Ranking>.Instance.Get(rankingType);
		if (list == null)
		{
			return;
		}
		List<object> list2 = new List<object>();
		for (int i = 0; i < list.Count; i++)
		{
			list2.Add(list[i]);
		}
		this.m_Grid_Reward.InsertRange(this.m_Grid_Reward._dataManager._TotalDataCount, list2);
		this.m_ScrollView_Reward.contentPivot = UIWidget.Pivot.Top;
		this.m_ScrollView_Reward.ResetPosition();
		NrRankingEventInfo nrRankingEventInfo = NrTSingleton<TableRankingEventInfo>.Instance.Get(iType);
		this.m_Label_EventInfo.text = ValtaNix.NTextManager.Instance.GetText(nrRankingEventInfo.EXPLAIN_LANG_TYPE, nrRankingEventInfo.EXPLAIN_LANG_IDX);
		this.m_Label_HowtogetScore.text = ValtaNix.NTextManager.Instance.GetText(nrRankingEventInfo.SCORE_LANG_TYPE, nrRankingEventInfo.SCORE_LANG_IDX);
	}
}
