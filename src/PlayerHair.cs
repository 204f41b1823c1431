/*
 * Asset holding the four hair sprites for one hairstyle. Any of them may be left null, and
 * PlayerAppearanceController then hides that layer.
 */
using UnityEngine;

public class PlayerHair : ScriptableObject
{
	/* SERIALIZED */
    [SerializeField]
    private Sprite frontHair;
    [SerializeField]
    private Sprite backHair;
    [SerializeField]
    private Sprite frontQuiff;
    [SerializeField]
    private Sprite backQuiff;
	/* END SERIALIZED */

    /* PUBLIC - PROPERTIES */
	public Sprite FrontHair { get { return frontHair; } }
	public Sprite BackHair { get { return backHair; } }
	public Sprite FrontQuiff { get { return frontQuiff; } }
	public Sprite BackQuiff { get { return backQuiff; } }
    /* END PUBLIC - PROPERTIES */
}
