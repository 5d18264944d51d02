/*
 * Drives a build-placement confirm panel: Awake wires the direct child "Cancel_Button" and
 * "OK_Button" to the two click handlers and caches the OK button's "Possible" and "Impossible"
 * sprites. Callers use SetButton to show which sprite is active, and OnClickMakeOK acts only while
 * "Possible" is showing. Cancel releases the selected building and deletes the temporary one.
 * Update waits half a second after Awake, then checks once whether to attach a tutorial highlight
 * effect to the OK button.
 */
using UnityEngine;

public class Btn_BuildOK : HeadUp
{
	UIButtonEx _buttonCancel;

	GameObject _goSprPossible;
	GameObject _goSprImpossible;

	System.DateTime _lastUpdated;
	bool _isShowEffect;

	Transform _transButtonOk;

	void Awake()
	{
		Transform trans = NkUtil.GetChildNoRecursive(transform, "Cancel_Button");
		if (null != trans)
		{
			_buttonCancel = trans.GetComponent<UIButtonEx>();

			CreateEvent<UIButtonEx>(trans.gameObject, OnClickMakeCancel);
		}

		Transform transOK = NkUtil.GetChildNoRecursive(transform, "OK_Button");
		if (null != transOK)
		{
			_transButtonOk = transOK;
			CreateEvent<UIButtonEx>(transOK.gameObject, OnClickMakeOK);
		}

		Transform tf = NkUtil.GetChildNoRecursive(transOK, "Possible");
		if (null != tf)
		{
			_goSprPossible = tf.gameObject;
		}

		tf = NkUtil.GetChildNoRecursive(transOK, "Impossible");
		if (null != tf)
		{
			_goSprImpossible = tf.gameObject;
		}

		// Start of the half-second delay checked by ShowButtonEffectForTutorial.
		_lastUpdated = System.DateTime.Now;
	}

	void Update()
	{
		ShowButtonEffectForTutorial();
	}

	void ShowButtonEffectForTutorial()
	{
		if (_isShowEffect)
		{
			return;
		}

		// Ticks are 100 ns, so dividing by 10000 gives milliseconds; with Awake at 1000 ms, the
		// effect check first passes at 1500 ms.
		long current = System.DateTime.Now.Ticks / 10000;
		long elapsed = _lastUpdated.Ticks / 10000;
		if (current < elapsed + 500)
		{
			return;
		}

		// The flag is set before the tutorial test, so the check runs once; outside a tutorial no
		// effect is ever added later.
		_isShowEffect = true;

		if (NrTSingleton<QuestManager>.Instance.TutorialInfo.IsTutorial())
		{
			Vector3 pos = new Vector3(-15f, -15f, 0f);
			Vector3 rot = new Vector3(0f, 0f, 0f);
			Vector3 scale = new Vector3(400f, 400f, 1f);
			string path = "Prefabs/Effects/eff_ui_buttonsquare_02";

			Object prefab = TsLoaderManager.Instance.Load_Object(path, TsLoadRequest.LoadType.None);
			
			if (null != prefab)
			{
				GameObject go = Instantiate(prefab) as GameObject;
				if (null != go)
				{
					NkUtil.SetAllChildLayer(go, LayerMask.NameToLayer("D05_GUI"), LayerMask.NameToLayer("D02_UI3D"));

					go.transform.parent = _transButtonOk;
					go.transform.localPosition = pos;
					go.transform.localEulerAngles = rot;
					go.transform.localScale = scale;
					go.SetActive(true);

					AudioManager.Instance.PlaySFX(MainCameraController.FollowTarget, "ETC/UI_SFX_VITALIZATION", true, AudioManager.ePlayType.OVERLAP);
				}
			}
		}
	}

	public void SetButton(bool isEnable)
	{
		if (null == _goSprPossible || null == _goSprImpossible)
		{
			return;
		}

		// Cancel is disabled during the tutorial; this is skipped when either sprite is missing.
		_buttonCancel.isEnabled = !NrTSingleton<QuestManager>.Instance.TutorialInfo.IsTutorial();

		if (isEnable)
		{
			_goSprPossible.SetActive(true);
			_goSprImpossible.SetActive(false);
		}
		else
		{
			_goSprImpossible.SetActive(true);
			_goSprPossible.SetActive(false);
		}
	}

	public void OnClickMakeCancel()
	{
        NrTSingleton<CTerritory>.Instance.ReleaseSelectedBuilding();
        NrTSingleton<CTerritory>.Instance.DeleteTempBuilding();
	}

	public void OnClickMakeOK()
	{ 
		if (NrTSingleton<QuestManager>.Instance.TutorialInfo.IsTutorial() && 
		    NrTSingleton<QuestManager>.Instance.TutorialInfo.IsEnableMakeOk == false)
		{
			return;
		}
		
		// 건물 배치에 대한 제약 조건.
		if (_goSprPossible.gameObject.activeInHierarchy == false) {
			return ;
		}
		
		if (NrTSingleton<TSelectBuildingManager>.Instance.SelectObj != null) {
			NrTSingleton<TSelectBuildingManager>.Instance.SelectObj.ReleaseMine ();
			NrTSingleton<TSelectBuildingManager>.Instance.SelectObjList.Clear ();
		}
		
		NrTSingleton<CTerritory>.Instance.direction_build = GameDef.eDIRECTION.NONE;
	}
}
