/*
 * Builds a node from an already parsed dictionary and turns each entry of its lines list into a
 * DialogueLine, in file order.
 */
using System.Collections.Generic;

/// <summary>
/// One titled node of a conversation file: {"title": ..., "lines": [...]}.
/// </summary>
public class ConversationNode
{
    private const string TITLE_KEY = "title";
    private const string LINES_KEY = "lines";

    public string Title { get; private set; }
    public List<DialogueLine> Lines { get; private set; }

    public ConversationNode(Dictionary<string, object> data)
    {
        Title = DictUtils.AssertValueForKey<string>(data, TITLE_KEY);
        Lines = new List<DialogueLine>();
        // When this comes back null, Lines stays an empty list rather than null, so callers can
        // always count it.
        List<Dictionary<string, object>> lines = SerializationUtils.DeserializeList<Dictionary<string, object>>(data, LINES_KEY);
        if (lines != null)
        {
            for (int i = 0; i < lines.Count; i++)
            {
                Lines.Add(new DialogueLine(lines[i]));
            }
        }
    }
}
