/*
 * Counts the clicks tallied in the dialog's quest_ClickCount_Distribution until ClickNumber is
 * reached, optionally marking the target with a guide arrow. OnActive fetches the dialog and the
 * info text, so it must run before Init. Init zeroes the counter, builds the arrow when PanelName
 * is set and shows the info text. Execute refreshes the progress line on each call and removes the
 * arrow on completion. IsNext returns true PlayTime seconds after that. OnDeActive destroys the
 * arrow as well, which covers deactivation before completion.
 */
using EventTriggerSystem;
using Simulator;
using BaseTable;
using ValtaNix;

public class PvPAction_Mission_UIBtn_Distribution : EventTriggerSystem.Action
{
	public override void OnDeActive ()
	{
		DestroyArrow ();
	}

	public override void OnActive()
	{
		dlg = UIFormManager.Instance.GetUIForm<AttackMainPvPDlg>("AttackMain_PVP11", "UI Root (2D)", TsLoadRequest.LoadType.None);
		TextMsgInfo = ValtaNix.NTextManager.Instance.GetText ("PvP", TextKey_Info, string.Empty);
	}

	#region member Field
	public int ClickNumber = 0;
	public string TextKey_Info = string.Empty;
	private float PlayTime = 0.8f;
	public bool Info_Active = false;
	#endregion

	#region private
	private AttackMainPvPDlg dlg;
	private float _StartTime = 0f;
	private bool isComplete = false;
	
	private string TextMsgInfo;

	private UnityEngine.GameObject _Arrow = null;
	private string _ArrowPath = "Interface/tuto_arrow";
	public string PanelName = string.Empty;
	/// <summary>
	/// Chooses the side and rotation that MakeArrow uses around the target's collider.
	/// </summary>
	public PvPAction_Mission_UIBtn_Distribution._DIRECTON Direction = _DIRECTON.RIGHT;
	public enum _DIRECTON { LEFT =0, RIGHT, UP, DOWN}
	#endregion

	public override void Init ()
	{
		// The counter is reset before the arrow shows, so earlier clicks do not count.
		dlg.quest_ClickCount_Distribution = 0;
		MakeArrow ();
		dlg.set_mission_info_text( TextMsgInfo, Info_Active);
	}

	public override bool Execute ()
	{
		string Meg;
		if (dlg.quest_ClickCount_Distribution < ClickNumber) {
			isComplete = false;
			// The label comes first; for example, count 1 with ClickNumber 3 gives "label 1/3".
			Meg = string.Format ( "{2} {0}/{1}", dlg.quest_ClickCount_Distribution, ClickNumber,
			                      ValtaNix.NTextManager.Instance.GetText("Interface", 2158));
			dlg.set_mission_text ( Meg );
			return true;
		}

		/// 완료밑 처리
		isComplete = true;
		// IsNext measures PlayTime from this moment.
		_StartTime = UnityEngine.Time.realtimeSinceStartup;
		Meg = string.Format ( "[00FF00]{2} {0}/{1}", dlg.quest_ClickCount_Distribution, ClickNumber,
		                     ValtaNix.NTextManager.Instance.GetText("Interface", 2158));
		dlg.set_mission_text ( Meg );
		dlg.Show_mission_success_eff ();

		// The arrow is removed as soon as the target is met rather than when the action is
		// deactivated.
		DestroyArrow ();
		
		return false;
	}
	
	public override bool IsNext ()
	{
		if (isComplete == true) {
			if (UnityEngine.Mathf.Abs (_StartTime - UnityEngine.Time.realtimeSinceStartup) >= PlayTime) {
				dlg.inactive_mission_text ();
				return true;
			}
		}
		return false;
	}

	public override string GetComment ()
	{
		return string.Format("Distribution Button을 {0}번 클릭 하는 미션을 추가한다", ClickNumber);
	}

	/// private



	private void MakeArrow()
	{
		// With no PanelName no arrow is built and the mission still runs.
		if ( string.IsNullOrEmpty(PanelName) == true ) {
			return;
		}
		UnityEngine.Object obj = UIFormManager.Instance.__uiForm_Load_Non_Instantiate (_ArrowPath, "UI Root (2D)", TsLoadRequest.LoadType.None );
		
		if( null == obj)
		{
			return;
		}
		UnityEngine.Transform Parent = null;
		// The first segment of a path such as "Form/Panel/Button" names a form found by
		// FindUIForm; each later segment is a direct child found with GetChildNoRecursive.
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
		// A missing final child stops here before anything is instantiated.
		if( null == Parent)
		{
			UnityEngine.Debug.LogError("Null Error! " + PanelName);
			return;
		}
		_Arrow = UnityEngine.GameObject.Instantiate(obj) as UnityEngine.GameObject;
		
		if( null == _Arrow)
		{
			return;
		}
		_Arrow.transform.parent = Parent;
		// The collider's center, on the target or else on a child, anchors the offset; with no
		// collider the method returns before placing or activating the arrow.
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
			// For example, a center of (40, 12) gives (40, 97, -10) at 0° for DOWN, (40, -73) at
			// 180° for UP, (140, 12) at 270° for LEFT, and (-60, 12) at 90° for the default RIGHT.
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
		// Clearing the field makes a later call from OnDeActive or Execute do nothing.
		_Arrow = null;
	}
}
