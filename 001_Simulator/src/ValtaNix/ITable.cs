namespace ValtaNix
{
	/// <summary>
	/// A data table that NDataGenericLoader fills: Clear before the rows of a file, then Add for
	/// each row that the row constructor made and filled.
	/// </summary>
	public interface ITable
	{
		void Clear();

		void Add( ISetRow isr );
	}
}
