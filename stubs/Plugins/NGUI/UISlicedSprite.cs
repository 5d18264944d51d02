// Stand-in for NGUI's UISlicedSprite (the older nine-sliced sprite): a UISprite.
public class UISlicedSprite : UISprite
{
}
