using System;
using System.Collections;

/// <summary>
/// XML node.
/// </summary>
public class XMLNode : Hashtable  /// Used to record each XML node information
{
	/// <summary>
	/// Initializes a new instance of the <see cref="XMLNode"/> class.
	/// </summary>
	public XMLNode():base()
	{	
	}
	
	public XMLNodeList GetNodeList(string path)
	{
		return GetObject(path) as XMLNodeList;
	}

	public XMLNode GetNode(string path)
	{
		return GetObject(path) as XMLNode;
	}

	public string GetValue(string path)
	{
		return GetObject(path) as string;
	}
	
	/// <summary>
	/// Paths use '&gt;' as a separator: a name selects a child, and after a list a number selects
	/// its item, as in "a&gt;0&gt;b".
	/// </summary>
	private Object GetObject(string path)
	{
		string[] paths = path.Split(new char[]{'>'});
		XMLNode node = this;
		XMLNodeList nodes = null;
		bool isList = false;
		for(int index = 0; index<paths.Length; index++) {
			if(isList) {
				node = (XMLNode)nodes[int.Parse(paths[index])];
				isList = false;
				continue;
			}
			
			// Reaching a value that is not a list returns it at once, so any rest of the path is
			// ignored.
			object value = node[paths[index]];
			if(value is ArrayList) {
				nodes = (XMLNodeList)value;					
				isList = true;
				continue;
			}
			else
				return value;
		}
		// The path ends on a list when its last part names a list without giving an index.
		if(isList)
			return nodes;
		else
			return node;
	}
}
