using System;
using BehaviorDesigner.Runtime;

/// <summary>
/// A bot profile: the spirit it plays, its difficulty, the reward for beating it, and the
/// behaviour trees that BaseBot plugs into its reference tasks.
/// </summary>
[Serializable]
public class BTProfil : BaseC
{
    public SharedInt spiritId;
    public IABase.IADifficulty iaDifficulty;
    public EmailsS.Attachment specialReward;

    public ExternalBehavior fightBeginsTree;
    public ExternalBehavior symbolStrategy;
    public ExternalBehavior symbolStrategySymbol;
    public ExternalBehavior symbolStrategyJinrai;
    public ExternalBehavior fightStrategy;
    public ExternalBehavior drawStrategy;
    public ExternalBehavior slotEndedTree;

    /// <summary>
    /// The parameters that IABaseProfil.GenerateBaseProfil applies: the spirit id and the name.
    /// </summary>
    public object[] GetProfil()
    {
        return new object[] { (int)spiritId.GetValue(), name };
    }
}
