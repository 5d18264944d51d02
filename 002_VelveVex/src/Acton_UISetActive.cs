/*
 * Shows or hides a UI object named by a slash-separated path. The first segment names a UIForm and
 * each later segment names a direct child of the previous object, so "Form/Panel/Button" reaches
 * Button under Panel. Any missing step is logged and nothing is changed.
 */
using UnityEngine;

public class Acton_UISetActive : EventTriggerSystem.Action {
	public string PanelName = string.Empty;
	public bool isShow = false;
	
	public override void OnDeActive() {
		
	}
	
	public override void Init() {
		Transform object_target = null;
		string[] items = PanelName.Split('/');

		if (items != null)
		{
			UIForm uiform = UIFormManager.Instance.FindUIForm(items[0]);
			if (uiform == null)
			{
				Debug.LogError("Null Error! " + items[0]);
				return ;
			}
			object_target = uiform.transform;


			for (int i = 1; i < items.Length; i++)
			{
				// Checks the result of the previous lookup; the final lookup is checked after the
				// loop.
				if (object_target == null)
				{
					Debug.LogError("Null Error! " + items[i - 1]);
					return;
				}
				object_target = NkUtil.GetChildNoRecursive(object_target, items[i]);
			}
		}

		if (object_target == null)
		{
			Debug.LogError("Null Error! " + PanelName);
			return;
		}

		object_target.gameObject.SetActive(isShow);
	}
	
	public override bool Execute(){
		return false;
	}
	
	public override bool IsNext(){
		return true;
	}
	
	public override string GetComment() {
		return string.Format("{0} 창을 {1} 시킨다.",PanelName,isShow);	
	}
}
