/*
 * Drives a mission to research one tech, TechKind, either as a player-wide upgrade or on every
 * building of the UpgradeBuilding kind. OnActive resolves the player, dialog, tech table row, info
 * text and building kind, so it must run before Init and Execute. Init places an optional guide
 * arrow at a UI path and sets the dialog's quest_limit_techcancel_btn flag, which IsNext clears
 * again. Execute removes the arrow once the selected building shows a positive upgrade time for
 * TechKind, shows the title and checks completion. OnDeActive also destroys the arrow when the
 * action is deactivated.
 */
using EventTriggerSystem;
using System.Collections.Generic;
using Simulator;
using BaseTable;
using ValtaNix;

public class PvPAction_Mission_TechUpgarde : EventTriggerSystem.Action
{
	public override void OnDeActive ()
	{
		DestroyArrow ();
	}

	public override void OnActive()
	{
		player = SimBattleStage.battleRoom.GetPlayer (NrTSingleton<CUser>.Instance.UID);
		
		dlg = UIFormManager.Instance.GetUIForm<AttackMainPvPDlg>("AttackMain_PVP11", "UI Root (2D)", TsLoadRequest.LoadType.None);

		info = NrTSingleton<TablePvpTech>.Instance.Get (TechKind, SimBattleStage.battleRoom.Type);
		TextMsgInfo = ValtaNix.NTextManager.Instance.GetText ("PvP", TextKey_Info, string.Empty);
		
		// The UpgradeBuilding code is turned into the building kind that GetBuildingList filters
		// on in Execute.
		buildingkind = NrTSingleton<TableBuildingInfo>.Instance.FindBuildingKIndByCode ( UpgradeBuilding, BaseTable.NrBuildingInfoType.MAX);
	}
	
	#region member Field
	public int TechKind = 7004;
	public bool isCommonUpgrade = false;
	
	public string TextKey_Info = string.Empty;
	
	private float PlayTime = 0.8f;
	public bool Info_Active = false;
	
	public string UpgradeBuilding = "farm";

	public string TextKey_Title = string.Empty;
	#endregion
	
	#region private
	private Simulator.BattlePlayer player;
	private AttackMainPvPDlg dlg;
	private BaseTable.NrPvpTech info;
	private int buildingkind;
	private float _StartTime = 0f;
	private bool isComplete = false;
	
	private string TextMsgInfo;
	
	private UnityEngine.GameObject _Arrow = null;
	private string _ArrowPath = "Interface/tuto_arrow";
	public string PanelName = string.Empty;
	/// <summary>
	/// Chooses which side of the target the arrow sits on and how it is rotated; MakeArrow reads
	/// it.
	/// </summary>
	public PvPAction_Mission_TechUpgarde._DIRECTON Direction = _DIRECTON.RIGHT;
	public enum _DIRECTON { LEFT =0, RIGHT, UP, DOWN}
	#endregion
	
	
	public override void Init ()
	{
		MakeArrow ();
		dlg.quest_limit_techcancel_btn = true;
		dlg.set_mission_info_text( TextMsgInfo, Info_Active);
	}
	
	public override bool Execute ()
	{
		if ( NrTSingleton<TSelectBuildingManager>.Instance.SelectObj != null )
		{
			TBaseObj tobj = NrTSingleton<TSelectBuildingManager>.Instance.SelectObj;
			
			// All three checks are needed, because indexing a missing outer or inner key of the
			// dictionaries would throw; the arrow goes only once the stored value is positive.
			if (player.upgrade_time.ContainsKey ((int)tobj.ID) == true &&
			    player.upgrade_time [(int)tobj.ID].ContainsKey (TechKind) == true &&
			    player.upgrade_time [(int)tobj.ID] [TechKind] > 0d)
			{
				DestroyArrow ();
			}
		}

		// isComplete is cleared on every call, so it turns true only on a call that reaches the
		// completion block.
		isComplete = false;
		
		string Meg = string.Format ("{0}", ValtaNix.NTextManager.Instance.GetText ("pvp", TextKey_Title, string.Empty));
		dlg.set_mission_text ( Meg );
		
		// In the common case completion is one flag on the player for TechKind; a missing key
		// counts as not done.
		if (isCommonUpgrade == true) {
			if ( player.upgrade_IsComplete.ContainsKey( TechKind ) == false ||
			    player.upgrade_IsComplete[TechKind] == false) {
				return true;
			}
		}
		else
		{
			// In the per-building case any building of the kind without a true flag keeps the
			// mission running; an empty list skips the loop and falls through to completion.
			List<BattleUnit> list = player.GetBuildingList(buildingkind);
			for ( int i = 0; i < list.Count; ++i )
			{
				if ( list[i].upgradeComplete.ContainsKey(TechKind) == false ||
				    list[i].upgradeComplete[TechKind] == false )
				{
					return true;
				}
			}
		}

		/// 완료밑 처리
		isComplete = true;
		// IsNext measures PlayTime from here before it hides the text and clears the cancel-button
		// flag.
		_StartTime = UnityEngine.Time.realtimeSinceStartup;
		Meg = string.Format ("[00FF00]{0}", ValtaNix.NTextManager.Instance.GetText ("pvp", TextKey_Title, string.Empty));
		dlg.set_mission_text ( Meg );
		dlg.Show_mission_success_eff ();
		
		return false;
	}
	
	public override bool IsNext ()
	{
		if (isComplete == true) {
			if (UnityEngine.Mathf.Abs (_StartTime - UnityEngine.Time.realtimeSinceStartup) >= PlayTime) {
				dlg.inactive_mission_text ();
				dlg.quest_limit_techcancel_btn = false;
				return true;
			}
		}
		return false;
	}
	
	public override string GetComment ()
	{
		// GetComment can be called before OnActive has filled info, so it looks up the row with
		// room type Sid instead.
		if ( info == null )
		{
			info = NrTSingleton<TablePvpTech>.Instance.Get (TechKind, Simulator.SimBattleRoom.eType.Sid);
		}
		return string.Format("{0} 를 업그레이드 하는 미션 ", info.techName);
	}

	/// private


	private void MakeArrow()
	{
		// With no PanelName the mission runs without an arrow.
		if ( string.IsNullOrEmpty(PanelName) == true ) {
			return;
		}
		UnityEngine.Object obj = UIFormManager.Instance.__uiForm_Load_Non_Instantiate (_ArrowPath, "UI Root (2D)", TsLoadRequest.LoadType.None );
		
		if( null == obj)
		{
			return;
		}
		UnityEngine.Transform Parent = null;
		// A PanelName such as "Form/Child/Button" resolves its first segment as a form through
		// FindUIForm. The remaining segments are direct children, walked one level at a time with
		// GetChildNoRecursive.
		string [] stringSplit = PanelName.Split('/');
		if( null != stringSplit)
		{
			UIForm pForm = UIFormManager.Instance.FindUIForm( stringSplit[0] );
			if( null == pForm)
			{
				UnityEngine.Debug.LogError("Null Error! " + stringSplit[0]);
				return;
			}
			Parent = pForm.transform;
			for(int i = 1; i< stringSplit.Length;i++)
			{
				// This tests the parent found for the previous segment, which is why the name
				// logged is stringSplit[i-1].
				if( null == Parent)
				{
					UnityEngine.Debug.LogError("Null Error! " + stringSplit[i-1]);
					return;
				}
				Parent = NkUtil.GetChildNoRecursive(Parent, stringSplit[i]);
			}
		}
		_Arrow = UnityEngine.GameObject.Instantiate(obj) as UnityEngine.GameObject;
		
		if( null == _Arrow)
		{
			return;
		}
		_Arrow.transform.parent = Parent;
		// The collider's center, on the target itself or else on a child, anchors the offset; with
		// no collider the method returns before placing or activating the arrow.
		UnityEngine.BoxCollider cl = Parent.gameObject.GetComponent<UnityEngine.BoxCollider>();
		if( null == cl)
		{
			cl = Parent.gameObject.GetComponentInChildren<UnityEngine.BoxCollider>();
			if( null == cl)
			{
				return;
			}
		}
		
		float x = 0f;
		float y = 0f;
		float z = -10f;
		float Scale = 1f;
		float RotZ = 0f;
		
		if (null != cl) {
			// For example, a center of (40, 12) gives (40, 97, -10) at 0° for DOWN, (140, 12) at
			// 270° for LEFT, and (-60, 12) at 90° for the default RIGHT.
			switch (Direction) {
			case _DIRECTON.DOWN:
				x = cl.center.x;
				y = cl.center.y + 85f;
				RotZ = 0f;
				break;
			case _DIRECTON.UP:
				x = cl.center.x;
				y = cl.center.y - 85f;
				RotZ = 180f;
				break;
			case _DIRECTON.LEFT:
				y = cl.center.y;
				x = cl.center.x + 100f;
				RotZ = 270f;
				break;
			default:
				y = cl.center.y;
				x= cl.center.x - 100f;
				RotZ = 90f;
				break;
			}
		}
		
		_Arrow.transform.localScale = new UnityEngine.Vector3 (Scale, Scale, Scale);
		_Arrow.transform.localPosition = new UnityEngine.Vector3 (x, y, z);
		_Arrow.transform.localEulerAngles = new UnityEngine.Vector3 (0, 0, RotZ);
		// A UIPanel depth of 80 makes the arrow draw above NGUI panels of lower depth.
		_Arrow.GetComponent<UIPanel> ().depth = 80;
		_Arrow.SetActive (true);
	}
	
	private void DestroyArrow()
	{
		if (_Arrow == null)
			return;
		
		UnityEngine.Object.Destroy (_Arrow);
		// Clearing the field makes repeated calls, from Execute and from OnDeActive, harmless.
		_Arrow = null;
	}
}
