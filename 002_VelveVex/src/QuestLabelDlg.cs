/*
 * Drives a caption panel with seven mutually exclusive layouts, each a child group bound once in
 * BindUIControls. SetLabel maps an eQuestLabelType to one SetLabelTypeN method. That method writes
 * the text, fades it in through a freshly created tween and switches on only its own group; the
 * building, unit, menu and select-building types also switch on the shared Default group.
 * _strPrev, shared by types 2 to 7, restarts the fade only when the message changes. Both Next
 * buttons run OnClickNext, which fires a one-shot callback or, when none is set, calls the
 * tutorial info's DoTutorial.
 */
using UnityEngine;
using System.Collections.Generic;

public class QuestLabelDlg : UIForm
{
	public static string UI_NAME = "QuestLabel_New";

	/// <summary>
	/// Values are positional: SetLabel maps TYPE_WITH_UNIT to SetLabelType3 and TYPE_WITH_MENU to
	/// SetLabelType4, so the method numbers do not follow this order.
	/// </summary>
	public enum eQuestLabelType
	{
		TYPE_QUEST_0 = 0,
		TYPE_WITH_BUILDING,
		TYPE_WITH_UNIT,
		TYPE_WITH_MENU,
		TYPE_WITH_SELECT_BUILDING,
		TYPE_DEFAULT,
		TYPE_SHILD_TIME_INFO_FRAME,
	};

	public delegate void CallBackFuncOnClick();

	GameObject _goQuest0;
	UILabel _labelQuest0From;
	UILabel _labelQuest0Contents;

	GameObject _goWithBuilding;
	/// <summary>
	/// Keyed by BUILDING_NAME values cast to int; SetLabelType2 shows only the sprite whose key
	/// equals its kind.
	/// </summary>
	Dictionary<int, UISprite> _goWithBuildingList = new Dictionary<int, UISprite>();

	GameObject _goWithMenuBtn;
	UISprite _spriteMenuBtn;

	GameObject _goWithUnitBtn;
	/// <summary>
	/// Keyed by fixed numbers that match the sprite names. SetLabelType3 shows only the sprite
	/// whose key equals its kind, and any other kind hides all four.
	/// </summary>
	Dictionary<int, UISprite> _goWithUnitBtnList = new Dictionary<int, UISprite>();

	GameObject _goWithSelectBuildingBtn;
	UISprite _spriteUseCash;
	UISprite _spriteBuildOk;

	GameObject _goDefault;
	UILabel _labelDefault;
	UIButtonEx _buttonDefaultNext;

	GameObject _goShieldTimeInfoFrame;
	UILabel _labelShieldTimeInfoFrame;
	UIButtonEx _buttonShieldTimeInfoFrame;
	UILabel _labelOnlineShieldTimeNum;
	UILabel _labelOnLineShieldTimeText;

	/// <summary>
	/// These curves are copied from the prefab's own TweenAlpha components at bind time, so they
	/// survive SetTweenAlpha destroying and re-adding those components. Each stays null if the
	/// prefab label has no TweenAlpha.
	/// </summary>
	AnimationCurve _animationCurveContents = null;
	AnimationCurve _animationCurveFrom = null;
	AnimationCurve _animationDefault = null;

	/// <summary>
	/// One-shot handler for the Next buttons; OnClickNext clears it after calling it.
	/// </summary>
	public CallBackFuncOnClick EventClickFunc;

	/// <summary>
	/// Holds the last message shown by types 2 to 7. It starts empty, so an empty first message
	/// does not fade.
	/// </summary>
	string _strPrev = string.Empty;

	public override void BindUIControls()
	{
		SetControlQuest0();
		SetControlWithBuilding();
		SetControlWithMenuBtn();
		SetControlWithUnitBtn();
		SetControlWithSelectBuildingBtn();
		SetControlDefault();
		SetControlShieldTimeInfoFrame();
	}

	public override void BindUIEvents()
	{
		BindEvent(_buttonDefaultNext, OnClickNext);
		BindEvent(_buttonShieldTimeInfoFrame, OnClickNext);
	}

	public override void Init()
	{
	}

	public override void SetControl()
	{
	}

	/// <summary>
	/// Starts at -10 so the first Update already passes the one-second check; the block only
	/// records the time.
	/// </summary>
	float m_latest_update = -10;

	public override void Update()
	{
		if (m_latest_update + 1f < Time.time)
		{

			m_latest_update = Time.time;
		}
	}

	public override void Open()
	{
		base.Open ();
	}

	public override void Close()
	{
		base.Close ();
	}

	public override void Hide()
	{
		base.Hide ();
	}

	public override void Show()
	{
		base.Show ();
	}

	void SetControlQuest0()
	{
		Transform trans = NkUtil.GetChildNoRecursive(UIObject.transform, "Quest_0");
		
		{
			_goQuest0 = (trans as Transform).gameObject;
			
			BindControl<UILabel>(trans, ref _labelQuest0Contents, "Label_Contents");
			BindControl<UILabel>(trans, ref _labelQuest0From, "Label_From");
			
			TweenAlpha ta_contents = null;
			ta_contents = _labelQuest0Contents.GetComponent<TweenAlpha>();
			if (null != ta_contents)
			{
				_animationCurveContents = ta_contents.animationCurve;
			}
			
			TweenAlpha ta_from = null;
			ta_from = _labelQuest0From.GetComponent<TweenAlpha>();
			if (null != ta_from)
			{
				_animationCurveFrom = ta_from.animationCurve;
			}
		}
	}

	void SetControlWithBuilding()
	{
		// Clearing first lets binding run again without Dictionary.Add throwing on an existing
		// key.
		_goWithBuildingList.Clear();
		
		Transform trans = NkUtil.GetChildNoRecursive(UIObject.transform, "withBuilding");
		
		{
			_goWithBuilding = (trans as Transform).gameObject;
			
			// One local is reused: each BindControl overwrites it through ref, and Add stores the
			// current reference before the next overwrite.
			UISprite sprite = null;
			BindControl<UISprite>(trans, ref sprite, "SpriteImage_warehouse");
			_goWithBuildingList.Add((int)BaseTable.BUILDING_NAME.WAREHOUSE, sprite);
			
			BindControl<UISprite>(trans, ref sprite, "SpriteImage_barrack");
			_goWithBuildingList.Add((int)BaseTable.BUILDING_NAME.BARRACK, sprite);
			
			BindControl<UISprite>(trans, ref sprite, "SpriteImage_palace");
			_goWithBuildingList.Add((int)BaseTable.BUILDING_NAME.PALACE, sprite);
			
			BindControl<UISprite>(trans, ref sprite, "SpriteImage_farm");
			_goWithBuildingList.Add((int)BaseTable.BUILDING_NAME.FARM, sprite);
		}
	}

	void SetControlWithMenuBtn()
	{
		Transform trans = NkUtil.GetChildNoRecursive(UIObject.transform, "withMenuBtn");
		
		{
			_goWithMenuBtn = (trans as Transform).gameObject;
			BindControl<UISprite>(trans, ref _spriteMenuBtn, "SpriteImage");
		}
	}

	void SetControlWithUnitBtn()
	{
		_goWithUnitBtnList.Clear();
		
		Transform trans = NkUtil.GetChildNoRecursive(UIObject.transform, "withUnitBtn");
		
		{
			_goWithUnitBtn = (trans as Transform).gameObject;
			
			UISprite sprite = null;
			BindControl<UISprite>(trans, ref sprite, "Sprite_Port1004");
			_goWithUnitBtnList.Add(1004, sprite);
			
			BindControl<UISprite>(trans, ref sprite, "Sprite_Port1005");
			_goWithUnitBtnList.Add(1005, sprite);
			
			BindControl<UISprite>(trans, ref sprite, "Sprite_Port1017");
			_goWithUnitBtnList.Add(1017, sprite);
			
			BindControl<UISprite>(trans, ref sprite, "Sprite_Port1018");
			_goWithUnitBtnList.Add(1018, sprite);
		}
	}

	void SetTweenAlpha( GameObject go, AnimationCurve animationCurve, float from, float to, UITweener.Style style, float duration, EventDelegate.Callback eventDelegate )
	{
		// The existing tween is removed immediately rather than at frame end. Only the new
		// component remains, and the animation restarts from the given from value with the given
		// curve.
		TweenAlpha tweenObj = go.GetComponent<TweenAlpha>();
		if (null != tweenObj)
			DestroyImmediate(tweenObj);
		
		tweenObj = go.AddComponent<TweenAlpha>();
		if (null != tweenObj)
		{
			tweenObj.animationCurve = animationCurve;
			tweenObj.from = from;
			tweenObj.to = to;
			tweenObj.style = style;
			tweenObj.duration = duration;
			// Runs on unscaled time, so the fade plays even while Time.timeScale is 0.
			tweenObj.ignoreTimeScale = true;
			
			if ( eventDelegate != null)
			{
				// Added as one-shot, so the callback is dropped after it fires once.
				EventDelegate.Add(tweenObj.onFinished, eventDelegate, true);
			}
			
			tweenObj.enabled = true;
		}
	}

	void SetTweenPos( GameObject go, Vector3 vFrom, Vector3 vTo, UITweener.Style style, float duration, EventDelegate.Callback eventDelegate )
	{
		// Same replace-and-restart pattern as SetTweenAlpha, applied to position; no curve is set,
		// so the new component keeps its default curve.
		TweenPosition tweenObj = go.GetComponent<TweenPosition>();
		if (null != tweenObj)
			DestroyImmediate(tweenObj);
		
		tweenObj = go.AddComponent<TweenPosition>();
		if (null != tweenObj)
		{
			tweenObj.from = vFrom;
			tweenObj.to = vTo;
			tweenObj.style = style;
			tweenObj.duration = duration;
			tweenObj.ignoreTimeScale = true;
			
			if ( eventDelegate != null)
				{
					EventDelegate.Add(tweenObj.onFinished, eventDelegate, true);
				}
			
			tweenObj.enabled = true;
		}
	}

	void SetControlWithSelectBuildingBtn()
	{
		Transform trans = NkUtil.GetChildNoRecursive(UIObject.transform, "withSelectBuildingBtn");
		
		{
			_goWithSelectBuildingBtn = (trans as Transform).gameObject;
			
			BindControl<UISprite>(trans, ref _spriteUseCash, "SpriteImage_UseCash");
			BindControl<UISprite>(trans, ref _spriteBuildOk, "SpriteImage_Ok");
		}
	}

	void SetControlDefault()
	{
		Transform trans = NkUtil.GetChildNoRecursive(UIObject.transform, "Default");
		
		{
			_goDefault = (trans as Transform).gameObject;
			
			BindControl<UILabel>(trans, ref _labelDefault, "Label");
			TweenAlpha ta_contents = _labelDefault.GetComponent<TweenAlpha>();
			if (null != ta_contents)
			{
				_animationDefault = ta_contents.animationCurve;
			}
			
			BindControl<UIButtonEx>(trans, ref _buttonDefaultNext, "Btn_Next");
		}
	}

	void SetControlShieldTimeInfoFrame()
	{
		Transform trans = NkUtil.GetChildNoRecursive(UIObject.transform, "ShieldTimeInfoFrame");
		
		{
			_goShieldTimeInfoFrame = (trans as Transform).gameObject;
			
			BindControl<UILabel>(trans, ref _labelShieldTimeInfoFrame, "Label");
			BindControl<UIButtonEx>(trans, ref _buttonShieldTimeInfoFrame, "Btn_Next");
			
			BindControl<UILabel>(trans, ref _labelOnlineShieldTimeNum, "Label_OnlineShiedTimeNum");
			
			// The online shield-time number starts hidden; the null check allows the prefab to
			// lack that label.
			if ( null != _labelOnlineShieldTimeNum )
				_labelOnlineShieldTimeNum.gameObject.SetActive( false );
			
			BindControl<UILabel>(trans, ref _labelOnLineShieldTimeText, "Label_OnlineShiedTimeText2");
		}
	}

	/// <summary>
	/// The contents fade from 0 to 1 over 3 s while rising from y -80 to 0 in 2 s. The from label
	/// fades over 5 s while rising from y -240 to -160 at x 122. This type neither reads nor
	/// updates _strPrev.
	/// </summary>
	public void SetLabelType1( string strMsg1, string strMsg2 )
	{
		_labelQuest0Contents.text = strMsg1;
		_labelQuest0From.text = strMsg2;


		SetTweenAlpha(_labelQuest0Contents.gameObject ,_animationCurveContents, 0f, 1f, UITweener.Style.Once, 3f, null);
		SetTweenPos(_labelQuest0Contents.gameObject, new Vector3(0, -80, 0), new Vector3(0, 0, 0), UITweener.Style.Once, 2f, null);

		SetTweenAlpha(_labelQuest0From.gameObject ,_animationCurveFrom, 0f, 1f, UITweener.Style.Once, 5f, null);
		SetTweenPos(_labelQuest0From.gameObject, new Vector3(122, -240, 0), new Vector3(122, -160, 0), UITweener.Style.Once, 2f, null);


		// An empty or null message hides its label, even though its tweens were already set up.
		bool isActive1 = !string.IsNullOrEmpty(strMsg1);
		_labelQuest0Contents.gameObject.SetActive(isActive1);
		
		bool isActive2 = !string.IsNullOrEmpty(strMsg2);
		_labelQuest0From.gameObject.SetActive(isActive2);

		_goQuest0.SetActive(true);
		_goWithBuilding.SetActive(false);
		_goWithMenuBtn.SetActive(false);
		_goWithUnitBtn.SetActive(false);
		_goWithSelectBuildingBtn.SetActive(false);
		_goDefault.SetActive(false);
		_goShieldTimeInfoFrame.SetActive(false);
	}

	public void SetLabelType2( string strMsg, int kind )
	{
		_labelDefault.text = strMsg;

		// Repeated calls with the same text, for example every frame, keep the label steady
		// instead of restarting the 0 to 0.8 fade over 0.5 s.
		if (!_strPrev.Equals(strMsg))
		{
			SetTweenAlpha(_labelDefault.gameObject, _animationDefault, 0f, 0.8f, UITweener.Style.Once, 0.5f, null);
		}

		// A kind that matches no key hides every building sprite while the group itself is still
		// shown.
		foreach (int key in _goWithBuildingList.Keys)
		{
			if (key == kind)
				_goWithBuildingList[key].gameObject.SetActive(true);
			else
				_goWithBuildingList[key].gameObject.SetActive(false);
		}
	
		// Types 2 to 5 always hide the Default group's Next button; only SetLabelType6 decides
		// whether it is visible.
		_buttonDefaultNext.gameObject.SetActive(false);

		_goQuest0.SetActive(false);
		_goWithBuilding.SetActive(true);
		_goWithMenuBtn.SetActive(false);
		_goWithUnitBtn.SetActive(false);
		_goWithSelectBuildingBtn.SetActive(false);
		_goDefault.SetActive(true);
		_goShieldTimeInfoFrame.SetActive(false);

		_strPrev = strMsg;
	}

	
	public void SetLabelType4( string strMsg, int kind )
	{
		_labelDefault.text = strMsg;

		if (!_strPrev.Equals(strMsg))
		{
			SetTweenAlpha(_labelDefault.gameObject, _animationDefault, 0f, 0.8f, UITweener.Style.Once, 0.5f, null);
		}

		// Kinds 0 and 1 pick the menu sprite; any other kind leaves the sprite name from the
		// previous call.
		if( 0 == kind ) //시장
		{
			_spriteMenuBtn.spriteName = "Btn_Menu_Market";
		}	
		else if( 1 == kind ) //pvp
		{
			_spriteMenuBtn.spriteName = "Btn_Menu_PvpNoSync";
		}

		_buttonDefaultNext.gameObject.SetActive(false);

		_goQuest0.SetActive(false);
		_goWithBuilding.SetActive(false);
		_goWithMenuBtn.SetActive(true);
		_goWithUnitBtn.SetActive(false);
		_goWithSelectBuildingBtn.SetActive(false);
		_goDefault.SetActive(true);
		_goShieldTimeInfoFrame.SetActive(false);

		_strPrev = strMsg;
	}

	public void SetLabelType3( string strMsg, int kind )
	{
		_labelDefault.text = strMsg;

		if (!_strPrev.Equals(strMsg))
		{
			SetTweenAlpha(_labelDefault.gameObject, _animationDefault, 0f, 0.8f, UITweener.Style.Once, 0.5f, null);
		}

		foreach (int key in _goWithUnitBtnList.Keys)
		{
			if (key == kind)
				_goWithUnitBtnList[key].gameObject.SetActive(true);
			else
				_goWithUnitBtnList[key].gameObject.SetActive(false);
		}
		
		_buttonDefaultNext.gameObject.SetActive(false);

		_goQuest0.SetActive(false);
		_goWithBuilding.SetActive(false);
		_goWithMenuBtn.SetActive(false);
		_goWithUnitBtn.SetActive(true);
		_goWithSelectBuildingBtn.SetActive(false);
		_goDefault.SetActive(true);
		_goShieldTimeInfoFrame.SetActive(false);

		_strPrev = strMsg;
	}

	public void SetLabelType5( string strMsg, int kind )
	{
		_labelDefault.text = strMsg;

		if (!_strPrev.Equals(strMsg))
		{
			SetTweenAlpha(_labelDefault.gameObject, _animationDefault, 0f, 0.8f, UITweener.Style.Once, 0.5f, null);
		}

		// Kinds other than 0 and 1 leave both sprites as an earlier call set them.
		if (0 == kind)
		{
			_spriteUseCash.gameObject.SetActive(true);
			_spriteBuildOk.gameObject.SetActive(false);
		}
		else if (1 == kind)
		{
			_spriteUseCash.gameObject.SetActive(false);
			_spriteBuildOk.gameObject.SetActive(true);
		}
		
		_buttonDefaultNext.gameObject.SetActive(false);

		_goQuest0.SetActive(false);
		_goWithBuilding.SetActive(false);
		_goWithMenuBtn.SetActive(false);
		_goWithUnitBtn.SetActive(false);
		_goWithSelectBuildingBtn.SetActive(true);
		_goDefault.SetActive(true);
		_goShieldTimeInfoFrame.SetActive(false);

		_strPrev = strMsg;
	}

	public void SetLabelType6( string strMsg, bool isEnableSkip )
	{
		_labelDefault.text = strMsg;

		if (!_strPrev.Equals(strMsg))
		{
			SetTweenAlpha(_labelDefault.gameObject, _animationDefault, 0f, 0.8f, UITweener.Style.Once, 0.5f, null);
		}
		
		// With isEnableSkip false the button is hidden, so OnClickNext cannot be reached from it.
		_buttonDefaultNext.gameObject.SetActive( isEnableSkip );

		_goQuest0.SetActive(false);
		_goWithBuilding.SetActive(false);
		_goWithMenuBtn.SetActive(false);
		_goWithUnitBtn.SetActive(false);
		_goWithSelectBuildingBtn.SetActive(false);
		_goDefault.SetActive(true);
		_goShieldTimeInfoFrame.SetActive(false);

		_strPrev = strMsg;
	}

	public void SetLabelType7( string strMsg, bool isEnableSkip )
	{
		// isEnableSkip shows or hides the frame's own Btn_Next.
		_labelShieldTimeInfoFrame.text = strMsg;

		if (!_strPrev.Equals(strMsg))
		{
			// Uses the Default label's curve and shares _strPrev with the Default label, so
			// switching from SetLabelType6 to this type with identical text skips the fade.
			SetTweenAlpha(_labelShieldTimeInfoFrame.gameObject, _animationDefault, 0f, 0.8f, UITweener.Style.Once, 0.5f, null);
		}
		
		_buttonShieldTimeInfoFrame.gameObject.SetActive( isEnableSkip );

		_goQuest0.SetActive(false);
		_goWithBuilding.SetActive(false);
		_goWithMenuBtn.SetActive(false);
		_goWithUnitBtn.SetActive(false);
		_goWithSelectBuildingBtn.SetActive(false);
		
		// Unlike types 2 to 6, the Default group is hidden here, and the frame shows its own label
		// and button.
		_goDefault.SetActive(false);
		
		_goShieldTimeInfoFrame.SetActive(true);

		_strPrev = strMsg;
	}

	/// <summary>
	/// Hides all seven groups without touching labels, tweens or _strPrev, so a later call with the
	/// previous text will not fade again.
	/// </summary>
	public void SetLabelHide()
	{
		_goQuest0.SetActive(false);
		_goWithBuilding.SetActive(false);
		_goWithMenuBtn.SetActive(false);
		_goWithUnitBtn.SetActive(false);
		_goWithSelectBuildingBtn.SetActive(false);
		_goDefault.SetActive(false);
		_goShieldTimeInfoFrame.SetActive(false);
	}

	/// <summary>
	/// Only the arguments a type uses are read: strMsg2 only for TYPE_QUEST_0, kind for the four
	/// WITH types, and isEnableSkip for the last two.
	/// </summary>
	public void SetLabel(eQuestLabelType type, string strMsg1, string strMsg2, int kind, bool isEnableSkip)
	{
		if (type == eQuestLabelType.TYPE_QUEST_0)
		{
			SetLabelType1(strMsg1, strMsg2);
		}
		else if (type == eQuestLabelType.TYPE_WITH_BUILDING)
		{
			SetLabelType2(strMsg1, kind);
		}
		else if (type == eQuestLabelType.TYPE_WITH_UNIT)
		{
			SetLabelType3(strMsg1, kind);
		}
		else if (type == eQuestLabelType.TYPE_WITH_MENU)
		{
			SetLabelType4(strMsg1, kind);
		}
		else if (type == eQuestLabelType.TYPE_WITH_SELECT_BUILDING)
		{
			SetLabelType5(strMsg1, kind);
		}
		else if (type == eQuestLabelType.TYPE_DEFAULT)
		{
			SetLabelType6(strMsg1, isEnableSkip );
		}
		else if( type == eQuestLabelType.TYPE_SHILD_TIME_INFO_FRAME )
		{
			SetLabelType7(strMsg1, isEnableSkip );
		}
		else
			SetLabelHide();
	}

	/// <summary>
	/// Bound to both Next buttons; a callback set in EventClickFunc takes priority over the default
	/// tutorial step.
	/// </summary>
	void OnClickNext()
	{
		if (null == EventClickFunc)
		{
			NrTSingleton<QuestManager>.Instance.TutorialInfo.DoTutorial(string.Empty);
		}
		else
		{
			EventClickFunc();
			// Cleared after use, so the next click falls back to DoTutorial unless a new callback
			// is assigned. A callback that sets EventClickFunc again is overwritten by this line.
			EventClickFunc = null;
		}
	}
}
