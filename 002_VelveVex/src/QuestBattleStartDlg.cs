/*
 * Shows the battle-start banner. Open reveals the attacker and defender name panels with localized
 * text, spawns a start effect that it hands back to the caller, and plays a sound. PlayMission
 * then hides both name panels and slides the attack image. Once that tween ends, play_mission_end
 * fills and shows the mission panel from text kept in str_mission. BindUIControls must run first,
 * since both calls use the objects it binds.
 */
using UnityEngine;
using System.Collections;

public class QuestBattleStartDlg : UIForm
{
	public static string PREFABNAME = "BattleStart";
	
	GameObject gameobj_attack;

	GameObject gameobj_offence;
	GameObject gameobj_defence;
	GameObject gameobj_mission;

	UILabel label_offence;
	UILabel label_defence;
	UILabel label_mission;

	string str_mission = string.Empty;

	public override void BindUIControls()
	{
		gameobj_attack = (NkUtil.GetChildNoRecursive(UIObject.transform, "AttackImage") as Transform).gameObject;

		gameobj_offence = (NkUtil.GetChildNoRecursive(UIObject.transform, "BattleMember_L") as Transform).gameObject;
		BindControl<UILabel>(gameobj_offence.transform, ref label_offence, "Label_Name");

		gameobj_defence = (NkUtil.GetChildNoRecursive(UIObject.transform, "BattleMember_R") as Transform).gameObject;
		BindControl<UILabel>(gameobj_defence.transform, ref label_defence, "Label_Name");

		gameobj_mission = (NkUtil.GetChildNoRecursive(UIObject.transform, "Mission") as Transform).gameObject;
		BindControl<UILabel>(gameobj_mission.transform, ref label_mission, "Label_Misson");
	}

	/// <summary>
	/// gameobj_eff is a ref so the caller receives the spawned effect object. The mission panel is
	/// hidden here and is only shown again by play_mission_end.
	/// </summary>
	public void Open(string text_group, string text_offence, string text_defence, ref GameObject gameobj_eff)
	{
		base.Open ();

		gameobj_offence.SetActive(true);
		gameobj_defence.SetActive(true);
		gameobj_mission.SetActive (false);
		
		string str_offence = ValtaNix.NTextManager.Instance.GetText(text_group, text_offence);
		string str_defence = ValtaNix.NTextManager.Instance.GetText(text_group, text_defence);
		
		label_offence.text = str_offence;
		label_defence.text = str_defence;

		gameobj_eff = InstantObjectManager.Make("Prefabs/Effects/eff_ui_battlestart_02", Vector3.zero, 5.0f, 0.0f, null, Vector3.zero, 0.0f, 1.0f, false, false);

		AudioManager.Instance.PlaySFX (MainCameraController.FollowTarget, "ETC/ui_sfx_battle_start",true,AudioManager.ePlayType.FORCE);
	}

	public void PlayMission(string text_group, string text_key)
	{
		gameobj_offence.SetActive(false);
		gameobj_defence.SetActive(false);

		// The text is kept in a field because the label is filled only when the tween finishes,
		// not now.
		str_mission = ValtaNix.NTextManager.Instance.GetText(text_group, text_key);

		Vector3 vPos = gameobj_attack.transform.localPosition;
		
		// The target is 293 units left of the current local position, with y and z unchanged; for
		// example, x 100 becomes -193.
		Vector3 vDes = new Vector3(vPos.x - 293.0f, vPos.y, vPos.z);
		
		Hashtable ht = new Hashtable();
		
		ht.Add("position", vDes) ;
		ht.Add("islocal", true) ;
		ht.Add("easetype", iTween.EaseType.spring) ;
		ht.Add("time", 0.3f) ;
		ht.Add("oncomplete", "play_mission_end") ;
		ht.Add("oncompletetarget", UIObject) ;
		
		iTween.MoveTo(gameobj_attack, ht);
	}

	void play_mission_end()
	{
		gameobj_mission.SetActive (true);
		label_mission.text = str_mission;
	}
}
