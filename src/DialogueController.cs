using System;
using System.Collections.Generic;

/// <summary>
/// Plays a conversation on a context: a node's lines one at a time, the next on each continue
/// press; an option press goes to the option's node. After the last line, or an option that
/// ends, it raises DialogueOver, closes the context, then raises OnContextClose.
/// </summary>
public class DialogueController
{
    public event Action OnContextClose;
    public event Action DialogueOver;

    private AbstractDialogueContext context;
    private Dictionary<string, ConversationNode> nodes = new Dictionary<string, ConversationNode>();
    private List<string> nodeOrder = new List<string>();
    private Dictionary<string, string> replacements = new Dictionary<string, string>();
    private ConversationNode currentNode;
    private int currentLine;

    public DialogueController(List<object> conversation, AbstractDialogueContext context)
    {
        this.context = context;
        LoadConversation(conversation);
        context.OnContinuePressed += HandleContinuePressed;
        context.OnOptionSelected += HandleOptionSelected;
    }

    public AbstractDialogueContext Context
    {
        get { return context; }
    }

    public void LoadConversation(List<object> conversation)
    {
        nodes.Clear();
        nodeOrder.Clear();
        for (int i = 0; i < conversation.Count; i++)
        {
            ConversationNode node = new ConversationNode(conversation[i] as Dictionary<string, object>);
            nodes[node.Title] = node;
            nodeOrder.Add(node.Title);
        }
    }

    /// <summary>
    /// "{KEY}" in a line is replaced with the value added for KEY.
    /// </summary>
    public void AddReplacement(string key, string value)
    {
        replacements[key] = value;
    }

    public string ApplyReplacements(string line)
    {
        foreach (KeyValuePair<string, string> replacement in replacements)
        {
            line = line.Replace("{" + replacement.Key + "}", replacement.Value);
        }
        return line;
    }

    /// <summary>
    /// Plays the node with the title, or the first node when none is named; an unknown title
    /// ends the conversation.
    /// </summary>
    public void StartNode(string title)
    {
        if (string.IsNullOrEmpty(title) && nodeOrder.Count > 0)
        {
            title = nodeOrder[0];
        }
        if (title == null || !nodes.TryGetValue(title, out currentNode))
        {
            UnityEngine.Debug.LogError("Conversation node not found: " + title);
            EndConversation();
            return;
        }
        currentLine = 0;
        context.NewConversationNode(currentNode);
        DisplayCurrentLine();
    }

    private void DisplayCurrentLine()
    {
        if (currentLine >= currentNode.Lines.Count)
        {
            EndConversation();
            return;
        }
        context.DisplayDialogue(currentNode.Lines[currentLine]);
    }

    /// <summary>
    /// A line with options waits for one of them.
    /// </summary>
    private void HandleContinuePressed()
    {
        if (currentNode == null || (currentLine < currentNode.Lines.Count && currentNode.Lines[currentLine].Options.Count > 0))
        {
            return;
        }
        currentLine++;
        DisplayCurrentLine();
    }

    private void HandleOptionSelected(string optionKey, string optionText)
    {
        if (string.IsNullOrEmpty(optionKey))
        {
            EndConversation();
        }
        else
        {
            StartNode(optionKey);
        }
    }

    private void EndConversation()
    {
        currentNode = null;
        context.OnContinuePressed -= HandleContinuePressed;
        context.OnOptionSelected -= HandleOptionSelected;
        if (DialogueOver != null)
        {
            DialogueOver();
        }
        context.CloseContext(() =>
        {
            if (OnContextClose != null)
            {
                OnContextClose();
            }
        });
    }
}
