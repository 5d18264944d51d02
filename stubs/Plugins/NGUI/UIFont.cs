// Stand-in for NGUI's UIFont: a bitmap font and its material.
using UnityEngine;

public class UIFont : MonoBehaviour
{
	private Material mMaterial;

	public Material material
	{
		get { return mMaterial; }
		set { mMaterial = value; }
	}
}
