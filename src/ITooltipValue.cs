/// <summary>
/// A component whose text a TooltipTrigger shows.
/// </summary>
public interface ITooltipValue
{
    string TooltipStringValue { get; set; }
}
