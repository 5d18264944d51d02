namespace ValtaNix
{
	/// <summary>
	/// Reads the whole text of a source (a file, a resource) into context; false when it can't.
	/// </summary>
	public interface IContextLoader
	{
		bool Load( string path, out string context );
	}
}
