/*
 * Shows the tutorial battle result. SetUI takes a UIInfo, closes the attack screen, decides win or
 * defeat from the destroy rate and fills the reward label. Open then adds the quest picture, the
 * tip text and a win or lose effect chosen from that result, so SetUI has to run before Open for
 * the effect and picture to match the battle. Closing destroys the effect, and the close button
 * also queues a move to the territory stage.
 */
using Teldetec.Framework.Stage;
using ValtaNix;
using System;
using UnityEngine;

public class BattleResultTutoDlg : UIForm
{
	public static string FORM_NAME = "BattleResultPanel_Tuto2";

	private UISprite _spriteVictory;

	private UISprite _spriteDefeat;

	private UILabel _labelJadeNum;

	private UILabel _labelTip;

	private UISprite _spriteImage;

	private UIButton _buttonClose;

	/// <summary>
	/// Kept by SetUI and read by Open for the quest image lookup. It stays null until SetUI gets a
	/// non-null info, and while it is null Open leaves the picture and tip unchanged.
	/// </summary>
	private BattleResultTutoDlg.UIInfo _uiInfo;

	private bool _isWin;

	/// <summary>
	/// The effect instance made by OpenEffectRender; Close destroys it.
	/// </summary>
	private GameObject m_OpenEffect;

	private DateTime lastUpdated;

	public class UIInfo
	{
		public int DestroyRate;

		public string QuestKind = string.Empty;

		public bool IsComplete;

		public int Cash;

		public int Star;
	}

	public override void BindUIControls()
	{
		this._spriteVictory = base.UIObject.transform.Find("CenterAnchor/Result/Sprite_Win").GetComponent<UISprite>();
		this._spriteDefeat = base.UIObject.transform.Find("CenterAnchor/Result/Sprite_Defeat").GetComponent<UISprite>();
		this._labelJadeNum = base.UIObject.transform.Find("CenterAnchor/Info/Reward/2-1RewardJade/Label_JadeNum").GetComponent<UILabel>();
		this._labelTip = base.UIObject.transform.Find("CenterAnchor/Info/Reward/2-2Image/Label_Tip").GetComponent<UILabel>();
		this._spriteImage = base.UIObject.transform.Find("CenterAnchor/Info/Reward/2-2Image/Sprite_Image").GetComponent<UISprite>();
		this._buttonClose = base.UIObject.transform.Find("CenterAnchor/Info/CloseButton/CloseButton").GetComponent<UIButton>();
	}

	public override void BindUIEvents()
	{
		UIForm.BindEvent(this._buttonClose, new EventDelegate.Callback(this.OnClickClose));
	}

	public override void Open()
	{
		base.Open();
		this.lastUpdated = DateTime.Now;
		this.OpenEffectRender();
		if (this._uiInfo != null)
		{
			NrQuestImage nrQuestImage = NrTSingleton<TableQuestImage>.Instance.Get(this._uiInfo.QuestKind);
			if (nrQuestImage != null)
			{
				this._spriteImage.spriteName = nrQuestImage.QuestImage;
				string text = NTextManager.Instance.GetText("Interface", nrQuestImage.QuestTextKey, string.Empty);
				this._labelTip.text = text;
			}
		}
	}

	public override void Update()
	{
		if (!base.UIObject.gameObject.activeInHierarchy)
		{
			return;
		}
		// DateTime ticks are 100 ns, so dividing by 10000 gives milliseconds. The timestamp is
		// renewed only once 200 ms have passed since the last renewal or since Open.
		long ticks = DateTime.Now.Ticks / 10000L;
		long ticks2 = this.lastUpdated.Ticks / 10000L;
		if (ticks < ticks2 + 200L)
		{
			return;
		}
		this.lastUpdated = DateTime.Now;
	}

	public override void Close()
	{
		base.Close();
		UnityEngine.Object.Destroy(this.m_OpenEffect);
	}

	public override void Hide()
	{
		base.Hide();
	}

	public override void Show()
	{
		base.Show();
	}

	public bool IsShow()
	{
		return !(null == base.UIObject) && base.UIObject.activeInHierarchy;
	}

	private void OnClickClose()
	{
		this.Close();
		StageSystem.ReserveMoveStage(new TerritoryStage());
	}

	public void SetUI(BattleResultTutoDlg.UIInfo uiInfo)
	{
		bool active = true;
		// The attack screen is closed even when uiInfo is null, before the early return.
		UIFormManager.Instance.CloseUIForm<AttackMainDlg>(string.Empty);
		if (uiInfo == null)
		{
			return;
		}
		this._uiInfo = uiInfo;
		// A DestroyRate of 100 or more counts as a win, so 100 wins and 99 loses; OpenEffectRender
		// reads this flag later.
		this._isWin = ((100 > uiInfo.DestroyRate) ? false : true);
		if (uiInfo.DestroyRate < 100)
		{
			AudioManager.Instance.PlayUI(MainCameraController.FollowTarget, this._isWin ? "ETC/UI_SFX_WIN" : "ETC/UI_SFX_LOSE", AudioManager.ePlayType.FORCE);
		}
		this._spriteVictory.gameObject.SetActive(active == this._isWin);
		this._spriteDefeat.gameObject.SetActive(!this._isWin);
		// N0 adds group separators and no decimals, so 12345 shows as 12,345 under an English
		// culture.
		this._labelJadeNum.text = string.Format("{0:N0}", uiInfo.Cash);
	}

	private void OpenEffectRender()
	{
		string text = "Prefabs/Effects/";
		// Without an earlier SetUI, _isWin is still false and the lose effect is loaded.
		if (this._isWin)
		{
			text += "eff_ui_victory";
		}
		else
		{
			text += "eff_ui_lose";
		}
		// The effect is placed at the world position of the victory sprite, whichever result is
		// shown, and is parented under the shared instant-object root.
		Vector3 position = this._spriteVictory.transform.position;
		GameObject root = InstantObjectManager.GetRoot();
		UnityEngine.Object original = TsLoaderManager.Instance.Load_Object(text, TsLoadRequest.LoadType.None);
		this.m_OpenEffect = (UnityEngine.Object.Instantiate(original) as GameObject);
		this.m_OpenEffect.transform.parent = root.transform;
		this.m_OpenEffect.transform.position = position;
		this.m_OpenEffect.SetActive(true);
	}
}
