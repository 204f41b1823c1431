using System.Collections.Generic;

/// <summary>
/// One line of a node: {"speaker": ..., "text": ..., "options": [{"node": ..., "text": ...}],
/// "actions": [...]}. An option's key is the title of the node it leads to; an empty one ends
/// the conversation.
/// </summary>
public class DialogueLine
{
    private const string SPEAKER_KEY = "speaker";
    private const string TEXT_KEY = "text";
    private const string OPTIONS_KEY = "options";
    private const string OPTION_NODE_KEY = "node";
    private const string ACTIONS_KEY = "actions";

    public string Line;
    public string SpeakerName { get; private set; }
    public List<KeyValuePair<string, string>> Options { get; private set; }
    public List<string> Actions { get; private set; }

    public DialogueLine(Dictionary<string, object> data)
    {
        SpeakerName = DictUtils.GetValueForKey<string>(data, SPEAKER_KEY, string.Empty);
        Line = DictUtils.AssertValueForKey<string>(data, TEXT_KEY);
        Options = new List<KeyValuePair<string, string>>();
        List<Dictionary<string, object>> options = SerializationUtils.DeserializeList<Dictionary<string, object>>(data, OPTIONS_KEY);
        if (options != null)
        {
            for (int i = 0; i < options.Count; i++)
            {
                Options.Add(new KeyValuePair<string, string>(DictUtils.GetValueForKey<string>(options[i], OPTION_NODE_KEY, string.Empty), DictUtils.AssertValueForKey<string>(options[i], TEXT_KEY)));
            }
        }
        Actions = SerializationUtils.DeserializeList<string>(data, ACTIONS_KEY) ?? new List<string>();
    }
}
