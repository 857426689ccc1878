/*
 * Shows a scroll item's icon in the carousel and mirrors it into a shared preview image when the
 * item becomes selected. Start hooks this component to the CarouselItemController added during
 * Carousel.Build. BuildItem expects a PercheminElement.
 */
using UnityEngine;
using UnityEngine.UI;

public class PercheminElementComponent : CarouselComponent
{
    public PercheminElement percheminElement;

    CarouselItemController carouselItem;
    Image selectedComponentImage;

    void Start()
    {
        carouselItem = GetComponent<CarouselItemController>();
        carouselItem.clickEvent += OnPercheminClick;
        carouselItem.selectedEvent += OnPercheminSelected;
        carouselItem.unselectedEvent += OnPercheminUnselected;
    }

    public override void BuildItem<T>(T item)
    {
        percheminElement= item as PercheminElement;
        GetComponentInChildren<Image>().sprite = percheminElement.icon;
    }


    void OnPercheminClick(CarouselItemController item)
    {
    }

    void OnPercheminSelected(CarouselItemController item)
    {
        // Selection while the mouse button is held is ignored, so the preview only updates once a
        // drag has ended.
        if (!Input.GetMouseButton(0))
        {
           
            // The preview Image is looked up once, from the carousel's grandparent, and cached for
            // later selections.
            if(selectedComponentImage==null)
            {
                GameObject selectItemGO = GetComponentChild("Reference", carouselItem.carouselScript.transform.parent.parent);
                if (selectItemGO != null)
                {
                    selectedComponentImage = selectItemGO.GetComponent<Image>();
                }
            }

            if (selectedComponentImage != null)
            {
                selectedComponentImage.sprite = percheminElement.icon;
                selectedComponentImage.color = Color.white;
            }
        }
    }

    void OnPercheminUnselected(CarouselItemController item)
    {
       
    }
    void PopConfirmation()
    {

    }

    /// <summary>
    /// Depth-first search for the first transform whose tag equals child, starting at tr itself.
    /// Setting i to childCount ends the loop after a match, so later siblings are not visited.
    /// </summary>
    GameObject GetComponentChild(string child,Transform tr)
    {
        GameObject result = null;
        if (tr.tag == child)
        {
            result = tr.gameObject;
        }
        else
        {
           for(int i = 0;i<tr.childCount;i++)
            {
                result = GetComponentChild(child, tr.GetChild(i));
                if (result != null)
                {
                    i = tr.childCount;
                }     
            }
        }

        return result;
    }

    public override CarouselComponent GetCarouselComponent()
    {
        return this;
    }
}
