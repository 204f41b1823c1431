/*
 * Builds small levels, wires puzzle pieces to each other in PlayAlone's setup callback, then walks
 * and taps the player through them. Tests check tile occupancy (an open tile reads IsOccupied
 * false), power state, the player's tile and the log. Pieces needed after setup are caught in
 * locals assigned inside the callback. MountainSpriteTests also grants rewards through console
 * commands, resets the engine, and answers the confirmation, input and simple popups that sprite
 * and revealer tiles open.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class PuzzleTests : PuzzleTest
{
    /// <summary>
    /// True once any completion line has been logged, so it cannot turn false again later in a
    /// test.
    /// </summary>
    private bool Completed
    {
        get { return Log.Contains("Completed level"); }
    }

    [Fact]
    public void ALeverPulledFromItsTilePowersTheEndTileMidwayThroughThePull()
    {
        LeverSwitch lever = null;
        PlayAlone("Lever", new[] { "S.E" }, null, level =>
        {
            EndTileObject end = Tile(2, 0).GetComponentInChildren<EndTileObject>();
            // The end tile starts unpowered, so the first walk onto it must not complete the
            // level.
            Engine.SetField(end, "powerState", PowerState.Off);
            lever = Lever(Tile(0, 0), MoveDirection.South, end);
        });
        Walk(Tile(2, 0));
        bool endedUnpowered = Completed;
        Walk(Tile(0, 0));

        // The player starts this tap on the start tile, where the lever is.
        Tap(lever.transform);
        // Right after the tap the player has lost control and the lever is not yet powered.
        bool lockedDuringPull = !Player.hasControl && !lever.IsPowered;
        Engine.Run(0.2f);
        // 0.2 s into the pull the lever already powers, while the player is still locked.
        bool poweredMidway = lever.IsPowered && !Player.hasControl;
        Engine.Run(0.5f);
        Walk(Tile(1, 0));
        Walk(Tile(2, 0));
        Engine.Run(2f);

        Assert.False(endedUnpowered);
        Assert.True(lockedDuringPull);
        Assert.True(poweredMidway);
        // The player must end standing still on the end tile, not moving.
        Assert.Equal(MoveDirection.None, Player.GetComponent<MoveableObject>().CurrentDirection);
        Assert.True(Completed);
    }

    [Fact]
    public void AndOrGroupsTheInverterAndTheSequentialGroupCombinePower()
    {
        UnlockableTileRoot both = null, either = null, inverted = null, second = null;
        // The and-group powers both, the or-group powers either and the sequence, and the inverter
        // powers inverted while switch a is off.
        PlayAlone("Power", new[] { "S.AB..", "....CD" }, null, level =>
        {
            both = Appearing(Tile(4, 1));
            either = Appearing(Tile(5, 1));
            inverted = Appearing(Tile(4, 0));
            UnlockableTileRoot first = Appearing(Tile(5, 0));
            second = Appearing(Tile(3, 0));
            PowerableGroup sequence = On<PowerableGroup>(Tile(3, 1), "Sequence");
            // second is the sequence's second member with a 1 s delay, so it is still hidden right
            // after A and open 1.5 s later.
            Engine.SetField(sequence, "unlockables", new AbstractPowerable[] { first, second });
            Engine.SetField(sequence, "sequentialOperationDelay", 1f);
            SwitchTileObject a = Switch(Tile(2, 1));
            SwitchTileObject b = Switch(Tile(3, 1));
            GroupedPowerSource and = On<GroupedPowerSource>(Tile(0, 0), "And");
            Engine.SetField(and, "componentPowerSources", new AbstractPowerSource[] { a, b });
            Engine.SetField(and, "powerableObjects", new List<AbstractPowerable> { both });
            GroupedPowerSource or = On<GroupedPowerSource>(Tile(0, 0), "Or");
            Engine.SetField(or, "sourceBehaviour", GroupedPowerSource.PowerSourceBehaviour.Or);
            Engine.SetField(or, "componentPowerSources", new AbstractPowerSource[] { a, b });
            Engine.SetField(or, "powerableObjects", new List<AbstractPowerable> { either, sequence });
            PowerableInverter inverter = On<PowerableInverter>(Tile(1, 0), "Inverter");
            Engine.SetField(inverter, "sourceToInvert", a);
            Engine.SetField(inverter, "powerableObjects", new List<AbstractPowerable> { inverted });
        });
        // With a off at the start, the inverter powers inverted, so its tile opens before any
        // switch is pressed.
        bool invertedOpenAtStart = !Tile(4, 0).IsOccupied;

        Walk(Tile(2, 1));
        // After A alone, the or-group opens either, the and-group keeps both hidden, and the
        // inverter hides inverted.
        bool eitherAfterA = !Tile(5, 1).IsOccupied, bothAfterA = !Tile(4, 1).IsOccupied, invertedAfterA = !Tile(4, 0).IsOccupied;
        bool secondBeforeDelay = !Tile(3, 0).IsOccupied;
        Engine.Run(1.5f);
        // Pressing B as well powers the and-group, so both opens by the final asserts.
        Walk(Tile(3, 1));

        Assert.True(invertedOpenAtStart);
        Assert.True(eitherAfterA);
        Assert.False(bothAfterA);
        Assert.False(invertedAfterA);
        Assert.False(secondBeforeDelay);
        Assert.False(Tile(3, 0).IsOccupied);
        Assert.False(Tile(4, 1).IsOccupied);
    }

    [Fact]
    public void AnOrderedSwitchGroupResetsOnAWrongSwitchAndOpensItsBlockersWhenDone()
    {
        SwitchGroup group = null;
        // The top row has gaps at x=1 and x=3, so each walk between switches runs along the bottom
        // row and presses only its target.
        PlayAlone("Switches", new[] { ". . .", "S....." }, null, level =>
        {
            SwitchTileObject one = Switch(Tile(0, 1));
            SwitchTileObject two = Switch(Tile(2, 1));
            SwitchTileObject three = Switch(Tile(4, 1));
            SpikeTileObject blocker = Spikes(Tile(5, 0), PowerState.On);
            group = On<SwitchGroup>(Tile(0, 0), "Group");
            // The required order is x=0, x=4, x=2; stepping on x=2 first breaks the order.
            Engine.SetField(group, "switchesInGroup", new List<SwitchTileObject> { one, three, two });
            Engine.SetField(group, "unlockables", new List<AbstractPowerable> { blocker });
            Engine.SetField(group, "isOrdered", true);
            // The 3 s timer closes the blocker and unpowers the switches again, which the 4 s run
            // checks.
            Engine.SetField(group, "timer", 3f);
        });
        Walk(Tile(2, 1));
        bool twoOnAfterWrongOrder = Tile(2, 1).GetComponentInChildren<SwitchTileObject>().IsPowered;
        Walk(Tile(0, 1));
        Walk(Tile(4, 1));
        Walk(Tile(2, 1));
        bool openWhenDone = !Tile(5, 0).IsOccupied;
        Engine.Run(4f);
        bool closedAfterTimer = Tile(5, 0).IsOccupied;
        bool oneOffAfterTimer = !Tile(0, 1).GetComponentInChildren<SwitchTileObject>().IsPowered;
        // After the timer the same order opens the blocker again.
        Walk(Tile(0, 1));
        Walk(Tile(4, 1));
        Walk(Tile(2, 1));

        Assert.False(twoOnAfterWrongOrder);
        Assert.True(openWhenDone);
        Assert.True(closedAfterTimer);
        Assert.True(oneOffAfterTimer);
        Assert.False(Tile(5, 0).IsOccupied);
    }

    [Fact]
    public void AnUnorderedSwitchGroupOpensItsBlockersOnceEverySwitchIsOn()
    {
        PlayAlone("AnyOrder", new[] { ". .", "S..." }, null, level =>
        {
            SwitchGroup group = On<SwitchGroup>(Tile(0, 0), "Group");
            Engine.SetField(group, "switchesInGroup", new List<SwitchTileObject> { Switch(Tile(0, 1)), Switch(Tile(2, 1)) });
            // isOrdered is left unset, and pressing x=2 before x=0 still opens the spikes.
            Engine.SetField(group, "unlockables", new List<AbstractPowerable> { Spikes(Tile(3, 0), PowerState.On) });
        });

        Walk(Tile(2, 1));
        bool openAfterOne = !Tile(3, 0).IsOccupied;
        Walk(Tile(0, 1));

        Assert.False(openAfterOne);
        Assert.False(Tile(3, 0).IsOccupied);
    }

    [Fact]
    public void ABlockIsPushedAndPulledAlongItsAxisAndHillsStopIt()
    {
        PlayAlone("Push", new[] { "S...H" }, null, level => Spawner(Tile(2, 0), Block(), MoveDirection.None));
        Walk(Tile(1, 0));
        PushableTileObject block = Object.FindObjectOfType<PushableTileObject>();

        // After the tap the block moves with the player along the row: ahead to x=3, held at x=3
        // on the walk toward the hill at x=4, dragged to x=2 on the walk home.
        Tap(block.transform);
        Walk(Tile(3, 0));
        TileRoot pushed = block.CurrentTile;
        Walk(Tile(4, 0));
        TileRoot againstHill = block.CurrentTile;
        Walk(Tile(0, 0));
        TileRoot pulled = block.CurrentTile;
        // More walks home and a second tap end with the block on x=1, placed exactly at that
        // tile's position, beside the player on x=0.
        Walk(Tile(0, 0));
        Walk(Tile(0, 0));
        Tap(block.transform);
        Walk(Tile(0, 0));

        Assert.Equal(Tile(3, 0), pushed);
        Assert.Equal(Tile(3, 0), againstHill);
        Assert.Equal(Tile(2, 0), pulled);
        Assert.Equal(Tile(1, 0).transform.position.x, block.transform.position.x);
        Assert.Equal(Tile(0, 0), PlayerTile);
        Assert.Equal(Tile(1, 0), block.CurrentTile);
    }

    [Fact]
    public void ABlockPushedIntoAHoleFillsItAndOneOntoSpikesBreaksThem()
    {
        PlayAlone("Hole", new[] { ".....", "S..O.", "...^." }, null, level =>
        {
            Spawner(Tile(2, 1), Block(), MoveDirection.None);
            Hole(Tile(3, 1));
            Spawner(Tile(2, 0), Block(), MoveDirection.None);
            Spikes(Tile(3, 0), PowerState.On);
        });
        Walk(Tile(1, 1));
        PushableTileObject[] blocks = Object.FindObjectsOfType<PushableTileObject>();
        // FindObjectsOfType gives no fixed order, so the two blocks are told apart by their
        // starting tiles.
        PushableTileObject holeBlock = blocks[0].CurrentTile == Tile(2, 1) ? blocks[0] : blocks[1];
        PushableTileObject spikeBlock = holeBlock == blocks[0] ? blocks[1] : blocks[0];

        Tap(holeBlock.transform);
        Walk(Tile(3, 1));
        // The 1 s wait covers the block's 0.2 s fall into the hole before the player walks over
        // it.
        Engine.Run(1f);
        Walk(Tile(4, 1));
        TileRoot walkedOverHole = PlayerTile;
        Walk(Tile(1, 0));
        Tap(spikeBlock.transform);
        // The block pushed onto the raised spikes stays on x=3 and breaks them.
        Walk(Tile(3, 0));

        Assert.True(Tile(3, 1).GetComponentInChildren<HoleTileObject>().IsFull);
        Assert.Equal(Tile(4, 1), walkedOverHole);
        Assert.Equal(Tile(3, 0), spikeBlock.CurrentTile);
        Assert.True(Engine.GetField<bool>(Tile(3, 0).GetComponentInChildren<SpikeTileObject>(), "isBroken"));
    }

    [Fact]
    public void SpikesRisingUnderThePlayerOverwhelmHimIntoGameOver()
    {
        PlayAlone("Spikes", new[] { "S^." }, null, level =>
        {
            SpikeTileObject spikes = Spikes(Tile(1, 0), PowerState.Off);
            // The switch sits on the spikes' own tile, so stepping on it raises the spikes under
            // the player.
            Switch(Tile(1, 0), spikes);
        });

        Walk(Tile(1, 0));
        Engine.Run(1f);

        Assert.True(Find<Transform>(Level.GetComponentInChildren<LevelHUD>(), "GameOver").gameObject.activeSelf);
        Assert.False(Player.shouldAcceptUserInput);
    }

    [Fact]
    public void AWarpPadMovesThePlayerToItsTargetWithoutBouncingBack()
    {
        // Columns 2 and 3 are empty, so Tile(4, 0) can be reached only through the warp.
        PlayAlone("Warp", new[] { "S.  ..", "..  .." }, null, level =>
        {
            WarpTileObject from = Warp(Tile(1, 0));
            WarpTileObject to = Warp(Tile(4, 0));
            // The pads target each other, and arriving on to must not send the player back to
            // from.
            from.targetWarpTile = to;
            to.targetWarpTile = from;
        });

        Walk(Tile(1, 0));
        Engine.Run(2f);
        TileRoot arrived = PlayerTile;
        // The player can walk on from the target pad and stays active.
        Walk(Tile(5, 1));

        Assert.Equal(Tile(4, 0), arrived);
        Assert.Equal(Tile(5, 1), PlayerTile);
        Assert.True(Player.gameObject.activeSelf);
    }

    [Fact]
    public void ThePlayerStumblesBeforeAHoleWithInputLockedUntilTheClipEnds()
    {
        PlayAlone("Stumble", new[] { "S.O." }, null, level => Hole(Tile(2, 0)));

        // The hole at x=2 stops the walk toward x=3 on x=1.
        TapTile(Tile(3, 0));
        Engine.RunUntil(() => !Player.GetComponent<MoveableObject>().IsMoving, 5f);
        Engine.Run(0.1f);
        // Just after the player stops, the stumble clip still holds input; one second later input
        // is back.
        bool lockedAfterStumble = !Player.shouldAcceptUserInput;
        Engine.Run(1f);

        Assert.Equal(Tile(1, 0), PlayerTile);
        Assert.True(lockedAfterStumble);
        Assert.True(Player.shouldAcceptUserInput);
    }

    [Fact]
    public void AnExplodingWallOpensWhenPoweredAndIsRebuiltOnReset()
    {
        PlayAlone("Explode", new[] { "B...", "S.X." }, null, level =>
            Switch(Tile(0, 1), Tile(2, 0).GetComponentInChildren<ExplodingWallTileObject>()));
        bool blockedAtStart = Tile(2, 0).IsOccupied;

        Walk(Tile(0, 1));
        Engine.Run(1f);
        Walk(Tile(3, 0));
        TileRoot through = PlayerTile;
        CmdSystem.Execute("reset");
        // Reset and Continue rebuild the wall and return the player to Tile(0, 0).
        Level.GetComponentInChildren<LevelHUD>().ContinueButtonPressed();
        Engine.Run(3f);

        Assert.True(blockedAtStart);
        Assert.Equal(Tile(3, 0), through);
        Assert.Equal(Tile(0, 0), PlayerTile);
        Assert.True(Tile(2, 0).IsOccupied);
    }

    [Fact]
    public void ABreakableWallTappedFromTheTileItsGlyphFacesIsBrokenAndWalkedInto()
    {
        PlayAlone("Break", new[] { "S.." }, null, level => Spawner(Tile(2, 0), BreakableWall(), MoveDirection.West));
        BreakableWall wall = Object.FindObjectOfType<BreakableWall>();
        // Tapped from x=0, the wall is not broken; the tap must come from x=1.
        Tap(wall.transform);
        Engine.Run(1f);
        // Uses Unity's equality for destroyed objects, so wall == null turns true once the wall is
        // destroyed.
        bool brokenFromAfar = wall == null;

        Walk(Tile(1, 0));
        Tap(wall.transform);
        Engine.Run(3f);

        Assert.False(brokenFromAfar);
        Assert.Equal(Tile(2, 0), PlayerTile);
        Assert.True(wall == null);
        Assert.True(Player.shouldAcceptUserInput);
    }

    [Fact]
    public void AppearingTilesAndMovingWallsTogglePassability()
    {
        PlayAlone("Toggle", new[] { "S.AW" }, null, level =>
        {
            // The appearing tile holds x=2 while hidden; the switch at x=1 shows it and opens the
            // way.
            Switch(Tile(1, 0), Appearing(Tile(2, 0)));
            MovingWallsGroup walls = On<MovingWallsGroup>(Tile(0, 0), "Walls");
            Engine.SetField(walls, "walls", new List<WallTileObject> { Tile(3, 0).GetComponentInChildren<WallTileObject>() });
            Engine.SetField(walls, "toggleDelay", 2f);
            // isMoving starts the 2 s toggle at once, so the wall at x=3 is up at the start and
            // down by the time the walk arrives.
            walls.isMoving = true;
        });
        bool hiddenAtStart = Tile(2, 0).IsOccupied;
        bool wallUpAtStart = Tile(3, 0).IsOccupied;

        Walk(Tile(1, 0));
        Engine.Run(1.5f);
        Walk(Tile(3, 0));

        Assert.True(hiddenAtStart);
        Assert.True(wallUpAtStart);
        Assert.Equal(Tile(3, 0), PlayerTile);
    }

    [Fact]
    public void EventAndAnimationTriggerTilesFireOnEntryAndResetWithTheLevel()
    {
        List<string> fired = new List<string>();
        MecanimController animated = null;
        PlayAlone("Events", new[] { "S.." }, null, level =>
        {
            EventTileObject events = On<EventTileObject>(Tile(1, 0), "Event");
            EventDelegate.Add(events.onEnter, () => fired.Add("enter"));
            EventDelegate.Add(events.onLeave, () => fired.Add("leave"));
            AnimationTriggerTileObject trigger = On<AnimationTriggerTileObject>(Tile(2, 0), "Trigger");
            animated = Art.Mecanim(Art.Child(level.gameObject, "Door"), Clips("Open", "Opened", "Reset", "Closed"));
            Engine.SetField(trigger, "animationObjects", new MecanimController[] { animated });
            Engine.SetField(trigger, "triggerParam", "Open");
        });
        // animated is set only inside the setup callback, so its events can be hooked only after
        // PlayAlone returns.
        animated.AddEvent("Opened", () => fired.Add("opened"));
        animated.AddEvent("Closed", () => fired.Add("closed"));

        Walk(Tile(2, 0));
        CmdSystem.Execute("reset");
        Level.GetComponentInChildren<LevelHUD>().ContinueButtonPressed();
        Engine.Run(3f);
        Walk(Tile(2, 0));

        // Each walk to x=2 enters and leaves the event tile, then opens the door; reset closes it
        // between the two walks.
        Assert.Equal(new[] { "enter", "leave", "opened", "closed", "enter", "leave", "opened" }, fired.ToArray());
    }

    [Fact]
    public void ADecorationTakesAPrefabOfItsSizeFromItsTileSet()
    {
        PlayAlone("Decor", new[] { "S.." }, null, level =>
        {
            DecorationAtlas atlas = ScriptableObject.CreateInstance<DecorationAtlas>();
            // The only prefab the atlas holds is Flower, so the decoration's first child is its
            // clone.
            Engine.SetField(atlas, "smallDecorationPrefabs", new GameObject[] { Engine.BuildPrefab(() => new GameObject("Flower")) });
            Engine.SetField(atlas, "mediumDecorationPrefabs", new GameObject[0]);
            TileSet tileSet = ScriptableObject.CreateInstance<TileSet>();
            Engine.SetField(tileSet, "decorations", atlas);
            DecorationObject decoration = On<DecorationObject>(Tile(2, 0), "Decoration");
            Engine.SetField(decoration, "tileSet", tileSet);
            Engine.SetField(decoration, "shouldRandomize", true);
        });

        Assert.Equal("Flower(Clone)", Tile(2, 0).GetComponentInChildren<DecorationObject>().transform.GetChild(0).name);
    }
}

public class MountainSpriteTests : PuzzleTest
{
    /// <summary>
    /// Waits 1.5 s for popups to open and returns one of them, or null if none is open.
    /// </summary>
    private Popup ShownPopup()
    {
        Engine.Run(1.5f);
        foreach (Popup popup in Object.FindObjectsOfType<Popup>())
        {
            return popup;
        }
        return null;
    }

    /// <summary>
    /// Grants each listed reward except the one named, saves prefs and resets the engine, so the
    /// next level starts with them owned and the excepted reward still unowned.
    /// </summary>
    private void OwnAllBut(string reward)
    {
        foreach (string owned in new[] { "story_curiosity_1", "story_joy_1", "story_hope_1", "outfit_2", "hair_2", "prop_lantern", "prop_well" })
        {
            if (owned != reward)
            {
                CmdSystem.Execute("reward " + owned);
            }
        }
        CmdSystem.Execute("saveplayerprefs");
        Engine.Reset();
    }

    [Fact]
    public void TooFewButterfliesForTheOfferedRewardSaysSo()
    {
        PlayAlone("Setup", new[] { "S" });
        OwnAllBut("outfit_2");
        // The player has no butterflies here, so confirming the sprite's offer can only bring the
        // refusal.
        PlayAlone("Poor", new[] { "SD" });

        Walk(Tile(1, 0));
        Popup offer = ShownPopup();
        string question = Find<UnityEngine.UI.Text>(offer, "Text").text;
        ((ConfirmationPopup)offer).OnConfirmClicked();
        Popup answer = ShownPopup();

        Assert.StartsWith("Hey! Give me", question);
        Assert.Equal("You do not have enough butterflies!", Find<UnityEngine.UI.Text>(answer, "Text").text);
        // The sprite tile offers outfit_2, the one reward left unowned.
        Assert.Contains("outfit_2", Engine.GetField<RewardData>(Tile(1, 0).GetComponentInChildren<DialogueTileObject>(), "rewardReference").Identifier);
    }

    [Fact]
    public void ARewardCostingATweetIsPaidThroughTwitter()
    {
        PlayAlone("Setup", new[] { "S" });
        OwnAllBut("story_curiosity_1");
        PlayAlone("NoTwitter", new[] { "SD" });
        Walk(Tile(1, 0));
        // With no Twitter login, the sprite only hums.
        string withoutTwitter = Find<UnityEngine.UI.Text>(ShownPopup(), "Text").text;
        Engine.Reset();
        string posted = null;
        // Catches the text of each finished Twitter request; the test expects the typed answer
        // with #projgiants added.
        System.Action<object> capture = data => posted = ((System.Collections.Generic.Dictionary<string, object>)data)["text"] as string;
        Prime31.TwitterManager.requestDidFinishEvent += capture;
        Prime31.TwitterCombo.showLoginDialog();
        PlayAlone("Tweet", new[] { "SD" });
        // The dialogue manager is bound and set up again after the engine reset, before the sprite
        // is reached.
        Bind(Services.DialogueManager()).Initialize();

        Walk(Tile(1, 0));
        ConfirmationPopup offer = (ConfirmationPopup)ShownPopup();
        string question = Find<UnityEngine.UI.Text>(offer, "Text").text;
        offer.OnConfirmClicked();
        InputPopup input = (InputPopup)ShownPopup();
        Find<UnityEngine.UI.InputField>(input, "Input").text = "I wondered why the sky glows";
        input.OnConfirmPressed();
        Engine.Run(0.5f);
        FinishNarration();
        // Removing the handler and logging out keeps the capture and the login from outliving this
        // test.
        Prime31.TwitterManager.requestDidFinishEvent -= capture;
        Prime31.TwitterCombo.logout();

        Assert.Equal("The mountain sprite hums.", withoutTwitter);
        Assert.Equal("Tell me about the last time you felt curious?", question);
        Assert.Equal("I wondered why the sky glows #projgiants", posted);
        // Paying by tweet grants story_curiosity_1, so no Curiosity reward is left to offer.
        Assert.Null(Data.GetRandomAvailableReward(Giants.Curiosity));
        Assert.True(Player.hasControl && Level.shouldAcceptUserInput);
    }

    [Fact]
    public void ThePathRevealerOpensItsPathForItsCostAndRefusesWithoutIt()
    {
        PlayAlone("Reveal", new[] { "S..^." }, null, level =>
        {
            PathRevealerTileObject revealer = On<PathRevealerTileObject>(Tile(2, 0), "Revealer");
            Engine.SetField(revealer, "pathBlocker", Spikes(Tile(3, 0), PowerState.On));
        });
        Walk(Tile(2, 0));
        ((ConfirmationPopup)ShownPopup()).OnConfirmClicked();
        Popup refused = ShownPopup();
        string refusal = Find<UnityEngine.UI.Text>(refused, "Text").text;
        ((SimplePopup)refused).Dismiss();
        // Walking off the revealer lets the next walk onto it open the offer again.
        Walk(Tile(0, 0));
        // The balance is 1 after 3 were added, which fixes what the second reveal charged.
        Data.ModifyCurrency(3);

        Walk(Tile(2, 0));
        ((ConfirmationPopup)ShownPopup()).OnConfirmClicked();
        Engine.Run(1.5f);
        // The reveal cleared the spikes at x=3, so the walk goes on to x=4.
        Walk(Tile(4, 0));

        Assert.Equal("Seems like you do not have enough butterflies.", refusal);
        Assert.Equal(1, Data.GetCurrency());
        Assert.Equal(Tile(4, 0), PlayerTile);
    }
}
