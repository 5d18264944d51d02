// Stand-in for NGUI's UIButtonMessage: on its trigger event (OnClick, OnPress ...) it sends
// functionName to the target object (its own object when none is set). A prefab's layout
// (stubs/UnityEngine/PrefabLayout.cs) may instead name a scene object in targetName (the scene's
// event objects, loaded after the interface), which is found as the message is sent.
using UnityEngine;

public class UIButtonMessage : MonoBehaviour
{
	public enum Trigger
	{
		OnClick,
		OnMouseOver,
		OnMouseOut,
		OnPress,
		OnRelease,
		OnDoubleClick
	}

	public GameObject target;

	public string functionName;

	public Trigger trigger = Trigger.OnClick;

	[SerializeField]
	private string targetName = null;

	private void OnHover(bool isOver)
	{
		if ((isOver && trigger == Trigger.OnMouseOver) || (!isOver && trigger == Trigger.OnMouseOut))
		{
			Send();
		}
	}

	private void OnPress(bool isPressed)
	{
		if ((isPressed && trigger == Trigger.OnPress) || (!isPressed && trigger == Trigger.OnRelease))
		{
			Send();
		}
	}

	private void OnClick()
	{
		if (trigger == Trigger.OnClick)
		{
			Send();
		}
	}

	private void OnDoubleClick()
	{
		if (trigger == Trigger.OnDoubleClick)
		{
			Send();
		}
	}

	private void Send()
	{
		if (!enabled || string.IsNullOrEmpty(functionName))
		{
			return;
		}
		GameObject go = target != null ? target : string.IsNullOrEmpty(targetName) ? gameObject : GameObject.Find(targetName);
		if (go == null)
		{
			return;
		}
		go.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
	}
}
