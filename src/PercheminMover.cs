/*
 * Slides a transform horizontally to a target x over translationTime seconds by linear
 * interpolation, driven from Update. First and Next move this object or percheminA to the centre's
 * x; Last moves this object beside the centre by percheminA's rendered width, to the left when J1
 * is set and to the right otherwise. The Inspector test flags call those methods once each and
 * then clear themselves.
 */
using UnityEngine;

public class PercheminMover : MonoBehaviour {


    public float translationTime;
    public bool J1;
    public Transform percheminA;
    public Transform roll;
    public Transform center;


    private Transform _target;
    private float _initPerchPosX;
    private float _goalPerchPosX;
    private bool _inTranslation;
    private float _currentTranslationTime;
    private bool _lastIsEven;

    #region TEST PURPOSE
    public bool first;
    public bool next;
    public bool last;
    public bool t;
    #endregion
    void Awake()
    {
    }
    // Use this for initialization
    void Start()
    {

        _initPerchPosX = 0;
        _goalPerchPosX = 0;
        _inTranslation = false;
        _currentTranslationTime = 0;
    }

    // Update is called once per frame
    void Update()
    {
        #region TEST PURPOSE
        if(first)
        {
            first = false;
            
            First();
            
        }
        if (next)
        {
            next = false;

            Next();
        }
        if(last)
        {
            last = false;

            Last();
        }
        #endregion
        if (_inTranslation)
        {
            // Progress runs from 0 to 1; Lerp clamps it, so the final frame lands exactly on the
            // goal. Example: translationTime 0.5 at 60 frames per second takes about 30 frames.
            _currentTranslationTime += Time.deltaTime / translationTime;
            float current = Mathf.Lerp(_initPerchPosX, _goalPerchPosX, _currentTranslationTime);
            _target.position = new Vector3(current, _target.position.y, _target.position.z);
            if (_currentTranslationTime >= 1)
            {
                _currentTranslationTime = 0;
                _inTranslation = false;
            }
        }
    }


    public void Next()
    {
        _target = percheminA;
        _initPerchPosX = _target.position.x;
        _goalPerchPosX = center.position.x;
        _inTranslation = true;
    }

    public void First()
    {
        _target = transform;
        _initPerchPosX = _target.position.x;
        _goalPerchPosX = center.position.x;
        _inTranslation = true;
    }

    public void Last()
    {
        _target = transform;
        _initPerchPosX = _target.position.x;
        if(J1)
        {
            // The offset is one full width of percheminA, taken from its renderer bounds in world
            // units.
            _goalPerchPosX = center.position.x - percheminA.GetComponent<Renderer>().bounds.size.x;
        }
        else
        {
            _goalPerchPosX = center.position.x + percheminA.GetComponent<Renderer>().bounds.size.x;
        }
           
        _inTranslation = true;
    }
}
