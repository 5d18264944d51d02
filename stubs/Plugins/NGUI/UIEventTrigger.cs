// Stand-in for NGUI's UIEventTrigger: runs its lists on the event messages the event system sends
// (OnPress, OnHover, OnDragOver, OnDragOut), with UIEventTrigger.current set to it; carries one
// object of the game's (Set_Data / Get_Data).
using System.Collections.Generic;
using UnityEngine;

public class UIEventTrigger : MonoBehaviour
{
	public static UIEventTrigger current;

	public List<EventDelegate> onHoverOver = new List<EventDelegate>();

	public List<EventDelegate> onHoverOut = new List<EventDelegate>();

	public List<EventDelegate> onPress = new List<EventDelegate>();

	public List<EventDelegate> onRelease = new List<EventDelegate>();

	public List<EventDelegate> onDragOver = new List<EventDelegate>();

	public List<EventDelegate> onDragOut = new List<EventDelegate>();

	private object mData;

	public void Set_Data(object data)
	{
		mData = data;
	}

	public object Get_Data()
	{
		return mData;
	}

	private void OnHover(bool isOver)
	{
		Run(isOver ? onHoverOver : onHoverOut);
	}

	private void OnPress(bool pressed)
	{
		Run(pressed ? onPress : onRelease);
	}

	private void OnDragOver()
	{
		Run(onDragOver);
	}

	private void OnDragOut()
	{
		Run(onDragOut);
	}

	private void Run(List<EventDelegate> list)
	{
		if (current != null)
		{
			return;
		}
		current = this;
		try
		{
			EventDelegate.Execute(list);
		}
		finally
		{
			current = null;
		}
	}
}
