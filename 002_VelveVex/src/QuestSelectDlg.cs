/*
 * Drives a paged quest map. It flattens the quest tables into an ordered list of entry strings,
 * picks the entry in progress, and fills map pages of seven slots each from that list. A
 * ReuseScrollViewItem created in SetControl calls SetData with a page index and page object to
 * register that page's slots, ways and effect, and calls UpdateData to refresh a page. Open
 * rebuilds the list and moves to the page that holds the in-progress entry. UpdateDataQuestInfoPos
 * then maps entry indexes to page and slot numbers, sets button state, portraits, chapter numbers
 * and the title scroll, and plays the page's unlock or idle animation. The nested MapQuestWay runs
 * chained tweens along the waypoints between two slots.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using ValtaNix;

public class QuestSelectDlg : UIForm
{
	public static string UI_NAME = "QuestSelect_New8";

	#region CONSTANT VALUES
	/// <summary>
	/// Number of quest slots on one map page. Entry index i sits on absolute page i / MAX_POINT + 1
	/// and slot i % MAX_POINT + 1, so index 9 is page 2, slot 3.
	/// </summary>
	const int MAX_POINT = 7;
	/// <summary>
	/// Alpha that SetWayAlpha applies when a way is enabled.
	/// </summary>
	const float WAY_ENABLE_ALPHA_VALUE = 1f;
	const float WAY_DISABLE_ALPHA_VALUE = 0.7f;
	#endregion

	#region UI SWITCH INHERITANCE
	public override void BindUIControls()
	{
	}

	public override void BindUIEvents()
	{
	}
	#endregion

	#region USER DEFINED METHOD
	/// <summary>
	/// Content name handed to ReuseScrollViewItem.Set in SetControl.
	/// </summary>
	const string UI_CONTENT_NAME = "QuestSelect_Map8";

	UIPanel	_dragPanel;
	ReuseScrollViewItem _reuseScrollViewItem;
	/// <summary>
	/// Maps a page index to the page object registered by SetData.
	/// </summary>
	SortedDictionary<int, GameObject> _mapQuestInfoList = new SortedDictionary<int, GameObject>();
	/// <summary>
	/// Maps a page index to a slot number, parsed from the child name
	/// MapQuestInfo_Position&lt;N&gt;, and then to that slot's bound controls.
	/// </summary>
	SortedDictionary<int, SortedDictionary<int, MapQuestInfoPosition>> _mapQuestInfoPosList = new SortedDictionary<int, SortedDictionary<int, MapQuestInfoPosition>>();
	UILabel _labelCategory;
	UILabel _labelQuestName;
	/// <summary>
	/// Ordered quest entries built by InitQuestGroupLine in the form package.group.quest.terminal.
	/// Positions in this list are the entry indexes used for paging.
	/// </summary>
	List<string> _QuestGroupLine = new List<string>();
	/// <summary>
	/// Maps a page index to a way number, parsed from Way_&lt;N&gt;, and then to its waypoints.
	/// UpdateDataQuestInfoPos looks up a way for every slot number of the page.
	/// </summary>
	SortedDictionary<int, SortedDictionary<int, MapQuestWay>> _mapWayList = new SortedDictionary<int, SortedDictionary<int, MapQuestWay>>();
	/// <summary>
	/// Maps a page index to that page's eff_ui_QuestSelect_Map object, whose Animator PlayEffect
	/// drives.
	/// </summary>
	SortedDictionary<int, GameObject> _effectUIList = new SortedDictionary<int, GameObject>();

	Transform _transScroll;
	/// <summary>
	/// Index into _QuestGroupLine of the in-progress entry, chosen in Open. All of the page and
	/// slot arithmetic starts from it.
	/// </summary>
	int _inGoingQuestIndex = 0;

	/// <summary>
	/// Curve taken from a way's TweenAlpha in SetData and handed to a MapQuestWay before its fades
	/// run.
	/// </summary>
	AnimationCurve _wayPointAnimationCurve;
	float SCROLL_DURATION = 0.3f;

	/// <summary>
	/// False while Open is setting up and after Close or Hide. While it is false,
	/// UpdateDataQuestInfoPos recentres the scroll on the in-progress slot.
	/// </summary>
	bool _isOnceOpenSet = false;

	/// <summary>
	/// Page objects keyed by name. Only the first object seen with a given name is kept.
	/// </summary>
	Dictionary<string, GameObject> m_MapQuestInfoList = new Dictionary<string, GameObject>();

	GameObject _goOpeningEffect = null;

	/// <summary>
	/// Time of the last show or destroy of the opening effect, used for the one-second minimum in
	/// HideOpeningEffect.
	/// </summary>
	DateTime _lastUpdateTime = DateTime.MinValue;

	UIButton _buttonClose = null;
	/// <summary>
	/// Set by Open when the complete count reaches the list size. It hides the title scroll.
	/// </summary>
	bool _isAllQuestComplete = false;

	GameObject _goSelectActQuest = null;

	#region COLOR VALUE 
	/// <summary>
	/// Slot colours used by SetButtonColor for locked, completed and in-progress slots.
	/// </summary>
	Color DEFAULT_COLOR = new Color(0.64f, 0.57f, 0.47f);
	Color COMPLETE_COLOR = new Color(1.0f, 1.0f, 1.0f);
	Color IN_GOING_COLOR = new Color(1.0f, 0.68f, 0.0f);
	#endregion

	/// <summary>
	/// Binds the fixed controls, destroys every existing child of the drag panel, and hands the
	/// panel to a new ReuseScrollViewItem with SetData and UpdateData as its callbacks.
	/// </summary>
	public override void SetControl()
	{
		BindControl(UIObject.transform, ref _dragPanel, "DragPanel");

		Transform transFixed = NkUtil.GetChildNoRecursive(UIObject.transform, "Fixed");
		if (null != transFixed)
		{
			_transScroll = NkUtil.GetChildNoRecursive(transFixed, "Sprite_Scroll");
			if (null != _transScroll)
			{
				BindControl(_transScroll, ref _labelCategory, "Label_Category");
				BindControl(_transScroll, ref _labelQuestName, "Label_QuestName");
				_labelQuestName.text = string.Empty;
			}

			BindControl(transFixed, ref _buttonClose, "Btn_Close");
			GameObject goEventQuest = GameObject.Find("UIEventQuest");
			MonoBehaviour monoEvnet = goEventQuest.GetComponent<MonoBehaviour>();
			// The close click is routed by name to an OnClickClose method on the first
			// MonoBehaviour of the UIEventQuest object.
			_buttonClose.onClick.Add(new EventDelegate(monoEvnet, "OnClickClose"));

			Transform transSelectActQuest = NkUtil.GetChildNoRecursive(transFixed, "SelectActQuest");
			if (null != transSelectActQuest)
			{
				_goSelectActQuest = transSelectActQuest.gameObject;
				_goSelectActQuest.SetActive(false);
			}

			Transform trLinkage = transFixed.Find("linkage");
			if (trLinkage != null)
			{
				// Only guest logins see the linkage block, and its BuyButton starts the SDK
				// certification. For other logins the block is hidden.
				bool isGuest = NrTSingleton<NPASDKManager>.Instance.GetNPLoginType() == NPA.NPLoginType.NPLoginTypeGuest;
				if (isGuest)
				{
					Transform tr = trLinkage.Find("BuyButton");
					GameObject go = tr.gameObject;
					UIButton btn = go.GetComponent<UIButton>();
					BindEvent(btn, new EventDelegate.Callback(NrTSingleton<NPASDKManager>.Instance.Certification));
				}
				trLinkage.gameObject.SetActive(isGuest);
			}
		}

		if (null != _dragPanel)
		{
			// Destroy is deferred to the end of the frame, so childCount stays stable while this
			// loop runs.
			for (int i = 0; i < _dragPanel.transform.childCount; ++i)
			{
				Transform temp = _dragPanel.transform.GetChild(i);
				if (null != temp)
				{
					GameObject.Destroy(temp.gameObject);
				}
			}
		}

		_reuseScrollViewItem = new ReuseScrollViewItem();
		if (null != _dragPanel && null != _reuseScrollViewItem)
		{
			_reuseScrollViewItem.Set(_dragPanel, _dragPanel.gameObject, UI_CONTENT_NAME, 3, SetData, UpdateData);			
		}
	}

	public override void Update()
	{
		if (null != _reuseScrollViewItem)
		{
			_reuseScrollViewItem.Update();
		}
	}

	/// <summary>
	/// Instantiates the opening effect under this dialog only when none exists. It stamps the time
	/// so HideOpeningEffect keeps the effect for at least a second.
	/// </summary>
	private void ShowOpeningEffect()
	{
		if (null != _goOpeningEffect)
			return;

		string strPath = "Interface/eff_ui_QuestOpening";
		var asset = Load_Non_Instantiate(strPath, "UI Root (2D)");

		if (null != asset)
		{
			_goOpeningEffect = UnityEngine.Object.Instantiate(asset) as GameObject;
			if (null != _goOpeningEffect)
			{
				_goOpeningEffect.transform.parent = base.gameObject.transform;
				_goOpeningEffect.transform.localScale = base.gameObject.transform.localScale;
			}
		}
		_lastUpdateTime = DateTime.Now;
	}

	/// <summary>
	/// Destroys the opening effect only once 1000 ms have passed since it was stamped: shown at
	/// 10.0 s, a call at 10.6 s returns and a call at 11.2 s destroys it. A destroyed Unity object
	/// compares equal to null, so a later ShowOpeningEffect can create it again.
	/// </summary>
	private void HideOpeningEffect()
	{
		if (null == _goOpeningEffect)
			return;

		long now = System.DateTime.Now.Ticks / System.TimeSpan.TicksPerMillisecond;
		long go = _lastUpdateTime.Ticks / System.TimeSpan.TicksPerMillisecond;
		if (now < go + (1 * 1000))
			return;

		if (null != _goOpeningEffect)
			DestroyImmediate(_goOpeningEffect);

		_lastUpdateTime = DateTime.Now;
	}

	/// <summary>
	/// Flattens every package, group and quest into _QuestGroupLine in table order. When the
	/// ongoing quest type is RTS or SIEGE, only packages of that kind are kept. Kinds of zero,
	/// missing packages and missing groups are skipped.
	/// </summary>
	private void InitQuestGroupLine()
	{
		_QuestGroupLine.Clear();

		for (int i = 0; i < NrTSingleton<QuestManager>.Instance.GetPackageCount(); ++i)
		{
			byte byQuestPackageKind = NrTSingleton<QuestManager>.Instance.GetPackageKindByIndex(i);

			if (NrTSingleton<QuestManager>.Instance.GetIngQuestType() == QuestManager.eQuestType.QT_RTS)
			{
				if (NrTSingleton<QuestManager>.Instance.IsRTS_Campaign(byQuestPackageKind) == false)
					continue;
			}
			else if (NrTSingleton<QuestManager>.Instance.GetIngQuestType() == QuestManager.eQuestType.QT_SIEGE)
			{
				if (NrTSingleton<QuestManager>.Instance.IsSIEGE(byQuestPackageKind) == false)
					continue;
			}

			Quest.QuestPackage questPackage = NrTSingleton<QuestManager>.Instance.GetPackage(byQuestPackageKind);
			if (null == questPackage)
				continue;

			for (int j = 0; j < questPackage.GetQuestGroupCount(); ++j)
			{
				byte byQuestGroupKind = questPackage.GetQuestGroupKindByIndex(j);
				if (byQuestGroupKind <= 0)
					continue;

				Quest.QuestGroup questGroup = NrTSingleton<QuestManager>.Instance.GetGroup(byQuestPackageKind, byQuestGroupKind);
				if (null == questGroup)
					continue;

				for (int k = 0; k < questGroup.GetQuestCount(); ++k)
				{
					short sQkKind = questGroup.GetQuestKindByIndex(k);
					if (0 < sQkKind)
					{
						// The terminal flag is 1 for a group's first quest, 2 for its last and 0
						// otherwise. A group with one quest gets 2, because the second test
						// overrides the first.
						byte bIsTerminal = 0;
						if (k == 0)
							bIsTerminal = (byte)1;
						if (k == questGroup.GetQuestCount() - 1)
							bIsTerminal = (byte)2;
						_QuestGroupLine.Add(string.Format("{0:000}.{1:00}.{2:000}.{3}", byQuestPackageKind, byQuestGroupKind, sQkKind, bIsTerminal));
					}
				}
			}
		}
	}

	/// <summary>
	/// Rebuilds the entry list, chooses the in-progress entry and sets the scroll view to its page.
	/// _isOnceOpenSet stays false until the page is set and the effects are shown.
	/// </summary>
	public override void Open()
	{
		base.Open();

		InitQuestGroupLine();

		_isOnceOpenSet = false;

		int j = 0;
		int nNumCompleteQuest = 0;
		bool bCheckFinish = true; // 진행중인퀘스트가 있는지 체크

		foreach (string strGroup in _QuestGroupLine)
		{
			if (string.IsNullOrEmpty(strGroup))
				continue;

			byte kGroupKind = QuestManager.ParseQuestPackageKind(strGroup);
			byte kQuestKind = QuestManager.ParseQuestGroupKind(strGroup);
			short kQkKind = QuestManager.ParseQuestKind(strGroup);

			if (0 >= kGroupKind || 0 >= kQuestKind || 0 >= kQkKind)
				continue;

			Quest.QuestPackage questPackage = NrTSingleton<QuestManager>.Instance.GetPackage(kGroupKind);
			if (null == questPackage)
				continue;

			Quest.QuestGroup questGroup = questPackage.GetGroup(kQuestKind);
			if (null == questGroup)
				continue;

			Quest.Quest quest = questGroup.GetQuest(kQkKind);
			if (null == quest)
				continue;

			string strTitle = quest.GetTitle();
			if (string.IsNullOrEmpty(strTitle))
				continue;

			if (false == NrTSingleton<QuestManager>.Instance.IsComplete(kGroupKind, kQuestKind, kQkKind))
			{
				if (bCheckFinish)
					_inGoingQuestIndex = _QuestGroupLine.IndexOf(strGroup);
				bCheckFinish = false;
			}
			else
			{
				bCheckFinish = true;
				nNumCompleteQuest++;
			}
			j++;
		}

		// 모든 퀘스트를 완료했다
		if (nNumCompleteQuest >= _QuestGroupLine.Count)
		{
			// Skipped entries count toward _QuestGroupLine.Count but never toward
			// nNumCompleteQuest. An empty list makes 0 >= 0 true.
			_isAllQuestComplete = true;
		}

		if (null != _reuseScrollViewItem)
		{
			// Absolute page of the in-progress entry, counted from 1: index 9 gives 9 / 7 + 1 = 2.
			int pageNum = _inGoingQuestIndex / MAX_POINT + 1;
			_reuseScrollViewItem.SetPage(pageNum);
		}

		SetEffectUI(true);

		_isOnceOpenSet = true;

		if (Teldetec.Framework.Stage.Scene.CurScene == Teldetec.Framework.Stage.Scene.Type.BATTLE)
		{
			BridgemodeManager.Instance.CheckPossibleMode();
		}
		// PlaySound
		AudioManager.Instance.PlayUI(UIObject.gameObject, "ETC/UI_SFX_MAP_MOVE", AudioManager.ePlayType.OVERLAP);
	}

	public bool IsShow()
	{
		return UIObject.activeInHierarchy;
	}

	public override void Close()
	{
		// Clearing the flag lets the next page refresh recentre the scroll on the in-progress
		// slot.
		_isOnceOpenSet = false;

		base.Close();
	}

	public override void Hide()
	{
		_isOnceOpenSet = false;

		base.Hide();
	}

	public override void Show()
	{
		base.Show();
	}

	#region USER DEFINED CLASS
	/// <summary>
	/// Controls that SetData binds for one numbered quest slot on a page.
	/// </summary>
	public class MapQuestInfoPosition
	{
		public MapQuestInfoPosition() { }
		public GameObject _goPos;

		public Transform _transQuestState;
		public UIButtonEx _buttonQuestStateSelected;
		public UISprite _spriteFlag;

		public Transform _transPortrait;
		public UISprite _spritePortrait;
		public UISprite _spriteATB;

		public UILabel _labelChapterNum;
		public UILabel _labelNextTime;

		public GameObject gameObj_sprite_available;
	}
	#endregion

	/// <summary>
	/// One waypoint sprite of a way, keyed from 1 upward by its child name.
	/// </summary>
	public class MapQuestWayPoint
	{
		public MapQuestWayPoint() { }
		public UISprite _spriteWayPoint;
	}

	/// <summary>
	/// The dotted path between two slots, with tween helpers that fade its points in one after
	/// another and pulse the in-progress slot.
	/// </summary>
	public class MapQuestWay
	{
		#region CONSTANT VALUES
		const float WAY_POINT_DURATION = 0.3f;
		const float CHARACTER_MOVE_DURATION = 0.3f;
		const float IN_GOING_POINT_BLINK_DURATION = 0.7f;
		const float FLAG_DURATION = 0.7f;

		#region ALPHA VALUE
		const float WAY_ENABLE_ALPHA_VALUE = 1.0f;
		const float WAY_DISABLE_ALPHA_VALUE = 0.7f;
		#endregion
		#endregion

		public MapQuestWay() { }
		/// <summary>
		/// Resets the animation index, activates the way and sets every point to full alpha or to
		/// 0.7.
		/// </summary>
		public void ShowWay(bool isVisible)
		{
			InitWayPoint();

			_goWay.SetActive(true);
			foreach (MapQuestWayPoint wayPoint in _wayPointList.Values)
			{
				if (null == wayPoint)
					continue;

				wayPoint._spriteWayPoint.alpha = isVisible ? WAY_ENABLE_ALPHA_VALUE : WAY_DISABLE_ALPHA_VALUE;
			}
		}

		/// <summary>
		/// Builds _characterMovePath as the start slot, then every waypoint in key order, then the
		/// end slot. It removes old tweens and sets the waypoints and end button to alpha 0 so
		/// ShowWayPoint can fade them in. When start equals end, the path stays empty.
		/// </summary>
		public void GeneratePath(GameObject startPos, GameObject endPos, Vector3 vStartBasePos, Vector3 vEndBasePos)
		{
			_characterMovePath.Clear();

			if (startPos == endPos)
				return;

			TweenColor twColor = startPos.GetComponent<TweenColor>();
			if (null != twColor)
				DestroyImmediate(twColor);

			TweenAlpha twAlpah = endPos.GetComponent<TweenAlpha>();
			if (null != twAlpah)
				DestroyImmediate(twAlpah);

			UIButtonEx startButtonEx = startPos.GetComponentInChildren<UIButtonEx>();
			if (null != startButtonEx)
			{
				UIWidget startWidget = startButtonEx.GetComponent<UIWidget>();
				if(null != startWidget)
				{
					// The start button takes this class's own DEFAULT_COLOR, not the dialog field
					// of the same name.
					startWidget.color = DEFAULT_COLOR;
				}
			}

			_characterMovePath.Add(startPos);
			foreach (MapQuestWayPoint wayPoint in _wayPointList.Values)
			{
				if (null == wayPoint)
					continue;

				if (null == wayPoint._spriteWayPoint)
					continue;

				TweenAlpha twAlpahWayPoint = wayPoint._spriteWayPoint.gameObject.GetComponent<TweenAlpha>();
				if (null != twAlpahWayPoint)
					DestroyImmediate(twAlpahWayPoint);

				Color cColor = wayPoint._spriteWayPoint.color;
				cColor.a = 0.0f;
				wayPoint._spriteWayPoint.color = cColor;
				_characterMovePath.Add(wayPoint._spriteWayPoint.gameObject);
			}

			UIButtonEx endButtonEx = endPos.GetComponentInChildren<UIButtonEx>();
			if (null != endButtonEx)
			{
				UIWidget endWidget = endButtonEx.GetComponent<UIWidget>();
				if(null != endWidget)
				{
					Color cColor = endWidget.color;
					cColor.a = 0.0f;
					endWidget.color = cColor;
				}
			}
			_characterMovePath.Add(endPos);
		}

		/// <summary>
		/// Fades in path element _wayPointIndex over WAY_POINT_DURATION, then calls itself from the
		/// tween's one-shot onFinished. A path of start, four points and end therefore fades in six
		/// steps of 0.3 s, and the chain stops once the index passes the end.
		/// </summary>
		private void ShowWayPoint()
		{
			if (0 >= _characterMovePath.Count)
				return;

			if (_wayPointIndex >= _characterMovePath.Count)
				return;

			float fDuration = WAY_POINT_DURATION;
			GameObject goPath = _characterMovePath[_wayPointIndex];
			if (null == goPath)
				return;

			// 진행 중인 퀘스트는 UIButtonEx가 선택될 수 있도록 GameObject를 타겟으로 한다.
			if (_wayPointIndex == _characterMovePath.Count - 1)
			{
				UIButtonEx button = goPath.GetComponentInChildren<UIButtonEx>();
				if (null != button)
				{
					goPath = button.gameObject;
				}
			}

			float fFrom = 0.0f;
			float fTo = 1.0f;
			// Incremented before the tween starts, so the callback reads the next element.
			_wayPointIndex++;

			SetTweenAlpha(goPath, fFrom, fTo, UITweener.Style.Once, fDuration, ShowWayPoint);
		}

		/// <summary>
		/// Starts the chain from the current _wayPointIndex. That is 0 after ShowWay, and 1 on a
		/// way that never ran ShowWay.
		/// </summary>
		public void PlayAnimation()
		{
			if (null == _goWay)
				return;

			TweenAlpha twAlpahWay = _goWay.GetComponent<TweenAlpha>();
			if (null != twAlpahWay)
				DestroyImmediate(twAlpahWay);

			ShowWayPoint();
		}

		private void PlayInGoingPos()
		{
			int nPathNum = _characterMovePath.Count - 1;
			if (0 > nPathNum)
				return;

			GameObject posPath = _characterMovePath[nPathNum];
			PlayInGoingPos(posPath);
		}

		/// <summary>
		/// Finds the QuestState_Selected child under the slot and pulses its scale from 1.0 to 1.15
		/// and back, 0.7 s each way. Slots without that child are left alone.
		/// </summary>
		public void PlayInGoingPos(GameObject go)
		{
			Transform trQuestState = NkUtil.GetChild(go.transform, "QuestState_Selected");
			if (null != trQuestState)
			{
				go = trQuestState.gameObject;
				TweenColor twInGoingPos = go.GetComponent<TweenColor>();
				if (null != twInGoingPos)
					DestroyImmediate(twInGoingPos);

				Vector3 v3From = new Vector3(1.0f, 1.0f, 1.0f);
				Vector3 v3To = new Vector3(1.15f, 1.15f, 1.15f);
				SetTweenScale(go, v3From, v3To, UITweener.Style.PingPong, IN_GOING_POINT_BLINK_DURATION, null);
			}
		}

		/// <summary>
		/// Replaces a running scale pulse on QuestState_Selected with a 1-to-1 tween, which holds
		/// the scale at 1. With no TweenScale present, nothing changes.
		/// </summary>
		public void StopInGoingPos(GameObject go, bool isEnable)
		{
			Transform trQuestState = NkUtil.GetChild(go.transform, "QuestState_Selected");
			if (null != trQuestState)
			{
				go = trQuestState.gameObject;
				TweenScale twInGoingPos = go.GetComponent<TweenScale>();
				if (null != twInGoingPos)
				{
					Vector3 v3From = new Vector3(1.0f, 1.0f, 1.0f);
					Vector3 v3To = new Vector3(1.0f, 1.0f, 1.0f);
					SetTweenScale(go, v3From, v3To, UITweener.Style.PingPong, IN_GOING_POINT_BLINK_DURATION, null);
				}
			}
		}

		/// <summary>
		/// Replaces any TweenAlpha on the object with a fresh one. ignoreTimeScale lets it run
		/// while Time.timeScale is 0.
		/// </summary>
		private void SetTweenAlpha(GameObject go, float from, float to, UITweener.Style style, float duration, EventDelegate.Callback eventDelegate)
		{
			TweenAlpha twAlpha = go.GetComponent<TweenAlpha>();
			if (null != twAlpha)
				DestroyImmediate(twAlpha);

			twAlpha = go.AddComponent<TweenAlpha>();
			if (null != twAlpha)
			{
				twAlpha.animationCurve = _animationCurve;
				twAlpha.from = from;
				twAlpha.to = to;
				twAlpha.style = style;
				twAlpha.duration = duration;
				twAlpha.ignoreTimeScale = true;
				if (null != eventDelegate)
					EventDelegate.Add(twAlpha.onFinished, eventDelegate, true);
				twAlpha.enabled = true;
			}
		}

		/// <summary>
		/// Same replace-then-add pattern as SetTweenAlpha, for scale.
		/// </summary>
		private void SetTweenScale(GameObject go, Vector3 from, Vector3 to, UITweener.Style style, float duration, EventDelegate.Callback eventDelegate)
		{
			TweenScale twScale = go.GetComponent<TweenScale>();
			if (null != twScale)
				DestroyImmediate(twScale);

			twScale = go.AddComponent<TweenScale>();
			if (null != twScale)
			{
				twScale.from = from;
				twScale.to = to;
				twScale.style = style;
				twScale.duration = duration;
				twScale.ignoreTimeScale = true;
				if (null != eventDelegate)
					EventDelegate.Add(twScale.onFinished, eventDelegate, true);
				twScale.enabled = true;
			}
		}

		/// <summary>
		/// Restarts the waypoint chain at the first path element.
		/// </summary>
		private void InitWayPoint()
		{
			_wayPointIndex = 0;
			_vMarginPos.x = 10f;
			_vMarginPos.y = 65f;
			_vMarginPos.z = 0f;
		}

		public GameObject _goWay;
		Color DEFAULT_COLOR = new Color(0.71f, 0.47f, 0.02f);
		public AnimationCurve _animationCurve;

		public SortedDictionary<int, MapQuestWayPoint> _wayPointList = new SortedDictionary<int, MapQuestWayPoint>();
		/// <summary>
		/// Starts at 1 until InitWayPoint sets it to 0.
		/// </summary>
		int _wayPointIndex = 1;

		public List<GameObject> _characterMovePath = new List<GameObject>();

		Vector3 _vMarginPos = Vector3.zero;
	}

	/// <summary>
	/// Page refresh callback for ReuseScrollViewItem. It returns whether the page is visible,
	/// registered and got a titled entry for every slot.
	/// </summary>
	public bool UpdateData(int updatePageNum, int currentPageNum, int maxContentCnt)
	{
		bool isValidPage = false;

		isValidPage = UpdateDataQuestInfoPos(updatePageNum, currentPageNum, maxContentCnt);
		
		return isValidPage;
	}

	/// <summary>
	/// Registers one page object under index: its numbered slots, its ways and its effect object,
	/// replacing anything registered earlier for that index.
	/// </summary>
	public void SetData(int index, GameObject go)
	{
		if(false == m_MapQuestInfoList.ContainsKey(go.name))
		{
			m_MapQuestInfoList.Add(go.name, go);
		}

		if (_mapQuestInfoPosList.ContainsKey(index))
		{
			// Existing keys are removed first because SortedDictionary.Add throws on a duplicate
			// key.
			_mapQuestInfoList.Remove(index);
			_mapQuestInfoPosList.Remove(index);
			_mapWayList.Remove(index);
			_effectUIList.Remove(index);
		}
		_mapQuestInfoList.Add(index, go);
		_mapQuestInfoPosList.Add(index, new SortedDictionary<int, MapQuestInfoPosition>());
		_mapWayList.Add(index, new SortedDictionary<int, MapQuestWay>());

		for (int i = 0; i < go.transform.childCount; ++i)
		{
			Transform tempTransform = go.transform.GetChild(i);
			if (null == tempTransform)
				continue;

			int nPos = 0;
			string kName = string.Empty;
			string kResult = string.Empty;

			kName = tempTransform.name;
			// A child named MapQuestInfo_Position4 yields 4. Names that are not a number after the
			// replace are not treated as slots.
			kResult = kName.Replace("MapQuestInfo_Position", string.Empty);
			if (int.TryParse(kResult, out nPos) && !_mapQuestInfoPosList[index].ContainsKey(nPos))
			{
				MapQuestInfoPosition mapQuest = new MapQuestInfoPosition();
				mapQuest._goPos = tempTransform.gameObject;

				mapQuest._transQuestState = NkUtil.GetChildNoRecursive(tempTransform, "QuestState");
				// Each slot's selected button sends clicks to OnClickSelectQuest on UIEventQuest.
				// The button's data, set in UpdateDataQuestInfoPos, carries the entry it shows.
				BindControl(mapQuest._transQuestState, ref mapQuest._buttonQuestStateSelected, "QuestState_Selected");
				GameObject goSelectQuest = GameObject.Find("UIEventQuest");
				if (null != goSelectQuest)
				{
					MonoBehaviour monoSelectQuest = goSelectQuest.GetComponent<MonoBehaviour>();
					if (null != monoSelectQuest)
					{
						mapQuest._buttonQuestStateSelected.onClick.Add(new EventDelegate(monoSelectQuest, "OnClickSelectQuest"));
					}
				}
				mapQuest.gameObj_sprite_available = NkUtil.GetChildNoRecursive(mapQuest._buttonQuestStateSelected.transform, "Sprite_Available").gameObject;

				BindControl(mapQuest._transQuestState, ref mapQuest._spriteFlag, "Sprite_Flag");
				mapQuest._spriteFlag.gameObject.SetActive(false);

				mapQuest._transPortrait = NkUtil.GetChildNoRecursive(mapQuest._buttonQuestStateSelected.transform, "Port");
				// The format string has no placeholder, so the portrait sprite is always
				// Sprite_Port1.
				string strSpriteName = string.Format("Sprite_Port1", 1);
				BindControl(mapQuest._transPortrait, ref mapQuest._spritePortrait, strSpriteName);
				BindControl(mapQuest._transPortrait, ref mapQuest._spriteATB, "Sprite_ATB");

				_mapQuestInfoPosList[index].Add(nPos, mapQuest);

				BindControl(tempTransform, ref mapQuest._labelChapterNum, "Label_ChapterNum");
			}

			// Way_3 yields 3, which pairs the way with slot 3 of the same page.
			kResult = kName.Replace("Way_", string.Empty);
			if (int.TryParse(kResult, out nPos) && !_mapWayList[index].ContainsKey(nPos))
			{
				MapQuestWay mapWay = new MapQuestWay();
				mapWay._goWay = tempTransform.gameObject;

				// The way's own TweenAlpha is removed so it does not play by itself, and its curve
				// is kept for the code-driven fades. The last way parsed sets the curve.
				TweenAlpha twAlpha = tempTransform.gameObject.GetComponent<TweenAlpha>();
				if (null != twAlpha)
				{
					_wayPointAnimationCurve = twAlpha.animationCurve;
					DestroyImmediate(twAlpha);
				}

				// Waypoint sprites are children named 1 to childCount.
				for (int j = 1; j <= tempTransform.childCount; ++j)
				{
					if (false == mapWay._wayPointList.ContainsKey(j))
					{
						MapQuestWayPoint mapPoint = new MapQuestWayPoint();
						string strSpriteName = string.Format("{0}", j);
						BindControl(tempTransform, ref mapPoint._spriteWayPoint, strSpriteName);
						mapWay._wayPointList.Add(j, mapPoint);
					}
				}
				_mapWayList[index].Add(nPos, mapWay);
			}

			// The page effect object is switched on and recorded for PlayEffect and SetEffectUI.
			if (tempTransform.name == "eff_ui_QuestSelect_Map")
			{
				tempTransform.gameObject.SetActive(true);
				_effectUIList.Add(index, tempTransform.gameObject);
			}
		}
	}

	/// <summary>
	/// Sets the slot button and every waypoint of a way to one alpha. isEnable forces
	/// WAY_ENABLE_ALPHA_VALUE over the passed value.
	/// </summary>
	private void SetWayAlpha(UIButtonEx buttonPos, SortedDictionary<int, MapQuestWayPoint> wayPointList, bool isEnable, float alpha)
	{
		if (isEnable)
			alpha = WAY_ENABLE_ALPHA_VALUE;

		if (null != buttonPos)
		{
			buttonPos.gameObject.SetActive(true);
			Color cPos = buttonPos.defaultColor;
			cPos.a = alpha;
			buttonPos.defaultColor = cPos;
		}

		foreach (MapQuestWayPoint wayPoint in wayPointList.Values)
		{
			if (null == wayPoint)
				continue;

			Color cPoint = wayPoint._spriteWayPoint.color;
			cPoint.a = alpha;
			wayPoint._spriteWayPoint.color = cPoint;
		}
	}

	/// <summary>
	/// Locked slots get DEFAULT_COLOR, enabled completed slots get COMPLETE_COLOR and enabled
	/// incomplete slots get IN_GOING_COLOR. The colour is applied to the default and hover colours
	/// and to the widget.
	/// </summary>
	private void SetButtonColor(UIButtonEx buttonEx, bool isEnable, bool isComplete)
	{
		if (null == buttonEx)
			return;

		Color defaultColor = (false == isEnable) ? DEFAULT_COLOR : COMPLETE_COLOR;
		if (isEnable && false == isComplete)
		{
			defaultColor = IN_GOING_COLOR;
		}

		buttonEx.defaultColor = defaultColor;
		buttonEx.hover = defaultColor;

		Transform trButton = buttonEx.transform;
		GameObject goButton = trButton.gameObject;
		UIWidget uiWidgetColor = goButton.GetComponent<UIWidget>();
		if (null != uiWidgetColor)
		{
			uiWidgetColor.color = defaultColor;
		}
	}

	/// <summary>
	/// The result equals isEnable: isComplete can only set isDisable to false, and it already is
	/// false whenever isEnable is true.
	/// </summary>
	private void SetButtonDisable(UIButtonEx buttonEx, bool isEnable, bool isComplete)
	{
		if (null == buttonEx)
			return;

		bool isDisable = (false == isEnable) ? true : false;
		if (isEnable && false == isComplete)
		{
			isDisable = false;
		}

		buttonEx.isEnabled = (isDisable == false);
	}

	/// <summary>
	/// Picks the slot's reward picture by checking item, cash, rune and unit rewards in that order.
	/// Each match overwrites the sprite name and atlas, so the last matching reward wins. With no
	/// match the portrait is hidden, and only a rune sets the attribute sprite.
	/// </summary>
	private void SetButtonGeneral(Transform transParent, UISprite sprite, UISprite spriteATB, Quest.Quest quest, bool IsSIEGE)
	{
		if (null == transParent || null == sprite)
			return;

		string strSpriteName = string.Empty;
		string strSpriteATB = string.Empty;

		Quest.QuestReward[] ar_Items = quest.FindReward(Quest.QuestReward.QUESTREWARD.ITEM);
		foreach (Quest.QuestReward reward in ar_Items)
		{
			if (null == reward)
				continue;

			int nItemKind = NrTSingleton<BaseTable.TableItem>.Instance.FindKindByCode(reward.Param1);
			BaseTable.NrItemInfo itemInfo = NrTSingleton<BaseTable.TableItem>.Instance.Get(nItemKind);
			if (null == itemInfo)
				continue;

			strSpriteName = itemInfo.ITEM_IMAGE;

			// 이미지 변경
			GameObject atlasGameObect = TsLoaderManager.Instance.Load_Object("ArtResources/UI/Atlas/IconItemAtlas");
			if (null != atlasGameObect)
			{
				UIAtlas atlas = atlasGameObect.GetComponent<UIAtlas>();
				if (null != atlas)
				{
					sprite.atlas = atlas;
				}
			}
		}

		Quest.QuestReward[] ar_Cashs = quest.FindReward(Quest.QuestReward.QUESTREWARD.CASH);
		foreach (Quest.QuestReward reward in ar_Cashs)
		{
			if (null == reward)
				continue;

			int nJewelSprite = 0;
			int.TryParse(reward.Param1, out nJewelSprite);

			strSpriteName = "Icon_Jade";

			// 이미지 변경
			GameObject atlasGameObect = TsLoaderManager.Instance.Load_Object("ArtResources/UI/Atlas/IconItemAtlas");
			if (null != atlasGameObect)
			{
				UIAtlas atlas = atlasGameObect.GetComponent<UIAtlas>();
				if (null != atlas)
				{
					sprite.atlas = atlas;
				}
			}
		}

		Quest.QuestReward[] ar_Runes = quest.FindReward(Quest.QuestReward.QUESTREWARD.RUNE);
		foreach (Quest.QuestReward reward in ar_Runes)
		{
			if (null == reward)
				continue;

			// int.Parse throws when either reward parameter is not numeric. The rune atlas is
			// applied even when the info lookup fails, which keeps any earlier sprite name.
			int itemKind = int.Parse(reward.Param1);
			int Level = int.Parse(reward.Param2);
			BaseTable.NrItemBasicInfo basictInfo = NrTSingleton<BaseTable.TableItemBasicInfo>.Instance.Get(itemKind, Level);
			if (null != basictInfo)
			{
				strSpriteName = basictInfo.icon_sprite;
				strSpriteATB = NrTSingleton<BaseTable.TableRuneDetailInfo>.Instance.GetSpriteATB(itemKind, Level);
			}

			// 이미지 변경
			GameObject atlasGameObect = TsLoaderManager.Instance.Load_Object("ArtResources/UI/Atlas/IconRunesAtlas");
			if (null != atlasGameObect)
			{
				UIAtlas atlas = atlasGameObect.GetComponent<UIAtlas>();
				if (null != atlas)
				{
					sprite.atlas = atlas;
				}
			}
		}

		Quest.QuestReward[] ar_Unit = quest.FindReward(Quest.QuestReward.QUESTREWARD.UNIT);
		foreach (Quest.QuestReward reward in ar_Unit)
		{
			if (null == reward)
				continue;

			// Siege packages look units up as FORT. Only units whose Type is 2 give a picture,
			// named Pot_<code>_attackMain.
			BaseTable.NrUnitInfoType type = (IsSIEGE == true) ? BaseTable.NrUnitInfoType.FORT : BaseTable.NrUnitInfoType.UNIT;
			int nUnitKind = NrTSingleton<BaseTable.TableUnitInfo>.Instance.FindKindByCode(reward.Param1, type);
			BaseTable.NrUnitInfo unitInfo = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(nUnitKind, type);
			if (null == unitInfo)
				continue;

			if (unitInfo.Type != 2) continue;

			strSpriteName = string.Format("Pot_{0}_attackMain", reward.Param1);
			GameObject atlasGameObect = TsLoaderManager.Instance.Load_Object("ArtResources/UI/Atlas/NewImageAtlas_Attack");
			if (null != atlasGameObect)
			{
				UIAtlas atlas = atlasGameObect.GetComponent<UIAtlas>();
				if (null != atlas)
				{
					sprite.atlas = atlas;
				}
			}
		}

		if (string.IsNullOrEmpty(strSpriteName))
		{
			transParent.gameObject.SetActive(false);
		}
		else
		{
			sprite.spriteName = strSpriteName;
			transParent.gameObject.SetActive(true);
		}

		if (string.IsNullOrEmpty(strSpriteATB))
		{
			spriteATB.gameObject.SetActive(false);
		}
		else
		{
			spriteATB.spriteName = strSpriteATB;
			spriteATB.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Fills page updatePageNum. It first works out the slots of the in-progress entry, then walks
	/// the page's slots in ascending key order, giving them consecutive list entries. Finally it
	/// plays the page's idle or unlock animation.
	/// </summary>
	private bool UpdateDataQuestInfoPos(int updatePageNum, int currentPageNum, int maxContentCnt)
	{
		if (false == UIObject.activeInHierarchy)
			return false;

		// pageMax is the display page, 1 to maxContentCnt, that holds the in-progress entry. With
		// 3 pages, index 9 gives 9 / 7 + 1 = 2 and 2 % 3 = 2; absolute page 3 stays 3 and page 4
		// wraps to 1.
		int pageMaxTemp = (_inGoingQuestIndex / MAX_POINT) + 1;
		int pageMax = pageMaxTemp % maxContentCnt;
		pageMax = (0 == pageMax) ? maxContentCnt : pageMax;

		// Slot of the in-progress entry itself, from 1 to 7: index 9 gives (9 + 1) % 7 = 3, and
		// index 6 gives 0, which is read as 7.
		int nextinggQuestpointTemp = (_inGoingQuestIndex + 1) % MAX_POINT;
		nextinggQuestpointTemp = (0 == nextinggQuestpointTemp) ? MAX_POINT : nextinggQuestpointTemp;
		// The preceding entry is on the previous page when the in-progress slot is 1. A page below
		// 1 becomes 1 within the first seven entries and otherwise gets 3 added: index 21 gives
		// pageMax 1, slot 1, previous page 0, then 3.
		int nextingPointPageTemp = (1 == nextinggQuestpointTemp) ? pageMax - 1 : pageMax; 
		nextingPointPageTemp = (0 >= nextingPointPageTemp) ? (_inGoingQuestIndex <= MAX_POINT) ? 1 : nextingPointPageTemp + 3 : nextingPointPageTemp;

		// Slot of that preceding entry: index 9 gives 2 and index 7 gives 7. Index 0 uses slot 1,
		// so for index 0 both points are page 1, slot 1.
		int inGoingQuestPointTemp = _inGoingQuestIndex % MAX_POINT;
		inGoingQuestPointTemp = (0 >= inGoingQuestPointTemp) ? (_inGoingQuestIndex == 0) ? 1 : MAX_POINT : inGoingQuestPointTemp;

		// These are direct lookups, so both pages and both slots must already be registered by
		// SetData, or KeyNotFoundException is thrown.
		GameObject goIngoingPoint = _mapQuestInfoPosList[nextingPointPageTemp][inGoingQuestPointTemp]._goPos;
		GameObject goNextingPoint = _mapQuestInfoPosList[pageMax][nextinggQuestpointTemp]._goPos;

		int nCheckOpenFinish = 0;

		// 첫 페이지의 첫 패스를 체크
		bool t_a = true;
		// The first waypoint of way 1 on page 1 is hidden while both page numbers are within the
		// first maxContentCnt pages. It is shown when either number is beyond them.
		if (updatePageNum <= maxContentCnt && currentPageNum <= maxContentCnt)
		{
			t_a = false;
		}

		MapQuestWay t_wayPos = _mapWayList[1][1];
		if (null != t_wayPos)
		{
			t_wayPos._wayPointList[1]._spriteWayPoint.gameObject.SetActive(t_a);
		}

		// Display page to fill: with 3 pages, update page 4 maps to 1, and update page 0 means the
		// current page.
		int nPageTemp = updatePageNum % maxContentCnt;
		int nPage = (nPageTemp == 0) ? maxContentCnt : nPageTemp;
		nPage = (updatePageNum == 0) ? currentPageNum : nPage;

		if (false == _mapQuestInfoPosList.ContainsKey(nPage))
			return false;

		SortedDictionary<int, MapQuestInfoPosition> positoins = _mapQuestInfoPosList[nPage];
		if (null == positoins)
			return false;

		bool isValidPage = true;

		// First entry on the page: with 7 slots, update page 2 starts at entry 7, and pages 0 and
		// 1 start at 0.
		int nStart = updatePageNum - 1;
		if (nStart <= 0)
			nStart = 0;

		int nQuesetIndex = 0;
		nQuesetIndex = positoins.Count * nStart;
		byte byFistGroup = 0;
		int index = 0;
		foreach (int key in positoins.Keys)
		{
			
			MapQuestInfoPosition posInfo = positoins[key];
			if (null == posInfo)
				continue;

			MapQuestWay way = _mapWayList[nPage][key];
			if (null == way)
				continue;

			if (_QuestGroupLine.Count <= nQuesetIndex)
			{
				isValidPage = false;
				posInfo._buttonQuestStateSelected.gameObject.SetActive(false);
				posInfo._spriteFlag.gameObject.SetActive(false);
				way.ShowWay(false);
				posInfo._transPortrait.gameObject.SetActive(false);
				posInfo._labelChapterNum.gameObject.SetActive(false);
			}
			else
			{
				int nCurQuestIndex = nQuesetIndex++;
				string strGroup = _QuestGroupLine[nCurQuestIndex];
				// nQuesetIndex has already moved on, so after these skips the next slot reads the
				// next entry.
				if (string.IsNullOrEmpty(strGroup))
					continue;

				byte kGroupKind = QuestManager.ParseQuestPackageKind(strGroup);
				byte kQuestKind = QuestManager.ParseQuestGroupKind(strGroup);
				short kQkKind = QuestManager.ParseQuestKind(strGroup);

				if (0 >= kGroupKind || 0 >= kQuestKind || 0 >= kQkKind)
					continue;

				Quest.QuestPackage questPackage = NrTSingleton<QuestManager>.Instance.GetPackage(kGroupKind);
				if (null == questPackage)
					continue;

				Quest.QuestGroup questGroup = questPackage.GetGroup(kQuestKind);
				if (null == questGroup)
					continue;

				Quest.Quest quest = questGroup.GetQuest(kQkKind);
				if (null == quest)
					continue;

				string strTitle = quest.GetTitle();
				if (string.IsNullOrEmpty(strTitle))
				{
					isValidPage = false;
					posInfo._buttonQuestStateSelected.gameObject.SetActive(false);
					posInfo._spriteFlag.gameObject.SetActive(false);
					way.ShowWay(false);
					posInfo._transPortrait.gameObject.SetActive(false);
					posInfo._labelChapterNum.gameObject.SetActive(false);
					continue;
				}

				// index becomes the first entry of the current package, found by walking back
				// through the list, so nNumber counts from that package's start. If entries 5 to 7
				// share a package and entry 4 does not, entry 7 gets nNumber 2 and label 3. A
				// package change inside the page restarts the count at the new entry.
				if (0 == byFistGroup)
				{
					byFistGroup = kGroupKind;
					index = nCurQuestIndex;
					while (0 < index && QuestManager.ParseQuestPackageKind(_QuestGroupLine[index - 1]) == kGroupKind)
						--index;
				}

				if (byFistGroup != kGroupKind)
				{
					index = nCurQuestIndex;
				}
				byFistGroup = kGroupKind;

				bool isEnable = NrTSingleton<QuestManager>.Instance.IsQuesetEnable(kGroupKind, kQuestKind, kQkKind);
				bool isComplete = NrTSingleton<QuestManager>.Instance.IsComplete(kGroupKind, kQuestKind, kQkKind);
				bool IsSIEGE = NrTSingleton<QuestManager>.Instance.IsSIEGE(kGroupKind);

				posInfo._buttonQuestStateSelected.gameObject.SetActive(true);
				posInfo.gameObj_sprite_available.SetActive(isEnable);
				SetButtonDisable(posInfo._buttonQuestStateSelected, isEnable, isComplete);
				SetButtonGeneral(posInfo._transPortrait, posInfo._spritePortrait, posInfo._spriteATB, quest, IsSIEGE);
				posInfo._spriteFlag.gameObject.SetActive(isComplete);

				int nNumber = nCurQuestIndex - index;
				string strQuestIndexGroup = string.Format("{0},{1}", strGroup, nNumber);
				string strChapterNum = string.Format("{0:N0}", nNumber + 1);
				posInfo._labelChapterNum.gameObject.SetActive(true);
				posInfo._labelChapterNum.text = strChapterNum;

				posInfo._buttonQuestStateSelected.data = strQuestIndexGroup;

				// The way into entry 0 is always dimmed.
				bool isVisible = (0 == nCurQuestIndex) ? false : isEnable;
				way.ShowWay(isVisible);
				way.StopInGoingPos(posInfo._goPos, isEnable);

				// Every enabled incomplete slot refreshes the title, but only the in-progress
				// entry can animate it or play an unlock effect.
				if (isEnable && !isComplete)
				{
					bool bLockEffecet = false;	// 같은 그룹에서 체크
					if (_inGoingQuestIndex == nCurQuestIndex)
					{
						// The saved GroupKey holds the last in-progress entry. A different,
						// non-empty saved value animates the title, and the new entry is stored
						// either way.
						string curKey = PlayerPrefs.GetString("GroupKey", string.Empty);

						if (curKey == strGroup || string.IsNullOrEmpty(curKey))
						{
							bLockEffecet = false;
							PlayerPrefs.SetString("GroupKey", strGroup);
						}
						else
						{
							bLockEffecet = true;
							PlayerPrefs.SetString("GroupKey", strGroup);
						}

						// The unlock effect is named after the in-progress slot, so slot 3 plays
						// unlock_03. When both points are the same object, as for entry 0, it
						// plays unlock_01.
						if (goIngoingPoint != goNextingPoint)
						{
							PlayEffect(pageMax, string.Format("unlock_{0:D2}", nextinggQuestpointTemp));
						}
						else
						{
							PlayEffect(pageMax, string.Format("unlock_{0:D2}", 1));
						}
						
						nCheckOpenFinish = currentPageNum;
					}
					way._animationCurve = _wayPointAnimationCurve;

					ShowTitle(bLockEffecet, nNumber);

					// Centres on the in-progress slot only during Open's setup.
					if (false == _isOnceOpenSet)
					{
						_reuseScrollViewItem.SetScrollPosToCenter(goNextingPoint);
					}
				}
			}
		}

		if (_isAllQuestComplete)
		{
			_transScroll.gameObject.SetActive(false);
		}

		// If the in-progress entry was not handled in this update, nCheckOpenFinish differs from
		// currentPageNum and the filled page goes idle. Otherwise the unlock effect is replayed on
		// pageMax.
		if (nCheckOpenFinish != currentPageNum)
		{
			PlayEffect(nPage, "Idle");
		}
		else
		{
			PlayEffect(pageMax, string.Format("unlock_{0:D2}", nextinggQuestpointTemp));
		}

		return isValidPage;
	}

	/// <summary>
	/// Fills the title scroll for the in-progress entry, putting the given number plus 1 into the
	/// param of text 1671. With isShowAnimation it collapses the scroll to zero width and tweens it
	/// back to full width over SCROLL_DURATION.
	/// </summary>
	private void ShowTitle(bool isShowAnimation, int questIndexByGroup)
	{
		Vector3 v3Scale = Vector3.zero;
		v3Scale.x = (isShowAnimation) ? 0.0f : 1.0f;
		v3Scale.y = 1.0f;
		v3Scale.z = 1.0f;
		_transScroll.localScale = v3Scale;

		int kIndex = _inGoingQuestIndex;
		// A negative index is clamped to 0, but a list shorter than the index still throws on the
		// lookup below.
		kIndex = (kIndex >= 0) ? kIndex : 0;

		string strGroup = _QuestGroupLine[kIndex];
		byte kGroupKind = QuestManager.ParseQuestPackageKind(strGroup);
		byte kQuestKind = QuestManager.ParseQuestGroupKind(strGroup);
		short kQkKind = QuestManager.ParseQuestKind(strGroup);

		if (0 >= kGroupKind || 0 >= kQuestKind || 0 >= kQkKind)
			return;

		Quest.QuestGroup questGroup = NrTSingleton<QuestManager>.Instance.GetGroup(kGroupKind, kQuestKind);
		if (null == questGroup)
			return;

		Quest.Quest quest = NrTSingleton<QuestManager>.Instance.GetQuest(kGroupKind, kQuestKind, kQkKind);
		if (null == quest)
			return;

		string strOut = string.Empty; 
		string strQuestIngText = string.Empty;
		strOut = NTextManager.Instance.GetText("Interface", "1671", string.Empty);
		NrTSingleton<CTextParser>.Instance.ReplaceParam(ref strQuestIngText, strOut, "param", questIndexByGroup + 1);
		_labelCategory.text = strQuestIngText;
		_labelQuestName.text = string.Format("<{0}>", quest.GetTitle());

		if (false == isShowAnimation)
			return;

		TweenScale twScale = _transScroll.GetComponent<TweenScale>();
		if (null != twScale)
		{
			GameObject.Destroy(twScale);
		}

		twScale = _transScroll.gameObject.AddComponent<TweenScale>();
		if (null != twScale)
		{
			twScale.from.x = 0.0f;
			twScale.from.y = 1.0f;
			twScale.from.z = 1.0f;
			twScale.to.x = 1.0f;
			twScale.to.y = 1.0f;
			twScale.to.z = 1.0f;
			twScale.style = UITweener.Style.Once;
			twScale.duration = SCROLL_DURATION;
			twScale.ignoreTimeScale = true;
			twScale.enabled = true;
		}
	}

	/// <summary>
	/// Shows or hides every registered page effect object.
	/// </summary>
	public void SetEffectUI(bool isVisible)
	{
		foreach (GameObject effectUI in _effectUIList.Values)
		{
			if (null == effectUI)
				continue;

			effectUI.SetActive(isVisible);
		}
	}
	/// <summary>
	/// Returns the effects of pages 1 to 3 to Idle.
	/// </summary>
	private void AllOffEffect()
	{
		for (int i = 1; i <= 3; ++i)
		{
			PlayEffect(i, "Idle");
		}
	}

	/// <summary>
	/// Plays the named Animator state on the effect of page index. Unknown pages and inactive
	/// effects are ignored, and unlock_00 is played as Idle.
	/// </summary>
	private void PlayEffect(int index, string name)
	{
		if (false == _effectUIList.ContainsKey(index))
			return;

		if (false == _effectUIList[index].activeInHierarchy)
			return;

		if (name.Equals("unlock_00"))
		{
			name = "Idle";
		}

		Animator animator = _effectUIList[index].GetComponentInChildren<Animator>();
		if (null != animator)
		{
			animator.Play(name);
		}
	}
	#endregion
}
