/// <summary>
/// None means no jinrai goes with the symbol; PercheminManager then hides its mark.
/// </summary>
public enum JinRaiCategory
{
    None,
    Attack,
    Defense,
    Magic
}
