/// <summary>
/// The range of mail types a mailbox list asks for: from the first regular type to the end of the
/// regular types (every mail the mailbox shows).
/// </summary>
public enum eMAILBOX
{
	MB_NONE = (int)GameDef.eMAIL_TYPE.MAIL_TYPE_REGULAR_BEGIN,
	MB_USER_TEXT_TO_USER_AND_ITEM = (int)GameDef.eMAIL_TYPE.MAIL_TYPE_REGULAR_END,
}
