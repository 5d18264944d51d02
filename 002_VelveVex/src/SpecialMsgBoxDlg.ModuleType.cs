/// <summary>
/// The message kinds that modules open the box with, under their module's name; each is the
/// GameDef.E_SPECIAL_MSG_TYPE row it shows.
/// </summary>
public partial class SpecialMsgBoxDlg
{
	public enum ModuleType
	{
		MODULE_BUY_CASHWORKER = GameDef.E_SPECIAL_MSG_TYPE.BUY_CASHWORK_MSG,
	}
}
