/*
 * Walks a directory tree and records every file and subdirectory under it, along with the summed
 * byte size of those files. It skips any folder named ".svn" together with its contents. Dir
 * clears earlier results before each walk, so the lists and total describe only the latest call.
 * Errors are swallowed. A folder that cannot be read ends only its own branch, and anything
 * already gathered stays.
 */
using System;
using System.Collections.Generic;
using System.IO;


namespace ValtaNix
{
	public class NDirList
	{
		protected List<FileInfo> m_kFileInfo = new List<FileInfo>();
		protected List<DirectoryInfo> m_kDirectoryInfo = new List<DirectoryInfo>();
		/// <summary>
		/// Sum of Length over every listed file, in bytes. Reset sets it back to 0.
		/// </summary>
		long m_lTotalFileSize;


		// Constructor
		public NDirList() { }


		// Public Function
		public void Dir( string strDir ) {
			try {
				Reset();

				DirectoryInfo srcDirectory = new DirectoryInfo( strDir );

				Recursive( ref srcDirectory, strDir );

			} catch( Exception ) {	// 가장 높은 레벨의 예외는 여기서만 잡아야 한다. 하위레벨이 처리한 예외를 굳이 여기서 잡을 필요는 없다.
			}

		}




		// Helper Function
		private void Reset() {
			m_kFileInfo.Clear();
			m_kDirectoryInfo.Clear();
			m_lTotalFileSize = 0;
		}


		// 재귀적으로 처리
		private bool Recursive( ref DirectoryInfo dir, string root ) {
			try {

				FileInfo[] workFiles = dir.GetFiles();

				// 파일들..
				foreach( FileInfo sourceSubFileInfo in workFiles ) {
					m_kFileInfo.Add( sourceSubFileInfo );	// 파일리스트에 추가
					m_lTotalFileSize += sourceSubFileInfo.Length;	// 사이즈 누적
				}



				DirectoryInfo[] subDirs = dir.GetDirectories();

				foreach( DirectoryInfo sourceSubDirInfo in subDirs ) {
					if( sourceSubDirInfo.Name.ToString() == ".svn" ) {
						continue;
					}

					// A foreach iteration variable cannot be passed by ref, so it is copied into
					// this local first.
					DirectoryInfo wrapper = sourceSubDirInfo;
					m_kDirectoryInfo.Add( sourceSubDirInfo );	// 디렉토리 리스트에 추가

					// 깊이 우선
					Recursive( ref wrapper, root + "/" + wrapper.Name );
				}


			} catch( Exception ) {
				return false;
			}

			return true;
		}

		


		// Static Function
		public static string SizeToString( double size ) {

			int count = 0;
			double num = size;

			// Divides by 1024 while the value is above 1024 and counts the steps to pick the unit.
			// For example, 1536 becomes 1.50 with count 1, giving "1.50KB", while exactly 1024
			// stays in bytes.
			while( num > 1024.0 ) {
				num /= 1024.0;
				count++;
			}

			const string kNums = "N2";
			string[] Token = new string[] { "byte", "KB", "MB", "GB", "TB", "PB", "EB", "ZB", "YB", "(Error)" };
			return string.Format( "{0:" + kNums + "}{1}", num, Token[ count ] );
		}





		// Accessor
		public long TotalFileSize { get { return m_lTotalFileSize; } }
		/// <summary>
		/// Applies the same unit conversion as SizeToString to the stored total.
		/// </summary>
		public string TotalSizeString {
			get {

				int count = 0;
				double num = m_lTotalFileSize;

				while( num > 1024.0 ) {
					num /= 1024.0;
					count++;
				}

				const string kNums = "N2";
				string[] Token = new string[] { "byte", "KB", "MB", "GB", "TB", "PB", "EB", "ZB", "YB", "(Error)" };
				return string.Format( "{0:" + kNums + "}{1}", num, Token[count] );
			}

		}

		/// <summary>
		/// Returns the live list rather than a copy, so the next Dir call clears what callers hold.
		/// </summary>
		public List<FileInfo> FileList { get { return m_kFileInfo; } }
		public int FileCount { get { return m_kFileInfo.Count; } }

		public List<DirectoryInfo> DirectoryList { get { return m_kDirectoryInfo; } }
		public int DirectoryCount { get { return m_kDirectoryInfo.Count; } }

	}
}
