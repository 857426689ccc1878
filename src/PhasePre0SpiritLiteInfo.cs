/*
 * Shows one spirit in a selection list. Setup fills the avatar, name and ids, and picks a
 * background from the category of the spirit's affinity type. Update shows the highlight while the
 * manager's currentSpiritId matches this entry. ChangeCurrentSpirit pushes this spirit into the
 * manager and refreshes its stats, slot buttons and affinity.
 */
using UnityEngine;
using UnityEngine.UI;

public class PhasePre0SpiritLiteInfo : MonoBehaviour
{

    public Sprite attackBackgroung;
    public Sprite magicBackgroung;
    public Sprite defenseBackgroung;

    public Image skin;

    private UserSpirit _Infos;

    public PhasePre0Manager manager;

    public PhasePre0SpiritSelection spiritSelector;

    public Image background;
    public Image highlight;

    /// <summary>
    /// id holds the spiritId that the manager compares, and userId holds the user spirit's id; both
    /// stay -1 if Setup returns early.
    /// </summary>
    private int id = -1;
    private int userId = -1;

    public void Setup(UserSpirit _Infos)
    {
        this._Infos = _Infos;
        Spirit spirit = GameManager.instance.spirits.GetFromId(_Infos.spiritId);
        if (spirit == null)
            return;
        skin.sprite = spirit.GetAvatar(_Infos.GetSelectedSkinName());
        // Sets the GameObject's name, which ChangeCurrentSpirit later shows as the spirit's name.
        name = spirit.name;
        id = _Infos.spiritId;
        userId = _Infos.id;

        JinRaiType jinraiType = GameManager.instance.JinraiTypes.GetFromId(spirit.jinraiAffinity);

        if (jinraiType == null)
            return;
        // None and any unlisted category fall back to the attack sprite.
        switch (jinraiType.category)
        {
            case JinRaiCategory.Attack:
                background.sprite = attackBackgroung;
                break;
            case JinRaiCategory.Defense:
                background.sprite = defenseBackgroung;
                break;
            case JinRaiCategory.Magic:
                background.sprite = magicBackgroung;
                break;
            case JinRaiCategory.None:
                background.sprite = attackBackgroung;
                break;
            default:
                background.sprite = attackBackgroung;
                break;
        }

        // In a tutorial, every entry except the one named "Fifo" is dimmed and cannot be clicked.
        if (TutorialManager.IsPresent && _Infos.Name != "Fifo")
        {
            skin.color = new Color(0.8f, 0.8f, 0.8f, 0.5f);
            GetComponent<Button>().interactable = false;
        }
    }

    void Update()
    {
        if (manager != null)
        {
            // Writes only when the highlight state has to change.
            if (highlight.enabled == false && manager.currentSpiritId == id)
            {
                highlight.enabled = true;
            }
            else if (highlight.enabled == true && manager.currentSpiritId != id)
            {
                highlight.enabled = false;
            }
        }
    }

    /// <summary>
    /// Overload to allow direct selection from the scrollView
    /// </summary>
    public void ChangeCurrentSpirit()
    {
        // Requires Setup to have run; the ids are set before UpdateJinraiButtons because it reads
        // currentSpiritId.
        Spirit spirit = GameManager.instance.spirits.GetFromId(_Infos.spiritId);

        if (spirit == null)
            return;

        manager.currentSpiritSkin.sprite = spirit.GetSkin(_Infos.GetSelectedSkinName());
        manager.currentSpiritName.text = name;
        manager.currentSpiritId = id;
        manager.currentSpiritUserId = userId;
        manager.UpdatePolygonStat(_Infos);
        manager.UpdateJinraiButtons();
        spiritSelector.UpdateSpiritAffinity();
    }

}
