using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Raises OnClick when the EventSystem clicks its object, while it is interactable.
/// </summary>
public class EventSystemListener : MonoBehaviour, IPointerClickHandler
{
    public delegate void PointerEventDelegate(PointerEventData eventData);

    public event PointerEventDelegate OnClick;

    public bool Interactable { get; set; } = true;

    public void OnPointerClick(PointerEventData eventData)
    {
        if (Interactable && OnClick != null)
        {
            OnClick(eventData);
        }
    }
}
