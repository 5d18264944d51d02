/*
 * Builds a table of lobby camera positions and rotations, one entry per camera enum value, from
 * the "[LobbyCamera]" section passed to UserParse. The first column of each row is a camera name,
 * which is matched against the enum names. The next six floats give the position and then the
 * rotation. Clear and Release both empty the table, while Initialize and Add do nothing, so rows
 * arrive only through UserParse.
 */
using UnityEngine;
using System.Collections.Generic;

using ValtaNix;

namespace BaseTable
{
    public class TableLobbyConstant : NrTSingleton<TableLobbyConstant>, ITable
    {
        public struct CameraVec
        {
            public Vector3 CameraPos;
            public Vector3 CameraRot;
        }

        public enum eCamera
        {
            None = 0, 
            Strategy, 
            Realm,
            Record, 
            Guild, 
            GeneralInfo, 
        }

        public Dictionary<eCamera, CameraVec> CameraTable = new Dictionary<eCamera, CameraVec>();

        TableLobbyConstant()
        {
        }

        /// <summary>
        /// The match is exact and case-sensitive against the enum member names. Any other text,
        /// including null, maps to None.
        /// </summary>
        eCamera GetCameraType(string name)
        {
            if (name == eCamera.Strategy.ToString())
                return eCamera.Strategy;
            else if (name == eCamera.Realm.ToString())
                return eCamera.Realm;
            else if (name == eCamera.Record.ToString())
                return eCamera.Record;
            else if (name == eCamera.Guild.ToString())
                return eCamera.Guild;
            else if (name == eCamera.GeneralInfo.ToString())
                return eCamera.GeneralInfo;
            
            return eCamera.None;
        }

        public bool Initialize()
        {                        
			return true;
        }


        public void Clear()
        {            
            CameraTable.Clear();
        }

        public void Release()
        {
            CameraTable.Clear();
        }

        public void Add(ISetRow isr)
        { }

        public bool UserParse(NDataReader dr, ITable table, NDataGenericLoader.DataCtor ctor)
        {
			if (dr.BeginSection("[LobbyCamera]"))
				ParseLobbyCamera(dr);

            return true;
        }

        /// <summary>
        /// x, y, z and keyCamera are declared outside the loop and reused for each row. Each row
        /// gets a fresh CameraVec.
        /// </summary>
        void ParseLobbyCamera(NDataReader dr)
        {
            int 	idx;
            float 	x = 0f, y = 0f, z = 0f;
			string 	keyCamera = null;
			eCamera 	eCam;
			
            foreach (NDataReader.Row r in dr)
            {
                idx = 0;

                CameraVec cameraVec;
                cameraVec = new CameraVec();

                r.GetColumn(idx++, ref keyCamera);
				eCam = GetCameraType(keyCamera);                
                r.GetColumn(idx++, ref x);
                r.GetColumn(idx++, ref y);
                r.GetColumn(idx++, ref z);
                cameraVec.CameraPos = new Vector3(x, y, z);

                r.GetColumn(idx++, ref x);
                r.GetColumn(idx++, ref y);
                r.GetColumn(idx++, ref z);
                cameraVec.CameraRot = new Vector3(x, y, z);

                // Dictionary.Add throws when a camera name repeats. It also throws when two
                // unrecognized names both map to None.
                CameraTable.Add(eCam, cameraVec);
            }
        }
    }
}
