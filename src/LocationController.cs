/*
 * Base for map locations: subclasses supply the sky ramp and may change scale and dialogue rules;
 * by default dialogue needs a first-display asset with a non-empty data path.
 */
using UnityEngine;

public abstract class LocationController : MonoBehaviour
{
    [SerializeField]
    protected DialogueData firstDisplayDialogue;

    /* PROPERTIES */
    public abstract Texture2D SkyRamp { get; }
    public virtual float ScaleMultiplier{ get{ return 1.0f; } }
    public virtual DialogueData FirstDisplayDialogue{ get{ return firstDisplayDialogue; } }

    public virtual bool HasDialogueData
    {
        get
        {
            return firstDisplayDialogue != null && !string.IsNullOrEmpty(firstDisplayDialogue.dataFilePath);
        }
    }
}
