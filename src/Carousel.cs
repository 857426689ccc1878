using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class Carousel : MonoBehaviour
{
    public static Carousel instance;

    /// <summary>
    /// prefab made for the carousel
    /// </summary>
    public GameObject prefab;

    /// <summary>
    /// the is the target were we want to center
    /// </summary>
    public RectTransform aimingTarget;

    /// <summary>
    /// the the speed max rotation the carousel make to center elements
    /// </summary>
    public float aimingSpeed;

    /// <summary>
    /// percentage of the distance between two elements that detects the aiming
    /// </summary>
    public float percentDetectionZone;

    public float percentSelectionZone;

    /// <summary>
    /// the time between 2 elements
    /// </summary>
    public float selectedTime;

    /// <summary>
    /// default value for Lerping
    /// </summary>
    float _initSelectedContentPosition;

    /// <summary>
    /// destination for Lerping
    /// </summary>
    float _endSelectedContentPosition;

    /// <summary>
    /// save the current time for lerping
    /// </summary>
    float _curentSelectingTime;
    int _indexInTranslation;
    int _lastIndexInTranslation;
    public bool horizontal = true;
    public GameObject confirmSelectionPopUp;
    public float confirmPopUpTime;

    /// <summary>
    /// list of the carousel elments
    /// </summary>
    public List<CarouselComponent> components=new List<CarouselComponent>();

    /// <summary>
    /// is building the carousel
    /// </summary>
    protected bool _building;

    /// <summary>
    /// is lerping between 2 elments
    /// </summary>
    protected bool _inTranslation;

    /// <summary>
    /// mouse button is down
    /// </summary>
    protected bool _isScrolling;
    public int selectedItemIndex;
    public float rollAimingDistance = float.NegativeInfinity;
    public float detectionZone;
    public float selectionZone;
    public string rollAimingName;
    #region accessors
    /// <summary>
    /// is scrolling
    /// </summary>
    public bool IsScrolling
    {
        get
        {
            return _isScrolling;
        }
    }

    /// <summary>
    /// lerp
    /// </summary>
    public bool InTranslation
    {
        get
        {
            return _inTranslation;
        }
    }

    /// <summary>
    /// is building the carousel
    /// </summary>
    public bool Building
    {
        get
        {
            return _building;
        }
    }
    #endregion

    public void Awake()
    {
        instance = this;
    }
    /// <summary>
    /// return the index of the current Selected element
    /// </summary>
    /// <returns></returns>
    public int GetCenter()
    {
        // Index of the middle element, rounding down for even counts: 5 items give 2, 4 items give
        // 1. With no components this returns -1.
        return Mathf.CeilToInt(components.Count / 2.0f) - 1;
    }

    /// <summary>
    /// SetActive the carousel
    /// </summary>
    /// <param name="state"></param>
    public void SetActive(bool state)
    {
        // Turning the carousel on clears the building flag so items resume aiming, and marks the
        // item last moved to as selected.
        if (state)
        {
            _building = false;
            components[_indexInTranslation].GetComponent<CarouselItemController>().Select();
        }
        else
        {
            // Setting the building flag stops every item's aiming and selection logic in its
            // Update while the carousel is inactive.
            _building = true;
            components.ForEach(c => { c.GetComponent<CarouselItemController>().Unselect(); });
        }
    }

/// <summary>
/// Update the carousel animation (only if needed)
/// </summary>
    void Update()
    {
        if (_inTranslation)
            UpdateItemPosition();
        // Scrolling ends only on mouse release, so the aiming snap stays suspended for the whole
        // drag.
        if (_isScrolling && Input.GetMouseButtonUp(0))
            _isScrolling = false;
    }

    /// <summary>
    /// launched on begin scrolling event
    /// </summary>
    public void OnScrolling()
    {
          // Only a drag started with the left mouse button counts as scrolling.
          if (Input.GetMouseButton(0))
            _isScrolling = true;
    }


    /// <summary>
    /// Selected the selected element with the translation
    /// </summary>
    private void UpdateItemPosition()
    {
        // Progress goes from 0 to 1 over selectedTime seconds: with selectedTime 0.5 and 60 fps
        // each frame adds about 0.033. A selectedTime of zero makes this infinite and the move
        // finishes in one frame.
        _curentSelectingTime += Time.deltaTime / selectedTime;      
        // Mathf.Lerp clamps t to 1, so overshooting on the last frame lands exactly on the
        // destination.
        float newPosition = Mathf.Lerp(_initSelectedContentPosition,_endSelectedContentPosition,_curentSelectingTime);
        if (horizontal)
        {
            transform.position = new Vector3(newPosition, transform.position.y, transform.position.z);
        }
        else
        {
            transform.position = new Vector3(transform.position.x, newPosition, transform.position.z);
        }
        
        // While this flag is set, items skip aiming and report themselves unselected every frame.
        if (_curentSelectingTime >= 1)
            _inTranslation = false;
    }

    /// <summary>
    /// select the wanted Late the item at the specified position
    /// </summary>
    /// <param name="index">the index of the select element</param>
    /// <param name="seconds">the delay before launch</param>
    /// <returns></returns>
    public IEnumerator SelectItemLate(int index, float seconds)
    {
        yield return new WaitForSeconds(seconds);
        // Goes through the index overload, which uses GetComponentInChildren, unlike
        // SelectItemDirection which reads the controller on the component's own object.
        SelectItem(index);
    }

    /// <summary>
    /// select the wanted item at the specified position
    /// </summary>
    /// <param name="index"></param>
    public void SelectItem(int index)
    {
        SelectItem(components[index].GetComponentInChildren<CarouselItemController>());
    }

    /// <summary>
    /// select item at the exact position than the target
    /// </summary>
    /// <param name="carouselItem">reference item</param>
    public void SelectItem(CarouselItemController carouselItem)
    {
        // The content moves by the item's offset from the target, so the item ends exactly on the
        // target.
        float distance = 0;
        if (horizontal)
        {
            distance = carouselItem.target.position.x - carouselItem.transform.position.x;
            _initSelectedContentPosition = transform.position.x;
        } else
        {
            distance = carouselItem.target.position.y - carouselItem.transform.position.y;
            _initSelectedContentPosition = transform.position.y;
        }
        
       
        // Both ends are captured once, so the move ignores any drag made while it runs.
        _endSelectedContentPosition = _initSelectedContentPosition + distance;
        _curentSelectingTime = 0;
        _inTranslation = true;
      
    }

    /// <summary>
    /// replace the right element to the center
    /// </summary>
    /// <param name="direction">direction of the select element</param>
    public void SelectItemDirection(ArrowsContentMover.Direction direction)
    {
      
        bool changeElement = false;
        // Index is clamped to the list: Right at the last item or Left at the first does nothing
        // and starts no move.
        if (direction == ArrowsContentMover.Direction.Right && _indexInTranslation < components.Count -1)
        {
            _indexInTranslation++;
            changeElement = true;
        }
       
        if (direction == ArrowsContentMover.Direction.Left && _indexInTranslation > 0)
        {
            _indexInTranslation--;
            changeElement = true;
        }
        if (changeElement)
            SelectItem(components[_indexInTranslation].GetComponent<CarouselItemController>());
    }

    /// <summary>
    /// create the carousel and fill with prefabs
    /// </summary>
    /// <param name="data">array of items</param>
    /// <typeparam name="T">any type of array</typeparam>
    public void Build<T> (List<T> data) 
    {
        // Items stay in their building state until EndBuild has measured the spacing.
        _building = true;
        float itemSize = 0;

        // The index only advances for non-null data, so item indexes match positions in
        // components, not in data.
        int i = 0;

        foreach(T item in data)
        {
            // Null entries are skipped, but SetContentSize still counts them in data.Count, so the
            // content grows by one slot per null entry.
            if (item != null)
            {
                GameObject carouselGO = Instantiate(prefab);
                CarouselComponent carouselComponent = carouselGO.GetComponent<CarouselComponent>();
                InitCarouselComponent(carouselComponent);
                AddItemController(carouselComponent,i);
                
                if (horizontal)
                {
                    // Every item is assumed to share one size; only the last built item's size is
                    // kept.
                    itemSize = carouselComponent.GetComponent<LayoutElement>().minWidth;
                }
                else
                {
                    itemSize = carouselComponent.GetComponent<LayoutElement>().minHeight;
                }
                // Set before BuildItem so the subclass has the pop-up reference while building.
                carouselComponent.confirmPopUpHandGo = confirmSelectionPopUp;
                carouselComponent.confirmPopUpHandTime = confirmPopUpTime;
                carouselComponent.BuildItem<T>(item);
                components.Add(carouselComponent);
                i++;
            }
        }
        // If data is empty, itemSize stays 0 and the size becomes parent size minus one spacing.
        SetContentSize(data.Count, itemSize);
        // Build adds to components without clearing it, so calling it again appends to the
        // existing items.
        StartCoroutine(EndBuild());
    }
    /// <summary>
    /// wait 0.1 second to get correct object screen pos (strange but needed)
    /// </summary>
    /// <returns></returns>
    IEnumerator EndBuild()
    {
        // Layout groups place children after this frame, so positions read immediately would still
        // be the zero anchor set in InitCarouselComponent.
        yield return new WaitForSeconds(0.1f);
        if (components.Count>=2)
        {
            if (horizontal)
            {
                // Spacing between the first two items scaled by the percent: 200 units apart and
                // 50 percent give a detection zone of 100.
                detectionZone = Mathf.Abs(components[0].transform.position.x - components[1].transform.position.x) * (percentDetectionZone / 100);
            }
            else
            {
                detectionZone = Mathf.Abs(components[0].transform.position.y - components[1].transform.position.y) * (percentDetectionZone / 100);
            }
        }
        else
        {
            // With fewer than two items there is no spacing to measure, so a fixed zone of 1 is
            // used.
            detectionZone = 1;
        }
        // The selection zone is a percentage of the detection zone: 100 and 20 percent give 20.
        selectionZone = detectionZone * (percentSelectionZone / 100);
        _building = false;
    } 

 

    /// <summary>
    /// Parameter carouselGO
    /// </summary>
    /// <param name="component">component carousel</param>
    void InitCarouselComponent (CarouselComponent component)
    {
        // worldPositionStays false keeps the prefab's local layout instead of converting its world
        // position.
        component.transform.SetParent(transform, false);
        RectTransform rt = component.GetComponent<RectTransform>();
        rt.anchoredPosition3D = Vector3.zero;
        rt.localScale = Vector3.one;
    }

    /// <summary>
    /// add a CarouselItemController component
    /// </summary>
    /// <param name="component">the component</param>
    /// <param name="index">the index in the carousel</param>
    void AddItemController(CarouselComponent component,int index)
    {
        CarouselItemController item= component.gameObject.AddComponent<CarouselItemController>();
        item.target = aimingTarget;
        item.carouselScript = this;
        item.aimingSpeed = aimingSpeed;
        item.itemIndex = index;
        // Keeps the arrow navigation index in step with whichever item the snap or a click
        // selects.
        item.selectedEvent += OnItemSelected;
    }

    /// <summary>
    /// fix the size of the content area of the carousel
    /// </summary>
    /// <param name="nbItem"></param>
    /// <param name="lastItemWidth"></param>
    void SetContentSize(int nbItem,float lastItemWidth)
    {
        float size = 0;
        if (horizontal)
        {
            float parentWidth = transform.parent.GetComponent<RectTransform>().rect.width;
            // One parent width plus the step for each further item, so the first and last items
            // can both reach the center: 5 items of 100 with spacing 20 and a parent 800 wide give
            // 4 × 120 + 800 = 1280.
            size = (nbItem - 1) * (lastItemWidth + GetComponent<HorizontalLayoutGroup>().spacing) + parentWidth;
            GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, size);
        } else
        {
            float parentHeight = transform.parent.GetComponent<RectTransform>().rect.height;
            size = (nbItem - 1) * (lastItemWidth + GetComponent<VerticalLayoutGroup>().spacing) + parentHeight;
            GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, size);
        }        
    }

    /// <summary>
    /// callbak event of on selection this item
    /// </summary>
    /// <param name="item">item selected</param>
    private void OnItemSelected(CarouselItemController item)
    {
        _indexInTranslation = item.itemIndex;
    }

    public CarouselComponent GetSelectedItem()
    {
        // selectedItemIndex is the item closest to the target, set during aiming, not the arrow
        // index.
        return components[selectedItemIndex].GetCarouselComponent();
    }

   

}
