/*
 * Android utility backend that wraps a Java UtilManager object and forwards device queries (ID,
 * app memory, SD card capacity, Wi-Fi, emulator check, free memory) and actions (toast,
 * OtherAppKill) to it by method name. The Java object is built once in the constructor. Every
 * method first checks it and, if it is null, logs and returns a default: an empty string, 0, 0f or
 * false.
 */
using UnityEngine;

public class NrUtil_Android : NrUtil_Base {

	AndroidJavaObject _utilObject = null;
	readonly string _utilManagerClassName = "com.teldetec.androidutil.UtilManager";

	public NrUtil_Android()//constructor
	{
		_utilObject = new AndroidJavaObject(_utilManagerClassName);
	}

	public override string getAndID()
	{
		if (_utilObject == null)
		{
			Debug.Log("ERROR, NrUtil.cs, getAndID(), _utilObject is Null");
			// The fallback here is string.Empty, whereas the base class returns null, so callers
			// can see either value depending on the backend.
			return string.Empty;
		}

		// The string and generic return type must match the Java method name and its return type,
		// or the bridge call fails at run time.
		return _utilObject.Call<string>("getAndID");		
	}

	public override void ToastMessage(string message, int duration)
	{
		if (_utilObject == null)
		{
			Debug.Log("ERROR, NrUtil.cs, ToastMessage(), _utilObject is Null");
			return;
		}

		_utilObject.Call("ToastMessage", message, duration);
	}

	public override long GetAppMemory()
	{
		long appmemory = 0;

		if (_utilObject == null)
		{
			Debug.Log("ERROR, NrUtil.cs, GetAppMemory(), _utilObject is Null");
			return appmemory;
		}
		
		appmemory = _utilObject.Call<long>("GetAppMemory");
		
		return appmemory;
	}

	public override long GetSDCardCapacity()
	{
		long nCapacity = 0;

		if (_utilObject == null)
		{
			Debug.Log("ERROR, NrUtil.cs, GetSDCardCapacity(), _utilObject is Null");
			return nCapacity;
		}
		
		nCapacity = _utilObject.Call<long>("GetSDCardCapacity");
		
		return nCapacity;
	}

	public override bool IsWifiConnect()
	{
		bool bconnect = false;
		if (_utilObject == null)
		{
			Debug.Log("ERROR, NrUtil.cs, IsWifiConnect(), _utilObject is Null");
			return bconnect;
		}
		
		bconnect = _utilObject.Call<bool>("IsWifiConnect");
		return bconnect;
	}

	public override void OtherAppKill()
	{
		if (_utilObject == null)
		{
			Debug.Log("ERROR, NrUtil.cs, OtherAppKill(), _utilObject is Null");
			return;
		}
		
		_utilObject.Call("OtherAppKill");
	}

	public override bool isEmulator()
	{
		bool bEmul = false;
		if (_utilObject == null)
		{
			Debug.Log("ERROR, NrUtil.cs, isEmulator(), _utilObject is Null");
			return bEmul;
		}
		
		bEmul = _utilObject.Call<bool>("isEmulator");

		return bEmul;
	}

	public override float GetFreeMemInfo()
	{
		// Free memory comes back as a float, unlike the long values from GetAppMemory and
		// GetSDCardCapacity.
		float nFreeMem = 0;
		if (_utilObject == null)
		{
			Debug.Log("ERROR, NrUtil.cs, GetFreeMemInfo(), _utilObject is Null");
			return nFreeMem;
		}
		
		nFreeMem = _utilObject.Call<float>("GetFreeMemInfo");
		return nFreeMem;
	}
}
