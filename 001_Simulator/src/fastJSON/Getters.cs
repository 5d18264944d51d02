namespace fastJSON
{
	/// <summary>
	/// Holds a member Name, an lcName and a Reflection getter delegate.
	/// </summary>
	internal struct Getters
	{
		public string Name;

		public string lcName;

		public Reflection.GenericGetter Getter;
	}

}
