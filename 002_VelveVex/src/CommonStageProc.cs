/*
 * Holds helpers shared by stages. MemoryCleaning forces garbage collection on a worker thread and
 * polls its running flag on each resume. It then logs the managed heap size and waits for Unity to
 * finish unloading unused assets. UnloadScene switches to the scene named "empty".
 */
using System.Collections;
using UnityEngine;

public static class TsGC
{
    public static bool _isRunning = false;
    public static bool IsRunning
    {
        get { return _isRunning; }
    }

    public static void ThreadFunc()
    {
        System.GC.Collect();
        System.GC.Collect();
        System.GC.Collect();
        System.GC.Collect();
        System.GC.Collect();
        System.GC.Collect();
        System.GC.Collect();
        System.GC.Collect();
        System.GC.Collect();
        System.GC.Collect();
        System.GC.WaitForPendingFinalizers();

        _isRunning = false;
    }

    public static void Collect()
    {
        // The flag is raised before the thread starts, so a poll right after Collect cannot see
        // false before the collection begins.
        _isRunning = true;

        System.Threading.Thread thread = new System.Threading.Thread(new System.Threading.ThreadStart(ThreadFunc));
        thread.Start();
    }
}

public static class CommonStageProc
{
    public static IEnumerator UnloadScene()
    {
        yield return 0;

        Application.LoadLevel("empty");
        yield return 0;
    }

    public static IEnumerator MemoryCleaning()
    {
        yield return 0;

        TsGC.Collect();
        while (TsGC._isRunning) yield return 0;
        
        LogHeapMemory();

        AsyncOperation wait = Resources.UnloadUnusedAssets();
        while (!wait.isDone) yield return 0;
    }

    static void LogHeapMemory()
    {
        long used_heap = UnityEngine.Profiler.GetMonoUsedSize();
        // Bytes become kilobytes by integer division; for example, 3,145,728 bytes become 3072.
        used_heap /= 1024;

        NDebug.Log("{0} : {1}Kb",
            Application.loadedLevelName,
            used_heap);
    }
}
