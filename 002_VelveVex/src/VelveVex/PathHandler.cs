/*
 * Base for handlers that attach a shooter component to a target GameObject and drive one move with
 * it. LoadScript_ loads a preset prefab, makes sure the target carries component T and copies the
 * preset's settings into it. It then records the component as mShooter and leaves it disabled.
 * MoveTo sets departure, destination and duration and fires. Callbacks added through OnFinish and
 * OnUpdate go to the shooter and are also recorded here, so FinishAction_ can detach them when the
 * move ends.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace VelveVex
{
    public abstract class PathHandler : IDisposable
    {
        //---------------------------------------------------------------------
        public event Action OnFinish
        {
            // The accessors use mShooter directly, so subscribing before LoadScript_ has set it
            // throws NullReferenceException.
            add { mFinishCallbacks.Add(value); mShooter.OnFinish += value; }
            remove { mFinishCallbacks.Remove(value); mShooter.OnFinish -= value; }
        }

        public event Action<float> OnUpdate
        {
            add { mUpdateCallbacks.Add(value); mShooter.OnUpdate += value; }
            remove { mUpdateCallbacks.Remove(value); mShooter.OnUpdate -= value; }
        }

        protected IShooter mShooter = null;
        List<Action> mFinishCallbacks = new List<Action>();
        List<Action<float>> mUpdateCallbacks = new List<Action<float>>();

        /// <summary>
        /// Shared by all handlers for the life of the app and keyed by preset name; it is used only
        /// outside develop mode.
        /// </summary>
        static Dictionary<string, GameObject> mCachedResource = new Dictionary<string, GameObject>();
        static GameObject mRoot = null;


        //---------------------------------------------------------------------
        protected T LoadScript_<T>(GameObject target, string curvePresetName) where T : MonoBehaviour
        {
            if (target == null)
            {
                throw new NullReferenceException(string.Format("", curvePresetName));
            }

            //리소스는 Resource 폴더에서 가급적 로드해야된다.(Android plug-in 관련)
            var loadObj = LoadResource_(curvePresetName);

            if (loadObj != null)
            {
                var srcPath = loadObj.GetComponent<T>();

                var dest = target.GetComponent<T>();
                // Only a newly added component receives a cloned path function here; an existing
                // one keeps its own.
                if (dest == null)
                {
                    //타겟의 클래스생성.
                    dest = target.AddComponent<T>();
                    var srcFunc = srcPath as VelveVex.IPathFunc;
                    var destFunc = dest as VelveVex.IPathFunc;
                    if (srcFunc != null && destFunc != null)
                    {
                        destFunc.PathFunc = VelveVex.PathFuncFactory.Clone(srcFunc.PathFunc);
                    }
                }

                var editShooter = dest as VelveVex.IEditShooter;
                if (editShooter != null)
                {
                    // Settings are copied on every load, including onto a component that was
                    // already present.
                    editShooter.CopyFrom(srcPath as VelveVex.IEditShooter);
                }
                mShooter = dest as VelveVex.IShooter;

                // Kept disabled so it does not start moving before Fire enables or restarts it.
                dest.enabled = false;

                return dest;
            }

            throw new Exception(string.Format("", curvePresetName));
        }

        protected static GameObject LoadResource_(string presetName)
        {
            GameObject retVal = null;
            // In develop mode the preset is loaded fresh on every call; otherwise the first load
            // is instantiated once and reused.
            bool useCache = !VelveVex.Environment.IsDevelopMode;
            TsLoadRequest.LoadType loadType = TsLoadRequest.LoadType.Resources;

            if (useCache)
            {
                //같은 리소스는 캐시를 사용하도록 한다.
                if (mCachedResource.TryGetValue(presetName, out retVal) == false)
                {
                    //캐시를 저장할 루트가 없을 경우 하나 생성.
                    if (mRoot == null)
                    {
                        mRoot = new GameObject("@VelveVexCache");
                        GameObject.DontDestroyOnLoad(mRoot);
                    }

                    //리소스 로드
                    var loadObj = TsLoaderManager.Instance.Load_Object(VelveVex.Environment.ResDirName + presetName, loadType);

                    //리소스 등록
                    retVal = GameObject.Instantiate(loadObj) as GameObject;
                    retVal.transform.parent = mRoot.transform;
                    // The cached copy stays inactive under the persistent root so its components
                    // do not run.
                    retVal.SetActive(false);
                    GameObject.DontDestroyOnLoad(retVal);

                    //retnul이 널이 아니면 cache에 등록.
                    if (retVal != null)
                    {
                        mCachedResource.Add(presetName, retVal);
                    }
                }
            }
            else
            {
                //리소스 로드
                retVal = TsLoaderManager.Instance.Load_Object(VelveVex.Environment.ResDirName + presetName, loadType);
            }

            return retVal;
        }

        public void Dispose()
        {
        }

        public void MoveTo(Vector3 start, Vector3 end, float duration)
        {
            if (mShooter == null)
            {
                throw new Exception(string.Format("객체 초기화 에러가 섞여져 있었습니다. (Class Type = \"{0}\")", this.GetType()));
            }

            mShooter.Departure = start;
            mShooter.Destination = end;
            mShooter.Duration = duration;
            // Subscribed after the caller's callbacks, so it runs last and detaches everything
            // once the shooter raises OnFinish.
            mShooter.OnFinish += FinishAction_;
            mShooter.Fire();
        }

        /// <summary>
        /// Disables the shooter, then removes itself and every recorded callback from the shooter's
        /// events and empties both lists, so a later move on the same component does not repeat
        /// them. Removing during the invocation does not change the call in progress, because
        /// delegate invocation lists are immutable.
        /// </summary>
        private void FinishAction_()
        {
            (mShooter as MonoBehaviour).enabled = false;

            mShooter.OnFinish -= FinishAction_;

            foreach (var cb in mFinishCallbacks)
            {
                mShooter.OnFinish -= cb;
            }
            mFinishCallbacks.Clear();

            foreach (var cb in mUpdateCallbacks)
            {
                mShooter.OnUpdate -= cb;
            }
            mUpdateCallbacks.Clear();
        }



    }
}
