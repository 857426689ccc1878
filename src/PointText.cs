/*
 * Animates one floating score number. Customize draws the digits through UINumbers, collects the
 * child images, resets colour and scale, and starts the DestroyPoint timer. Update then eases the
 * scale toward 0.8, and once destroy is set it drifts, fades and shrinks the number. DestroyPoint
 * detaches and deactivates the digit children and hides the object so that it can be reused.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class PointText : MonoBehaviour
{
    public Vector3 dirTarget;
    public float distTarget;
    public bool destroy = false;

    private Image[] _imageComponent;
    private RectTransform _pointRect;
    private bool _init;

    private float _currentTime;

    private float timeToDestroy = 0.8f;
    private float timeAlpha = 6.0f;
    private float timeToScale = 10.0f;

    public float TimeAlpha
    {
        get { return timeAlpha; }
        set { timeAlpha = value; }
    }
    public float TimeToScale
    {
        get { return timeToScale; }
        set { timeToScale = value; }
    }

    public float TimeToDestroy
    {
        get { return timeToDestroy; }
        set { timeToDestroy = value; }
    }

    void Awake()
    {
        _pointRect = transform.GetComponent<RectTransform>();
        destroy = false;
        _init = false;
    }

    void OnDestroy()
    {
        _imageComponent = null;
        _pointRect = null;
    }

    void Update()
    {
        // Runs only after Customize has set _init. With the default values, _currentTime needs 10
        // seconds to reach 1, so DestroyPoint hides the object after 0.8 seconds unless destroy is
        // set from outside.
        Changescale(new Vector3(0.8f, 0.8f, 1.0f));
        if (destroy)
        {
            MoveToTarget(dirTarget, distTarget);
        }
    }

    public void Changescale(Vector3 size)
    {
        if (_init)
        {
            if (!destroy)
            {
                // _currentTime serves both as progress and as the lerp factor, so the scale closes
                // in faster as time passes.
                _currentTime += (Time.deltaTime / timeToScale);
                transform.localScale = Vector3.Lerp(transform.localScale, size, _currentTime);
            }
            if (_currentTime >= 1)
            {
                destroy = true;
            }
        }
    }

    public void MoveToTarget(Vector3 direction, float distance)
    {
        // Lerping toward the current position plus the offset moves the number by direction *
        // distance * speedMovePoint per second, a steady speed.
        _pointRect.anchoredPosition3D = Vector3.Lerp(_pointRect.anchoredPosition3D, _pointRect.anchoredPosition3D + (direction * distance), Time.deltaTime * ComboManager.Instance.speedMovePoint);
        ChangeAlpha(0, ComboManager.Instance.speedMovePoint);
        transform.localScale = Vector3.Lerp(transform.localScale, new Vector3(0.4f, 0.4f, 0.4f), Time.deltaTime * timeToScale);
    }

    public IEnumerator DestroyPoint()
    {
        yield return new WaitForSeconds(timeToDestroy);

        // The child count is read once because detaching a child shrinks the list.
        Transform child = null;
        int count = transform.childCount;
        for (int i = 0; i < count; ++i)
        {
            child = transform.GetChild(0);// stack treat one child at time, because the list is automatically updated
            child.SetParent(null, false);
            child.gameObject.SetActive(false);
        }
        _init = false;
        gameObject.SetActive(false);
    }

    public void ChangeAlpha(float alphaValue, float speed)
    {
        // Requires Customize first, since it fills _imageComponent. Each frame moves every image's
        // alpha part of the way toward the target.
        for (int i = 0; i < _imageComponent.Length; i++)
        {
            _imageComponent[i].color = Color.Lerp(_imageComponent[i].color, _imageComponent[i].color.SetAlpha(alphaValue), Time.deltaTime * (speed));
        }
    }

    public void Customize(UINumbers uiNumberTool, int points)
    {
        // The number is drawn as child images under _pointRect, and the absolute value is used, so
        // negative points look the same as positive ones.
        uiNumberTool.DisplayNumbers(Mathf.Abs(points), _pointRect);
        _imageComponent = GetComponentsInChildren<Image>();
        StartCoroutine(DestroyPoint());
        destroy = false;
        transform.localScale = Vector3.one;

        for (int i = 0; i < _imageComponent.Length; i++)
        {
            _imageComponent[i].color = Color.white;
        }

        // Placed last among its siblings so that it draws above them.
        _pointRect.SetAsLastSibling();
        _currentTime = 0; 
        _init = true;
    }
}
