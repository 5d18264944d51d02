// Stand-in for 2D Toolkit's tk2dSpriteAnimator: plays a sprite's frames; keeps whether it plays.
using UnityEngine;

public class tk2dSpriteAnimator : MonoBehaviour
{
	private bool mPlaying;

	public void Play()
	{
		mPlaying = true;
	}

	/// <summary>
	/// Stops and goes back to the first frame.
	/// </summary>
	public void StopAndResetFrame()
	{
		mPlaying = false;
	}
}
