/*
 * Runs a quest conversation panel with a left and a right speaker slot, a name and dialogue label
 * pair, and next and background buttons. SetControl must run before the other methods. It finds
 * the children under "QuestDirection", fills the per-side dictionaries and one UISide record per
 * slot, and wires both buttons to "OnClickQuestTalk" on a component of the "UIEventQuest" object.
 * Callers then use SetChar to load a portrait and effect for the speaking side and dim the other
 * side. SetTalk fills the text, and SetDialogue and SetEmotion toggle bubble objects. OnClick
 * passes a click to handlers registered with AddClickFunc only once the typewriter effect on the
 * dialogue label reports it has finished.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class QuestTalkDlg : UIForm
{
	public enum _QUEST_TALK_SIDE
	{
		LEFT,
		RIGHT,
		ALL
	}

	public enum _QUEST_TALK_DIALOGUE
	{
		DEFAULT,
		ANGRY,
		THINGKING,
		ALL
	}

	public enum _QUEST_TALK_EMOTION
	{
		NONE,
		ANGRY,
		SURPRISE,
		SWEAT,
		ALL
	}

	/// <summary>
	/// Holds the objects of one speaker slot: the root object, the face sprite, the anchor that
	/// spawned effects are parented to, and the currently spawned effect. The effect is destroyed
	/// here whenever it is replaced or the slot stops speaking. _side stays ALL until SetControl
	/// sets it to LEFT or RIGHT.
	/// </summary>
	private class UISide
	{
		public GameObject _go;

		public UISprite _spriteFace;

		public Transform _transDummyForEffect;

		public GameObject _goEffect;

		public QuestTalkDlg._QUEST_TALK_SIDE _side = QuestTalkDlg._QUEST_TALK_SIDE.ALL;
	}

	private const float SPEEK_SCALE = 1f;

	private const float LISTEN_SCALE = 0.8f;

	private UIButtonEx _buttonNext;

	private UIButton _buttonBg;

	private GameObject _goDialogueLabel;

	private UILabel _labelDialogue;

	private UILabel _labelName;

	/// <summary>
	/// Handlers invoked by OnClick, built up through AddClickFunc and RemoveClickFunc.
	/// </summary>
	private EventHandler _Click;

	public bool QuestTalkNextButtonCheck;

	/// <summary>
	/// Makes Open call InitChar only the first time the form is opened.
	/// </summary>
	private bool _isFirstInit;

	/// <summary>
	/// The outer key is the side and the inner key is the bubble style. SetControl adds only a
	/// DEFAULT entry for LEFT and for RIGHT, so SetDialogue ignores every other pair.
	/// </summary>
	private Dictionary<QuestTalkDlg._QUEST_TALK_SIDE, Dictionary<QuestTalkDlg._QUEST_TALK_DIALOGUE, GameObject>> _goDialogueList = new Dictionary<QuestTalkDlg._QUEST_TALK_SIDE, Dictionary<QuestTalkDlg._QUEST_TALK_DIALOGUE, GameObject>>();

	/// <summary>
	/// SetControl creates one inner dictionary per side. SetEmotion does nothing for any side and
	/// emotion pair that is not present here.
	/// </summary>
	private Dictionary<QuestTalkDlg._QUEST_TALK_SIDE, Dictionary<QuestTalkDlg._QUEST_TALK_EMOTION, GameObject>> _goEmotionList = new Dictionary<QuestTalkDlg._QUEST_TALK_SIDE, Dictionary<QuestTalkDlg._QUEST_TALK_EMOTION, GameObject>>();

	private Dictionary<QuestTalkDlg._QUEST_TALK_SIDE, QuestTalkDlg.UISide> _sideList = new Dictionary<QuestTalkDlg._QUEST_TALK_SIDE, QuestTalkDlg.UISide>();

	/// <summary>
	/// Reused by SetChar to build portrait paths, with its Length reset to 0 before each use.
	/// </summary>
	private StringBuilder _sbTemp = new StringBuilder();

	public static string UI_NAME = "QuestTalk_Dialogue_New5";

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
		// GameObject.Find returns null when no active object has this name, so the next line needs
		// "UIEventQuest" to be present in the scene.
		GameObject gameObject = GameObject.Find("UIEventQuest");
		MonoBehaviour scriptComponet = gameObject.GetComponent<MonoBehaviour>();
		UIForm.BindControl<UIButton>(base.UIObject.transform, ref this._buttonBg, "Btn_Bg", 0);
		// The delegate calls "OnClickQuestTalk" by name on the found component, not this form's
		// OnClick.
		this._buttonBg.onClick.Add(new EventDelegate(scriptComponet, "OnClickQuestTalk"));
		Transform childNoRecursive = NkUtil.GetChildNoRecursive(base.UIObject.transform, "QuestDirection");
		Transform childNoRecursive2 = NkUtil.GetChildNoRecursive(childNoRecursive, "Button_Next_Panel");
		UIForm.BindControl<UIButtonEx>(childNoRecursive2, ref this._buttonNext, "Button_Next", 0);
		this._buttonNext.onClick.Add(new EventDelegate(scriptComponet, "OnClickQuestTalk"));
		// The inner dictionaries must exist before the DEFAULT bubbles are added to them below.
		this._goDialogueList.Add(QuestTalkDlg._QUEST_TALK_SIDE.LEFT, new Dictionary<QuestTalkDlg._QUEST_TALK_DIALOGUE, GameObject>());
		this._goDialogueList.Add(QuestTalkDlg._QUEST_TALK_SIDE.RIGHT, new Dictionary<QuestTalkDlg._QUEST_TALK_DIALOGUE, GameObject>());
		Transform transform = null;
		transform = NkUtil.GetChildNoRecursive(childNoRecursive, "Dialogue_Angry_Left");
		transform = NkUtil.GetChildNoRecursive(childNoRecursive, "Dialogue_Default_Left");
		this._goDialogueList[QuestTalkDlg._QUEST_TALK_SIDE.LEFT].Add(QuestTalkDlg._QUEST_TALK_DIALOGUE.DEFAULT, transform.gameObject);
		transform = NkUtil.GetChildNoRecursive(childNoRecursive, "Dialogue_Thinking_Left");
		Transform transform2 = null;
		transform2 = NkUtil.GetChildNoRecursive(childNoRecursive, "Dialogue_Angry_Right");
		transform2 = NkUtil.GetChildNoRecursive(childNoRecursive, "Dialogue_Default_Right");
		this._goDialogueList[QuestTalkDlg._QUEST_TALK_SIDE.RIGHT].Add(QuestTalkDlg._QUEST_TALK_DIALOGUE.DEFAULT, transform2.gameObject);
		transform2 = NkUtil.GetChildNoRecursive(childNoRecursive, "Dialogue_Thinking_Right");
		this._goEmotionList.Add(QuestTalkDlg._QUEST_TALK_SIDE.LEFT, new Dictionary<QuestTalkDlg._QUEST_TALK_EMOTION, GameObject>());
		this._goEmotionList.Add(QuestTalkDlg._QUEST_TALK_SIDE.RIGHT, new Dictionary<QuestTalkDlg._QUEST_TALK_EMOTION, GameObject>());
		// SetTalk toggles this parent together with both labels.
		Transform transform3 = NkUtil.GetChildNoRecursive(childNoRecursive, "Dialogue_Label");
		this._goDialogueLabel = transform3.gameObject;
		UIForm.BindControl<UILabel>(transform3, ref this._labelDialogue, "Label_Dialogue", 0);
		UIForm.BindControl<UILabel>(transform3, ref this._labelName, "Label_Name", 0);
		QuestTalkDlg.UISide uISide = null;
		uISide = new QuestTalkDlg.UISide();
		uISide._side = QuestTalkDlg._QUEST_TALK_SIDE.LEFT;
		Transform childNoRecursive3 = NkUtil.GetChildNoRecursive(childNoRecursive, "Left");
		uISide._go = childNoRecursive3.gameObject;
		UIForm.BindControl<UISprite>(childNoRecursive3, ref uISide._spriteFace, "Sprite (Npc_kangketo)", 0);
		uISide._transDummyForEffect = NkUtil.GetChildNoRecursive(uISide._spriteFace.transform, "Sprite (Npc_kangketo)_eff");
		// An empty sprite name means no portrait shows until SetChar assigns one.
		uISide._spriteFace.spriteName = string.Empty;
		// Makes sure the face object carries a UITexture; a newly added one is disabled so it does
		// not render.
		UITexture uITexture = uISide._spriteFace.gameObject.GetComponent<UITexture>();
		if (null == uITexture)
		{
			uITexture = uISide._spriteFace.gameObject.AddComponent<UITexture>();
			uITexture.enabled = false;
		}
		this._sideList.Add(QuestTalkDlg._QUEST_TALK_SIDE.LEFT, uISide);
		// The right slot repeats the same steps under the "Right" child.
		uISide = new QuestTalkDlg.UISide();
		uISide._side = QuestTalkDlg._QUEST_TALK_SIDE.RIGHT;
		Transform childNoRecursive4 = NkUtil.GetChildNoRecursive(childNoRecursive, "Right");
		uISide._go = childNoRecursive4.gameObject;
		UIForm.BindControl<UISprite>(childNoRecursive4, ref uISide._spriteFace, "Sprite (Npc_kangketo)", 0);
		uISide._transDummyForEffect = NkUtil.GetChildNoRecursive(uISide._spriteFace.transform, "Sprite (Npc_kangketo)_eff");
		uISide._spriteFace.spriteName = string.Empty;
		UITexture uITexture2 = uISide._spriteFace.gameObject.GetComponent<UITexture>();
		if (null == uITexture2)
		{
			uITexture2 = uISide._spriteFace.gameObject.AddComponent<UITexture>();
			uITexture2.enabled = false;
		}
		this._sideList.Add(QuestTalkDlg._QUEST_TALK_SIDE.RIGHT, uISide);
	}

	public override void Update()
	{
	}

	public override void Open()
	{
		base.Open();
		if (!this._isFirstInit)
		{
			this.InitChar();
			this._isFirstInit = true;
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

	/// <summary>
	/// The talk text may contain the literal token "{\r\n}", written with backslashes, which
	/// becomes a real line break; for example, "Hi{\r\n}there" shows on two lines. Both colors are
	/// set again on every call. The quest-talk sound plays even when show is false.
	/// </summary>
	public void SetTalk(string name, string talk, bool show)
	{
		this._goDialogueLabel.SetActive(show);
		this._labelName.text = name;
		this._labelName.color = PublicMethod.HexToRGB("4bbcff");
		this._labelName.gameObject.SetActive(show);
		string text = talk.Replace("{\\r\\n}", "\r\n");
		this._labelDialogue.text = text;
		this._labelDialogue.color = PublicMethod.HexToRGB("fbf3eb");
		this._labelDialogue.gameObject.SetActive(show);
		AudioManager.Instance.PlayUI(base.gameObject, "ETC/UI_SFX_QUEST_TALK", AudioManager.ePlayType.OVERLAP);
	}

	/// <summary>
	/// Returns without effect when the side or style has no entry, or when the stored object has
	/// been destroyed.
	/// </summary>
	public void SetDialogue(QuestTalkDlg._QUEST_TALK_SIDE side, QuestTalkDlg._QUEST_TALK_DIALOGUE dialogue, bool show)
	{
		if (!this._goDialogueList.ContainsKey(side))
		{
			return;
		}
		if (!this._goDialogueList[side].ContainsKey(dialogue))
		{
			return;
		}
		GameObject gameObject = this._goDialogueList[side][dialogue];
		if (null == gameObject)
		{
			return;
		}
		gameObject.SetActive(show);
	}

	public void SetEmotion(QuestTalkDlg._QUEST_TALK_SIDE side, QuestTalkDlg._QUEST_TALK_EMOTION emotion, bool show)
	{
		if (!this._goEmotionList.ContainsKey(side))
		{
			return;
		}
		if (!this._goEmotionList[side].ContainsKey(emotion))
		{
			return;
		}
		GameObject gameObject = this._goEmotionList[side][emotion];
		if (null == gameObject)
		{
			return;
		}
		// An alpha tween on the emotion object, if present, is played forward before the object is
		// toggled.
		TweenAlpha component = gameObject.GetComponent<TweenAlpha>();
		if (null != component)
		{
			component.PlayForward();
		}
		gameObject.SetActive(show);
	}

	/// <summary>
	/// Walks both slots. The slot that matches side becomes the speaker and every other slot is
	/// dimmed and loses its effect.
	/// </summary>
	public void SetChar(QuestTalkDlg._QUEST_TALK_SIDE side, string texture)
	{
		foreach (QuestTalkDlg.UISide current in this._sideList.Values)
		{
			if (current != null)
			{
				if (side == current._side)
				{
					bool flag = false;
					// Compares the names before the new one is assigned, so the slide tween
					// restarts only when the portrait changes. Repeating the same speaker does not
					// slide again.
					flag = (current._spriteFace.spriteName != texture);
					current._spriteFace.spriteName = texture;
					this._sbTemp.Length = 0;
					// For texture "X" the path is "ArtResources/UI/QuestPortrait_full/X". The
					// sprite name is set again after the atlas is swapped.
					this._sbTemp.AppendFormat("ArtResources/UI/QuestPortrait_full/{0}", texture);
					GameObject gameObject = TsLoaderManager.Instance.Load_Object(this._sbTemp.ToString(), TsLoadRequest.LoadType.None);
					if (null != gameObject)
					{
						UIAtlas component = gameObject.GetComponent<UIAtlas>();
						if (component != null)
						{
							current._spriteFace.atlas = component;
							current._spriteFace.spriteName = texture;
						}
					}
					// Passing true plays the color tween in reverse for the speaker; the listener
					// gets it played forward below.
					this.SetCharControllerColor(current._spriteFace.gameObject, true);
					if (flag)
					{
						this.SetCharControllerSlide(current._spriteFace.gameObject);
					}
					current._go.SetActive(true);
					if (null != current._goEffect)
					{
						UnityEngine.Object.Destroy(current._goEffect);
						current._goEffect = null;
					}
					// The effect prefab is looked up by the same texture name. Its scale is the
					// anchor's localScale times 360, so an anchor at 0.01 gives 3.6.
					string text = string.Format("Prefabs/Effects/eff_ui_QuestTalk_{0}", texture);
					GameObject gameObject2 = TsLoaderManager.Instance.Load_Object(text, TsLoadRequest.LoadType.None);
					if (null != gameObject2)
					{
						current._goEffect = (UnityEngine.Object.Instantiate(gameObject2) as GameObject);
						if (null != current._goEffect && null != current._transDummyForEffect)
						{
							current._goEffect.transform.parent = current._transDummyForEffect;
							current._goEffect.transform.localPosition = Vector3.zero;
							current._goEffect.transform.localScale = current._transDummyForEffect.localScale * 360f;
						}
					}
				}
				else
				{
					// The listener's root object keeps whatever active state it had.
					this.SetCharControllerColor(current._spriteFace.gameObject, false);
					if (null != current._goEffect)
					{
						UnityEngine.Object.Destroy(current._goEffect);
						current._goEffect = null;
					}
				}
			}
		}
	}

	/// <summary>
	/// Clears only the sprite names and leaves atlases, effects and active states as they are.
	/// </summary>
	public void ResetChar()
	{
		foreach (QuestTalkDlg.UISide current in this._sideList.Values)
		{
			if (current != null)
			{
				current._spriteFace.spriteName = string.Empty;
			}
		}
	}

	public void SetSkipButton()
	{
	}

	public void ShowNextButton(bool show)
	{
		this._buttonNext.gameObject.SetActive(show);
	}

	public void ShowClickButton(bool show)
	{
		this._buttonBg.gameObject.SetActive(true);
	}

	public void RemoveClickFunc(EventHandler Func)
	{
		this._Click -= Func;
		this.ShowClickButton(false);
	}

	public void AddClickFunc(EventHandler Func)
	{
		this._Click += Func;
		this.ShowClickButton(true);
	}

	/// <summary>
	/// While the typewriter is still running, a click only advances the text and the handlers are
	/// not called.
	/// </summary>
	public void OnClick()
	{
		if (!this.IsLabelDirectionEnd())
		{
			return;
		}
		if (this._Click != null)
		{
			this._Click(this, null);
		}
	}

	private void SetCharControllerSlide(GameObject go)
	{
		TweenPosition component = go.GetComponent<TweenPosition>();
		if (null == component)
		{
			return;
		}
		// The tween is rewound before playing, so every speaker change slides in from the start.
		component.ResetToBeginning();
		component.PlayForward();
	}

	private void SetCharControllerColor(GameObject go, bool isreverse)
	{
		TweenColor component = go.GetComponent<TweenColor>();
		if (null == component)
		{
			return;
		}
		if (!isreverse)
		{
			component.PlayForward();
		}
		else
		{
			component.PlayReverse();
		}
	}

	/// <summary>
	/// Returns the slot's root transform, or null when the side has no slot.
	/// </summary>
	public Transform ShowCharController(QuestTalkDlg._QUEST_TALK_SIDE side, bool show)
	{
		if (!this._sideList.ContainsKey(side))
		{
			return null;
		}
		QuestTalkDlg.UISide uISide = this._sideList[side];
		if (uISide == null)
		{
			return null;
		}
		uISide._go.SetActive(show);
		return uISide._go.transform;
	}

	private void InitChar()
	{
		foreach (QuestTalkDlg.UISide current in this._sideList.Values)
		{
			if (current != null)
			{
				current._spriteFace.spriteName = string.Empty;
			}
		}
	}

	/// <summary>
	/// Returns true when there is no label or no typewriter component. Otherwise, SendMessage calls
	/// every method named OnClick on the label's scripts first, and then the typewriter is asked
	/// whether it has finished.
	/// </summary>
	private bool IsLabelDirectionEnd()
	{
		if (this._labelDialogue == null)
		{
			return true;
		}
		CustomTypewriterEffect component = this._labelDialogue.GetComponent<CustomTypewriterEffect>();
		if (component == null)
		{
			return true;
		}
		component.SendMessage("OnClick");
		return component.IsTypewriteDirectionEnd();
	}
}
