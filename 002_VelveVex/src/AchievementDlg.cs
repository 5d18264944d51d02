/*
 * Builds and fills the achievement list dialog. SetControl finds one row per achievement kind
 * under the grid, named Content01, Content02 and so on, and binds each row's controls into a
 * ContentItem. It also wires the reward and close buttons, so it must run before SetData. SetData
 * shows the overall completion rate and, when asked, sorts the kinds into four buckets. It then
 * fills rows in bucket order through SetDataItem, which draws stars, progress and reward state.
 * The buckets persist between calls, so a call with isSort false redraws from the last sort.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AchievementDlg : UIForm
{
	//------------------------------------------------------------------------------
	// UI Control
	private const string UI_NAME = "QuestAchievement_New2";
	private UILabel			_labelCompleteRate;
	private UIScrollView	_scrollView;
	private UIGrid			_grid;
	/// <summary>
	/// Stays false until the first SetData finishes, so the scroll position is reset only on later
	/// re-sorts and not on the first fill.
	/// </summary>
	private bool _isOpened = false;

	/// <summary>
	/// Per-kind values captured at sort time; rate, isComingSoon and isAllComplete choose the
	/// bucket, while order and rate drive the sort.
	/// </summary>
	public class OrderInfo
	{
		public int kind;
		public bool isComingSoon;
		public float rate;
		public int order;
		public bool isAllComplete;
	}

	/// <summary>
	/// Kept across SetData calls; they change only when isSort is true.
	/// </summary>
	private List<OrderInfo> comingsoonList = new List<OrderInfo>();
	private List<OrderInfo> notyetList = new List<OrderInfo>();
	private List<OrderInfo> completedList = new List<OrderInfo>();
	private List<OrderInfo> allCompletedList = new List<OrderInfo>();

	public class ContentItem
	{
		public GameObject		_go;
		public UILabel			_labelTitle;
		public UILabel			_labelStatus;
		public UILabel			_labelMount;
		public UISlider			_sliderProgressBar;
		public UISprite			_sprCash;
		public UILabel			_labelRewardCash;
		public GameObject		_goApproach;
		public UILabel			_labelMax;
		public UIButtonEx		_btnRewardGet;
		public List<UISprite>	_sprSpriteList = new List<UISprite>();
		public GameObject		_goEffectPrefab;
	}
	/// <summary>
	/// Rows in the order they were found; if a ContentNN child is missing, list index and row
	/// number drift apart.
	/// </summary>
	private	List<ContentItem> _contentItemList = new List<ContentItem>();

	//------------------------------------------------------------------------------
	// UI Event
	public override void BindUIControls()
	{
	}

	public override void BindUIEvents()
	{
	}

	public override void Init()
	{
	}

	public override void SetControl()
	{
		// The UIEventAchievement object must exist in the scene before SetControl runs, or the
		// GetComponent call below throws.
		GameObject goUIEventAchievement = GameObject.Find("UIEventAchievement");
		MonoBehaviour uiEventAchievement = goUIEventAchievement.GetComponent<MonoBehaviour>();

		NrTSingleton<PrefabControlSettings>.Instance.UnLoad(UI_NAME, "AchievementGrid");
		NrTSingleton<PrefabControlSettings>.Instance.Load(UI_NAME, "AchievementGrid", string.Empty, true);

		BindControl(UIObject.transform, ref _labelCompleteRate, "Label_CompleteRate");

		BindControl(UIObject.transform, ref _scrollView, "DragPanel_New");
		BindControl(UIObject.transform, ref _grid, "AchievementGrid");

		// Cleared so that calling SetControl again does not append duplicate rows.
		_contentItemList.Clear();
		// The D2 format gives "Content01" for 1 and "Content12" for 12; the loop runs once per
		// table kind, including the kinds SetData leaves out.
		for (int i = 1; i <= NrTSingleton<TableAchievementInfo>.Instance.GetList().Count; ++i)
		{
			string strContent = string.Format("Content{0:D2}", i);
			Transform trsContent = NkUtil.GetChildNoRecursive(_grid.transform, strContent);
			if (null == trsContent)
				continue;

			ContentItem item = new ContentItem();
			item._go = trsContent.gameObject;
			// Places row i at y = -cellHeight * (i-1), for example 0, -100, -200 with a cell height
			// of 100, regardless of any skipped rows.
			float offsetY = -_grid.cellHeight * (i-1);
			Vector3 v = item._go.transform.localPosition;
			v.y = offsetY;
			item._go.transform.localPosition = v;

			BindControl(trsContent, ref item._labelTitle, "Label_Title");

			Transform trsStar = NkUtil.GetChildNoRecursive(trsContent, "Star");
			Transform trsStarGrid = NkUtil.GetChildNoRecursive(trsStar, "Grid");
			item._sprSpriteList.Clear();
			// Always appends five entries, Sprite_1 at index 0, so star positions line up with the
			// index used in SetDataItem.
			for (int j = 1; j <= 5; ++j)
			{
				UISprite sprStar = null;
				string strStar = string.Format("Sprite_{0}", j);
				BindControl(trsStarGrid, ref sprStar, strStar);
				item._sprSpriteList.Add(sprStar);
			}

			BindControl(trsContent, ref item._labelStatus, "Label_Status");

			Transform trsGauge = NkUtil.GetChildNoRecursive(trsContent, "Gauge");
			BindControl(trsGauge, ref item._labelMount, "Label_Mount");
			BindControl(trsGauge, ref item._sliderProgressBar, "ProgressBar");

			BindControl(trsContent, ref item._sprCash, "Sprite (jade)");
			BindControl(trsContent, ref item._labelRewardCash, "Label_RewardCash");

			Transform trsApproach = NkUtil.GetChildNoRecursive(trsContent, "TextBox_Approach");
			item._goApproach = trsApproach.gameObject;

			BindControl(trsContent, ref item._labelMax, "Label_Max");

			BindControl(trsContent, ref item._btnRewardGet, "RewardGet_Button");
			// Buttons with a UIButtonMessage send to the UIEventAchievement object; the rest get
			// an OnClickRewardGet delegate on that object's first MonoBehaviour.
			UIButtonMessage button = item._btnRewardGet.GetComponent<UIButtonMessage>();
			if(null != button)
			{
				button.target = GameObject.Find("UIEventAchievement");
			}
			else
			{
				item._btnRewardGet.onClick.Add( new EventDelegate( uiEventAchievement, "OnClickRewardGet" ) );
			}

			_contentItemList.Add(item);
		}

		//----------------------------------------------------------------------------
		// UI
		GameObject goUIEventCommon	= GameObject.Find( "UIEventCommon" );
		MonoBehaviour uiEventCommon	= goUIEventCommon.GetComponent<MonoBehaviour>();

		Transform trsWin	= NkUtil.GetChildNoRecursive(UIObject.transform, "Win");

		UIButton closeButton	= null;
		BindControl(trsWin, ref closeButton, "CloseButton");
		closeButton.onClick.Add( new EventDelegate( uiEventCommon, "OnClickClose" ) );
	}

	//----------------------------------------------------------------------------
	// Update
	public override void Update() 
	{ 
	}

	//------------------------------------------------------------------------------
	// UI
	public override void Open()
	{
		base.Open();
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

	//------------------------------------------------------------------------------
	// Set data
	public void SetData(bool isSort, int targetKind = 0)
	{
		// Outer key is the achievement kind, inner key the step.
		Dictionary<int, Dictionary<byte, NrAchievementInfo>> table_dic = NrTSingleton<TableAchievementInfo>.Instance.GetList();

		int gap = 10;

		int totalCount = table_dic.Count;
		// The denominator counts every table entry at 10 steps each, less the excluded kinds,
		// which the loop below takes off. Example: 20 kinds give 200; 150 steps
		// done shows 75%. An empty table gives 0/0, and the int cast of NaN has no defined value.
		int maxStep = gap * totalCount;

		int totalComplete = 0;
		int totalCompleteRate = 0;

		foreach(int kind in table_dic.Keys)
		{
			// Kinds 2, 5 and 17 count in neither the total nor the lists.
			if(kind == 2 || kind == 5 || kind == 17) { maxStep -= gap; continue; }

			byte step = NrTSingleton<CAchievement>.Instance.GetStep(kind);
			totalComplete += step;
		}

		// The result is truncated, so 199 of 200 shows 99%, not 100%.
		totalCompleteRate = (int)((float)totalComplete/(float)maxStep*100);

		// The "[-]" inside the string is NGUI colour markup; N0 adds thousands separators.
		_labelCompleteRate.text = string.Format("{0:N0}%[-] ({1:N0}/{2:N0})", totalCompleteRate, totalComplete, maxStep);

		if(isSort)
		{
			comingsoonList.Clear();
			notyetList.Clear();
			completedList.Clear();
			allCompletedList.Clear();

			foreach(int kind in NrTSingleton<TableAchievementInfo>.Instance.GetList().Keys)
			{
				if(kind == 2 || kind == 5 || kind == 17) continue;

				OrderInfo info = new OrderInfo();
				info.kind 			= kind;
				info.isComingSoon 	= NrTSingleton<CAchievement>.Instance.IsComingSoon(kind);
				info.rate 			= NrTSingleton<CAchievement>.Instance.GetStepRate(kind);
				info.order 			= NrTSingleton<CAchievement>.Instance.GetOrder(kind);
				info.isAllComplete 	= NrTSingleton<CAchievement>.Instance.IsAllComplete(kind);

				// Checks run in order: a full rate puts a kind in the completed bucket even if it
				// is also coming soon. isAllComplete is only looked at for kinds that are neither.
				if(info.rate >= 1.0f)
				{
					completedList.Add(info);
				}
				else if(info.isComingSoon)
				{
					comingsoonList.Add(info);
				}
				else
				{
					if(info.isAllComplete)
					{
						allCompletedList.Add(info);
					}
					else
					{
						notyetList.Add(info);
					}
				}
			}

			completedList.Sort(SortByOrder);
			comingsoonList.Sort(SortByOrder);
			// Sorted so that the most advanced unfinished achievements come first; the other
			// buckets use the table order.
			notyetList.Sort(SortByRate);
			allCompletedList.Sort(SortByOrder);
		}

		// One counter is shared by all four loops, so rows fill one after another. Kinds left over
		// once the rows run out are not shown, and unfilled rows keep what they showed before.
		int index = 0;

		//----------------------------------------------------------------
		// 1. 완료
		foreach(OrderInfo info in completedList)
		{
			if(index >= _contentItemList.Count) break;

			SetDataItem(_contentItemList[index], info.kind, targetKind);
			index++;
		}

		//----------------------------------------------------------------
		// 2. 코밍순
		foreach(OrderInfo info in comingsoonList)
		{
			if(index >= _contentItemList.Count) break;

			// Only this bucket passes true, which turns on the TextBox_Approach object.
			SetDataItem(_contentItemList[index], info.kind, targetKind, true);
			index++;
		}

		//----------------------------------------------------------------
		// 3. 미완 or 비활성
		foreach(OrderInfo info in notyetList)
		{
			if(index >= _contentItemList.Count) break;

			SetDataItem(_contentItemList[index], info.kind, targetKind);
			index++;
		}

		//----------------------------------------------------------------
		// 4. All 완료
		foreach(OrderInfo info in allCompletedList)
		{
			if(index >= _contentItemList.Count) break;

			SetDataItem(_contentItemList[index], info.kind, targetKind);
			index++;
		}

		if(_isOpened && isSort)
		{
			_scrollView.ResetPosition();
		}

		_isOpened = true;

	}

	private void SetDataItem(ContentItem item, int kind, int targetKind, bool isComingSoon = false)
	{
		// Info
		CAchievementInfo info = NrTSingleton<CAchievement>.Instance.Get(kind);
		// A kind with no progress record counts as step 0.
		byte step = info == null ? (byte)0 : info.Step;

		// 업적명
		item._labelTitle.text = NrTSingleton<CAchievement>.Instance.GetTitle(kind);

		// 별 5 개
		NrAchievementInfo aInfo = NrTSingleton<TableAchievementInfo>.Instance.Get(kind, step);
		// At the last step there is no next entry, so the current step's entry stands in for
		// reward and status text.
		NrAchievementInfo aInfoNext = NrTSingleton<TableAchievementInfo>.Instance.Get(kind, (byte)(step+1));
		if(null == aInfoNext) aInfoNext = aInfo;

		// Ends as the index of the last full or half star, or -1 when no star is lit.
		int starIndex = -1;

		for (int i = 0; i < 5; ++i)
		{
			string strSpriteName	= string.Empty;

			// Each star stands for two steps. Step 7 gives full stars at 0 to 2, a half star at 3
			// and an empty star at 4, leaving starIndex at 3.
			if (i < step/2)
			{
				strSpriteName = "Icon_Star";
				starIndex = i;
			}
			else if (step/2 == i && 0 < step%2)
			{
				strSpriteName = "Icon_Star_Half";
				starIndex = i;
			}
			else
			{
				strSpriteName = "Icon_Star_Empty";
			}
			item._sprSpriteList[i].spriteName = strSpriteName;

			if(null != item._goEffectPrefab)
				item._goEffectPrefab.SetActive(false);
		}

		// 타겟이면 광선쏘기
		if(kind == targetKind)
		{
			if(0 <= starIndex)
				ShowStarEffect(item, starIndex);
		}

		// 보상
		int rewardCash			= step < 10 ? aInfoNext.RewardCash : 0;
		bool showReward			= step < 10 ? true : false;

		// 현황
		string strStatus		= string.Empty;
		if (!string.IsNullOrEmpty(aInfoNext.StatusText))
		{
			string paramText = string.Format( "{0:N0}[-]", aInfoNext.Param );
			// strStatus stays empty when the next step has no StatusText; otherwise the parser
			// fills it from StatusText, with the formatted Param given under the name "param".
			NrTSingleton<CTextParser>.Instance.ReplaceParam(ref strStatus, new object[] { aInfoNext.StatusText, "param", paramText });
		}
		item._labelStatus.text  = strStatus;
		item._labelStatus.gameObject.SetActive(showReward);

		// 수치
		int param				= NrTSingleton<CAchievement>.Instance.GetParam(kind);
		int maxParam			= NrTSingleton<CAchievement>.Instance.GetMaxMount(kind);
		item._labelMount.text	= string.Format( "{0:N0}[-] / {1:N0}[-]", param, maxParam );
		item._labelMount.gameObject.SetActive(showReward);

		// 진척도
		item._sliderProgressBar.value = NrTSingleton<CAchievement>.Instance.GetStepRate(kind);
		item._sliderProgressBar.gameObject.SetActive(showReward);

		// 보상 아이콘
		item._sprCash.gameObject.SetActive(showReward);

		// 보상액
		item._labelRewardCash.text		= string.Format("{0:N0}[-]", rewardCash );
		item._labelRewardCash.gameObject.SetActive(showReward);

		// 출시예정
		item._goApproach.SetActive(isComingSoon);

		// 최대 도달
		item._labelMax.gameObject.SetActive(!showReward);

		// 보상받기 버튼
		item._btnRewardGet.data	= string.Format("{0},{1}", kind, 2);

		// The button is enabled only when the row is not maxed and the current value has reached
		// the max amount, for example 500 of 500 at step 4.
		bool isGotoValue		= maxParam <= param ? true : false;
		if (showReward == true && isGotoValue == true)
		{
			item._btnRewardGet.isEnabled = true;
		}
		else
		{
			item._btnRewardGet.isEnabled = false;
		}

		// 별들 사용여부
		foreach (UISprite spr in item._sprSpriteList)
		{
			if (null == spr)
				continue;

			spr.gameObject.SetActive(showReward);
		}
	}

	/// <summary>
	/// Each row keeps at most one effect instance. It is loaded and instantiated the first time and
	/// reused later, being moved under the chosen star sprite each time. If the load fails, the
	/// method returns without sound.
	/// </summary>
	void ShowStarEffect(ContentItem item, int index)
	{
		if(null != item._goEffectPrefab)
			item._goEffectPrefab.SetActive(false);

		if(null == item._goEffectPrefab)
		{
			string PATH = "Prefabs/Effects/eff_ui_questachievement";
			UnityEngine.Object obj = TsLoaderManager.Instance.Load_Object(PATH, TsLoadRequest.LoadType.None);

			if (null == obj)
			{
				return;
			}

			item._goEffectPrefab = UnityEngine.Object.Instantiate(obj) as GameObject;
		}

		if(null == item._goEffectPrefab)
		{
			return;
		}

		Vector3 offset = item._sprSpriteList[index].transform.position;
		offset.x = item._sprSpriteList[index].width*0.5f;

		item._goEffectPrefab.transform.parent = item._sprSpriteList[index].transform;
		item._goEffectPrefab.transform.localPosition = offset;
		item._goEffectPrefab.SetActive(true);

		// The completion sound plays on every call that shows the effect.
		AudioManager.Instance.PlayUI(UIObject.gameObject, "ETC/UI_SFX_TASK_COMPLETE", AudioManager.ePlayType.OVERLAP);
	}

	/// <summary>
	/// Ascending by order; equal orders compare as 0.
	/// </summary>
	private int SortByOrder(OrderInfo info1, OrderInfo info2)
	{
		if(info1.order < info2.order)
			return -1;
		else if(info1.order == info2.order)
			return 0;

		return 1;
	}

	/// <summary>
	/// Descending by rate; equal rates fall back to ascending order.
	/// </summary>
	private int SortByRate(OrderInfo info1, OrderInfo info2)
	{
		if(info1.rate > info2.rate)
		{
			return -1;
		}
		else if(info1.rate == info2.rate)
		{
			if(info1.order < info2.order)
				return -1;
			else if(info1.order == info2.order)
				return 0;
		}

		return 1;
	}
}
