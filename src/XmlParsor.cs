using System;
using UnityEngine;
using System.Xml;
using System.Collections;
using System.Collections.Generic;


/// <summary>
/// Wraps one loaded XML text resource; LoadFile must succeed before any lookup, since every search
/// starts from the "Root" node it sets.
/// </summary>
public class XmlParsor{

	//Structure used to store attribute data after parsing
	public struct AttributeData
	{
		public string attributeName;
		public string attributeValue;
	};

	//Structure used to store node data after parsing
	public struct NodeData
	{
		public string nodeName;
		public AttributeData[] attributes;
		public string innerText;
	};

	private XmlDocument _document = new XmlDocument();
	private XmlNode _rootNode;

	//**********************************************************************************************
	//function: LoadFile
	//Search for xml file in the project and compute him
	//The xml document must contain a root node ("Root")
	//params:
	//_FileName : path of the file to compute
	//**********************************************************************************************
	public bool LoadFile(string _FileName)
	{
		//Opening file for reading and put it in a buffer- >**********************************
        TextAsset buffer = Resources.Load(_FileName) as TextAsset;

        // A missing resource, or one that is not a TextAsset, gives null here and leaves the
        // previous document and root untouched.
        if(buffer == null)
            return false;

        //The document
        _document.LoadXml(buffer.text);

        //Getting the root node
        _rootNode = _document.SelectSingleNode("Root");

        // True only means the text loaded; if there is no top-level "Root" element the root node
        // stays null and later lookups will throw.
        return true;
	}
	//*************************************************************************

	//**********************************************************************************************
	//function: GetNode
	//Get all child node of 
	//params:
	//_ParentNode : target node where the search of the child node will be started
	//_NodeName : node's name of child nodes to be searched
	//**********************************************************************************************
	IEnumerable GetNodeByName(XmlNode _ParentNode, string _NodeName)
	{
		// Direct children are yielded before any grandchild, so matches come level by level under
		// each child rather than in plain document order.
		foreach (XmlNode Node in _ParentNode.ChildNodes)
		{
			if(Node.Name == _NodeName)
				yield return Node;
		}
		foreach (XmlNode Node in _ParentNode.ChildNodes)
		{
			// Recursion walks the whole subtree, so a node may be matched at any depth, not only
			// as a direct child.
			foreach (XmlNode SubNode in GetNodeByName(Node, _NodeName))
			{
				yield return SubNode;
			}
		}
	}
	//*************************************************************************
	
	//**********************************************************************************************
	//function: GetFirstNodeByName
	//Get the first child node with _NodeName
	//params:
	//_ParentNode : parent node
	//_NodeName : name of the child node
	//**********************************************************************************************
	XmlNode GetFirstNodeByName(XmlNode _ParentNode, string _NodeName)
	{
		// Every node yielded by the search already has the wanted name, so this returns the first
		// match in the search's order.
		foreach (XmlNode Node in GetNodeByName(_ParentNode, _NodeName))
		{
			if(Node.Name == _NodeName)
				return Node;
		}
		return null;
	}
	//*************************************************************************

	//**********************************************************************************************
	//function: GetAttributeByName
	//Get all attribute with _AttributeName of a target node
	//params:
	//_Node : the target node
	//_AttributeName: name of the requested attribute
	//**********************************************************************************************
	IEnumerable GetAttributeByName(XmlNode _Node, string _AttributeName)
	{
		// Throws when the node has no attribute collection, as for text or comment nodes.
		foreach (XmlAttribute Attribute in _Node.Attributes)
		{
			if(Attribute.Name == _AttributeName)
				yield return Attribute;
		}
	}
	//*************************************************************************

	//**********************************************************************************************
	//function: GetInnerTextWithAttributeValue
	//Get innertext of a child node with a specific value for an attribute
	//params:
	//_NodeName: name of the requested child node wich contains the inner text
	//_AttributeValue : value of the requested attribute
	//**********************************************************************************************
	public string GetInnerTextWithAttributeValue(string _NodeName, string _AttributeName, 
	                                      string _AttributeValue)
	{
        //Gettig each node called "_NodeName" in the children of "_rootNode"
        foreach (XmlNode Node in GetNodeByName(_rootNode, _NodeName)) 
		{
			//Getting all attributes of the node
			foreach (XmlAttribute Attribute in GetAttributeByName(Node, _AttributeName))
			{
				//If the attribute has the same value we're searching...
				if(Attribute.Value == _AttributeValue)
				{
                    // The first node whose attribute matches wins; later duplicates with the same
                    // value are never read.
                    return RemoveUselessCharacter(Node.InnerText);
				}
			}
		}
		// Failure returns this fixed text instead of null, so callers cannot tell it apart from a
		// node whose text is the same.
		return "InnerText not found";
	}
	//*************************************************************************

	//**********************************************************************************************
	//function: GetInnerTextWithAttributeValue
	//Get innertext of a child node with a specific value for an attribute
	//params:
	//_ParentNodeName: parent node of the node who contains the innertext
	//_NodeName: name of the requested child node wich contains the inner text
	//_AttributeValue : value of the requested attribute
	//**********************************************************************************************
	public string GetInnerTextWithAttributeValue(string _ParentNodeName, string _NodeName, 
	                                      string _AttributeName, string _AttributeValue) 
	{
		// The parent is looked up anywhere under the root, and only the first node with that name
		// is searched.
		XmlNode ParentNode = GetFirstNodeByName(_rootNode, _ParentNodeName);

		if(ParentNode == null)
			return "InnerText not found";

		//Gettig each node called "_NodeName" in the children of ParentNode
		foreach (XmlNode Node in GetNodeByName(ParentNode, _NodeName)) 
		{
			//Getting all attributes of the node
			foreach (XmlAttribute Attribute in GetAttributeByName(Node, _AttributeName))
			{
				//If the attribute has the same value we're searching...
				if(Attribute.Value == _AttributeValue)
				{
                    return RemoveUselessCharacter(Node.InnerText);
				}
			}
		}
		return "InnerText not found";
	}
	//*************************************************************************

    //**********************************************************************************************
    //function: GetAllNode
    //Get all Node of the xml file and return them in nodeDatas
    //_NodeDatas is a structure
    //**********************************************************************************************
    public NodeData[] GetAllNodeData(string _NodeName)
	{

		// Only the first node with this name is read; its direct children become the entries,
		// without recursion.
		XmlNode Node = GetFirstNodeByName(_rootNode, _NodeName);

		if(Node == null)
			return null;

        //Creates an empty array of NodeData with the size of the number of nodes
        NodeData[] datas = new NodeData[Node.ChildNodes.Count];
        
        XmlNode NodeBuffer = null;
        XmlAttribute AttributeBuffer = null;

        //For all node in the xml file
        for(int i = 0; i<Node.ChildNodes.Count; i++)
		{
            // Text and comment children are counted too and get an entry, with no attributes
            // (their attribute collection is null).
            NodeBuffer = Node.ChildNodes[i];

            //The name of the node
            datas[i].nodeName = NodeBuffer.Name;
            //The innert text of the node
            datas[i].innerText = RemoveUselessCharacter(NodeBuffer.InnerText);
			//Creates an empty array of AttributeData with the size of the number of
			//attributes in a node
			datas[i].attributes = new AttributeData[NodeBuffer.Attributes == null ? 0 : NodeBuffer.Attributes.Count];
			
			//Initializing all attributes name and value
			for(int j = 0; j<datas[i].attributes.Length; j++)
			{
				AttributeBuffer = NodeBuffer.Attributes[j];
				
				datas[i].attributes[j].attributeName = AttributeBuffer.Name;
				datas[i].attributes[j].attributeValue = AttributeBuffer.Value;
			}
		}
		return datas;
	}
	//*************************************************************************

    //**********************************************************************************************
    //function: RemoveUselessCharacter
    //Remove EOL, spaces tabs from node's inner string
    //**********************************************************************************************
    string RemoveUselessCharacter(string _InnerText)
    {
        //Sum of useless charachters
        int iterator = 0;

        //Remove spaces / eol at the begining
        for (int i = 0; i < _InnerText.Length; i++)
        {
            // Every character up to and including the space, so tabs, CR and LF too, counts as
            // padding.
            if (_InnerText[i] > ' ')
                break;

            iterator++;
        }

        // For text made only of padding, everything is removed here and the trailing loop below
        // does nothing.
        _InnerText = _InnerText.Remove(0, iterator);

        //Flush Iterator
        iterator = 0;

        //Remove spaces / EOL at the end
        for (int i = _InnerText.Length - 1; i > 0; i--)
        {
            if (_InnerText[i] > ' ')
                break;

            iterator++;
        }

        // The trailing scan stops before index 0, so it never removes the first remaining
        // character, which the leading scan has already shown to be non-padding.
        _InnerText = _InnerText.Remove(_InnerText.Length - iterator, iterator);

        //Replace the specific &lt; by '<' and &gt; by '>'
        _InnerText = _InnerText.Replace("&lt;", "<");
        // Only these two escapes are undone; other entity text such as "&amp;" is left as it is.
        _InnerText = _InnerText.Replace("&gt;", ">");

        return _InnerText;
    }
    //*************************************************************************
}
