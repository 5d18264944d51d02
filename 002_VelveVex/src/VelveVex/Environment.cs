/*
 * Holds the resource paths for VelveVex assets and the develop-mode flag: the resource directory
 * is "VelveVex/", presets live under "Resources/VelveVex/" and path functions under
 * "Resources/VelveVex/PathFunc/".
 */
namespace VelveVex
{
    using System;
    using UnityEngine;

    //-------------------------------------------------------------------------
    public static class Environment
    {
        static string mResDirName = "VelveVex/";

        /// <summary>
        /// Static fields initialise in textual order, so mResDirName must stay above this line or
        /// ResDirName returns null here.
        /// </summary>
        static string mResPath = "Resources/" + ResDirName;
        static string mSubResPath = mResPath + "PathFunc/";

        //---------------------------------------------------------------------
        public static string ResDirName
        {
            get { return mResDirName; }
        }
        //---------------------------------------------------------------------
        public static string PresetPath
        {
            get { return mResPath; }
        }

        //---------------------------------------------------------------------
        public static string PathFuncPath
        {
            get { return mSubResPath; }
        }

        //---------------------------------------------------------------------
        public static string MakePathFuncPath(string presetName, PathFunc func)
        {
            // A preset "Arrow" with an UpShoot function gives
            // "Assets/Resources/VelveVex/PathFunc/Arrow_UpShoot.asset".
            return string.Format("Assets/{0}{1}_{2}.asset", mSubResPath, presetName, func.GetType().Name);
        }

        //---------------------------------------------------------------------
        public static bool IsDevelopMode
        {
            get
            {
               // True only in the Windows or macOS editor.
               return Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor;
            }
        }
    }
}
