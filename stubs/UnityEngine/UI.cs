// Stand-in for the Unity engine (UnityEngine.UI): UI components as plain holders of their values; events fire on value changes; horizontal and vertical layout groups place their children along their axis.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }

    [Serializable]
    public class RectOffset
    {
        public int left, right, top, bottom;
        public RectOffset() { }
        public RectOffset(int left, int right, int top, int bottom) { this.left = left; this.right = right; this.top = top; this.bottom = bottom; }
        public int horizontal { get { return left + right; } }
        public int vertical { get { return top + bottom; } }
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
    }

    public sealed class Canvas : Behaviour
    {
        public RenderMode renderMode { get; set; }
        public Camera worldCamera { get; set; }
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public bool overrideSorting { get; set; }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : UIBehaviour
    {
        public virtual Color color { get; set; } = Color.white;
        public bool raycastTarget { get; set; } = true;
        public RectTransform rectTransform { get { return (RectTransform)transform; } }
        /// <summary>
        /// Does nothing here, while Unity fades the graphic's alpha over the given duration.
        /// </summary>
        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) { }
    }

    public class MaskableGraphic : Graphic { }

    public class Text : MaskableGraphic
    {
        public string text { get; set; } = string.Empty;
        public Font font { get; set; }
        public int fontSize { get; set; } = 14;
        public TextAnchor alignment { get; set; }
        public bool resizeTextForBestFit { get; set; }
    }

    public class Image : MaskableGraphic
    {
        public enum Type { Simple, Sliced, Tiled, Filled }
        public enum FillMethod { Horizontal, Vertical, Radial90, Radial180, Radial360 }

        private float _fillAmount = 1f;
        public Sprite sprite { get; set; }
        public Sprite overrideSprite { get; set; }
        public Type type { get; set; }
        public FillMethod fillMethod { get; set; } = FillMethod.Radial360;
        public float fillAmount { get { return _fillAmount; } set { _fillAmount = Mathf.Clamp01(value); } }
        public bool preserveAspect { get; set; }
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture { get; set; }
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable { get; set; } = true;
        public Image image { get { return GetComponent<Image>(); } }
    }

    public class Button : Selectable
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
    }

    public class Toggle : Selectable
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool> { }

        private bool _isOn;
        private ToggleGroup _group;
        public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();

        public ToggleGroup group
        {
            get { return _group; }
            set
            {
                _group?._toggles.Remove(this);
                _group = value;
                _group?._toggles.Add(this);
            }
        }

        // Turning one on turns the others of its group off.
        public bool isOn
        {
            get { return _isOn; }
            set
            {
                if (_isOn == value) return;
                if (!value && _group != null && !_group.allowSwitchOff && !_group._toggles.Any(t => t != this && t._isOn)) return;
                _isOn = value;
                if (value && _group != null)
                {
                    foreach (Toggle other in _group._toggles.ToArray()) if (other != this) other.isOn = false;
                }
                onValueChanged.Invoke(value);
            }
        }
    }

    public class ToggleGroup : UIBehaviour
    {
        internal List<Toggle> _toggles = new List<Toggle>();
        public bool allowSwitchOff { get; set; }
    }

    public class Slider : Selectable
    {
        [Serializable]
        public class SliderEvent : UnityEvent<float> { }

        private float _value;
        public SliderEvent onValueChanged { get; set; } = new SliderEvent();
        public float minValue { get; set; }
        public float maxValue { get; set; } = 1f;

        public float value
        {
            get { return _value; }
            set
            {
                float v = Mathf.Clamp(value, minValue, maxValue);
                if (v == _value) return;
                _value = v;
                onValueChanged.Invoke(v);
            }
        }
    }

    public class Scrollbar : Selectable
    {
        [Serializable]
        public class ScrollEvent : UnityEvent<float> { }

        private float _value;
        public ScrollEvent onValueChanged { get; set; } = new ScrollEvent();
        public float size { get; set; } = 0.2f;

        public float value
        {
            get { return _value; }
            set
            {
                float v = Mathf.Clamp01(value);
                if (v == _value) return;
                _value = v;
                onValueChanged.Invoke(v);
            }
        }
    }

    public class ScrollRect : UIBehaviour
    {
        [Serializable]
        public class ScrollRectEvent : UnityEvent<Vector2> { }

        private Vector2 _normalizedPosition;
        public RectTransform content { get; set; }
        public bool horizontal { get; set; } = true;
        public bool vertical { get; set; } = true;
        public Vector2 velocity { get; set; }
        public ScrollRectEvent onValueChanged { get; set; } = new ScrollRectEvent();

        public Vector2 normalizedPosition
        {
            get { return _normalizedPosition; }
            set
            {
                if (value == _normalizedPosition) return;
                // Only stores the position and fires the event; the content is not moved, unlike
                // Unity's ScrollRect, which shifts the content to match.
                _normalizedPosition = value;
                onValueChanged.Invoke(value);
            }
        }

        public float horizontalNormalizedPosition { get { return _normalizedPosition.x; } set { normalizedPosition = new Vector2(value, _normalizedPosition.y); } }
        public float verticalNormalizedPosition { get { return _normalizedPosition.y; } set { normalizedPosition = new Vector2(_normalizedPosition.x, value); } }
    }

    public class InputField : Selectable
    {
        public enum ContentType { Standard, Autocorrected, IntegerNumber, DecimalNumber, Alphanumeric, Name, EmailAddress, Password, Pin, Custom }

        [Serializable]
        public class OnChangeEvent : UnityEvent<string> { }

        [Serializable]
        public class SubmitEvent : UnityEvent<string> { }

        private string _text = string.Empty;
        public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();
        public SubmitEvent onEndEdit { get; set; } = new SubmitEvent();
        public int characterLimit { get; set; }
        public ContentType contentType { get; set; }

        // Setting the text fires onValueChanged, like typing.
        public string text
        {
            get { return _text; }
            set
            {
                string v = value ?? string.Empty;
                if (characterLimit > 0 && v.Length > characterLimit) v = v.Substring(0, characterLimit);
                if (v == _text) return;
                _text = v;
                onValueChanged.Invoke(v);
            }
        }
    }

    public abstract class LayoutGroup : UIBehaviour
    {
        public RectOffset padding { get; set; } = new RectOffset();
    }

    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        public float spacing { get; set; }

        // Before the frame is drawn, the engine places the active children in order along the axis
        // (left to right, or top to bottom) from the padding, each its LayoutElement size (else its
        // own) and the spacing apart; the other axis is left as it is.
        private void LateUpdate()
        {
            bool horizontal = this is HorizontalLayoutGroup;
            Rect area = ((RectTransform)transform).rect;
            float pos = horizontal ? padding.left : padding.top;
            foreach (RectTransform child in transform)
            {
                if (!child.gameObject.activeInHierarchy) continue;
                var element = child.GetComponent<LayoutElement>();
                float wanted = element == null ? -1f : horizontal ? Mathf.Max(element.minWidth, element.preferredWidth) : Mathf.Max(element.minHeight, element.preferredHeight);
                float size = wanted >= 0 ? wanted : horizontal ? child.rect.width : child.rect.height;
                Vector3 p = child.localPosition;
                if (horizontal) p.x = area.xMin + pos + size * child.pivot.x;
                else p.y = area.yMax - pos - size * (1 - child.pivot.y);
                child.localPosition = p;
                pos += size + spacing;
            }
        }
    }

    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup { }

    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup { }

    /// <summary>
    /// Only holds its settings: children are not placed in cells, unlike Unity's grid layout, which
    /// arranges them by cell size, spacing and constraint.
    /// </summary>
    public class GridLayoutGroup : LayoutGroup
    {
        public enum Constraint { Flexible, FixedColumnCount, FixedRowCount }

        public Vector2 cellSize { get; set; } = new Vector2(100, 100);
        public Vector2 spacing { get; set; }
        public Constraint constraint { get; set; }
        public int constraintCount { get; set; } = 2;
    }

    public class LayoutElement : UIBehaviour
    {
        public float minWidth { get; set; } = -1f;
        public float minHeight { get; set; } = -1f;
        public float preferredWidth { get; set; } = -1f;
        public float preferredHeight { get; set; } = -1f;
    }

    /// <summary>
    /// Leaves every size as it is, while Unity's fitter resizes the rectangle to fit its content.
    /// </summary>
    public class ContentSizeFitter : UIBehaviour { }

    /// <summary>A text's colour gradient effect; nothing is drawn.</summary>
    public class Gradient : UIBehaviour { }

    public static class LayoutRebuilder
    {
        /// <summary>
        /// Does nothing here, while Unity recalculates the layout under the root at once; in this
        /// stub, children are moved only when the layout groups run LateUpdate.
        /// </summary>
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot) { }
    }

    public static class LayoutUtility
    {
        /// <summary>
        /// Always 0 here, where Unity computes the preferred size from the layout components on the
        /// rectangle.
        /// </summary>
        public static float GetPreferredWidth(RectTransform rect) { return 0f; }
        public static float GetPreferredHeight(RectTransform rect) { return 0f; }
    }

    public class CanvasScaler : UIBehaviour
    {
        public Vector2 referenceResolution { get; set; } = new Vector2(800, 600);
    }

    public class GraphicRaycaster : UIBehaviour { }

    /// <summary>
    /// Nothing is clipped, unlike Unity, which hides the parts of children outside the mask's
    /// graphic.
    /// </summary>
    public class Mask : UIBehaviour { }
}
