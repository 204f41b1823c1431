using UnityEngine;

public static class GiantsConstants
{
    /* CONSTS */
    public const int NUM_GIANTS = 5;
    /* END CONSTS */

    /// <summary>
    /// The completion a level needs for each LevelCompletionTier, Low to High.
    /// </summary>
    public static readonly float[] TIER_PERCENTAGE_QUALIFIER = new float[] { 0f, 0.5f, 1f };

    /// <summary>
    /// Turns an upright decoration to face the isometric camera.
    /// </summary>
    public static readonly Vector3 ISOMORPHIC_OBJECT_ROTATION = new Vector3(30f, 45f, 0f);
}
