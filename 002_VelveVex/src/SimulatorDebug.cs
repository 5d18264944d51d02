/*
 * Measures and draws debug figures for a running simulation. MemoryByUnity adds up the runtime
 * memory of every object Unity holds. LatencyCounter sits on a camera and stamps the time of each
 * Update. Each AddStat call takes a ping, samples the logic delay (time since that stamp) and the
 * simulator's wait delay, and pushes them into a fixed-size StatCounter ring buffer. After the
 * camera renders, it draws the buffered samples as three stacked bands inside an outlined box.
 * Start must run before AddStat records anything, because the buffer is created there.
 */
using UnityEngine;

public class MemoryByUnity
{
    public MemoryByUnity()
    {
    }

    /// <summary>
    /// Walks every object Unity holds, including assets and hidden ones, and returns the total in
    /// whole mebibytes: the byte sum is shifted right by 20, so 5,000,000 bytes gives 4.
    /// </summary>
    public static int GetObjectTypeTotalMemory()
    {
        var typelist = Resources.FindObjectsOfTypeAll(typeof(UnityEngine.Object));
        int totalBytes = 0;
        for (int i = 0; i < typelist.Length; i ++)
        {
            totalBytes += Profiler.GetRuntimeMemorySize(typelist[i]);
        }

        return totalBytes >> 20;
    }
}



/// <summary>
/// RequireComponent keeps a Camera on the same object, which Unity needs in order to call
/// OnPostRender on this script.
/// </summary>
[RequireComponent(typeof(Camera))]
public class LatencyCounter : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; if several instances exist, the last one to wake is the one held here.
    /// </summary>
    static public LatencyCounter Instance { get; private set; }
    public int Count = 100;
    public float SCALE = 0.15f;
    public Vector2 ORGIN = new Vector2(-0.85f, 0.7f);
    public float LastUpdateTime { get; private set; }
    /// <summary>
    /// Milliseconds since the last Update, truncated to an int; clamped to 0 if the clock reads
    /// earlier than the stamp.
    /// </summary>
    public int LogicLatency { get { var t = Time.realtimeSinceStartup - LastUpdateTime; if (t < 0) return 0; else return (int)(t * 1000); } }

    Material matLine;
    /// <summary>
    /// Ring buffer of the last Count samples; it stays null until Start, and until then AddStat
    /// returns without recording.
    /// </summary>
    StatCounter<Latency> LatencyStats;

    public struct Latency
    {
        public int logc;
        public int wait;
        public int ping;
        internal Latency(int n, int l, int w)
        {
            ping = n;
            logc = l;
            wait = w;
        }

        /// <summary>
        /// Shared by every Latency value: the delay in milliseconds that maps to full graph height,
        /// changed only through SetSimulatorSyncTime.
        /// </summary>
        internal static float limit = 800;
        /// <summary>
        /// Heights are cumulative so the bands stack: x is logic, y adds wait, z adds ping. For
        /// non-negative delays the rising caps (0.9, 0.95, 0.999) keep each edge at or above the
        /// one below it, even when clamped.
        /// </summary>
        public Vector3 GetLatencyHights()
        {
            Vector3 ret = Vector3.zero;
            ret.x = Normalize(logc, 0.9f);
            ret.y = Normalize(wait + logc, 0.95f);
            ret.z = Normalize(ping + wait + logc, 0.999f);
            return ret;
        }

        public float Normalize(int v, float maxLimit)
        {
            // Ratio of v to limit, capped at maxLimit; with limit 800, v 400 gives 0.5 and v 1000
            // gives the cap.
            var f = v / limit;
            if (f > maxLimit)
                f = maxLimit;
            return f;
        }
    }

    public void SetSimulatorSyncTime(float sync)
    {
        // Floors sync at 200 and doubles it: sync 150 gives a limit of 400, and sync 500 gives
        // 1000.
        if (sync < 200)
            sync = 200;

        Latency.limit = sync * 2;
    }

    /// <summary>
    /// Records a sample only when a battle room, a simulator and the buffer all exist; otherwise it
    /// returns without touching the simulator.
    /// </summary>
    public void AddStat(int ping)
    {
        if (SimBattleStage.battleRoom == null)
            return;

        if (SimBattleStage.simulator == null)
            return;

        if (LatencyStats == null)
            return;

        // The wait figure is read and reset in one call, so each sample covers the wait since the
        // previous AddStat.
        var wait = SimBattleStage.simulator.GetWaitLatencyAndReset();
        var ll = new Latency(ping, LogicLatency, wait);
        LatencyStats.Add(ll);
    }

    void Awake()
    {
        Instance = this;
        LastUpdateTime = Time.realtimeSinceStartup;
    }

    void Update()
    {
        // Refreshes every frame the stamp that LogicLatency measures from.
        LastUpdateTime = Time.realtimeSinceStartup;
    }

    void Start()
    {
        // Count is read once here; changing it later does not resize the buffer, though
        // OnPostRender still uses it for the bar width.
        LatencyStats = new StatCounter<Latency>(Count);
        // Prefills the graph with ping-100 samples, but only if the AddStat guards pass at this
        // moment; otherwise the buffer starts as default zero values.
        for (int i = 0; i < Count; i++)
            AddStat(100);
    }

    void OnPostRender()
    {
        Color colorSend = new Color(0, 1, 1, 0.5f);
        Color colorWait = new Color(1, 0, 0, 0.5f);
        Color colorLogic = new Color(1, 1, 0, 0.5f);

        // GL drawing needs a material pass set first; the material is built on the first render
        // and reused after that.
        _CreateMaterial();
        matLine.SetPass(0);

        //작동확인 테스트용
        GL.Begin(GL.LINES);
        // Draws a horizontal line at half the box height, then the box outline, widened by 0.0005
        // on the sides and bottom and 0.001 at the top so it sits just outside the bands.
        GL.Color(new Color(1, 0, 0, 0.75f));
        var xmin = ORGIN.x - SCALE;
        var xmax = ORGIN.x + SCALE;
        var ymin = ORGIN.y;
        var ymax = ORGIN.y + SCALE;

        GL.Vertex3(xmin, ORGIN.y + SCALE * 0.5f, 0);
        GL.Vertex3(xmax, ORGIN.y + SCALE * 0.5f, 0);

        xmin -= 0.0005f; xmax += 0.0005f; ymin -= 0.0005f; ymax += 0.001f;
        GL.Color(new Color(1, 1, 0, 0.75f));
        GL.Vertex3(xmin, ymin, 0);
        GL.Vertex3(xmax, ymin, 0);
        GL.Vertex3(xmax, ymin, 0);
        GL.Vertex3(xmax, ymax, 0);
        GL.Vertex3(xmax, ymax, 0);
        GL.Vertex3(xmin, ymax, 0);
        GL.Vertex3(xmin, ymax, 0);
        GL.Vertex3(xmin, ymin, 0);
        GL.End();
        //테스트용 끝

        double xLength = 1.0 / Count * SCALE * 2;

        // Each sample advances x by 2*SCALE/Count, so samples run left to right from oldest to
        // newest; with Count 100 and SCALE 0.15 each step is 0.003. Each strip pairs a top and a
        // bottom vertex per sample, and this first band fills from the baseline up to the logic
        // height.
        GL.Begin(GL.TRIANGLE_STRIP);
        GL.Color(colorSend);
        double x = ORGIN.x - SCALE;
        for (int i = 0; i < LatencyStats.Length; i++)
        {
            var v = LatencyStats[i].GetLatencyHights();
            GL.Vertex3((float)x, ORGIN.y + v.x * SCALE, 0);
            GL.Vertex3((float)x, ORGIN.y, 0);
            x += xLength;
        }
        GL.End();

        // The second band fills between the logic height and logic plus wait.
        GL.Begin(GL.TRIANGLE_STRIP);
        GL.Color(colorWait);
        x = ORGIN.x - SCALE;
        for (int i = 0; i < LatencyStats.Length; i++)
        {
            var v = LatencyStats[i].GetLatencyHights();
            GL.Vertex3((float)x, ORGIN.y + v.y * SCALE, 0);
            GL.Vertex3((float)x, ORGIN.y + v.x * SCALE, 0);
            x += xLength;
        }
        GL.End();

        // The top band fills between logic plus wait and the full total including ping.
        GL.Begin(GL.TRIANGLE_STRIP);
        GL.Color(colorLogic);
        x = ORGIN.x - SCALE;
        for (int i = 0; i < LatencyStats.Length; i++)
        {
            var v = LatencyStats[i].GetLatencyHights();
            GL.Vertex3((float)x, ORGIN.y + v.z * SCALE, 0);
            GL.Vertex3((float)x, ORGIN.y + v.y * SCALE, 0);
            x += xLength;
        }
        GL.End();
    }

    void _CreateMaterial()
    {
        // Built once; HideAndDontSave keeps the material and its shader out of the hierarchy,
        // unsaved, and outside scene unloading.
        if (!matLine)
        {
            matLine = new Material("Shader \"Lines/Colored Blended\" {SubShader { Pass {   BindChannels { Bind \"Color\",color }   Blend SrcAlpha OneMinusSrcAlpha   ZWrite Off Cull Off Fog { Mode Off }}}}");
            matLine.hideFlags = HideFlags.HideAndDontSave;
            matLine.shader.hideFlags = HideFlags.HideAndDontSave;
        }
    }
}

/// <summary>
/// Fixed-size circular buffer: Add overwrites the oldest slot, and the indexer reads relative to
/// the write position, so index 0 is the oldest and Length-1 the newest. With 4 slots, after adding
/// a to e the slots hold e,b,c,d with curIndex 1, so this[0] is b and this[3] is e.
/// </summary>
public class StatCounter<T>
{
    T[] _values;
    T _empty;

    /// <summary>
    /// count must be at least 1, since slot 0 is read here; _empty takes the type's default value.
    /// </summary>
    public StatCounter(int count)
    {
        _values = new T[count];
        _empty = _values[0];
        curIndex = 0;
    }

    internal void Add(T val)
    {
        _values[curIndex] = val;
        curIndex = (curIndex + 1) % _values.Length;
    }

    public T this[int index]
    {
        get
        {
            // Offsets by the write position so reads run oldest first; index is expected to be in
            // 0..Length-1.
            index = (curIndex + index) % _values.Length;
            if (index >= _values.Length)
                return _empty;
            return _values[index];
        }
    }

    public int Length { get { return _values.Length; } }
    private int curIndex;
}
