namespace BaseTable
{
	/// <summary>
	/// What the bullet manager does with a bullet after its update: keep it flying, put it back in
	/// the pool for reuse, or remove it and tell its owner.
	/// </summary>
	public enum STATE_BULLET
	{
		PLAY = 0,
		REUSE,
		REMOVE,
	}
}
