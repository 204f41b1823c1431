// Placeholder art for the host's scenes and prefabs: blank sprites, silent clips and the few
// animation clip tables that the game's flows wait on. Scenes and prefabs are art too; the host
// builds them in code with only the objects and fields the game's code reads.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static class Art
{
    private static readonly Texture2D blank = new Texture2D(1, 1);

    /// <summary>
    /// A blank placeholder sprite of the given size in world units.
    /// </summary>
    public static Sprite BlankSprite(string name, float width = 1f, float height = 1f)
    {
        Sprite sprite = Sprite.Create(blank, new Rect(0f, 0f, width * 100f, height * 100f), new Vector2(0.5f, 0.5f));
        sprite.name = name;
        return sprite;
    }

    public static AudioClip SilentClip(string name, float seconds)
    {
        return AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false);
    }

    /// <summary>
    /// A clip of the given length whose end raises the animation events named.
    /// </summary>
    public static AnimationClip Clip(float length, params string[] endEvents)
    {
        AnimationClip clip = new AnimationClip();
        clip.length = length;
        foreach (string endEvent in endEvents)
        {
            clip.AddEvent(new AnimationEvent { time = length, functionName = "OnAnimationEvent", stringParameter = endEvent });
        }
        return clip;
    }

    /// <summary>
    /// Adds a MecanimController whose animator plays the clips given by trigger.
    /// </summary>
    public static MecanimController Mecanim(GameObject go, Dictionary<string, AnimationClip> clips)
    {
        MecanimController mecanim = go.AddComponent<MecanimController>();
        RuntimeAnimatorController controller = new RuntimeAnimatorController();
        foreach (KeyValuePair<string, AnimationClip> clip in clips)
        {
            controller.AddClip(clip.Key, clip.Value);
        }
        mecanim.Animator.runtimeAnimatorController = controller;
        return mecanim;
    }

    public static GameObject Child(GameObject parent, string name)
    {
        GameObject child = new GameObject(name);
        child.transform.SetParent(parent.transform, false);
        return child;
    }

    public static T Child<T>(GameObject parent, string name) where T : Component
    {
        return Child(parent, name).AddComponent<T>();
    }

    public static Text Label(GameObject parent, string name)
    {
        return Child<Text>(parent, name);
    }
}
