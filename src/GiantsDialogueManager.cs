/*
 * Creates one hidden instance of each dialogue context prefab under this object, and starts or
 * swaps conversations read as JSON from Resources under the Dialogue folder. The enum overload
 * finds a context whose Title equals the enum name, loads the file and passes both to a new
 * GiantsDialogueController.
 */
using System;
using System.Collections.Generic;
using MiniJSON;
using UnityEngine;
using UnityEngine.UI;

public class GiantsDialogueManager : AbstractDialogueManager {

    public enum DialogueContexts {
        FullScreenDialogueCanvas,
        NarratorDialogueCanvas
    }

    private const string DIALOGUE_FOLDER_STRING = "Dialogue/";
    private const string UNITY_CLONE_POSTFIX = "(Clone)";

    [SerializeField]
    private AbstractDialogueContext[] dialogueContextPrefabs;

    private void Start() {
        // Initializes only when no GiantsDialogueManager is already registered with
        // ServiceLocator.
        if (!ServiceLocator.Has<GiantsDialogueManager>()) {
            Initialize();
        }
    }

    public override void Initialize() {
        dialogueContexts = new List<AbstractDialogueContext>(dialogueContextPrefabs.Length);

        for (int i = 0; i < dialogueContextPrefabs.Length; i++) {
            AbstractDialogueContext context = UnitySceneUtility.InstantiatePrefab(dialogueContextPrefabs[i], transform);
            // Strips the (Clone) suffix that Unity adds to instantiated object names. Contexts are
            // then kept inactive until used.
            context.name = context.name.Replace(UNITY_CLONE_POSTFIX, string.Empty);
            dialogueContexts.Add(context);
            dialogueContexts[i].gameObject.SetActive(false);
        }
    }

    public override DialogueController StartConversation(TextAsset jsonConversation, AbstractDialogueContext context) {
        conversationFile = Json.Deserialize(jsonConversation.text) as List<object>;
        GiantsDialogueController controller = new GiantsDialogueController(conversationFile, context);
        return controller;
    }

    /// <summary>
    /// If no context Title matches, context is null and is passed on as is. A missing file logs an
    /// error and returns null.
    /// </summary>
    public DialogueController StartConversation(string conversationFilePath, DialogueContexts requestedContext) {
        string dialogueContextName = requestedContext.ToString();
        AbstractDialogueContext context = dialogueContexts.Find(delegate (AbstractDialogueContext otherContext) { 
                return otherContext.Title == dialogueContextName; 
            });

        TextAsset conversationFile = GetConversationFile(conversationFilePath);

        if (conversationFile == null) {
            Debug.LogError(string.Format("Conversation: {0} not found, returning null.", conversationFilePath));
            return null;
        }
        return StartConversation(conversationFile, context);
    }

    public DialogueController LoadNewConversation(DialogueController controller, string newConversationFilePath) {
        TextAsset conversationFile = GetConversationFile(newConversationFilePath);
        if (conversationFile == null) {
            Debug.LogError(string.Format("Conversation: {0} not found, returning null.", newConversationFilePath));
            return null;
        }
        // Reuses the caller's controller and replaces its conversation. Returns null instead when
        // the file is missing.
        controller.LoadConversation(Json.Deserialize(conversationFile.text) as List<object>);
        return controller;
    }

    public TextAsset GetConversationFile(string conversationFilePath) {
        return Resources.Load<TextAsset>(DIALOGUE_FOLDER_STRING + conversationFilePath);
    }
}
