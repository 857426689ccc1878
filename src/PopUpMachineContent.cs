/// <summary>
/// The gambling machine's pop-up listing what its chest can give.
/// </summary>
public class PopUpMachineContent : PopUpInfo
{
}
