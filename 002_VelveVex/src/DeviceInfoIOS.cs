/*
 * Adds no overrides, so every query returns DeviceInfoBase's default values.
 */
using UnityEngine;

public class DeviceInfoIOS : DeviceInfoBase
{
}
