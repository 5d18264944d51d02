/*
 * Runs a PvP mission step in which the follow rate of one unit kind under any of the local
 * player's generals must reach Percent, with a pointer arrow that moves across up to three UI
 * panels. Init places the arrow on PanelName_1. Execute moves it to PanelName_2 once the dialog
 * reports the target unit kind selected, and to PanelName_3 once the dialog's plus-click count
 * reaches 2. On each call, completion is checked against each general the player has. IsNext and
 * OnDeActive both destroy the arrow, so it is removed on completion and on deactivation.
 */
using BaseTable;
using ValtaNix;
using Simulator;
using System;
using UnityEngine;

public class PvPAction_Mission_DistributionRate : EventTriggerSystem.Action
{
	public enum _DIRECTON
	{
		LEFT,
		RIGHT,
		UP,
		DOWN
	}

	private bool isComplete;

	public string UnitCode = string.Empty;

	public string TextKey_Info = string.Empty;

	/// <summary>
	/// This value holds only until OnActive replaces it with the kind looked up from UnitCode.
	/// </summary>
	private int Unitkind = 1004;

	private AttackMainPvPDlg dlg;

	private string TextMsgInfo;

	private NrUnitInfo info;

	public int Percent;

	private float _StartTime;

	private float PlayTime = 0.8f;

	public PvPAction_Mission_DistributionRate._DIRECTON Direction = PvPAction_Mission_DistributionRate._DIRECTON.DOWN;

	public string PanelName_1 = string.Empty;

	public string PanelName_2 = string.Empty;

	public string PanelName_3 = string.Empty;

	private string _ArrowPath = "Interface/tuto_arrow";

	public bool Info_Active;

	private BattlePlayer player;

	private GameObject _Arrow;

	/// <summary>
	/// state_1 and state_2 make each arrow hand-off happen once; Init clears both.
	/// </summary>
	private bool state_1;

	private bool state_2;

	public override void OnDeActive()
	{
		this.DestroyArrow();
	}

	public override void OnActive()
	{
		this.Unitkind = NrTSingleton<BaseTable.TableUnitInfo>.Instance.FindKindByCode(this.UnitCode, NrUnitInfoType.TYPE_ALL);
		this.info = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(this.Unitkind, NrUnitInfoType.TYPE_ALL);
		this.dlg = UIFormManager.Instance.GetUIForm<AttackMainPvPDlg>("AttackMain_PVP11", "UI Root (2D)", TsLoadRequest.LoadType.None);
		this.TextMsgInfo = NTextManager.Instance.GetText("PvP", this.TextKey_Info, new object[]
		{
			string.Empty
		});
	}

	public override void Init()
	{
		this._StartTime = 0f;
		this.player = SimBattleStage.battleRoom.GetPlayer(NrTSingleton<CUser>.Instance.UID);
		this.MakeArrow(this.PanelName_1);
		this.state_1 = false;
		this.state_2 = false;
		this.dlg.set_mission_info_text(this.TextMsgInfo, this.Info_Active);
	}

	public override bool Execute()
	{
		string text = string.Empty;
		if (this.dlg.SelectDistributionUnitKind == this.Unitkind && !this.state_1)
		{
			this.state_1 = true;
			this.DestroyArrow();
			this.MakeArrow(this.PanelName_2);
		}
		// Both hand-offs can fire in the same call, in which case the arrow ends on PanelName_3.
		if (this.dlg.quest_ClickCount_Plus >= 2 && !this.state_2)
		{
			this.state_2 = true;
			this.DestroyArrow();
			this.MakeArrow(this.PanelName_3);
		}
		for (int i = 0; i < this.player.GetGeneralList().Count; i++)
		{
			int kind = this.player.GetGeneralList()[i].Kind;
			// The rate table is indexed by general kind, then by unit kind. ContainsKey guards
			// only the inner lookup, so each general kind is expected to have an outer entry.
			// Example: Percent 30 and a stored rate of 30.0 already completes, since the test is
			// >=.
			if (BattleRoomViewer.viewer.AllGeneral_FollowUnitRate[kind].ContainsKey(this.Unitkind) && BattleRoomViewer.viewer.AllGeneral_FollowUnitRate[kind][this.Unitkind] >= (double)this.Percent)
			{
				this.isComplete = true;
				this._StartTime = Time.realtimeSinceStartup;
				string text2 = NTextManager.Instance.GetText("pvp", 266);
				// ReplaceParam receives the template and name/value pairs for param1 (the unit's
				// name) and param2 (Percent). The built string comes back through text, which is
				// passed by ref.
				NrTSingleton<CTextParser>.Instance.ReplaceParam(ref text, new object[]
				{
					text2,
					"param1",
					NTextManager.Instance.GetText(this.info.NameLangType, this.info.NameLangIDX, new object[]
					{
						string.Empty
					}),
					"param2",
					this.Percent
				});
				this.dlg.set_mission_text(text);
				this.dlg.Show_mission_success_eff();
				return false;
			}
		}
		this.isComplete = false;
		string text3 = NTextManager.Instance.GetText("pvp", 266);
		NrTSingleton<CTextParser>.Instance.ReplaceParam(ref text, new object[]
		{
			text3,
			"param1",
			NTextManager.Instance.GetText(this.info.NameLangType, this.info.NameLangIDX, new object[]
			{
				string.Empty
			}),
			"param2",
			this.Percent
		});
		this.dlg.set_mission_text(text);
		return true;
	}

	public override bool IsNext()
	{
		if (this.isComplete && Math.Abs(this._StartTime - Time.realtimeSinceStartup) >= this.PlayTime)
		{
			this.dlg.inactive_mission_text();
			this.DestroyArrow();
			this.dlg.quest_limitbtn_minus = false;
			return true;
		}
		return false;
	}

	public override string GetComment()
	{
		return string.Format("{0} 유닛의 분배 비율을 {1}로 조절하는 미션", this.UnitCode, this.Percent);
	}

	private void MakeArrow(string _PanelName)
	{
		// Only one arrow exists at a time. Callers must destroy the old one first, otherwise this
		// call does nothing.
		if (null != this._Arrow)
		{
			return;
		}
		if (string.IsNullOrEmpty(_PanelName))
		{
			return;
		}
		UnityEngine.Object @object = UIFormManager.Instance.__uiForm_Load_Non_Instantiate(this._ArrowPath, "UI Root (2D)", TsLoadRequest.LoadType.None);
		if (null == @object)
		{
			return;
		}
		Transform transform = null;
		// _PanelName is a slash path: the first segment names a UI form and each later segment a
		// direct child, found without recursion. Example: "FormA/Group/Button" finds FormA, then
		// its child Group, then Group's child Button.
		string[] array = _PanelName.Split('/');
		if (array != null)
		{
			UIForm uIForm = UIFormManager.Instance.FindUIForm(array[0]);
			if (uIForm == null)
			{
				Debug.LogError("Null Error! " + array[0]);
				return;
			}
			transform = uIForm.transform;
			for (int i = 1; i < array.Length; i++)
			{
				if (transform == null)
				{
					Debug.LogError("Null Error! " + array[i - 1]);
					return;
				}
				transform = NkUtil.GetChildNoRecursive(transform, array[i]);
			}
		}
		this._Arrow = (UnityEngine.Object.Instantiate(@object) as GameObject);
		if (null == this._Arrow)
		{
			return;
		}
		this._Arrow.transform.parent = transform;
		// The collider on the target, or failing that one on its children, gives the centre the
		// arrow is placed around. Without one, the method returns before the arrow is positioned.
		BoxCollider boxCollider = transform.gameObject.GetComponent<BoxCollider>();
		if (null == boxCollider)
		{
			boxCollider = transform.gameObject.GetComponentInChildren<BoxCollider>();
			if (null == boxCollider)
			{
				return;
			}
		}
		float x = 0f;
		float num = 0f;
		float z = -10f;
		float num2 = 1f;
		float z2 = 0f;
		if (null != boxCollider)
		{
			// The arrow is offset to the side opposite its named direction and rotated. DOWN puts
			// it 85 units above the centre with no rotation, UP 85 below rotated 180, LEFT 100 to
			// the right rotated 270, and any other value 100 to the left rotated 90. Example: a
			// centre of (20, 5) with DOWN gives local position (20, 90, -10).
			switch (this.Direction)
			{
			case PvPAction_Mission_DistributionRate._DIRECTON.DOWN:
				x = boxCollider.center.x;
				num = boxCollider.center.y + 85f;
				z2 = 0f;
				break;
			case PvPAction_Mission_DistributionRate._DIRECTON.UP:
				x = boxCollider.center.x;
				num = boxCollider.center.y - 85f;
				z2 = 180f;
				break;
			case PvPAction_Mission_DistributionRate._DIRECTON.LEFT:
				num = boxCollider.center.y;
				x = boxCollider.center.x + 100f;
				z2 = 270f;
				break;
			default:
				num = boxCollider.center.y;
				x = boxCollider.center.x - 100f;
				z2 = 90f;
				break;
			}
		}
		this._Arrow.transform.localScale = new Vector3
		{
			x = num2,
			y = num2,
			z = num2
		};
		this._Arrow.transform.localPosition = new Vector3
		{
			x = x,
			y = num,
			z = z
		};
		this._Arrow.transform.localEulerAngles = new Vector3
		{
			x = 0f,
			y = 0f,
			z = z2
		};
		// Raises the arrow's UIPanel depth to 80 so it draws over lower-depth panels.
		this._Arrow.GetComponent<UIPanel>().depth = 80;
		this._Arrow.SetActive(true);
	}

	private void DestroyArrow()
	{
		if (this._Arrow == null)
		{
			return;
		}
		// Clearing the reference lets MakeArrow create a new arrow afterwards.
		UnityEngine.Object.Destroy(this._Arrow);
		this._Arrow = null;
	}
}
