namespace nsQuest
{
	/// <summary>
	/// The quest packages (the first part of a quest code).
	/// </summary>
	public enum ePackage : byte
	{
		NONE = 0,
		TUTORIAL = 1,
	}

	/// <summary>
	/// The quest groups of a package (the second part of a quest code).
	/// </summary>
	public enum eQuestGroup : byte
	{
		NONE = 0,
		MAIN = 1,
	}
}
