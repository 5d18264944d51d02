/*
 * Runs the palace-upgrade head-up button. Start hooks the OK child's click to a server request and
 * records the time. Every Update then waits until half a second has passed, and during the
 * tutorial it attaches a highlight effect and a sound to that child once.
 */
using PROTOCOL;
using PROTOCOL.GAME;
using PROTOCOL.GAME.ID;
using System;
using UnityEngine;

public class Btn_PalaceUpgrade : HeadUp
{
	/// <summary>
	/// Time Start ran. The tutorial effect is held back until 500 ms after this.
	/// </summary>
	private DateTime _lastUpdated;

	/// <summary>
	/// Set once the delay has passed, so the effect check succeeds only one time.
	/// </summary>
	private bool _isShowEffect;

	/// <summary>
	/// The OK child, which gets the click handler and later becomes the parent of the effect.
	/// </summary>
	private Transform _transButtonOk;

	private void Start()
	{
		// The child is looked up by name directly under this object. Without it, no click handler
		// is made and the method returns early.
		Transform transform = base.gameObject.transform.FindChild("Button_Ok");
		if (transform == null)
		{
			Debug.LogError("Button_Ok가없어요 ");
			return;
		}
		this.CreateEvent<UIButtonEx>(transform.gameObject, new EventDelegate.Callback(this.OnClickBuildingEffect));
		this._transButtonOk = transform;
		// Starts the 500 ms wait that ShowButtonEffectForTutorial measures.
		this._lastUpdated = DateTime.Now;
	}

	private void Update()
	{
		this.ShowButtonEffectForTutorial();
	}

	private void ShowButtonEffectForTutorial()
	{
		// After the single attempt this returns at once, so the timing check costs little per
		// frame.
		if (this._isShowEffect)
		{
			return;
		}
		// DateTime ticks are 100 ns units, so dividing by 10000 gives milliseconds. If Start ran
		// at 2,000 ms, this check passes from 2,500 ms onward.
		long ticks = DateTime.Now.Ticks / 10000L;
		long ticks2 = this._lastUpdated.Ticks / 10000L;
		if (ticks < ticks2 + 500L)
		{
			return;
		}
		// Set before the tutorial test, so if the tutorial is not active at this moment the effect
		// is never tried again.
		this._isShowEffect = true;
		if (NrTSingleton<QuestManager>.Instance.TutorialInfo.IsTutorial())
		{
			Vector3 localPosition = new Vector3(0f, -15f, 0f);
			Vector3 localEulerAngles = new Vector3(0f, 0f, 0f);
			Vector3 localScale = new Vector3(400f, 400f, 1f);
			string path = "Prefabs/Effects/eff_ui_buttonsquare_02";
			UnityEngine.Object @object = TsLoaderManager.Instance.Load_Object(path, TsLoadRequest.LoadType.None);
			if (@object != null)
			{
				GameObject gameObject = UnityEngine.Object.Instantiate(@object) as GameObject;
				if (null != gameObject)
				{
					// Moves the effect and all its children from the first named layer to the
					// second.
					NkUtil.SetAllChildLayer(gameObject, LayerMask.NameToLayer("D05_GUI"), LayerMask.NameToLayer("D02_UI3D"));
					// Parenting to the OK button makes the position, rotation and scale below
					// local to that button.
					gameObject.transform.parent = this._transButtonOk;
					gameObject.transform.localPosition = localPosition;
					gameObject.transform.localEulerAngles = localEulerAngles;
					gameObject.transform.localScale = localScale;
					gameObject.SetActive(true);
					AudioManager.Instance.PlaySFX(MainCameraController.FollowTarget, "ETC/UI_SFX_VITALIZATION", true, AudioManager.ePlayType.OVERLAP);
				}
			}
		}
	}

	public void OnClickBuildingEffect()
	{
		// Nothing is set on the request here, so it carries only the fact that the click happened.
		GS_PALACE_LEVELUP_CLICK_REQ gS_PALACE_LEVELUP_CLICK_REQ = new GS_PALACE_LEVELUP_CLICK_REQ();
		SendPacket.GetInstance().SendObject(ePACKET_ID.GS_PALACE_LEVELUP_CLICK_REQ, gS_PALACE_LEVELUP_CLICK_REQ);
		// The tutorial is moved on with an empty argument, right after the packet is sent.
		NrTSingleton<QuestManager>.Instance.TutorialInfo.DoTutorial(string.Empty);
	}
}
