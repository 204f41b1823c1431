/*
 * Slide-in popup that asks for a line of text. SetUp fills in the title, the starting text and the
 * character limit. Confirming passes the field's current text to subscribers, and declining raises
 * a plain event. Both then ask the popup manager to dismiss the popup. The buttons are switched
 * off until the slide-in ends and again before sliding out.
 */
using System;
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class InputPopup : SlideInPopup
{
    /* TYPES */
    public delegate void InputDelegate(string inputText);
    /* END TYPES */

    /* EVENTS */
    public event InputDelegate OnConfirmEvent;
    public event Action OnDeclineEvent;
    /* END EVENTS */

    /* SERIALIZED */
    [SerializeField]
    private Text titleLabel;
    [SerializeField]
    private InputField textInput;
    [SerializeField]
    private Button[] buttons;
    /* END SERIALIZED */

    /* MONOBEHAVIOUR METHODS */
    protected override void Awake()
    {
        base.Awake();
        this.SetButtonsEnabled(false);
    }

    public override IEnumerator DisplayPopup()
    {
        yield return StartCoroutine(base.DisplayPopup());
        SetButtonsEnabled(true);
    }
    public override IEnumerator HidePopup()
    {
        SetButtonsEnabled(false);
        yield return StartCoroutine(base.HidePopup());
    }
    /* END MONOBEHAVIOUR METHODS */
    
    /* PUBLIC - METHODS */
    public void SetUp(string title, string defaultText = "", int characterLimit = 0)
    {
        titleLabel.text = title;
        textInput.text = defaultText;
        // A limit of 0, the default, lets the InputField accept any number of characters.
        textInput.characterLimit = characterLimit;
    }

    public void OnConfirmPressed()
    {
        if (OnConfirmEvent != null)
        {
            // The text is read at press time, so it includes any edits made since SetUp.
            this.OnConfirmEvent(textInput.text);
        }
        DismissSelf();
    }

    public void OnDeclinePressed()
    {
        if (OnDeclineEvent != null)
        {
            this.OnDeclineEvent();
        }
        DismissSelf();
    }
    /* END PUBLIC - METHODS */

    private void SetButtonsEnabled(bool isEnabled)
    {
        for (int i = 0; i < this.buttons.Length; ++i)
        {
            this.buttons[i].enabled = isEnabled;
        }
    }
}
