/*
 * Builds a collapsible navigation tree of design data and saves that data back. At start a root
 * button is made under holderNavigation, and each FamilyElements entry becomes a child branch.
 * Each branch holds its multi assets, each expanded through a reflected generic call into one
 * button per element, and its base assets, and each asset is restored through SaveManager first.
 * Leaf buttons link back to this component so that ChangeDesignButton can mark the selected one.
 * SaveObjects walks the same lists to save them.
 */
using UnityEngine;
using System.Reflection;
using System;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// One named group of assets shown as a branch of the tree; Serializable lets Unity edit it as a
/// list entry in the inspector.
/// </summary>
[Serializable]
public class FamilyElements
{
  public String           familyName  = string.Empty;
  public List<MultiItemSO> Multis     = new List<MultiItemSO>();
  public List<BaseSO>     Bases       = new List<BaseSO>();
}

public class DesignerTool : MonoBehaviour
{
  public GameObject   expandableButtonPrefab;
  public GameObject   designButtonPrefab;

  public Canvas       holderCanvas;
  public RectTransform  holderNavigation;
  public RectTransform  holderDesigner;

  public GridSizeAdaptor adaptorDesigner;

  private ExpandableButton rootScript;

  public DesignerButton currentDesignButton;

  public List<FamilyElements> list = new List<FamilyElements>();

  // Use this for initialization
  void Start () 
  {
    // Missing references are only printed as warnings; setup continues regardless.
    if( holderNavigation == null )
      print("Warning : holder navigation not assigned");

    if( designButtonPrefab == null )
      print("Warning : designButtonPrefab not assigned");

    if( expandableButtonPrefab == null )
      print("Warning : expandableButtonPrefab not assigned");

    if( holderDesigner == null )
      print("Warning : holderDesigner not assigned");

    //Init root list
    GameObject _ButtonObj = Instantiate<GameObject>( expandableButtonPrefab );
    _ButtonObj.name = "Root";
    //Script
    rootScript = _ButtonObj.GetComponent<ExpandableButton>();
    rootScript.SetTextContent( "All" );
    //Transform
    RectTransform _ButtonTransform = _ButtonObj.GetComponent<RectTransform>();
    _ButtonTransform.SetParent( holderNavigation.GetComponent<RectTransform>() );
    // Scale is reset after SetParent because reparenting keeps world scale by changing local
    // scale.
    _ButtonTransform.localScale = new Vector3(1,1,1);
    _ButtonTransform.anchoredPosition= Vector3.zero;

    //Setup all elements
    for(int i = 0; i < list.Count; i++)
    {
      SetupFamily( rootScript, _ButtonTransform, list[ i ] );
    }
  }

  private void SetupFamily(ExpandableButton _ParentScript ,RectTransform _ParentTransform, FamilyElements _Family)
  {
    GameObject _ButtonObj = Instantiate<GameObject>( expandableButtonPrefab );
    _ButtonObj.name = _Family.familyName;
    //Script
    ExpandableButton _ButtonScript = _ButtonObj.GetComponent<ExpandableButton>();
    _ButtonScript.SetTextContent( _Family.familyName );
    //Transform
    RectTransform _ButtonTransform = _ButtonObj.GetComponent<RectTransform>();
    _ButtonTransform.SetParent( _ParentScript.expandZone.GetComponent<RectTransform>() );
    _ButtonTransform.localScale = new Vector3(1,1,1);

    foreach(MultiItemSO itm in _Family.Multis)
    {
      // The flag is true only for the entry at index 0; IndexOf finds the first match, so a
      // repeated copy of that asset also passes true.
      SaveManager.instance.Restore( itm, _Family.Multis.IndexOf(itm) == 0 );
      string _ChildName = itm.GetType().Name;
      _ChildName = GetChildClassName(_ChildName);
      // The mapped element class is resolved by name and SetupMulti is closed over it, so a class
      // must exist under exactly that name or MakeGenericMethod gets a null type.
      System.Type _TypeClass = System.Type.GetType(_ChildName);
      // GetMethod with only a name finds public methods, which is why SetupMulti is public.
      var _TypeMethod = GetType().GetMethod("SetupMulti");
      var _Method = _TypeMethod.MakeGenericMethod(new Type[] { _TypeClass });

      _Method.Invoke(this, new object[]{_ButtonScript, _ButtonTransform, itm});
    }

    foreach( BaseSO itm in _Family.Bases )
    {
      SaveManager.instance.Restore( itm, _Family.Bases.IndexOf(itm) == 0 );

      SetupBase( _ButtonScript, _ButtonTransform, itm );
    }
  }

  private string GetChildClassName( string ParentName )
  {
    // Two names are mapped explicitly; any other name drops its final character, e.g. "Items"
    // becomes "Item", and an empty name makes Remove throw.
    if( ParentName == "SpiritUnlockSteps" )
      return "SpiritUnlockConditions";
    else if( ParentName == "PassivesBonus" )
      return "PassiveBonus";
    else
      return ParentName.Remove( ParentName.Length - 1 );
  }

  public void SetupMulti<T>(ExpandableButton _ParentScript, RectTransform _ParentTransform, MultiItemSO _Item ) where T : BaseC
  {
    // An empty FILE_NAME falls back to the asset's own name for the label.
    string _ItemName = _Item.FILE_NAME;
    if( _ItemName == string.Empty )
      _ItemName = _Item.name;

    GameObject _ButtonObj = Instantiate<GameObject>( expandableButtonPrefab );
    _ButtonObj.name = _ItemName;
    //Script
    ExpandableButton _ButtonScript = _ButtonObj.GetComponent<ExpandableButton>();
    _ButtonScript.SetTextContent( _ItemName );
    //Transform
    RectTransform _ButtonTransform = _ButtonObj.GetComponent<RectTransform>();
    _ButtonTransform.SetParent( _ParentScript.expandZone.GetComponent<RectTransform>() );
    _ButtonTransform.localScale = new Vector3(1,1,1);

    //Access the list value
    FieldInfo _ItemField = _Item.GetType().GetField("list");
    List<T> _List = ((List<T>)_ItemField.GetValue( _Item ));
    if( _ItemField == null )
      print("List Not Found");

    foreach( T itm in _List )
    {
      SetupSingle( _ButtonScript, _ButtonTransform, itm );
    }
  }
  void SetupBase( ExpandableButton _ParentScript, RectTransform _ParentTransform, BaseSO _Item )
  {
    string _ItemName = _Item.name;

    GameObject _ButtonObj = Instantiate<GameObject>( designButtonPrefab );
    _ButtonObj.name = _ItemName;
    //Script
    DesignerButton _DesignerButtonScript = _ButtonObj.GetComponent<DesignerButton>();
    _DesignerButtonScript.SetTextContent( _ItemName );
    _DesignerButtonScript.itemSO = _Item;
    _DesignerButtonScript.designer = this;
    //Transform
    RectTransform _ButtonTransform = _ButtonObj.GetComponent<RectTransform>();
    _ButtonTransform.SetParent( _ParentScript.expandZone.GetComponent<RectTransform>() );
    _ButtonTransform.localScale = new Vector3(1,1,1);
  }

  void SetupSingle( ExpandableButton _ParentScript, RectTransform _ParentTransform, BaseC _Item )
  {
    FieldInfo _NameField = _Item.GetType().GetField("name");
    if( _NameField == null )
      print("Base Name not found");

    // A row without a name is labelled by its id, e.g. id 12 gives "ID 12"; the id field must hold
    // an int for the unboxing cast.
    string _ItemName = (string)_NameField.GetValue( _Item );
    if( _ItemName == string.Empty )
    {
      FieldInfo _IDField = _Item.GetType().GetField("id");
      if( _IDField == null )
        print("Base ID not found");

      _ItemName = "ID " + (int)_IDField.GetValue( _Item );
    }

    GameObject _ButtonObj = Instantiate<GameObject>( designButtonPrefab );
    _ButtonObj.name = _ItemName;
    //Script
    DesignerButton _DesignerButtonScript = _ButtonObj.GetComponent<DesignerButton>();
    _DesignerButtonScript.SetTextContent( _ItemName );
    _DesignerButtonScript.item = _Item;
    _DesignerButtonScript.designer = this;
    //Transform
    RectTransform _ButtonTransform = _ButtonObj.GetComponent<RectTransform>();
    _ButtonTransform.SetParent( _ParentScript.expandZone.GetComponent<RectTransform>() );
    _ButtonTransform.localScale = new Vector3(1,1,1);
  }
  
  // Update is called once per frame
  void Update () 
  {
    // Update Holders Size
    Vector2 _Size = rootScript.GetTotalSize();
    // Resized every frame because expanding or collapsing any branch changes the tree's total
    // size.
    holderNavigation.sizeDelta = _Size;

    adaptorDesigner.isSizeSet = false;
  }

  private void UpdateHolderDesigner()
  {
    // Stacks children from the top, each placed at minus its index times its own height. E.g.
    // three children 20 high land at 0, -20 and -40, and the holder becomes 60 high and as wide as
    // the last child.
    int _ChildCount = holderDesigner.childCount;
    Vector2 _Size = Vector2.zero;
    for(int i = 0;i < _ChildCount; i++)
    {
      RectTransform _ChildRect = holderDesigner.GetChild( i ).GetComponent<RectTransform>();
      _ChildRect.localPosition = new Vector3(0,-i * _ChildRect.rect.height, 0);

      _Size.x = _ChildRect.rect.width;
      _Size.y += _ChildRect.rect.height;
    }
    holderDesigner.sizeDelta = _Size;
  }

  public void ChangeDesignButton( DesignerButton _Button )
  {
    // The previous selection is repainted white before the new one turns red, so only one button
    // shows as selected.
    if( currentDesignButton )
    {
      currentDesignButton.GetComponent<Image>().color = Color.white;
    }

    currentDesignButton = _Button;
    currentDesignButton.GetComponent<Image>().color = Color.red;
  }

  public void CallbackSave( SaveManager.SaveStatus _Status, string _Message )
  {
    // Only failures are reported; a successful save is silent.
    switch( _Status )
    {
      case SaveManager.SaveStatus.OK: 
        {
          break;
        }
      default:
        {
          Debug.LogError("Fail : " + _Message);
          break;
        }
    }
  }

  public void SaveObjects()
  {
    for(int i = 0; i < list.Count; i++)
    {
      foreach( MultiItemSO itm in list[ i ].Multis )
      {
        SaveManager.instance.Save( itm, list[ i ].Multis.IndexOf(itm) == 0 );
      }

      foreach( BaseSO itm in list[ i ].Bases )
      {
        // Base assets always pass true, while multi assets pass true only for the first of each
        // family, as in SetupFamily's restore.
        SaveManager.instance.Save( itm, true );
      }
    }
  }
}
