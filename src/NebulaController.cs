using UnityEngine;


/// <summary>
/// Shows one giant's level stars, animating only those whose progress is new since the prior
/// snapshot.
/// </summary>
public class NebulaController : MonoBehaviour
{
    public Giants giant;
    public NebulaProgressData progressData;

    [SerializeField]
    private NebulaStar[] stars;

    private DataManager dm;

    public void Awake()
    {
        if ( stars == null )
        {
            uConsole.LogWarning( "NebulaController has no stars!" );
            // An empty array keeps EnableStar's bounds check working without null checks.
            stars = new NebulaStar[0];
        }

        dm = ServiceLocator.Get<DataManager>();
        if ( dm == null )
        {
            uConsole.LogWarning( "DM null in NebulaController" );
            // When this returns early, progressData and dm stay null, and OnEnable will then
            // throw.
            return;
        }

        progressData = new NebulaProgressData( giant );
        SetPriorProgress();
    }


    public void OnEnable()
    {
        // popuate our current progress, check against prior, enable animations
        progressData.PopulateProgress( giant );

        // Compares against the snapshot kept in DataManager, so the snapshot has to be taken
        // before progress changes.
        EnableCompleted( dm.priorNebulaProgress );
    }


    // Set our Prior Progress, This should be called when out of the level select elements
    public void SetPriorProgress()
    {
        dm.priorNebulaProgress = progressData.Clone();
    }


    private void EnableCompleted( NebulaProgressData oldData )
    {
        for ( int i = 0; i < progressData.starProgress.Length; i++ )
        {
            // A prior value of 0 or more is drawn without animation; progress new since then
            // animates up to the current value.
            if ( oldData.starProgress[i] >= 0.0f )
            {
                EnableStar( i, oldData.starProgress[i], false );
            }
            EnableStar( i, progressData.starProgress[i], true );
        }
    }


    private void EnableStar( int star, float percentage, bool animate )
    {
        if ( star < 0 || star >= stars.Length )
        {
            uConsole.LogError( "Invalid Star" );
            return;
        }

        stars[star].EnableStar( percentage, animate );
    }
}
