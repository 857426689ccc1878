/// <summary>
/// A set of the player's that holds a limited number of items (ElementLimiter shows its count).
/// </summary>
public interface ILimiter
{
    int InventorySize { get; }
    int InventoryMaxSize { get; }
    /// <summary>
    /// How far InventoryMaxSize may be raised.
    /// </summary>
    int InventoryMaxCapacity { get; }
    bool IsInventoryFull { get; }
    void AddInventorySize(int size);
}
