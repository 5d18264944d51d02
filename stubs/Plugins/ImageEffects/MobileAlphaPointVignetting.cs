// Stand-in for the mobile image effect MobileAlphaPointVignetting: a camera component that
// darkens the screen's edges; it keeps what it is set to, nothing is drawn.
using UnityEngine;

public class MobileAlphaPointVignetting : MonoBehaviour
{
	public float darknessTime;

	public float durationTime;

	public float maxDark;

	/// <summary>
	/// Darkens to maxDark over darknessTime seconds and holds it for durationTime.
	/// </summary>
	public void SetVignettingg(float darknessTime, float durationTime, float maxDark)
	{
		this.darknessTime = darknessTime;
		this.durationTime = durationTime;
		this.maxDark = maxDark;
	}
}
