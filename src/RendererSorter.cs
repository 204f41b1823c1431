using UnityEngine;

/// <summary>
/// While enabled, orders the sprites under it by height, so lower sprites draw in front.
/// </summary>
public class RendererSorter : MonoBehaviour
{
    private void LateUpdate()
    {
        int order = -Mathf.RoundToInt(transform.position.y);
        foreach (SpriteRenderer sprite in GetComponentsInChildren<SpriteRenderer>())
        {
            sprite.sortingOrder = order;
        }
    }
}
