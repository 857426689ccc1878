using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Added at runtime by Carousel.AddItemController; the Animator is sampled by position to scale
/// items.
/// </summary>
[RequireComponent(typeof(Animator))]
public class CarouselItemController : MonoBehaviour, IPointerClickHandler
{
    #region Members
    /// <summary>
    /// carousel on witch component is attached
    /// </summary>
    public Carousel carouselScript;
    /// <summary>
    /// index associate to the element
    /// </summary>
    public int itemIndex;

    /// <summary>
    /// aiming object defining the center of the carousel
    /// </summary>
    public RectTransform target = null;

    /// <summary>
    /// speed value of the aiming
    /// </summary>
    public float aimingSpeed;

    /// <summary>
    /// animation at the selected zone start
    /// </summary>
    private float animStart;

    /// <summary>
    /// animation at the selected zone end
    /// </summary>
    private float animEnd= 1;

    /// <summary>
    /// reference the last position of the object
    /// </summary>
    private Vector3 _lastPosition;

    /// <summary>
    /// is the item selected
    /// </summary>
    private bool _selected;


    /// <summary>
    /// animator attached to the Component
    /// </summary>

    private Animator _animator;

    #endregion

    #region Accessors
    /// <summary>
    /// item selected
    /// </summary>
    public bool Selected
    {
        get
        {
            return _selected;
        }
    }
    #endregion

    #region functions
    /// <summary>
    /// select the item
    /// </summary>
    public void Select()
    {
        _selected = true;
    }

    /// <summary>
    /// unselect the item
    /// </summary>
    public void Unselect()
    {
        _selected = false;
    }
    void Start()
    {
        _animator = GetComponent<Animator>();
        _lastPosition = transform.position;

        // The first item to start seeds the shared aiming candidate with its own distance.
        if (carouselScript.rollAimingDistance == float.NegativeInfinity)
        {
            carouselScript.rollAimingName = name;
            carouselScript.rollAimingDistance = Mathf.Abs(Vector2.Distance(transform.position, target.position));
        }

        // The index is appended after the seed, and rollAimingName is compared against the name,
        // so names must stay unique per item.
        name += " " + itemIndex;
    }

    void Update()
    {
        float position = 0;

        if (carouselScript.horizontal)
        {
            position = target.position.x - transform.position.x;
        } else
        {
            position = target.position.y - transform.position.y;
        }
        

        if (!carouselScript.Building)
        {
            // The snap runs only when no programmatic move or drag is active; otherwise the item
            // drops its selection.
            if (!carouselScript.InTranslation && !carouselScript.IsScrolling)
            {
                UpdateAiming(position);
            }
            else
            {
                _selected = false;
                // This is raised without a null check, so an item must have an unselectedEvent
                // subscriber whenever a move or drag is active.
                unselectedEvent(this);
            }
        }
        UpdateAnimation(position);

    }

    /// <summary>
    /// update the animation with the current position
    /// </summary>
    /// <param name="position">position in carousel</param>
    void UpdateAnimation(float position)
    {
        // _lastPosition is set only in Start, so this is true whenever the item has moved from
        // where it started.
        if (_lastPosition != transform.position)
        {
            // The animation is held at a normalized time from LinearFunc, so distance from the
            // target, not time, drives the state.
            _animator.Play("DefaultState", 0, LinearFunc(position));
        }
    }
    /// <summary>
    /// Rotate and detect selection of elements
    /// </summary>
    /// <param name="position">position in carousel</param>
    void UpdateAiming(float position)
    {
        float carouselCenterDistance = Mathf.Abs(Vector2.Distance(transform.position, target.position));

        //Select element when equal to carousel target (automatic)
        if (carouselScript.rollAimingDistance > carouselCenterDistance)
        {
            carouselScript.rollAimingName = name;
            carouselScript.rollAimingDistance = carouselCenterDistance;
            carouselScript.selectedItemIndex = itemIndex;
        }

        //call selected event inside the selection zone
        if (Mathf.Abs(position) < carouselScript.selectionZone)
        {
            // The flag guards against raising the event every frame while the item stays in the
            // zone.
            if (!_selected && selectedEvent != null)
            {
                _selected = true;
                selectedEvent(this);
                if (SoundManager.instance!=null)
                {
                    SoundManager.instance.Play(SoundManager.UISounds.Selected, SoundManager.AudioGroup.UI);
                }
            }
        } else
        {
            if (_selected && unselectedEvent != null)
            {
                _selected = false;
                unselectedEvent(this);
            }
        }

        // The snap never moves the content while the left button is held.
        if (carouselScript.rollAimingName == name && !Input.GetMouseButton(0))
        {          
            float aimingSpeed = CalculateAimingSpeed(this.aimingSpeed);

            // Moves only between 90 percent of the selection zone and the detection zone, leaving
            // a dead band near the center that stops jitter.
            if (position <= -carouselScript.selectionZone * 0.9f && position >= carouselScript.detectionZone*-1)
            {
                if (carouselScript.horizontal)
                {
                    transform.parent.Translate(new Vector3(-aimingSpeed * Time.deltaTime, 0, 0));
                }
                else
                {
                    transform.parent.Translate(new Vector3(0, -aimingSpeed * Time.deltaTime, 0));
                }
            }
            else if (position >= carouselScript.selectionZone * 0.9f && position <= carouselScript.detectionZone)
            {

                if (carouselScript.horizontal)
                {
                    transform.parent.Translate(new Vector3(aimingSpeed * Time.deltaTime, 0, 0));
                }
                else
                {
                    transform.parent.Translate(new Vector3(0, aimingSpeed * Time.deltaTime, 0));
                }
            }

            // The candidate's distance is refreshed every frame so another item can take over once
            // it gets closer.
            carouselScript.rollAimingDistance = carouselCenterDistance;

        }
    }
    /// <summary>
    /// calculate the aiming speed according to the dinstance between target and item.
    /// based of a function y = x²
    /// </summary>
    /// <param name="speed">speed referencial</param>
    /// <returns>value speed</returns>
    float CalculateAimingSpeed(float speed)
    {
        float distance = 0;
        if (carouselScript.horizontal)
        {
             distance = Mathf.Abs(target.position.x - transform.position.x);
        }
        else
        {
             distance = Mathf.Abs(target.position.y - transform.position.y);
        }
            

        // Clamped so items far outside the zone don't get a huge speed.
        if (distance > carouselScript.detectionZone)
        {
            distance = carouselScript.detectionZone;
        }

        // Quadratic falloff: with speed 0.01, a distance of 100 gives 100, a distance of 10 gives
        // 1, so the snap slows as it closes in.
        return Mathf.Pow(distance, 2) * speed;
    }


    /// <summary>
    /// calcul the funcion y = ax + b for function 
    /// </summary>
    /// <param name="position">position in detection zone</param>
    /// <returns>value</returns>
    public float LinearFunc(float position)
    {
        //a = animStart
        //(y₂−y₁) / (x₂−x₁) *x + (y₂ − ((y₂−y₁) / (x₂−x₁)*x₂))
        float result = animStart;

        // Maps distance to animation time: animEnd 1 at the center, falling linearly to animStart
        // at the edge of the detection zone on either side.
        if (position <= 0 && position >= carouselScript.detectionZone*-1)
        {
            result = (animStart - animEnd) / (-carouselScript.detectionZone) * position + animEnd;
        } else
        if (position >= 0 && position <= carouselScript.detectionZone)
        {
            result = (animStart - animEnd) / (carouselScript.detectionZone) * position + animEnd;
        }
    
        // A zero result falls back to animStart; outside the zone animStart is returned as well.
        if (result != 0)
            return result;
        else
            return animStart;
    }

    /// <summary>
    /// Callback
    /// </summary>
    /// <param name="eventData"></param>
    public void OnPointerClick(PointerEventData eventData)
    {
       if(!carouselScript.Building)
        {
            // Clicking an unselected item scrolls it to the center before the click event fires.
            if (!_selected)
                carouselScript.SelectItem(this);
            if (clickEvent != null)
                clickEvent(this);
            if (SoundManager.instance != null)
            {
                SoundManager.instance.Play(SoundManager.UISounds.Click,SoundManager.AudioGroup.UI);
            }

        }      
    }

    public event CarouselItemHandler clickEvent;
    public event CarouselItemHandler selectedEvent;
    public event CarouselItemHandler unselectedEvent;

    private void OnDestroy()
    {
        // Resetting lets the next item's Start reseed the snap candidate after items are
        // destroyed.
        carouselScript.rollAimingDistance = float.NegativeInfinity;
        carouselScript.rollAimingName = string.Empty;    
    }

    #endregion
}
