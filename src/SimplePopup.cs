using System;
using UnityEngine;
using UnityEngine.UI;

public class SimplePopup : SlideInPopup
{
    /* EVENTS */
    public event Action OnDismissedEvent;
    /* END EVENTS */

    /* SERIALIZED */
    [SerializeField]
    private Text contentLabel;
    /* END SERIALIZED */

    /* MONOBEHAVIOUR METHODS */
    protected override void Awake()
    {
        base.Awake();
    }
    /* END MONOBEHAVIOUR METHODS */
    
    /* PUBLIC - METHODS */
    public void SetText(string text)
    {
        contentLabel.text = text;
    }

    public void Dismiss()
    {
        // Dismissal is requested before listeners run, the reverse of the other popups.
        DismissSelf();
        if (OnDismissedEvent != null)
        {
            this.OnDismissedEvent();
        }
    }
    /* END PUBLIC - METHODS */
}
