/*
 * A button that shows or hides a zone of child buttons and lays them out as a vertical list. Every
 * frame MakeListInZone stacks the zone's children, moving each one down by the previous child's
 * total size. GetTotalSize reports this button's own size plus, when it is expanded, the sizes of
 * all its children, recursing into nested buttons. Collapsing also collapses nested buttons, while
 * expanding opens only this level.
 */
using UnityEngine;
using UnityEngine.UI;

public class ExpandableButton : MonoBehaviour 
{
  public GameObject expandZone;
  public Text text;

  private bool _isExpand;

  public bool IsExpand { get { return _isExpand; } }

  public System.Func<bool, int> onClickCallback;

  // Use this for initialization
  void Start () 
  {
    // Every button starts collapsed.
    expandZone.SetActive( false );
    _isExpand = false;
  }

  // Update is called once per frame
  void Update () 
  {
    MakeListInZone();
  }

  public void SetTextContent( string _Text )
  {
    if( text )
    {
      text.text = _Text;
    }
  }

  public void MakeListInZone()
  {
    int _ChildCount = expandZone.transform.childCount;
    RectTransform _RefRect = null;

    for(int i = 0; i < _ChildCount; i++)
    {
      RectTransform _ChildRect = expandZone.transform.GetChild( i ).GetComponent<RectTransform>();
      
      _ChildRect.anchorMin = Vector2.zero;
      _ChildRect.anchorMax = Vector2.zero;
      // A top-left pivot makes localPosition the child's top-left corner, so stacking only has to
      // subtract heights.
      _ChildRect.pivot = new Vector2(0,1);
      
      if( _ChildRect == null )
        continue;

      float _OffsetFromRef = 0f;
      if( _RefRect != null )
      {
        ExpandableButton _ExpandableBtn = _RefRect.GetComponent<ExpandableButton>();
        if( _ExpandableBtn != null )
        {
          // A nested button's full height, open children included, is used, e.g. a first child 30
          // high at y 0 puts the next at -30, but if that child is open and 90 high in total the
          // next goes to -90.
          _OffsetFromRef = _ExpandableBtn.GetTotalSize().y;
        }
        else
        {
          _OffsetFromRef = _RefRect.rect.height;
        }
        
        _ChildRect.localPosition = new Vector3( 0, _RefRect.localPosition.y - _OffsetFromRef, 0 );
      }
      else
      {
        _ChildRect.localPosition = new Vector3( 0, 0, 0 );
      }

      _RefRect = _ChildRect;
    }
  }

  public Vector2 GetTotalSize()
  {
    RectTransform _ExpandRect = expandZone.GetComponent<RectTransform>();
    Vector2 _Origin = new Vector2( _ExpandRect.localPosition.x, _ExpandRect.localPosition.y);

    Vector2 _Size = Vector2.zero;
    RectTransform _MainRect = GetComponent<RectTransform>();
    if( _MainRect != null )
      _Size = new Vector2( _MainRect.rect.width, _MainRect.rect.height);

    // Child widths are offset by the zone's x position, e.g. an own size of 100 by 30, a zone at x
    // 20 and two open children of 100 by 30 give 120 by 90.
    Vector2 _OffsetFromMain = _Origin + new Vector2(0, _Size.y);

    if( _isExpand )
    {
      int _ChildCount = expandZone.transform.childCount;
      for(int i = 0; i < _ChildCount; i++)
      {
        RectTransform _ChildRect = expandZone.transform.GetChild( i ).GetComponent<RectTransform>();
        if( _ChildRect != null )
        {
          ExpandableButton _ExpandableBtn = _ChildRect.GetComponent<ExpandableButton>();
          float _NewXSize = 0f;
          if( _ExpandableBtn )
          {
            Vector2 _ExpandSize = _ExpandableBtn.GetTotalSize();
            _Size.y += _ExpandSize.y;
            _NewXSize = _OffsetFromMain.x + _ExpandSize.x;
          }
          else
          {
            Vector2 _ExpandSize = new Vector2( _ChildRect.rect.width, _ChildRect.rect.height );
            _Size.y += _ExpandSize.y;
            _NewXSize = _OffsetFromMain.x + _ExpandSize.x;
          }

          if( _NewXSize > _Size.x )
            _Size.x = _NewXSize;
        }
      }
    }
    return _Size;
  }

  public void HideExpand()
  {
    expandZone.SetActive( false );
    _isExpand = false;
    // Collapsing recurses through nested buttons, so reopening shows each of them closed.
    ExpandChildren( false );
  }

  public void ShowExpand()
  {
    expandZone.SetActive( true );
    _isExpand = true;
  }

  public void OnClickExpand()
  {
    if( _isExpand )
    {
      HideExpand();
    }
    else
    {
      ShowExpand();
    }

    // The callback receives the new state; its int result is ignored.
    if( onClickCallback != null )
      onClickCallback( _isExpand );
  }

  private void ExpandChildren( bool _Expand )
  {
    int _ChildCount = expandZone.transform.childCount;
    for(int i = 0; i < _ChildCount; i++)
    {
      ExpandableButton _ExpandableBtn = expandZone.transform.GetChild( i ).GetComponent<ExpandableButton>();
      if( _ExpandableBtn != null )
      {
        if( _Expand )
        {
          _ExpandableBtn.ShowExpand();
        }
        else
        {
          _ExpandableBtn.HideExpand();
        }
      }
    }
  }
}
