/*
 * Debug overlay. Each frame, while it is visible and GlobalFunc.ViewFPS is on, Update writes
 * memory, FPS and GC figures. During a PvP battle it also writes per-player unit and resource
 * counts and ping values. Ping data arrives from outside: Set_Ping stores the latest array,
 * Set_Ping_Stack copies it into a ten-slot ring, and Cal_AveragePing logs an average of the last
 * three slots every two seconds. Set_EndStatusCheck replaces the ping line with a fixed message.
 */
using UnityEngine;

public class MemoryCheckDlg : UIForm
{
    /// <summary>
    /// Number of recent ring slots that Cal_AveragePing sums.
    /// </summary>
    private const int m_nAverageCount = 3;
    private const int m_nMax_Array = 10;

    private UILabel lb_memoryPSS;
    private UILabel lb_memoryUnity;
    private UILabel lb_fps;
    private UILabel lb_unit;
    private UILabel lb_resource;
    private UILabel lb_gc;
    private UILabel lb_ping;

    private UIButton btn_UnityMemRefresh;
    private UIButton btn_ExportProfile;

    /// <summary>
    /// Ring buffer indexed by Index % 10; Open refills it.
    /// </summary>
    private CPVP_Ping[] array_data = new CPVP_Ping[10];
    private float time_update_memory;
    private long memoryPSS;
    private int memoryUnity;

    /// <summary>
    /// Indexed by position in the player list and kept between frames, so a skipped player shows
    /// its last values.
    /// </summary>
    private int[] pvpUnitNum = new int[4];
    private int[] pvpResource = new int[4];
    /// <summary>
    /// Count of stacked pings; nothing in this class resets it.
    /// </summary>
    private int Index;
    private float m_TimeSecond;
    private CPVP_Ping RecentPing = new CPVP_Ping();
    private CPVP_Ping AveragePing = new CPVP_Ping();

    private int pvpPlayerCount;

    private string m_strMsg = string.Empty;
    private bool IsEndStatusCheck = false;

    public MemoryCheckDlg()
	{
	}

    public override void BindUIControls()
	{
		BindControl(UIObject.transform, ref lb_memoryPSS, "Label_MemoryPSS");
		BindControl(UIObject.transform, ref lb_memoryUnity, "Label_MemoryUnity");
		BindControl(UIObject.transform, ref lb_fps, "Label_FPS");
		BindControl(UIObject.transform, ref lb_unit, "Label_UnitNum");
		BindControl(UIObject.transform, ref lb_resource, "Label_Resource");
		BindControl(UIObject.transform, ref lb_gc, "Label_GC");
		BindControl(UIObject.transform, ref lb_ping, "Label_Ping");

		BindControl(UIObject.transform, ref btn_UnityMemRefresh, "RefreshBtn");
		BindControl(UIObject.transform, ref btn_ExportProfile, "Btn_Export");

		lb_ping.gameObject.SetActive(true);
	}
	public override void BindUIEvents()
	{
        BindEvent(btn_UnityMemRefresh, RefreshUnityMemory);
		BindEvent(btn_ExportProfile, ExportProfile);
	}
    public override void SetControl()
    {
    }

    public override void Open()
    {
        base.Open();

        // Each open replaces all ten slots with zeroed entries, while Index keeps its value.
        for (int i = 0; i < m_nMax_Array; ++i)
        {
            CPVP_Ping data = new CPVP_Ping();
            data.Clear();
            array_data[i] = data;
        }
    }
    public void RefreshUnityMemory()
    {
        memoryUnity = MemoryByUnity.GetObjectTypeTotalMemory();  
    }
    public void ExportProfile()
    {
        CreateFileOfMemory.MakeFile();
	}
    /**
    * @brief  렌더 루프마다 Ui 를 갱신한다.
    */
    public override void Update()
	{
		if (!Visible )
			return;

		if ( GlobalFunc.ViewFPSInit )
		{
			// ViewFPSInit is a one-shot flag, consumed here to sync the enabled state of every
			// label and the export button with ViewFPS.
			GlobalFunc.ViewFPSInit = false;

            lb_memoryPSS.enabled = GlobalFunc.ViewFPS;
            lb_memoryUnity.enabled = GlobalFunc.ViewFPS;
            btn_ExportProfile.enabled = GlobalFunc.ViewFPS;
            lb_fps.enabled = GlobalFunc.ViewFPS;
            lb_unit.enabled = GlobalFunc.ViewFPS;
            lb_resource.enabled = GlobalFunc.ViewFPS;
            lb_gc.enabled = GlobalFunc.ViewFPS;
            lb_ping.enabled = GlobalFunc.ViewFPS;
        }

        if (!GlobalFunc.ViewFPS)
            return ;

        // PSS memory is read at most once per ten seconds of real time. Unity memory changes only
        // when the refresh button is pressed.
        if (Time.realtimeSinceStartup > time_update_memory + 10.0f) 
        {
            time_update_memory = Time.realtimeSinceStartup ;
            memoryPSS = NrTSingleton<NrUtilManager>.Instance.getNrUtil().GetAppMemory();
        }
        if(btn_ExportProfile.gameObject.activeSelf == false)
        {
            btn_ExportProfile.gameObject.SetActive(true);
        }

        lb_memoryPSS.text = string.Format("Memory(PSS):{0}MB", memoryPSS);
        lb_memoryUnity.text = string.Format("Memory(Unity):{0}MB", memoryUnity);
        lb_fps.text = string.Format("FPS:{0}", Fps.GetFPS());		
		// GC memory is multiplied by 0.000001 for the MB figure; for example, 25,000,000 shows as
		// 25.
		lb_gc.text = string.Format("GC:{0} GCMEM:{1}MB", Fps.GetgcCount(), Fps.GetgcTotalMemory() * 0.000001);		
            
		 
		UpdatePvPValue();
	}
	
	private void UpdatePvPValue()
	{		
		// Outside a PvP battle room the unit and resource labels are blanked, and the ping label
		// is left untouched.
		if (SimBattleStage.battleRoom == null || SimBattleStage.battleRoom.BattleType != Simulator.SimBattleRoom.eBattleType.PVP)
		{
            lb_unit.text = string.Empty;
            lb_resource.text = string.Empty;
			return;
		}

		System.Collections.Generic.List<long> playerList = SimBattleStage.battleRoom.GetPlayerIdList();
		for (int i = 0; i < playerList.Count; i++)
		{
			// An ID of -1 is skipped, and that slot keeps its old numbers.
			if (playerList[i] == -1)
				continue;

			Simulator.BattlePlayer player = SimBattleStage.battleRoom.GetPlayer(playerList[i]);
			pvpUnitNum[i] = player.Total_UnitSpace;
			pvpResource[i] = player.GetAmount();
		}
		
        lb_unit.text = string.Format("Unit:{0}/{1}/{2}/{3} Req:{4} p1:{5} p2:{6}", 
            pvpUnitNum[0], pvpUnitNum[1], pvpUnitNum[2], pvpUnitNum[3],
            NavMeshPlus.Plugin.NavGridMain.GetRequirePathCnt(),GlobalFunc.battleDbg_pathFindCnt[0],GlobalFunc.battleDbg_pathFindCnt[1]);

        lb_resource.text = string.Format("Resource:{0}/{1}/{2}/{3}", pvpResource[0], pvpResource[1], pvpResource[2], pvpResource[3]);

        // Once the end status is set, the message is shown instead of ping for the rest of this
        // object's life.
        if( IsEndStatusCheck )
        {
            lb_ping.text = m_strMsg;
        }
        else if(RecentPing.ping != null )
        {
            // The threshold is the simulator update time times the sync count times 1000. Any of
            // the four entries at or above it turns the whole line red.
            int limitPing = (int)( GameDef.SIMULATOR_UPDATETIME * GameDef.SIMULATOR_SYNC * 1000.0f );
			bool isOver = false;
			for ( int i = 0 ; i < 4 ; ++i )
			{
				if( RecentPing.ping[i] >= limitPing )
				{
					isOver = true;
				}
			}
			
			if( isOver )
			{
				lb_ping.text = string.Format("[FF0000]Ping:{0}/{1}/{2}/{3}", RecentPing.ping[0], RecentPing.ping[1], RecentPing.ping[2], RecentPing.ping[3]); 
			}
			else
			{
				lb_ping.text = string.Format("Ping:{0}/{1}/{2}/{3}", RecentPing.ping[0], RecentPing.ping[1], RecentPing.ping[2], RecentPing.ping[3]); 	
			}
		}
	}

    public void Set_Ping(int[] a_nArrayValue)
    {
        RecentPing.ping = a_nArrayValue;
    }

    public void Cal_AveragePing()
    {
        // At least three stacked entries are needed before averaging.
        if ( Index < m_nAverageCount )
            return;

        // Accumulates frame time per call, so when called once per frame the log fires every two
        // seconds.
        m_TimeSecond += Time.deltaTime;
        if (m_TimeSecond < 2.0f )
            return;

        m_TimeSecond = 0;
        AveragePing.Clear();
        for (int i = 1; i <= 3; ++i )
        {
            for (int j = 0; j < 5; ++j)
            {
                // With Index 12 the sums use slots 1, 0 and 9; because Index is at least 3, the
                // result is never negative.
                int nIndex = (Index - i) % m_nMax_Array;
                AveragePing.ping[j] += array_data[nIndex].ping[j];
            }
        }

        // Integer division by 3 gives the mean of the three slots for the first four entries.
        string strValue = string.Format("AveragePing : {0}/{1}/{2}/{3}", AveragePing.ping[0] / 3, AveragePing.ping[1] / 3, AveragePing.ping[2] / 3, AveragePing.ping[3] / 3);
        Debug.LogError(strValue);
    }

    public void Set_Ping_Stack()
    {
        int nIndex = Index % m_nMax_Array; 
        // Array assignment stores the same reference held by RecentPing.
        array_data[nIndex].ping = RecentPing.ping;
        Index++;
    }

    public void Set_EndStatusCheck(string msg)
    {
        IsEndStatusCheck = true;
        m_strMsg = msg;
	}

    /// <summary>
    /// Five ping values per sample; the labels and the log show the first four.
    /// </summary>
    private class CPVP_Ping
    {
        public int[] ping = new int[5];

        public CPVP_Ping()
        {
            Clear();
     }

        public void Clear()
        {
            for (int i = 0; i < 5; ++i)
                ping[i] = 0;
        }
    }
}
