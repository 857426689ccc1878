/// <summary>
/// A behaviour that a Handicapable swaps between its normal and its handicapped form.
/// </summary>
public interface IHandicap
{
    bool Init(string[] parameters, int duration, Player player);

    object[] Execute(object[] parameters, Handicapable currentObject);

    string GetDescription();
}
