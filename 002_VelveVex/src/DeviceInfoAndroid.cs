/*
 * Wraps one Java object created from a fixed class name and forwards each query to the Java method
 * of the same name through Unity's AndroidJavaObject.Call, logging most results before returning
 * them. Every method first checks the shared _deviceInfoObject field and, if it is null, returns
 * the same value the base class uses: -1 for numbers, an empty string for text, or false for
 * checks. The constructor must run before any query, since it creates the object that all calls go
 * through. The units and meaning of each returned value are set by the Java side.
 */
using UnityEngine;

public class DeviceInfoAndroid : DeviceInfoBase
{
    /// <summary>
    /// Created once in the constructor and shared by every query, so all calls reach the same Java
    /// instance.
    /// </summary>
    private AndroidJavaObject _deviceInfoObject;
    /// <summary>
    /// Fully qualified Java class name; it must match a class available in the Android build for
    /// any of the calls below to reach it.
    /// </summary>
    private readonly string _androidDeviceInfoClassName = "com.teldetec.deviceInfo.DeviceInfoManager";

    public DeviceInfoAndroid()
    {
        _deviceInfoObject = new AndroidJavaObject(_androidDeviceInfoClassName);
        if (_deviceInfoObject == null) { Debug.Log("ERROR, DeviceInfoAndroid.cs, Ctor(), _deviceInfoObject is Null"); }
    }

    // ! ----------------------------------- Memory -----------------------------------
    public override double GetCurrentMemory()
    {
        if (_deviceInfoObject == null) 
            return -1;
        // The generic argument must match the Java method's return type, because Call<T> uses T to
        // choose which JNI call reads the result.
        double totalMemory = _deviceInfoObject.Call<double>("GetCurrentMemory");
        Debug.Log("Total Memory : " + totalMemory);
        return totalMemory;
    }
    public override double GetMaxHeapMemory()
    {
        if (_deviceInfoObject == null)
            return -1;
        double maxHeapMemory = _deviceInfoObject.Call<double>("GetMaxHeapMemory");
        Debug.Log("maxHeapMemory : " + maxHeapMemory);
        return maxHeapMemory;
    }
    public override double GetMinHeapMemory()
    {
        if (_deviceInfoObject == null)
            return -1;
        double minHeapMemory = _deviceInfoObject.Call<double>("GetMinHeapMemory");
        Debug.Log("minHeapMemory : " + minHeapMemory);
        return minHeapMemory;
    }


    // ! -------------------------------- WIFI Signal ---------------------------------
    public override string GetCurrentWifiSSID()
    {
        if (_deviceInfoObject == null)
            return string.Empty;
        string ssid = _deviceInfoObject.Call<string>("GetCurrentWifiSSID");
        Debug.Log("ssid : " + ssid);
        return ssid;
    }
    public override int GetCurrentWifiRssi()
    {
        if (_deviceInfoObject == null)
            return -1;
        // A -1 from the null guard above looks the same as a real reading of -1 returned from
        // Java.
        int rssi = _deviceInfoObject.Call<int>("GetCurrentWifiRssi");
        Debug.Log("rssi : " + rssi);
        return rssi;
    }
    public override int GetCurrentWifiLinkSpeed()
    {
        if (_deviceInfoObject == null)
            return -1;
        int wifiLinkSpeed = _deviceInfoObject.Call<int>("GetCurrentWifiLinkSpeed");
        Debug.Log("wifiLinkSpeed : " + wifiLinkSpeed);
        return wifiLinkSpeed;

    }
    public override int GetCurrentWifiFrequency()
    {
        if (_deviceInfoObject == null)
            return -1;
        int wifiFrequency = _deviceInfoObject.Call<int>("GetCurrentWifiFrequency");
        Debug.Log("wifiFrequency : " + wifiFrequency);
        return wifiFrequency;
    }


    // ! --------------------------------- Traffic ------------------------------------
    public override long GetAppRxBytes()
    {
        if (_deviceInfoObject == null)
            return -1;
        // A Java long maps directly to a C# long; here the null guard's -1 is the only negative
        // value this code produces itself.
        long appRxBytes = _deviceInfoObject.Call<long>("GetAppRxBytes");
        Debug.Log("appRxBytes : " + appRxBytes);
        return appRxBytes;
    }
    public override long GetAppTxBytes()
    {
        if (_deviceInfoObject == null)
            return -1;
        long appTxBytes = _deviceInfoObject.Call<long>("GetAppTxBytes");
        Debug.Log("appTxBytes : " + appTxBytes);
        return appTxBytes;
    }


    // ! --------------------------------- Device Check  ------------------------------------
    public override long GetPhoneElapsedTimeSinceBoot()
    {
        if (_deviceInfoObject == null)
            return -1;
        long elapsedTime = _deviceInfoObject.Call<long>("GetPhoneElapsedTimeSinceBoot");
        Debug.Log("GetPhoneElapsedTimeSinceBoot : " + elapsedTime);
        return elapsedTime;
    }
    public override bool IsAppInstalled(string packageName)
    {
        if (_deviceInfoObject == null)
            return false;
        // The package name is passed to Java as a string argument; a false from the null guard
        // looks the same as "not installed".
        bool installed = _deviceInfoObject.Call<bool>("IsAppInstalled", packageName);
        return installed;
    }
    public override bool IsAppEnabled(string packageName)
    {
        if (_deviceInfoObject == null)
            return false;
        bool enabled = _deviceInfoObject.Call<bool>("IsAppEnabled", packageName);
        return enabled;
    }
    public override string GetDeviceUUID()
    {
        if (_deviceInfoObject == null)
            return string.Empty;
        // Unlike most getters here, the UUID is returned without being logged.
        string uuid = _deviceInfoObject.Call<string>("GetDeviceUUID");
        return uuid;
    }
}
