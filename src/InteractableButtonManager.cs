/*
 * Turns the Button on this object on or off and tints its listed images and texts to match: white
 * when interactable, color when not. A text carrying a Gradient component has that component
 * enabled only while interactable.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class InteractableButtonManager : MonoBehaviour {

    public Image[] images;
    public Text[] texts;

    public Color color;

    public void SetInteractable(bool active)
    {
        for (int i = 0; i < images.Length; i++)
        {
            if (!active)
            {
                images[i].color = color;
            }

            else
            {
                images[i].color = Color.white;
            }
        }

        for (int i = 0; i < texts.Length; i++)
        {
            Gradient _gradient = texts[i].GetComponent<Gradient>();
            if (!active)
            {
                texts[i].color = color;
            }
            else
            {
                texts[i].color = Color.white;
            }

            if(_gradient != null)
                _gradient.enabled = active;
        }

        GetComponent<Button>().interactable = active;
    }
}
