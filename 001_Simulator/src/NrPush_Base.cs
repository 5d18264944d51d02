/*
 * Abstract push backend whose virtual methods do nothing, so a platform subclass overrides only
 * the calls it supports.
 */
using UnityEngine;

public abstract class NrPush_Base {

	protected NrPush_Base()
	{	

	}

	public virtual void RegisterGCM()
	{

	}

	public virtual void SendLocalPush(int id , long time_ms, string message)
	{

	}

	public virtual void CancelLocalPush(int id)
	{

	}
}
