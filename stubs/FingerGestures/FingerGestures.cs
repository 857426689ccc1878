// Stand-in for the FingerGestures library: the gesture manager's object, which the game turns off while a pop-up is open; no gesture is recognised.
using UnityEngine;

public class FingerGestures : MonoBehaviour
{
    public static FingerGestures Instance { get; private set; }

    void Awake()
    {
        Instance = this;
    }
}
