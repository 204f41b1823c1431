/*
 * Save data for one player: per-giant level completion percentages, currency, purchased rewards,
 * three appearance IDs and a completion count. Level data is a jagged array indexed by (int)Giants
 * and then by level index. float.MinValue means not completed, and any value of 0 or above means
 * completed. Serialize builds a dictionary of these values, and Deserialize reads one back onto an
 * existing instance, so the constructor must size the level arrays first. Each new instance also
 * registers the reward console command.
 */
using System;
using System.Collections.Generic;

/**
 * Stores all of the player's save data.
 */
public class PlayerData
{
    private const string LEVEL_COMPLETE_KEY = "levelComplete";
    private const string CURRENCY_KEY = "currency";
    private const string REWARDS_KEY = "rewards";
    private const string CURRENT_APPEARANCE_KEY = "currentAppearance";
    private const string COMPLETION_COUNT_KEY = "completionCount";

    /// <summary>
    /// Row i belongs to giant i; a negative value counts as incomplete.
    /// </summary>
    private float[][] levelCompleteData;
    private HashSet<string> purchasedRewards = new HashSet<string>();
    /// <summary>
    /// The order is outfit, hair, face, matching the indices used by the three appearance
    /// properties.
    /// </summary>
    private string[] currentAppearanceIDs = new string[]{"Outfit_1", "Hair_1", "Face-01"};

    public int currency;
    public int numTimesCompleted;


    public PlayerData(int[] numLevelsForGiants)
    {
        // numLevelsForGiants needs at least NUM_GIANTS entries.
        int numGiants = GiantsConstants.NUM_GIANTS;
        levelCompleteData = new float[numGiants][];
        for(int giantIndex = 0; giantIndex < numGiants; ++giantIndex)
        {
            int currNumLevelsForGiant = numLevelsForGiants[giantIndex];
            levelCompleteData[giantIndex] = new float[currNumLevelsForGiant];

            for(int levelIndex = 0; levelIndex < currNumLevelsForGiant; ++levelIndex)
            {
                // float.MinValue marks a level as incomplete, since it fails every >= 0 check.
                levelCompleteData[giantIndex][levelIndex] = float.MinValue;
            }
        }

        // Every instance registers the command again.
        RegisterConsoleCmds();
    }

    /**
     * Get the rewards purchased in a new HashSet so it cannot be tampered 
     * with from the outside.
     */
    public HashSet<string> PurchasedRewards
    {
        get
        {
            // Returns a copy, so changing it does not change the owned rewards.
            return new HashSet<string>(purchasedRewards);
        }
    }

    public string CurrentOutfitName
    {
        get { return currentAppearanceIDs[0]; }
        set { currentAppearanceIDs[0] = value; }
    }

    public string CurrentHairName
    {
        get { return currentAppearanceIDs[1]; }
        set { currentAppearanceIDs[1] = value; }
    }

    public string CurrentFaceName
    {
        get { return currentAppearanceIDs[2]; }
        set { currentAppearanceIDs[2] = value; }
    }

    /**
     * Indicates whether the level has been complete or not.
     */
    public bool IsLevelComplete(Giants giant, int levelIndex)
    {
        return GetLevelCompletionPercentage(giant, levelIndex) >= 0;
    }

    /**
     * Get the percentage that the level was completed. If the level has not
     * been complete the return value will be float.MinValue.
     */
    public float GetLevelCompletionPercentage(Giants giant, int levelIndex)
    {
        // Throws if the giant or level index falls outside the arrays sized in the constructor.
        return levelCompleteData[(int)giant][levelIndex];
    }

    /** 
     * Determine whether all levels have been completed.
     */
    public bool AreAllLevelsComplete(Giants giant)
    {
        // A giant with no levels counts as all complete, because TrueForAll on an empty array
        // returns true.
        return Array.TrueForAll(levelCompleteData[(int)giant], (float levelCompletionPercentage) => {
            return levelCompletionPercentage >= 0;
        });
    }

    /**
     * Set the completion percentage of a level.
     */
    public void SetLevelComplete(Giants giant, int levelIndex, float levelCompletionPercentage)
    {
        levelCompleteData[(int)giant][levelIndex] = levelCompletionPercentage;
    }

    /**
     * Find the index of the next level that is not complete.
     *
     * @return [Int] The index of the next incomplete level, -1 if all 
     *          levels are complete.
     */
    public int GetNextIncompleteLevelIndex(Giants giant)
    {
        int index = -1;
        float[] giantLevelCompleteData = levelCompleteData[(int)giant];
        for (int i = 0; i < giantLevelCompleteData.Length; i++)
        {
            // Returns the first negative slot; for rates {0.8, MinValue, 0.5} the result is 1.
            if (giantLevelCompleteData[i] < 0)
            {
                index = i;
                break;
            }
        }

        return index;
    }

    public void ResetLevelData()
    {
        for(int i = 0; i < levelCompleteData.Length; ++i)
        {
            float[] thisGiantLevelData = levelCompleteData[i];
            for(int j = 0; j < thisGiantLevelData.Length; ++j)
            {
                thisGiantLevelData[j] = float.MinValue;
            }
        }
    }

    /**
     * [LM-46] Determine whether the player has the reward.
     */
    public bool HasReward(string rewardID)
    {
        return purchasedRewards.Contains(rewardID);
    }

    /**
     * [LM-46] Give reward to the player.
     */
    public void GainReward(string rewardID)
    {
        if (HasReward(rewardID))
        {
            // A duplicate is logged and the set is left unchanged.
            DebugUtils.LogError("Player already owns reward: " + rewardID, 1);
        } 
        else 
        {
            purchasedRewards.Add(rewardID);
        }
    }

    /**
     * [LM-46] Take reward from the player.
     */
    public void RemoveReward(string rewardID)
    {
        if (HasReward(rewardID))
        {
            purchasedRewards.Remove(rewardID);
        }
        else
        {
            DebugUtils.LogError("Player never owned reward: " + rewardID, 1);
        }
    }

    /**
     * Return dictionary with data in it to be serialized.
     */
    public Dictionary<string, object> Serialize()
    {
        Dictionary<string, object> serializeDict = new Dictionary<string, object>();
        // Stores the array reference itself, so later level changes also show in this dictionary.
        serializeDict[LEVEL_COMPLETE_KEY] = levelCompleteData;
        serializeDict[CURRENCY_KEY] = currency;
        serializeDict[REWARDS_KEY] = new List<string>(purchasedRewards);
        serializeDict[CURRENT_APPEARANCE_KEY] = new List<string>(currentAppearanceIDs);
        serializeDict[COMPLETION_COUNT_KEY] = numTimesCompleted;

        return serializeDict;
    }

    /**
     * Set data from a deserialized dictionary.
     */
    public void Deserialize(Dictionary<string, object> data)
    {
        // Level Complete Data
        List<object> levelsCompleteData = data[LEVEL_COMPLETE_KEY] as List<object>;
        // Assumes the saved row count does not exceed the rows sized in the constructor. Saved
        // columns beyond a row's length are dropped, and levels missing from the save keep their
        // current value.
        for(int rowIndex = 0; rowIndex < levelsCompleteData.Count; ++rowIndex)
        {
            List<object> rowData = levelsCompleteData[rowIndex] as List<object>;
            float[] row = levelCompleteData[rowIndex];
            for(int colIndex = 0; colIndex < rowData.Count; ++colIndex)
            {
                if(colIndex < row.Length)
                {
                    row[colIndex] = Convert.ToSingle(rowData[colIndex]);
                }
                else 
                {
                    break;
                }
            }
        }

        // A save without currency resets it to 0.
        if(!data.ContainsKey(CURRENCY_KEY))
        {
            currency = 0;
        } 
        else 
        {
            currency = Convert.ToInt32(data[CURRENCY_KEY]);
        }

        if(data.ContainsKey(REWARDS_KEY))
        {
            List<object> rewardsData = data[REWARDS_KEY] as List<object>;
            // Adds to the existing set without clearing it first.
            rewardsData.ForEach(obj => {
                purchasedRewards.Add(obj as string);
            });
        }

        if(data.ContainsKey(CURRENT_APPEARANCE_KEY))
        {
            List<object> appearanceData = data[CURRENT_APPEARANCE_KEY] as List<object>;
            List<string> savedAppearanceIDs = new List<string>(appearanceData.Count);
            appearanceData.ForEach(obj => {
                savedAppearanceIDs.Add(obj as string);
            });
            // Replaces the whole array, so the appearance properties rely on the save holding at
            // least three IDs.
            currentAppearanceIDs = savedAppearanceIDs.ToArray();
        }

        // Keeps the current count when the key is absent.
        numTimesCompleted = DictUtils.GetValueForKey<int>(data, COMPLETION_COUNT_KEY, numTimesCompleted);
    }

    private void GainReward(CmdArgs args)
    {
        // Expects the command name plus one reward id: "reward hat" gives an ArgC of 2, with
        // args[1] being "hat".
        if(args.ArgC() != 2)
        {
            uConsole.Log("  usage: reward <rewardid>"); 
            return;
        }
        GainReward(args[1]);
    }

    private void RegisterConsoleCmds()
    {
        CmdSystem.Add(
            "reward", 
            GainReward, 
            CmdFlags.Cheat, 
            "User receives a given reward.");
    }
}
