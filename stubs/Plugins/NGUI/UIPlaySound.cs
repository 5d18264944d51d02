// Stand-in for NGUI's UIPlaySound: the clip a control plays on its trigger event. No sound is
// played here.
using UnityEngine;

public class UIPlaySound : MonoBehaviour
{
	public enum Trigger
	{
		OnClick,
		OnMouseOver,
		OnMouseOut,
		OnPress,
		OnRelease,
		Custom
	}

	public AudioClip audioClip;

	public Trigger trigger = Trigger.OnClick;
}
