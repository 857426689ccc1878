/*
 * Two behavior tree actions for the drawing minigame. RandomDrawGameplay makes up a bot drawing
 * result from ranges tied to the bot's difficulty and stores it in a shared gesture variable.
 * SendDrawGameplay reads a shared gesture variable and passes its result to the bot's network
 * sender. Both act once in OnStart and succeed on their first update.
 */
using UnityEngine;

namespace BehaviorDesigner.Runtime.Tasks
{
    [TaskCategory("UJKP/DrawGameplay")]
    public class RandomDrawGameplay : Action
    {
        [SharedRequired]
        public SharedIAGestureResult iaGestureResult;
        public SharedIADifficulty iaDifficulty;

        public override void OnStart()
        {
            iaGestureResult.SetValue(new IAGestureResult(SimulateDrawGame()));
        }

        public override TaskStatus OnUpdate()
        {
            return TaskStatus.Success;
        }

        /// <summary>
        /// Completion is rolled as a float inside the difficulty's completion range and then
        /// rounded, e.g. a 40..80 range rolling 63.4 gives 63. Time is rolled in its own range and
        /// is not rounded. The result is always tagged Player2.
        /// </summary>
        public DrawGameplayManager.GestureResult SimulateDrawGame()
        {
            DrawGameplayManager.GestureResult result = new DrawGameplayManager.GestureResult();
            RangeAttribute r = DrawGameplayManager.GetIACompletionRange(iaDifficulty.Value.difficulty);
            RangeAttribute t = DrawGameplayManager.GetIATimeRange(iaDifficulty.Value.difficulty);
            result.playerID = Player.Player2;
            result.completion = Mathf.RoundToInt(UnityEngine.Random.Range(r.min, r.max));
            result.time = UnityEngine.Random.Range(t.min, t.max);
            return result;
        }
    }

    [TaskCategory("UJKP/DrawGameplay")]
    public class SendDrawGameplay : Action
    {
        [SharedRequired]
        public SharedIAGestureResult iaGestureResult;

        public override void OnStart()
        {
            // Expects iaGestureResult to hold a value, such as the one RandomDrawGameplay writes;
            // only its gestureResult part is sent.
            IALogic.BaseBot.baseInstance.SendDrawGameplayGesture(iaGestureResult.Value.gestureResult);
        }

        public override TaskStatus OnUpdate()
        {
            return TaskStatus.Success;
        }
    }
}
