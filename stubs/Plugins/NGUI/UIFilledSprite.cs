// Stand-in for NGUI's UIFilledSprite (the older filled sprite): a UISprite.
public class UIFilledSprite : UISprite
{
}
