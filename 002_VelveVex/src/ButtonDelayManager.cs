using System.Collections;
using UnityEngine;

/// <summary>
/// Keeps a button from being pressed again too soon: StartDelay disables it and enables it again
/// after the given seconds.
/// </summary>
public class ButtonDelayManager : MonoBehaviour
{
	private static ButtonDelayManager s_Instance = null;

	public static ButtonDelayManager Instance
	{
		get
		{
			if (s_Instance == null)
			{
				GameObject go = new GameObject("@ButtonDelayManager");
				GameObject.DontDestroyOnLoad(go);
				s_Instance = go.AddComponent<ButtonDelayManager>();
			}
			return s_Instance;
		}
	}

	public void StartDelay(float delay, UIButton button)
	{
		if (button == null)
			return;

		button.isEnabled = false;
		StartCoroutine(EnableAfter(delay, button));
	}

	private IEnumerator EnableAfter(float delay, UIButton button)
	{
		yield return new WaitForSeconds(delay);

		if (button != null)
			button.isEnabled = true;
	}
}
