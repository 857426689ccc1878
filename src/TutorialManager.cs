using System;
using UnityEngine;

/// <summary>
/// The tutorial on screen (the object TutorialAsker starts). It goes through its steps as the
/// game reports events (TutorialNextStep), answers the game's questions for the running step,
/// and marks its trigger finished after the last step. Without a tutorial every question is no.
/// </summary>
public class TutorialManager : MonoBehaviour
{
    [Serializable]
    public class Step
    {
        /// <summary>
        /// The event that ends the step; a step also ends on an unnamed event.
        /// </summary>
        public string name;
        /// <summary>
        /// The questions answered yes while the step runs.
        /// </summary>
        public string[] answers = new string[0];
    }

    private static TutorialManager _instance;

    public Step[] steps = new Step[0];
    /// <summary>
    /// TutorialGetValue(valueKeys[i]) gives values[i].
    /// </summary>
    public string[] valueKeys = new string[0];
    public float[] values = new float[0];

    private int _currentStep;

    public static bool IsPresent
    {
        get { return _instance != null; }
    }

    public static TutorialObject CurrentTutorial
    {
        get { return _instance != null ? _instance.GetComponent<TutorialObject>() : null; }
    }

    private void Awake()
    {
        _instance = this;
    }

    private void OnDestroy()
    {
        if (_instance == this)
        {
            _instance = null;
        }
    }

    public static bool TutorialQuestion(string question)
    {
        return _instance != null && _instance._currentStep < _instance.steps.Length
            && Array.IndexOf(_instance.steps[_instance._currentStep].answers, question) >= 0;
    }

    public static void TutorialNextStep(string step = null)
    {
        if (_instance == null || _instance._currentStep >= _instance.steps.Length)
        {
            return;
        }
        if (step == null || step == _instance.steps[_instance._currentStep].name)
        {
            _instance.NextStep();
        }
    }

    /// <summary>
    /// 0 for a key the tutorial has no value for.
    /// </summary>
    public static float TutorialGetValue(string key)
    {
        if (_instance == null)
        {
            return 0f;
        }
        int i = Array.IndexOf(_instance.valueKeys, key);
        return i >= 0 ? _instance.values[i] : 0f;
    }

    private void NextStep()
    {
        _currentStep++;
        if (_currentStep >= steps.Length)
        {
            TutorialObject tutorial = GetComponent<TutorialObject>();
            if (tutorial != null)
            {
                GameManager.instance.tutorialTriggers.SetCurrent(tutorial.tutorialId, false);
                GameManager.instance.tutorialTriggers.SetFinished(tutorial.tutorialId);
            }
            Destroy(gameObject);
        }
    }
}
