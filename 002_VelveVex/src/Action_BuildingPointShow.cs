/*
 * Points a tutorial arrow at a grid position for ShowTime seconds. Init loads and instantiates the
 * arrow prefab, places it at (X, 1, Y) under a holder object and registers it with the quest
 * manager. Execute returns true until the time has passed. OnDeActive hands the arrow back to
 * InstantObjectManager.
 */
using UnityEngine;
using System.Collections.Generic;
using EventTriggerSystem;

public class Action_BuildingPointShow : Action 
{
	public string Building = string.Empty;
	public int X;
	public int Y;
	public float ShowTime = 3.0f;

	private GameObject _Arrow;
	private float _StartTime;
	private string _ArrowPath = "Interface/tuto_arrow_object";

	public override void OnDeActive()
	{
		if (_Arrow != null)
		{
			InstantObjectManager.Remove(_ArrowPath, _Arrow);
			_Arrow = null;
		}
	}

	
	public override void Init()
	{
		Vector3 grid = Vector3.zero;
		grid.x = X;
		grid.z = Y;
		grid.y = 1.0f;
		
		// The holder is created once and kept across scene loads, so later arrows are parented to
		// the same object.
		GameObject ngObject = GameObject.Find("@InstantObject");
		if (null == ngObject)
		{
			ngObject = new GameObject("@InstantObject");
			GameObject.DontDestroyOnLoad(ngObject);
		}
		
		Object obj = UIFormManager.Instance.__uiForm_Load_Non_Instantiate(_ArrowPath, "UI Root (2D)", TsLoadRequest.LoadType.None);
		_Arrow = Object.Instantiate(obj) as GameObject;

		
		if (null != _Arrow )
		{
			_Arrow.transform.position = grid;
			_Arrow.transform.localScale = new Vector3(10.0f, 10.0f, 10.0f);
			_Arrow.transform.parent = ngObject.transform;
			_Arrow.SetActive(true);
			NrTSingleton<QuestManager>.Instance.AddEffectObj(_Arrow);
		}
		
		_StartTime = Time.realtimeSinceStartup;
	}
	
	
	public override bool Execute()
	{
		if (IsOverTime() == true)
		{
			return false;
		}
		return true;
	}
	
	public override bool IsNext()
	{
		return true;
	}
	
	public override string GetComment()
	{
		return string.Format("{0} 건물을 {1}초간 가리킨다.", Building, ShowTime.ToString());
	}
	
	protected bool IsOverTime()
	{
		// Real time since startup is used, so the countdown still runs while Time.timeScale is
		// zero. With ShowTime 3, Execute turns false after three real seconds.
		if(System.Math.Abs(_StartTime - Time.realtimeSinceStartup) >= ShowTime)
		{
			return true;
		}
		return false;
	}
}
