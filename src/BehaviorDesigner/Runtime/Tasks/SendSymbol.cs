namespace BehaviorDesigner.Runtime.Tasks
{
    /// <summary>
    /// Plays the bot's symbol, with its jinrai (None for none), in the fight.
    /// </summary>
    [TaskCategory("UJKP/Symbol")]
    public class SendSymbol : Action
    {
        [SharedRequired]
        public SharedIASymbol symbol;
        public SharedIASymbol jinrai;

        public override void OnStart()
        {
            IALogic.BaseBot.baseInstance.SendSymbol(symbol.Value.symbol, jinrai.Value != null ? jinrai.Value.symbol : Symbol.SymbolType.None);
        }

        public override TaskStatus OnUpdate()
        {
            return TaskStatus.Success;
        }
    }
}
