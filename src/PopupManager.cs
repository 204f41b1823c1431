using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Shows one popup at a time; waiting popups are shown by priority, the highest first and the
/// earliest among equals. A dismissed popup hides, is destroyed and the next one shows.
/// </summary>
public class PopupManager : MonoBehaviour
{
    private List<KeyValuePair<int, Popup>> waitingPopups = new List<KeyValuePair<int, Popup>>();
    private Popup currentPopup;

    /// <summary>
    /// With shouldQueue the popup waits behind the one showing; without it, it replaces it.
    /// </summary>
    public void ShowPopup(int priority, Popup popup, bool shouldQueue)
    {
        popup.transform.SetParent(transform, false);
        popup.gameObject.SetActive(false);

        int index = waitingPopups.FindIndex(waiting => waiting.Key < priority);
        waitingPopups.Insert(index < 0 ? waitingPopups.Count : index, new KeyValuePair<int, Popup>(priority, popup));

        if (!shouldQueue)
        {
            DismissPopup();
        }
        ShowNextPopup();
    }

    public void DismissPopup()
    {
        Popup popup = currentPopup;
        if (popup == null)
        {
            return;
        }
        currentPopup = null;
        StartCoroutine(DismissCoroutine(popup));
    }

    private IEnumerator DismissCoroutine(Popup popup)
    {
        yield return StartCoroutine(popup.HidePopup());
        Destroy(popup.gameObject);
        ShowNextPopup();
    }

    private void ShowNextPopup()
    {
        if (currentPopup != null || waitingPopups.Count == 0)
        {
            return;
        }
        currentPopup = waitingPopups[0].Value;
        waitingPopups.RemoveAt(0);
        currentPopup.gameObject.SetActive(true);
        StartCoroutine(currentPopup.DisplayPopup());
    }
}
