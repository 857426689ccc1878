using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The doki bar: a fill split into as many slots as the fighter has doki levels.
/// </summary>
public class DynamicHorizontalDokiBar : MonoBehaviour
{
    public Image fillImage;
    /// <summary>
    /// The slot marks; the first SetNbSlot of them show.
    /// </summary>
    public GameObject[] slots;

    public float fillAmount
    {
        get { return fillImage.fillAmount; }
        set { fillImage.fillAmount = value; }
    }

    public void SetNbSlot(int nbSlot)
    {
        for (int i = 0; i < slots.Length; i++)
        {
            slots[i].SetActive(i < nbSlot);
        }
    }
}
