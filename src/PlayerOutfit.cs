/*
 * Asset describing one outfit as two sets of body-part sprites: one for the character seen from
 * the front and one from behind. Both sets are serialized containers, filled in the inspector,
 * whose getters have no matching setters.
 */
using UnityEngine;

public class PlayerOutfit : ScriptableObject
{
    /* NESTED TYPES */
    [System.Serializable]
    public class FrontView
    {
        /* SERIALIZED */
	    [SerializeField]
	    private Sprite backArmBottom;
	    /// <summary>
	    /// In this view each arm is split into top and bottom pieces, unlike the single arm sprites
	    /// of BackView.
	    /// </summary>
	    [SerializeField]
	    private Sprite backArmTop;
	    [SerializeField]
	    private Sprite backBottomCape;
	    [SerializeField]
	    private Sprite backLeg;
	    [SerializeField]
	    private Sprite bottomCape;
	    [SerializeField]
	    private Sprite coatBack;
	    [SerializeField]
	    private Sprite frontArmBottom;
	    [SerializeField]
	    private Sprite frontArmTop;
	    [SerializeField]
	    private Sprite frontLeg;
	    [SerializeField]
	    private Sprite hood;
	    [SerializeField]
	    private Sprite topCape;
	    [SerializeField]
	    private Sprite torso;
        /* END SERIALIZED */

        /* PUBLIC - PROPERTIES */
		public Sprite BackArmBottom { get { return backArmBottom; } }
		public Sprite BackArmTop { get { return backArmTop; } }
		public Sprite BackBottomCape { get { return backBottomCape; } }
		public Sprite BackLeg { get { return backLeg; } }
		public Sprite BottomCape { get { return bottomCape; } }
		public Sprite CoatBack { get { return coatBack; } }
		public Sprite FrontArmBottom { get { return frontArmBottom; } }
		public Sprite FrontArmTop { get { return frontArmTop; } }
		public Sprite FrontLeg { get { return frontLeg; } }
		public Sprite Hood { get { return hood; } }
		public Sprite TopCape { get { return topCape; } }
		public Sprite Torso { get { return torso; } }
        /* END PUBLIC - PROPERTIES */
    }
    /// <summary>
    /// Seven parts seen from behind: one sprite for each arm and leg, plus the hood, top cape and
    /// torso. This view has no coat back or bottom cape layers.
    /// </summary>
    [System.Serializable]
    public class BackView
    {
        /* SERIALIZED */
	    [SerializeField]
	    private Sprite backArm;
	    [SerializeField]
	    private Sprite backLeg;
	    [SerializeField]
	    private Sprite frontArm;
	    [SerializeField]
	    private Sprite frontLeg;
	    [SerializeField]
	    private Sprite hood;
	    [SerializeField]
	    private Sprite topCape;
	    [SerializeField]
	    private Sprite torso;
        /* END SERIALIZED */

        /* PUBLIC - PROPERTIES */
		public Sprite BackArm { get { return backArm; } }
		public Sprite BackLeg { get { return backLeg; } }
		public Sprite FrontArm { get { return frontArm; } }
		public Sprite FrontLeg { get { return frontLeg; } }
		public Sprite Hood { get { return hood; } }
		public Sprite TopCape { get { return topCape; } }
		public Sprite Torso { get { return torso; } }
        /* END PUBLIC - PROPERTIES */
    }

    /* SERIALIZED */
    [SerializeField]
    private FrontView frontOutfit;
    [SerializeField]
    private BackView backOutfit;
    /* END SERIALIZED */

    /* PUBLIC - PROPERTIES */
    public FrontView Front { get { return frontOutfit; } }
    /// <summary>
    /// Front and Back return the serialized instances themselves, so all callers share one object
    /// per asset.
    /// </summary>
    public BackView Back { get { return backOutfit; } }
    /* END PUBLIC - PROPERTIES */
}
