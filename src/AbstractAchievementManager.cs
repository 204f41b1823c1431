/*
 * Builds the list of achievement goals from config dictionaries, gives each goal its saved
 * progress from an encrypted field, and writes progress back as a JSON map from goal ID to
 * progress count. SetUpAchievements must run before any goal can fire callbacks, because
 * SaveAchievements walks the achievements list that it creates. Each unfinished goal is subscribed
 * so that every progress step reports to the optional external listener and rewrites the whole
 * save. Completion only detaches the handlers. Subclasses decide how a dictionary becomes a Goal.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class AbstractAchievementManager 
{

    //--------------------------------------------------------------------------
    //	Constants
    //--------------------------------------------------------------------------
    protected const string ACHIEVEMENT_SAVE_KEY = "achievements";

    //--------------------------------------------------------------------------
    //	Protected Vars
    //--------------------------------------------------------------------------
    protected List<Goal> achievements;
    /// <summary>
    /// Optional listener that receives the goal ID, current progress and required progress; when it
    /// is null, progress is only saved.
    /// </summary>
    protected AchievementProgressUpdatedDelegate progressUpdatedCallback;

	//--------------------------------------------------------------------------
	//	Constructor
	//--------------------------------------------------------------------------
	public AbstractAchievementManager(AchievementProgressUpdatedDelegate progressUpdatedCallback)
	{
        this.progressUpdatedCallback = progressUpdatedCallback;
	}
    
    //--------------------------------------------------------------------------
    //	Public Methods
    //--------------------------------------------------------------------------
    public void SetUpAchievements(List<Dictionary<string, object>> achievementList, Dictionary<string, object> additionalData)
    {
        // Saved progress is read first so it can overwrite the progress each new goal was created
        // with; an empty or unreadable save yields an empty map, and goals keep their created
        // values.
        Dictionary<string, int> achievementProg = LoadAchievements();

        achievements = new List<Goal>();
        List<Goal> completedGoals = new List<Goal>();
        foreach (Dictionary<string, object> achievementDict in achievementList)
        {
            Goal newGoal = CreateAchievement(achievementDict, additionalData);
            // A null result is logged and skipped, so that entry gets no place in the list and its
            // stored progress is dropped at the next save.
            if(newGoal == null)
            {
                DebugUtils.LogError("Problem creating goal.");
            }
            else
            {
                if (achievementProg.ContainsKey(newGoal.ID))
                {
                    // Example: a goal created with progress 0 and a saved value of 3 starts at 3;
                    // a saved value at or above RequiredProgress makes IsCompleted true just
                    // below.
                    newGoal.CurrentProgress = achievementProg[newGoal.ID];
                }

                // An already-completed goal is reported once all goals are built, which also rewrites
                // the save, and is never set up or subscribed. Only unfinished goals get Setup and
                // event handlers.
                if(newGoal.IsCompleted)
                {
                    completedGoals.Add(newGoal);
                }
                else
                {
                    newGoal.Setup();
                    newGoal.OnGoalComplete += new Goal.GoalActionDelegate(GoalCompletedCallback);
                    newGoal.OnGoalProgress += new Goal.GoalActionDelegate(GoalProgressCallback);
                }
                achievements.Add(newGoal);
            }

        }

        // Reporting waits until the loop ends so the save written by each report holds every goal,
        // not only the goals built so far.
        foreach (Goal completedGoal in completedGoals)
        {
            GoalProgressCallback(completedGoal);
        }
    }

    //--------------------------------------------------------------------------
    //	Protected Methods
    //--------------------------------------------------------------------------
    protected void SaveAchievements()
    {
        Dictionary<string, object> achievementProg = new Dictionary<string, object>();
        // The whole map is rebuilt from the list each time, so IDs not in the current list lose
        // their stored progress, and duplicate IDs keep the last goal's value.
        int cnt = achievements.Count;
        for (int i = 0; i < cnt; i++)
        {
            achievementProg[achievements[i].ID] = achievements[i].CurrentProgress;
        }
        BRATEVELSaveLoadUtils.Instance.SaveEncryptedField(ACHIEVEMENT_SAVE_KEY, MiniJSON.Json.Serialize(achievementProg));
    }

    protected Dictionary<string, int> LoadAchievements()
    {
        string json = BRATEVELSaveLoadUtils.Instance.LoadEncryptedField(ACHIEVEMENT_SAVE_KEY);
       
        Dictionary<string, int> achievementProg = new Dictionary<string, int>();
        if (!string.IsNullOrEmpty(json))
        {
            // A result that is not a JSON object, such as a top-level array, becomes null through
            // the cast and is treated as a failed load.
            Dictionary<string, object> jsonDict = MiniJSON.Json.Deserialize(json) as Dictionary<string, object>;
            if (jsonDict == null)
            {
                DebugUtils.LogError("There was a problem deserializing the achievement data.");
            }
            else
            {
                foreach (KeyValuePair<string, object> keyVal in jsonDict)
                {
                    achievementProg[keyVal.Key] = DictUtils.AssertValueForKey<int>(jsonDict, keyVal.Key);
                }
            }
        }
        return achievementProg;
    }

    protected void GoalCompletedCallback(Goal goal)
    {
        // Completion fires right after the final progress event, which has already saved, so only
        // the handlers need removing here.
        goal.OnGoalComplete -= GoalCompletedCallback;
        goal.OnGoalProgress -= GoalProgressCallback;
    }

    protected void GoalProgressCallback(Goal goal)
    {
        if(progressUpdatedCallback != null)
        {
            progressUpdatedCallback(goal.ID, goal.CurrentProgress, goal.RequiredProgress);
        }
        SaveAchievements();
    }

    //--------------------------------------------------------------------------
    //	Abstract Methods
    //--------------------------------------------------------------------------
    protected abstract Goal CreateAchievement(Dictionary<string, object> achievementData, Dictionary<string, object> additionalData);
}
