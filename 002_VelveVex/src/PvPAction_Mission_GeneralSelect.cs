/*
 * Runs a PvP mission step that succeeds when the camera's selected object is a unit of the
 * configured kind. Until then, a world-space arrow follows a chosen player's general. OnActive
 * resolves the camera, unit kind, dialog, unit info and text. Init, which needs those, picks the
 * player, finds the general and spawns the arrow under a persistent root object. OnDeActive hands
 * the arrow back through InstantObjectManager.
 */
using BaseTable;
using ValtaNix;
using Simulator;
using System;
using UnityEngine;

public class PvPAction_Mission_GeneralSelect : EventTriggerSystem.Action
{
	private BattleUnit general;

	public string UnitCode = string.Empty;

	public string TextKey_Info = string.Empty;

	private int UnitKind;

	private AttackMainPvPDlg dlg;

	private float _StartTime;

	private float PlayTime = 0.8f;

	private bool isComplete;

	/// <summary>
	/// Picks whose general the arrow tracks: 1 is the local user, 2 to 4 map to network keys -2 to
	/// -4, and any other value falls back to key 1.
	/// </summary>
	public int UserNumber = 1;

	public bool Info_Active;

	private string TextMsgInfo;

	private string _ArrowPath = "Interface/tuto_arrow_object";

	private BattlePlayer player;

	private GameObject _Arrow;

	private MainCameraController cam;

	private NrUnitInfo info;

	public override void OnDeActive()
	{
		if (this._Arrow != null)
		{
			InstantObjectManager.Remove(this._ArrowPath, this._Arrow);
			this._Arrow = null;
		}
	}

	public override void OnActive()
	{
		this.cam = GlobalFunc.GetCamera();
		this.UnitKind = NrTSingleton<TableUnitInfo>.Instance.FindKindByCode(this.UnitCode, NrUnitInfoType.TYPE_ALL);
		this.dlg = UIFormManager.Instance.GetUIForm<AttackMainPvPDlg>("AttackMain_PVP11", "UI Root (2D)", TsLoadRequest.LoadType.None);
		this.info = NrTSingleton<TableUnitInfo>.Instance.Get(this.UnitKind, NrUnitInfoType.TYPE_ALL);
		this.TextMsgInfo = NTextManager.Instance.GetText("PvP", this.TextKey_Info, new object[]
		{
			string.Empty
		});
	}

	public override void Init()
	{
		long networkKey = 1L;
		switch (this.UserNumber)
		{
		case 1:
			networkKey = NrTSingleton<CUser>.Instance.UID;
			break;
		case 2:
			networkKey = -2L;
			break;
		case 3:
			networkKey = -3L;
			break;
		case 4:
			networkKey = -4L;
			break;
		}
		this.player = SimBattleStage.battleRoom.GetPlayer(networkKey);
		this.general = this.player.GetGeneral(this.UnitKind);
		// The shared "@InstantObject" root is reused if present. Otherwise it is created and
		// marked DontDestroyOnLoad so that it persists across scene loads.
		GameObject gameObject = GameObject.Find("@InstantObject");
		if (null == gameObject)
		{
			gameObject = new GameObject("@InstantObject");
			UnityEngine.Object.DontDestroyOnLoad(gameObject);
		}
		UnityEngine.Object obj = UIFormManager.Instance.__uiForm_Load_Non_Instantiate(this._ArrowPath, "UI Root (2D)", TsLoadRequest.LoadType.None);
		this._Arrow = (UnityEngine.Object.Instantiate(obj) as GameObject);
		if (null != this._Arrow)
		{
			this._Arrow.transform.localScale = new Vector3(10f, 10f, 10f);
			this._Arrow.transform.parent = gameObject.transform;
			this._Arrow.SetActive(true);
		}
		this.dlg.set_mission_info_text(this.TextMsgInfo, this.Info_Active);
	}

	public override bool Execute()
	{
		string text;
		if (this.cam.SelectGameObject != null)
		{
			UnitController component = this.cam.SelectGameObject.GetComponent<UnitController>();
			// Assumes the selected object carries a UnitController. Only its obj.kind is compared,
			// not which player owns it.
			if (component.obj.kind == this.UnitKind)
			{
				this.isComplete = true;
				this._StartTime = UnityEngine.Time.realtimeSinceStartup;
				text = string.Format("[00FF00]{0} {1}", NTextManager.Instance.GetText(this.info.NameLangType, this.info.NameLangIDX, new object[]
				{
					string.Empty
				}), NTextManager.Instance.GetText("Interface", 476));
				this.dlg.set_mission_text(text);
				this.dlg.Show_mission_success_eff();
				return false;
			}
		}
		this.isComplete = false;
		text = string.Format("{0} {1}", NTextManager.Instance.GetText(this.info.NameLangType, this.info.NameLangIDX, new object[]
		{
			string.Empty
		}), NTextManager.Instance.GetText("Interface", 476));
		this.dlg.set_mission_text(text);
		// The arrow moves only while the mission is pending and the general exists; otherwise it
		// keeps its last position.
		if (this.general != null)
		{
			this._Arrow.transform.position = this.general.Pos.unityVector3;
		}
		return true;
	}

	public override bool IsNext()
	{
		if (this.isComplete && Math.Abs(this._StartTime - UnityEngine.Time.realtimeSinceStartup) >= this.PlayTime)
		{
			this.dlg.inactive_mission_text();
			return true;
		}
		return false;
	}

	public override string GetComment()
	{
		return string.Format("{0}를 클릭 하는 미션을 추가한다", this.UnitCode);
	}
}
