using System.Collections.Generic;
using UnityEngine;

/**
 * [NP-2948] Village decoration data for store.
 */
public class VillageDecorationRewardData : RewardData
{
    private const string NAME_KEY = "name";
    private const string PREFAB_NAME_KEY = "prefab_name";
    private const string SIZE_KEY = "size";
    private const string LAYER_KEY = "layer";


    public VillageDecorationRewardData(Dictionary<string, object> data) : base(data)
    {
        Name = DictUtils.AssertValueForKey<string>(data, NAME_KEY);
        PrefabName = DictUtils.AssertValueForKey<string>(data, PREFAB_NAME_KEY);
        // The saved int is cast straight to VillageSlotSize without checking its range.
        Size = (VillageSlotSize) DictUtils.AssertValueForKey<int>(data, SIZE_KEY);
    }

    /**
     * Get/Set name of the decoration.
     */
    public string Name { get; private set; }

    /**
     * Get/Set the name of the prefab.
     *
     * NOTE:  Keep this a string and not the prefab itself.  We don't want to
     * go and load a whole lot of prefabs and keep them in memory.
     */
    public string PrefabName { get; private set; }

    /**
     * Get/Set size of this decoration.
     */
    public VillageSlotSize Size { get; private set; }

    /**
     * Get/Set slot this decoration fits into.
     */
    public int slot = -1;

    /**
     * Owned flag.
     */
    private bool isOwned;

    public bool IsOwned
    {
        get { return isOwned; }
    }

    /**
     * Set the decoration to owned.
     */
    public void SetOwned()
    {
        isOwned = true;
    }

    public bool IsPlaced() 
    {
        return slot >= 0;
    }

    /**
     * Get the type of reward.
     */
    public override RewardType DataRewardType
    {
        get
        {
            return RewardType.Village;
        }
    }
}
