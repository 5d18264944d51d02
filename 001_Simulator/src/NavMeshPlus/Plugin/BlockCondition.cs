namespace NavMeshPlus.Plugin
{
	/// <summary>
	/// What makes a walking NavGridAgent turn aside before it is held back: nothing (NONE: it
	/// detours only once it is stuck), or grid cells closed within its forward check distance.
	/// </summary>
	public enum BlockCondition
	{
		NONE = 0,
		OBSTACLE = 1,
	}
}
