/*
 * Chooses at Start which value SetValue drives: the global time scale, or the Animator float
 * parameter "AnimationSpeedValue" on this object. SetValue before Start does nothing.
 */
using UnityEngine;
using ValueChangerTool;

public class ValueChangerComponent : MonoBehaviour {

    public enum ValueChangerType { TimeScale, AnimatorSpeed}
    public ValueChangerType valueType;

    ValueBase _value;

	void Start ()
    {
	    switch(valueType)
        {
            case ValueChangerType.TimeScale:
                _value = new TimeScaleValue();
                break;
            case ValueChangerType.AnimatorSpeed:
                _value = new AnimatorSpeedValue(GetComponent<Animator>(), "AnimationSpeedValue");
                break;
        }
	}

    public void SetValue(float value)
    {
        if(_value != null)
        {
            _value.Value = value;
        }
    }
}
