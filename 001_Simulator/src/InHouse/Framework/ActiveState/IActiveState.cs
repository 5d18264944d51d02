namespace InHouse.Framework.ActiveState
{
	/// <summary>
	/// One step run by an IActiveStateContainer. Execute returns true to stay in the container and
	/// false to be dropped from it.
	/// </summary>
	public interface IActiveState
	{
		bool Execute( IActiveStateContainer asc );
	}
}
