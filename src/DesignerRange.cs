/*
 * Edits a StatModifierRange, either a single field or one element of an array field, through a min
 * box, a max box and a label that shows its modifier type. An Init overload copies the reflected
 * value into the UI. The OnValidField handlers clamp the two numbers against each other, and then
 * ValidRange writes them back through the inherited field link. The target is the scriptable
 * object when one is set and the plain object otherwise. The inherited _index chooses between the
 * single-value path and the array path, and of the methods here only the array overloads assign
 * it.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Reflection;

public class DesignerRange : DesignerItem 
{
  public InputField minInput;
  public InputField maxInput;

  // Use this for initialization
  void Start () 
  {
  }
	
  // Update is called once per frame
  void Update () 
  {
  }

  public override void Init( BaseC _Item, FieldInfo _Field )
  {
    base.Init( _Item, _Field );

    // The label takes the enum name of modifierType, which ValidRange later parses back, so the
    // label text must stay an exact member name.
    StatModifierRange _Stat = (StatModifierRange)_Field.GetValue( _Item );
    minInput.text = _Stat.minRange.ToString();
    maxInput.text = _Stat.maxRange.ToString();
    itemName.text = _Stat.modifierType.ToString();
  }
  public override void Init( BaseSO _ItemSO, FieldInfo _Field )
  {
    base.Init( _ItemSO, _Field );

    StatModifierRange _Stat = (StatModifierRange)_Field.GetValue( _ItemSO );
    minInput.text = _Stat.minRange.ToString();
    maxInput.text = _Stat.maxRange.ToString();
    itemName.text = _Stat.modifierType.ToString();
  }

  public override void InitWithArray( BaseC _Item, FieldInfo _Field, int _Index, bool isList = false )
  {
    base.InitWithArray( _Item, _Field, _Index, isList );

    StatModifierRange[] _TempArray = (StatModifierRange[])_Field.GetValue( _Item );
    minInput.text = _TempArray[ _Index ].minRange.ToString();
    maxInput.text = _TempArray[ _Index ].maxRange.ToString();
    itemName.text = _TempArray[ _Index ].modifierType.ToString();
    // Stored so that ValidRange writes back into this same array slot instead of replacing the
    // whole field.
    _index = _Index;
  }
  public override void InitWithArray( BaseSO _ItemSO, FieldInfo _Field, int _Index, bool isList = false )
  {
    base.InitWithArray( _ItemSO, _Field, _Index, isList );

    StatModifierRange[] _TempArray = (StatModifierRange[])_Field.GetValue( _ItemSO );

    minInput.text = _TempArray[ _Index ].minRange.ToString();
    maxInput.text = _TempArray[ _Index ].maxRange.ToString();
    itemName.text = _TempArray[ _Index ].modifierType.ToString();
    _index = _Index;
  }

  public override void SetTextContent( string _Text )
  {
  }

  public Vector2 GetRange()
  {
    // If either box is empty the result is (0,0) and nothing is parsed; any other text that is not
    // an integer makes int.Parse throw.
    if ( maxInput.text == string.Empty || minInput.text == string.Empty  )
      return Vector2.zero;

    int max = int.Parse( maxInput.text );
    int min = int.Parse( minInput.text );
    return new Vector2(min, max);
  }

  public void OnValidFieldMin()
  {
    ValidValue();

    if ( maxInput.text == string.Empty || minInput.text == string.Empty  )
      return;

    int max = int.Parse( maxInput.text );
    int min = int.Parse( minInput.text );

    // A min larger than max is pulled down to max, e.g. min 7 and max 5 leave both boxes at 5.
    if ( min > max )
      minInput.text = max.ToString();

    ValidRange();
  }
  public void OnValidFieldMax()
  {
    ValidValue();

    if ( maxInput.text == string.Empty || minInput.text == string.Empty  )
      return;

    int max = int.Parse( maxInput.text );
    int min = int.Parse( minInput.text );

    // The mirror rule raises max to min, e.g. max 2 and min 4 give both 4.
    if ( max < min )
      maxInput.text = min.ToString();

    ValidRange();
  }

  public void ValidRange()
  {
    // Array path: the whole array is read, one element's bounds are changed, and the array is set
    // back on the same target; modifierType is left as it was.
    if ( _index >= 0 )
    {
      StatModifierRange[] _TempArray = null;

      if( _itemSO != null )
      {
        _TempArray = (StatModifierRange[])_fieldLinked.GetValue( _itemSO );
        _TempArray[ _index ].minRange = int.Parse( minInput.text );
        _TempArray[ _index ].maxRange = int.Parse( maxInput.text );
        _fieldLinked.SetValue( _itemSO, _TempArray );
      }
      else
      {
        _TempArray = (StatModifierRange[])_fieldLinked.GetValue( _item );
        _TempArray[ _index ].minRange = int.Parse( minInput.text );
        _TempArray[ _index ].maxRange = int.Parse( maxInput.text );
        _fieldLinked.SetValue( _item, _TempArray );
      }
    }
    else
    {
      // The single-value path builds a fresh value, so every member comes from the UI, including
      // the type parsed from the label; Enum.Parse throws if the label is not a member name.
      StatModifierRange _Range = new StatModifierRange();
      _Range.minRange = int.Parse( minInput.text );
      _Range.maxRange = int.Parse( maxInput.text );
      _Range.modifierType = (StatModifier.ModifierType)System.Enum.Parse(typeof(StatModifier.ModifierType), itemName.text);

      if( _itemSO != null )
      {
        _fieldLinked.SetValue( _itemSO, _Range );
      }
      else
      {
        _fieldLinked.SetValue( _item, _Range );
      }
    }
  }
}
