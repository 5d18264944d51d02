/*
 * Writes per-frame simulation debug lines to a text file in a SimDbgLog folder under Unity's
 * persistent data path. SetFileName closes any open file and picks a new timestamped name, the
 * file is opened only on the first Log call after that, and Finish closes it. A write failure
 * turns logging off for the rest of the object's life.
 */
using System;
using UnityEngine;
using System.IO;
namespace Simulator 
{
	public class FrameHashLog
	{
		private static string directory = Application.persistentDataPath + "/SimDbgLog";
		private static string LogPath = Application.persistentDataPath + "/SimDbgLog/";
		private string fileName;
		private FileStream fs;
		private StreamWriter writer;
		public bool active = true;
		public FrameHashLog()
		{
		}
		public void SetFileName(string battleType, long chiefUid, long plunderID)
		{
			Finish();
			if(!active)
				return;
			if (!Directory.Exists(directory))
			{             
				Directory.CreateDirectory(directory);
			}
			
			// For battleType "PVP", chiefUid 5 and plunderID 7 this yields
			// ".../SimDbgLog/<timestamp>_PVP_5_7.txt".
			fileName = LogPath+DateTime.Now.ToString("yyyyMMdd_hhmmss") + "_" + battleType + "_" + chiefUid + "_" + plunderID +".txt";
		}
		
		private void CreateFile()
		{	
			if(string.IsNullOrEmpty((fileName)))
				return ;
			fs = new FileStream(fileName, FileMode.Create);
			writer = new StreamWriter(fs);
		}
		
		public void Finish()
		{
			fileName = string.Empty;
			if(writer != null)
			{
				writer.Close();
				writer = null;
			}
			if(fs != null)
			{
				fs.Close();
				fs = null;
			}
		}
		
		public void Log(int frame, double time, string logmsg)
		{
			try
			{
				// After Finish the name is empty, so CreateFile returns without opening anything
				// and Log writes nothing until SetFileName runs again.
				if(active && fs == null)
					CreateFile();
				// Frame 12, time 3.456 and message "x" give the line "[12 3.46] x".
				if(writer != null)
	                writer.WriteLine(string.Format("[{0} {1:0.00}] {2}", frame, time, logmsg));
            }

            catch (Exception ex)
            {
                MPLOG.LogServerError(ex.ToString());
                // With active false, SetFileName stops right after Finish and Log never reopens a
                // file.
                active = false;
                Finish();
            }
        }	
	}
}
