// Stand-in for Behavior Designer (BehaviorDesigner.Runtime): a small runtime that loads task trees from json and runs them one tick per frame.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using BehaviorDesigner.Runtime.Tasks;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace BehaviorDesigner.Runtime
{
    public abstract class SharedVariable
    {
        public string Name { get; set; }
        public bool IsShared { get; set; }
        public bool IsNone { get { return IsShared && string.IsNullOrEmpty(Name); } }

        public abstract object GetValue();
        public abstract void SetValue(object value);
    }

    public abstract class SharedVariable<T> : SharedVariable
    {
        protected T mValue;

        public T Value { get { return mValue; } set { mValue = value; } }

        public override object GetValue() { return mValue; }
        public override void SetValue(object value) { mValue = value == null ? default(T) : (T)value; }
    }

    public class SharedInt : SharedVariable<int>
    {
        public static implicit operator SharedInt(int value) { return new SharedInt { mValue = value }; }
    }

    public class SharedFloat : SharedVariable<float>
    {
        public static implicit operator SharedFloat(float value) { return new SharedFloat { mValue = value }; }
    }

    public class SharedString : SharedVariable<string>
    {
        public static implicit operator SharedString(string value) { return new SharedString { mValue = value }; }
    }

    public class SharedObject : SharedVariable<object> { }

    /// <summary>
    /// A tree kept as data, e.g. Resources/&lt;path&gt;.json:
    /// { "variables": { "count": { "type": "SharedInt", "value": 2 } },
    ///   "root": { "type": "Sequence", "name": "Start Fight", "children": [ { "type": "SendProfil", "profilId": 1 } ] } }.
    /// A task's field is given its value; "@count" binds a shared-variable field to the tree's variable;
    /// a string for an asset field is its Resources path.
    /// </summary>
    public class ExternalBehavior : ScriptableObject
    {
        public JObject variables;
        public JObject root;
    }

    /// <summary>
    /// A tree here starts only when EnableBehavior is called; Behavior Designer's own Behavior also
    /// starts it by itself when the component is enabled, through its startWhenEnabled option,
    /// which this class lacks.
    /// </summary>
    public abstract class Behavior : MonoBehaviour
    {
        public ExternalBehavior externalBehavior;
        public bool restartWhenComplete;

        private Task _root;
        private bool _running;
        private bool _awake;
        private int _tick;
        private readonly Dictionary<string, SharedVariable> _variables = new Dictionary<string, SharedVariable>();
        private readonly Dictionary<string, List<Delegate>> _events = new Dictionary<string, List<Delegate>>();

        public void EnableBehavior()
        {
            if (!_awake && LoadTree())
            {
                foreach (Task task in Tasks())
                {
                    task.Owner = this;
                    BindVariables(task);
                    task.OnAwake();
                }
                _awake = true;
            }
            _running = _awake;
        }

        public void DisableBehavior(bool pause = false)
        {
            _running = false;
            if (pause || !_awake)
            {
                return;
            }
            foreach (Task task in Tasks().Where(t => t.started))
            {
                task.OnEnd();
                task.started = false;
            }
            Complete();
        }

        public Task FindTaskWithName(string taskName)
        {
            if (_root == null && externalBehavior != null)
            {
                _root = Load(externalBehavior);
            }
            return Tasks().FirstOrDefault(t => t.FriendlyName == taskName);
        }

        public SharedVariable GetVariable(string name)
        {
            SharedVariable variable;
            return _variables.TryGetValue(name, out variable) ? variable : null;
        }

        public void SetVariable(string name, SharedVariable item)
        {
            item.Name = name;
            item.IsShared = true;
            _variables[name] = item;
        }

        public void SetVariableValue(string name, object value)
        {
            if (GetVariable(name) == null)
            {
                SetVariable(name, new SharedObject());
            }
            _variables[name].SetValue(value);
        }

        public void RegisterEvent(string name, System.Action handler) { AddEvent(name, handler); }
        public void RegisterEvent<T>(string name, System.Action<T> handler) { AddEvent(name, handler); }
        public void UnregisterEvent(string name, System.Action handler) { RemoveEvent(name, handler); }
        public void UnregisterEvent<T>(string name, System.Action<T> handler) { RemoveEvent(name, handler); }
        public void SendEvent(string name) { RaiseEvent(name); }
        public void SendEvent<T>(string name, T arg1) { RaiseEvent(name, arg1); }

        /// <summary>
        /// Every frame's Update runs one tick, with no choice of interval, unlike Behavior
        /// Designer, whose BehaviorManager can also tick at a set number of seconds or only on
        /// request.
        /// </summary>
        void Update()
        {
            if (!_running)
            {
                return;
            }
            _tick++;
            if (Run(_root) != TaskStatus.Running && !restartWhenComplete)
            {
                _running = false;
                Complete();
            }
        }

        private void Complete()
        {
            foreach (Task task in Tasks())
            {
                task.OnBehaviorComplete();
            }
            _awake = false;
        }

        /// <summary>
        /// One tick of a task: a parent runs its children until one is running; a task that already
        /// finished in this tick waits for the next one (so repeating parents cannot spin).
        /// </summary>
        private TaskStatus Run(Task task)
        {
            if (!task.started)
            {
                task.started = true;
                task.OnStart();
            }
            TaskStatus status = TaskStatus.Success;
            ParentTask parent = task as ParentTask;
            if (parent == null)
            {
                status = task.OnUpdate();
            }
            else
            {
                while (parent.CanExecute())
                {
                    Task child = parent.children[parent.CurrentChildIndex()];
                    TaskStatus childStatus = child.tick == _tick ? TaskStatus.Running : Run(child);
                    if (childStatus == TaskStatus.Running)
                    {
                        return TaskStatus.Running;
                    }
                    parent.OnChildExecuted(childStatus);
                    status = childStatus;
                }
            }
            if (status != TaskStatus.Running)
            {
                task.OnEnd();
                task.started = false;
                task.tick = _tick;
            }
            return status;
        }

        private bool LoadTree()
        {
            if (_root == null && externalBehavior != null)
            {
                _root = Load(externalBehavior);
            }
            if (_root == null)
            {
                return false;
            }
            for (int i = 0; i < 100; i++)
            {
                BehaviorTreeReference reference = Tasks().OfType<BehaviorTreeReference>().FirstOrDefault(r => r.loaded != r.externalBehaviors);
                if (reference == null)
                {
                    break;
                }
                reference.loaded = reference.externalBehaviors;
                reference.children = (reference.externalBehaviors ?? new ExternalBehavior[0]).Where(e => e != null).Select(Load).ToList();
            }
            return true;
        }

        private IEnumerable<Task> Tasks()
        {
            var stack = new Stack<Task>();
            if (_root != null)
            {
                stack.Push(_root);
            }
            while (stack.Count > 0)
            {
                Task task = stack.Pop();
                yield return task;
                ParentTask parent = task as ParentTask;
                if (parent != null)
                {
                    for (int i = parent.children.Count - 1; i >= 0; i--)
                    {
                        stack.Push(parent.children[i]);
                    }
                }
            }
        }

        private Task Load(ExternalBehavior source)
        {
            if (source.variables != null)
            {
                foreach (JProperty p in source.variables.Properties().Where(p => GetVariable(p.Name) == null))
                {
                    var variable = (SharedVariable)Activator.CreateInstance(FindType((string)p.Value["type"]));
                    if (p.Value["value"] != null)
                    {
                        variable.SetValue(ReadValue(p.Value["value"], variable.GetType().GetProperty("Value").PropertyType));
                    }
                    SetVariable(p.Name, variable);
                }
            }
            return source.root == null ? null : ReadTask(source.root);
        }

        private Task ReadTask(JObject data)
        {
            Type type = FindType((string)data["type"]);
            var task = (Task)Activator.CreateInstance(type);
            foreach (JProperty p in data.Properties())
            {
                if (p.Name == "name")
                {
                    task.FriendlyName = (string)p.Value;
                }
                else if (p.Name == "children")
                {
                    ((ParentTask)task).children.AddRange(p.Value.Select(c => ReadTask((JObject)c)));
                }
                else if (p.Name != "type")
                {
                    FieldInfo field = type.GetField(p.Name);
                    field.SetValue(task, ReadValue(p.Value, field.FieldType));
                }
            }
            return task;
        }

        private static object ReadValue(JToken token, Type type)
        {
            string text = token.Type == JTokenType.String ? (string)token : null;
            if (typeof(SharedVariable).IsAssignableFrom(type))
            {
                var variable = (SharedVariable)Activator.CreateInstance(type.IsAbstract ? typeof(SharedObject) : type);
                if (text != null && text.StartsWith("@"))
                {
                    variable.Name = text.Substring(1);
                    variable.IsShared = true;
                }
                else
                {
                    variable.SetValue(ReadValue(token, variable.GetType().GetProperty("Value").PropertyType));
                }
                return variable;
            }
            if (type.IsArray && typeof(UnityEngine.Object).IsAssignableFrom(type.GetElementType()))
            {
                Array array = Array.CreateInstance(type.GetElementType(), token.Count());
                int i = 0;
                foreach (JToken item in token)
                {
                    array.SetValue(ReadValue(item, type.GetElementType()), i++);
                }
                return array;
            }
            if (text != null && typeof(UnityEngine.Object).IsAssignableFrom(type))
            {
                return Resources.Load(text, type);
            }
            return token.ToObject(type);
        }

        /// <summary>
        /// A shared-variable field named "@x" gets the tree's variable x (made when missing); an empty
        /// field gets a value of its own.
        /// </summary>
        private void BindVariables(Task task)
        {
            foreach (FieldInfo field in task.GetType().GetFields().Where(f => typeof(SharedVariable).IsAssignableFrom(f.FieldType)))
            {
                var variable = (SharedVariable)field.GetValue(task);
                if (variable == null && !field.FieldType.IsAbstract)
                {
                    field.SetValue(task, Activator.CreateInstance(field.FieldType));
                }
                else if (variable != null && variable.IsShared && !string.IsNullOrEmpty(variable.Name))
                {
                    SharedVariable shared = GetVariable(variable.Name);
                    if (shared == null || !field.FieldType.IsInstanceOfType(shared))
                    {
                        SharedVariable typed = field.FieldType.IsAbstract ? variable : (SharedVariable)Activator.CreateInstance(field.FieldType);
                        if (shared != null)
                        {
                            typed.SetValue(shared.GetValue());
                        }
                        SetVariable(variable.Name, typed);
                        shared = typed;
                    }
                    field.SetValue(task, shared);
                }
            }
        }

        private static Type FindType(string name)
        {
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type type = assembly.GetType(name) ?? assembly.GetType("BehaviorDesigner.Runtime.Tasks." + name) ?? assembly.GetType("BehaviorDesigner.Runtime." + name);
                if (type != null)
                {
                    return type;
                }
            }
            throw new ArgumentException("Behavior Designer: unknown type " + name);
        }

        private void AddEvent(string name, Delegate handler)
        {
            if (!_events.ContainsKey(name))
            {
                _events[name] = new List<Delegate>();
            }
            _events[name].Add(handler);
        }

        private void RemoveEvent(string name, Delegate handler)
        {
            if (_events.ContainsKey(name))
            {
                _events[name].Remove(handler);
            }
        }

        private void RaiseEvent(string name, params object[] args)
        {
            if (!_events.ContainsKey(name))
            {
                return;
            }
            foreach (Delegate handler in _events[name].ToArray().Where(d => d.Method.GetParameters().Length == args.Length))
            {
                handler.DynamicInvoke(args);
            }
        }
    }

    public class BehaviorTree : Behavior { }
}
