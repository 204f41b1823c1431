/*
 * Shows a star's progress as tiers of objects: EnableStar turns on every tier up to the highest
 * one the percentage qualifies for.
 */
using UnityEngine;


public class NebulaStar : MonoBehaviour
{
    /* SERIALIZATION INTERFACES */
    [System.Serializable]
    public class NebulaObjects
    {
        public GameObject[] obj;

        public void EnableObjects( bool animate )
        {
            for ( int i = 0; i < obj.Length; i++ )
            {
                obj[i].SetActive( true );

                if ( !animate )
                {
                    // Without animation the shader tween's start value is set to 1 instead of its
                    // serialized value.
                    TweenShaderValue shaderVal = obj[i].GetComponent<TweenShaderValue>();
                    if ( shaderVal != null )
                        shaderVal.from = 1.0f;
                }
            }
        }
    }

    [SerializeField]
    private NebulaStar.NebulaObjects[] stars;


    public void Awake()
    {
    }


    public void EnableStar( float percent, bool animate )
    {
        int toTier = DetermineTier( percent );

        // stars needs at least toTier + 1 entries; a tier of -1 enables nothing.
        for ( int i = 0; i <= toTier; i++ )
        {
            stars[i].EnableObjects( animate );
        }
    }


    private int DetermineTier( float percentage )
    {
        // start at the end of the array
        int maxPossibleTier = EnumUtils.GetLength<LevelCompletionTier>() - 1;

        // go back down the list until we're less than our percentage
        for ( int i = maxPossibleTier; i >= 0; i-- )
        {
            // Searching down from the top tier, the highest qualifier not above the percentage
            // wins.
            if ( GiantsConstants.TIER_PERCENTAGE_QUALIFIER[i] <= percentage )
                return i;
        }
        return -1;
    }
}
