using UnityEngine;

/// <summary>
/// Enables the server-address entry after two or more fingers stay down for a total of 1.5 seconds.
/// </summary>
public class UIEventInputIP : MonoBehaviour
{
	float time;
	// Use this for initialization
	void Start()
	{
		time = 0;
	}
	
	// Update is called once per frame
	void Update()
	{
		int count = Input.touchCount;

		if (count >= 2)
		{
			// Time is not reset when fingers lift, so shorter two-finger holds add up.
			time += Time.deltaTime;
		}

		if (time >= 1.5f)
		{
			NrTSingleton<LoginStageWorker>.Instance.EnableInputIP();
			time = 0;
		}
	}
}
