using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// Where a conversation is shown. The context raises events for the player's continue and option
/// presses; the controller it is initialized with plays the conversation on it.
/// </summary>
public abstract class AbstractDialogueContext : MonoBehaviour
{
    public event Action OnContinuePressed;
    public event Action<string, string> OnOptionSelected;
    public event Action<string> OnDialogueAction;
    public event Action OnDialogueDisplayOver;

    protected DialogueController controller;

    public abstract string Title { get; }

    /// <summary>
    /// The initialization data is the controller whose conversation the context shows.
    /// </summary>
    public virtual void InitializeContext(object initializationData = null)
    {
        controller = initializationData as DialogueController;
    }

    public abstract void NewConversationNode(ConversationNode conversationNode);

    public abstract void DisplayDialogue(DialogueLine line);

    public abstract bool SupportsImages();

    public abstract int OptionsDisplayCount();

    /// <summary>
    /// Runs the context's closing, deactivates it, then calls back.
    /// </summary>
    public void CloseContext(Action contextClosed = null)
    {
        StartCoroutine(CloseCoroutine(contextClosed));
    }

    protected abstract IEnumerator CloseContextCoroutine(Action contextClosed = null);

    protected string ApplyReplacementDialogue(string line)
    {
        return controller == null ? line : controller.ApplyReplacements(line);
    }

    protected void CallDialogueActions(DialogueLine line)
    {
        for (int i = 0; i < line.Actions.Count; i++)
        {
            if (OnDialogueAction != null)
            {
                OnDialogueAction(line.Actions[i]);
            }
        }
    }

    protected void CallOnContinuePressed()
    {
        if (OnContinuePressed != null)
        {
            OnContinuePressed();
        }
    }

    protected void CallOptionSelected(string optionKey, string optionText)
    {
        if (OnOptionSelected != null)
        {
            OnOptionSelected(optionKey, optionText);
        }
    }

    protected void CallDialogueDisplayOver()
    {
        if (OnDialogueDisplayOver != null)
        {
            OnDialogueDisplayOver();
        }
    }

    private IEnumerator CloseCoroutine(Action contextClosed)
    {
        yield return StartCoroutine(CloseContextCoroutine());
        gameObject.SetActive(false);
        if (contextClosed != null)
        {
            contextClosed();
        }
    }
}
