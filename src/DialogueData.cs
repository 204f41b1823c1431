using UnityEngine;
using System;

/// <summary>
/// A conversation file under Resources/Dialogue, the node to play and the flag recorded once it
/// has been seen.
/// </summary>
[Serializable]
public class DialogueData
{
    public delegate void DialogueControllerSetupDelegate(DialogueController controller);

    public string dataFilePath;
    [SerializeField]
    private string conversationNode;
    public string dialogueFlag;

    public DialogueData(string dataFilePath, string conversationNode, string dialogueFlag)
    {
        this.dataFilePath = dataFilePath;
        this.conversationNode = conversationNode;
        this.dialogueFlag = dialogueFlag;
    }

    /// <summary>
    /// Starts the conversation on the named context and hands the controller to setup; with
    /// startConversation the node plays at once. The end of the conversation records the flag.
    /// A missing file starts nothing.
    /// </summary>
    public void SetupDialogue(GiantsDialogueManager.DialogueContexts context, DialogueControllerSetupDelegate setup, bool startConversation)
    {
        DialogueController controller = ServiceLocator.Get<GiantsDialogueManager>().StartConversation(dataFilePath, context);
        if (controller == null)
        {
            return;
        }
        controller.Context.InitializeContext(controller);
        if (!string.IsNullOrEmpty(dialogueFlag))
        {
            controller.DialogueOver += () =>
            {
                if (ServiceLocator.Has<DataManager>())
                {
                    ServiceLocator.Get<DataManager>().SetDialogueFlag(dialogueFlag);
                }
            };
        }
        if (setup != null)
        {
            setup(controller);
        }
        if (startConversation)
        {
            controller.StartNode(conversationNode);
        }
    }
}
