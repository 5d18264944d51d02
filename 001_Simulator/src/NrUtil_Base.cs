/*
 * Abstract utility backend whose virtual methods return neutral defaults (null, 0, 0f, false) or
 * do nothing, so a platform without native support still answers every call.
 */
using UnityEngine;

public abstract class NrUtil_Base {

	protected NrUtil_Base()
	{	

	}
	
	public virtual string getAndID()
	{
		return null;
	}

	public virtual void ToastMessage(string message, int duration)
	{

	}

	public virtual long GetAppMemory()
	{
		return 0;
	}

	public virtual long GetSDCardCapacity()
	{
		return 0;
	}

	public virtual bool IsWifiConnect()
	{
		return false;
	}

	public virtual void OtherAppKill()
	{
		
	}

	public virtual bool isEmulator()
	{
		return false;
	}

	public virtual float GetFreeMemInfo()
	{
		return 0f;
	}
}
