/*
 * Snapshot of one giant's completion percentages from DataManager, one entry per level.
 */
using UnityEngine;


public class NebulaProgressData
{
    public float[] starProgress;

    private NebulaProgressData()
    {
    }


    public NebulaProgressData( Giants giant )
    {
        PopulateProgress( giant );
    }


    public NebulaProgressData Clone()
    {
        NebulaProgressData newData = new NebulaProgressData();
        newData.starProgress = new float[this.starProgress.Length];

        // The array is copied, so a snapshot keeps its numbers when the source is repopulated.
        System.Array.Copy( this.starProgress, newData.starProgress, this.starProgress.Length );

        return newData;
    }

    public void PopulateProgress( Giants giant )
    {
        DataManager dm = ServiceLocator.Get<DataManager>();
        if ( dm == null )
        {
            uConsole.LogWarning( "Unable to get DataManager NebulaProgressData::Populate" );
            // Without DataManager the existing array stays as it is, which is null for a new
            // instance.
            return;
        }

        int totalLevels = dm.GetTotalLevelCountForGiant( giant );
        starProgress = new float[totalLevels];

        for ( int i = 0; i < totalLevels; i++ )
        {
            starProgress[i] = dm.GetLevelCompletionPercentage( giant, i );
        }

    }

}
