namespace fastJSON
{
	/// <summary>
	/// Settings of one JSON write.
	/// </summary>
	public sealed class JSONParameters
	{
		/// <summary>
		/// Writes "$type" (the assembly-qualified type name) on each object whose type differs from
		/// the declared one, so a list of interfaces reads back as the same classes.
		/// </summary>
		public bool UseExtensions = true;
	}
}
