using UnityEngine;

/// <summary>
/// Shows a serialized field in the inspector as read-only.
/// </summary>
public class DisplayWithoutEditAttribute : PropertyAttribute
{
}
