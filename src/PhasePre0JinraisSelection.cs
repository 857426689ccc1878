using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The jinrai selector of the arena screen: the three jinrai slots of the current spirit (one per
/// symbol), their locks, the link mark of the slot being filled, and a button per owned jinrai the
/// spirit may use, which fills the linked slot. Cancelling restores the jinrais the screen was
/// opened with.
/// </summary>
public class PhasePre0JinraisSelection : MonoBehaviour
{
    [Serializable]
    public class JinraiLocker
    {
        /// <summary>
        /// Shown while the slot is locked.
        /// </summary>
        public GameObject lockObject;

        public bool IsLock
        {
            get { return lockObject != null && lockObject.activeSelf; }
        }
    }

    [Serializable]
    public class JinraiSlot
    {
        public UserJinRai infos;
        public GameObject link;
    }

    public JinraiLocker[] jinraiLocker = new JinraiLocker[3];
    public JinraiSlot[] jinRaiChosen = new JinraiSlot[3];

    private UserJinRai[] _opened = new UserJinRai[3];

    /// <summary>
    /// Copied once per usable jinrai under jinraisParent.
    /// </summary>
    public Button jinraiTemplate;
    public Transform jinraisParent;

    /// <summary>
    /// Fills the slots with the spirit's jinrais (from the player's JinraisCodex).
    /// </summary>
    public void CreateJinraisSelectionScreen(int spiritId)
    {
        UserSpirit spirit = GameManager.instance.userSpirits.GetFromId(spiritId);
        int[] ids = { spirit.jinraiIdSlot1, spirit.jinraiIdSlot2, spirit.jinraiIdSlot3 };
        for (int i = 0; i < jinRaiChosen.Length; i++)
        {
            int id = ids[i];
            jinRaiChosen[i].infos = id > 0 ? GameManager.instance.JinraisCodex.list.Find(j => j.id == id) : null;
            _opened[i] = jinRaiChosen[i].infos;
        }

        foreach (Button old in jinraisParent.GetComponentsInChildren<Button>(true))
        {
            Destroy(old.gameObject);
        }
        foreach (UserJinRai owned in GameManager.instance.JinraisCodex.list)
        {
            JinRai jinrai = GameManager.instance.JinraisItems.GetFromId(owned.jinRaiId);
            if (jinrai != null && (jinrai.spiritId == spirit.spiritId || jinrai.spiritId == -1))
            {
                Button button = Instantiate(jinraiTemplate, jinraisParent);
                button.name = jinrai.name;
                button.gameObject.SetActive(true);
                button.onClick.AddListener(() => FillLinked(owned));
            }
        }
    }

    /// <summary>
    /// Puts the jinrai in the linked slot.
    /// </summary>
    public void FillLinked(UserJinRai jinrai)
    {
        for (int i = 0; i < jinRaiChosen.Length; i++)
        {
            if (jinRaiChosen[i].link.activeSelf)
            {
                jinRaiChosen[i].infos = jinrai;
            }
        }
    }

    public void RestoreJinRai()
    {
        for (int i = 0; i < jinRaiChosen.Length; i++)
        {
            jinRaiChosen[i].infos = _opened[i];
        }
    }

    /// <summary>
    /// Marks slot (0 for the first) as the one being filled.
    /// </summary>
    public void LinkSymbol(int slot)
    {
        jinRaiChosen[slot].link.SetActive(true);
    }

    public void ResetLink()
    {
        for (int i = 0; i < jinRaiChosen.Length; i++)
        {
            jinRaiChosen[i].link.SetActive(false);
        }
    }

    public void Deinit()
    {
        for (int i = 0; i < jinRaiChosen.Length; i++)
        {
            jinRaiChosen[i].infos = null;
            _opened[i] = null;
        }
    }
}
