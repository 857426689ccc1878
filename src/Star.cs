/*
 * Holds one grid cell of the glyph and the path state shared by all cells. Static fields track the
 * last lit star, the count of lit stars, which also gives each star its path index, and the count
 * of half stars, so only one path can be in progress at a time. Glyph pops stars with PopStar
 * while generating, resets them, then lights them in order with DisplayStar; pointer events raise
 * StarReach only for the last lit star.
 */
using UnityEngine;

public class Star {

    #region Events
    public event StarEventHandler StarReach;
    #endregion

    #region Static
    private static Star _lastStar;
    private static Star _firstStar;
    private static Star _lastReachedStar;

    private static int _nbBurningStars;
    private static int _nbHalfStars;
    #endregion

    #region Public
    public int line;
    public int column;
    #endregion

    #region Private
    private bool _burning;
    private bool _halfBurning;
    private int starIndex;
    #endregion

    #region Getters
    public int StarIndex
    {
        get
        {
            return starIndex;
        }
    }

    public static Star LastStar
    {
        get
        {
            return _lastStar;
        }
    }

    public static Star FirstStar
    {
        get
        {
            return _firstStar;
        }
    }

    public static Star LastReachedStar
    {
        get
        {
            return _lastReachedStar;
        }
    }


    public static int NbStars
    {
        get
        {
            return _nbBurningStars;
        }
    }

    public static int NbHalfStars
    {
        get
        {
            return _nbHalfStars;
        }
    }

    public bool Burning
    {
        get
        {
            return _burning;
        }
    }

    public int Column
    {
        get
        {
            return column;
        }
    }

    public int Line
    {
        get
        {
            return line;
        }
    }
    #endregion

    public Star(Vector2 coordinates)
    {
        _burning = false;
        // Every constructed star resets the shared burning count to 0.
        _nbBurningStars = 0;
        SetCoordinate(coordinates);
    }

    private void SetCoordinate(Vector2 coord)
    {
        line = (int)coord.y;
        column = (int)coord.x;
    }

    public Vector2 GetCoordinate()
    {
        return new Vector2(column, line);
    }

    public static void ResetStaticStar()
    {
        _nbBurningStars = 0;
        _nbHalfStars = 0;
        _lastReachedStar = null;
        _firstStar = null;
        _lastStar = null;
    }

    public void PopStar()
    {
        _lastStar = this;
        _burning = true;
        if (_firstStar == null)
            _firstStar = this;

        starIndex = _nbBurningStars;
        _nbBurningStars++;
    }

    public bool DisplayHalfStar()
    {
        bool displayed = false;
        // The half-star count grows for burning stars and for fresh ones, but not for a star
        // already half lit; only a fresh star returns true and becomes half lit.
        if (_burning || (!_burning && !_halfBurning))
        {
            _nbHalfStars++;
        }
        if (!_burning && !_halfBurning)
        {
            _halfBurning = true;
            displayed = true;
        }
        return displayed;
    }

    public bool DisplayStar()
    {
        bool displayed = false;

        // An already lit star returns false and changes nothing; a new one takes the next path
        // index and becomes LastStar.
        if (!_burning)
        {
            displayed = true;
            _lastStar = this;
            _burning = true;
            _halfBurning = false;
            if (_firstStar == null)
                _firstStar = this;

            starIndex = _nbBurningStars;
            _nbBurningStars++;
        }
        return displayed;
    }

    public void OnPointerEnter()
    {
        // Hover counts only after the glyph has started, and press only before it (OnPointerDown),
        // so the first star is pressed and the others are reached by moving over them.
        if (_burning && _lastStar == this && Glyph.Started)
        {
            _lastReachedStar = this;
            if (StarReach != null)
            {
                StarReach(this);
            }
        }
    }

    public void OnPointerDown()
    {
        if (_burning && _lastStar == this && !Glyph.Started)
        {
            _lastReachedStar = this;
            if (StarReach != null)
            {
                StarReach(this);
            }
        }
    }

    public void ResetStar()
    {
        _burning = false;
    }
}
