using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds only the image to show as a badge; it has no notification logic of its own.
/// </summary>
public class MainMenuSimpleNotifiable : MonoBehaviour
{
    public Image notifObject;
}
