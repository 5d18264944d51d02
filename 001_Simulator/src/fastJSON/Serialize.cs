namespace fastJSON
{
	/// <summary>
	/// Delegate that turns an object into its string form.
	/// </summary>
	public delegate string Serialize(object data);
}
