/*
 * One named tunable that stores an int, float or bool and records which one in type. GetValue uses
 * that tag to return the matching field boxed.
 */
using UnityEngine;

[System.Serializable]
public class Setting {

	public string type;
	public string name;
	public string refName;

	public int intValue;
	public float floatValue;
	public bool boolValue;

	public Setting (int intVal, string name, string refName)
	{
		this.intValue = intVal;
		// The tag equals the field name, and the other two value fields keep their defaults.
		this.type = "intValue";
		this.name = name;
		this.refName = refName;
	}

	public Setting (float floatVal, string name, string refName)
	{
		this.floatValue = floatVal;
		this.type = "floatValue";
		this.name = name;
		this.refName = refName;
	}

	public Setting (bool boolVal, string name, string refName)
	{
		this.boolValue = boolVal;
		this.type = "boolValue";
		this.name = name;
		this.refName = refName;
	}

	public object GetValue ()
	{
		object val;
		if (type == "intValue") {
			val = intValue;
		} else if (type == "floatValue") {
			val = floatValue;
		} else if (type == "boolValue") {
			val = boolValue;
		} else {
			// Any other tag string yields null rather than a default value.
			val = null;
		}
		return val;
	}


    
}
