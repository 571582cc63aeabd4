/*
 * Serializable record of engine version, device, store ids and save-system version.
 */
using System.Collections.Generic;

[System.Serializable]
public class UserIapData
{
    public string UnityVersionCode;
    public string DeviceId;
    public List<string> StoreIds;
    public int SaveSystemVersion;
    public string AdditionalParams;
}
