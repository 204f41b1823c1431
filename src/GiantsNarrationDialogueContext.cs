/*
 * Shows narration in a fixed set of NarrativeLine slots, filling one slot per DisplayDialogue
 * call. Once every slot is used, all lines are hidden and filling restarts at slot 0. HideAllLines
 * hides each line, optionally pausing poofWait seconds before each one, then waits until no line's
 * GameObject is active. isAnimating stays set meanwhile, so continue presses are ignored. Closing
 * hides the lines with the pause, triggers the deactivate animation, waits for its end flag and
 * raises FullScreenDialogueEnding to pair with the FullScreenDialogueStarting raised on init.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

/**
 * Handles the display of narrative text on the full-screen dialogue.
 */
public class GiantsNarrationDialogueContext : AbstractDialogueContext
{
    private const string DEACTIVATE_TRIGGER = "De-Activate";
    private const string DEACTIVATE_OVER_FLAG = "DeactivateAnimOver";

    [SerializeField]
    private NarrativeLine[] narrativeLines;
    
    [SerializeField]
    private MecanimController contextAnimationController;

    /// <summary>
    /// Zero or negative disables the pause; only HideAllLines called with true uses it.
    /// </summary>
    [SerializeField]
    private float poofWait = -1;

    private int currentLine;
    private bool isAnimating;


    public override string Title
    {
        get
        {
            return GiantsDialogueManager.DialogueContexts.NarratorDialogueCanvas.ToString();
        }
    }

    public IEnumerator HideAllLines(bool usePoofTimer, System.Action linesHidden = null)
    {
        isAnimating = true;

        for(int i = 0; i < narrativeLines.Length; ++i)
        {
            // The wait comes before each line, the first included; with poofWait 0.2 and three
            // lines, hiding spans about 0.6 seconds.
            if(usePoofTimer && poofWait > 0)
            {
                yield return new WaitForSeconds(poofWait);
            }

            narrativeLines[i].HideLine();
        }

        // Ends only once every line's GameObject is inactive in the hierarchy, re-checking at each
        // frame end until then.
        bool linesActive = false;
        do
        {
            linesActive = false;

            for(int i = 0; i < narrativeLines.Length; ++i)
            {
                if(narrativeLines[i].gameObject.activeInHierarchy)
                {
                    linesActive = true;
                    break;
                }
            }

            if(linesActive)
            {
                yield return new WaitForEndOfFrame();
            }
        } while(linesActive);

        isAnimating = false;

        if (linesHidden != null)
        {
            linesHidden();
        }
    }

    public void HandleContinueButtonPressed()
    {
        // Presses made while lines are hiding are dropped, not queued.
        if(!isAnimating)
        {
            CallOnContinuePressed();
        }
    }

    public override void InitializeContext(object initializationData)
    {
        base.InitializeContext(initializationData);

        EventDispatcher.FullScreenDialogueStarting();

        // Each conversation starts filling from the first slot.
        currentLine = 0;

        gameObject.SetActive(true);
    }

    public override void DisplayDialogue(DialogueLine line)
    {
        string formattedLine = ApplyReplacementDialogue(line.Line);

        // With three slots, the fourth line hides all three and then shows in slot 0.
        // CallDialogueActions below runs at once, before that line appears.
        if(currentLine >= narrativeLines.Length)
        {
            StartCoroutine(HideAllLines(false, () =>
            {
                currentLine = 0;
                DisplayLine(formattedLine);
            }));
        }
        else
        {
            DisplayLine(formattedLine);
        }

        CallDialogueActions(line);
    }

    private void DisplayLine(string formattedLine)
    {
        // A slot may be inactive after hiding, so it is activated before ShowLine.
        narrativeLines[currentLine].gameObject.SetActive(true);
        narrativeLines[currentLine].ShowLine(formattedLine);
        ++currentLine;
    }

    public override void NewConversationNode(ConversationNode conversationNode)
    {
        
    }

    protected override IEnumerator CloseContextCoroutine(System.Action contextClosed = null)
    {
        yield return StartCoroutine(HideAllLines(true));

        bool contextAnimationOver = false;
        // Registered before Trigger so the end flag has a listener before the animation can raise
        // it.
        contextAnimationController.RegisterOneShot(DEACTIVATE_OVER_FLAG, () =>
        {
            contextAnimationOver = true;
        });
        contextAnimationController.Trigger(DEACTIVATE_TRIGGER);


        while(!contextAnimationOver)
        {
            yield return new WaitForEndOfFrame();
        }

        EventDispatcher.FullScreenDialogueEnding();

        if (contextClosed != null)
        {
            contextClosed();
        }

        yield break;
    }

    public override int OptionsDisplayCount()
    {
        // Narration offers no options.
        return 0;
    }

    public override bool SupportsImages()
    {
        return false;
    }
}
