/// <summary>
/// Keys of popup texts in the "Interface" text table: each value is the text's key.
/// </summary>
public enum POPUP_TEXT_ENUM
{
	POPUP_2261 = 2261,
}
