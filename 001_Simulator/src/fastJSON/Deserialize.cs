namespace fastJSON
{
	/// <summary>
	/// Delegate that builds an object from a string of data.
	/// </summary>
	public delegate object Deserialize(string data);
}
