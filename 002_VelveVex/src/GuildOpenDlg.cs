/// <summary>
/// The guild creation form, which GuildDlg opens as a GuildCreateDlg under this name.
/// </summary>
public static class GuildOpenDlg
{
	public const string FORM_NAME = "GuildOpen_New";
}
