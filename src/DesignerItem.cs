using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Base of the designer's field editors: the field of an entry (_item) or of an asset (_itemSO)
/// that the editor writes into, and the element edited when the field is an array or a list
/// (_index, negative for a single value).
/// </summary>
public class DesignerItem : MonoBehaviour
{
  public Text itemName;

  protected BaseC _item;
  protected BaseSO _itemSO;
  protected FieldInfo _fieldLinked;
  protected int _index = -1;
  protected bool _isList;

  public virtual void Init( BaseC _Item, FieldInfo _Field )
  {
    _item = _Item;
    _fieldLinked = _Field;
    _index = -1;
  }

  public virtual void Init( BaseSO _ItemSO, FieldInfo _Field )
  {
    _itemSO = _ItemSO;
    _fieldLinked = _Field;
    _index = -1;
  }

  public virtual void InitWithArray( BaseC _Item, FieldInfo _Field, int _Index, bool isList = false )
  {
    _item = _Item;
    _fieldLinked = _Field;
    _index = _Index;
    _isList = isList;
  }

  public virtual void InitWithArray( BaseSO _ItemSO, FieldInfo _Field, int _Index, bool isList = false )
  {
    _itemSO = _ItemSO;
    _fieldLinked = _Field;
    _index = _Index;
    _isList = isList;
  }

  public virtual void SetTextContent( string _Text )
  {
    if( itemName )
      itemName.text = _Text;
  }

  /// <summary>
  /// Called when an edit ends; the editors write the value into the field.
  /// </summary>
  public virtual void ValidValue()
  {
    Debug.Log("Designer : " + name + " edited");
  }
}
