/*
 * Declares the device queries as virtual methods whose defaults return "no data" values: -1 or
 * -1.0 for numbers, an empty string for text, and false for checks. Platform subclasses override
 * what they can supply, and anything they leave out falls back to these values, so callers should
 * read them as unavailable.
 */
using UnityEngine;

public abstract class DeviceInfoBase
{
    // ! ----------------------------------- Memory -----------------------------------
    public virtual double GetCurrentMemory()
    {
        // -1.0 is the "no data" value for memory; the Android wrapper's null guards return the
        // same value.
        return -1.0;
    }
    public virtual double GetMaxHeapMemory()
    {
        return -1.0;
    }
    public virtual double GetMinHeapMemory()
    {
        return -1.0;
    }

    // ! -------------------------------- WIFI Signal ---------------------------------
    public virtual string GetCurrentWifiSSID()
    {
        return string.Empty;
    }

    public virtual int GetCurrentWifiRssi()
    {
        return -1;
    }

    public virtual int GetCurrentWifiLinkSpeed()
    {
        return -1;
    }

    public virtual int GetCurrentWifiFrequency()
    {
        return -1;
    }

    // ! --------------------------------- Traffic ------------------------------------
    public virtual long GetAppRxBytes()
    {
        return -1;
    }

    public virtual long GetAppTxBytes()
    {
        return -1;
    }


    // ! --------------------------------- Device Check ------------------------------------
    public virtual long GetPhoneElapsedTimeSinceBoot()
    {
        return -1;
    }

    /// <summary>
    /// Returns false for any package name, including null.
    /// </summary>
    public virtual bool IsAppInstalled(string packageName)
    {
        return false;
    }
    
    public virtual bool IsAppEnabled(string packageName)
    {
        return false;
    }
    
    public virtual string GetDeviceUUID()
    {
        return string.Empty;
    }
}
