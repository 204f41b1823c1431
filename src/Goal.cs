/*
 * Abstract progress counter that reports each step and its completion through two events.
 * Subclasses call IncrementProgress from whatever they listen to after Setup. Teardown runs on its
 * own once the goal completes, before OnGoalComplete fires.
 */
using UnityEngine;

public abstract class Goal 
{
    //--------------------------------------------------------------------------
    //	Delegates
    //--------------------------------------------------------------------------
    public delegate void GoalActionDelegate(Goal goal);

    //--------------------------------------------------------------------------
    //	Events
    //--------------------------------------------------------------------------
    public event GoalActionDelegate OnGoalComplete;
    public event GoalActionDelegate OnGoalProgress;

    //--------------------------------------------------------------------------
    //	Properties
    //--------------------------------------------------------------------------
    public string ID
    {
        get;
        protected set;
    }

    public int RequiredProgress
    {
        get;
        protected set;
    }

    public int CurrentProgress
    {
        get;
        // The setter is public so saved progress can be restored, and it skips clamping and
        // events.
        set;
    }

    public bool IsCompleted
    {
        get
        {
            // A RequiredProgress of zero or less makes a goal complete from construction.
            return CurrentProgress >= RequiredProgress;
        }
    }

    //--------------------------------------------------------------------------
    //	Constructor
    //--------------------------------------------------------------------------
    public Goal(string id, int currentProgress, int requiredProgress)
    {
        ID = id;
        CurrentProgress = currentProgress;
        RequiredProgress = requiredProgress;
    }

    //--------------------------------------------------------------------------
    //	Protected Methods
    //--------------------------------------------------------------------------

    protected void IncrementProgress(int progress = 1)
    {
        // A completed goal ignores further increments, so each event fires at most once for the
        // final step.
        if(!IsCompleted)
        {
            this.CurrentProgress += progress;

            // Example: required 5, current 4, increment 3 gives 7, which is clamped to 5; from 2,
            // an increment of -5 gives -3, which is clamped to 0.
            CurrentProgress = Mathf.Clamp(CurrentProgress, 0, RequiredProgress);

            // The progress event always comes before completion, so a listener that saves on
            // progress sees the final value.
            if (OnGoalProgress != null)
            {
                this.OnGoalProgress(this);
            }

            if (IsCompleted)
            {
                Teardown();

                if (OnGoalComplete != null)
                {
                    this.OnGoalComplete(this);
                }
            }
        }
    }

    public abstract void Setup();
    public abstract void Teardown();

}
