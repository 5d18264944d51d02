/*
 * Debug overlay that shows either recent Unity log output or a stats dump of one battle unit.
 * InitData registers LogHandle once as the Unity log callback. LogHandle keeps the last 40
 * messages in a static ring buffer and rebuilds debugLog newest first. The static writers only
 * raise flags, and the form's Update copies the flagged text into the label. Both the callback and
 * the form are gated on HashLogWrite or a QA or dev build.
 */
using UnityEngine;


public class GmDebugDlg : UIForm
{
	/// <summary>
	/// Size of the logMsg ring buffer; the wrap to 39 in LogHandle matches it.
	/// </summary>
	const int MAX_LOG_NUM = 40;

	static public string UI_NAME = "GM_Debug";
	static public bool isOpen = false;

	private TopRightCtrl toprightCtrl;

	public static string debugLog = "";
	public static string unitStat = "";
	public enum eLogState
	{
		DebugLog,
		UnitState,
	}
	public eLogState logState = eLogState.DebugLog;

	static bool isInit = false;
	/// <summary>
	/// Raised by the static log and unit-state writers and cleared by Update. If both are raised in
	/// one frame, the unit stats are written last and stay on screen.
	/// </summary>
	static bool needDbgLogUpdate = false;
	static int logIdx = 0;
	static string[] logMsg = new string[40];

	static bool needUnitStateUpdate = false;

	#region BIND_METHODS
	public override void OpenInitialize()
	{
	}

	public override void BindUIControls()
	{
		try
		{
			toprightCtrl = new TopRightCtrl(UIObject);
		}
		catch (System.Exception e)
		{
			NDebug.LogError(e);
			ScreenPrinter.Print(e.ToString());
		}

	}

	public override void BindUIEvents()
	{
		try
		{
			BindEvent(toprightCtrl.BtnClose, OnClickClose);
		}
		catch (System.Exception e)
		{
			NDebug.LogError(e);
			ScreenPrinter.Print(e.ToString());
		}
	}
	#endregion //BIND_METHODS
	public CallBackClose callBackCloseEvent;
	public override void Init()
	{
		try
		{
			toprightCtrl.Initialize();
		}
		catch (System.Exception e)
		{
			NDebug.LogError(e);
			ScreenPrinter.Print(e.ToString());
		}
	}

	public override void Open()
	{
		base.Open();

		// Without log permission outside QA and dev builds, the form closes right after opening.
		if (NrTSingleton<CUser>.Instance.HashLogWrite == false && GlobalFunc.IsQA() == false && GlobalFunc.IsDev() == false)
		{
			Close();
		}
	}

	public override void Close()
	{
		base.Close();
	}

	public override void CloseProcess()
	{
		if (callBackCloseEvent != null)
		{
			callBackCloseEvent();
			callBackCloseEvent = null;
		}
	}

	public override void Hide()
	{
		base.Hide();
	}

	public override void Show()
	{
		base.Show();
	}

	public override void Update()
	{
		if (needDbgLogUpdate)
		{
			needDbgLogUpdate = false;
			toprightCtrl.SetText(debugLog);
		}
		if (needUnitStateUpdate)
		{
			needUnitStateUpdate = false;
			toprightCtrl.SetText(unitStat);
		}
	}

	public void OnClickClose()
	{
		Close();
	}



	static public void InitData()
	{
		if (NrTSingleton<CUser>.Instance.HashLogWrite == false && GlobalFunc.IsDev() == false && GlobalFunc.IsQA() == false)
		{
			return;
		}
		// The static isInit guard means repeated calls register the callback only once.
		if (isInit) return;
		isInit = true;
		Application.RegisterLogCallback(LogHandle);
	}
	public static void LogHandle(string log, string stackTrace, LogType type)
	{
		// Each entry stores the message together with its stack trace. Messages containing the
		// panel-vertex or login-ping texts are dropped before reaching the buffer.
		log = log + "\n" + stackTrace + "\n";
		if (log == logMsg[logIdx])
			return;

		if (log.Contains("Too many vertices on one panel:"))  //게임 내부 에러(로그)
		{
			return;
		}		
		else if(log.Contains("Login Ping"))
		{
			return;
		}
		
		needDbgLogUpdate = true;

		// Writes at logIdx and advances it modulo 40, then walks backward from the written slot,
		// wrapping from 0 to 39, so debugLog lists newest first. E.g. writing slot 2 yields slots
		// 2, 1, 0, 39, 38 … 3; unused null slots add nothing.
		int i = logIdx;
		logMsg[logIdx] = log;
		logIdx = (logIdx + 1) % MAX_LOG_NUM;

		debugLog = "";

		for (int j = 0; j < MAX_LOG_NUM; j++)
		{
			debugLog += logMsg[i];
			i--;
			i = (i < 0) ? 39 : i;
		}
	}

	public static void SetUnitLogText(string text)
	{
		needUnitStateUpdate = true;
		unitStat = text;
	}

	/// <summary>
	/// Formats the unit with the given id from the current battle room. Nothing happens without
	/// HashLogWrite, a battle room or that unit, and agent type and state are added only when the
	/// unit has an agent.
	/// </summary>
	public static void CheckUnitLog(short id)
	{
		if (NrTSingleton<CUser>.Instance.HashLogWrite == false) return;
		if (SimBattleStage.battleRoom == null) return;

		Simulator.BattleUnit _unit = SimBattleStage.battleRoom.GetUnit(id);
		if (_unit == null)
			return;

		string state = "";
		state += string.Format("Kind : {0}\n", _unit.Kind);
		state += string.Format("ID : {0}, UID : {1}, TID : {2}\n", _unit.ID, _unit.UID, _unit.TeamID);
		state += string.Format("Pos : {0}\n", _unit.Pos);
		state += string.Format("Level : {0}\n", _unit.Level);
		state += string.Format("HP : {0} / {1}\n", _unit.HP, _unit.MaxHP);
		state += string.Format("AtkPower : {0}\n", _unit.AttackPower);
		state += string.Format("AtkSpd : {0}\n", _unit.AttackSpeed);
		state += string.Format("MoveSpd : {0}\n", _unit.MoveSpeed);
		state += string.Format("Range : min[ {0} ] max [ {1} ]\n", _unit.AttackRangeMin, _unit.AttackRange);
		state += string.Format("AtkAngle : {0}\n", _unit.GetAngle());
		state += string.Format("Sight : {0}, BSight : {1} \n", _unit.Sight, _unit.BattleSight);
		if (_unit.agent != null)
		{
			state += string.Format("Type : {0}, Agent : {1} \n", _unit.UnitType, _unit.agent.UnitType);
			state += string.Format("State : {0}, Agent : {1} \n", _unit.State, _unit.agent.State);
		}
		state += string.Format("Target : {0}, Sub : {1} \n", _unit.Target, _unit.SubTarget);

		SetUnitLogText(state);
	}

	#region Inner_Classes
	public class TopRightCtrl
	{
		public GameObject Obj;
		public UILabel LbLog;
		public UIButtonEx BtnClose;

		public TopRightCtrl(GameObject uiObject)
		{
			Transform topRightObj = NkUtil.GetChildNoRecursive(uiObject.transform, "TopRight");
			Obj = topRightObj.gameObject;
			BindControl<UILabel>(topRightObj, ref LbLog, "Label_Dialogue");
			BindControl<UIButtonEx>(topRightObj, ref BtnClose, "Button_Close");
		}

		public void Initialize()
		{
		}

		public void Release()
		{

		}

		public void SetText(string text)
		{
			LbLog.text = text;
		}

	}//class : TopRightCtrl
	#endregion

}
