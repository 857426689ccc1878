/*
 * Composite behavior tree node that runs its children in order and then replays them while its
 * loop counter allows. The counter is copied from loopCount on start. After the last child, a
 * counter above zero is decremented and the index is reset, so a loopCount of 1 runs the children
 * twice. A failing child does not stop the run; only a child still Running, or the end of the last
 * pass, does. Ending the node resets the index to the first child.
 */
using UnityEngine;

namespace BehaviorDesigner.Runtime.Tasks
{
    public class SequenceRepeater : Composite
    {
        [Tooltip("The number of times to repeat the execution of its child task")]
        public SharedInt loopCount = 1;

        private int curLoopCount;
        private int currentChildIndex;
        private TaskStatus executionStatus;

        public override void OnStart()
        {
            this.curLoopCount = this.loopCount.Value;
        }

        public override int CurrentChildIndex()
        {
            return this.currentChildIndex;
        }

        public override bool CanExecute()
        {
            // Execution stops when the index passes the last child of the final pass, or while the
            // latest child reported Running.
            return this.currentChildIndex < this.children.Count && this.executionStatus != TaskStatus.Running;
        }

        public override void OnChildExecuted(TaskStatus childStatus)
        {
            this.currentChildIndex++;
            this.executionStatus = childStatus;

            // Example with loopCount 1 and two children: after child 2 the counter drops from 1 to
            // 0 and the index returns to 0. After the second pass the counter is 0, so the index
            // stays at 2 and CanExecute turns false.
            if (this.currentChildIndex == this.children.Count && this.curLoopCount > 0)
            {
                this.curLoopCount = this.curLoopCount - 1;
                this.currentChildIndex = 0;
            }
        }

        public override void OnConditionalAbort(int childIndex)
        {
            // Resumes from the aborted child and clears the stored status so CanExecute allows
            // running again; the loop counter is left as it is.
            this.currentChildIndex = childIndex;
            this.executionStatus = TaskStatus.Inactive;
        }

        public override void OnEnd()
        {
            this.executionStatus = TaskStatus.Inactive;
            this.currentChildIndex = 0;
        }
    }
}
