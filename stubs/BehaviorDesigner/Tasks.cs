// Stand-in for Behavior Designer (BehaviorDesigner.Runtime.Tasks): the task base types, Sequence, Selector, tree references and task attributes.
using System;
using System.Collections.Generic;

namespace BehaviorDesigner.Runtime.Tasks
{
    public enum TaskStatus
    {
        Inactive,
        Failure,
        Success,
        Running
    }

    public abstract class Task
    {
        internal bool started;
        internal int tick = -1;

        public Behavior Owner { get; set; }
        public string FriendlyName { get; set; }

        public virtual void OnAwake() { }
        public virtual void OnStart() { }
        public virtual TaskStatus OnUpdate() { return TaskStatus.Success; }
        public virtual void OnEnd() { }
        public virtual void OnReset() { }
        public virtual void OnBehaviorComplete() { }
    }

    public abstract class Conditional : Task { }

    public abstract class ParentTask : Task
    {
        public List<Task> children = new List<Task>();

        public virtual int CurrentChildIndex() { return 0; }
        public virtual bool CanExecute() { return true; }
        public virtual void OnChildExecuted(TaskStatus childStatus) { }
        public virtual void OnConditionalAbort(int childIndex) { }
    }

    public abstract class Composite : ParentTask { }

    /// <summary>
    /// Runs the children in order until one fails.
    /// </summary>
    public class Sequence : Composite
    {
        protected int currentChildIndex;
        protected TaskStatus executionStatus = TaskStatus.Inactive;

        public override int CurrentChildIndex() { return currentChildIndex; }
        public override bool CanExecute() { return currentChildIndex < children.Count && executionStatus != TaskStatus.Failure; }

        public override void OnChildExecuted(TaskStatus childStatus)
        {
            currentChildIndex++;
            executionStatus = childStatus;
        }

        public override void OnConditionalAbort(int childIndex)
        {
            currentChildIndex = childIndex;
            executionStatus = TaskStatus.Inactive;
        }

        public override void OnEnd()
        {
            executionStatus = TaskStatus.Inactive;
            currentChildIndex = 0;
        }
    }

    /// <summary>
    /// Runs the children in order until one succeeds.
    /// </summary>
    public class Selector : Sequence
    {
        public override bool CanExecute() { return currentChildIndex < children.Count && executionStatus != TaskStatus.Success; }
    }

    /// <summary>
    /// Runs the trees of its external behaviors, one after the other, as its children. They are
    /// loaded when the owner is enabled after the array was set.
    /// </summary>
    public class BehaviorTreeReference : Sequence
    {
        public ExternalBehavior[] externalBehaviors;
        internal ExternalBehavior[] loaded;
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class TaskCategoryAttribute : Attribute
    {
        public TaskCategoryAttribute(string category) { }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class TaskDescriptionAttribute : Attribute
    {
        public TaskDescriptionAttribute(string description) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SharedRequiredAttribute : Attribute { }
}

namespace BehaviorDesigner
{
    /// <summary>
    /// The base of tasks that act. Kept one namespace up from the other task types, so that in files
    /// importing both System and BehaviorDesigner.Runtime(.Tasks) "Action" stays System.Action, while
    /// tasks declared in BehaviorDesigner.Runtime.Tasks still find this one.
    /// </summary>
    public abstract class Action : BehaviorDesigner.Runtime.Tasks.Task { }
}
