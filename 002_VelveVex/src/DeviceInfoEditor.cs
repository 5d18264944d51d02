/*
 * Overrides the memory, Wi-Fi, traffic and boot-time getters with the same values the base
 * returns, so its results match DeviceInfoBase exactly.
 */
using UnityEngine;

public class DeviceInfoEditor : DeviceInfoBase
{
    // ! ----------------------------------- Memory -----------------------------------
    public override double GetCurrentMemory()
    {
        return -1.0;
    }
    public override double GetMaxHeapMemory()
    {
        return -1.0;
    }
    public override double GetMinHeapMemory()
    {
        return -1.0;
    }

    // ! -------------------------------- WIFI Signal ---------------------------------
    public override string GetCurrentWifiSSID()
    {
        return string.Empty;
    }

    public override int GetCurrentWifiRssi()
    {
        return -1;
    }

    public override int GetCurrentWifiLinkSpeed()
    {
        return -1;
    }

    public override int GetCurrentWifiFrequency()
    {
        return -1;
    }

    // ! --------------------------------- Traffic ------------------------------------
    public override long GetAppRxBytes()
    {
        return -1;
    }

    public override long GetAppTxBytes()
    {
        return -1;
    }


    // ! --------------------------------- Device Check ------------------------------------
    public override long GetPhoneElapsedTimeSinceBoot()
    {
        return -1;
    }
}
