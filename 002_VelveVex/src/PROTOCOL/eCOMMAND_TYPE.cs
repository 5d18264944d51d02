namespace PROTOCOL
{
	/// <summary>
	/// Command types of a territory command reply (GS_COMMAND_ACK.CommandType), named as the
	/// replies speak of them; each is the GameDef.eCOMMAND_TYPE value the server sends back.
	/// </summary>
	public enum eCOMMAND_TYPE : byte
	{
		COMMAND_BUILD = (byte)GameDef.eCOMMAND_TYPE.BUILD_TYPE,
		COMMAND_EXTEND = (byte)GameDef.eCOMMAND_TYPE.EXTEND_TYPE,
		COMMAND_REMOVE = (byte)GameDef.eCOMMAND_TYPE.REMOVE_TYPE,
		COMMAND_UPGRADE = (byte)GameDef.eCOMMAND_TYPE.UPGRADE_TYPE,
		COMMAND_ITEMUPGRADE = (byte)GameDef.eCOMMAND_TYPE.ITEMUPGRADE_TYPE,
		COMMAND_REINFORCE = (byte)GameDef.eCOMMAND_TYPE.REINFORCE_TYPE,
		// The siege workshop's research (building kind 15 refreshes the siege upgrade dialog).
		COMMAND_RESEARCH = (byte)GameDef.eCOMMAND_TYPE.SIEGE_UPGRADE_TYPE,
	}
}
