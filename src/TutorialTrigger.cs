/*
 * A tutorial trigger pairs a finished flag and a current flag with a list of Terms that must all
 * hold before it may start. Terms.CheckTerm reads live game state through GameManager (player
 * level, rank, inventory size, other triggers' completion and the active scene) and compares it
 * with value1 or value2 using a ComparativeKey. The tutorial prefab is loaded from the inherited
 * path.
 */
using UnityEngine;
using System.Collections.Generic;
using BKComparison;

[System.Serializable]
public class TutorialTrigger : BaseC
{

    private bool finished = false;

    public bool Finished
    {
        set
        {
            finished = value;
        }
        get
        {
            return finished;
        }
    }
    public bool current = false;
    public bool canRestartOnMap;


    public List<Terms> terms = new List<Terms>();

    /// <summary>
    /// Returns null when path is null or empty instead of trying to load anything.
    /// </summary>
    public GameObject Tutorial
    {
        get
        {
            if (!string.IsNullOrEmpty(path))
                return GetPathObject<GameObject>();
            return null;
        }
    }

    /// <summary>
    /// Every term must pass: the first failing term ends the loop with false, and an empty list
    /// returns true.
    /// </summary>
    public bool CheckTerms()
    {
        foreach (Terms t in terms)
        { 
            if (t.CheckTerm(this) == false)
                return false;
        }
        return true;
    }

}

[System.Serializable]
public class Terms
{
    public enum Properties
    {
        Level,
        Rank,
        ItemInventory,
        FinishedTutorialId,
        SceneName,
        SpiritID
    }

    public enum PropertyType
    { 
        Text,
        Numeric
    }
    public Properties property;
    public PropertyType propertyType;


    public ComparativeKey comparativeKey;
    public float value1;
    public string value2;
    
    /// <summary>
    /// Numeric properties compare with value1 and SceneName with value2. FinishedTutorialId casts
    /// value1 to int, so 3.7 looks up id 3, and an unknown id gives false. SceneName handles only
    /// EQ and NE; any other key, and SpiritID, which has no case, return false.
    /// </summary>
    public bool CheckTerm(TutorialTrigger tuto)
    {
        switch (property)
        {
            case Properties.Level:
                return ComparisonTool.CheckFloatComparativeKey(comparativeKey, GameManager.instance.playerProfil.user.level.Level, value1);
            case Properties.Rank:
                return ComparisonTool.CheckFloatComparativeKey(comparativeKey, GameManager.instance.playerProfil.user.stats.Rank, value1);
            case Properties.ItemInventory:
                return ComparisonTool.CheckFloatComparativeKey(comparativeKey, GameManager.instance.userShields.list.Count + GameManager.instance.userWeapons.list.Count, value1);
            case Properties.FinishedTutorialId:
                TutorialTrigger t = GameManager.instance.tutorialTriggers.GetFromId((int)value1);
                if (t == null)
                {
                    return false;
                }

                return t.Finished;
            case Properties.SceneName:
                switch (comparativeKey)
                {
                    case ComparativeKey.EQ:
                        // On EQ, a trigger with canRestartOnMap passes whenever the active scene
                        // is "Main Menu", whatever scene value2 names.
                        if (tuto.canRestartOnMap == true)
                        {
                            if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Main Menu")
                            {
                                return true;
                            }
                        }
                        return CompareEq(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name, value2);
                    case ComparativeKey.NE:
                        return CompareNe(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name, value2);
                }
                break;
        }

        return false;
    }

    bool CompareEq(string a, string b) { return a == b; }
    bool CompareNe(string a, string b) { return a != b; }
}
