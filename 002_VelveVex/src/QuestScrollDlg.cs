/*
 * Drives a quest dialogue window. SetControl must run before the other calls. It wires the
 * background, exit and skip buttons to methods on the UIEventQuest object's MonoBehaviour, and it
 * locates the name plates, the dialogue label and the left and right portrait areas. Callers then
 * set speaker names, portraits and talk text. Each portrait call swaps in a sprite atlas when one
 * loads and replaces that side's effect instance, so each side keeps at most one live effect.
 * SetTalk restarts the typewriter on the dialogue label and plays a sound. OnClick raises Click
 * only after the typewriter reports that its text has finished.
 */
using System.Text;
using UnityEngine;
using System;

public class QuestScrollDlg : UIForm
{
	const string UI_NAME = "QuestTalk_PrintUI_New3";

	// 이벤트 핸들러
	UIButtonEx      _buttonBg;

	// 버튼
	UIButtonEx      _buttonExit;

	UIButtonEx      _buttonSkip;

	//----
	GameObject      _goNameBlue;
	UILabel         _labelNameBlue;

	GameObject      _goNameRed;
	UILabel         _labelNameRed;

	// 출력 되는 텍스트들	
	UILabel         _labelDialogueNarration;

	// 왼쪽에 PC 영역
	GameObject    _goLeft;
	UISprite      _spriteLeft;
	/// <summary>
	/// Parent for the left effect instance; its local scale also sets that effect's scale.
	/// </summary>
	Transform     _transDummyForEffectLeft;
	/// <summary>
	/// Effect spawned by SetLeftChar or SetCharAll; each of those calls destroys it before spawning
	/// a new one.
	/// </summary>
	GameObject    _goEffectLeft;

	// 오른쪽에 PC 영역
	GameObject    _goRight;
	UISprite      _spriteRight;
	Transform     _transDummyForEffectRight;
	GameObject    _goEffectRight;

	/// <summary>
	/// Scratch builder shared by the portrait methods for atlas paths; each use clears it first, so
	/// no earlier path leaks into the next.
	/// </summary>
	StringBuilder _sbTemp = new StringBuilder();

	/// <summary>
	/// Raised by OnClick only once the dialogue text reports it has finished typing; if it is null,
	/// clicks go no further.
	/// </summary>
	public System.Action Click;

	//스킵, 넥스트 버튼이 눌러졌는지 ㅠㅠ
	public bool QuestTalkSkipButtonCheck = false;
	public bool QuestTalkNextButtonCheck = false;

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
		// The three button handlers are bound by method name to this MonoBehaviour, so
		// OnClickNext, OnClickQuestExit and OnClickQuestSkip must exist on the component
		// GetComponent returns.
		GameObject questManager = GameObject.Find("UIEventQuest");
		MonoBehaviour _questManager = questManager.GetComponent<MonoBehaviour>();

		BindControl(UIObject.transform, ref  _buttonBg, "Btn_Bg");
		BindControl(UIObject.transform, ref _buttonExit, "Button_Exit");


		BindControl(UIObject.transform, ref _buttonSkip, "Button_Skip");

		_buttonBg.onClick.Add(new EventDelegate(_questManager, "OnClickNext"));
		_buttonExit.onClick.Add(new EventDelegate(_questManager, "OnClickQuestExit"));
		// The exit button starts hidden, and nothing in this class shows it again.
		_buttonExit.gameObject.SetActive(false);			

		_buttonSkip.onClick.Add(new EventDelegate(_questManager, "OnClickQuestSkip"));

		//--------------------------------------------------------------------------------
		Transform transNameBlue = NkUtil.GetChildNoRecursive(UIObject.transform, "NameBlue");
		_goNameBlue = transNameBlue.gameObject;
		BindControl(transNameBlue, ref _labelNameBlue, "Label_NameBlue_36");

		Transform transNameRed = NkUtil.GetChildNoRecursive(UIObject.transform, "NameRed");
		_goNameRed = transNameRed.gameObject;
		BindControl(transNameRed, ref _labelNameRed, "Label_NameRed_36");

		Transform transQuestDirection = NkUtil.GetChildNoRecursive(UIObject.transform, "QuestDirection");

		Transform transDialogueNarration = NkUtil.GetChildNoRecursive(transQuestDirection, "Dialogue_NarrationLabel");
		BindControl(transDialogueNarration, ref _labelDialogueNarration, "Dialogue_Label");

		//--------------------------------------------------------------------------------
		Transform transLeft = NkUtil.GetChildNoRecursive(transQuestDirection, "Left");
		_goLeft = transLeft.gameObject;

		BindControl(transLeft, ref _spriteLeft, "Sprite (Npc_kangketo)");
		UITexture spriteLeft = _spriteLeft.gameObject.GetComponent<UITexture>();
		// A UITexture is added only when none exists, so calling SetControl again does not stack
		// components; the added one starts disabled, leaving the UISprite to draw.
		if ( null == spriteLeft )
		{
			spriteLeft = _spriteLeft.gameObject.AddComponent<UITexture>();
			spriteLeft.enabled = false;	// 처음엔 그릴려구 UISprite 쓰는데 이펙트 쓸려면 UITexture라서..
		}
		

		// The effect anchor is looked up under the portrait sprite itself, so effects follow the
		// sprite's transform.
		_transDummyForEffectLeft = NkUtil.GetChildNoRecursive(_spriteLeft.transform, "Sprite (Npc_kangketo)_eff");

		//--------------------------------------------------------------------------------
		Transform transRight = NkUtil.GetChildNoRecursive(transQuestDirection, "Right");
		_goRight = transRight.gameObject;
		
		BindControl(transRight, ref _spriteRight, "Sprite (Npc_kangketo)");
		UITexture spriteRight = _spriteRight.gameObject.GetComponent<UITexture>();
		if ( null == spriteRight )
		{
			spriteRight = _spriteRight.gameObject.AddComponent<UITexture>();
			spriteRight.enabled = false;	// 처음엔 그릴려구 UISprite 쓰는데 이펙트 쓸려면 UITexture라서..
		}
		

		_transDummyForEffectRight = NkUtil.GetChildNoRecursive(_spriteRight.transform, "Sprite (Npc_kangketo)_eff");
 	}

	public override void Update() { }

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

	public void SetTalk(string talk)
	{
		// strings.xls 에는 {\r\n}으로 줄바꿈을 표시하니 치환해줍니다.
		string converted = talk.Replace("{\\r\\n}", "\r\n");
		// Example: the text "Hi{\r\n}there" is written as two lines, "Hi" and "there".
		_labelDialogueNarration.text = converted;

		// SendMessage calls OnEnable on every script of the label's GameObject, so the typewriter
		// starts over for the new text without the object being toggled.
		CustomTypewriterEffect typeEffect = _labelDialogueNarration.GetComponent<CustomTypewriterEffect>();
		if (typeEffect != null)
			typeEffect.SendMessage("OnEnable");

		// The talk sound plays on every SetTalk call with the OVERLAP play type.
		AudioManager.Instance.PlayUI(this.gameObject, "ETC/UI_SFX_QUEST_TALK", AudioManager.ePlayType.OVERLAP);
	}

	/// <summary>
	/// Left speakers use the blue plate and right speakers the red one; each single-side setter
	/// hides the other plate, while SetNameAll shows both.
	/// </summary>
	public void SetLeftName(string name) { _labelNameBlue.text = name; _goNameBlue.SetActive(true);  _goNameRed.SetActive(false); }
	public void SetRightName(string name) { _labelNameRed.text = name; _goNameBlue.SetActive(false); _goNameRed.SetActive(true); }
	public void SetNameAll(string Leftname, string Rightname) { _labelNameBlue.text = Leftname; _labelNameRed.text = Rightname; _goNameBlue.SetActive(true); _goNameRed.SetActive(true); }

	public void SetLeftChar(string texture)
	{
		// The name is set before the atlas load, so if the load fails the sprite still takes the
		// new name on its current atlas.
		_spriteLeft.spriteName = texture;

		_sbTemp.Length = 0;
		_sbTemp.AppendFormat("ArtResources/UI/QuestPortrait_full/{0}", texture);
		GameObject goAtlas = TsLoaderManager.Instance.Load_Object( _sbTemp.ToString(), TsLoadRequest.LoadType.None );
		if(null != goAtlas)
		{
			UIAtlas atlas = goAtlas.GetComponent<UIAtlas>();
			if(null != atlas)
			{
				_spriteLeft.atlas = atlas;
				// The name is assigned again after the atlas changes, so it is resolved against
				// the new atlas.
				_spriteLeft.spriteName = texture;
			}
		}

		// Only one portrait side is visible after a single-side call.
		_goLeft.SetActive(true);
		_goRight.SetActive(false);

		if(null != _goEffectLeft)
		{
			// The previous effect is destroyed first, so repeated calls never leave more than one
			// effect on this side.
			Destroy(_goEffectLeft);
			_goEffectLeft = null;
		}

		// The effect prefab is named after the portrait; when no prefab loads, this side simply
		// has no effect.
		string prefabPathEffectLeft = string.Format("Prefabs/Effects/eff_ui_QuestTalk_{0}", texture);
		GameObject goPrefabEffectLeft = TsLoaderManager.Instance.Load_Object(prefabPathEffectLeft, TsLoadRequest.LoadType.None);
		if(null != goPrefabEffectLeft)
		{
			_goEffectLeft =  Instantiate(goPrefabEffectLeft) as GameObject;
			if(null != _goEffectLeft && null != _transDummyForEffectLeft)
			{
				_goEffectLeft.transform.parent = _transDummyForEffectLeft;
				_goEffectLeft.transform.localPosition = Vector3.zero;
				// Example: a dummy scale of (1,1,1) gives the effect a local scale of
				// (360,360,360).
				_goEffectLeft.transform.localScale = _transDummyForEffectLeft.localScale * 360;
			}
		}
	}

	/// <summary>
	/// Mirrors SetLeftChar for the right side, hiding the left portrait instead.
	/// </summary>
	public void SetRightChar(string texture)
	{
		_spriteRight.spriteName = texture;

		_sbTemp.Length = 0;
		_sbTemp.AppendFormat("ArtResources/UI/QuestPortrait_full/{0}", texture);
		GameObject goAtlas = TsLoaderManager.Instance.Load_Object( _sbTemp.ToString(), TsLoadRequest.LoadType.None );
		if(null != goAtlas)
		{
			UIAtlas atlas = goAtlas.GetComponent<UIAtlas>();
			if(null != atlas)
			{
				_spriteRight.atlas = atlas;
				_spriteRight.spriteName = texture;	
			}			
		}

		_goLeft.SetActive(false);
		_goRight.SetActive(true);

		if(null != _goEffectRight)
		{
			Destroy(_goEffectRight);
			_goEffectRight = null;
		}

		string prefabPathEffectRight = string.Format("Prefabs/Effects/eff_ui_QuestTalk_{0}", texture);
		GameObject goPrefabEffectRight = TsLoaderManager.Instance.Load_Object(prefabPathEffectRight, TsLoadRequest.LoadType.None);
		if(null != goPrefabEffectRight)
		{
			_goEffectRight =  Instantiate(goPrefabEffectRight) as GameObject;
			if(null != _goEffectRight && null != _transDummyForEffectRight)
			{
				_goEffectRight.transform.parent = _transDummyForEffectRight;
				_goEffectRight.transform.localPosition = Vector3.zero;
				_goEffectRight.transform.localScale = _transDummyForEffectRight.localScale * 360;
			}
		}
	}

	/// <summary>
	/// Same steps as the single-side setters, applied to both sides, leaving both portraits and
	/// both effects visible.
	/// </summary>
	public void SetCharAll(string LeftTexture, string RightTexture)
	{
		// Left
		_spriteLeft.spriteName = LeftTexture;

		_sbTemp.Length = 0;
		_sbTemp.AppendFormat("ArtResources/UI/QuestPortrait_full/{0}", LeftTexture);
		GameObject goAtlasLeft = TsLoaderManager.Instance.Load_Object( _sbTemp.ToString(), TsLoadRequest.LoadType.None );
		if(null != goAtlasLeft)
		{
			UIAtlas atlas = goAtlasLeft.GetComponent<UIAtlas>();
			if(null != atlas)
			{
				_spriteLeft.atlas = atlas;
				_spriteLeft.spriteName = LeftTexture;
			}			
		}

		// Right
		_spriteRight.spriteName = RightTexture;

		_sbTemp.Length = 0;
		_sbTemp.AppendFormat("ArtResources/UI/QuestPortrait_full/{0}", RightTexture);
		GameObject goAtlasRight = TsLoaderManager.Instance.Load_Object( _sbTemp.ToString(), TsLoadRequest.LoadType.None );
		if(null != goAtlasRight)
		{
			UIAtlas atlas = goAtlasRight.GetComponent<UIAtlas>();
			if(null != atlas)
			{
				_spriteRight.atlas = atlas;
				_spriteRight.spriteName = RightTexture;
			}			
		}

		// Left & Right
		_goLeft.SetActive(true);
		_goRight.SetActive(true);

		if(null != _goEffectLeft)
		{
			Destroy(_goEffectLeft);
			_goEffectLeft = null;
		}

		string prefabPathEffectLeft = string.Format("Prefabs/Effects/eff_ui_QuestTalk_{0}", LeftTexture);
		GameObject goPrefabEffectLeft = TsLoaderManager.Instance.Load_Object(prefabPathEffectLeft, TsLoadRequest.LoadType.None);
		if(null != goPrefabEffectLeft)
		{
			_goEffectLeft =  Instantiate(goPrefabEffectLeft) as GameObject;
			if(null != _goEffectLeft && null != _transDummyForEffectLeft)
			{
				_goEffectLeft.transform.parent = _transDummyForEffectLeft;
				_goEffectLeft.transform.localPosition = Vector3.zero;
				_goEffectLeft.transform.localScale = _transDummyForEffectLeft.localScale * 360;
			}
		}

		if(null != _goEffectRight)
		{
			Destroy(_goEffectRight);
			_goEffectRight = null;
		}

		// The left-named locals are reused here to load and place the right side's effect.
		prefabPathEffectLeft = string.Format("Prefabs/Effects/eff_ui_QuestTalk_{0}", RightTexture);
		goPrefabEffectLeft = TsLoaderManager.Instance.Load_Object(prefabPathEffectLeft, TsLoadRequest.LoadType.None);
		if(null != goPrefabEffectLeft)
		{
			_goEffectRight =  Instantiate(goPrefabEffectLeft) as GameObject;
			if(null != _goEffectRight && null != _transDummyForEffectRight)
			{
				_goEffectRight.transform.parent = _transDummyForEffectRight;
				_goEffectRight.transform.localPosition = Vector3.zero;
				_goEffectRight.transform.localScale = _transDummyForEffectRight.localScale * 360;
			}
		}
	}

	//스킵버튼 끄기...
	public void SetSkipButton()
	{
		// Hides the skip button; nothing in this class shows it again.
		_buttonSkip.gameObject.SetActive(false);
	}

	public void OnClick()
	{
		// A click during typing is only forwarded to the label, and Click fires on a later click
		// once typing has ended.
		if( IsLabelDirectionEnd() == false)
		{
			return;
		}

		if( Click != null )
		{
			Click();
		}
	}


	private bool IsLabelDirectionEnd()
	{
		// With no label or no typewriter there is nothing to wait for, so the click counts as
		// finished.
		if( _labelDialogueNarration == null)
			return true;

		CustomTypewriterEffect typeEffect = _labelDialogueNarration.GetComponent<CustomTypewriterEffect>();
		if (typeEffect == null)
			return true;

		// The click is forwarded to every script on the label before the end state is read, so the
		// same click can change that state.
		typeEffect.SendMessage("OnClick");

		return typeEffect.IsTypewriteDirectionEnd();
	}
}
