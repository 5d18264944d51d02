using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The click events a prefab routes to the shared "UIEvent" object: each entry names a control
/// and the function of the UIEvent components it calls (with the control as argument, as
/// UIButtonMessage sends it). The events are bound at Start and the data then removed, unless
/// SetDestroy(false) keeps it for controls instantiated later (UIFormManager.InstantiateControl).
/// </summary>
public class UIEventData : MonoBehaviour
{
	[Serializable]
	public class EventInfo
	{
		public string controlName;
		public string functionName;
	}

	public List<EventInfo> eventList = new List<EventInfo>();

	private bool m_bDestroy = true;

	public void SetDestroy(bool bDestroy)
	{
		m_bDestroy = bDestroy;
	}

	void Start()
	{
		SetBindEvent(transform);

		if (m_bDestroy)
			Destroy(this);
	}

	public void SetBindEvent(Transform trans)
	{
		if (trans == null)
			return;

		GameObject eventObj = UIFormManager.Instance.uiEvent;
		if (eventObj == null)
			return;

		for (int i = 0; i < eventList.Count; ++i)
		{
			EventInfo info = eventList[i];
			Transform control = (trans.name == info.controlName) ? trans : NkUtil.GetChild(trans, info.controlName);
			if (control == null)
				continue;

			UIButtonMessage msg = control.gameObject.AddComponent<UIButtonMessage>();
			msg.target = eventObj;
			msg.functionName = info.functionName;
			msg.trigger = UIButtonMessage.Trigger.OnClick;
		}
	}
}
