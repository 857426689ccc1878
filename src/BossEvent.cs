using System;

[Serializable]
public class BossEvent : BaseC
{
    /// <summary>
    /// Life figures are whole damage points.
    /// </summary>
    public int maxLife;
    //Nb de dégât total effectué au boss
    public int currentLife;
    //Nb de dégât que l'utilisateur peut effectuer
    public int pool;
    //Boss encore en vie ?
    public bool isOpen;
}
