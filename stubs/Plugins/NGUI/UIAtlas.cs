// Stand-in for NGUI's UIAtlas: the sprites of one texture, found by name.
using System.Collections.Generic;
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
	// The atlas's art does not ship: its blank holds one blank sprite, as an atlas always has its picture.
	private List<UISpriteData> mSprites = new List<UISpriteData> { new UISpriteData() };

	private Material mMaterial;

	public List<UISpriteData> spriteList
	{
		get { return mSprites; }
		set { mSprites = value ?? new List<UISpriteData>(); }
	}

	public Material spriteMaterial
	{
		get { return mMaterial; }
		set { mMaterial = value; }
	}

	/// <summary>
	/// The sprite of that name, or null when the atlas has none.
	/// </summary>
	public UISpriteData GetSprite(string name)
	{
		if (string.IsNullOrEmpty(name))
		{
			return null;
		}
		for (int i = 0; i < mSprites.Count; i++)
		{
			if (mSprites[i] != null && mSprites[i].name == name)
			{
				return mSprites[i];
			}
		}
		return null;
	}
}
