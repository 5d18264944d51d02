/*
 * Keeps the current graphics quality level and per-level settings, and applies them. Initialize
 * loads the saved game settings, fills the preload file names for each level and selects the saved
 * level. Load and ChangeLoad start an asynchronous preload of the current level's file. ChangeLoad
 * also applies the graphics values straight away through QualitySettingsProgress, while
 * CameraLayerMaskSetting masks camera layers separately. The private per-level arrays are written
 * only by the Set methods, so their values stay zero until those are called.
 */
using UnityEngine;

public class QualityManager : MonoBehaviourSingleTon<QualityManager>
{
	// =============================================================
	public enum eQualityType 
	{
		/// <summary>
		/// QT_MAX is the number of levels and sizes every per-level array; it is not a level
		/// itself.
		/// </summary>
		QT_LOW = 0,
		QT_MEDIUM,
		QT_HIGH,
		QT_MAX
	};
	// =============================================================
	private eQualityType m_CurQualityType = eQualityType.QT_LOW;
	//Pack이름
	private string[] m_strPackName = new string[(int)eQualityType.QT_MAX];
	/// <summary>
	/// Preload files used by ChangeLoad when the level changes, as opposed to the first load.
	/// </summary>
	private string[] m_strPackChagneName = new string[(int)eQualityType.QT_MAX];
	// =============================================================
	//Graphic Options
	private int[] m_iLod_Level = new int[(int)eQualityType.QT_MAX];
	private int[] m_iVSyncCount = new int[(int)eQualityType.QT_MAX];
	private int[] m_iBlendWeight = new int[(int)eQualityType.QT_MAX];
	private int[] m_iLayerMask = new int[(int)eQualityType.QT_MAX];
	private int[] m_iLimitEffectCell = new int[(int)eQualityType.QT_MAX];
	private int[] m_iLimitEffectScene = new int[(int)eQualityType.QT_MAX];
	/// <summary>
	/// Public and set through SetCloudObjectName; an empty or null entry means that level shows no
	/// cloud.
	/// </summary>
	public string[] m_strCloudObjectName = new string[(int)eQualityType.QT_MAX];
	// =============================================================
	public QualityManager()
	{	
	}
	// =============================================================
	public void Initialize()
	{
		//data Load
		NrTSingleton<GameSetting>.Instance.Load();

		//Pack Name Set
		m_strPackName[ (int)eQualityType.QT_LOW ]= "ndt/preloadsettings_l.txt" ;
		m_strPackName[ (int)eQualityType.QT_MEDIUM ]= "ndt/preloadsettings_m.txt" ;
		m_strPackName[ (int)eQualityType.QT_HIGH ]= "ndt/preloadsettings_h.txt" ;
		
		m_strPackChagneName[ (int)eQualityType.QT_LOW ]= "ndt/preloadsettings_change_l.txt" ;
		m_strPackChagneName[ (int)eQualityType.QT_MEDIUM ]= "ndt/preloadsettings_change_m.txt" ;
		m_strPackChagneName[ (int)eQualityType.QT_HIGH ]= "ndt/preloadsettings_change_h.txt";


		//set type
		SetQualityType((eQualityType) NrTSingleton<GameSetting>.Instance.get_quality());
	}

	/// <summary>
	/// Only stores the level; nothing is applied until QualitySettingsProgress or a load runs.
	/// </summary>
	public void SetQualityType(eQualityType eType)
	{
		if( m_CurQualityType != eType )
		{
			m_CurQualityType = eType;
		}		
	}

	public eQualityType GetQualityType()
	{
		return m_CurQualityType;
	}
	// =============================================================
	public void ChagneQualityType(eQualityType eType)
	{
		//Type 저장
		m_CurQualityType = eType;
		
		//화면 전환
		Teldetec.Framework.Stage.StageSystem.ReserveMoveStage(new QualitySettingStage());
	}
	// =============================================================
	// Load
	// =============================================================
	public void Load(PreLoadingSettings.LoadCompleteFunc func)
	{
		//풀 세팅
		MonoBehaviourSingleTon<PreLoadingSettings>.Instance.CreateHeadUpPool(true);

		//프리로딩
		MonoBehaviourSingleTon<PreLoadingSettings>.Instance.Load(TsLoader.GetDataFilePath(m_strPackName[ (int)m_CurQualityType ], false, string.Empty), func, PreLoadingSettings.LoadType.LT_ASYNC);
	}

	/// <summary>
	/// Unlike Load, this does not create the head-up pool, and it applies the graphics values right
	/// after starting the preload rather than waiting for func.
	/// </summary>
	public void ChangeLoad(PreLoadingSettings.LoadCompleteFunc func)
	{

		//프리로딩
		MonoBehaviourSingleTon<PreLoadingSettings>.Instance.Load(TsLoader.GetDataFilePath(m_strPackChagneName[ (int)m_CurQualityType ], false, string.Empty), func, PreLoadingSettings.LoadType.LT_ASYNC);

		//퀄리티 정보 적용
		MonoBehaviourSingleTon<QualityManager>.Instance.QualitySettingsProgress();
	}

	// =============================================================
	//Progress
	// =============================================================
	public void QualitySettingsProgress()
	{
		//Graphic정보 적용
		Shader.globalMaximumLOD = m_iLod_Level[ (int)m_CurQualityType ];
		// Every value is read from the current level's slot; the stored int is cast to
		// BlendWeights.
		QualitySettings.vSyncCount = m_iVSyncCount[ (int)m_CurQualityType ];
		QualitySettings.blendWeights = (BlendWeights)m_iBlendWeight[ (int)m_CurQualityType ];
		InstantObjectManager.MAX_CELL_IN_EFFECT_NUM = m_iLimitEffectCell[ (int)m_CurQualityType ];
		InstantObjectManager.MAX_HIT_EFFECT_NUM = m_iLimitEffectScene[ (int)m_CurQualityType ];
		
		//구름을 넣는다
		if( !string.IsNullOrEmpty(m_strCloudObjectName[ (int) m_CurQualityType ]) )
		{
			// The cloud is only ever activated, so switching to a level with no cloud name leaves
			// an already active cloud as it is.
			GameObject cloudObject = GameObject.Find(m_strCloudObjectName[ (int) m_CurQualityType ]);
			if(cloudObject)
			{
				cloudObject.SetActive(true);
			}
		}
	}

	// =============================================================
	//CameraProgress
	// =============================================================
	public void CameraLayerMaskSetting()
	{
		// Requires an object named "Main Camera". Each camera under it, inactive ones included,
		// keeps only the layers present in both its own mask and the level's mask, so repeated
		// calls can only remove layers.
		GameObject go = GameObject.Find("Main Camera");
		Camera[] cams = go.GetComponentsInChildren<Camera>(true);

		for (int i = 0; i < cams.Length; i++)
		{
			cams[i].cullingMask = cams[i].cullingMask & m_iLayerMask[ (int)m_CurQualityType ];
		}
	}
	// =============================================================
	public void SetLODLevel(eQualityType eType, int iLOD)
	{
		// These setters fill one level's slot and take effect on the next QualitySettingsProgress
		// or CameraLayerMaskSetting call.
		m_iLod_Level[ (int)eType ] = iLOD;
	}

	public void SetVSyncCount(eQualityType eType, int iVSyncCount)
	{
		m_iVSyncCount[ (int)eType ] = iVSyncCount;
	}

	public void SetBlendWeight(eQualityType eType, int iBlendWeight)
	{
		m_iBlendWeight[ (int)eType ] = iBlendWeight;
	}

	public void SetLayerMask(eQualityType eType, int iLayerMask)
	{
		m_iLayerMask[ (int)eType ] = iLayerMask;
	}

	public void SetLimitEffectCell(eQualityType eType, int iLimitEffectCell)
	{
		m_iLimitEffectCell[ (int)eType ] = iLimitEffectCell;
	}

	public void SetLimitEffectScene(eQualityType eType, int iLimitEffectScene)
	{
		m_iLimitEffectScene[ (int)eType ] = iLimitEffectScene;
	}

	public void SetCloudObjectName(eQualityType eQualityType, string strCloudObjectName)
	{
		m_strCloudObjectName[ (int)eQualityType ] = strCloudObjectName;
	}

	public string GetCloudObjectName(eQualityType eQualityType)
	{
		return m_strCloudObjectName[ (int)eQualityType ];
	}
	// =============================================================

	
}
