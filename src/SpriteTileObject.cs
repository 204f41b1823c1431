using UnityEngine;

/// <summary>
/// A tile's still sprites, ordered once by height when the level starts so lower tiles draw in
/// front.
/// </summary>
public class SpriteTileObject : MonoBehaviour
{
    public void InitializeSpriteTileObject()
    {
        int order = -Mathf.RoundToInt(transform.position.y);
        foreach (SpriteRenderer sprite in GetComponentsInChildren<SpriteRenderer>())
        {
            sprite.sortingOrder = order;
        }
    }
}
