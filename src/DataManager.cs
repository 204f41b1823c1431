/*
 * Keeps the player's progress, options, dialogue flags, reward pool and village decoration layout
 * in memory, and persists them as one encrypted JSON record. Start reads the level, reward and
 * topic data, builds PlayerData from the per-giant level counts, loads the save, and then builds
 * the list of unowned rewards. Public setters that change persistent state call Save, which
 * rewrites the whole record each time. Village layout is applied in two steps: Load keeps the
 * saved slot map in startupData, and RegisterVillagePropSlots later copies it onto slot data built
 * from the scene's slots and spawns the prefabs.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using MiniJSON;

public class DataManager : MonoBehaviour {
    /// <summary>
    /// Key of the single encrypted record; the player, village, dialogue and options keys below
    /// name sections inside that one JSON object.
    /// </summary>
    private const string SAVE_DATA_KEY = "saveData";
    private const string PLAYER_DATA_KEY = "playerData";
    private const string VILLAGE_SLOT_CONTENTS = "villageLayout";
    private const string SAVE_OPTIONS_KEY = "options";
    private const string DATA_LOAD_ERROR_FORMAT = "Error loading serialized data for: {0}";
    private const string DIALOGUE_KEY = "dialogue";
    private const string DIALOGUE_FLAG_SAVE_KEY = "dialogue_flags";
    public const string LEVEL_DATA_GIANT_KEY = "giant";
    public const string LEVEL_DATA_ORDER_KEY = "order";
    private const string MUSIC_MUTE_STATE = "musicMute";
    private const string SFX_MUTE_STATE = "sfxMute";
    private const string SFX_VIBRATE_STATE = "vibrateState";
    private const string TOPIC_KEY = "topic";
    /// <summary>
    /// Created in Start from the level counts; every accessor below assumes Start has already run.
    /// </summary>
    private PlayerData playerData;
    [SerializeField]
    private DialogueData epilogueDialogueData;
    /// <summary>
    /// Used as a set, since SetDialogueFlag skips duplicates. It is assigned in LoadDialogueData
    /// during Load and is null before that.
    /// </summary>
    private List<string> dialogueFlags;

    [SerializeField]
    private GiantData[] giantData;

    [HideInInspector]
    public NebulaProgressData priorNebulaProgress;
    /// <summary>
    /// Maps each giant to its level array. LoadLevelData fills it once, adding keys in enum index
    /// order.
    /// </summary>
    private Dictionary<Giants, LevelData[]> levelMap = new Dictionary<Giants, LevelData[]>();
    private float musicVolume = 1f;
    private float sfxVolume = 1f;
    private bool enableVibrate = true;
    [SerializeField]
    private TextAsset narrativeRewardTextFile;
    [SerializeField]
    private TextAsset customizationRewardTextFile;
    [SerializeField]
    private TextAsset villageRewardTextFile;
    [SerializeField]
    private TextAsset twitterTopicsTextFile;
    private List<NarrativeRewardData> narrativeRewards = new List<NarrativeRewardData>();
    private List<CustomizationRewardData> customizationRewards = new List<CustomizationRewardData>();
    private List<VillageDecorationRewardData> villageRewards = new List<VillageDecorationRewardData>();
    private Dictionary<Giants, List<string>> twitterTopics = new Dictionary<Giants, List<string>>();
    /// <summary>
    /// Rewards the player does not own yet. It is rebuilt from the three reward lists whenever
    /// ownership changes.
    /// </summary>
    private List<RewardData> availableRewards = new List<RewardData>();
    /// <summary>
    /// Saved map from slot ID to prefab name. It is held from Load until the first
    /// RegisterVillagePropSlots call and then set to null.
    /// </summary>
    private Dictionary<string, string> startupData;
    /// <summary>
    /// Null until RegisterVillagePropSlots runs; entry i matches entry i of the slot array passed
    /// to it.
    /// </summary>
    private VillagePropSlotData[] villagePropSlotData;
    public bool propSlotsAreSetUp;

    public delegate void CurrencyDelegate(int currency);
    public event CurrencyDelegate OnCurrencyChange;

    /// <summary>
    /// Persisted state of one scene slot: its ID, its size and the prefab name placed in it. An
    /// empty prefab name means the slot is free.
    /// </summary>
    [Serializable]
    private class VillagePropSlotData
    {
        [SerializeField]
        VillageSlotSize size;

        [SerializeField]
        string slotID = string.Empty;

        public string prefabName = string.Empty;

        public VillagePropSlotData() { }

        public VillagePropSlotData(VillagePropSlot copySlot)
        {
            slotID = copySlot.SlotID;
            this.size = copySlot.Size;
        }

        public string SlotID { get { return slotID; } }
        public VillageSlotSize Size { get { return size; } }
        public bool IsOccupied { get { return !string.IsNullOrEmpty(prefabName); } }
    }

    /// <summary>
    /// Order matters here. The level counts are needed to construct PlayerData, and PlayerData must
    /// exist before Load fills it. Load also reads the village rewards, so the available-reward
    /// list is built last, once ownership and all three reward lists are known.
    /// </summary>
    private void Start() {
        int[] levelsPerGiant = LoadLevelData ();
        LoadNarrativeRewards();
        LoadCustomizationRewards();
        LoadTwitterTopics();
        playerData = new PlayerData(levelsPerGiant);
        Load();

        SetUpAvailableRewards();

    }

    /// <summary>
    /// Gathers player data, village layout, dialogue flags and options into one dictionary, turns
    /// it into JSON and stores it encrypted under saveData, replacing the previous record.
    /// </summary>
    private void Save() {
        Dictionary<string, object> serializedData = new Dictionary<string, object>();
        serializedData[PLAYER_DATA_KEY] = playerData.Serialize();
        serializedData[VILLAGE_SLOT_CONTENTS] = SavePropInfo();
        serializedData[DIALOGUE_KEY] = SaveDialogueSystemData();
        serializedData[SAVE_OPTIONS_KEY] = SerializeOptions();
        string json = Json.Serialize(serializedData);
        BRATEVELSaveLoadUtils.Instance.SaveEncryptedField(SAVE_DATA_KEY, json);
    }

    private void Load() {
        // For a missing or unparsable record, the as-cast below yields null, and loading goes on
        // with an empty dictionary so every section keeps its defaults.
        string jsonString = BRATEVELSaveLoadUtils.Instance.LoadEncryptedField(SAVE_DATA_KEY);
        Dictionary<string, object> deserializedData =  Json.Deserialize(jsonString) as Dictionary<string, object>;
        if (deserializedData == null) {
            uConsole.LogWarning("DataManager.Load: deserializedData is null! - Creating empty PlayerPrefs");
            deserializedData = new Dictionary<string, object>();
        }
        if (deserializedData.ContainsKey (PLAYER_DATA_KEY)) {
            Dictionary<string, object> serializedPlayerData = deserializedData [PLAYER_DATA_KEY] as Dictionary<string, object>;
            playerData.Deserialize(serializedPlayerData);
        }
        if (deserializedData.ContainsKey(SAVE_OPTIONS_KEY)) {
            DeserializeOptions(deserializedData[SAVE_OPTIONS_KEY] as Dictionary<string, object>);
        }
        // Dialogue flags are reset on every load, either to the saved list or to an empty one.
        if (deserializedData.ContainsKey(DIALOGUE_KEY)) {
            LoadDialogueData(deserializedData[DIALOGUE_KEY] as Dictionary<string, object>);
        } else {
            LoadDialogueData();
        }

        // Stays null when the save has no village section; LoadPropInfo then stores an empty map,
        // so LoadPropDataSlots has nothing to apply.
        Dictionary<string, string> loadedPropInfo = null;
        if (deserializedData.ContainsKey(VILLAGE_SLOT_CONTENTS)) {
            loadedPropInfo = SerializationUtils.DeserializeDictionary<string, string>(deserializedData, VILLAGE_SLOT_CONTENTS);
        }

        // Village rewards are read here rather than in Start, so they exist before Start calls
        // SetUpAvailableRewards.
        LoadVillageDecorationRewards();
        LoadPropInfo(loadedPropInfo);

    }

    //----------------------

    public void ModifyCurrency(int currencyChange){
        // A negative change spends currency. The new total is saved before listeners hear of it,
        // and they receive that total: 10 plus -3 sends 7.
        playerData.currency += currencyChange;
        Save ();
        if( OnCurrencyChange != null ){
            OnCurrencyChange(playerData.currency);
        }
    }

    //The number of Solstice rocks you have.
    public int GetCurrency(){
        return playerData.currency;
    }

    public string GetCurrentPlayerOutfitName(){
        return playerData.CurrentOutfitName;
    }

    public void SetCurrentPlayerOutfitName(string outfitName){
        // The outfit, hair and face setters each save immediately.
        playerData.CurrentOutfitName = outfitName;
        Save ();
    }

    public string GetCurrentPlayerHairName() {
        return playerData.CurrentHairName;
    }

    public void SetCurrentPlayerHairName(string hairName) {
        playerData.CurrentHairName = hairName;
        Save ();
    }

    public string GetCurrentPlayerFaceName() {
        return playerData.CurrentFaceName;
    }

    public void SetCurrentPlayerFaceName(string faceName) {
        playerData.CurrentFaceName = faceName;
        Save ();
    }
    //----------------------

    public DialogueData EpilogueDialogueData { get { return epilogueDialogueData; } }

    /// <summary>
    /// Called with no argument when the save has no dialogue section, which gives an empty flag
    /// list.
    /// </summary>
    private void LoadDialogueData (Dictionary<string, object> savedDialogueData = null) {
        if (savedDialogueData != null && savedDialogueData.ContainsKey(DIALOGUE_FLAG_SAVE_KEY)) {
            dialogueFlags = SerializationUtils.DeserializeList<string>(savedDialogueData, DIALOGUE_FLAG_SAVE_KEY);
        } else {
            dialogueFlags = new List<string>();
        }
    }

    private Dictionary<string, object> SaveDialogueSystemData() {
        Dictionary<string, object> serializedDialogueData = new Dictionary<string, object>();
        // The live list is stored, so the JSON holds whatever flags exist at the moment Save runs.
        serializedDialogueData[DIALOGUE_FLAG_SAVE_KEY] = dialogueFlags;
        return serializedDialogueData;
    }

    public bool CheckDialogueFlag(string flag) {
        return dialogueFlags.Contains(flag);
    }

    /// <summary>
    /// Saves even when the flag was already present.
    /// </summary>
    public void SetDialogueFlag(string flag) {
        if (!dialogueFlags.Contains(flag)) {
            dialogueFlags.Add(flag);
        }
        Save();
    }

    //-----------------------

    private int[] LoadLevelData () {
        int numGiants = GiantsConstants.NUM_GIANTS;


        // Sorting by the giant enum makes array index i hold the data for (Giants)i. levelMap,
        // GetDataForGiant and NumCompletedLevels rely on this, and giantData needs at least
        // NUM_GIANTS entries.
        Array.Sort(giantData,
                   delegate (GiantData lhs, GiantData rhs) 
                   {
                    return lhs.giant.CompareTo(rhs.giant);
                   });
        int[] levelsPerGiant = new int[numGiants];
        for(int curGiant = 0; curGiant < numGiants; curGiant++) {
            // Setup runs before levels is read, so the array is ready for both the map and the
            // count.
            giantData[curGiant].Setup();
            levelMap.Add((Giants)curGiant, giantData[curGiant].levels);
            levelsPerGiant[curGiant] = giantData[curGiant].levels.Length;
        }
        return levelsPerGiant;
    }

    public bool IsGiantAwakened(Giants giant) {
        return playerData.AreAllLevelsComplete(giant);
    }

    public bool IsGiantComplete(Giants giant) {
        // Gives the same result as IsGiantAwakened: all levels complete according to PlayerData.
        return IsGiantAwakened(giant);
    }

    /// <summary>
    /// Stricter than IsGiantAwakened, because every level's stored percentage must be at least 1.
    /// </summary>
    public bool IsGiantFullyComplete(Giants giant) {
        LevelData[] levels = levelMap[giant];
        for (int i = 0; i < levels.Length; i++) {
            if (GetLevelCompletionPercentage(giant, i) < 1f) {
                return false;
            }
        }
        return true;
    }

    public Dictionary<Giants, LevelData[]> GetLevelMap() {
        // Copies the dictionary but not the arrays. Callers cannot add or remove giants, but they
        // share the same LevelData arrays.
        return new Dictionary<Giants, LevelData[]> (levelMap);
    }

    public float GetLevelCompletionPercentage(Giants giant, int levelIndex) {
        return playerData.GetLevelCompletionPercentage(giant, levelIndex);
    }

    public float GetLevelCompletionPercentage(LevelData data) {
        // Finds the level by reference in each giant's array and delegates with that giant and
        // index. Returns -1 when no giant holds the level.
        int giantIndex = -1;
        int levelIndex = -1;
        foreach (KeyValuePair<Giants, LevelData[]> kvp in levelMap) {
            levelIndex = Array.IndexOf(kvp.Value, data);
            if (levelIndex >= 0) {
                giantIndex = (int)kvp.Key;
                break;
            }
        }
        if (giantIndex < 0) {
            return -1f;
        }
        return GetLevelCompletionPercentage((Giants)giantIndex, levelIndex);
    }

    public LevelCompletionTier GetLevelCompletionTier(LevelData data) {
        float levelCompletionPercentage = GetLevelCompletionPercentage(data);
        int numEnums = EnumUtils.GetLength<LevelCompletionTier>();
        // Walks the tiers from the highest enum value down and returns the first whose threshold
        // in TIER_PERCENTAGE_QUALIFIER is at or below the percentage. The -1 returned for an
        // unknown level falls through to Low unless some threshold is that low.
        for (int i = (numEnums - 1); i >= 0; i--) {
            if (GiantsConstants.TIER_PERCENTAGE_QUALIFIER[i] <= levelCompletionPercentage) {
                return (LevelCompletionTier)i;
            }
        }
        return LevelCompletionTier.Low;
    }

    /// <summary>
    /// Returns the fraction of a giant's levels whose stored percentage is zero or more; for
    /// example, 3 qualifying levels out of 4 gives 0.75.
    /// </summary>
    public float GetGiantCompletionPercentage(Giants giant) {
        float total = levelMap[giant].Length;
        float complete = 0.00f;
        for (int i = 0; i < total; i++) {
            if (GetLevelCompletionPercentage(giant, i) >= 0) {
                complete++;
            }
        }
        return complete / total;
    }

    public LevelData GetLevelForGiant(Giants giant, int levelIndex) {
        return levelMap[giant][levelIndex];
    }

    public bool IsLevelComplete(Giants giant, int levelIndex) {
        return playerData.IsLevelComplete (giant, levelIndex);
    }

    public int NumCompletedLevels(Giants giant) {
        int completeCount = 0;
        // Counts completed levels starting from the first and stops at the first incomplete one,
        // so complete, complete, incomplete, complete yields 2.
        for (int i = 0; i < giantData[(int)giant].levels.Length; i++) {
            if (IsLevelComplete(giant, i)) {
                completeCount++;
            } else {
                break;
            }
        }
        return completeCount;
    }

    public GiantData GetDataForGiant(Giants giant) {
        return giantData[(int)giant];
    }

    public void SetLevelComplete(Giants giant, int levelIndex, float levelCompletionPercentage) {
        playerData.SetLevelComplete (giant, levelIndex, levelCompletionPercentage);
        Save ();
    }

    public int GetTotalLevelCountForGiant(Giants giant) {
        return levelMap[giant].Length;
    }

    public LevelData GetNextLevelForGiant(Giants giant) {
        LevelData data = null;
        int nextLevelIndex = playerData.GetNextIncompleteLevelIndex(giant);

        // A negative index means no incomplete level is left, and null is returned.
        if (nextLevelIndex >= 0) {
            data = levelMap[giant][nextLevelIndex];
        }

        return data;
    }

    /// <summary>
    /// Returns the first giant in enum order that still has an incomplete level, or Curiosity when
    /// every giant is finished.
    /// </summary>
    public Giants GetCurrentlyActiveGiant() {
        int count = GiantsConstants.NUM_GIANTS;
        Giants currentGiant = Giants.Curiosity;

        for (int i = 0; i < count; i++) {
            if (playerData.GetNextIncompleteLevelIndex((Giants) i) >= 0) {
                currentGiant = (Giants) i;
                break;
            }
        }

        return currentGiant;
    }

    public void CompletedLevelForGiant(
        Giants giant, 
        LevelData level,
        float levelCompletionPercentage)
    {
        LevelData[] levels = levelMap[giant];
        // The level is matched by reference within this giant's array; a level from another giant
        // gives -1, which is passed to PlayerData as is.
        int index = Array.IndexOf(levels, level);
        playerData.SetLevelComplete(giant, index, levelCompletionPercentage);
        Save();
    }

    public void GameCompletionReset() {
        playerData.ResetLevelData();

        // Narrative rewards are un-owned so they can be earned again, while customization and
        // village rewards stay owned. Each RemoveReward call also rebuilds the available list and
        // saves.
        for(int i = 0, n = narrativeRewards.Count; i < n; i++){
            RemoveReward(narrativeRewards[i]);
        }

        dialogueFlags.Clear();

        // Counts playthroughs; the final Save persists the reset and the new count together.
        playerData.numTimesCompleted++;
        Save();
    }


    /// <summary>
    /// Handles the progress command. With "progress N", the first N levels in giant-then-level
    /// order get completion 0 and every other level gets float.MinValue. For example, N = 3 with
    /// five levels per giant sets levels 0 to 2 of the first giant to 0. Nothing is saved here; the
    /// saveplayerprefs command writes the change out.
    /// </summary>
    private void UnlockProgress(CmdArgs args) {
        int increment = 0;
        if (args.ArgC() == 2 && int.TryParse(args[1], out increment)) {
            for (int i = 0; i < GiantsConstants.NUM_GIANTS; i++) {
                for (int j = 0; j < giantData[i].levels.Length; j++) {
                    float completion = System.Single.MinValue;
                    if (increment > 0) {
                        increment--;
                        completion = 0;
                    }
                    playerData.SetLevelComplete((Giants)i, j, completion);
                }
            }
        } else {
            uConsole.Log("  Usage: progress <level#>");
        }
    }

    private void SavePlayerPrefs(CmdArgs args) {
        Save();
    }

    public float MusicVolume { 
        get { return musicVolume; }
        set { 
            // Only stores the value and logs it. The volume is persisted on the next Save, for
            // example through DoneSettingOptions.
            musicVolume = value;
            if (ServiceLocator.Has<AudioManager>() == true) {
                DebugUtils.Log("Setting the music volume to: " + value, LogType.Info);
            }
        }
    }

    public float SFXVolume { 
        get { return sfxVolume; }
        set { 
            sfxVolume = value;
            if (ServiceLocator.Has<AudioManager>() == true) {
                DebugUtils.Log("Setting the sfx volume to: " + value, LogType.Info);
            }
        }
    }

    public bool EnableVibrate { 
        get { return enableVibrate; }
        set {
            enableVibrate = value;
        }
    }

    public void ToggleVibrate() {
        EnableVibrate = !EnableVibrate;
    }

    public void DoneSettingOptions() {
        // The volume and vibrate setters do not save, so this call is what persists option
        // changes.
        Save();
    }

    public Dictionary<string, object> SerializeOptions() {
        Dictionary<string, object> serializedData = new Dictionary<string, object>();
        // Both volumes are stored as floats, under the keys named musicMute and sfxMute.
        serializedData[MUSIC_MUTE_STATE] = musicVolume;
        serializedData[SFX_MUTE_STATE] = sfxVolume;
        serializedData[SFX_VIBRATE_STATE] = enableVibrate;
        return serializedData;
    }

    public void DeserializeOptions(Dictionary<string, object> serializedOptions) {
        // The volumes use AssertValueForKey, while vibrate uses GetValueForKey with its current
        // value as the fallback, so a save without that key keeps the current setting.
        MusicVolume = DictUtils.AssertValueForKey<float>(serializedOptions, MUSIC_MUTE_STATE);
        SFXVolume = DictUtils.AssertValueForKey<float>(serializedOptions, SFX_MUTE_STATE);
        enableVibrate = DictUtils.GetValueForKey<bool>(serializedOptions, SFX_VIBRATE_STATE, enableVibrate);
    }


    private void LoadCustomizationRewards() {
        // Each reward or topic file is a JSON array of objects, and each object becomes one model.
        // The TextAsset reference is dropped afterwards.
        List<object> serializedRewards = Json.Deserialize(customizationRewardTextFile.text) as List<object>;
        for (int i = 0; i < serializedRewards.Count; i++ ) {
            Dictionary<string, object> dataModel = serializedRewards[i] as Dictionary<string, object>;
            CustomizationRewardData itemData = new CustomizationRewardData(dataModel);
            customizationRewards.Add(itemData);
        }
        customizationRewardTextFile = null;
    }

    private void LoadNarrativeRewards() {
        List<object> serializedRewards = Json.Deserialize(narrativeRewardTextFile.text) as List<object>;
        for (int i = 0; i < serializedRewards.Count; i++ ) {
            Dictionary<string, object> dataModel = serializedRewards[i] as Dictionary<string, object>;
            NarrativeRewardData itemData = new NarrativeRewardData(dataModel);
            narrativeRewards.Add(itemData);
        }
        //Release for da garbo collector
        narrativeRewardTextFile = null;
    }

    /// <summary>
    /// Order by size.
    /// </summary>
    private void LoadVillageDecorationRewards() {
        // Replaces the list with a new one and sorts it by Size, ascending. The available-reward
        // list keeps this order.
        List<object> serializedRewards = Json.Deserialize(villageRewardTextFile.text) as List<object>;
        villageRewards = new List<VillageDecorationRewardData>(serializedRewards.Count);
        for (int i = 0; i < serializedRewards.Count; i++ ) {
            var dataModel = serializedRewards[i] as Dictionary<string, object>;
            var itemData = new VillageDecorationRewardData(dataModel);
            villageRewards.Add(itemData);
        }
        villageRewards.Sort(delegate(VillageDecorationRewardData lhs, VillageDecorationRewardData rhs) {
            return lhs.Size.CompareTo(rhs.Size);
        });

        //Release for da garbo collector
        villageRewardTextFile = null;

        // The console commands for props, saving and progress are registered here, so they exist
        // once Load has run.
        RegisterVillagePropConsoleCommands();
    }

    public RewardData GetRandomAvailableReward(Giants rewardGiant){
        RewardData reward = null;

        // Narrative rewards qualify only for the matching giant; customization and village rewards
        // always qualify. Returns null when nothing qualifies. Random.Range with ints excludes its
        // upper bound, so any index from 0 to Count-1 can be picked.
        List<RewardData> giantRewards = availableRewards.FindAll(delegate(RewardData rewardObject) {
            if (rewardObject.DataRewardType == RewardType.Narrative) {
                return (rewardObject as NarrativeRewardData).AssociatedGiant == rewardGiant;
            }
            return true;
        });

        if (giantRewards.Count > 0) {
            int rewardIndex = UnityEngine.Random.Range(0, giantRewards.Count);
            reward = giantRewards[rewardIndex];
        }

        return reward;
    }

    public void RedeemReward(RewardData reward){
        //We redeemed this reward.
        playerData.GainReward(reward.Identifier);

        //Restore our rewards array.
        SetUpAvailableRewards();

        //Save that we unlocked this reward.
        Save();

    }
    public void RemoveReward(RewardData rewardToRemove){
        //We no longer own this reward.
        playerData.RemoveReward(rewardToRemove.Identifier);

        //Restore our rewards array.
        SetUpAvailableRewards();

        //Save that we removed this reward.
        Save();

    }

    //Collects the rewards that have not been purchased yet.
    private void SetUpAvailableRewards(){
        // The result lists unowned narrative rewards first, then customization, then village
        // rewards, each in its list's order.
        HashSet<string> purchasedRewards = playerData.PurchasedRewards;
        availableRewards.Clear();
        int numRewards = narrativeRewards.Count;
        for( int i = 0; i < numRewards; i++ ){
            if( !purchasedRewards.Contains(narrativeRewards[i].Identifier) ) {
                availableRewards.Add(narrativeRewards[i]);
            }
        }

        numRewards = customizationRewards.Count;
        for( int i = 0; i < numRewards; i++ ){
            if( !purchasedRewards.Contains(customizationRewards[i].Identifier) ){
                availableRewards.Add(customizationRewards[i]);
            }
        }

        numRewards = villageRewards.Count;
        for( int i = 0; i < numRewards; i++ ){
            if( !purchasedRewards.Contains(villageRewards[i].Identifier) ){
                availableRewards.Add(villageRewards[i]);
            }
        }
    }

    private void LoadTwitterTopics() {
        List<object> serializedRewards = Json.Deserialize(twitterTopicsTextFile.text) as List<object>;
        for (int i = 0; i < serializedRewards.Count; i++ ) {
            Dictionary<string, object> dataModel = serializedRewards[i] as Dictionary<string, object>;
            // The giant string must match a Giants name, since Enum.Parse throws otherwise. Topics
            // are grouped into one list per giant.
            Giants giant = (Giants)System.Enum.Parse(typeof(Giants), DictUtils.AssertValueForKey<string>(dataModel, LEVEL_DATA_GIANT_KEY));
            string topic = DictUtils.AssertValueForKey<string>(dataModel, TOPIC_KEY);

            if (!twitterTopics.ContainsKey(giant)) {
                twitterTopics[giant] = new List<string>();
            }
            twitterTopics[giant].Add(topic);
        }
        twitterTopicsTextFile = null;
    }

    public string GetTwitterTopic(Giants giant) {
        // Returns an empty string when a giant has no topics; otherwise returns one of its topics
        // at random.
        if (!twitterTopics.ContainsKey(giant)) {
            DebugUtils.LogWarning("No twitter topics for giant: " + giant + ".", LogType.Info);
            return string.Empty;
        }
        List<string> topics = twitterTopics[giant];
        return topics[UnityEngine.Random.Range(0, topics.Count)];
    }

    public void RegisterVillagePropSlots(VillagePropSlot[] villagePropSlots)
    {
        // Slot data is built and filled from the saved layout only on the first call. Later calls
        // only spawn prefabs into the slots passed in, which must be in the same order as on the
        // first call.
        if (!propSlotsAreSetUp)
        {
            villagePropSlotData = new VillagePropSlotData[villagePropSlots.Length];
            for (int i = 0; i < villagePropSlots.Length; ++i)
            {
                villagePropSlotData[i] = new VillagePropSlotData(villagePropSlots[i]);
            }

            LoadPropDataSlots();

            propSlotsAreSetUp = true;
        }

        InstantiateSlotPrefabs(villagePropSlots);
    }

    private void InstantiateSlotPrefabs(VillagePropSlot[] villagePropSlots)
    {
        // Entry i of the slot data is paired with entry i of the scene slots, and only occupied
        // slots load a prefab from Resources by name.
        for (int i = 0; i < villagePropSlotData.Length; ++i)
        {
            VillagePropSlotData dataSlot = villagePropSlotData[i];
            if (dataSlot.IsOccupied)
            {
                var slot = villagePropSlots[i];
                GameObject prefab = UnityEngine.Resources.Load<GameObject>(dataSlot.prefabName);
                UnitySceneUtility.InstantiatePrefab(prefab, slot.transform);
            }
        }
    }

    private void LoadPropDataSlots() {
        // Applies the saved map by slot ID and ignores IDs that match no slot. startupData is then
        // cleared, so the map is applied only once.
        if (startupData == null)
        {
            return;
        }
        foreach (KeyValuePair<string, string> entry in startupData)
        {
           VillagePropSlotData dataSlot = System.Array.Find(villagePropSlotData, delegate(VillagePropSlotData obj) {
               return obj.SlotID == entry.Key;
           });
           if (dataSlot != null)
           {
               dataSlot.prefabName = entry.Value;
           }
        }
        startupData = null;
    }

    /// <summary>
    /// Writes every slot, with empty ones getting an empty prefab name. Before any slots are
    /// registered, it writes an empty map.
    /// </summary>
    private Dictionary<string, string> SavePropInfo() {
        Dictionary<string, string> savedPropInfo = new Dictionary<string, string>();
        if(villagePropSlotData != null){
            for (int i = 0; i < villagePropSlotData.Length; i++)
            {
                savedPropInfo[villagePropSlotData[i].SlotID] = villagePropSlotData[i].prefabName;
            }
        }
        return savedPropInfo;
    }

    private void LoadPropInfo(Dictionary<string, string> savedPropInfo = null) {
        if (savedPropInfo != null) {
            startupData = savedPropInfo;
        } else {
            startupData = new Dictionary<string, string>();
        }
    }

    public void SetVillageProp(VillageDecorationRewardData propData){
        // Without registered slots, the reward is removed again, so the player loses ownership of
        // it.
        if (!propSlotsAreSetUp)
        {
            DebugUtils.Log("Village prop was given but prop slots are not set up.", LogType.Info);
            RemoveReward(propData);
            return;
        }

        // Prefers the first free slot of the prop's size; otherwise it takes the first slot of
        // that size and replaces its prefab.
        VillagePropSlotData dataSlot = System.Array.Find(villagePropSlotData, delegate(VillagePropSlotData slot) {
            return slot.Size == propData.Size && !slot.IsOccupied;
        });
        // if there isn't any open spots of that size, just add it to the first of that size.
        if (dataSlot == null)
        {
            dataSlot = System.Array.Find(villagePropSlotData, delegate(VillagePropSlotData slot) {
            return slot.Size == propData.Size;
        });
        }
        SetVillageProp(dataSlot, propData);
    }

    private void SetVillageProp(int slot, VillageDecorationRewardData propData)
    {
        SetVillageProp(villagePropSlotData[slot], propData);
    }

    private void SetVillageProp(VillagePropSlotData dataSlot, VillageDecorationRewardData propData)
    {
        // A null prop clears the slot. A size mismatch is only logged, and the prefab name is
        // still set.
        if (propData == null)
        {
            dataSlot.prefabName = string.Empty;
            return;
        }
        if (dataSlot.Size != propData.Size)
        {
            uConsole.LogWarning(string.Format("Slot {0} is size {1}. Tried fiting {2} which is size {3}.", dataSlot, dataSlot.Size, propData.Identifier, propData.Size));
        }
        dataSlot.prefabName = propData.PrefabName;
    }

    /// <summary>
    /// Console command: marks as owned the village reward whose Identifier equals the first
    /// argument. Unknown names do nothing.
    /// </summary>
    private void BuyProp(CmdArgs args) {
        DataManager dataManager = ServiceLocator.Get<DataManager>();
        if (dataManager != null) {
            for (int i = 0; i < dataManager.villageRewards.Count; ++i) {
                if (dataManager.villageRewards[i].Identifier == args[1]) {
                    dataManager.villageRewards[i].SetOwned();
                    uConsole.Log(args[1] + " bought.");
                    return;
                }
            }
        }
   }

    /// <summary>
    /// Console command "setprop slot name". args holds three entries counting the command, slot is
    /// an index into the slot data, and the name none clears the slot.
    /// </summary>
    private void SetVillageProp(CmdArgs args) {
        DataManager dataManager = ServiceLocator.Get<DataManager>();
        if (dataManager != null) {
            if (args.ArgC() != 3) {
                uConsole.Log("usage: setprop slotID propName - setting propName to 'none' will remove the object.");
                return;
            }
            int slot = -1;

            if (!int.TryParse(args[1], out slot)) {
                slot = -1;
            }
            
            if (slot < 0 || slot >= dataManager.villagePropSlotData.Length) {
                uConsole.LogError("Invalid slot " + slot + " valid range is 0-" + (dataManager.villagePropSlotData.Length - 1));
                return;
            }

            if (args[2] == "none") {
                SetVillageProp(slot, null);
                return;
            }

            for (int i = 0; i < dataManager.villageRewards.Count; ++i) {
                if (dataManager.villageRewards[i].Identifier == args[2]) {
                    if (slot >= 0) {
                        SetVillageProp(slot, dataManager.villageRewards[i]);
                    }
                    return;
                }
            }
            uConsole.LogError(args[2] + " is not a valid prop.");
        }
    }

    private void RegisterVillagePropConsoleCommands() {
        CmdSystem.Add("buyprop", BuyProp, CmdFlags.Cheat, "buys the named prop.");
        CmdSystem.Add("setprop", SetVillageProp, CmdFlags.Cheat, "sets an prop to a desired slot.");
        CmdSystem.Add("saveplayerprefs", SavePlayerPrefs, CmdFlags.Cheat, "Save DataManager settings.");
        CmdSystem.Add("progress", UnlockProgress, CmdFlags.Cheat, "Unlocks all levels including the argument. Locks all levels after.");
    }
}
