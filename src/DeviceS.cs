using System;

/// <summary>
/// A player's device as sent to "Devices/CreateDevice".
/// </summary>
[Serializable]
public class DeviceS
{
    public int userId;
    public string gcmId;
}
