using UnityEngine;

/// <summary>
/// Push notification registration; the device's id stands for the registration id.
/// </summary>
public class GCMRegister : MonoBehaviour
{
    public string GetGCMID()
    {
        return SystemInfo.deviceUniqueIdentifier;
    }
}
