/*
 * Dialogue context that shows lines through a NarrationAnimationController, offers up to two
 * options and forwards continue presses and option choices to the base class. InitializeContext
 * tints the particle emitters with the current level's giant text colour, or a grey default
 * outside a level. It then wires the controller's events and activates the object.
 * CloseContextCoroutine waits for the controller's close animation to report done before calling
 * back.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

/**
 * Context intended to handle dialogue during scene transitions.
 */
public class GiantsFullScreenDialogueContext : AbstractDialogueContext
{
    private const int MAX_DIALOGUE_OPTIONS = 2;

    /// <summary>
    /// Each component is n/256, so this is a mid grey with an alpha of about 0.13.
    /// </summary>
    private static readonly Color DEFAULT_PARTICLE_COLOUR = new Color((144f/256f), (144f/256f), (144f/256f), (33f/256f));

    [SerializeField]
    private NarrationAnimationController narrationAnimationController;

    [SerializeField]
    private ParticleSystem[] colourizableParticleEmitters;

    private DialogueLine currentlyDisplayedLine;

    private Dictionary<string,string> replacementDialogue;

    public override string Title
    {
        get
        {
            return GiantsDialogueManager.DialogueContexts.FullScreenDialogueCanvas.ToString();
        }
    }

    protected virtual void OnDestroy()
    {
        // Detaches the two handlers added in InitializeContext.
        narrationAnimationController.OnContinueOptionSelected -= HandleContinueButtonPressed;
        narrationAnimationController.OnDialogueOptionSelected -= HandleOptionSelected;
    }

    public override void InitializeContext(object initializationData = null)
    {
        base.InitializeContext(initializationData);

        if(LevelViewController.levelController != null)
        {
            SetParticalColour(LevelViewController.levelController.GiantDataForLevel.giantTextColour);
        }
        else
        {
            SetParticalColour(DEFAULT_PARTICLE_COLOUR);
        }

        // The context is reused for every conversation, so the handlers are removed before they
        // are added and each press is handled once.
        narrationAnimationController.OnContinueOptionSelected -= HandleContinueButtonPressed;
        narrationAnimationController.OnContinueOptionSelected += HandleContinueButtonPressed;
        narrationAnimationController.OnDialogueOptionSelected -= HandleOptionSelected;
        narrationAnimationController.OnDialogueOptionSelected += HandleOptionSelected;

        gameObject.SetActive(true);
    }

    public override void NewConversationNode(ConversationNode conversationNode) 
    {
        
    }


    public override void DisplayDialogue(DialogueLine line)
    {
        currentlyDisplayedLine = line;

        // Writes the replaced text back into the DialogueLine object itself, so its holder sees
        // the changed text afterwards.
        line.Line = ApplyReplacementDialogue(line.Line);
        narrationAnimationController.DisplayLine(line, null);

        CallDialogueActions(line);
    }

    protected override IEnumerator CloseContextCoroutine(System.Action contextClosed = null)
    {
        // The ClosePanel callback clears this flag, and the loop checks it once per frame, so
        // contextClosed runs only after the close animation finishes.
        bool animatingClose = true;
        narrationAnimationController.ClosePanel(() =>
        {
            animatingClose = false;
        });

        while(animatingClose)
        {
            yield return new WaitForEndOfFrame();
        }

        if (contextClosed != null)
        {
            contextClosed();
        }

        yield break;
    }

    public override bool SupportsImages()
    {
        return false;
    }

    public override int OptionsDisplayCount()
    {
        return MAX_DIALOGUE_OPTIONS;
    }

    public void SetParticalColour(Color setColour)
    {
        // Setting startColor affects particles emitted from now on, not ones already alive.
        for(int i = 0; i < colourizableParticleEmitters.Length; i++)
        {
            colourizableParticleEmitters[i].startColor = setColour;
        }
    }

    public void HandleContinueButtonPressed()
    {
        CallOnContinuePressed();
    }

    /// <summary>
    /// Hands the option's key and text to the base class unchanged.
    /// </summary>
    public void HandleOptionSelected(string selectedOptionKey, string selectedOptionText)
    {
        CallOptionSelected(selectedOptionKey, selectedOptionText);
    }
}
