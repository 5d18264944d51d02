/*
 * Keeps two process-wide caches keyed by map id: grid maps loaded from "gridinfo_<name>.json" and
 * road-point sets loaded from "RoadPoint_<id>.json". Each loader reads the whole file, renames the
 * assembly in embedded type names to SimBattle, and deserializes with fastJSON. It stores the
 * result only if the id is not already present. Lookups return null for unknown ids, and Clear
 * empties both caches at once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.IO;

namespace NavMeshPlus.Plugin {
    public static class GridMapCache
    {
        /// <summary>
        /// Road-point data per map id, filled by AddRoadPoint and emptied by Clear.
        /// </summary>
        static Dictionary<int, RoadPointSystem.RoadPoints> rpCache = new Dictionary<int, RoadPointSystem.RoadPoints>();


        /// <summary>
        /// Grid maps per map id. NavGridService.AddContext4Server clones from this cache.
        /// </summary>
        static Dictionary<int, GridCells> _maps = new Dictionary<int, GridCells>();
        public static bool AddGridMap(int id, string name, string path)
        {
            // An id that is already loaded is never reloaded; the existing entry stays and the
            // call reports false.
            if (_maps.ContainsKey(id))
            {
                MPLOG.LogWarning(string.Format("GridMapCache.AddGridMap({0}, {1}", id.ToString(), name));
                return false;
            }



            // The file is looked up under the "@server" subfolder of path.
            var fileName = Path.Combine(path, "@server", string.Format("gridinfo_{0}.json", name));
            var _json = string.Empty;
            try
            {
                // FileShare.ReadWrite lets the file be opened even while another handle has it
                // open for writing.
                using (var fs = new System.IO.FileStream(fileName, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.ReadWrite))
                {
                    // The true argument lets the reader switch encoding when the file starts with
                    // a byte-order mark; otherwise it uses Encoding.Default.
                    using (var file = new StreamReader(fs, System.Text.Encoding.Default, true))
                    {
                        _json = file.ReadToEnd();
                    }
                }
            } catch(Exception e)
            {
                MPLOG.LogError(e.ToString());
                return false;
            }


            var errorString = string.Empty;
            GridCells gridMap = null;
            try
            {
                // Type names stored in the JSON carry an assembly name. Rewriting it lets fastJSON
                // look the types up in the SimBattle assembly.
                if(_json.Contains(", Assembly-CSharp-firstpass"))
                {
                    _json = _json.Replace(", Assembly-CSharp-firstpass", ", SimBattle");
                }
                gridMap = fastJSON.JSON.ToObject<GridCells>(_json);
            } catch(Exception e)
            {
                errorString = e.ToString();
            }
            
            // A deserialization exception logs and returns false, leaving the cache unchanged for
            // this id.
            if(!string.IsNullOrEmpty(errorString))
            {
                MPLOG.LogError(errorString);
                return false;
            }

            _maps.Add(id, gridMap);
            return true;
        }

        public static GridCells GetGridMap(int id)
        {
            if (!_maps.ContainsKey(id))
            {
                return null;
            }

            return _maps[id];
        }

        public static void Clear()
        {
            _maps.Clear();
            rpCache.Clear();
        }

        public static void GenHashKeyGridCells(int id)
        {
            if (_maps.ContainsKey(id))
            {
                var GC = _maps[id];
                GC.GenHashKeyGridCells();
            }
        }

        /// <summary>
        /// Unlike AddGridMap, the file name is built from the numeric id, and a missing file
        /// returns false without logging. Exceptions while reading or parsing are not caught here.
        /// </summary>
        public static bool AddRoadPoint(int id, string path)
        {
            var roadPointFN = Path.Combine(path, "rpData", string.Format("RoadPoint_{0}.json", id.ToString()));
            if (!System.IO.File.Exists(roadPointFN)) return false;

            if (rpCache.ContainsKey(id))
            {
                MPLOG.LogWarning(string.Format("already add roadPoint : {0}", roadPointFN));
                return false;
            }

            string _json = string.Empty;

            // The file is decoded as UTF-16 (Encoding.Unicode), a different encoding from the grid
            // map files.
            using (var file = new System.IO.StreamReader(roadPointFN, System.Text.Encoding.Unicode))
            {
                _json = file.ReadToEnd();
                file.Close();
            }
            // An empty file, or a parse that yields null, returns false and caches nothing.
            if (_json == string.Empty)
                return false;

            RoadPointSystem.RoadPoints temp = null;
            if(_json.Contains(", Assembly-CSharp-firstpass"))
            {
                _json = _json.Replace(", Assembly-CSharp-firstpass", ", SimBattle");
            }
            temp = fastJSON.JSON.ToObject<RoadPointSystem.RoadPoints>(_json);

            if (temp == null)
                return false;

            rpCache.Add(id, temp);
            return true;
        }

        public static RoadPointSystem.RoadPoints GetGridRoadPoint(int id)
        {
            if (!rpCache.ContainsKey(id))
                return null;
            return rpCache[id];
        }
    }
}
