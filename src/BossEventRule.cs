/*
 * Creates a BaseBERule subclass by reflection from a stored type name, passing id to its
 * constructor.
 */
using System;

[Serializable]
public class BossEventRule : BaseC
{
    //Nom de l'event boss à créer
    public string bossEventRuleName;

    public BaseBERule GetBossEventRule()
    {
        BaseBERule rule = null;

        // An unknown name, a wrong type or a constructor error is logged, and null is returned.
        try
        {
            Type type = Type.GetType(bossEventRuleName);
            rule = (BaseBERule)Activator.CreateInstance(type, id);
        }
        catch (Exception e)
        {
            UnityEngine.Debug.LogException(e);
        }

        return rule;
    }
}
