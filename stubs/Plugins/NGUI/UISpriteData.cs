// Stand-in for NGUI's UISpriteData: one sprite of an atlas, found by its name.
public class UISpriteData
{
	public string name = "Sprite";
}
