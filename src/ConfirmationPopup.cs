/*
 * Yes/no popup built on the slide-in animation. The caller sets the message with SetUp and
 * subscribes to the confirm and decline events, and the UI buttons call OnConfirmClicked or
 * OnDeclineClicked. The buttons accept input only while the popup is fully shown.
 */
using System;
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class ConfirmationPopup : SlideInPopup
{
    /* EVENTS */
    public event Action OnDeclineEvent;
    public event Action OnConfirmEvent;
    /* END EVENTS */

    /* SERIALIZED */
    [SerializeField]
    private Text contentLabel;
    [SerializeField]
    private Button[] yesNoButtons;
    /* END SERIALIZED */

    protected override void Awake()
    {
        base.Awake();
        // The buttons start locked, so they cannot be pressed while the popup is off screen or
        // sliding in.
        this.SetButtonsEnabled(false);
    }

    /* MONOBEHAVIOUR METHODS */
    public override IEnumerator DisplayPopup()
    {
        yield return StartCoroutine(base.DisplayPopup());
        // The buttons are unlocked only after the base slide-in coroutine has finished.
        this.SetButtonsEnabled(true);
    }
    public override IEnumerator HidePopup()
    {
        // The buttons are locked before sliding out, so a press during the hide animation cannot
        // raise an event again.
        this.SetButtonsEnabled(false);
        yield return StartCoroutine(base.HidePopup());
    }
    /* END MONOBEHAVIOUR METHODS */

    /* PUBLIC - METHODS */
    public void SetUp(string textToDisplay)
    {
        contentLabel.text = textToDisplay;
    }

    public void OnConfirmClicked()
    {
        if (OnConfirmEvent != null)
        {
            // Subscribers run before the dismissal request is made.
            this.OnConfirmEvent();
        }
        DismissSelf();
    }
    public void OnDeclineClicked()
    {
        if (OnDeclineEvent != null)
        {
            this.OnDeclineEvent();
        }
        DismissSelf();
    }
    /* END PUBLIC - METHODS */

    /* PRIVATE */
    private void SetButtonsEnabled(bool enabled)
    {
        for (int i = 0; i < this.yesNoButtons.Length; ++i)
        {
            this.yesNoButtons[i].interactable = enabled;
        }
    }
    /* END PRIVATE */
}
