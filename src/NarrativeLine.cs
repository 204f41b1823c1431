using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// One line slot of the narrator: shown with its text, and once hidden its object deactivates
/// itself after the hide time.
/// </summary>
public class NarrativeLine : MonoBehaviour
{
    /* SERIALIZED */
    [SerializeField]
    private Text lineLabel;
    [SerializeField]
    private float hideTime = 0.5f;
    /* END SERIALIZED */

    /* PUBLIC - METHODS */
    public void ShowLine(string line)
    {
        lineLabel.text = line;
    }

    public void HideLine()
    {
        if (gameObject.activeInHierarchy)
        {
            StartCoroutine(HideCoroutine());
        }
    }
    /* END PUBLIC - METHODS */

    /* PRIVATE */
    private IEnumerator HideCoroutine()
    {
        yield return new WaitForSeconds(hideTime);
        gameObject.SetActive(false);
    }
    /* END PRIVATE */
}
