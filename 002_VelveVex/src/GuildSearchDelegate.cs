/// <summary>
/// Receives the guild name typed into the guild search dialog.
/// </summary>
public delegate void GuildSearchDelegate(string guildName);
