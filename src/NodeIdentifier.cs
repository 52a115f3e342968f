using System.Linq;
using System.Xml.Linq;

/// <summary>
/// Names one kind of XML node by its possible local names (namespace prefixes are ignored).
/// </summary>
public class NodeIdentifier
{
    public string[] NodeTags;

    public bool IsFit(XElement element)
    {
        return NodeTags.Contains(element.Name.LocalName);
    }
}
