/*
 * Serializable set of skin sprites, one per piece, with the Part enum naming the seven pieces that
 * other classes, such as PercheminElement, refer to.
 */
using UnityEngine;

[System.Serializable]
public class PercheminSkin : BaseC
{
    public enum Part
    {
        RollSheet,
        RollBorder,
        PercheminSheet,
        PercheminBorder,
        Rod,
        EndBorder,
        EndSheet
    }

    public Sprite rollSheet;
    public Sprite percheminSheet;
    public Sprite percheminEndSheet;
    public Sprite rollBorder;
    public Sprite percheminBorder;
    public Sprite percheminEndBorder;
    public Sprite rod;
}
