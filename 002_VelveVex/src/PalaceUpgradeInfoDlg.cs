/*
 * Builds and runs the palace upgrade panel. SetControl binds the title, the level label, up to
 * eight reward icons and the reward button. SetData then fills them from the upgrade table row for
 * either the current or the next palace level, hides everything and starts a chain of animations:
 * the title tween's finish starts the level tween, and the level tween's finish slides the icons
 * upward and sets _isShowInfoData. Update then reveals one icon slot every 100 ms and, after the
 * last slot, pulses the reward button. Clicking that button closes the panel, and Close unloads
 * the building portrait files recorded during SetData.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ValtaNix;

public class PalaceUpgradeInfoDlg : UIForm
{
	#region UI 변수
	private UILabel _labelTitle = null;
	private UILabel _labelLevel = null;

	private UIButton _buttonRewardGet = null;
	private UILabel _labelCost = null;
	private UILabel _labelRewardGet = null;

	/// <summary>
	/// Keyed by icon slot 1 to MAX_CONTENTS, matching the scene objects Icon1..Icon8 and the slot
	/// keys of the upgrade table's innerData.
	/// </summary>
	private Dictionary<int, IconData> _iconData = new Dictionary<int, IconData>();
	/// <summary>
	/// Controls and state bound for one icon slot in SetControlIconData and filled per level in
	/// SetData.
	/// </summary>
	private class IconData
	{
		public GameObject _goIcon = null;
		public UIButtonEx _buttonInfo = null;			// 정보 버튼
		public UITexture building_portrait = null;
		public UISprite unit_portrait = null;
		public UISprite _spriteNewIcon = null;
		public Transform _transAvailable = null;
		public UILabel _labelIncreaseBuildNum = null;

		/// <summary>
		/// Set by SetData when the table row has data for this slot, and read by Update to decide
		/// whether the slot is switched on during the reveal.
		/// </summary>
		public bool _isShow = false;// 출력 여부

		/// <summary>
		/// Rest position captured at bind time, which PlayAnimationInfoData uses as the end point
		/// of each icon's slide.
		/// </summary>
		public Vector3 _localPosition = Vector3.zero;
	}

	#endregion

	#region 애니메이션
	private const string UI_NAME	= "PalaceUpgradeInfo_New3";
	private const int MAX_CONTENTS = 8;
	private const float DURATION = 0.3f;

	/// <summary>
	/// True shows the level just reached (current palace level) and sends the reward click to the
	/// worker reward path; false previews the next level.
	/// </summary>
	private bool _isLevelUp = false;
	/// <summary>
	/// Taken from the last bound icon that already carries a TweenPosition with a curve, and reused
	/// for every icon slide.
	/// </summary>
	private AnimationCurve _infoDataAnimCurve = null;		// 공용 애니메이션 커브

	private bool _isShowInfoData = false;					// 오브젝트 생성 애니메이션 처리 중인가?
	/// <summary>
	/// Starts at 1 from SetData; Update advances it once per 100 ms step, and the reveal ends at
	/// the first index with no dictionary entry (9 when all eight slots are bound).
	/// </summary>
	private int _infoDataAnimIndex = 1;						// 아이템 출력 인덱스 1 ~ 8
	/// <summary>
	/// Time of the last reveal step, reset when the slide animation starts so the first icon
	/// appears about 100 ms later.
	/// </summary>
	private DateTime _lastUpdateTime = DateTime.Now;
	#endregion

	public PalaceUpgradeInfoDlg()	{}

	public override void BindUIControls()
	{

	}

	public override void BindUIEvents()
	{

	}

	public override void Init()
	{
	}

	// 궁전 타이틀
	private void SetControlPalaceTitle()
	{
		if (null == UIObject)		return;
		BindControl<UILabel>(UIObject.transform, ref _labelTitle, "Label_title");
	}
	// 궁전 레벨
	private void SetControlPalaceLevel()
	{
		if (null == UIObject)		return;
		BindControl<UILabel>(UIObject.transform, ref _labelLevel, "Label_level");
	}

	// 아이콘 정보
	private void SetControlIconData()
	{
		if (null == UIObject)		return;
		// Icons are looked up only as direct children along PrintIcon/Grid/IconN, and binding
		// stops quietly if either container is absent.
		Transform transPrintIcon = NkUtil.GetChildNoRecursive(UIObject.transform, "PrintIcon");
		if (null == transPrintIcon)	return;

		Transform transIcon = NkUtil.GetChildNoRecursive(transPrintIcon, "Grid");
		if (null == transIcon)		return;

		// Click handling is routed by method name to a MonoBehaviour on the scene object named
		// UIEventUnitInfo.
		GameObject go = GameObject.Find("UIEventUnitInfo");
		MonoBehaviour eventHandler = go.GetComponent<MonoBehaviour>();
		for (int eState = 1; eState <= MAX_CONTENTS; ++eState)
		{			
			// Slots bound earlier are skipped, so calling SetControl again does not add a second
			// click handler to the same button.
			if (_iconData.ContainsKey(eState))				continue;
			string strIconName = string.Format("Icon{0}", eState);
			Transform transEachIcon = NkUtil.GetChildNoRecursive(transIcon, strIconName);
			if (null == transEachIcon)	continue;

			IconData icon = new IconData();

			icon._goIcon = transEachIcon.gameObject;
			icon._localPosition = transEachIcon.localPosition;
			BindControl<UIButtonEx>(transEachIcon, ref icon._buttonInfo, "Button_Info");

			BindControl<UITexture>(transEachIcon, ref icon.building_portrait, "Sprite (Body_palace_01)");
			BindControl<UISprite>(transEachIcon, ref icon.unit_portrait, "Sprite (Body_palace_01)");
			BindControl<UISprite>(transEachIcon, ref icon._spriteNewIcon, "Sprite (Icon_new)");

			icon._transAvailable = NkUtil.GetChildNoRecursive(transEachIcon, "Available");
			if (null != icon._transAvailable)
			{
				// The label is bound only when the Available child exists; otherwise
				// _labelIncreaseBuildNum stays null and SetData's null checks skip it.
				BindControl<UILabel>(icon._transAvailable, ref icon._labelIncreaseBuildNum, "Labe");
			}

			
			TweenPosition tweenObject = transEachIcon.gameObject.GetComponent<TweenPosition>();
			if (null != tweenObject)
			{
				AnimationCurve animCurve = tweenObject.animationCurve;
				if (null != animCurve)
				{
					_infoDataAnimCurve = animCurve;
				}
			}
			// NGUI EventDelegate calls OnClickUnitInfo on the handler by name when the info button
			// is clicked, and the button's data value is set later by SetData.
			icon._buttonInfo.onClick.Add(new EventDelegate(eventHandler, "OnClickUnitInfo"));


			_iconData.Add(eState, icon);
		}
	}

	// 보상 기능
	private void SetControlReward()
	{
		if (null == UIObject)		return;
		BindControl<UIButton>(UIObject.transform, ref _buttonRewardGet, "Button_RewardGet");
		BindControl<UILabel>(_buttonRewardGet.transform, ref _labelCost, "Label_Cost");
		BindControl<UILabel>(_buttonRewardGet.transform, ref _labelRewardGet, "Label");

		// The reward click goes to OnClickRewardGet on the handler found on UIEventPalaceUpgrade,
		// by the same name-based routing as the icon buttons.
		GameObject go = GameObject.Find("UIEventPalaceUpgrade");
		MonoBehaviour eventHandler = go.GetComponent<MonoBehaviour>();
		_buttonRewardGet.onClick.Add(new EventDelegate(eventHandler, "OnClickRewardGet"));
	}

	/// <summary>
	/// Binding order matters only in that the reward labels are children of the reward button, so
	/// SetControlReward binds the button before looking them up.
	/// </summary>
	public override void SetControl()
	{
		SetControlPalaceTitle();
		SetControlPalaceLevel();
		SetControlIconData();
		SetControlReward();
	}

	public override void Update ()
	{
		if (false == _isShowInfoData)	return;

		// 100ms 텀을 두고 출력
		long ticksCurr	= DateTime.Now.Ticks/10000;
		// Dividing by 10000 turns 100 ns ticks into milliseconds; for example, a last step at 5000
		// ms makes Update return until the clock reaches 5100 ms.
		long ticksPrev	= _lastUpdateTime.Ticks/10000;
		if (ticksCurr < (ticksPrev+100))	return;

		// Past the last bound slot the reveal stops and the reward button animation begins, which
		// is the only place that button becomes visible again.
		if (false == _iconData.ContainsKey(_infoDataAnimIndex))
		{
			_isShowInfoData = false;	// 종료 체크
			PlayAnimationRewardButton();
			return;
		}

		// Slots with no data for this level still use up a 100 ms step but stay hidden.
		if (_iconData[_infoDataAnimIndex]._isShow)
		{
			_iconData[_infoDataAnimIndex]._goIcon.SetActive(true);
		}
		++_infoDataAnimIndex;

		_lastUpdateTime = DateTime.Now;
	}

	public override void Open()
	{
		base.Open();

		// Audio
		AudioManager.Instance.PlaySFX	( MainCameraController.FollowTarget,
			"ETC/castle_levelup_ui", true, AudioManager.ePlayType.OVERLAP );
	}

	public override void Close()
	{
		base.Close();

		// Releases the portrait textures loaded by load_portrait_png during SetData.
		free_potrait_png();
	}

	public override void Hide()
	{
		base.Hide();
	}

	public override void Show()
	{
		base.Show();
	}

	public void SetData(bool isLevelUp)
	{
		_isLevelUp = isLevelUp;
		// Resets the reveal so that a later Update does not continue from an earlier run's index.
		_infoDataAnimIndex = 1;
		_isShowInfoData = false;

		int nPalaceLevel = NrTSingleton<CTerritory>.Instance.GetPalaceLevel();	// 궁전 레벨 정보 갱신
		// With palace level 4, a level-up shows row 4 (just reached) while a preview shows row 5
		// (the next upgrade).
		int nTableData = _isLevelUp ? nPalaceLevel : nPalaceLevel+1;

		// Level
		if (null != _labelLevel)
		{
			string strUpgrade	= ValtaNix.NTextManager.Instance.GetText("System", "94", string.Empty);
			string strOutput	= string.Empty;
			NrTSingleton<CTextParser>.Instance.ReplaceParam(ref strOutput, strUpgrade, "param", nTableData);
			_labelLevel.text = strOutput;
		}

		// With no table row the method returns after the level text, leaving cost, button text and
		// the animation chain untouched.
		NrPalaceUpgradeData palaceUpgradeData = NrTSingleton<TablePalaceUpgradeInfo>.Instance.Get(nTableData);
		if (null == palaceUpgradeData)				return;
		for (int eState = 1; eState <= MAX_CONTENTS; ++eState)
		{
			if (!_iconData.ContainsKey(eState))	            continue;
			if (palaceUpgradeData.innerData.ContainsKey(eState))
			{
				_iconData[eState]._isShow = true;
				if (null != _iconData[eState]._goIcon)
				{
					_iconData[eState]._goIcon.gameObject.SetActive(true);
				}
				if (null != _iconData[eState]._buttonInfo)
				{
					_iconData[eState]._buttonInfo.gameObject.SetActive(true);
					{
						// When both kinds are set, SystemKind is assigned second and overwrites
						// BuildingUnitKind as the button data.
						if (0 <= palaceUpgradeData.innerData[eState].BuildingUnitKind)
							_iconData[eState]._buttonInfo.data = palaceUpgradeData.innerData[eState].BuildingUnitKind;
                        if (!string.IsNullOrEmpty(palaceUpgradeData.innerData[eState].SystemKind))
							_iconData[eState]._buttonInfo.data = palaceUpgradeData.innerData[eState].SystemKind;
					}
				}
				// A slot shows a portrait only when it names a unit or building kind (0 or more)
				// or a non-empty SystemKind; otherwise both portrait objects are hidden.
				if (0 <= palaceUpgradeData.innerData[eState].BuildingUnitKind || !string.IsNullOrEmpty(palaceUpgradeData.innerData[eState].SystemKind))
				{
					bool IsBuildingOrUnit = false;
					string strFileName = string.Empty;
					// A SystemKind entry uses the texture path; only EXPAND gets a file name here,
					// and other values leave strFileName empty.
					if (!string.IsNullOrEmpty(palaceUpgradeData.innerData[eState].SystemKind))
					{
						IsBuildingOrUnit = true;

						if (palaceUpgradeData.innerData[eState].SystemKind == "EXPAND")
							strFileName = "icon_expand.png";
					}
					else
					{
						BaseTable.NrUnitInfo unitInfo = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(palaceUpgradeData.innerData[eState].BuildingUnitKind, BaseTable.NrUnitInfoType.NONE);
						// Unit info type 3 is drawn as a building texture; every other type is
						// drawn as a sprite from the attack atlas.
						IsBuildingOrUnit = (3 == unitInfo.Type);
						if (IsBuildingOrUnit)
						{
							int buildingType = 1;	// 기본 
							BaseTable.NrBuildingInfo buildingInfo = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.Get(palaceUpgradeData.innerData[eState].BuildingUnitKind, buildingType, BaseTable.NrBuildingInfoType.NONE);
							// IMG_NUM is padded to two digits, so IMG_NUM 3 gives a name ending in
							// "_03.png".
							strFileName = string.Format("body_{0}_{1:D2}.png", buildingInfo.Code, buildingInfo.IMG_NUM);
						}
						else
						{
							// The atlas is loaded and assigned per slot before the sprite name is
							// set, because the sprite name is looked up in this atlas.
							GameObject goAtlas = TsLoaderManager.Instance.Load_Object("ArtResources/UI/Atlas/NewImageAtlas_Attack", TsLoadRequest.LoadType.None);
							UIAtlas atlas = goAtlas.GetComponent<UIAtlas>();
							_iconData[eState].unit_portrait.atlas = atlas;
							strFileName = string.Format("Pot_{0}_attackMain", unitInfo.Code.ToLower());
						}
					}
					
					_iconData[eState].unit_portrait.gameObject.SetActive(true);
					_iconData[eState].building_portrait.gameObject.SetActive(true);
					// Exactly one of the two portraits is enabled: the texture when
					// IsBuildingOrUnit is true, the sprite when it is false.
					_iconData[eState].unit_portrait.enabled = (0 == ((IsBuildingOrUnit) ? 1 : 0));
					_iconData[eState].building_portrait.enabled = (1 == ((IsBuildingOrUnit) ? 1 : 0));
					if (IsBuildingOrUnit)
					{
						// Loading goes through load_portrait_png so the file name is recorded and
						// unloaded again on Close.
						_iconData[eState].building_portrait.mainTexture = load_portrait_png(strFileName);
					}
					else
					{
						_iconData[eState].unit_portrait.spriteName = strFileName;
					}
				}
				else
				{
					_iconData[eState].unit_portrait.gameObject.SetActive(false);
					_iconData[eState].building_portrait.gameObject.SetActive(false);
				}		
				if (null != _iconData[eState]._spriteNewIcon)
				{
					Boolean isShow = palaceUpgradeData.innerData[eState].NewEffect;
					_iconData[eState]._spriteNewIcon.gameObject.SetActive(isShow);
				}				
			}
			else
			{
				// Slots absent from the row have every child turned off, so nothing from an
				// earlier level's data stays visible.
				_iconData[eState]._isShow = false;
				if (null != _iconData[eState]._goIcon)
				{
					_iconData[eState]._goIcon.gameObject.SetActive(false);
				}
				if (null != _iconData[eState]._buttonInfo)
				{
					_iconData[eState]._buttonInfo.gameObject.SetActive(false);
				}
				if (null != _iconData[eState].building_portrait)
				{
					_iconData[eState].building_portrait.gameObject.SetActive(false);
				}
				if (null != _iconData[eState].unit_portrait)
				{
					_iconData[eState].unit_portrait.gameObject.SetActive(false);
				}
				if (null != _iconData[eState]._spriteNewIcon)
				{
					_iconData[eState]._spriteNewIcon.gameObject.SetActive(false);
				}
				if (null != _iconData[eState]._labelIncreaseBuildNum)
				{
					_iconData[eState]._labelIncreaseBuildNum.gameObject.SetActive(false);
				}
				if (null != _iconData[eState]._transAvailable)
				{
					_iconData[eState]._transAvailable.gameObject.SetActive(false);
				}
			}
		}

		// 가격 표시
		_labelCost.text = string.Format("{0:N0}[-]", palaceUpgradeData.rewardCash);

		string stbMsg = string.Empty;
		// The button text differs by mode: level-up shows the text whose comment reads "click the
		// screen", while preview shows a different interface text.
		if (_isLevelUp)	stbMsg = ValtaNix.NTextManager.Instance.GetText("Interface", 2858); // 화면을 클릭하세요
		else			stbMsg = ValtaNix.NTextManager.Instance.GetText("Interface", 1862);
		_labelRewardGet.text = stbMsg;

		// Everything is hidden before the chain starts so each element appears only when its own
		// animation step turns it on.
		_labelTitle.gameObject.SetActive(false);
		_labelLevel.gameObject.SetActive(false);
		for (int eState = 1; eState <= MAX_CONTENTS; ++eState)
		{
			if (!_iconData[eState]._isShow)		continue;
			_iconData[eState]._goIcon.SetActive(false);
		}
		_buttonRewardGet.gameObject.SetActive(false);

		// The remaining steps run from tween finish callbacks and Update, not from this method.
		PlayAnimationTitle();
	}

	#region 애니메이션 처리 구간
	/// <summary>
	/// Shows the title and scales it from 2x down to 1x over DURATION; its finish starts
	/// PlayAnimationLevel.
	/// </summary>
	private void PlayAnimationTitle()
	{
		_labelTitle.gameObject.SetActive(true);

		AnimationCurve animCurve = null;
		TweenScale animTween = _labelTitle.gameObject.GetComponent<TweenScale>();
		if (null != animTween)
		{
			animCurve = animTween.animationCurve;
			// The old tween is destroyed immediately and replaced so the animation restarts from
			// its from value, keeping only the curve set up on the prefab.
			UnityEngine.Object.DestroyImmediate(animTween);
		}

		animTween = _labelTitle.gameObject.AddComponent<TweenScale>();
		if (null != animTween)
		{
			animTween.from.x = 2.0f;
			animTween.from.y = 2.0f;
			animTween.from.z = 2.0f;
			animTween.to.x = 1.0f;
			animTween.to.y = 1.0f;
			animTween.to.z = 1.0f;
			animTween.style = UITweener.Style.Once;
			animTween.animationCurve = animCurve;
			animTween.duration = DURATION;
			// Ignoring time scale keeps the panel animating even when game time is slowed or
			// paused.
			animTween.ignoreTimeScale = true;
			// The last argument registers the callback as one-shot, so it fires once per tween and
			// chained calls do not pile up.
			EventDelegate.Add(animTween.onFinished, new EventDelegate.Callback(PlayAnimationLevel), true);
		}		
	}

	/// <summary>
	/// Same scale-in as the title, applied to the level label; its finish starts the icon slide and
	/// the timed reveal.
	/// </summary>
	private void PlayAnimationLevel()
	{
		_labelLevel.gameObject.SetActive(true);

		AnimationCurve animCurve = null;
		TweenScale animTween = _labelLevel.gameObject.GetComponent<TweenScale>();
		if (null != animTween)
		{
			animCurve = animTween.animationCurve;
			UnityEngine.Object.DestroyImmediate(animTween);
		}

		animTween = _labelLevel.gameObject.AddComponent<TweenScale>();
		if (null != animTween)
		{
			animTween.from.x = 2.0f;
			animTween.from.y = 2.0f;
			animTween.from.z = 2.0f;
			animTween.to.x = 1.0f;
			animTween.to.y = 1.0f;
			animTween.to.z = 1.0f;
			animTween.style = UITweener.Style.Once;
			animTween.animationCurve = animCurve;
			animTween.duration = DURATION;
			animTween.ignoreTimeScale = true;
			EventDelegate.Add(animTween.onFinished, new EventDelegate.Callback(PlayAnimationInfoData), true);
		}
	}

	private void PlayAnimationInfoData()
	{
		// 처리할 데이터가 없을 경우 끝냄
		if (0 >= _iconData.Count)			return;
	
		// Turning this on hands control to Update, which reveals one slot per 100 ms starting from
		// _infoDataAnimIndex.
		_isShowInfoData		= true;
		_lastUpdateTime		= DateTime.Now;

		for (int eState = 1; eState <= MAX_CONTENTS; ++eState)
		{
			// 각 항목당 위로 이동 애니메이션 재생
			GameObject goIcon = _iconData[eState]._goIcon;
			// The icon is moved to the start point before the tween is added so it does not flash
			// at its rest position first.
			Vector3 localPosition = goIcon.transform.localPosition;
			localPosition.y = -135.0f;
			goIcon.transform.localPosition = localPosition;

			TweenPosition animTween = goIcon.GetComponent<TweenPosition>();
			if (null != animTween)
			{
				UnityEngine.Object.DestroyImmediate(animTween);
			}
			// Each icon slides from y = -135 up to its bound rest position over DURATION with the
			// shared curve.
			animTween = goIcon.AddComponent<TweenPosition>();
			if (null != animTween)
			{
				Vector3 posOrigin	= _iconData[eState]._localPosition;
				Vector3 posFrom		= posOrigin;
				posFrom.y			= -135.0f;	// 하단 위치에서 출발

				animTween.from		= posFrom;
				animTween.to		= posOrigin;
				animTween.style		= UITweener.Style.Once;
				animTween.animationCurve = _infoDataAnimCurve;
				animTween.duration = DURATION;
				animTween.ignoreTimeScale = true;
			}	
		}
	}

	/// <summary>
	/// Shows the reward button and sets it pulsing between 1.0x and 1.1x scale.
	/// </summary>
	private void PlayAnimationRewardButton()
	{
		_isShowInfoData = false;
		_buttonRewardGet.gameObject.SetActive(true);

		TweenScale animTween = _buttonRewardGet.gameObject.GetComponent<TweenScale>();
		if (null != animTween)
		{
			UnityEngine.Object.DestroyImmediate(animTween);
		}
		animTween = _buttonRewardGet.gameObject.AddComponent<TweenScale>();
		if (null != animTween)
		{
			animTween.from.x = 1.0f;
			animTween.from.y = 1.0f;
			animTween.from.z = 1.0f;
			animTween.to.x = 1.1f;
			animTween.to.y = 1.1f;
			animTween.to.z = 1.1f;
			// PingPong keeps the tween running back and forth every 0.5 s until the object is
			// disabled or the tween removed, and no finish callback is registered.
			animTween.style = UITweener.Style.PingPong;
			animTween.duration = 0.5f;
			animTween.ignoreTimeScale = true;
		}
	}
	#endregion

	public void OnClickIcon(GameObject sender)
	{
	}

	public void OnClickRewardGet(GameObject sender)
	{
		// The panel is closed before the follow-up action, so the follow-up runs with this dialog
		// already gone.
		UIFormManager.Instance.CloseUIForm<PalaceUpgradeInfoDlg>();

		if (false == _isLevelUp)
		{
			NrTSingleton<CTerritory>.Instance.ReSelectBuilding();
		}
		else
		{
			// The row is read again for the current palace level, which in level-up mode is the
			// same row SetData showed.
			NrPalaceUpgradeData palaceUpgradeData = NrTSingleton<TablePalaceUpgradeInfo>.Instance.Get(NrTSingleton<CTerritory>.Instance.GetPalaceLevel());
			if (null != palaceUpgradeData)
			{
				// The worker reward dialog opens only when this level's worker reward is above
				// zero.
				if (0 < palaceUpgradeData.i32Reward_Worker)
				{
					// 일꾼 000명 추가 Dialog
					UIFormManager.Instance.OpenUIForm<SpecialPanel_WorkerDlg>(SpecialPanel_WorkerDlg.FORM_NAME,
						TsLoadRequest.LoadType.None,
						"UI Root (2D)");
				}
			}
		}
	}

	#region 사전 로딩 - Building_Portrait
	/// <summary>
	/// File names recorded by load_portrait_png, consumed and cleared by free_potrait_png.
	/// </summary>
	private List<string> loaded_portrait_png = new List<string>();
	private void free_potrait_png()
	{
		if (0 >= loaded_portrait_png.Count)	return;
		foreach (string strFile in loaded_portrait_png)
		{
			TsLoaderManager.Instance.Unload(strFile);
		}
		loaded_portrait_png.Clear();
	}

	/// <summary>
	/// Loads a portrait from artresources/ui/BodyPortraits; a failed load returns null and records
	/// nothing, while a loaded object is recorded even if it is not a Texture.
	/// </summary>
	private Texture load_portrait_png(string filename)
	{
		string strFile = string.Format("artresources/ui/BodyPortraits/{0}", filename);
		UnityEngine.Object textureLoaded = TsLoaderManager.Instance.Load_Resouce(strFile, TsLoadRequest.LoadType.None);
		if (null == textureLoaded)	return null;
		
		loaded_portrait_png.Add(filename);
		return textureLoaded as Texture;
	}
	#endregion
}
