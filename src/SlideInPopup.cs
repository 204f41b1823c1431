/*
 * Base for popups whose content slides up from below over one second and slides back down when
 * hidden. Subclasses call DismissSelf to ask the registered PopupManager to close them.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public abstract class SlideInPopup : Popup
{
    private const float ANIM_DURATION = 1;    

    /* SERIALIZED */
    [SerializeField]
    private RectTransform contentContainer;
    /* END SERIALIZED */

    /* PRIVATE VARIABLES */
    private Vector3 hiddenPosition = Vector3.zero;
    /* END PRIVATE VARIABLES */

    /* MONOBEHAVIOUR METHODS */
    protected virtual void Awake()
    {
        // Waits one container height below its resting point at zero; for example, a 300-unit
        // panel waits at y = -300. Subclasses that override Awake must call base.Awake.
        this.hiddenPosition = new Vector3(0, -contentContainer.rect.height, 0);
        contentContainer.transform.localPosition = this.hiddenPosition;
    }

    /* END MONOBEHAVIOUR METHODS */

    /* POPUP METHODS */
    public override IEnumerator DisplayPopup()
    {
        TweenPosition tp = TweenPosition.Begin(contentContainer.gameObject, ANIM_DURATION, Vector3.zero);
        tp.method = UITweener.Method.EaseInOut;
        // Waiting the full tween duration makes the coroutine end when the slide ends, which
        // subclasses use to time their button locking.
        yield return new WaitForSeconds(ANIM_DURATION);
    }
    public override IEnumerator HidePopup()
    {
        TweenPosition tp = TweenPosition.Begin(contentContainer.gameObject, ANIM_DURATION, this.hiddenPosition);
        tp.method = UITweener.Method.EaseInOut;
        yield return new WaitForSeconds(ANIM_DURATION);
    }
    /* END POPUP METHODS */
    
    protected void DismissSelf()
    {
        // With no PopupManager registered, nothing happens and the popup stays on screen.
        if (ServiceLocator.Has<PopupManager>())
        {
            ServiceLocator.Get<PopupManager>().DismissPopup();
        }
    }
}
