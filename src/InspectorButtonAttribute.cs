using UnityEngine;

namespace Utils
{
    /// <summary>
    /// Shows a button in the inspector that calls the named method of the script.
    /// </summary>
    public class InspectorButtonAttribute : PropertyAttribute
    {
        public readonly string methodName;

        public InspectorButtonAttribute(string methodName)
        {
            this.methodName = methodName;
        }
    }
}
