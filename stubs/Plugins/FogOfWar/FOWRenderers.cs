// Stand-in for the fog of war renderer switch (FOWRenderers of the Tasharen fog-of-war asset):
// each frame it asks the fog whether its object is visible and tells the callback when that
// changes.
using UnityEngine;

public class FOWRenderers : MonoBehaviour
{
	public delegate void CallBackRendererVisible(bool visible);

	/// <summary>
	/// Shown greyed under explored fog instead of hidden.
	/// </summary>
	public bool isGhost;

	private bool mIsVisible = true;

	private CallBackRendererVisible mCallBack;

	public bool isVisible
	{
		get { return mIsVisible; }
	}

	public void SetCallBackRendererVisible(CallBackRendererVisible callBack)
	{
		mCallBack = callBack;
	}

	private void Update()
	{
		bool visible = FOWSystem.IsActiveVisible(transform.position);
		if (visible != mIsVisible)
		{
			mIsVisible = visible;
			if (mCallBack != null)
			{
				mCallBack(visible);
			}
		}
	}
}
