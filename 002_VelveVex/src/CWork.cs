/*
 * Holds one territory work order: its ids, kind, skill kind, command type, completion time, and
 * whether prisoners or a cash worker shortened it. Set fills every field at once, and Clear
 * returns each one to zero or false.
 */
using UnityEngine;

public class CWork
{
	/// <summary>
	/// Private field, written only by Set and Clear and read through GetIdx.
	/// </summary>
	long idx;
	public long uid;
	public long targetidx;
	public int kind;
	public int SkillKind;
	public GameDef.eCOMMAND_TYPE commandtype;
	public long completetime;
	public bool prisoner_used;  // 포로를 이용한 건축 단축 여부
    public bool m_cashWorker_used;  // 건설시간 단축권 사용 여부

	public CWork()
	{
	
	}


	public void Set(  long _idx, long _uid, long _targetidx, int _kind, int _SkillKind, GameDef.eCOMMAND_TYPE _commandtype, long _completetime, bool _prisoner_used, bool cashWorker_used)
	{
		idx = _idx;
		uid = _uid;
		targetidx = _targetidx;
		kind = _kind;
		SkillKind = _SkillKind;
		commandtype = _commandtype;
		completetime = _completetime;
		prisoner_used = _prisoner_used;
        m_cashWorker_used = cashWorker_used;
	}

	/// <summary>
	/// 작업 완료 시간을 리턴
	/// </summary>
	/// <returns>milliseconds UTC time</returns>
	public long GetCompleteTime()
	{
		return completetime;
	}

	public void SetCompleteTime( long _completeTime)
	{
		completetime = _completeTime;
	}

	

	public long GetIdx()
	{
		return idx;
	}

	public GameDef .eCOMMAND_TYPE  GetCommandType()
	{
		return commandtype;
	}

	public int GetKind()
	{
		return kind;
	}

	public int GetSkillKind()
	{
		return SkillKind;
	}

	public bool Prisoner_used()
	{
		return prisoner_used;
	}

    public bool cashWorker_used()
    {
        return m_cashWorker_used;
    }

	/// <summary>
	/// 작업 정보 초기화
	/// </summary>
	public void Clear()
	{
		idx = 0;
		uid = 0;
		targetidx = 0;
		kind = 0;
		SkillKind = 0;
		// The literal 0 converts implicitly to any enum, so this sets the command type to its zero
		// value.
		commandtype = 0;
		completetime = 0;
		prisoner_used = false;
        m_cashWorker_used = false;
	}
};
