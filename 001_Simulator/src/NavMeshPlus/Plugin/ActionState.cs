namespace NavMeshPlus.Plugin
{
	/// <summary>
	/// What a navigation agent is doing.
	/// </summary>
	public enum ActionState
	{
		Stop = 0,
		Move = 1,
		Die = 2,
	}
}
