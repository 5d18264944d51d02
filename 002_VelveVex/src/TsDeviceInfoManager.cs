/*
 * Gives the rest of the program one place to ask about the device: process memory, heap limits,
 * the Wi-Fi link, app traffic counters, time since boot, installed or enabled apps and a device
 * UUID. Initialize creates the platform implementation held in _deviceInfo_Of_Platform, and every
 * query after that forwards to it. Until Initialize has run, each query logs an error and returns
 * a fallback instead of throwing: -1 for numbers, an empty string for text, and false for the app
 * checks.
 */
using System;
using UnityEngine;

public class TsDeviceInfoManager : NrTSingleton<TsDeviceInfoManager>
{
    /// <summary>
    /// Source of every answer below. It stays null until Initialize runs, which is the case that
    /// every null check in this class guards against.
    /// </summary>
    private DeviceInfoBase _deviceInfo_Of_Platform;

    /// <summary>
    /// Private, so callers cannot build extra instances with new.
    /// </summary>
    private TsDeviceInfoManager()
    {
    }

    /// <summary>
    /// Always creates the Android implementation, whatever platform the game runs on, and always
    /// returns true. Calling it again replaces the earlier instance.
    /// </summary>
    public bool Initialize()
    {
        _deviceInfo_Of_Platform = new DeviceInfoAndroid();

        return true;
    }

    /// <summary>
    /// Byte단위의 현재 메모리 사용량(프로세스) 리턴
    /// </summary>
    /// <returns>현재 메모리 사용량(현재 프로세스)</returns>
    public double GetCurrentMemory()
    {
        if (_deviceInfo_Of_Platform == null)
        {
            Debug.LogError("ERROR, TsDeviceInfoManager.cs, GetCurrentMemory(), _deviceInfo_Of_Platform is Null");
            // A byte count cannot be negative, so -1 lets callers tell a missing implementation
            // from a real measurement.
            return -1;
        }

        return _deviceInfo_Of_Platform.GetCurrentMemory();
    }

    /// <summary>
    /// Byte단위의 최대 가용 메모리(유니티 앱) 리턴
    /// </summary>
    /// <returns>최대 가용 메모리</returns>
    public double GetMaxHeapMemory()
    {
        if (_deviceInfo_Of_Platform == null)
        {
            Debug.LogError("ERROR, TsDeviceInfoManager.cs, GetMaxHeapMemory(), _deviceInfo_Of_Platform is Null");
            return -1;
        }

        return _deviceInfo_Of_Platform.GetMaxHeapMemory();
    }

    /// <summary>
    /// Byte단위의 사용가능 메모리(유니티 앱) 리턴
    /// </summary>
    /// <returns>사용가능 메모리</returns>
    public double GetMinHeapMemory()
    {
        if (_deviceInfo_Of_Platform == null)
        {
            Debug.LogError("ERROR, TsDeviceInfoManager.cs, GetMinHeapMemory(), _deviceInfo_Of_Platform is Null");
            return -1;
        }

        return _deviceInfo_Of_Platform.GetMinHeapMemory();
    }

    /// <summary>
    /// 연결되어있는 Wifi Access Point의 SSID
    /// </summary>
    /// <returns>Wifi SSID</returns>
    public string GetCurrentWifiSSID()
    {
        if (_deviceInfo_Of_Platform == null)
        {
            Debug.LogError("ERROR, TsDeviceInfoManager.cs, GetCurrentWifiSSID(), _deviceInfo_Of_Platform is Null");
            return string.Empty;
        }

        return _deviceInfo_Of_Platform.GetCurrentWifiSSID();
    }

    /// <summary>
    /// Wi-fi Rssi
    /// </summary>
    public int GetCurrentWifiRssi()
    {
        if (_deviceInfo_Of_Platform == null)
        {
            Debug.LogError("ERROR, TsDeviceInfoManager.cs, GetCurrentWifiRssi(), _deviceInfo_Of_Platform is Null");
            // Signal strength, link speed and frequency share this -1 fallback, which comes only
            // from this check and not from the platform.
            return -1;
        }

        return _deviceInfo_Of_Platform.GetCurrentWifiRssi();
    }

    /// <summary>
    /// Wi-fi Link Speed
    /// </summary>
    public int GetCurrentWifiLinkSpeed()
    {
        if (_deviceInfo_Of_Platform == null)
        {
            Debug.LogError("ERROR, TsDeviceInfoManager.cs, GetCurrentWifiLinkSpeed(), _deviceInfo_Of_Platform is Null");
            return -1;
        }

        return _deviceInfo_Of_Platform.GetCurrentWifiLinkSpeed();
    }

    /// <summary>
    /// Currunt WiFi 연결 주파수
    /// </summary>
    public int GetCurrentWifiFrequency()
    {
        if (_deviceInfo_Of_Platform == null)
        {
            Debug.LogError("ERROR, TsDeviceInfoManager.cs, GetCurrentWifiFrequency(), _deviceInfo_Of_Platform is Null");
            return -1;
        }

        return _deviceInfo_Of_Platform.GetCurrentWifiFrequency();
    }

    public long GetAppRxBytes()
    {
        if (_deviceInfo_Of_Platform == null)
        {
            Debug.LogError("ERROR, TsDeviceInfoManager.cs, GetAppRxBytes(), _deviceInfo_Of_Platform is Null");
            // The received and sent counts are long, so totals beyond the int range fit. Here too,
            // -1 marks the uninitialized case.
            return -1;
        }

        return _deviceInfo_Of_Platform.GetAppRxBytes();
    }

    public long GetAppTxBytes()
    {
        if (_deviceInfo_Of_Platform == null)
        {
            Debug.LogError("ERROR, TsDeviceInfoManager.cs, GetAppTxBytes(), _deviceInfo_Of_Platform is Null");
            return -1;
        }

        return _deviceInfo_Of_Platform.GetAppTxBytes();
    }

    public long GetPhoneElapsedTimeSinceBoot()
    {
        if (_deviceInfo_Of_Platform == null)
        {
            Debug.LogError("ERROR, TsDeviceInfoManager.cs, GetPhoneElapsedTimeSinceBoot(), _deviceInfo_Of_Platform is Null");
            return -1;
        }

        // The time since boot is passed through unchanged, in whatever unit the platform
        // implementation reports.
        return _deviceInfo_Of_Platform.GetPhoneElapsedTimeSinceBoot();
    }

    /// <summary>
    /// 어플리케이션 설치 여부를 반환
    /// </summary>
    /// <param name="packageName">패키지(어플리케이션) 이름</param>
    /// <returns>모바일 디바이스에 설치되어있이면 true</returns>
    public bool IsAppInstalled(string packageName)
    {
        if (_deviceInfo_Of_Platform == null)
        {
            Debug.LogError("ERROR, TsDeviceInfoManager.cs, IsAppInstalled(), _deviceInfo_Of_Platform is Null");
            // With no implementation, the app is reported as not installed, which is the same
            // answer as a real absence, so callers cannot tell the two apart.
            return false;
        }

        return _deviceInfo_Of_Platform.IsAppInstalled(packageName);
    }

    /// <summary>
    /// 어플리케이션 Enable 여부를 반환
    /// </summary>
    /// <param name="packageName">앱 이름</param>
    /// <returns>true면 활성화, false면 비활성화</returns>
    public bool IsAppEnabled(string packageName)
    {
        if (_deviceInfo_Of_Platform == null)
        {
            Debug.LogError("ERROR, TsDeviceInfoManager.cs, IsAppEnabled(), _deviceInfo_Of_Platform is Null");
            return false;
        }

        return _deviceInfo_Of_Platform.IsAppEnabled(packageName);
    }

    /// <summary>
    /// 디바이스 고유의 UUID를 가져온다.
    /// </summary>
    /// <returns>UUID String</returns>
    public string GetDeviceUUID()
    {
        if (_deviceInfo_Of_Platform == null)
        {
            Debug.LogError("ERROR, TsDeviceInfoManager.cs, GetDeviceUUID(), _deviceInfo_Of_Platform is Null");
            // An empty string is the uninitialized result here, as it is for the Wi-Fi SSID.
            return string.Empty;
        }

		// The UUID is read once into a local so that the same value is both logged and returned.
		string uuid = _deviceInfo_Of_Platform.GetDeviceUUID();
		Debug.Log("UUID : " + uuid);

        return uuid;
    }
}
