using System;
using UnityEngine;

/// <summary>
/// Applys a sprite from an BRATEVELAtlas ScriptableObject on a sprite renderer.
/// </summary>
[RequireComponent(typeof(SpriteRenderer))]
public class BRATEVELAtlasSpriteSelector : MonoBehaviour {
    [SerializeField]
    private BRATEVELAtlas atlas;

    [SerializeField]
    private String spriteName;

    /// <summary>
    /// Gets or sets the sprite atlas.
    /// </summary>
    /// <value>BRATEVELAtlas</value>
    public BRATEVELAtlas Atlas {
        get {
            return atlas;
        }
        set {
            // Null clears the rendered sprite. Assigning the current atlas again does not refresh
            // the sprite.
            if(value == null) {
                SpRenderer.sprite = null;
                atlas = null;
                return;
            } else if(atlas != value) {
                atlas = value;
                SpRenderer.sprite = atlas.GetSprite(spriteName);
            }
        }
    }

    /// <summary>
    /// Gets or sets the sprite name.
    /// </summary>
    /// <value>The name of the sprite.</value>
    public string SpriteName {
        get {
            return spriteName;
        }
        set {
            // The renderer is updated only when the name changes. With no atlas, the sprite is
            // cleared.
            if(spriteName != value) {
                spriteName = value;
                Sprite newSprite = null;
                if(atlas != null) {
                    newSprite = atlas.GetSprite(spriteName);
                }
                SpRenderer.sprite = newSprite;
            }
        }
    }

    private SpriteRenderer spRenderer;
    public SpriteRenderer SpRenderer {
        get {
            // RequireComponent keeps a SpriteRenderer on this object, so the first lookup is
            // cached and reused.
            if(spRenderer == null) {
                spRenderer = GetComponent<SpriteRenderer>();
            }
            return spRenderer;
        }
    }
}
