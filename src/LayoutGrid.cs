/*
 * Positions child elements as a grid, a single row or a single column, optionally relative to a
 * corner of this object's sprite. RefreshGrid picks an origin from the alignment, then picks an
 * arrange method by mode and by the column and line counts. Each arrange method first sets
 * spacing, either fixed or computed from the sprite size and the children's sizes. It then places
 * the children in order, offsetting each cell from its left and upper neighbours by their size
 * plus spacing. Every child must carry a LayoutGridElement, because its size and origin are used
 * without a null check.
 */
using UnityEngine;

public class LayoutGrid : MonoBehaviour 
{
  public enum Alignement
  {
    Center,
    UpperLeft,
    UpperRight,
    LowerLeft,
    LowerRight,
  }

  public enum ExpandMode
  {
    OnlyColumns,
    OnlyLines,
    Manual
  }

  public float spacing;

  public Alignement alignement;
  public bool       alignementAvailable;

  /// <summary>
  /// Set only by CheckAlignementAvailability; while it is null, the origin and the spacing keep
  /// their plain values.
  /// </summary>
  private Sprite    _sprite;

  //Auto set spacing
  public bool       autoSpacing;

  //Number of element in grid
  public uint       columns = 1;
  public uint       lines = 1;

  //Determine whether value are fixed size or not
  public ExpandMode mode = ExpandMode.Manual;

  // Use this for initialization
  void Start () 
  {
    // The sprite is read first, so the first layout uses its origin and spacing.
    CheckAlignementAvailability();
    RefreshGrid();
  }

  public bool CheckAlignementAvailability()
  {
    SpriteRenderer _Renderer = GetComponent<SpriteRenderer>();
    if( _Renderer != null )
    {
      _sprite = _Renderer.sprite;
      alignementAvailable = true;
    }
    // The flag is only ever raised here, never cleared, so an inspector value of true survives
    // without a renderer, though RefreshGrid also needs _sprite.
    return alignementAvailable;
  }


  public float ProcessAutoSpacing( ExpandMode _Mode, Vector2 _Origin )
  {
    // Fixed spacing is returned unchanged unless auto spacing is on and a sprite was found.
    if( !autoSpacing || _sprite == null )
      return spacing;


    float _TempSpacing = 0;

    //Calc the total size of all children
    float _TotalSize = 0;
    // Sizes are summed along the layout axis: widths for columns, heights for lines, diagonal
    // lengths in manual mode.
    for(int i = 0; i < transform.childCount; i++)
    {
      LayoutGridElement _Grid = transform.GetChild( i ).GetComponent<LayoutGridElement>();
      switch(_Mode)
      {
        case ExpandMode.OnlyColumns:
          {
            _TotalSize += _Grid.size.x;
            break;
          }
        case ExpandMode.OnlyLines:
          {
            _TotalSize += _Grid.size.y;
            break;
          }
        case ExpandMode.Manual:
          {
            _TotalSize += _Grid.size.magnitude;
            break;
          }
        default:
          {
            _TotalSize += _Grid.size.x;
            break;
          }

      }
    }

    //Calc the total pool of space given the number of element and origin
    float _OffsetFromOrigin = 0;
    float _Factor = 0;

    switch(_Mode)
    {
      case ExpandMode.OnlyColumns:
        {
          // The factor is the share of the sprite's width counted from the origin: a left origin
          // gets all of it, a right origin none, a centred one half.
          if( _Origin.x < 0)
            _Factor = 1f;
          else if( _Origin.x > 0)
            _Factor = 0f;
          else
            _Factor = .5f;

          _OffsetFromOrigin = _Factor * _sprite.bounds.size.x;
          break;
        }
      case ExpandMode.OnlyLines:
        {
          // Likewise an upper origin gets the full sprite height, a lower one none, a centred one
          // half.
          if( _Origin.y > 0)
            _Factor = 1f;
          else if( _Origin.y < 0)
            _Factor = 0f;
          else
            _Factor = .5f;

          _OffsetFromOrigin = _Factor * _sprite.bounds.size.y;
          break;
        }
      case ExpandMode.Manual:
        {
          float _FactorY = 0f;
          if( _Origin.y > 0)
            _FactorY = 1f;
          else if( _Origin.y < 0)
            _FactorY = 0f;
          else
            _FactorY = .5f;

          float _FactorX = 0f;
          if( _Origin.x > 0)
            _FactorX = 1f;
          else if( _Origin.x < 0)
            _FactorX = 0f;
          else
            _FactorX = .5f;

          // The smaller factor is kept, e.g. origin (-5, 5) gives an x factor of 0 and a y factor
          // of 1, hence 0.
          _Factor = _FactorX > _FactorY ? _FactorY : _FactorX;

          // The factor scales the diagonal, e.g. factor 0.5 and diagonal 10 give 5.
          _OffsetFromOrigin = _Factor * _sprite.bounds.size.magnitude;
          break;
        }
      default:
        {
          if( _Origin.x < 0)
            _Factor = 1f;
          else if( _Origin.x > 0)
            _Factor = 0f;
          else
          _Factor = .5f;
          
          _OffsetFromOrigin = _Factor * _sprite.bounds.size.x;
          break;
        }
    }

    //A single child keeps the whole remaining space
    float _Number = (transform.childCount - 1);
    // Leftover space is split over the gaps between children, e.g. a sprite 10 wide with a left
    // origin and three children 2 wide give (10 - 6) / 2 = 2.
    _TempSpacing = (_OffsetFromOrigin - _TotalSize) / (_Number == 0 ? 1 : _Number); 

    return _TempSpacing;
  }

  // Update is called once per frame
  void Update () 
  {
  }

  void AddToChild( Transform _ToChild )
  {
    _ToChild.SetParent( transform );
  }

  public void RefreshGrid()
  {
    Vector2 _Origin = new Vector2(0, 0);

    if( alignementAvailable && _sprite != null )
    {
      _Origin = ProcessOrigin();
    }

    if( mode == ExpandMode.Manual )
    {
      // In manual mode a zero count means unbounded on that axis; if both are zero the single row
      // wins because columns is tested first.
      if( columns != 0 && lines != 0 )
      {
        ArrangeWithLimits( _Origin );
      }
      else if( columns == 0 )
      {
        ArrangeIlimitedColumns( _Origin );
      }
      else if( lines == 0 )
      {
        ArrangeIlimitedLines( _Origin );
      }
    }
    else
    {
      if( mode == ExpandMode.OnlyColumns )
      {
        ArrangeIlimitedColumns( _Origin );
      }
      else if( mode == ExpandMode.OnlyLines )
      {
        ArrangeIlimitedLines( _Origin );
      }
    }
  }

  private Vector2 ProcessOrigin()
  {
    switch( alignement )
    {
      case Alignement.Center:
        {
          return new Vector2(0, 0);
        }
      case Alignement.LowerLeft:
        {
          // Extents are half the sprite size, so each corner is plus or minus them, e.g. extents
          // (4, 3) give (-4, -3) for the lower left.
          return new Vector2(-_sprite.bounds.extents.x, -_sprite.bounds.extents.y);
        }
      case Alignement.LowerRight:
        {
          return new Vector2(_sprite.bounds.extents.x, -_sprite.bounds.extents.y);
        }
      case Alignement.UpperLeft:
        {
          return new Vector2(-_sprite.bounds.extents.x, _sprite.bounds.extents.y);
        }
      case Alignement.UpperRight:
        {
          return new Vector2(_sprite.bounds.extents.x, _sprite.bounds.extents.y);
        }
      default:
        {
          return new Vector2(0, 0);
        }
    }
  }

  void ArrangeWithLimits( Vector2 _Origin )
  {
    // Spacing is overwritten on each call; with auto spacing off it is written back unchanged.
    spacing = ProcessAutoSpacing( ExpandMode.Manual, _Origin);
    // _Cursor walks the children in order while cells fill row by row from the top; children
    // beyond lines times columns keep their current positions.
    int _Cursor = 0;
    //Prepare Poligon origins
    Vector4[,] _TempArray = new Vector4[lines, columns];

    // Go in the table is origin from top to bottom
    for(uint l = 0; l < lines && _Cursor < transform.childCount; l++)
    {
      //Column
      for(uint c = 0; c < columns && _Cursor < transform.childCount; c++, _Cursor++)
      {
        LayoutGridElement _Grid = transform.GetChild( _Cursor ).GetComponent<LayoutGridElement>();

        Vector2 _Pos;
        _Pos = new Vector2();

        if( c > 0 )
        {
          Vector4 _PrevElement = _TempArray[ l, c - 1 ];
          // x follows the cell to the left plus its width and spacing, e.g. widths 2 and spacing 1
          // give 0, 3 and 6.
          _Pos.x = _PrevElement.x + _PrevElement.z + spacing; 
        }
        else
          _Pos.x = (0);

        if( l > 0 )
        {
          Vector4 _PrevElement = _TempArray[ l - 1, c ];
          // y drops below the cell above by that cell's height plus spacing, so each column stacks
          // on its own heights.
          _Pos.y = ( _PrevElement.y - ( _PrevElement.w + spacing ) ); 
        }
        else
          _Pos.y = (0);

        // Each cell stores x, y, width and height so that its right and lower neighbours can be
        // placed from it.
        _TempArray[ l, c] = new Vector4( _Pos.x, _Pos.y, _Grid.size.x, _Grid.size.y );

        // The final position adds the sprite-corner origin and the element's own origin offset to
        // the cell position.
        _Grid.transform.localPosition = new Vector3(_Origin.x + _Grid.origin.x + _Pos.x, _Origin.y + _Grid.origin.y + _Pos.y, 0);
      }
    }
  }
  
  void ArrangeIlimitedColumns( Vector2 _Origin )
  {
    spacing = ProcessAutoSpacing( ExpandMode.OnlyColumns, _Origin);
    //Prepare Poligon origins
    Vector4[] _TempArray = new Vector4[transform.childCount];

    //All child are on same lines
    for(int c = 0; c < transform.childCount; c++)
    {
      // All children share one row at y 0, so only their widths and the spacing decide x.
      LayoutGridElement _Grid = transform.GetChild( c ).GetComponent<LayoutGridElement>();
      Vector2 _Pos;
      _Pos = new Vector2();

      if( c > 0 )
      {
        Vector4 _PrevElement = _TempArray[ c - 1 ];
        _Pos.x = _PrevElement.x + _PrevElement.z + spacing; 
      }
      else
        _Pos.x = 0;

      //no constrains
      _Pos.y = 0;
      
      _TempArray[ c] = new Vector4( _Pos.x, _Pos.y, _Grid.size.x, _Grid.size.y );

      _Grid.transform.localPosition = new Vector3(_Origin.x + _Grid.origin.x + _Pos.x, _Origin.y + _Grid.origin.y + _Pos.y, 0);
    }
  }

  void ArrangeIlimitedLines( Vector2 _Origin )
  {
    spacing = ProcessAutoSpacing( ExpandMode.OnlyLines, _Origin);
    //Prepare Poligon origins
    Vector4[] _TempArray = new Vector4[transform.childCount];

    //All child are on same column
    for(int l = 0; l < transform.childCount; l++)
    {
      LayoutGridElement _Grid = transform.GetChild( l ).GetComponent<LayoutGridElement>();
      Vector2 _Pos;
      _Pos = new Vector2();

      if( l > 0 )
      {
        Vector4 _PrevElement = _TempArray[ l - 1 ];
        // One column growing downward from y 0 by each height plus spacing.
        _Pos.y = ( _PrevElement.y - ( _PrevElement.w + spacing ) ); 
      }
      else
      _Pos.y = 0;

      //no constrains
      _Pos.x = 0;
      
      _TempArray[ l] = new Vector4( _Pos.x, _Pos.y, _Grid.size.x, _Grid.size.y );

      _Grid.transform.localPosition = new Vector3(_Origin.x + _Grid.origin.x + _Pos.x, _Origin.y + _Grid.origin.y + _Pos.y, 0);
    }
  }
}
