using System;
using System.Collections.Generic;
using System.IO;


namespace ValtaNix
{
	/// <summary>
	/// The game's texts, in groups ("System", "Interface", "PvP" ...), each a map of key to text.
	///
	/// A text file is an NDT text (see NDataReader) whose [Table] rows are: key, text.
	/// The group list file names the text files, in the rows of the section it is asked for
	/// ("[TextFiles]"): group, file name (relative to the list's folder).
	/// Group names are matched in any case ("Interface" and "interface" are one group).
	/// </summary>
	public class NTextManager : NrTSingleton<NTextManager>
	{
		private Dictionary<string, Dictionary<string, string>> m_kGroups = new Dictionary<string, Dictionary<string, string>>( StringComparer.OrdinalIgnoreCase );

		private NTextManager()
		{
		}


		/// <summary>
		/// The text of key in group, with "{0}", "{1}" ... replaced by args; string.Empty when the
		/// group or the key is unknown.
		/// </summary>
		public string GetText( string group, string key, params object[] args )
		{
			Dictionary<string, string> texts;
			string text;
			if( group == null || key == null || !m_kGroups.TryGetValue( group, out texts ) || !texts.TryGetValue( key, out text ) )
				return string.Empty;

			if( args != null ) {
				for( int i = 0; i < args.Length; i++ )
					text = text.Replace( "{" + i + "}", Convert.ToString( args[ i ] ) );
			}

			return text;
		}

		public string GetText( string group, int key, params object[] args )
		{
			return GetText( group, key.ToString(), args );
		}

		/// <summary>
		/// Makes the group known (empty if it was not). With bReset, a known group loses its texts.
		/// </summary>
		public void RegistTextGroup( string groupKey, bool bReset )
		{
			Dictionary<string, string> texts;
			if( !m_kGroups.TryGetValue( groupKey, out texts ) ) {
				m_kGroups.Add( groupKey, new Dictionary<string, string>() );
			}
			else if( bReset ) {
				texts.Clear();
			}
		}

		/// <summary>
		/// Loads every group that the list file names in the given section. False when the list
		/// or one of its text files does not load; the others are loaded all the same.
		/// </summary>
		public bool LoadFromGroupList( string listPath, bool useMD5, string section )
		{
			NDataReader dr = new NDataReader();
			dr.UseMD5 = useMD5;

			if( !dr.Load( listPath ) || !dr.BeginSection( section ) )
				return false;

			string folder = Path.GetDirectoryName( listPath ) ?? string.Empty;
			bool result = true;

			foreach( NDataReader.Row row in dr ) {
				string groupKey;
				string fileName;
				row.GetColumn( 0, out groupKey );
				row.GetColumn( 1, out fileName );

				RegistTextGroup( groupKey, false );

				NDataReader textReader = new NDataReader();
				textReader.UseMD5 = useMD5;
				if( !textReader.Load( Path.Combine( folder, fileName ) ) ) {
					result = false;
					continue;
				}

				AddTexts( groupKey, textReader );
			}

			return result;
		}

		/// <summary>
		/// Loads a group from the engine's resources: the text asset filePath + fileName (the MD5
		/// name of fileName with useMD5). False when there is no such text or it has no [Table].
		/// </summary>
		public bool LoadTextGroupFromResource( string groupKey, string fileName, string filePath, bool useMD5 )
		{
			string text = LoadTextResources( filePath + ( useMD5 ? NDataReader.GetMD5( fileName ) : fileName ) );

			NDataReader dr = new NDataReader();
			if( !dr.LoadFrom( text ) )
				return false;

			RegistTextGroup( groupKey, false );
			return AddTexts( groupKey, dr );
		}

		/// <summary>
		/// The text of a text asset of the engine's resources; null when there is none.
		/// </summary>
		public string LoadTextResources( string path )
		{
			string text;
			if( !new ContextLoader.AtUnityResource().Load( path, out text ) )
				return null;

			return text;
		}

		/// <summary>
		/// Adds the [Table] rows of a data text to a group. False when the text has no [Table].
		/// </summary>
		private bool AddTexts( string groupKey, NDataReader dr )
		{
			if( !dr.BeginSection( "[Table]" ) )
				return false;

			Dictionary<string, string> texts = m_kGroups[ groupKey ];
			foreach( NDataReader.Row row in dr ) {
				string key;
				string text;
				row.GetColumn( 0, out key );
				row.GetColumn( 1, out text );
				texts[ key ] = text;
			}

			return true;
		}
	}
}
