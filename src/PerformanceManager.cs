/*
 * Decides at initialization whether the device counts as low power by matching its model name
 * against an inspector list. An inspector flag can force the mode on.
 */
using UnityEngine;

public class PerformanceManager : MonoBehaviour
{
    /* SERIALIZED */
    [SerializeField]
    string[] lowPowerDeviceIDs;
    [SerializeField]
    private bool forceLowPowerMode;
    /* END SERIALIZED */
    
    /* PRIVATE */
    bool isLowPowerDevice;
    string deviceID = string.Empty;
    /* END PRIVATE */
    
    /* PUBLIC - PROPERTIES */
    public bool IsLowPowerDevice { get { return forceLowPowerMode || isLowPowerDevice; } }
    /* END PUBLIC - PROPERTIES */

    /* PUBLIC - METHODS */
    public void Initialize()
    {
        deviceID = SystemInfo.deviceModel;
        for (int i = 0; i < lowPowerDeviceIDs.Length; ++i)
        {
            // Case-insensitive substring test: a model named "ModelX 3" matches the entry
            // "modelx".
            if (deviceID.ToLower().Contains(lowPowerDeviceIDs[i].ToLower()))
            {
                isLowPowerDevice = true;
                break;
            }
        }
        lowPowerDeviceIDs = null;
    }
    /* END PUBLIC - METHODS */
}
