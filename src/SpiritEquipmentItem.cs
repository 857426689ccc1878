using UnityEngine;

/// <summary>
/// A weapon or shield shown on a spirit's details.
/// </summary>
public class SpiritEquipmentItem : MonoBehaviour
{
    public UserEquipment userEquipment;
    public Equipment equipment;
}
