/*
 * Component that stores a tutorial id on a GameObject.
 */
using UnityEngine;


public class TutorialTerms : MonoBehaviour
{
    public int tutorialId;
}
