/// <summary>
/// The fight's settings for the damage combo texts: how much each extra hit scales them down and
/// how long they stay.
/// </summary>
public class LifeManager
{
    public FighterManager manager;
    public float subComboScaleDown;
    public float hideComboTime;

    public LifeManager(FighterManager manager, float subComboScaleDown, float hideComboTime)
    {
        this.manager = manager;
        this.subComboScaleDown = subComboScaleDown;
        this.hideComboTime = hideComboTime;
    }
}
