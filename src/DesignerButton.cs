using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A leaf of the designer's tree: an entry of a multi asset (item) or a single asset (itemSO).
/// Pressed, it becomes the designer's current button and fills the designer's holder with an
/// editor per string or stat range field (one per element of an array or a list of them).
/// </summary>
public class DesignerButton : MonoBehaviour
{
  public Text text;
  public GameObject stringPrefab;
  public GameObject rangePrefab;

  public BaseC item;
  public BaseSO itemSO;
  public DesignerTool designer;

  public void SetTextContent( string _Text )
  {
    if( text )
      text.text = _Text;
  }

  public void OnClick()
  {
    designer.ChangeDesignButton( this );

    RectTransform _Holder = designer.holderDesigner;
    for( int i = _Holder.childCount - 1; i >= 0; i-- )
      DestroyImmediate( _Holder.GetChild( i ).gameObject );

    object _Target = itemSO != null ? (object)itemSO : item;
    foreach( FieldInfo _Field in _Target.GetType().GetFields( BindingFlags.Public | BindingFlags.Instance ) )
    {
      object _Value = _Field.GetValue( _Target );
      if( _Field.FieldType == typeof(string) || _Field.FieldType == typeof(StatModifierRange) )
      {
        AddEditor( _Field, -1, false );
      }
      else if( _Value is string[] || _Value is List<string> || _Value is StatModifierRange[] )
      {
        for( int i = 0; i < ((IList)_Value).Count; i++ )
          AddEditor( _Field, i, _Value is List<string> );
      }
    }
  }

  private void AddEditor( FieldInfo _Field, int _Index, bool _IsList )
  {
    bool _IsRange = _Field.FieldType == typeof(StatModifierRange) || _Field.FieldType == typeof(StatModifierRange[]);
    DesignerItem _Editor = Instantiate<GameObject>( _IsRange ? rangePrefab : stringPrefab ).GetComponent<DesignerItem>();
    _Editor.name = _Index < 0 ? _Field.Name : _Field.Name + _Index;
    _Editor.transform.SetParent( designer.holderDesigner, false );

    if( _Index < 0 && itemSO != null )
      _Editor.Init( itemSO, _Field );
    else if( _Index < 0 )
      _Editor.Init( item, _Field );
    else if( itemSO != null )
      _Editor.InitWithArray( itemSO, _Field, _Index, _IsList );
    else
      _Editor.InitWithArray( item, _Field, _Index, _IsList );

    _Editor.SetTextContent( _Editor.name );
  }
}
