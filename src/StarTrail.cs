using UnityEngine;

/// <summary>
/// A star trail of the loading screen that draws itself in loops of loopTime seconds, raising
/// OnLoopEnded at the end of each loop while it runs.
/// </summary>
public class StarTrail : MonoBehaviour
{
    public delegate void StarTrailDelegate(StarTrail trail);

    public event StarTrailDelegate OnLoopEnded;

    [SerializeField]
    private float loopTime = 2f;

    private bool isRunning;
    private float loopProgress;

    public bool IsCurrentlyRunning
    {
        get { return isRunning; }
    }

    /// <summary>
    /// With resetTrail the loop starts over; otherwise it goes on from where it stopped.
    /// </summary>
    public void Play(bool resetTrail)
    {
        isRunning = true;
        if (resetTrail)
        {
            loopProgress = 0f;
        }
    }

    public void Stop(bool resetTrail)
    {
        isRunning = false;
        if (resetTrail)
        {
            loopProgress = 0f;
        }
    }

    private void Update()
    {
        if (!isRunning)
        {
            return;
        }
        loopProgress += Time.deltaTime;
        if (loopProgress >= loopTime)
        {
            loopProgress -= loopTime;
            if (OnLoopEnded != null)
            {
                OnLoopEnded(this);
            }
        }
    }
}
