/*
 * Fills an ITable from NDataReader data. The loaders open a reader from a file or from given
 * source text, optionally with MD5 on. CommonParse then finds the "[Table]" section and adds one
 * ctor-built item per reader row. The parser overload instead hands the loaded reader to caller
 * code.
 */
namespace ValtaNix
{
	public static class NDataGenericLoader
	{
		public delegate ISetRow DataCtor();

		public static bool Load( string ndtfile, ITable table, DataCtor ctor, bool useMD5 = false )
		{
			NDataReader dr = new NDataReader();
			dr.UseMD5 = useMD5;

			if( !dr.Load( ndtfile ) )
				return false;

			return CommonParse( dr, table, ctor );

		}

		public static bool LoadResources( string ndtSource, ITable table, DataCtor ctor, bool useMD5 = false )
		{
			NDataReader dr = new NDataReader();
			dr.UseMD5 = useMD5;

			if( !dr.LoadFrom( ndtSource ) )
				return false;

			return CommonParse( dr, table, ctor );

		}


		private static bool CommonParse( NDataReader dr, ITable table, DataCtor ctor )
		{
			if( !dr.BeginSection( "[Table]" ) )
				return false;

			// The table is cleared only after the section is found, so a missing section leaves
			// old rows in place.
			table.Clear();

			foreach( NDataReader.Row row in dr ) {
				var item = ctor();
				item.SetData( row );
				table.Add( item );
			}

			return true;
		}



		public delegate bool UserParser( NDataReader dr, ITable table, DataCtor ctor );
		public static bool Load( string ndtfile, ITable table, DataCtor ctor, UserParser parser, bool useMD5 = false )
		{
			NDataReader reader = new NDataReader();
			reader.UseMD5 = useMD5;

			// Here the table is cleared before the parser runs, so a parser that fails leaves it
			// empty or partly filled.
			if( reader.Load( ndtfile ) ) {
				table.Clear();
				return parser(reader, table, ctor);
			}

			return false;
		}
	}
}
