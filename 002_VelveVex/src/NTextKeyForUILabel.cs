using UnityEngine;

/// <summary>
/// Sits on a UILabel of a prefab and names the text (group and key of the text tables) the label
/// shows; the text is put on the label when it starts.
/// </summary>
public class NTextKeyForUILabel : MonoBehaviour
{
	public string textGroup = string.Empty;
	public string textKey = string.Empty;

	public string GroupKey()
	{
		return textGroup;
	}

	public string TextKey()
	{
		return textKey;
	}

	void Start()
	{
		UILabel label = GetComponent<UILabel>();
		if (label != null && !string.IsNullOrEmpty(textGroup))
			label.text = ValtaNix.NTextManager.Instance.GetText(textGroup, textKey);
	}
}
