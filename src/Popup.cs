using UnityEngine;
using System.Collections;

/// <summary>
/// A popup that PopupManager shows and hides; both coroutines end at once unless overridden.
/// </summary>
public class Popup : MonoBehaviour
{
    public virtual IEnumerator DisplayPopup()
    {
        yield break;
    }

    public virtual IEnumerator HidePopup()
    {
        yield break;
    }
}
