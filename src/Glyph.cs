/*
 * Generates a random path of stars on a grid for a fight, shows it on a UI canvas and checks the
 * player tracing it with the pointer. SetGlyphFight builds the path with NextStar, which pops
 * candidate stars under spacing, hiding and no-crossing rules, then resets the grid and spawns one
 * prefab per path star; Launch lights the first star. Each reach of the lit star, raised through
 * Star's StarReach event, lights the next star and draws a comete trail from the previous one. The
 * glyph ends in success after the last star is reached, or in failure when the mouse is released
 * or the cancel timer runs out. Path progress lives in Star's static counters, and the result goes
 * to the SymbolFight through SetJinraiGlyph.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class Glyph : MonoBehaviour {

    /// <summary>
    /// Set in Awake so StarEventController can forward pointer events to the glyph; with several
    /// Glyph objects, the last one awoken holds it.
    /// </summary>
    public static Glyph instance;

    #region public
    [Header ("Particles Components")]
    public Animator timerAnimator;

    [Header ("Star Generation")]
    public int nbStar;                              //Number of stars that user has to trace
    public int gridNbX;                              //fitting grid size of this GameObject
    public int gridNbY;
    /// <summary>
    /// Number of neighbour rings around the last star that may not hold the next star; 0 and 1 both
    /// bar the eight adjacent cells (see GetNeighbourgsStars).
    /// </summary>
    public int twoStarsMinSpace;
    /// <summary>
    /// Largest distance, in cells, at which a star counts as lying on the line through a burning
    /// star and the last star, which bars it from being the next star.
    /// </summary>
    public float hidingStarProximity;

    [Header("Time")]
    public float cancelTime; //time before glyph is cancelled (fight is lost)
    private float _currentCancelTime; //local counter

    /// <summary>
    /// When left at 0 in the Inspector, SetGlyphFight recomputes it for each fight as cancelTime /
    /// nbStar.
    /// </summary>
    public float halfStarDisplayTime; //time before a new star is displayed (underneath)
    private float _currentHalfStarDisplayTime; //local counter



    [Header("GameObjects")]
    public GameObject starPrefab;
    public GameObject trailPrefab;          //Prefab of comete trail

    public GameObject leftTrailRef;    //Reference limit for trails displayed on the left of the glyph
    public GameObject rightTrailRef;   //Reference limit for trails displayed on the right of the glyph
    public GameObject upTrailRef;   //Reference limit for trails displayed on the top of the glyph
    public GameObject downTrailRef;   //Reference limit for trails displayed on the bottom of the glyph
    #endregion

    #region private
    private SymbolFight _currentFight; //current Fight symbol

    /// <summary>
    /// Indexed [column, line]; built once by CreateGrid and reused by every fight, with ResetGrid
    /// clearing its state.
    /// </summary>
    private Star[,] _grid;            //Grid of stars

    /// <summary>
    /// Filled by NextStar during generation only; ResetGrid empties it, so it never holds lines
    /// from an earlier path.
    /// </summary>
    private List<Line> _linkStars;    //link between burning stars. no cross between lines

    private List<GameObject> _trailList; //list of comete trail

    private GridLayoutGroup _gridLayout;  //attached components
    private RectTransform _gridRect;  //RectTransform of related component

    /// <summary>
    /// Static so Star can read Started; _started becomes true when the first lit star is pressed,
    /// after which later stars respond to hover instead of press.
    /// </summary>
    private static bool _started; //Glyph has started
    private static bool _ended; //Glyph has ended
    private bool _jinraiStarted; //Jinrai drawing has started

    /// <summary>
    /// Latest trail created by SetTrail; Update calls its UpdatePosition each frame while the glyph
    /// is running, and reaching the next star attaches it to that star's position.
    /// </summary>
    private CometeAnimator _lastLine; //current comete animator
    /// <summary>
    /// Parallel with _finalStarGOList: index i of both refers to the same path star, and
    /// StarEventController indices point into them.
    /// </summary>
    private List<Star> _finalStarList; //suit de star générée
    private List<GameObject> _finalStarGOList; //prefab en cours


    //gestion du simon
    private bool _fixedCancelTime;
    private bool _fixedhalfDisplayTime;
    private bool _fixedNbStars;

    private CanvasScaler _parentCanvas;
    /// <summary>
    /// Width and height, in world units, between the left/right and up/down reference objects;
    /// GetStarTrailPosition scales canvas positions into this box.
    /// </summary>
    private Vector2 trailReference; //size used to determine comete size

    #endregion

    #region Getters
    public static bool Started
    {
        get
        {
            return _started;
        }
    }
    #endregion

    void Awake()
    {
        instance = this;
    }


    //Default method
    void Start()
    {
        _gridLayout = GetComponent<GridLayoutGroup>();
        _gridRect = GetComponent<RectTransform>();
        _started = false;
        _ended = false;
        _jinraiStarted = false;
        _trailList = new List<GameObject>();
        _linkStars = new List<Line>();
        _finalStarList = new List<Star>();
        _finalStarGOList = new List<GameObject>();
        _currentCancelTime = 0;
        _currentHalfStarDisplayTime = 0;
        if (cancelTime != 0)
            _fixedCancelTime = true;
        else
            _fixedCancelTime = false;
        if (halfStarDisplayTime != 0)
            _fixedhalfDisplayTime = true;
        else
            _fixedhalfDisplayTime = false;
        _parentCanvas = GetComponentInParent<CanvasScaler>();

        // Runs after the components are fetched, since CreateGrid sizes cells from _gridRect and
        // _gridLayout.
        CreateGrid();
    }

    /// <summary>
    /// Extends a path one star at a time and lights each star at once; NextStar continues from
    /// Star.LastStar, and NextTestTrail adds the trail to the previous star shortly after.
    /// </summary>
    public void NextTestStar()
    {
        Star star = NextStar();
        GameObject prefab = CreateStar(star, _finalStarGOList.Count);
        Animator starAnimator = prefab.GetComponent<Animator>();
        starAnimator.SetBool("Lighted", true);
        _finalStarGOList.Add(prefab);
        Invoke("NextTestTrail", 0.01f);
    }
    void NextTestTrail()
    {
        // A trail needs two stars, so the first call draws nothing.
        if (_finalStarGOList.Count > 1)
        {
            SetTrail(_finalStarGOList[_finalStarGOList.Count - 2], _finalStarGOList[_finalStarGOList.Count - 1]);
            _lastLine.AttachPosition(GetStarTrailPosition(_finalStarGOList[_finalStarGOList.Count - 1]));
        }
    }

    /// <summary>
    /// Set the glyph to record the fight symbol. During the hold attack time
    /// </summary>
    /// <param name="fight">Fight.</param>
    public void SetGlyphFight(SymbolFight fight, int nbstars = -1, float cancel = -1, float halfStarTime = -1)
    {
        _currentFight = fight;
        // -1 means keep the current value, for each of the three optional parameters.
        if (nbstars != -1)
        {
            nbStar = nbstars;
        }
        if (cancel != -1)
        {
            cancelTime = cancel;
        }
        else if(!_fixedCancelTime)
        {
            // Example: with no fixed times and nbStar 5, the player gets 5 seconds, and below a
            // new half star is shown every 5 / 5 = 1 second.
            cancelTime = nbStar;
        }
        if (halfStarTime != -1)
        {
            halfStarDisplayTime = halfStarTime;
        }
        else if(!_fixedhalfDisplayTime)
        {
            halfStarDisplayTime = cancelTime / nbStar;
        }

        // Stars are popped to test the path, so a dead end (null) clears the list and the grid and
        // starts over; after 500 attempts it stops and keeps whatever partial list it has, which
        // is then the path to trace.
        int counter = 0;
        do
        {
            Star star = NextStar();
            if (star != null)
                _finalStarList.Add(star);
            else
            {
                _finalStarList.Clear();
                ResetGrid();
            }
            counter++;
        }
        while (_finalStarList.Count < nbStar && counter < 500);
        if (counter >= 500)
            Debug.LogError("No match find...");

        // Generation burned stars and moved Star's static counters; this resets them so play
        // starts with no star lit and NbStars at 0.
        ResetGrid();
        int index = 0;
        foreach (Star star in _finalStarList)
        {
            // index is the path order; it becomes the prefab name suffix and the
            // StarEventController index.
            GameObject prefab = CreateStar(star, index);
            _finalStarGOList.Add(prefab);
            index++;
        }
    }

    GameObject CreateStar(Star star, int index)
    {
        GameObject prefab = Instantiate(starPrefab);
        prefab.name = "Star_" + index;
        prefab.transform.SetParent(transform, false);
        prefab.transform.localScale = Vector3.one;
        // Cell centre, shifted so that the canvas centre is the origin. Example: cell width 100,
        // column 2 and reference width 800 give 2 * 100 + 50 - 400 = -150.
        prefab.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(star.column * (_gridLayout.cellSize.x) + _gridLayout.cellSize.x / 2
            - _parentCanvas.referenceResolution.x / 2, star.line * (_gridLayout.cellSize.y) + _gridLayout.cellSize.y / 2
            - _parentCanvas.referenceResolution.y / 2, 0);
        prefab.GetComponent<StarEventController>().index = index;
        return prefab;
    }

    public void StarPointerEnter(int index)
    {
        // The index is the path index set by CreateStar; the Star decides whether the event
        // counts.
        _finalStarList[index].OnPointerEnter();
    }

    public void StarPointerDown(int index)
    {
        _finalStarList[index].OnPointerDown();
    }

    // Update is called once per frame
    void Update()
    {
        // Releasing the mouse after the first star was pressed and before the end fails the glyph,
        // so the path has to be traced in one stroke.
        if (Input.GetMouseButtonUp(0) && _started && !_ended)
        {
            EndGlyph(false);
        }

        if (_started && !_ended)
        {
            if (_lastLine)
                _lastLine.UpdatePosition();
        }

        // The cancel timer starts at Launch, not at the first press, so time spent before pressing
        // also counts.
        if(cancelTime > 0 && _jinraiStarted && !_ended)
        {
            _currentCancelTime += Time.deltaTime;
            if(_currentCancelTime >= cancelTime)
            {
                _currentCancelTime = 0;
                _ended = true;
                EndGlyph(false);
            }
        }

        if (halfStarDisplayTime > 0 && _jinraiStarted && !_ended)
        {
            _currentHalfStarDisplayTime += Time.deltaTime;
            if (_currentHalfStarDisplayTime >= halfStarDisplayTime)
            {
                _currentHalfStarDisplayTime = 0;
                // The star tested is one past the half-star count and must exist in the path.
                if (Star.NbHalfStars + 1 < _finalStarList.Count && _finalStarList.Count > 0)
                {
                    // When DisplayHalfStar returns true, it has also added one to NbHalfStars, so
                    // the prefab index below is the star just tested. Example: NbHalfStars 0 tests
                    // star 1, then reads prefab 1.
                    bool canBeHalf = _finalStarList[Star.NbHalfStars + 1].DisplayHalfStar();
                    if (canBeHalf)
                    {
                        Animator starAnimator = _finalStarGOList[Star.NbHalfStars].GetComponent<Animator>();
                        starAnimator.SetBool("Half", true);
                    }
                }
            }
        }
    }

    void EndGlyph(bool state)
    {
        _finalStarList.Clear();
        _finalStarGOList.Clear();
        // Every star prefab is a child of the glyph and is destroyed; children tagged Reference
        // stay.
        foreach (Transform child in transform)
        {
            if (child.tag != "Reference")
                Destroy(child.gameObject);
        }
        // SetTrail parents trails to the glyph's parent, so the child loop above does not reach
        // them.
        _trailList.ForEach((trail) => { Destroy(trail); });
        _trailList.Clear();
        ResetGrid();
        // state is true only when PopNextStar found every star reached; SymbolFight then raises
        // its EndFight event.
        _currentFight.SetJinraiGlyph(state);
        
        timerAnimator.SetTrigger("Close");
    }

    public void ResetGrid()
    {
        _started = false;
        _ended = false;
        _jinraiStarted = false;

        // Star's counters and LastStar are static and shared by every star, so they are cleared
        // here along with each star's burning flag.
        Star.ResetStaticStar();
        foreach (Star star in _grid)
        {
            star.ResetStar();
        }
        _linkStars.Clear();

        _currentCancelTime = 0;
        _currentHalfStarDisplayTime = 0;
    }

    void CreateGrid()
    {
        // With fewer than two cells in either direction, no grid is built and _grid stays null.
        if (gridNbX > 1 && gridNbY > 1)
        {
            // Cells fill the RectTransform exactly. Example: a 600 x 400 rect with 6 x 4 cells
            // gives 100 x 100 cells.
            _gridLayout.cellSize = new Vector2(_gridRect.rect.width / gridNbX, _gridRect.rect.height / gridNbY);
            _grid = new Star[gridNbX, gridNbY];
            for (int y = 0; y < gridNbY; y++)
            {
                for (int x = 0; x < gridNbX; x++)
                {
                    _grid[x, y] = new Star(new Vector2(x, y));
                    // Each star reports reaches through this handler.
                    _grid[x, y].StarReach += new StarEventHandler(Glyph_StarReach);
                }
            }
        }
        Invoke("SetTrailReference", 0.01f);            //then set the trail reference (at next game state only)
    }

    /// <summary>
    /// set the trail reference. The comete trail will fit the glyph boundaries
    /// </summary>
    void SetTrailReference()
    {
        // Uses world positions, so trailReference is in world units whatever the canvas scale.
        float width = Mathf.Abs(leftTrailRef.transform.position.x - rightTrailRef.transform.position.x);
        float height = Mathf.Abs(upTrailRef.transform.position.y - downTrailRef.transform.position.y);
        trailReference = new Vector2(width, height);
    }

    /// <summary>
    /// A star has been reached
    /// </summary>
    void Glyph_StarReach(Star star)
    {
        // NbStars is 1 only when the first lit star has been pressed (OnPointerDown), which starts
        // the glyph; later reaches come from hovering the current star.
        if (Star.NbStars == 1)
        {
            _started = true;
            PopNextStar();
        }

        else
        {
            //we leave a trail between the 2 stars
            _lastLine.AttachPosition(GetStarTrailPosition(_finalStarGOList[Star.NbStars - 1]));
            PopNextStar();
        }

        // The last path star never gets the Reached flag; reaching it makes PopNextStar end the
        // glyph instead.
        if (star.StarIndex < _finalStarGOList.Count - 1)
        {
            Animator starAnimator = _finalStarGOList[star.StarIndex].GetComponent<Animator>();
            starAnimator.SetBool("Reached", true);
        }
    }

    public void Launch()
    {
       
        // Starts the cancel and half-star timers and lights the first star, which the player must
        // then press.
        _jinraiStarted = true;
        PopNextStar();
    }

    /// <summary>
    /// Lights the star at index NbStars and half-lights the one after it. After DisplayStar the
    /// count has grown, so NbStars - 1 is the star just lit. When every star of the path has been
    /// reached, the glyph ends in success.
    /// </summary>
    void PopNextStar()
    {
        bool canBeBurned = false;

        if (Star.NbStars < _finalStarList.Count)
        {
            if(Star.NbStars + 1 < _finalStarList.Count)
            {
                canBeBurned = _finalStarList[Star.NbStars + 1].DisplayHalfStar();
                if(canBeBurned)
                {
                    Animator halfStarAnimator = _finalStarGOList[Star.NbStars + 1].GetComponent<Animator>();
                    halfStarAnimator.SetBool("Half", true);
                }
            }
            canBeBurned = _finalStarList[Star.NbStars].DisplayStar();
            if (canBeBurned)
            {
                Animator starAnimator = _finalStarGOList[Star.NbStars - 1].GetComponent<Animator>();
                starAnimator.SetBool("Lighted", true);
                _finalStarGOList[Star.NbStars - 1].transform.SetAsLastSibling();
            }

            // From the second lit star on, a trail joins the previous star to the one just lit.
            if (Star.NbStars >= 2)
            {
                SetTrail(_finalStarGOList[Star.NbStars - 2], _finalStarGOList[Star.NbStars - 1]);
            }
        }

        else if (Star.NbStars == _finalStarList.Count && !_ended)
        {
            // Reached when the last star has been reached through StarReach: NbStars equals the
            // path length and nothing is left to light.
            _ended = true;
            EndGlyph(true);
        }
    }



    void SetTrail(GameObject previousStar, GameObject lastStar)
    {
        GameObject trail = Instantiate(trailPrefab);
        // Kept at its world position under the glyph's parent, which is why EndGlyph destroys
        // trails from _trailList rather than as children.
        trail.transform.SetParent(transform.parent, true);
        trail.transform.localScale = Vector3.one;
        RectTransform trailTransform = trail.GetComponent<RectTransform>();
        trailTransform.anchoredPosition3D = new Vector3(0, 0, -10);

        CometeAnimator cometeAnimator = trail.GetComponent<CometeAnimator>();
        // The new star is passed first and the previous star second.
        cometeAnimator.InitPosition(GetStarTrailPosition(lastStar), 
                                    GetStarTrailPosition(previousStar)
                                   );

        _lastLine = cometeAnimator;
        _trailList.Add(trail);
    }

    Vector3 GetStarTrailPosition(GameObject star)
    {
        Vector3 restrictedPosition = star.GetComponent<RectTransform>().anchoredPosition3D;

        // Maps a canvas position from -ref/2..ref/2 into -trail/2..trail/2 on each axis. Example:
        // x -150 with reference width 800 and trail width 8 gives (250 / 800) * 8 - 4 = -1.5.
        // Before SetTrailReference runs, trailReference is zero and every result is the origin.
        return new Vector3(((restrictedPosition.x + _parentCanvas.referenceResolution.x / 2) / _parentCanvas.referenceResolution.x) * trailReference.x - trailReference.x / 2,
                           ((restrictedPosition.y + _parentCanvas.referenceResolution.y / 2) / _parentCanvas.referenceResolution.y) * trailReference.y - trailReference.y / 2
                           );
    }

    Star NextStar()
    {
        bool firstStar = false;
        List<Star> availableStars = new List<Star>();
        // Candidates start as the whole grid and are narrowed by the rules below; the first star
        // of a path has no restriction.
        foreach (Star iStar in _grid)
        {
            availableStars.Add(iStar);
        }
        if (Star.LastStar != null)
        {
            Star[] neighbourgs = GetNeighbourgsStars(Star.LastStar, twoStarsMinSpace);
            foreach (Star star in neighbourgs)
                availableStars.Remove(star);

            availableStars.Remove(Star.LastStar);

            // LastStar is itself burning, and for it GetHidingStars takes the same-line case,
            // removing every star within hidingStarProximity rows of its row.
            foreach (Star star in _grid)
            {
                if (star.Burning)
                {
                    Star[] hidingStars = GetHidingStars(star, Star.LastStar);
                    foreach (Star hidingStar in hidingStars)
                        if (availableStars.Contains(hidingStar))
                            availableStars.Remove(hidingStar);
                }
            }
        }
        else
            firstStar = true;

        bool continueTest = true;
        Star nextStar = null;
        Star lastStar = Star.LastStar;
        do
        {
            // Random.Range on ints excludes the maximum, and the ceiling below maps the result
            // onto indices. Example: 5 candidates give 0..399; dividing by 100 and rounding up
            // gives 0..4.
            float rndStarInt = Random.Range(0, (availableStars.Count - 1) * 100);
            if (availableStars.Count > 0)
            {
                nextStar = availableStars[Mathf.CeilToInt(rndStarInt / 100)];
                if (!firstStar)
                {
                    Line lineToTest = new Line(lastStar.GetCoordinate(), nextStar.GetCoordinate());
                    // A candidate is kept only if the link from the last star is neither vertical
                    // nor horizontal and crosses no earlier link; otherwise it is dropped and
                    // another one is drawn.
                    if (!lineToTest.vertical && !lineToTest.horizontal && ! CheckCrossing(_linkStars.ToArray(), lineToTest))
                    {
                        continueTest = false;
                    }
                    else
                    {
                        availableStars.Remove(nextStar);
                    }
                }
                else
                    continueTest = false;
            }
        } while (continueTest && availableStars.Count > 0);

        // Running out of candidates returns null, which SetGlyphFight treats as a dead end.
        if (availableStars.Count == 0)
            nextStar = null;
        else
        {
            // PopStar marks the star burning and makes it LastStar, so the next call starts from
            // it.
            nextStar.PopStar();
            if (!firstStar)
                _linkStars.Add(new Line(lastStar.GetCoordinate(), nextStar.GetCoordinate()));
        }
        return nextStar;
    }


    Star[] GetNeighbourgsStars(Star parentStar, int proximity)
    {
        List<Star> hotStars = new List<Star>();
        List<Star> wastedHotStars = new List<Star>();

        hotStars.Add(parentStar);
        // Grows outward over the 8-neighbourhood: each pass moves the stars in hand to
        // wastedHotStars and adds their unseen neighbours. The do-while always makes one pass, so
        // proximity 0 acts like 1. Example in the grid interior: proximity 1 returns the 8
        // adjacent stars, and proximity 2 returns the 24 of the 5 x 5 square minus the centre.
        do
        {
            Star[] starSuite = hotStars.ToArray();
            foreach (Star star in starSuite)
            {
                int column = star.Column;
                int line = star.Line;

                if (column - 1 >= 0 && line - 1 >= 0 && !hotStars.Contains(_grid[column - 1, line - 1]) && !wastedHotStars.Contains(_grid[column - 1, line - 1]))
                    hotStars.Add(_grid[column - 1, line - 1]);
                if (line - 1 >= 0 && !hotStars.Contains(_grid[column, line - 1]) && !wastedHotStars.Contains(_grid[column, line - 1]))
                    hotStars.Add(_grid[column, line - 1]);
                if (column + 1 <= gridNbX - 1 && line - 1 >= 0 && !hotStars.Contains(_grid[column + 1, line - 1]) && !wastedHotStars.Contains(_grid[column + 1, line - 1]))
                    hotStars.Add(_grid[column + 1, line - 1]);
                if (column - 1 >= 0 && !hotStars.Contains(_grid[column - 1, line]) && !wastedHotStars.Contains(_grid[column - 1, line]))
                    hotStars.Add(_grid[column - 1, line]);
                if (!wastedHotStars.Contains(star))
                {
                    wastedHotStars.Add(star);
                    hotStars.Remove(star);
                }

                if (column + 1 <= gridNbX - 1 && !hotStars.Contains(_grid[column + 1, line]) && !wastedHotStars.Contains(_grid[column + 1, line]))
                    hotStars.Add(_grid[column + 1, line]);
                if (column - 1 >= 0 && line + 1 <= gridNbY - 1 && !hotStars.Contains(_grid[column - 1, line + 1]) && !wastedHotStars.Contains(_grid[column - 1, line + 1]))
                    hotStars.Add(_grid[column - 1, line + 1]);
                if (line + 1 <= gridNbY - 1 && !hotStars.Contains(_grid[column, line + 1]) && !wastedHotStars.Contains(_grid[column, line + 1]))
                    hotStars.Add(_grid[column, line + 1]);
                if (column + 1 <= gridNbX - 1 && line + 1 <= gridNbY - 1 && !hotStars.Contains(_grid[column + 1, line + 1]) && !wastedHotStars.Contains(_grid[column + 1, line + 1]))
                    hotStars.Add(_grid[column + 1, line + 1]);
            }
            proximity--;
        } while (proximity > 0);

        // The last ring found is added unprocessed, then the parent is removed, so only the
        // surrounding stars are returned.
        wastedHotStars.AddRange(hotStars);
        wastedHotStars.Remove(parentStar);
        return wastedHotStars.ToArray();
    }


    bool CheckCrossing(Line[] drawsLines, Line potentialLine)
    {
        bool cross = false;
        // Checks every drawn line and returns true if any one crosses; an empty array gives false.
        foreach (Line line in drawsLines)
        {
            if (line.IsCrossing(potentialLine))
                cross = true;
        }
        return cross;
    }


    Star[] GetHidingStars(Star burningStar, Star lastStar)
    {
        List<Star> hidingStars = new List<Star>();

        bool sameLine = false;
        bool sameColumn = false;

        float A_Y = burningStar.Line;
        float A_X = burningStar.Column;
        float B_Y = lastStar.Line;
        float B_X = lastStar.Column;

        if (A_Y == B_Y)
            sameLine = true;
        else if (A_X == B_X)
            sameColumn = true;

        float a = (A_X - B_X) / (A_Y - B_Y);
        float b = -a * B_Y + B_X;

        foreach (Star star in _grid)
        {
            float currentPosition = 0;

            if (sameLine)
            {
                currentPosition = B_Y;
                if (Mathf.Abs(star.Line - currentPosition) <= hidingStarProximity)
                    hidingStars.Add(star);
            }

            else if (sameColumn)
            {
                currentPosition = B_X;
                if (Mathf.Abs(star.Column - currentPosition) <= hidingStarProximity)
                    hidingStars.Add(star);
            }

            else
            {
                currentPosition = a * star.Line + b; //y = ax + b static burning line function
                // Distance is measured along the column at the star's own row, not perpendicular
                // to the line.
                if (Mathf.Abs(star.Column - currentPosition) <= hidingStarProximity)
                    hidingStars.Add(star);
            }
        }

        return hidingStars.ToArray();
    }
}
