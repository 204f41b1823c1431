using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Owns the dialogue contexts and starts conversations on them.
/// </summary>
public abstract class AbstractDialogueManager : MonoBehaviour
{
    protected List<AbstractDialogueContext> dialogueContexts;
    protected List<object> conversationFile;

    public abstract void Initialize();

    public abstract DialogueController StartConversation(TextAsset jsonConversation, AbstractDialogueContext context);
}
