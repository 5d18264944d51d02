/*
 * Two IContextLoader implementations read a whole text into a string, one from a disk file and one
 * from a Unity TextAsset resource. Both set context to an empty string first and return false on
 * any exception.
 */
using System;
using System.IO;
using System.Text;
using UnityEngine;


namespace ValtaNix
{
	public static class ContextLoader
	{
		public class AtFile : IContextLoader
		{
			public AtFile()
			{
			}

			public bool Load( string path, out string context )
			{
				context = string.Empty;

				try {
					// FileShare.ReadWrite lets the read succeed even while another handle has the
					// file open for writing.
					using (var fs = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
					{
						using(var sr = new StreamReader(fs, Encoding.Default))
						{
							context = sr.ReadToEnd();
						}

						return true;
					}
				}
				catch(Exception)
				{
					return false;
				}
			}

		}


		public class AtUnityResource : IContextLoader
		{
			public AtUnityResource()
			{
			}

			public bool Load( string path, out string context )
			{
				context = string.Empty;

				try
				{
					var ta = UnityEngine.Resources.Load(path) as TextAsset;
					// A missing or non-text resource makes the cast give null, so this throws and
					// the catch returns false.
					context = ta.text;

					return true;
				}
				catch(Exception)
				{
					return false;
				}
			}

		}

	}
}
