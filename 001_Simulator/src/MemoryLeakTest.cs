/*
 * Runtime debugging helper for memory and timing. Instance creates a persistent GameObject
 * carrying this component the first time it is read. AddList tracks objects through weak
 * references. In the on-screen buttons, "Clear" forces a garbage collection and "Show" logs the
 * types still alive, so pressing Clear and then Show lists what survived. StartTime and EndTime
 * measure real time between two calls.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

public class MemoryLeakTest : MonoBehaviour{

    /// <summary>
    /// Once the GameObject is destroyed, Unity's null check makes this compare equal to null, and
    /// Instance builds a new one.
    /// </summary>
    static MemoryLeakTest Inst;

    List<System.WeakReference> weakList = new List<System.WeakReference>();
    /// <summary>
    /// Keeps the buffers from MakeHeapGarbage reachable so the collector cannot free them.
    /// </summary>
    List<System.Text.StringBuilder> stringList = new List<System.Text.StringBuilder>();

    float checkTime = 0.0f;
    bool isCheck = false;

    private MemoryLeakTest()
    {}

    public static MemoryLeakTest Instance
    {
        get
        {
            if (Inst == null)
            {
                GameObject obj = new GameObject("@MemoryLeakTest");
                Inst = obj.AddComponent<MemoryLeakTest>();

                if (Inst == null)
                {
                    Debug.LogError("UIFormManager Component Create Fail");
                    return null;
                }

                DontDestroyOnLoad(obj);
            }
            return Inst;
        }
    }

    public void LogHeapMemory()
    {
        long memory = Profiler.GetMonoUsedSize();
        // Bytes to kilobytes with integer division, for example 1,500,000 bytes gives 1464 Kb.
        memory /= 1024;
        Debug.LogError(Application.loadedLevelName + " : " + memory + " Kb ");
    }

    public void AddList(object obj)
    {
        System.WeakReference reference = new System.WeakReference(obj);
        weakList.Add(reference);
    }

    public void MakeHeapGarbage()
    {
        // The capacity is 52,428,800 characters, so each call adds one large buffer that stays
        // alive through stringList.
        stringList.Add(new System.Text.StringBuilder(1024 * 1024 * 50));
    }

    /// <summary>
    /// 강제로 리소스를 로딩한다.
    /// </summary>
    public void MakeResourceGarbage()
    {
        string path = "D:\\Projects\\Project_TT\\TT_Data\\dev\\artresources\\ui\\TIP\\text key 1.png_mobile_and.assetbundle";

        // Opens a fixed file for reading, with other readers allowed, and closes it at once. It
        // throws if the file is missing.
        using(System.IO.FileStream fs = new System.IO.FileStream(path, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read))
        {}
    }

    void OnGUI()
    {
        if (GUI.Button(new Rect(10, 10, 90, 90), "Show"))
        {
            foreach (System.WeakReference obj in weakList)
            {
                if(obj.Target != null)
                    Debug.LogError("안 지워짐 : " + obj.Target.GetType());
            }
        }

        if (GUI.Button(new Rect(100, 10, 90, 90), "Delete"))
        {
            MakeResourceGarbage();
        }

        if (GUI.Button(new Rect(200, 10, 90, 90), "Clear"))
        {
            System.GC.Collect();
        }

        if (GUI.Button(new Rect(300, 10, 90, 90), "Scene Chang"))
        {

        }
    }

    IEnumerator UnloadAssets()
    {
        // The coroutine resumes only after the unload operation has finished, then logs "Finish".
        yield return Resources.UnloadUnusedAssets();
        Debug.LogError("Finish");
    }

    public void StartTime()
    {
        checkTime = Time.realtimeSinceStartup;
        isCheck = false;
    }

    /// <summary>
    /// Only the first call after each StartTime logs. Later calls do nothing until StartTime resets
    /// the flag.
    /// </summary>
    public void EndTime()
    {
        if (isCheck == false)
        {
            // Elapsed seconds since StartTime. Without a StartTime call, checkTime is 0, so this
            // gives the time since startup.
            float time = Time.realtimeSinceStartup - checkTime;
            Debug.LogError("걸린 시간 : " + time);
            isCheck = true;
        }
    }

    IEnumerator MemoryLog()
    {
        yield return null;
    }
}
