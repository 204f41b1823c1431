using System;
using System.Collections.Generic;

using UnityEngine;

/**
 * Represents the data for the types of rewards.
 */
public abstract class RewardData
{
    private const string IDENTIFIER_KEY = "identifier";
    private const string DISPLAY_NAME_KEY = "displayName";
    private const string COST_KEY = "cost";
    private const string COST_MIN = "costMin";
    private const string COST_MAX = "costMax";

    private int minCost;
    private int maxCost;

    public RewardData(Dictionary<string, object> data)
    {
        // Identifier is required. The display name falls back to it when not given.
        Identifier = DictUtils.AssertValueForKey<string>(data, IDENTIFIER_KEY);
        DisplayName = DictUtils.GetValueForKey<string>(data, DISPLAY_NAME_KEY, Identifier);

        minCost = DictUtils.GetValueForKey<int>(data, COST_MIN, 1);
        maxCost = DictUtils.GetValueForKey<int>(data, COST_MAX, 3);

        // Random.Range with ints excludes the upper bound, so +1 makes maxCost reachable. With the
        // defaults of 1 and 3 the cost is 1, 2 or 3, rolled again each time the data is
        // constructed.
        Cost = UnityEngine.Random.Range(minCost, maxCost + 1);
    }

    /**
     * Get the type of reward this data represents.
     */
    public abstract RewardType DataRewardType { get; }

    /**
     * [NP-2948] An identifier to easily tie in rewards data to assets and 
     * localization keys.
     */
    public string Identifier { get; private set; }

    /**
     * [NP-2948] The name to appear to the user.
     */
    public virtual string DisplayName { get; private set; }

    /**
     * [NP-2948] The cost of the reward.
     */
    public int Cost { get; private set; }

    /**
     * Print out the data.
     */
    public override string ToString()
    {
        return string.Format("[RewardData: RewardType={0}, Identifier={1}, Cost={2}]", DataRewardType, Identifier, Cost);
    }
}
