using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Security.Cryptography;
using System.Text;


namespace ValtaNix
{
	/// <summary>
	/// Reads an NDT data text: named sections of rows, each row a list of columns.
	///
	/// The format, one rule a line (UTF-8, "\n" or "\r\n"):
	///   [Name]            a line that starts with '[' and ends with ']' begins the section "Name";
	///   a	b	c           any other line is a row of the section above it, its columns split by tabs;
	///                     a blank line, and a line before the first section, is no row.
	/// A cell is read as it stands (no quoting, no escapes). Sections are found by name, with or
	/// without the brackets: BeginSection( "[Table]" ) and this[ "Table" ] are the same section.
	///
	/// Reading a row: a column past the end of the row reads as the type's default
	/// (string.Empty, 0, false) and GetColumn returns false; so does an empty cell read as a
	/// number or a bool. Number cells are trimmed, text cells are read as they stand. A cell that
	/// is not a number of the asked type throws a FormatException that names the column and the
	/// row. (The ref forms, NDataReaderRowRef below, keep the variable where the out forms give
	/// the default.)
	///
	/// With UseMD5, a file is looked for first under its hashed name (GetMD5 of its name, in the
	/// same folder), then under its own name.
	/// </summary>
	public class NDataReader : IEnumerable<NDataReader.Row>
	{
		/// <summary>
		/// One line of a section, split into columns.
		/// </summary>
		public class Row
		{
			private string[] m_kColumns;

			public Row( string[] columns )
			{
				m_kColumns = columns;
			}

			public int ColumnCount { get { return m_kColumns.Length; } }

			/// <summary>
			/// The cell as text; string.Empty past the end of the row.
			/// </summary>
			public string GetColumn( int idx )
			{
				if( idx < 0 || idx >= m_kColumns.Length )
					return string.Empty;

				return m_kColumns[ idx ];
			}

			/// <summary>
			/// The row as it stood in the text, its columns joined by tabs.
			/// </summary>
			public string ToDataString()
			{
				return string.Join( "\t", m_kColumns );
			}

			public override string ToString()
			{
				return ToDataString();
			}

			public bool GetColumn( int idx, out string value )
			{
				value = GetColumn( idx );
				return idx >= 0 && idx < m_kColumns.Length;
			}

			public bool GetColumn( int idx, out int value )
			{
				value = 0;
				string cell;
				if( !GetCell( idx, out cell ) )
					return false;
				if( !int.TryParse( cell, NumberStyles.Integer, CultureInfo.InvariantCulture, out value ) )
					throw BadCell( idx, "int" );
				return true;
			}

			public bool GetColumn( int idx, out uint value )
			{
				value = 0;
				string cell;
				if( !GetCell( idx, out cell ) )
					return false;
				if( !uint.TryParse( cell, NumberStyles.Integer, CultureInfo.InvariantCulture, out value ) )
					throw BadCell( idx, "uint" );
				return true;
			}

			public bool GetColumn( int idx, out long value )
			{
				value = 0;
				string cell;
				if( !GetCell( idx, out cell ) )
					return false;
				if( !long.TryParse( cell, NumberStyles.Integer, CultureInfo.InvariantCulture, out value ) )
					throw BadCell( idx, "long" );
				return true;
			}

			public bool GetColumn( int idx, out ulong value )
			{
				value = 0;
				string cell;
				if( !GetCell( idx, out cell ) )
					return false;
				if( !ulong.TryParse( cell, NumberStyles.Integer, CultureInfo.InvariantCulture, out value ) )
					throw BadCell( idx, "ulong" );
				return true;
			}

			public bool GetColumn( int idx, out short value )
			{
				value = 0;
				string cell;
				if( !GetCell( idx, out cell ) )
					return false;
				if( !short.TryParse( cell, NumberStyles.Integer, CultureInfo.InvariantCulture, out value ) )
					throw BadCell( idx, "short" );
				return true;
			}

			public bool GetColumn( int idx, out ushort value )
			{
				value = 0;
				string cell;
				if( !GetCell( idx, out cell ) )
					return false;
				if( !ushort.TryParse( cell, NumberStyles.Integer, CultureInfo.InvariantCulture, out value ) )
					throw BadCell( idx, "ushort" );
				return true;
			}

			public bool GetColumn( int idx, out byte value )
			{
				value = 0;
				string cell;
				if( !GetCell( idx, out cell ) )
					return false;
				if( !byte.TryParse( cell, NumberStyles.Integer, CultureInfo.InvariantCulture, out value ) )
					throw BadCell( idx, "byte" );
				return true;
			}

			public bool GetColumn( int idx, out sbyte value )
			{
				value = 0;
				string cell;
				if( !GetCell( idx, out cell ) )
					return false;
				if( !sbyte.TryParse( cell, NumberStyles.Integer, CultureInfo.InvariantCulture, out value ) )
					throw BadCell( idx, "sbyte" );
				return true;
			}

			public bool GetColumn( int idx, out float value )
			{
				value = 0f;
				string cell;
				if( !GetCell( idx, out cell ) )
					return false;
				if( !float.TryParse( cell, NumberStyles.Float, CultureInfo.InvariantCulture, out value ) )
					throw BadCell( idx, "float" );
				return true;
			}

			public bool GetColumn( int idx, out double value )
			{
				value = 0.0;
				string cell;
				if( !GetCell( idx, out cell ) )
					return false;
				if( !double.TryParse( cell, NumberStyles.Float, CultureInfo.InvariantCulture, out value ) )
					throw BadCell( idx, "double" );
				return true;
			}

			/// <summary>
			/// "true"/"false" in any case, or a whole number: 0 is false, any other is true.
			/// </summary>
			public bool GetColumn( int idx, out bool value )
			{
				value = false;
				string cell;
				if( !GetCell( idx, out cell ) )
					return false;
				if( bool.TryParse( cell, out value ) )
					return true;
				long number;
				if( !long.TryParse( cell, NumberStyles.Integer, CultureInfo.InvariantCulture, out number ) )
					throw BadCell( idx, "bool" );
				value = number != 0;
				return true;
			}

			/// <summary>
			/// The first character of the cell.
			/// </summary>
			public bool GetColumn( int idx, out char value )
			{
				value = '\0';
				string cell;
				if( !GetCell( idx, out cell ) )
					return false;
				value = cell[ 0 ];
				return true;
			}

			// The trimmed cell; false for a column past the end of the row or an empty cell.
			private bool GetCell( int idx, out string cell )
			{
				cell = GetColumn( idx ).Trim();
				return cell.Length > 0;
			}

			private FormatException BadCell( int idx, string type )
			{
				return new FormatException( string.Format( "NDataReader: column {0} \"{1}\" is not a {2}, in row \"{3}\"", idx, m_kColumns[ idx ], type, ToDataString() ) );
			}
		}


		private Dictionary<string, NDataSection> m_kSections = new Dictionary<string, NDataSection>();
		private NDataSection m_kCurSection;
		private string m_strFileName = string.Empty;
		private bool m_bUseMD5;


		public NDataReader()
		{
		}


		public bool UseMD5
		{
			get { return m_bUseMD5; }
			set { m_bUseMD5 = value; }
		}

		/// <summary>
		/// The path of the last file given to Load.
		/// </summary>
		public string FileName { get { return m_strFileName; } }

		/// <summary>
		/// The section of that name, with or without brackets; null when the text has none.
		/// </summary>
		public NDataSection this[ string name ]
		{
			get
			{
				NDataSection section;
				if( m_kSections.TryGetValue( SectionKey( name ), out section ) )
					return section;
				return null;
			}
		}


		/// <summary>
		/// Reads a data file. False when the file can't be read.
		/// </summary>
		public bool Load( string path )
		{
			m_strFileName = path;

			string text;
			try {
				text = GetFileString( path );
			}
			catch( Exception ) {
				return false;
			}

			return LoadFrom( text );
		}

		/// <summary>
		/// Reads a data text. False for no text.
		/// </summary>
		public bool LoadFrom( string text )
		{
			if( text == null )
				return false;

			m_kSections.Clear();
			m_kCurSection = null;

			NDataSection section = null;
			using( var sr = new StringReader( text ) ) {
				string line;
				while( ( line = sr.ReadLine() ) != null ) {
					if( line.Length > 0 && line[ 0 ] == '\uFEFF' )
						line = line.Substring( 1 );

					string trimmed = line.Trim();
					if( trimmed.Length == 0 )
						continue;

					if( trimmed.Length >= 2 && trimmed[ 0 ] == '[' && trimmed[ trimmed.Length - 1 ] == ']' ) {
						string key = SectionKey( trimmed );
						if( !m_kSections.TryGetValue( key, out section ) ) {
							section = new NDataSection( key );
							m_kSections.Add( key, section );
						}
						continue;
					}

					if( section != null )
						section.AddRow( new Row( line.Split( '\t' ) ) );
				}
			}

			return true;
		}

		/// <summary>
		/// Reads a data text from a stream in the given encoding. False when the stream can't be
		/// read.
		/// </summary>
		public bool LoadFrom( Stream stream, Encoding encoding )
		{
			if( stream == null )
				return false;

			string text;
			try {
				using( var sr = new StreamReader( stream, encoding, true ) ) {
					text = sr.ReadToEnd();
				}
			}
			catch( Exception ) {
				return false;
			}

			return LoadFrom( text );
		}

		/// <summary>
		/// The whole text of a file (under its hashed name first, with UseMD5). Throws when there
		/// is no such file.
		/// </summary>
		public string GetFileString( string path )
		{
			string realPath = path;
			if( m_bUseMD5 ) {
				string hashed = Path.Combine( Path.GetDirectoryName( path ) ?? string.Empty, GetMD5( path ) );
				if( File.Exists( hashed ) )
					realPath = hashed;
			}

			using( var fs = new FileStream( realPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite ) ) {
				using( var sr = new StreamReader( fs, Encoding.UTF8, true ) ) {
					return sr.ReadToEnd();
				}
			}
		}

		/// <summary>
		/// The hashed name of a file: the MD5 of its file name (without folders), as 32 lower-case
		/// hex digits.
		/// </summary>
		public static string GetMD5( string path )
		{
			string name = Path.GetFileName( path ?? string.Empty );
			byte[] hash = MD5.HashData( Encoding.UTF8.GetBytes( name ) );

			var sb = new StringBuilder( hash.Length * 2 );
			foreach( byte b in hash )
				sb.Append( b.ToString( "x2" ) );
			return sb.ToString();
		}


		/// <summary>
		/// Makes the named section the current one and goes to its first row. False when the text
		/// has no such section (the current section is then none).
		/// </summary>
		public bool BeginSection( string name )
		{
			m_kCurSection = this[ name ];
			if( m_kCurSection == null )
				return false;

			m_kCurSection.FirstLine( 0 );
			return true;
		}

		/// <summary>
		/// The row at the current line of the current section; null past its end.
		/// </summary>
		public Row GetCurrentRow()
		{
			if( m_kCurSection == null )
				return null;

			return m_kCurSection.GetCurrentRow();
		}

		/// <summary>
		/// Goes to the next line of the current section; false when there is none.
		/// </summary>
		public bool NextLine()
		{
			if( m_kCurSection == null )
				return false;

			return m_kCurSection.NextLine();
		}

		/// <summary>
		/// The rows of the current section from the current line on.
		/// </summary>
		public IEnumerator<Row> GetEnumerator()
		{
			if( m_kCurSection == null )
				return new List<Row>().GetEnumerator();

			return m_kCurSection.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}


		private static string SectionKey( string name )
		{
			if( name == null )
				return string.Empty;

			name = name.Trim();
			if( name.Length >= 2 && name[ 0 ] == '[' && name[ name.Length - 1 ] == ']' )
				name = name.Substring( 1, name.Length - 2 ).Trim();
			return name;
		}
	}
}


/// <summary>
/// The files of the simulator part read a column into an out variable and the files of the
/// client part into a ref variable. The ref forms read by the same rules, except that a column
/// past the end of the row (or an empty cell, for a number) leaves the variable as it was.
/// The class is in the global namespace so that files without "using ValtaNix" find it too.
/// </summary>
public static class NDataReaderRowRef
{
	public static bool GetColumn( this ValtaNix.NDataReader.Row row, int idx, ref string value )
	{
		string read;
		if( !row.GetColumn( idx, out read ) )
			return false;
		value = read;
		return true;
	}

	public static bool GetColumn( this ValtaNix.NDataReader.Row row, int idx, ref int value )
	{
		int read;
		if( !row.GetColumn( idx, out read ) )
			return false;
		value = read;
		return true;
	}

	public static bool GetColumn( this ValtaNix.NDataReader.Row row, int idx, ref uint value )
	{
		uint read;
		if( !row.GetColumn( idx, out read ) )
			return false;
		value = read;
		return true;
	}

	public static bool GetColumn( this ValtaNix.NDataReader.Row row, int idx, ref long value )
	{
		long read;
		if( !row.GetColumn( idx, out read ) )
			return false;
		value = read;
		return true;
	}

	public static bool GetColumn( this ValtaNix.NDataReader.Row row, int idx, ref ulong value )
	{
		ulong read;
		if( !row.GetColumn( idx, out read ) )
			return false;
		value = read;
		return true;
	}

	public static bool GetColumn( this ValtaNix.NDataReader.Row row, int idx, ref short value )
	{
		short read;
		if( !row.GetColumn( idx, out read ) )
			return false;
		value = read;
		return true;
	}

	public static bool GetColumn( this ValtaNix.NDataReader.Row row, int idx, ref ushort value )
	{
		ushort read;
		if( !row.GetColumn( idx, out read ) )
			return false;
		value = read;
		return true;
	}

	public static bool GetColumn( this ValtaNix.NDataReader.Row row, int idx, ref byte value )
	{
		byte read;
		if( !row.GetColumn( idx, out read ) )
			return false;
		value = read;
		return true;
	}

	public static bool GetColumn( this ValtaNix.NDataReader.Row row, int idx, ref sbyte value )
	{
		sbyte read;
		if( !row.GetColumn( idx, out read ) )
			return false;
		value = read;
		return true;
	}

	public static bool GetColumn( this ValtaNix.NDataReader.Row row, int idx, ref float value )
	{
		float read;
		if( !row.GetColumn( idx, out read ) )
			return false;
		value = read;
		return true;
	}

	public static bool GetColumn( this ValtaNix.NDataReader.Row row, int idx, ref double value )
	{
		double read;
		if( !row.GetColumn( idx, out read ) )
			return false;
		value = read;
		return true;
	}

	public static bool GetColumn( this ValtaNix.NDataReader.Row row, int idx, ref bool value )
	{
		bool read;
		if( !row.GetColumn( idx, out read ) )
			return false;
		value = read;
		return true;
	}

	public static bool GetColumn( this ValtaNix.NDataReader.Row row, int idx, ref char value )
	{
		char read;
		if( !row.GetColumn( idx, out read ) )
			return false;
		value = read;
		return true;
	}
}
