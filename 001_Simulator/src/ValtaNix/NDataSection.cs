using System.Collections;
using System.Collections.Generic;


namespace ValtaNix
{
	/// <summary>
	/// The rows of one section of an NDT text, with a current line. A foreach over the section
	/// gives the rows from the current line on and moves the line past each row it gives, so a
	/// second pass starts where the first stopped until FirstLine goes back.
	/// </summary>
	public class NDataSection : IEnumerable<NDataReader.Row>
	{
		private string m_strName;
		private List<NDataReader.Row> m_kRows = new List<NDataReader.Row>();
		private int m_iCurLine;


		public NDataSection( string name )
		{
			m_strName = name;
		}


		public string Name { get { return m_strName; } }

		public int DataCount { get { return m_kRows.Count; } }

		public void AddRow( NDataReader.Row row )
		{
			m_kRows.Add( row );
		}

		/// <summary>
		/// Goes to the given line (the first by default).
		/// </summary>
		public void FirstLine( int line = 0 )
		{
			m_iCurLine = line;
		}

		/// <summary>
		/// Goes to the next line; false when there is none.
		/// </summary>
		public bool NextLine()
		{
			if( m_iCurLine < m_kRows.Count )
				m_iCurLine++;

			return m_iCurLine < m_kRows.Count;
		}

		/// <summary>
		/// The row at the current line; null past the last row.
		/// </summary>
		public NDataReader.Row GetCurrentRow()
		{
			if( m_iCurLine < 0 || m_iCurLine >= m_kRows.Count )
				return null;

			return m_kRows[ m_iCurLine ];
		}

		public IEnumerator<NDataReader.Row> GetEnumerator()
		{
			while( m_iCurLine >= 0 && m_iCurLine < m_kRows.Count ) {
				NDataReader.Row row = m_kRows[ m_iCurLine ];
				m_iCurLine++;
				yield return row;
			}
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}
}
