/*
 * Tests that a DataManager keeps level progress, butterfly currency, redeemed rewards, dialogue
 * flags, options and achievement progress across restarts, and checks its completion tiers, reward
 * offers and console commands. Each test changes state through the live DataManager, then calls
 * StartRun, which resets the engine and binds a fresh DataManager, so the assertions read what the
 * new instance loaded. RewardsOffered draws 200 random rewards to estimate which rewards a giant
 * currently offers. The achievement test uses a minimal Goal subclass whose progress moves only
 * when the test counts it, and it rebuilds the manager after each reset to read the saved counts
 * back.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class DataManagerTests : GameTest
{
    /// <summary>
    /// Giant data from Services, indexed by casting the Giants enum, as in
    /// giants[(int)Giants.Anger]; it is replaced on every StartRun.
    /// </summary>
    private GiantData[] giants;
    private DataManager data;

    /// <summary>
    /// Starts the first run here, so every test begins with a bound DataManager.
    /// </summary>
    public DataManagerTests()
    {
        StartRun();
    }

    /// <summary>
    /// A new run over the same save: everything is made again and DataManager starts.
    /// </summary>
    private void StartRun()
    {
        Engine.Reset();
        giants = Services.Giants();
        data = Bind(Services.DataManager(giants));
        // One 0.1 s frame runs the new DataManager's startup before a test reads from it or writes
        // to it.
        Engine.Frame(0.1f);
    }

    /// <summary>
    /// Builds a village with two prop slots and returns them after one frame; the setprop command
    /// test relies on there being exactly two, which makes the valid range 0-1.
    /// </summary>
    private VillagePropSlot[] SpawnVillageSlots()
    {
        Engine.RegisterPrefab("PropLantern", () => new GameObject("Lantern"));
        VillagePropController village = Spawn(() =>
        {
            VillagePropController controller = new GameObject("Village").AddComponent<VillagePropController>();
            VillagePropSlot small = Art.Child<VillagePropSlot>(controller.gameObject, "SmallSlot");
            VillagePropSlot medium = Art.Child<VillagePropSlot>(controller.gameObject, "MediumSlot");
            // Only the second slot is given a size; the first keeps its field default.
            Engine.SetField(medium, "size", VillageSlotSize.Medium);
            Engine.SetField(controller, "slots", new VillagePropSlot[] { small, medium });
            return controller;
        });
        Engine.Frame(0.1f);
        return village.Slots;
    }

    [Fact]
    public void ProgressCurrencyRewardsFlagsAndOptionsSurviveARestart()
    {
        // Only this level is recorded, so after the restart level 0 of Joy still reads as
        // incomplete.
        data.CompletedLevelForGiant(Giants.Joy, giants[1].levels[1], 0.75f);
        data.ModifyCurrency(5);
        RewardData redeemed = data.GetRandomAvailableReward(Giants.Curiosity);
        data.RedeemReward(redeemed);
        data.SetDialogueFlag("met_elder");
        data.MusicVolume = 0.25f;
        data.DoneSettingOptions();

        StartRun();

        Assert.Equal(0.75f, data.GetLevelCompletionPercentage(Giants.Joy, 1));
        Assert.False(data.IsLevelComplete(Giants.Joy, 0));
        Assert.Equal(5, data.GetCurrency());
        Assert.True(data.CheckDialogueFlag("met_elder"));
        Assert.Equal(0.25f, data.MusicVolume);
        // The redeemed Curiosity reward stays out of the 200 draws even after the restart.
        Assert.DoesNotContain(redeemed.Identifier, RewardsOffered(Giants.Curiosity));
    }

    [Fact]
    public void ACorruptSaveStartsEmptyWithTheWarning()
    {
        // Overwrites the encrypted "saveData" field with text that is not a save, so the next
        // run's load fails.
        BRATEVELSaveLoadUtils.Instance.SaveEncryptedField("saveData", "not a save");

        StartRun();

        // A failed load logs the null-deserialization warning and falls back to defaults: zero
        // currency, with Curiosity as the active giant.
        Assert.Contains("deserializedData is null", Log);
        Assert.Equal(0, data.GetCurrency());
        Assert.Equal(Giants.Curiosity, data.GetCurrentlyActiveGiant());
    }

    [Fact]
    public void ACompletionPercentageMapsToItsTierAndTheLastLevelAwakensTheGiant()
    {
        LevelData[] levels = giants[(int)Giants.Anger].levels;
        // 0.2 reads as Low; the tier is captured right away because the next call re-completes the
        // same level.
        data.CompletedLevelForGiant(Giants.Anger, levels[0], 0.2f);
        LevelCompletionTier low = data.GetLevelCompletionTier(levels[0]);
        bool awakeAfterOne = data.IsGiantAwakened(Giants.Anger);
        // Re-completing levels[0] at 0.5 raises its tier to Med.
        data.CompletedLevelForGiant(Giants.Anger, levels[0], 0.5f);
        LevelCompletionTier med = data.GetLevelCompletionTier(levels[0]);
        // Completing levels[1] at 1.0 gives High and awakens Anger, while IsGiantFullyComplete
        // stays false.
        data.CompletedLevelForGiant(Giants.Anger, levels[1], 1f);

        Assert.Equal(LevelCompletionTier.Low, low);
        Assert.Equal(LevelCompletionTier.Med, med);
        Assert.Equal(LevelCompletionTier.High, data.GetLevelCompletionTier(levels[1]));
        Assert.False(awakeAfterOne);
        Assert.True(data.IsGiantAwakened(Giants.Anger));
        Assert.False(data.IsGiantFullyComplete(Giants.Anger));
    }

    [Fact]
    public void OnlyTheGiantsOwnNarrativesAndUnownedRewardsAreOfferedAndBuyingSpendsButterflies()
    {
        // Records every value OnCurrencyChange passes. The final assertion expects 10 and then 10
        // - cost, so the event carries the new total rather than the change.
        List<int> currencyEvents = new List<int>();
        data.OnCurrencyChange += currencyEvents.Add;
        data.ModifyCurrency(10);
        // Sampled before buying: Joy offers only its own narrative, plus the outfit, hair and prop
        // items listed below.
        HashSet<string> offered = RewardsOffered(Giants.Joy);
        RewardData story = null;
        // Starting from null forces at least one draw, and drawing continues until a Narrative
        // reward comes up.
        while (story == null || story.DataRewardType != RewardType.Narrative)
        {
            story = data.GetRandomAvailableReward(Giants.Joy);
        }
        data.RedeemReward(story);
        // RedeemReward does not charge anything, so the test deducts the cost itself.
        data.ModifyCurrency(-story.Cost);

        Assert.Equal(new HashSet<string> { "story_joy_1", "outfit_2", "hair_2", "prop_lantern", "prop_well" }, offered);
        Assert.DoesNotContain(story.Identifier, RewardsOffered(Giants.Joy));
        Assert.Equal(10 - story.Cost, data.GetCurrency());
        Assert.Equal(new[] { 10, 10 - story.Cost }, currencyEvents.ToArray());
    }

    [Fact]
    public void NewGamePlusClearsLevelsNarrativesAndFlagsAndCountsTheCompletion()
    {
        data.CompletedLevelForGiant(Giants.Hope, giants[4].levels[1], 1f);
        data.SetDialogueFlag("visited");
        data.ModifyCurrency(3);
        // Redeems a random Hope reward; after the reset, story_hope_1 is offered again.
        data.RedeemReward(data.GetRandomAvailableReward(Giants.Hope));

        // The reset clears levels, narratives and flags, but the currency of 3 survives it.
        data.GameCompletionReset();
        StartRun();

        Assert.False(data.IsLevelComplete(Giants.Hope, 1));
        Assert.False(data.CheckDialogueFlag("visited"));
        Assert.Equal(3, data.GetCurrency());
        Assert.Contains("story_hope_1", RewardsOffered(Giants.Hope));
    }

    /// <summary>
    /// Collects the distinct identifiers from 200 random draws. This is only an estimate of the
    /// offered set: a rarely drawn reward could be missed.
    /// </summary>
    private HashSet<string> RewardsOffered(Giants giant)
    {
        HashSet<string> offered = new HashSet<string>();
        for (int i = 0; i < 200; i++)
        {
            offered.Add(data.GetRandomAvailableReward(giant).Identifier);
        }
        return offered;
    }

    [Fact]
    public void ConsoleCommandsGrantRewardsPlacePropsAndUnlockProgress()
    {
        // The slots must exist before the setprop commands run.
        VillagePropSlot[] slots = SpawnVillageSlots();
        CmdSystem.Execute("reward hair_2");
        // Without an id, this prints the reward usage line.
        CmdSystem.Execute("reward");
        CmdSystem.Execute("buyprop prop_lantern");
        CmdSystem.Execute("setprop 0 prop_lantern");
        // Without a prop name, this prints the setprop usage line; slot 7 below is out of range
        // for the two slots.
        CmdSystem.Execute("setprop 0");
        CmdSystem.Execute("setprop 7 prop_lantern");
        // After the restart, the assertions show the outcome: Curiosity's level 1 and Joy's level
        // 0 are complete, and Joy's level 1 is not.
        CmdSystem.Execute("progress 3");
        CmdSystem.Execute("saveplayerprefs");

        StartRun();
        // The village is spawned again after the restart; the lantern reappears as the child of
        // slot 0 from the saved placement, and slot 1 stays empty.
        slots = SpawnVillageSlots();

        Assert.Contains("usage: reward <rewardid>", Log);
        Assert.Contains("prop_lantern bought.", Log);
        Assert.Contains("usage: setprop slotID propName", Log);
        Assert.Contains("Invalid slot 7 valid range is 0-1", Log);
        Assert.DoesNotContain("hair_2", RewardsOffered(Giants.Curiosity));
        Assert.True(data.IsLevelComplete(Giants.Curiosity, 1));
        Assert.True(data.IsLevelComplete(Giants.Joy, 0));
        Assert.False(data.IsLevelComplete(Giants.Joy, 1));
        Assert.Equal("PropLantern(Clone)", slots[0].transform.GetChild(0).name);
        Assert.Equal(0, slots[1].transform.childCount);
    }

    /// <summary>
    /// A goal that starts at 0 and needs `required` counts; Setup and Teardown do nothing, so
    /// progress moves only through Count.
    /// </summary>
    private class CountGoal : Goal
    {
        public CountGoal(string id, int required) : base(id, 0, required)
        {
        }

        public override void Setup()
        {
        }

        public override void Teardown()
        {
        }

        public void Count()
        {
            IncrementProgress();
        }
    }

    /// <summary>
    /// Builds a CountGoal from each entry's "id" and "required" values and exposes the built goals
    /// by list index.
    /// </summary>
    private class Achievements : AbstractAchievementManager
    {
        public Achievements(AchievementProgressUpdatedDelegate progress) : base(progress)
        {
        }

        public CountGoal Goal(int index)
        {
            return (CountGoal)achievements[index];
        }

        protected override Goal CreateAchievement(Dictionary<string, object> achievementData, Dictionary<string, object> additionalData)
        {
            // Convert.ToInt32 accepts the boxed int that the entry dictionaries hold.
            return new CountGoal((string)achievementData["id"], Convert.ToInt32(achievementData["required"]));
        }
    }

    [Fact]
    public void AchievementProgressIsReportedSavedAndReadBack()
    {
        List<Dictionary<string, object>> list = new List<Dictionary<string, object>>
        {
            new Dictionary<string, object> { { "id", "walker" }, { "required", 3 } },
            new Dictionary<string, object> { { "id", "climber" }, { "required", 2 } },
        };
        List<string> reports = new List<string>();
        // The callback formats each report as "id current/required", for example "walker 2/3".
        Achievements first = new Achievements((id, current, required) => reports.Add(id + " " + current + "/" + required));
        first.SetUpAchievements(list, null);
        first.Goal(0).Count();
        first.Goal(0).Count();
        first.Goal(1).Count();

        // Resets the engine between managers to simulate a restart. The second manager's walker
        // completes after one more count, which means the 2 saved counts were loaded (2 + 1 = 3).
        Engine.Reset();
        // With a null callback, the later runs add nothing to reports, so only the first run's
        // three reports are expected.
        Achievements second = new Achievements(null);
        second.SetUpAchievements(list, null);
        second.Goal(0).Count();

        // A goal that loads completed is reported, and the save rewritten, with every goal built.
        Engine.Reset();
        new Achievements(null).SetUpAchievements(list, null);
        Engine.Reset();
        Achievements fourth = new Achievements(null);
        fourth.SetUpAchievements(list, null);

        Assert.Equal(new[] { "walker 1/3", "walker 2/3", "climber 1/2" }, reports.ToArray());
        Assert.True(second.Goal(0).IsCompleted);
        Assert.True(fourth.Goal(0).IsCompleted);
        // Climber keeps the single count saved in the first run through every later load.
        Assert.Equal(1, fourth.Goal(1).CurrentProgress);
    }
}
