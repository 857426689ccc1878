/*
 * Declares an empty MonoBehaviour, attachable to GameObjects as a component.
 */
using UnityEngine;

/// <summary>
/// Unity invokes this component's callbacks in edit mode too.
/// </summary>
[ExecuteInEditMode]
public class xARMProxy : MonoBehaviour
{
}
