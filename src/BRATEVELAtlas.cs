using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Atlas scriptable objects hold a list of sprites that map together.
/// The atlas can be queried by its sprite's name.
/// </summary>
public class BRATEVELAtlas : ScriptableObject {
    [SerializeField]
    private List<Sprite> sprites;

    /// <summary>
    /// Name to sprite dictionary, built on first use.
    /// </summary>
    private Dictionary<string, Sprite> spriteMap;

    /// <summary>
    ///  Creates an atlas with sprites, constructing the name to sprite dictionary.
    /// </summary>
    /// <param name="sprites">Sprites</param>
    public void Construct(List<Sprite> sprites) {
        // Only the first call takes effect. An atlas whose sprites list is already set keeps that
        // list.
        if(this.sprites == null) {
            this.sprites = sprites;
            PrepareSpriteMap();
        } else {
            DebugUtils.LogWarning(name + " atlas is already constructed. Ignoring construct call.");
        }
    }

    /// <summary>
    /// Returns the list of sprite names in the atlas.  This is a new list, so changes to
    /// the list will not affect the atlas.
    /// </summary>
    /// <returns>List of unique sprite names</returns>
    public List<string> GetSpriteNames() {
        // The map is built once and cached, so sprites added to the list later are never found by
        // name.
        PrepareSpriteMap();
        return new List<string>(spriteMap.Keys);
    }

    /// <summary>
    /// Queries the atlas for a sprite by name.
    /// </summary>
    /// <param name="name">Name of the sprite.</param>
    /// <returns>The sprite if found, null otherwise.</returns>
    public Sprite GetSprite(string name) {
        PrepareSpriteMap();
        Sprite sprite = null;
        // A null or empty name returns null before the dictionary lookup, which would throw on a
        // null key.
        if(!string.IsNullOrEmpty(name) && spriteMap.ContainsKey(name)) {
            sprite = spriteMap[name];
        }
        return sprite;
    }

    /// <summary>
    /// For each name passed, adds any found sprites to a list that is then returned.
    /// </summary>
    /// <param name="names">A list of sprite names.</param>
    /// <returns>List of sprites.</returns>
    public List<Sprite> GetSprites(List<string> names) {
        PrepareSpriteMap();
        var list = new List<Sprite>();
        // Names with no sprite are skipped, so the result can be shorter than names and its
        // indexes need not match.
        if(names != null) {
            for(int i = 0; i < names.Count; i++) {
                var sprite = GetSprite(names[i]);
                if(sprite != null) {
                    list.Add(sprite);
                }
            }
        }
        return list;
    }

    private void PrepareSpriteMap() {
        if(spriteMap != null) {
            return;
        }
        spriteMap = new Dictionary<string, Sprite>();
        for(int i = 0; i < sprites.Count; i++) {
            var sprite = sprites[i];
            // Sprites with the same name overwrite each other; the later one in the list wins.
            spriteMap[sprite.name] = sprite;
        }
    }
}
