/*
 * Runs the world map scene, a horizontal strip of locations, some of them giants, that the player
 * drags or swipes through. Every change of map position goes through SetWorldViewForPosition. It
 * clamps the strip to its ends and scales the world between the two locations around the screen
 * centre. It also steps the sky between their colour ramps. A WorldMapState passed into
 * OnViewCreate carries the selected location, giant and pre-level progress across level scenes.
 * OnViewDisplay uses that state to animate progress gained, or to play a giant's awakening reveal.
 * The view lifecycle runs OnViewCreate, then the OnViewDisplay coroutine, then OnViewHide. The
 * new-game-plus sequence replays that same order.
 */
using Prime31;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class WorldMapViewController : SceneMonobehaviour {
    public class WorldMapState {
        /// <summary>
        /// Index into locations selected on a fresh or reset state.
        /// </summary>
        public const int DEFAULT_LOCATION = 2;

        /// <summary>
        /// Reset runs first so every field starts at its default before the debug flag is stored.
        /// </summary>
        public WorldMapState(bool canAccessDebugMenu) {
            Reset();
            CanAccessDebugMenu = canAccessDebugMenu;
        }

        public bool CanAccessDebugMenu { get; private set; }

        public int currentLocation = DEFAULT_LOCATION;
        /// <summary>
        /// -1 means no giant has been played yet. OnViewDisplay skips progress animation for it,
        /// and OnViewCreate's reveal check never matches it.
        /// </summary>
        public int currentGiantIndex = -1;
        public bool currentGiantAwake = false;
        public LevelData lastLevelSelected = null;
        /// <summary>
        /// Completed-level count captured just before a level scene is pushed. OnViewDisplay
        /// compares it with the new count to decide whether to animate progress.
        /// </summary>
        public int priorToLevelProgress = 0;

        public void Reset() {
            currentLocation = DEFAULT_LOCATION;
            currentGiantIndex = -1;
            currentGiantAwake = false;
            lastLevelSelected = null;
            priorToLevelProgress = 0;
        }
    }

    /// <summary>
    /// Up drives the sky level from 0 to 1 with the tween; Down drives it from 1 to 0.
    /// </summary>
    enum SkyTransitionDirection { Up, Down };

    /// <summary>
    /// Number of neighbouring locations kept active on each side of the current one. It is also
    /// written into the world scaler's z scale.
    /// </summary>
    const int LOADED_CONTROLLER_WIDTH = 1;
    /// <summary>
    /// Besides float tolerance, this is the x coordinate treated as the screen centre in the
    /// centring and location-pair checks.
    /// </summary>
    const float FLOAT_EPSILON = 0.01f;
    /// <summary>
    /// Seconds for the sky/world slide used on enter, exit and tweet board transitions.
    /// </summary>
    const float TRANSITION_ANIMATION_DURATION = 2.0f;
    const float AWAKENING_ZOOM_DURATION = 2.0f;

    #region Inspector
    [Header("----- UI -----")]
    [SerializeField] TouchGestureRecognizer recognizer;
    [SerializeField] LocationController[] locations;
    [SerializeField] GiantController[] giants; // to reorder the renders in the scene so they make transition nicely
    [SerializeField] GiantProgress giantProgress;
    [SerializeField] LevelHUD worldHUD;

    /// <summary>
    /// Fraction of the remaining offset closed per second by Update's auto-centring.
    /// </summary>
    [SerializeField] float centerToLocationStrength = 5.0f;
    [Header("----- Position Control -----")]
    [SerializeField] GameObject worldScaler; // world left right controller
    [SerializeField] GameObject worldPositioner;
    [SerializeField] Camera worldCamera;

    /// <summary>
    /// Three times this anchor's y is the off-screen height the world slides to and from.
    /// </summary>
    [SerializeField] Transform screenBottomAnchor;

    [SerializeField] VillagerColourizationController villagerColourization;

    /// <summary>
    /// Collected from children in OnViewCreate. Their emotion is set from the last awakened giant.
    /// </summary>
    VillagerController[] villagers;

    [SerializeField] float overworldMusicVolume = 1f;
    [Header("----- Audio -----")]
    [SerializeField] AudioClip overworldMusic;
    [SerializeField] AudioClip giantAwakenMusic;

    [Header("----- Twitter Interaction -----")]
    [SerializeField] TwitterBoard twitterBoard;
    [SerializeField] EventSystemListener twitterButton;
    #endregion

    private bool shouldAcceptUserInput = true;
    /// <summary>
    /// Resolves the index in state each time, so changing state.currentLocation immediately
    /// retargets centring and tap handling.
    /// </summary>
    private LocationController currentLocation { get { return locations[state.currentLocation]; } }
    private WorldMapState state;
    private bool isDragging = false;
    private bool isSwipe = false;
    /// <summary>
    /// Enables Update's pull toward the current location. It is turned off while enter/exit tweens
    /// own the position.
    /// </summary>
    private bool shouldCenterToGiant = false;
    /// <summary>
    /// Last pair chosen for interpolation. A change of pair triggers new sky ramps.
    /// </summary>
    private LocationController lerpFromLocation;
    private LocationController lerpToLocation;
    /// <summary>
    /// Set in OnViewCreate when the giant just played has changed awake state. OnViewDisplay
    /// consumes it to run the reveal.
    /// </summary>
    private bool shouldTriggerRevealAnimation = false;
    /// <summary>
    /// While true, drag, swipe and tap input are ignored.
    /// </summary>
    private bool isNewGamePlusSequence = false;

    #region MonoBehaviour Methods
    /// <summary>
    /// Moves the world each frame by the current location's x times strength times deltaTime, an
    /// easing that slows as it nears centre. At x = 2, strength 5 and deltaTime 0.02, the step is
    /// 0.2.
    /// </summary>
    void Update() {
        if (!shouldCenterToGiant || isDragging) {
            return;
        }

        Vector3 locationOffset = currentLocation.transform.position;

        // Stops once the location is within FLOAT_EPSILON of centre, so centring does not jitter.
        if (Mathf.Abs(locationOffset.x) < FLOAT_EPSILON) {
            return;
        }

        Vector3 worldPositionerPos = worldPositioner.transform.position;
        float offset = locationOffset.x * centerToLocationStrength * Time.deltaTime;
        worldPositionerPos.x -= offset;

        SetWorldViewForPosition(worldPositionerPos);

        // Recalculate region bounds.
        int nearestLocationIndex = GetNearestLocationIndex();
        // Activation follows the location nearest centre, not state.currentLocation, so neighbours
        // load as the world scrolls past them.
        EnableViewForControllerIndex(nearestLocationIndex);
    }
    #endregion

    #region SceneMonobehaviour Methods
    public override void OnViewCreate(object data) {
        base.OnViewCreate(data);

        // A missing or wrong-typed data object falls back to a fresh state with the debug menu
        // disabled.
        WorldMapState passedState = data as WorldMapState;

        if (passedState == null) {
            passedState = new WorldMapState(false);
        }

        this.state = passedState;

        villagers = GetComponentsInChildren<VillagerController>();

        Giants? lastAwakenedGiant = null;
        if (ServiceLocator.Has<DataManager>()) {
            DataManager dataManager = ServiceLocator.Get<DataManager>();

            // Assumes the giants array is ordered like the Giants enum, since the loop index is
            // cast to it.
            for (int giantIndex = 0; giantIndex < giants.Length; ++giantIndex) {
                bool giantIsAwakened = dataManager.IsGiantAwakened((Giants)giantIndex);

                // Only the giant the player just left a level for can trigger the reveal. It stays
                // dormant here so the reveal can wake it on screen.
                if (giantIndex == state.currentGiantIndex && giantIsAwakened != state.currentGiantAwake) {
                    // flag that the giant should be awakened, the animation will be played after OnViewDisplay finishes
                    giants[giantIndex].SetAwakened(false);
                    shouldTriggerRevealAnimation = true;
                } else {
                    giants[giantIndex].SetAwakened(giantIsAwakened);
                }

                // We want the furtherest unlocked giant for villager awareness
                if (giantIsAwakened && !shouldTriggerRevealAnimation) {
                    // Once the reveal flag is set, neither that giant nor any later one counts.
                    // Villagers reflect only giants that were already awake.
                    lastAwakenedGiant = (Giants)giantIndex;
                }
            }
        }

        villagerColourization.SetColourizationForGiant(lastAwakenedGiant, false);
        SetVillagerLastAwakenedEmotion(lastAwakenedGiant);
        Vector3 worldPositionerPos = currentLocation.transform.position;
        // Offsets the positioner by the current location's x so that location starts at the screen
        // centre, without easing.
        worldPositionerPos.x = worldPositioner.transform.position.x - worldPositionerPos.x;
        SetWorldViewForPosition(worldPositionerPos);
        EnableViewForControllerIndex(state.currentLocation);
        worldHUD.SetTapInterceptorActive(true);
        shouldCenterToGiant = true;

        // Paired with the unsubscribe in OnViewHide, so each create/hide cycle leaves one
        // subscription.
        EventDispatcher.OnGamePause += HandlePause;
    }

    public override IEnumerator OnViewDisplay() {
        // Centring and input stay off until the slide-in and any progress or reveal animation are
        // done.
        shouldCenterToGiant = false;
        shouldAcceptUserInput = false;

        Transform worldPositionerTrans = worldPositioner.transform;

        Vector3 newPos = worldPositionerTrans.localPosition;
        newPos.y = 0.0f;

        Vector3 fromPos = worldPositionerTrans.position;
        // The world starts at three times the bottom anchor's height. It is converted into the
        // parent's local space because the tween target is a local position.
        fromPos.y = screenBottomAnchor.position.y + (screenBottomAnchor.position.y * 2.0f);
        fromPos = worldPositionerTrans.parent.InverseTransformPoint(fromPos);

        TweenPosition tp = TweenPosition.Begin(worldPositioner, TRANSITION_ANIMATION_DURATION, newPos);
        tp.from = fromPos;
        tp.method = UITweener.Method.Linear;

        // The sky level is driven from 1 down to 0 alongside the world sliding up into place.
        yield return StartCoroutine(PlaySkyTween(tp, SkyTransitionDirection.Down));

        // Handlers are removed before being re-added at the end, so a repeated display does not
        // double-subscribe them.
        worldHUD.OnTapInterceptorEvent -= OnInterceptTap;
        recognizer.OnDragEvent -= OnRecognizerDrag;
        recognizer.OnDragEndEvent -= OnRecognizerDragEnd;
        recognizer.OnSwipeEvent -= OnRecognizerSwipe;

        DataManager dm = ServiceLocator.Get<DataManager>();

        LoadingViewController.LoadNebula(dm.GetDataForGiant(dm.GetCurrentlyActiveGiant()));

        int giantIndex = state.currentGiantIndex;

        // The reveal coroutine restores input itself, or hands it to the new-game-plus sequence.
        if (shouldTriggerRevealAnimation) {
            ServiceLocator.Get<AudioManager>().Music.PlayAndFade(giantAwakenMusic, 0, true, 0, 1, 1);
            shouldTriggerRevealAnimation = false;
            yield return StartCoroutine(RevealAnimationForGiant(giantIndex));
        } else {
            ServiceLocator.Get<AudioManager>().Music.PlayAndFade(overworldMusic, TRANSITION_ANIMATION_DURATION, true, 0, overworldMusicVolume, 1);
            if (giantIndex >= 0 && dm != null) {
                int runProgress = dm.NumCompletedLevels((Giants)giantIndex);
                // Progress is unchanged, so it is shown statically and input returns at once.
                // Otherwise the bar fill, then the shard burst, then the level chunk animation run
                // in sequence, each awaited through a callback flag.
                if (state.priorToLevelProgress == runProgress) {
                    giantProgress.SetProgress((Giants)giantIndex, runProgress);
                    shouldAcceptUserInput = true;
                } else {
                    bool animationPlaying = true;
                    Action progressBarTweenComplete = delegate {
                        animationPlaying = false;
                    };
                    // The handler is removed after the wait so later fills do not reach this
                    // coroutine's local flag.
                    giantProgress.doneTweeningUp += progressBarTweenComplete;
                    giantProgress.SetProgress((Giants)giantIndex, runProgress, true);

                    while (animationPlaying) {
                        yield return new WaitForEndOfFrame();
                    }

                    giantProgress.doneTweeningUp -= progressBarTweenComplete;

                    animationPlaying = true;
                    giantProgress.AnimateShardBurst((Giants)giantIndex, delegate {
                        animationPlaying = false;
                    });

                    while (animationPlaying) {
                        yield return new WaitForEndOfFrame();
                    }

                    // Hides the bar while the completion dialogue plays, then shows the final
                    // progress. PlayLevelCompleteDialogueForLevel re-enables input when the
                    // dialogue ends.
                    Action playLevelDialogue = delegate {
                        giantProgress.SetProgress(null, 0);

                        PlayLevelCompleteDialogueForLevel(state.lastLevelSelected, dm.GetLevelCompletionTier(state.lastLevelSelected), delegate {
                            giantProgress.SetProgress((Giants)giantIndex, runProgress);
                        });
                    };

                    // runProgress - 1 is the zero-based index of the most recently completed
                    // level.
                    yield return StartCoroutine(giantProgress.AnimateLevelCompleteChunk(runProgress - 1, playLevelDialogue));
                }
            } else {
                shouldAcceptUserInput = true;
            }
        }

        // Input handlers are attached only now, so no gesture can move the world during the entry
        // animations.
        twitterButton.OnClick += HandleTwitterBoardSelected;
        worldHUD.OnTapInterceptorEvent += OnInterceptTap;
        recognizer.OnDragEvent += OnRecognizerDrag;
        recognizer.OnDragEndEvent += OnRecognizerDragEnd;
        recognizer.OnSwipeEvent += OnRecognizerSwipe;

        shouldCenterToGiant = true;
    }

    public override IEnumerator OnViewHide() {
        shouldCenterToGiant = false;
        shouldAcceptUserInput = false;

        // Detaches every handler attached in OnViewCreate and OnViewDisplay before the world
        // slides away.
        EventDispatcher.OnGamePause -= HandlePause;
        twitterButton.OnClick -= HandleTwitterBoardSelected;
        worldHUD.OnTapInterceptorEvent -= OnInterceptTap;
        recognizer.OnDragEvent -= OnRecognizerDrag;
        recognizer.OnDragEndEvent -= OnRecognizerDragEnd;
        recognizer.OnSwipeEvent -= OnRecognizerSwipe;

        Transform transform = worldPositioner.transform;

        Vector3 fromPos = transform.localPosition;
        fromPos.y = 0.0f;

        Vector3 newPos = transform.position;
        // Mirror of the entry slide: from local y 0 to three times the bottom anchor's height,
        // with ease-in-out and the sky rising.
        newPos.y = screenBottomAnchor.position.y + (screenBottomAnchor.position.y * 2.0f);
        newPos = transform.parent.InverseTransformPoint(newPos);

        TweenPosition tp = TweenPosition.Begin(worldPositioner, TRANSITION_ANIMATION_DURATION, newPos);
        tp.from = fromPos;
        tp.method = UITweener.Method.EaseInOut;

        ServiceLocator.Get<AudioManager>().Music.StopAndFade(overworldMusic, TRANSITION_ANIMATION_DURATION);
        yield return StartCoroutine(PlaySkyTween(tp, SkyTransitionDirection.Up));
    }
    #endregion

    private IEnumerator DisplayTweetBoard() {
        shouldAcceptUserInput = false;

        // Taps are blocked as well as input until DoneHidingTweetBoard restores them.
        worldHUD.SetTapInterceptorActive(false);

        Transform transform = worldPositioner.transform;

        Vector3 fromPos = transform.localPosition;
        fromPos.y = 0.0f;

        Vector3 newPos = transform.position;
        newPos.y = screenBottomAnchor.position.y + (screenBottomAnchor.position.y * 2.0f);
        newPos = transform.parent.InverseTransformPoint(newPos);

        TweenPosition tp = TweenPosition.Begin(worldPositioner, TRANSITION_ANIMATION_DURATION, newPos);
        tp.from = fromPos;
        tp.method = UITweener.Method.Linear;
        // The board is shown only after the slide finishes, through this finished callback.
        tp.AddOnFinished(DoneDisplayingTweetBoard);

        yield return StartCoroutine(PlaySkyTween(tp, SkyTransitionDirection.Up));
    }

    private void DoneDisplayingTweetBoard() {
        // Removes the finished tween component from the positioner before the board is enabled.
        Destroy(worldPositioner.GetComponent<TweenPosition>());

        twitterBoard.gameObject.SetActive(true);
    }

    public void HideTweetBoard() {
        Transform transform = worldPositioner.transform;

        Vector3 newPos = transform.localPosition;
        newPos.y = 0.0f;

        Vector3 fromPos = transform.position;
        fromPos.y = screenBottomAnchor.position.y + (screenBottomAnchor.position.y * 2.0f);
        fromPos = transform.parent.InverseTransformPoint(fromPos);

        TweenPosition tp = TweenPosition.Begin(worldPositioner, TRANSITION_ANIMATION_DURATION, newPos);
        tp.from = fromPos;
        tp.method = UITweener.Method.Linear;
        tp.AddOnFinished(DoneHidingTweetBoard);

        // The slide back runs without being awaited, and the board is told to hide at the same
        // moment.
        StartCoroutine(PlaySkyTween(tp, SkyTransitionDirection.Down));

        twitterBoard.HideBoard();
    }

    private void DoneHidingTweetBoard() {
        Destroy(worldPositioner.GetComponent<TweenPosition>());

        twitterBoard.gameObject.SetActive(false);

        worldHUD.SetTapInterceptorActive(true);
        // Taps and input return only after the slide-down has finished.
        shouldAcceptUserInput = true;
    }

    private void OnInterceptTap() {
        if (!CanPlayerInteractWithWorld()) {
            return;
        }

        GiantController giantController = locations[state.currentLocation] as GiantController;

        // Taps only open a level when centred on a giant location and the progress widget accepts
        // clicks. OnLevelSelect repeats the interaction check.
        if (giantController != null && giantProgress.CanClick()) {
            OnLevelSelect();
        }
    }

    private void OnRecognizerDrag(Vector2 startPosition, Vector2 endPosition, int numFingers) {
        // A blocked drag also clears isDragging so Update's centring is not held off.
        if (!shouldAcceptUserInput || isNewGamePlusSequence) {
            isDragging = false;
            return;
        }

        // Stops Update's auto-centring for as long as the finger is moving.
        isDragging = true;

        Vector3 worldPositionerPos = worldPositioner.transform.position;

        // Both screen points go through the world camera, so the world moves by the finger's
        // travel in world units.
        Vector3 startPos = worldCamera.ScreenToWorldPoint(startPosition);
        Vector3 endPos = worldCamera.ScreenToWorldPoint(endPosition);
        Vector3 delta = endPos - startPos;

        // Only x changes. state.currentLocation is untouched, so after release the world eases
        // back unless a swipe chose a new location.
        worldPositionerPos.x += delta.x;

        SetWorldViewForPosition(worldPositionerPos);
    }

    private void OnRecognizerDragEnd(Vector2 delta, int numFingers) {
        isDragging = false;

        // A swipe has already retargeted the location, so the drag end only clears the flag.
        if (isSwipe) {
            isSwipe = false;
        } else if(shouldAcceptUserInput && !isNewGamePlusSequence) {
            // A plain drag re-activates the neighbourhood of the unchanged current location, and
            // Update then pulls the world back to it.
            EnableViewForControllerIndex(state.currentLocation);
        }
    }

    private void OnRecognizerSwipe(Vector2 delta, int numFingers) {
        isDragging = false;

        if (!shouldAcceptUserInput || isNewGamePlusSequence) {
            isSwipe = false;
            return;
        }

        isSwipe = true;

        // Mathf.Sign returns 1 for zero, so a swipe with delta.x of 0 counts as rightward.
        float sign = Mathf.Sign(delta.x);

        // Rightward swipes step to the previous location and leftward ones to the next, clamped at
        // both ends. From index 0 a rightward swipe stays at 0.
        if (sign > 0.0f && state.currentLocation > 0) {
            --state.currentLocation;
        } else if (sign < 0.0f && state.currentLocation < locations.Length - 1) {
            ++state.currentLocation;
        }

        EnableViewForControllerIndex(state.currentLocation);

        GiantController giantController = locations[state.currentLocation] as GiantController;

        LocationController location = locations[state.currentLocation];

        DataManager dm = ServiceLocator.Get<DataManager>();

        // Taps are enabled only on giant locations, but may be overridden just below while
        // dialogue plays.
        worldHUD.SetTapInterceptorActive(giantController != null);

        // A location with dialogue hides the progress bar and blocks input and taps until the
        // dialogue context closes. The close handler then restores them, with the giant's progress
        // if it is one.
        if (location.HasDialogueData) {
            giantProgress.SetProgress(null);
            worldHUD.SetTapInterceptorActive(false);
            shouldAcceptUserInput = false;
            location.FirstDisplayDialogue.SetupDialogue(GiantsDialogueManager.DialogueContexts.NarratorDialogueCanvas, delegate(DialogueController dialogueController) {
                dialogueController.OnContextClose += delegate {
                    if (giantController != null && dm != null) {
                        giantProgress.SetProgress(giantController.GiantData.giant, dm.NumCompletedLevels(giantController.GiantData.giant));
                    }

                    shouldAcceptUserInput = true;
                    worldHUD.SetTapInterceptorActive(true);
                };
            }, true);
        } else if (giantController != null && dm != null) {
            giantProgress.SetProgress(giantController.GiantData.giant, dm.NumCompletedLevels(giantController.GiantData.giant));
        } else {
            giantProgress.SetProgress(null);
        }
    }

    private void SetWorldViewForPosition(Vector3 worldPositionerPos) {
        worldPositioner.transform.position = worldPositionerPos;

        // Values read after the position is set, so they reflect the new position.
        float firstLocationX = locations[0].transform.position.x;
        float lastLocationX = locations[locations.Length - 1].transform.position.x;

        // If the first location has moved right of centre, the world is pushed back by that
        // amount. If the last location is at or left of centre, it is pushed forward, which keeps
        // scrolling within the strip.
        if (firstLocationX > FLOAT_EPSILON) {
            worldPositionerPos.x -= firstLocationX;
            worldPositioner.transform.position = worldPositionerPos;
        } else if (lastLocationX <= FLOAT_EPSILON) {
            worldPositionerPos.x -= lastLocationX;
            worldPositioner.transform.position = worldPositionerPos;
        }

        LocationController fromLocation = null;
        LocationController toLocation = null;

        GetClosestLocationPair(out fromLocation, out toLocation);

        // The pair counts as changed only when both ends differ from the cached pair, and only
        // then are the sky ramps replaced.
        bool controllersChanged = fromLocation != lerpFromLocation && toLocation != lerpToLocation;

        if (controllersChanged) {
            lerpFromLocation = fromLocation;
            lerpToLocation = toLocation;
        }

        float fromPos = fromLocation.transform.position.x;
        float toPos = toLocation.transform.position.x;

        float fromScale = fromLocation.transform.localScale.x * fromLocation.ScaleMultiplier;
        float toScale = toLocation.transform.localScale.x * toLocation.ScaleMultiplier;

        // Progress of the centre point from the left to the right location, clamped to 0..1. With
        // from at -1 and to at 3 it is 1.01 / 4 ≈ 0.25.
        float lerpVal = Mathf.Clamp01((FLOAT_EPSILON - fromPos) / (toPos - fromPos));
        float scaleFactor = Mathf.Lerp(fromScale, toScale, lerpVal);

        // The world is scaled by the inverse of the interpolated scale. Blending scales 1 and 2 at
        // 0.25 gives 1.25, so the world is scaled to 0.8 on x and y.
        Vector3 newScale = Vector2.one / scaleFactor;
        newScale.z = LOADED_CONTROLLER_WIDTH;

        worldScaler.transform.localScale = newScale;

        if (ServiceLocator.Has<SkyController>()) {
            SkyController skyController = ServiceLocator.Get<SkyController>();

            if (controllersChanged) {
                skyController.SetRamps(fromLocation.SkyRamp, toLocation.SkyRamp);
            }

            // The sky step uses the same 0..1 value, keeping sky colour in step with the zoom.
            skyController.SetLerpStep(lerpVal);
        }
    }

    /// <summary>
    /// Returns the first adjacent pair with the left location at or left of centre and the right
    /// one past it. If none matches, the last pair examined, the final two locations, remains.
    /// </summary>
    private void GetClosestLocationPair(out LocationController lerpFromLocation, out LocationController lerpToLocation) {
        lerpFromLocation = null;
        lerpToLocation = null;

        for (int i = 0; i < locations.Length - 1; ++i) {
            lerpFromLocation = locations[i];
            lerpToLocation = locations[i + 1];

            if (lerpFromLocation.transform.position.x <= FLOAT_EPSILON && lerpToLocation.transform.position.x > FLOAT_EPSILON) {
                break;
            }
        }
    }

    private int GetNearestLocationIndex() {
        float minOffset = float.MaxValue;
        int location = -1;

        for (int i = 0; i < locations.Length; ++i) {
            float pos = locations[i].transform.position.x;

            // Strict comparison keeps the earlier index on ties. Returns -1 when there are no
            // locations.
            if (minOffset > Mathf.Abs(pos - FLOAT_EPSILON)) {
                minOffset = Mathf.Abs(pos - FLOAT_EPSILON);
                location = i;
            }
        }

        return location;
    }

    private void EnableViewForControllerIndex(int index) {
        for (int i = 0; i < locations.Length; ++i) {
            // With LOADED_CONTROLLER_WIDTH of 1, index 2 keeps locations 1, 2 and 3 active. Index
            // -1 keeps only location 0.
            bool isActive = Mathf.Abs(i - index) <= LOADED_CONTROLLER_WIDTH;
            locations[i].gameObject.SetActive(isActive);
        }
    }

    private IEnumerator RevealAnimationForGiant(int giantIndex) {
        GiantController controller = giants[giantIndex];

        // Scale is read before and after the awakening coroutine because awakening changes the
        // location's scale. The zoom then animates between the two.
        float fromScale = currentLocation.transform.localScale.x * currentLocation.ScaleMultiplier;

        // Waits for particles to indicate awakened
        yield return StartCoroutine(controller.ChangeToAwakenedState());

        float startTime = Time.time;

        // One of the level gets bigger than the rest upon find and the zooom animation depends whether the environment triggers the animation
        float toScale = currentLocation.transform.localScale.x * currentLocation.ScaleMultiplier;

        // Mathf.SmoothStep clamps t, so the last frame, which can overshoot 2 seconds slightly,
        // lands on the final scale.
        while (Time.time <= startTime + AWAKENING_ZOOM_DURATION) {
            float t = (Time.time - startTime) / AWAKENING_ZOOM_DURATION;
            float scaleFactor = Mathf.SmoothStep(fromScale, toScale, t);

            Vector3 scale = Vector2.one / scaleFactor;
            scale.z = LOADED_CONTROLLER_WIDTH;
            worldScaler.transform.localScale = scale;

            yield return new WaitForEndOfFrame();
        }

        controller.SetAwakened(true);
        AudioManager audioMan = ServiceLocator.Get<AudioManager>();
        // The awakening music fades out over 2 seconds. Its completion callback stops it and fades
        // the overworld music back in.
        audioMan.Music.Fade(giantAwakenMusic, 2, 1, 0, delegate {
            audioMan.Music.Stop(giantAwakenMusic);
            audioMan.Music.PlayAndFade(overworldMusic, 2, true, 0, overworldMusicVolume, 1);
        });

        Giants giant = (Giants)giantIndex;

        // Centring resumes for the rest of the reveal.
        shouldCenterToGiant = true;

        bool showingDialogue = true;

        DataManager dm = ServiceLocator.Get<DataManager>();

        // The coroutine waits on this flag until the level completion dialogue has finished.
        PlayLevelCompleteDialogueForLevel(state.lastLevelSelected, dm.GetLevelCompletionTier(state.lastLevelSelected), delegate {
            showingDialogue = false;
        });

        while (showingDialogue) {
            yield return new WaitForEndOfFrame();
        }

        // After completing wait for them to see the dialogue and then start zooming back to the first area.

        state.currentLocation = 0;

        // With currentLocation set to 0 just above, Update's centring scrolls the world back to
        // the first location while villagers update for the new giant.
        villagerColourization.SetColourizationForGiant(giant, true);
        SetVillagerLastAwakenedEmotion(giant);

        // Input is left off for the final giant because the new-game-plus sequence manages it.
        if (giant == Giants.Hope) {
            // handles changing the shouldAcceptUserInput on its own
            StartCoroutine(PerformNewGamePlusSequence());
        } else {
            shouldAcceptUserInput = true;
        }
    }

    private void OnLevelSelect() {
        if (!CanPlayerInteractWithWorld()) {
            return;
        }

        // Only reached from a tap on a giant location, so the cast is expected to succeed.
        GiantController giantController = locations[state.currentLocation] as GiantController;

        Giants giant = giantController.GiantData.giant;
        // Recorded before the checks below and kept even if they return. OnViewCreate compares
        // these on return to detect a newly awakened giant.
        state.currentGiantIndex = (int)giant;
        state.currentGiantAwake = ServiceLocator.Get<DataManager>().IsGiantAwakened(giant);

        DataManager dm = ServiceLocator.Get<DataManager>();

        // A giant whose last level is complete has no next level to load.
        if (dm.IsLevelComplete(giant, giantController.GiantData.levels.Length - 1)) {
            DebugUtils.LogError("Giant is already complete!", 1);
            return;
        }

        LevelData levelData = dm.GetNextLevelForGiant(giant);

        if (levelData == null || string.IsNullOrEmpty(levelData.name)) {
            uConsole.LogError("Error loading level for Giant " + giant);
        } else {
            GiantData prev = null;

            // Giants unlock in enum order: any giant other than the first needs the previous
            // giant's last level complete.
            if (giantController.GiantData.giant != 0) {
                prev = dm.GetDataForGiant(giantController.GiantData.giant - 1);

                if (!dm.IsLevelComplete(prev.giant, prev.levels.Length - 1)) {
                    uConsole.LogError("Giant not unlocked.");
                    return;
                }
            }

            // Progress and last level are recorded only when loading starts, so a narrative shown
            // first does not change them. The level scene reports its completion percentage back
            // through the callback to the DataManager.
            Action levelLoadDelegate = delegate {
                LevelViewController.Data data = new LevelViewController.Data(delegate(float levelCompletionPercentage) {
                    dm.CompletedLevelForGiant(giant, levelData, levelCompletionPercentage);
                }, giantController.GiantData);

                state.priorToLevelProgress = dm.NumCompletedLevels(giant);
                state.lastLevelSelected = levelData;

                GiantsNavigationSceneManager gNavMan = ServiceLocator.Get<GiantsNavigationSceneManager>();
                gNavMan.PushScene(levelData.name, "Loading", data);
            };

            giantProgress.SetProgress(null, 0);
            worldHUD.SetTapInterceptorActive(false);
            // With a pre-level narrative, the level loads when the dialogue context closes.
            // Otherwise it loads immediately.
            if (levelData.HasPreLevelNarrative) {
                levelData.PreLevelNarrative.SetupDialogue(GiantsDialogueManager.DialogueContexts.NarratorDialogueCanvas, delegate(DialogueController controller) {
                    controller.OnContextClose += levelLoadDelegate;
                }, true);
            } else {
                levelLoadDelegate();
            }
        }
    }

    /// <summary>
    /// Null means no giant is awake yet.
    /// </summary>
    private void SetVillagerLastAwakenedEmotion(Giants? lastAwakenedGiant) {
        for (int i = 0; i < villagers.Length; ++i) {
            villagers[i].SetLatestAwakenedEmotion(lastAwakenedGiant);
        }
    }

    // if this method is being used to display narrative after completing a level, it's generally expected that the LevelViewController will have a
    // destroy on hide so we *should* be safe from the user navigating away prematurely.

    private void PlayLevelCompleteDialogueForLevel(LevelData level, LevelCompletionTier completionTier, Action dialogueOver = null) {
        // Input and taps stay off until the tier dialogue ends, then both are re-enabled before
        // the optional callback runs.
        shouldAcceptUserInput = false;
        worldHUD.SetTapInterceptorActive(false);
        level.PlayDialogueDataForTier(completionTier, delegate {
            shouldAcceptUserInput = true;
            worldHUD.SetTapInterceptorActive(true);

            if (dialogueOver != null) {
                dialogueOver();
            }
        });
    }

    /// <summary>
    /// Every condition must hold: input allowed, no new-game-plus sequence, no gesture in progress,
    /// and both services registered.
    /// </summary>
    private bool CanPlayerInteractWithWorld() {
        return shouldAcceptUserInput && !isNewGamePlusSequence && !isDragging && !isSwipe && ServiceLocator.Has<DataManager>() && ServiceLocator.Has<GiantsNavigationSceneManager>();
    }

    /// <summary>
    /// Does not start the tween, only follows it. Each frame the sky level is set from the tween's
    /// factor, and the loop ends on its own elapsed time.
    /// </summary>
    private IEnumerator PlaySkyTween(TweenPosition tp, SkyTransitionDirection skyDirection) {
        if (ServiceLocator.Has<SkyController>()) {
            SkyController sc = ServiceLocator.Get<SkyController>();
            float totalAnimationTime = 0.0f;
            while (totalAnimationTime <= TRANSITION_ANIMATION_DURATION) {
                // At the start Up gives 0 and Down gives 1. Halfway both give 0.5.
                float step = (skyDirection == SkyTransitionDirection.Up) ? tp.tweenFactor : 1.0f - tp.tweenFactor;
                sc.SetSkyLevel(step);
                totalAnimationTime += Time.deltaTime;
                yield return new WaitForEndOfFrame();
            }
        } else {
            // Without a sky controller this still lasts as long as the transition.
            yield return new WaitForSeconds(TRANSITION_ANIMATION_DURATION);
        }
    }

    private void HandlePause(bool pauseState) {
        // Resuming sets input to accepted, whatever it was before the pause.
        shouldAcceptUserInput = !pauseState;
    }

    #region Twitter
    private void HandleTwitterBoardSelected(UnityEngine.EventSystems.PointerEventData data) {
        if (GiantsUtils.CanPlayerTweet()) {
            StartCoroutine(DisplayTweetBoard());
        } else {
            // The handler is declared as null first so the delegate can unsubscribe itself, making
            // it run once per login success.
            Action<string> twitterlogin = null;
            twitterlogin = delegate(string value) {
                TwitterManager.loginSucceededEvent -= twitterlogin;
                StartCoroutine(DisplayTweetBoard());
            };
            TwitterManager.loginSucceededEvent += twitterlogin;
            TwitterCombo.showLoginDialog();
        }
    }
    #endregion

    /// <summary>
    /// Runs after the final giant awakens. It plays the epilogue, then replays the whole hide and
    /// enter sequence on a reset state.
    /// </summary>
    public IEnumerator PerformNewGamePlusSequence() {
        // cover previous actions so we don't collide
        DataManager dMan = ServiceLocator.Get<DataManager>();
        // Game completion data is reset before the epilogue and the replay run.
        dMan.GameCompletionReset();
        // Blocks drag, swipe and tap input for the whole sequence.
        isNewGamePlusSequence = true;

        bool displayingEpilogue = true;
        Action epilogueOver = delegate {
            // should properly complete after the dialogue finishing
            displayingEpilogue = false;
        };

        // need to do the displaying of the epilogue dialogue prior to resetting
        dMan.EpilogueDialogueData.SetupDialogue(GiantsDialogueManager.DialogueContexts.NarratorDialogueCanvas, delegate(DialogueController controller) {
            controller.DialogueOver += epilogueOver;
        }, true);

        // Waits until the epilogue controller raises DialogueOver.
        while (displayingEpilogue) {
            yield return new WaitForEndOfFrame();
        }

        // Now replay the entry sequence
        yield return StartCoroutine(OnViewHide());
        // Reset sets the giant index to -1, so the following OnViewDisplay neither plays a reveal
        // nor animates progress, and re-enables input directly.
        state.Reset();
        // OnViewHide removed the pause handler, so this re-subscription keeps one subscription.
        OnViewCreate(state);
        yield return StartCoroutine(OnViewDisplay());

        // Cleared only after the replayed entry finishes, so gestures stay blocked throughout.
        isNewGamePlusSequence = false;
    }
}
