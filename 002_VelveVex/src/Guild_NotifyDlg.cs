/// <summary>
/// The guild news form, which GuildDlg opens as a GuildMemberNewsDlg under this name.
/// </summary>
public static class Guild_NotifyDlg
{
	public const string FORM_NAME = "Guild_MemberNews2";
}
