/*
 * Edits a string held in a reflected field, or one entry of a string array or List<string> field,
 * through a single input box. An Init overload fills the box from the target. ValidValue copies
 * the box text back into the same place, choosing the scriptable object target when it is set and
 * the plain object otherwise.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Reflection;
using System.Collections.Generic;

public class DesignerString : DesignerItem 
{
  public InputField stringInput;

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

    // The field is read as a string; a field of another type makes the cast throw.
    stringInput.text = (string)_Field.GetValue( _Item );
  }
  public override void Init( BaseSO _ItemSO, FieldInfo _Field )
  {
    base.Init( _ItemSO, _Field );

    stringInput.text = (string)_Field.GetValue( _ItemSO );
  }

  public override void InitWithArray( BaseC _Item, FieldInfo _Field, int _Index, bool isList = false )
  {
    base.InitWithArray( _Item, _Field, _Index, isList );

    string[] _Array = null;
    // The list is copied to an array only to read one entry; edits go to the live list in
    // ValidValue.
    if( _isList )
    {
      _Array = ( (List<string>)_Field.GetValue( _Item ) ).ToArray();
    }
    else
    {
      _Array = (string[])_Field.GetValue( _Item );
    }
    stringInput.text = _Array[ _Index ];
    _index = _Index;
  }
  public override void InitWithArray( BaseSO _ItemSO, FieldInfo _Field, int _Index, bool isList = false )
  {
    base.InitWithArray( _ItemSO, _Field, _Index, isList );

    string[] _Array = null;
    if( _isList )
    {
      _Array = ( (List<string>)_Field.GetValue( _ItemSO ) ).ToArray();
    }
    else
    {
      _Array = (string[])_Field.GetValue( _ItemSO );
    }
    stringInput.text = _Array[ _Index ];
    _index = _Index;
  }

  public string GetValue()
  {
    // With no input box assigned, callers get an empty string instead of an exception.
    if( stringInput != null )
      return stringInput.text;
    return string.Empty;
  }

  public override void ValidValue()
  {
    base.ValidValue();

    // An _index of 0 or more means this editor shows one array or list entry; otherwise the whole
    // field is the string.
    if ( _index >= 0 )
    {
      if( _isList )
      {
        List<string> _List = null;
        if( _itemSO != null )
        {
          _List = (List<string>)_fieldLinked.GetValue( _itemSO );
        }
        else
        {
          _List = (List<string>)_fieldLinked.GetValue( _item );
        }
        _List[ _index ] = stringInput.text;
        // The cast gives both branches of the conditional one type, object, so either target can
        // be passed to SetValue.
        _fieldLinked.SetValue( _itemSO != null ? (object)_itemSO : _item, _List );
      }
      else
      {
        string[] _TempArray = null;
        if( _itemSO != null )
        {
          _TempArray = (string[])_fieldLinked.GetValue( _itemSO );
        }
        else
        {
          _TempArray = (string[])_fieldLinked.GetValue( _item );
        }
        _TempArray[ _index ] = stringInput.text;
        _fieldLinked.SetValue( _itemSO != null ? (object)_itemSO : _item, _TempArray );
      }
    }
    else
    {
      // Without an input box the field is left untouched.
      if( stringInput != null )
      {
        if( _itemSO != null )
        {
          _fieldLinked.SetValue( _itemSO, stringInput.text );
        }
        else
        {
          _fieldLinked.SetValue( _item, stringInput.text );
        }
      }
    }    
  }
}
