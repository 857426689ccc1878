using UnityEngine;

/// <summary>
/// Base for carousel item views; Build instantiates the prefab and expects this component on its
/// root.
/// </summary>
public abstract class CarouselComponent : MonoBehaviour {
    public GameObject confirmPopUpHandGo;
    public float confirmPopUpHandTime;
    /// <summary>
    /// function implemented by sub class
    /// </summary>
    public abstract void BuildItem<T>(T item);

    /// <summary>
    /// Returns the concrete component for callers holding the base type.
    /// </summary>
    public abstract CarouselComponent GetCarouselComponent();


}
