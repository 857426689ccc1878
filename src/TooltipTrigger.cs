/*
 * Shows a tooltip while the pointer is held on this object for longer than delay seconds.
 * InterfaceExposer tags a Component field with a label and the interface it should implement.
 * TooltipTrigger casts that component to ITooltipValue at Start. On each frame of a long press it
 * reparents the tooltip panel under its anchor and writes the text. Pointer up or disabling hides
 * the panel.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class InterfaceExposer : PropertyAttribute
{
    public readonly string label;
    public readonly System.Type interfaceType;

    public InterfaceExposer(string label, System.Type requiredInterface)
    {
        this.label = label;
        interfaceType = requiredInterface;
    }
}

public class TooltipTrigger : MonoBehaviour, IPointerDownHandler, IPointerUpHandler {

    [Header("Value")]
    [InterfaceExposer("Tooltip", typeof(ITooltipValue))]
    public Component tooltipComponent;
    ITooltipValue _tooltipValue;

    [Header("Display")]
    public RectTransform tooltipAnchor;
    public RectTransform tooltipParent;
    public Text tooltipText;

    [Header("Press time")]
    public float delay = 0.5f;
    float _timerPressed;
    bool _isPressed;

    void Start()
    {
        // The component must implement ITooltipValue, or this direct cast throws. A null component
        // leaves the trigger inert.
        _tooltipValue = (ITooltipValue)tooltipComponent;
    }

    void Update()
    {
        if(_tooltipValue == null)
        {
            return;
        }

        if (_isPressed)
        {
            _timerPressed += Time.deltaTime;
        }
        // Past the delay, this repeats every frame while held, so the text follows changes in the
        // value.
        if (_timerPressed > delay)
        {
            tooltipParent.gameObject.SetActive(true);
            // Reparenting and resetting local scale, position and rotation places the panel
            // exactly on this trigger's anchor, whichever trigger is held.
            tooltipParent.SetParent(tooltipAnchor);
            tooltipParent.localScale = Vector3.one;
            tooltipParent.localPosition = Vector3.zero;
            tooltipParent.rotation = Quaternion.identity;

            tooltipText.text = _tooltipValue.TooltipStringValue;
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        _isPressed = true;
        // The timer restarts on each press.
        _timerPressed = 0;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        _isPressed = false;
        _timerPressed = 0;
        tooltipParent.gameObject.SetActive(false);
    }

    public void OnDisable()
    {
        // Resetting here closes the panel if the object goes inactive mid-press, since no
        // pointer-up will arrive.
        _isPressed = false;
        _timerPressed = 0;
        tooltipParent.gameObject.SetActive(false);
    }
}
