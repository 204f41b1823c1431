using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

/// <summary>
/// The full-screen dialogue panel: shows a line's speaker, text and option labels, and raises
/// events for its continue and option buttons.
/// </summary>
public class NarrationAnimationController : MonoBehaviour
{
    public event Action OnContinueOptionSelected;
    public event Action<string, string> OnDialogueOptionSelected;

    /* SERIALIZED */
    [SerializeField]
    private GameObject panel;
    [SerializeField]
    private Text speakerLabel;
    [SerializeField]
    private Text lineLabel;
    [SerializeField]
    private Text[] optionLabels;
    /* END SERIALIZED */

    private DialogueLine displayedLine;

    /* PUBLIC - METHODS */
    public void DisplayLine(DialogueLine line, Action onDone)
    {
        displayedLine = line;
        panel.SetActive(true);
        speakerLabel.text = line.SpeakerName;
        lineLabel.text = line.Line;
        for (int i = 0; i < optionLabels.Length; i++)
        {
            bool hasOption = i < line.Options.Count;
            optionLabels[i].gameObject.SetActive(hasOption);
            optionLabels[i].text = hasOption ? line.Options[i].Value : string.Empty;
        }
        if (onDone != null)
        {
            onDone();
        }
    }

    public void ClosePanel(Action onClosed)
    {
        panel.SetActive(false);
        displayedLine = null;
        if (onClosed != null)
        {
            onClosed();
        }
    }

    /// <summary>
    /// Pressed by the panel's continue button.
    /// </summary>
    public void ContinuePressed()
    {
        if (OnContinueOptionSelected != null)
        {
            OnContinueOptionSelected();
        }
    }

    /// <summary>
    /// Pressed by the button of the option at the index.
    /// </summary>
    public void OptionPressed(int index)
    {
        KeyValuePair<string, string> option = displayedLine.Options[index];
        if (OnDialogueOptionSelected != null)
        {
            OnDialogueOptionSelected(option.Key, option.Value);
        }
    }
    /* END PUBLIC - METHODS */
}
