/*
 * Record carrying only the id, name, bundle and path fields from BaseC.
 */
using System;
using Object = UnityEngine.Object;

[Serializable]
public class CategoryWeapon : BaseC
{
}
