/*
 * Drives conversations through GiantsDialogueManager in its full-screen and narrator contexts by
 * pressing continue and option buttons and reading the displayed text. Play starts a conversation
 * from DialogueData and hooks its controller: it replaces "PLAYER" with "Ada", and it appends
 * "over" and "closed" to a shared list, so tests can check both that the conversation ended and
 * the order in which it closed. The tests also cover recording a dialogue flag at the end of a
 * conversation and a conversation file that can't be found.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class DialogueTests : GameTest
{
    private readonly GiantsDialogueManager manager;
    /// <summary>
    /// Event names in the order they fired, shared across every conversation a test plays.
    /// </summary>
    private readonly List<string> events = new List<string>();

    public DialogueTests()
    {
        manager = Bind(Services.DialogueManager());
        manager.Initialize();
    }

    /// <summary>
    /// The setup callback runs on the conversation's controller and registers the replacement and
    /// the event hooks before the conversation is shown.
    /// </summary>
    private void Play(string file, string node, GiantsDialogueManager.DialogueContexts context, string flag = null)
    {
        new DialogueData(file, node, flag).SetupDialogue(context, controller =>
        {
            controller.AddReplacement("PLAYER", "Ada");
            controller.DialogueOver += () => events.Add("over");
            controller.OnContextClose += () => events.Add("closed");
        }, true);
    }

    [Fact]
    public void AFullScreenConversationFollowsContinueAndItsOptionToTheEnd()
    {
        Play("Village", "Start", GiantsDialogueManager.DialogueContexts.FullScreenDialogueCanvas);
        NarrationAnimationController panel = manager.GetComponentInChildren<NarrationAnimationController>(true);
        Text line = Find<Text>(panel, "Line");
        string first = line.text;

        panel.ContinuePressed();
        string second = line.text;
        panel.ContinuePressed();
        // While an option is awaited, Continue leaves the line as it is.
        string waitingOnOption = line.text;
        panel.OptionPressed(0);
        // The option's node shows "Ada" in place of PLAYER, which confirms the replacement.
        string optionNode = line.text;
        panel.ContinuePressed();
        // Half a second lets the panel's close finish: "over" fires, then "closed", and the panel
        // ends up hidden.
        Engine.Run(0.5f);
        string[] afterFirst = events.ToArray();
        bool panelShownAfterFirst = panel.gameObject.activeSelf;
        // The context is reused, and a press in the next conversation is one step.
        Play("Curiosity", "Level0_Low", GiantsDialogueManager.DialogueContexts.FullScreenDialogueCanvas);
        panel.ContinuePressed();

        Assert.Equal("Welcome to the village.", first);
        Assert.Equal("Will you wake the giants?", second);
        Assert.Equal(second, waitingOnOption);
        Assert.Equal("Then go to Curiosity first, Ada.", optionNode);
        Assert.Equal(new[] { "over", "closed" }, afterFirst);
        Assert.False(panelShownAfterFirst);
        Assert.Equal("Curiosity dreams on, level 1 behind you.", line.text);
        // The second conversation hasn't ended, so its hooks have added nothing yet.
        Assert.Equal(afterFirst, events.ToArray());
    }

    [Fact]
    public void TheNarratorRefillsItsLineSlotsAndClosesThroughItsDeactivateClip()
    {
        Play("Epilogue", "Epilogue", GiantsDialogueManager.DialogueContexts.NarratorDialogueCanvas);
        GiantsNarrationDialogueContext narrator = manager.GetComponentInChildren<GiantsNarrationDialogueContext>(true);
        // After two presses and a short run, a third press refills the line slots: Line1 gets the
        // next text and Line2 is hidden.
        narrator.HandleContinueButtonPressed();
        narrator.HandleContinueButtonPressed();
        Engine.Run(0.2f);
        narrator.HandleContinueButtonPressed();
        Engine.Run(1f);
        string refilled = Find<Text>(Find<NarrativeLine>(narrator, "Line1"), "Text").text;
        bool secondSlotShown = Find<NarrativeLine>(narrator, "Line2").gameObject.activeSelf;

        narrator.HandleContinueButtonPressed();
        Engine.Run(0.3f);
        // 0.3 s after the last press, "closed" hasn't fired; it arrives only once the deactivate
        // clip has played during the next 2 s.
        bool closedBeforeClip = events.Contains("closed");
        Engine.Run(2f);

        Assert.Equal("The journey begins anew.", refilled);
        Assert.False(secondSlotShown);
        Assert.False(closedBeforeClip);
        Assert.Equal(new[] { "over", "closed" }, events);
        Assert.False(narrator.gameObject.activeSelf);
    }

    [Fact]
    public void AFirstVisitDialogueRecordsItsFlagWhenItEnds()
    {
        // The flag is stored in the DataManager, so one is bound and given a frame before the
        // dialogue plays.
        DataManager data = Bind(Services.DataManager(Services.Giants()));
        Engine.Frame(0.1f);
        Play("Curiosity", "FirstVisit", GiantsDialogueManager.DialogueContexts.FullScreenDialogueCanvas, "visited_curiosity");
        NarrationAnimationController panel = manager.GetComponentInChildren<NarrationAnimationController>(true);
        panel.ContinuePressed();
        // The flag is still unset after the first press; it is recorded only when the dialogue
        // ends.
        bool flaggedBeforeEnd = data.CheckDialogueFlag("visited_curiosity");

        panel.ContinuePressed();

        Assert.False(flaggedBeforeEnd);
        Assert.True(data.CheckDialogueFlag("visited_curiosity"));
    }

    [Fact]
    public void AMissingConversationFileIsLoggedAndGivesNoController()
    {
        // An unknown conversation name returns null and logs that it wasn't found.
        DialogueController controller = manager.StartConversation("Missing", GiantsDialogueManager.DialogueContexts.FullScreenDialogueCanvas);

        Assert.Null(controller);
        Assert.Contains("Conversation: Missing not found", Log);
    }
}
