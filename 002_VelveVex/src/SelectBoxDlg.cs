/*
 * Shows up to five reward boxes from SelectBoxManager's list as cards, each cloned from one
 * template row, and lets the player pick one. BindUIControls builds the slots, and InitializeUI
 * then fills them and starts a coroutine. One second later every card flips face-down through a
 * chain of tween-finished callbacks: a scale flip, a move to a shared point, and a return to the
 * card's own spot. The last callback runs StartUI and sets m_bGetReward, which unlocks clicks. A
 * click sends the slot index to the server, RewardGet redraws every slot from the box list, and
 * Close asks for the list to be deleted and reopens the battle result dialogs.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using ValtaNix;
using PROTOCOL.COMMON;

public class SelectBoxDlg : UIForm
{
	public new static string FORM_NAME = "BattleResult_SelectBox3";
	//=========================================================================================//
	private const float SCALE_ZERO_TO_ONE = 0.3f;
	/// <summary>
	/// Durations and delays are in seconds; SCALE_ZERO_TO_ONE and SCALE_START_DELAY_ZERO_TO_ONE
	/// feed the tween that squeezes a face to zero width, and the ONE_TO_ZERO pair feeds the one
	/// that widens it back.
	/// </summary>
	private const float SCALE_ONE_TO_ZERO = 0.3f;
	private const float SCALE_START_DELAY_ZERO_TO_ONE = 0.5f;
	private const float SCALE_START_DELAY_ONE_TO_ZERO = 0.0f;
	private const float START_DELAY = 3.0f;
	private const float POSITION_DURATION_TO_CENTER = 0.2f;
	private const float POSITION_DURATION_TO_RETURN = 0.2f;
	private const float POSITION_DELAY_TO_CENTER = 0.5f;
	private const float POSITION_DELAY_TO_RETURN = 0.5f;
	//=========================================================================================//
	private struct tRewardInfo
	{
		/// <summary>
		/// Clone of the Contents template; the flip callbacks reach it as the parent of Sprite_bg
		/// or backSprite_bg, so those two faces must stay its direct children.
		/// </summary>
		public Transform Trans_Root;
		public Transform Trans_RewardComplete;
		public Transform Trans_Sprite;
		public Transform Trans_BackSprite;
		public Transform Trans_FreeGet;
		public Transform Trans_JemGet;
		public UILabel Label_RewardNum;
		public UILabel Label_VipPoint;
		public UIButtonEx Btn_RewardGet;
		public UILabel Label_JemNum;
		public UILabel Label_Title;
		public UISprite Sprite_Reward;
		public UILabel Label_FreeGet;
		public UILabel Label_VipGet;
	}
	//=========================================================================================//
	
	UIButtonEx m_BtnExit;
	/// <summary>
	/// Stays false until the first card finishes its return move, and OnClickRewardGet ignores
	/// clicks until then.
	/// </summary>
	bool m_bGetReward = false;
	/// <summary>
	/// Fixed at five slots; the index of each slot matches the index in the box list, so every loop
	/// skips entries from 5 on.
	/// </summary>
	tRewardInfo[] m_tRewardInfo = new tRewardInfo[5];
	/// <summary>
	/// Home position of each card while it travels to the gathering point, keyed by the unique
	/// clone name; an entry is added when a card starts moving and removed when it is back.
	/// </summary>
	Dictionary<string, Vector3> m_StartPosList = new Dictionary<string, Vector3>();

	public override void BindUIControls()
	{
		base.BindUIControls();

		m_BtnExit = UIObject.transform.Find("Button_Exit").GetComponent<UIButtonEx>();
		m_BtnExit.gameObject.SetActive(false);

		// The template row is cloned once per box and then hidden, so only the clones show in the
		// grid.
		Transform Contents = UIObject.transform.Find("Reward/RewardGrid/Contents");
		UIScrollView ScrollVeiw = UIObject.transform.Find("Reward").GetComponent<UIScrollView>();
		UIGrid Grid = UIObject.transform.Find("Reward/RewardGrid").GetComponent<UIGrid>();
		List<PROTOCOL.COMMON.SELECT_BOX_INFO> BoxList = SelectBoxManager.Instance.GetBoxList();
		for(int i=0; i<BoxList.Count; ++i)
		{
			if(i>=5)
				continue;
			// Clones are named "{template}_{i}", which keeps the m_StartPosList keys unique per
			// slot.
			m_tRewardInfo[i].Trans_Root = Instantiate(Contents) as Transform;
			m_tRewardInfo[i].Trans_Root.parent = Contents.parent;
			m_tRewardInfo[i].Trans_Root.localPosition = Vector3.zero;
			m_tRewardInfo[i].Trans_Root.localScale = Vector3.one;
			m_tRewardInfo[i].Trans_Root.name = string.Format("{0}_{1}", Contents.name, i);
			m_tRewardInfo[i].Trans_RewardComplete = m_tRewardInfo[i].Trans_Root.Find("Sprite_bg/Sprite_Complete");
			m_tRewardInfo[i].Label_RewardNum = m_tRewardInfo[i].Trans_Root.Find("Sprite_bg/Sprite_Complete/RewardNum/Label_RewardNum").GetComponent<UILabel>();
			m_tRewardInfo[i].Label_VipPoint = m_tRewardInfo[i].Trans_Root.Find("Sprite_bg/Sprite_Complete/RewardNum/Label_VipPoint").GetComponent<UILabel>();
			m_tRewardInfo[i].Label_Title = m_tRewardInfo[i].Trans_Root.Find("Sprite_bg/Category/Label_Category").GetComponent<UILabel>();
			m_tRewardInfo[i].Sprite_Reward = m_tRewardInfo[i].Trans_Root.Find("Sprite_bg/Reward/Sprite_Reward").GetComponent<UISprite>();
			m_tRewardInfo[i].Trans_Sprite = m_tRewardInfo[i].Trans_Root.Find("Sprite_bg");
			m_tRewardInfo[i].Trans_BackSprite = m_tRewardInfo[i].Trans_Root.Find("backSprite_bg");
			m_tRewardInfo[i].Label_FreeGet = m_tRewardInfo[i].Trans_Root.Find("ribbonlabel/FreeGet/Label_FreeGet").GetComponent<UILabel>();
			m_tRewardInfo[i].Label_VipGet = m_tRewardInfo[i].Trans_Root.Find("ribbonlabel/FreeGet/Label_VipGet").GetComponent<UILabel>();
			m_tRewardInfo[i].Label_JemNum = m_tRewardInfo[i].Trans_Root.Find("ribbonlabel/GetbyJem/Label_JemNum").GetComponent<UILabel>();
			// The click target is the card back, so a card can only be picked once it has flipped
			// face-down.
			m_tRewardInfo[i].Btn_RewardGet = m_tRewardInfo[i].Trans_Root.Find("backSprite_bg").GetComponent<UIButtonEx>();
			m_tRewardInfo[i].Trans_FreeGet = m_tRewardInfo[i].Trans_Root.Find("ribbonlabel/FreeGet");
			m_tRewardInfo[i].Trans_JemGet = m_tRewardInfo[i].Trans_Root.Find("ribbonlabel/GetbyJem");

			SpriteSetting(i, BoxList[i]);

			BindEvent(m_tRewardInfo[i].Btn_RewardGet, OnClickRewardGet);
			// The slot index rides on the button and is read back in OnClickRewardGet to pick
			// which box to claim.
			m_tRewardInfo[i].Btn_RewardGet.data = i;
			// Buttons and both ribbons start hidden; StartUI reveals the right ribbon once the
			// flip sequence ends.
			m_tRewardInfo[i].Btn_RewardGet.gameObject.SetActive(false);
			m_tRewardInfo[i].Trans_FreeGet.gameObject.SetActive(false);
			m_tRewardInfo[i].Trans_JemGet.gameObject.SetActive(false);
			m_tRewardInfo[i].Trans_Root.gameObject.SetActive(true);

		}
		Contents.gameObject.SetActive(false);
		// Reset and reposition after all clones exist, so the grid lays out the new rows and the
		// scroll view starts at its top.
		ScrollVeiw.ResetPosition();
		Grid.Reposition();
	}

	public override void BindUIEvents()
	{
		base.BindUIEvents();
		BindEvent(m_BtnExit, Close);
	}

	public override void Close()
	{
		// After closing, the server is asked to drop the box list, and any open battle result
		// dialog (normal or PVP) comes back up.
		base.Close();

		SelectBoxManager.Instance.Send_GS_SELECTBOX_LIST_DEL_REQ();

		BattleResultDlg ResultDlg = UIFormManager.Instance.FindUIForm<BattleResultDlg>(BattleResultDlg.FORM_NAME);
		if(ResultDlg != null)
		{
			ResultDlg.Open();
			ResultDlg.SetGeneralExpUpdate(true);
		}
		PVP_BattleResultDlg PvpResultDlg = UIFormManager.Instance.FindUIForm<PVP_BattleResultDlg>(PVP_BattleResultDlg.FORM_NAME);
		if(PvpResultDlg != null)
		{
			PvpResultDlg.Open(PVP_BattleResultDlg.E_BATTLERESULT_TYPE.E_PVPBATTLE_NORMAL);
		}
	}

	public void SetExitButton(bool bActive)
	{
		m_BtnExit.gameObject.SetActive(bActive);
	}

	/// <summary>
	/// Fills each slot for the opening state: face-up with its reward art, back hidden, then starts
	/// the delayed flip.
	/// </summary>
	public void InitializeUI()
	{
		List<PROTOCOL.COMMON.SELECT_BOX_INFO> BoxList = SelectBoxManager.Instance.GetBoxList();
		for(int i=0; i<BoxList.Count; ++i)
		{
			if(i>=5)
				continue;
			//스프라이트
			SpriteSetting(i, BoxList[i]);

			//경험치 일 경우에는 VIP 추가경험치
			if(TKString.NEWString(BoxList[i].szBoxType) == "GENERALEXP"
				&& BoxList[i].i32UnitExp_VipBonus > 0)
			{
				// Text entry 2788 is a template whose "param" token is replaced by the bonus,
				// formatted with group separators, e.g. 1500 becomes "1,500" in an English
				// culture.
				string strFormat = ValtaNix.NTextManager.Instance.GetText("interface", 2788);
				string strText = string.Empty; 
				NrTSingleton<CTextParser>.Instance.ReplaceParam(ref strText, strFormat, "param", BoxList[i].i32UnitExp_VipBonus.ToString("n0"));
				m_tRewardInfo[i].Label_VipPoint.text = strText;
			}

			m_tRewardInfo[i].Trans_BackSprite.gameObject.SetActive(false);
		}

		StartCoroutine(StartUI_Coroutine());
	}

	/// <summary>
	/// Waits one second, then squeezes each front face to zero width; CardCallBack_ToBack_Start
	/// continues the flip when each tween ends.
	/// </summary>
	private IEnumerator StartUI_Coroutine()
	{
		yield return new WaitForSeconds(1.0f);

		List<PROTOCOL.COMMON.SELECT_BOX_INFO> BoxList = SelectBoxManager.Instance.GetBoxList();
		for(int i=0; i<BoxList.Count; ++i)
		{
			if(i>=5)
				continue;
			CreateTween_ZERO_TO_ONE(m_tRewardInfo[i].Trans_Sprite.gameObject, CardCallBack_ToBack_Start);
		}
	}

	/// <summary>
	/// Sets every slot's ribbons and labels from the current box list; it runs once for each card
	/// whose return move finishes, and each run redraws all slots.
	/// </summary>
	private void StartUI()
	{
		List<PROTOCOL.COMMON.SELECT_BOX_INFO> BoxList = SelectBoxManager.Instance.GetBoxList();
		for(int i=0; i<BoxList.Count; ++i)
		{
			if(i>=5)
				continue;
			if(BoxList[i].byIsGet == 0)
			{
				// A current cost of 0 means free: Label_FreeGet shows before any pick and
				// Label_VipGet once the pick count is above zero. Any other cost shows the gem
				// ribbon instead.
				if(SelectBoxManager.Instance.GetCostCur() == 0)
				{
					m_tRewardInfo[i].Label_FreeGet.gameObject.SetActive(SelectBoxManager.Instance.GetPickUpCnt() == 0);
					m_tRewardInfo[i].Label_VipGet.gameObject.SetActive(SelectBoxManager.Instance.GetPickUpCnt() > 0);
					m_tRewardInfo[i].Trans_FreeGet.gameObject.SetActive(true);
					m_tRewardInfo[i].Trans_JemGet.gameObject.SetActive(false);
				}
				else
				{
					m_tRewardInfo[i].Trans_FreeGet.gameObject.SetActive(false);
					m_tRewardInfo[i].Trans_JemGet.gameObject.SetActive(true);
				}
				m_tRewardInfo[i].Label_JemNum.text = SelectBoxManager.Instance.GetCostCur().ToString("n0");
			}
			else
			{
				// A box already taken shows its result and is flipped back to its front face.
				m_tRewardInfo[i].Trans_RewardComplete.gameObject.SetActive(true);
				m_tRewardInfo[i].Trans_FreeGet.gameObject.SetActive(false);
				m_tRewardInfo[i].Trans_JemGet.gameObject.SetActive(false);

				if(TKString.NEWString(BoxList[i].szBoxType) == "TIME")
				{
					// TIME boxes show their value as a short duration; all others show it as a
					// number with group separators.
					m_tRewardInfo[i].Label_RewardNum.text = PublicMethod.ConvertTimeShortString(BoxList[i].i32RewardValue, false);
				}
				else
				{
					m_tRewardInfo[i].Label_RewardNum.text = BoxList[i].i32RewardValue.ToString("n0");
				}
				CreateTween_ZERO_TO_ONE(m_tRewardInfo[i].Trans_BackSprite.gameObject, CardCallBack_ToFront_Start);
			}
			//경험치일때 VIP추가 경험치
			m_tRewardInfo[i].Label_VipPoint.gameObject.SetActive(TKString.NEWString(BoxList[i].szBoxType) == "GENERALEXP");
		}
		// Exit becomes available only after at least one box has been picked.
		m_BtnExit.gameObject.SetActive(SelectBoxManager.Instance.GetPickUpCnt() > 0);
	}



	/// <summary>
	/// Redraws all slots like StartUI, and also refreshes the sprites and the VIP bonus text, so it
	/// can be called whenever the box list changes.
	/// </summary>
	public void RewardGet()
	{
		List<PROTOCOL.COMMON.SELECT_BOX_INFO> BoxList = SelectBoxManager.Instance.GetBoxList();
		for(int i=0; i<BoxList.Count; ++i)
		{
			if(i>=5)
				continue;

			//스프라이트
			SpriteSetting(i, BoxList[i]);

			if(BoxList[i].byIsGet == 0)
			{
				if(SelectBoxManager.Instance.GetCostCur() == 0)
				{
					m_tRewardInfo[i].Trans_FreeGet.gameObject.SetActive(true);
					m_tRewardInfo[i].Trans_JemGet.gameObject.SetActive(false);
					m_tRewardInfo[i].Label_FreeGet.gameObject.SetActive(SelectBoxManager.Instance.GetPickUpCnt() == 0);
					m_tRewardInfo[i].Label_VipGet.gameObject.SetActive(SelectBoxManager.Instance.GetPickUpCnt() > 0);
				}
				else
				{
					m_tRewardInfo[i].Trans_JemGet.gameObject.SetActive(true);
					m_tRewardInfo[i].Trans_FreeGet.gameObject.SetActive(false);
				}
				m_tRewardInfo[i].Label_JemNum.text = SelectBoxManager.Instance.GetCostCur().ToString("n0");
			}
			else
			{
				m_tRewardInfo[i].Trans_RewardComplete.gameObject.SetActive(true);
				m_tRewardInfo[i].Trans_FreeGet.gameObject.SetActive(false);
				m_tRewardInfo[i].Trans_JemGet.gameObject.SetActive(false);

				if(TKString.NEWString(BoxList[i].szBoxType) == "TIME")
				{
					m_tRewardInfo[i].Label_RewardNum.text = PublicMethod.ConvertTimeShortString(BoxList[i].i32RewardValue, false);
				}
				else
				{
					m_tRewardInfo[i].Label_RewardNum.text = BoxList[i].i32RewardValue.ToString("n0");
				}
				CreateTween_ZERO_TO_ONE(m_tRewardInfo[i].Trans_BackSprite.gameObject, CardCallBack_ToFront_Start);
			}
			//경험치 일 경우에는 VIP 추가경험치
			if(TKString.NEWString(BoxList[i].szBoxType) == "GENERALEXP"
				&& BoxList[i].i32UnitExp_VipBonus > 0)
			{
				string strFormat = ValtaNix.NTextManager.Instance.GetText("interface", 2788);
				string strText = string.Empty; 
				NrTSingleton<CTextParser>.Instance.ReplaceParam(ref strText, strFormat, "param", BoxList[i].i32UnitExp_VipBonus.ToString("n0"));
				m_tRewardInfo[i].Label_VipPoint.text = strText;
			}

			//경험치일때 VIP추가 경험치
			m_tRewardInfo[i].Label_VipPoint.gameObject.SetActive(TKString.NEWString(BoxList[i].szBoxType) == "GENERALEXP");
		}
		m_BtnExit.gameObject.SetActive(SelectBoxManager.Instance.GetPickUpCnt() > 0);
	}

	private void SpriteSetting(int iIDX, PROTOCOL.COMMON.SELECT_BOX_INFO BoxInfo)
	{
		// The box type selects a row of the battle box reward table, which names the atlas and,
		// for non-item boxes, the title text and sprite.
		NrBattleBoxReward BoxReward = NrTSingleton<TableBattleBoxReward>.Instance.Get(TKString.NEWString(BoxInfo.szBoxType));
		GameObject AtlasResource = TsLoaderManager.Instance.Load_Object("ArtResources/UI/Atlas/" + BoxReward.ATLASNAME, TsLoadRequest.LoadType.None);
		UIAtlas Atlas = null;
		// If the atlas fails to load, the sprite is given a null atlas.
		if(null != AtlasResource)
		{
			Atlas = AtlasResource.GetComponent<UIAtlas>();
		}

		m_tRewardInfo[iIDX].Sprite_Reward.atlas = Atlas;
		// Item boxes take their name and icon from the item table using i32ItemKind; if no item is
		// found, the title and sprite name keep whatever they had before.
		if(	TKString.NEWString(BoxInfo.szBoxType) == "ITEM" ||
			TKString.NEWString(BoxInfo.szBoxType) == "ITEM_MATERIAL" ||
			TKString.NEWString(BoxInfo.szBoxType) == "ITEM_MATERIAL2")
		{
			BaseTable.NrItemInfo itemInfo = NrTSingleton<BaseTable.TableItem>.Instance.Get(BoxInfo.i32ItemKind, 1);
			if(itemInfo != null)
			{
				m_tRewardInfo[iIDX].Label_Title.text = ValtaNix.NTextManager.Instance.GetText(itemInfo.ITEM_NAME_Type, itemInfo.ITEM_NAME_Idx, string.Empty);

				m_tRewardInfo[iIDX].Sprite_Reward.spriteName = itemInfo.ITEM_IMAGE;
			}
		}
		else
		{
			m_tRewardInfo[iIDX].Label_Title.text = ValtaNix.NTextManager.Instance.GetText(BoxReward.LANG_TYPE, BoxReward.LANG_IDX);
			
			m_tRewardInfo[iIDX].Sprite_Reward.spriteName = BoxReward.SPRITENAME;
		}
	}

	//카드가 정면일 때 -> 뒷면 으로
	private void CardCallBack_ToBack_Start()
	{
		// UITweener.current is the tween that just finished, here on Sprite_bg; the card root is
		// its parent.
		TweenScale Scale = UITweener.current as TweenScale;
		if(Scale == null)
			return;

		Transform Trans_Root = Scale.transform.parent;
		if(Trans_Root == null)
			return;

		Transform BackSprite = Trans_Root.Find("backSprite_bg");
		if(BackSprite == null)
			return;
		
		// Swaps faces at zero width, widens the back from zero, and removes the finished tween so
		// the front can take a new TweenScale later.
		BackSprite.gameObject.SetActive(true);
		Scale.gameObject.SetActive(false);
		CreateTween_ONE_TO_ZERO(BackSprite.gameObject, CardCallBack_ToBack_End);
		DestroyImmediate(Scale);
	}

	//카드가 정면일 때 -> 뒷면 으로 END
	private void CardCallBack_ToBack_End()
	{
		// Here the finished tween sits on backSprite_bg, so its parent is again the card root.
		TweenScale Scale = UITweener.current as TweenScale;
		if(Scale == null)
			return;

		Transform Trans_Root = Scale.transform.parent;
		if(Trans_Root == null)
			return;

		AudioManager.Instance.PlayUI(Trans_Root.gameObject, "etc/ui_sfx_card_booty_mix", AudioManager.ePlayType.NONE);

		// Dictionary.Add throws if this root is still recorded, so a card must not start this move
		// again before CardCallBack_ToReturn_End removes its entry.
		m_StartPosList.Add(Trans_Root.name, Trans_Root.localPosition);
		TweenPosition Position = Trans_Root.gameObject.AddComponent<TweenPosition>();
		Position.from = Trans_Root.localPosition;
		// All cards gather at slot 2, the middle of the five. With fewer than three boxes they gather at slot 0.
		Position.to = (m_tRewardInfo[2].Trans_Root != null ? m_tRewardInfo[2].Trans_Root : m_tRewardInfo[0].Trans_Root).localPosition;
		Position.duration = POSITION_DURATION_TO_CENTER;
		Position.delay = POSITION_DELAY_TO_CENTER;
		Position.AddOnFinished(CardCallBack_ToReturn_Start);
		AnimationCurve Curve = new AnimationCurve();
		// Keyframes are (time, value, inTangent, outTangent): a steep start that flattens at the
		// end, so the card darts off and settles.
		Curve.AddKey(new Keyframe(0, 0, 0, 3f));
		Curve.AddKey(new Keyframe(1, 1, 0, 3f));
		Position.animationCurve = Curve;
		DestroyImmediate(Scale);
	}

	private void CardCallBack_ToReturn_Start()
	{
		// The position tween sits on the card root itself, unlike the scale tweens, which sit on a
		// face.
		TweenPosition Position = UITweener.current as TweenPosition;
		if(Position == null)
			return;

		Transform Trans_Root = Position.transform;
		TweenPosition Position2 = Trans_Root.gameObject.AddComponent<TweenPosition>();
		Position2.from = Trans_Root.localPosition;
		// Throws KeyNotFoundException if CardCallBack_ToBack_End did not record this card.
		Position2.to = m_StartPosList[Trans_Root.name];
		Position2.duration = POSITION_DURATION_TO_RETURN;
		Position2.delay = POSITION_DELAY_TO_RETURN;
		Position2.AddOnFinished(CardCallBack_ToReturn_End);
		AnimationCurve Curve = new AnimationCurve();
		Curve.AddKey(new Keyframe(0, 0, 0, 3f));
		Curve.AddKey(new Keyframe(1, 1, 0, 3f));
		Position2.animationCurve = Curve;
		DestroyImmediate(Position);
	}

	private void CardCallBack_ToReturn_End()
	{
		TweenPosition Position = UITweener.current as TweenPosition;
		if(Position == null)
			return;

		Transform Trans_Root = Position.transform;
		// StartUI shows the ribbons now that the card is home; the position entry is then dropped
		// and clicks are unlocked.
		StartUI();
		m_StartPosList.Remove(Trans_Root.name);
		DestroyImmediate(Position);

		m_bGetReward = true;
	}

	//카드가 뒷면일 때 -> 정면 으로
	private void CardCallBack_ToFront_Start()
	{
		// Mirror of CardCallBack_ToBack_Start: the collapsed tween is on backSprite_bg, and the
		// front face is widened in its place.
		TweenScale Scale = UITweener.current as TweenScale;
		if(Scale == null)
			return;

		Transform Trans_Root = Scale.transform.parent;
		if(Trans_Root == null)
			return;

		Transform FrontSprite = Trans_Root.Find("Sprite_bg");
		if(FrontSprite == null)
			return;
		
		FrontSprite.gameObject.SetActive(true);
		Scale.gameObject.SetActive(false);
		CreateTween_ONE_TO_ZERO(FrontSprite.gameObject, CardCallBack_ToFront_End);
		DestroyImmediate(Scale);
	}

	//카드가 뒷면일 때 -> 정면 으로 END
	private void CardCallBack_ToFront_End()
	{
		// Final step of the front flip; it only removes the finished tween.
		TweenScale Scale = UITweener.current as TweenScale;
		if(Scale == null)
			return;

		DestroyImmediate(Scale);
	}


	/// <summary>
	/// Despite the name, this takes the x scale from 1 to 0 after a 0.5 second delay, so the face
	/// squeezes to an edge. The curve's end tangent of 3 makes it speed up toward the end.
	/// </summary>
	private void CreateTween_ZERO_TO_ONE(GameObject TargetGameObject, EventDelegate.Callback AddOnFinished)
	{
		TweenScale Scale = TargetGameObject.AddComponent<TweenScale>();
		Scale.from = Vector3.one;
		Scale.to = new Vector3(0.0f, 1.0f, 1.0f);
		Scale.duration = SCALE_ZERO_TO_ONE;
		Scale.delay = SCALE_START_DELAY_ZERO_TO_ONE;
		Scale.AddOnFinished(AddOnFinished);
		AnimationCurve Curve = new AnimationCurve();
		Curve.AddKey(new Keyframe(0, 0, 0, 0));
		Curve.AddKey(new Keyframe(1, 1, 3f, 0));
		Scale.animationCurve = Curve;
	}

	/// <summary>
	/// Takes the x scale from 0 back to 1 with no delay, so it can start the moment the opposite
	/// face has collapsed.
	/// </summary>
	private void CreateTween_ONE_TO_ZERO(GameObject TargetGameObject, EventDelegate.Callback AddOnFinished)
	{
		TweenScale Scale = TargetGameObject.AddComponent<TweenScale>();
		Scale.from = new Vector3(0.0f, 1.0f, 1.0f);
		Scale.to = Vector3.one;
		Scale.duration = SCALE_ONE_TO_ZERO;
		Scale.delay = SCALE_START_DELAY_ONE_TO_ZERO;
		Scale.AddOnFinished(AddOnFinished);
		AnimationCurve Curve = new AnimationCurve();
		Curve.AddKey(new Keyframe(0, 0, 0, 0));
		Curve.AddKey(new Keyframe(1, 1, 3f, 0));
		Scale.animationCurve = Curve;
	}
	
	private void OnClickRewardGet()
	{
		if(m_bGetReward == false)
			return;

		// Blocks the clicked button for one second before anything else runs, so rapid clicks do
		// not send repeated requests.
		ButtonDelayManager.Instance.StartDelay(1.0f, UIButton.current);

		int iIDX = (int)(UIButton.current as UIButtonEx).data;
		SelectBoxManager.Instance.Send_GS_SELECTBOX_REWARD_SET_REQ(iIDX);

		//재화 획득 연출
		string strAsset = "Prefabs/Effects/eff_ui_reward_open";
		// Plays an opening effect on the picked card; it is parented to the slot root at zero
		// offset and destroyed after two seconds.
		GameObject EffectRes = TsLoaderManager.Instance.Load_Object(strAsset, TsLoadRequest.LoadType.None);
		GameObject EffectObject = Instantiate(EffectRes) as GameObject;
		EffectObject.transform.parent = m_tRewardInfo[iIDX].Trans_Root;
		EffectObject.transform.localPosition = Vector3.zero;
		EffectObject.transform.localScale = Vector3.one;
		Destroy(EffectObject, 2.0f);
		AudioManager.Instance.PlayUI(EffectObject.gameObject, "etc/ui_sfx_card_booty_select", AudioManager.ePlayType.NONE);
	}
}
