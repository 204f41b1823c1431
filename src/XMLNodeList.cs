using System.Collections;

/// <summary>
/// XML node list.
/// </summary>
public class XMLNodeList : ArrayList   /// Used to manage the XML serial node
{
	/// <summary>
	/// Initializes a new instance of the <see cref="XMLNodeList"/> class.
	/// </summary>
	public XMLNodeList():base()
	{	
	}
	
	/// <summary>
	/// Pops the last item.
	/// </summary>
	public XMLNode Pop()
	{
		// An empty list throws here rather than returning null.
		XMLNode item = (XMLNode)this[this.Count -1];
		this.RemoveAt(this.Count -1);
		return item;
	}
	
	/// <summary>
	/// Push the specified item.
	/// </summary>
	/// <param name='item'>
	/// Item.
	/// </param>
	public int Push(XMLNode item)
	{
		this.Add(item);
		// Returns the new count, not the index of the added node, which is one less.
		return this.Count;
	}
	

}
