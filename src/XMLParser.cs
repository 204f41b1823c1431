using System.Linq;
using System.Xml.Linq;

/// <summary>
/// Parses XML into XMLNodes: each child element goes into the XMLNodeList under its tag name,
/// attributes under "@name" and an element's own text under "_text".
/// </summary>
public class XMLParser
{
	private const string TEXT_KEY = "_text";
	private const string ATTRIBUTE_PREFIX = "@";

	/// <summary>
	/// The returned node holds the document element as its only child.
	/// </summary>
	public XMLNode Parse(string content)
	{
		XMLNode root = new XMLNode();
		AddElement(root, XDocument.Parse(content).Root);
		return root;
	}

	private void AddElement(XMLNode parent, XElement element)
	{
		XMLNode node = new XMLNode();
		node[TEXT_KEY] = string.Concat(element.Nodes().OfType<XText>().Select(text => text.Value));
		foreach (XAttribute attribute in element.Attributes())
		{
			node[ATTRIBUTE_PREFIX + attribute.Name.LocalName] = attribute.Value;
		}
		foreach (XElement child in element.Elements())
		{
			AddElement(node, child);
		}

		string tag = element.Name.LocalName;
		XMLNodeList siblings = parent[tag] as XMLNodeList;
		if (siblings == null)
		{
			siblings = new XMLNodeList();
			parent[tag] = siblings;
		}
		siblings.Push(node);
	}
}
