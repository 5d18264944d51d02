namespace ValtaNix
{
	/// <summary>
	/// One row object of a data table: SetData reads its fields from the columns of a row.
	/// </summary>
	public interface ISetRow
	{
		void SetData( NDataReader.Row row );
	}
}
