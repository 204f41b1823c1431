using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
#if GIANTS_UNITY_ADS_ENABLED
using UnityEngine.Advertisements;
#endif // GIANTS_UNITY_ADS_ENABLED

public class LevelViewController : SceneMonobehaviour {
	private const float TRANSITION_SPEED_PER_UNIT = 0.003f;
	private const float TRANSITION_SKY_OFFSET = 500.0f;
    private const string LEVEL_CAMERA_TAG = "TargetingCamera";

	// Inspector Modifiers
	[SerializeField] private TouchGestureRecognizer recognizer = null;
	[SerializeField] private Transform spawnedObjectTransform = null;

	public static LevelViewController levelController = null;
	public event Action OnLevelReset;
	public event Action OnScreenTapped;

	// Cameras Related
	private TargetingCamera targetingCamera = null;

	// Player Related
	private PlayerController player;
	public PlayerController Player {
		get {
			return player;
		}
	}
	private IGiantsPlayerActions playerActionController = null;

	// Level Related
	private ILevelModel levelModel = null;
	private TransformFollower targetFollower = null;
	private Data levelData = null;
	// Level Completion
	private int totalGlowTiles = 0;
	private int totalTriggeredGlowTiles = 0;

	public ILevelModel LevelModel {
		get {
			return levelModel;
		}
	}

	// Merch Related
	public GiantData GiantDataForLevel {
		get {
			if (levelData != null) {
				return levelData.giantData;
			}
			return null;
		}
	}

	public Giants GiantForLevel {
		get {
			if (levelData == null || levelData.giantData == null) {
				return Giants.Curiosity;
			}
			return levelData.giantData.giant;
		}
	}
    
    // HUD Related
    private LevelHUD hud = null;

	private Camera levelCamera = null; // main camera during AR session

	// LevelObjects
	private PlayerSpawnTileObject playerSpawnTile = null;
	private SpawnTileObject[] moveableSpawners;
	private SpawnableSpawner[] itemSpawnPoints;
	private GlowTileObject[] glowTiles;
	private WallTileObject[] wallTiles;
	private EndTileObject[] endTiles;
	private SpriteTileObject[] spriteTiles;

	// This is true when the player has not reached the end yet
	[NonSerialized] public bool shouldAcceptUserInput = true;

	/////// Class Specifics ///////

	public class Data {
		public LevelCompleteDelegate levelCompletedCallback;
		public GiantData giantData;
		
		public delegate void LevelCompleteDelegate(float levelCompletionPercentage);
		
		public Data(LevelCompleteDelegate levelCompletedCallback, GiantData giantDataForLevel) {
			this.levelCompletedCallback = levelCompletedCallback;
			this.giantData = giantDataForLevel;
		}
	}

	/////// Initilization Related ///////

	private void Awake() {
		levelController = this;

		RegisterCommands();
	}

	private void Start() {
        if(targetingCamera == null) {
            targetingCamera = GameObject.FindGameObjectWithTag(LEVEL_CAMERA_TAG).GetComponent<TargetingCamera>();
        }

		VerifySerializedFields();

		if (ServiceLocator.Has<BRATEVELAdManager>()) {
			ServiceLocator.Get<BRATEVELAdManager>().CacheInterstitialAd();
		}

		if(!ServiceLocator.Has<GiantsNavigationSceneManager>()) { // if we have been loaded up directly as part of GameplayCreativeTools, then no navigation manager will be present and we are essentially acting in "debug mode". So, we invoke OnViewCreate ourselves
			OnViewCreate(null);
			SetUpControls();
		}
	}

	public override void OnViewCreate(object data) {
		base.OnViewCreate(data);
		levelData = data as Data;

		targetFollower = targetingCamera.CameraTransformFollower;
		levelCamera = targetingCamera.CameraObject;

		List<TileRoot> tileRootObjects = new List<TileRoot>(GetComponentsInChildren<TileRoot>());
		levelModel = new GiantsTileGridModel(tileRootObjects);

		moveableSpawners = GetComponentsInChildren<SpawnTileObject>();
		playerSpawnTile = GetComponentInChildren<PlayerSpawnTileObject>();
		for (int i = 0; i < moveableSpawners.Length; i++) {
			var player = moveableSpawners[i].SpawnWithConfigurations(spawnedObjectTransform, levelModel) as PlayerController;
			if (player == null) continue;

			this.player = player;

			if (ServiceLocator.Has<CustomizationManager>()) {
				var customizationManager = ServiceLocator.Get<CustomizationManager>();
				var appearanceController = player.GetComponent<PlayerAppearanceController>();
				appearanceController.SetPlayerAppearance(customizationManager.GetCurrentPlayerOutfit(),
                customizationManager.GetCurrentPlayerHair(),
					levelData != null ? levelData.giantData.giantPlayerFace : customizationManager.GetPlayerFace((int)GiantForLevel), false, null);
			}

			playerActionController = player as IGiantsPlayerActions;
			if (playerActionController != null) {
				playerActionController.OnPlayerOverwhelmed += HandlePlayerOverwhelmed;
			} else {
				DebugUtils.Log("PlayerController does not have an IGiantsPlayerActions on it.");
			}

		}

		if (levelData != null) {
			targetingCamera.InitializeCamera(player.transform, levelData.giantData.giantAtmosphereColour);
		} else {
			targetingCamera.InitializeCamera(player.transform);
		}
		
		glowTiles = GetComponentsInChildren<GlowTileObject>();
		totalGlowTiles = glowTiles.Length;
		for (int i = 0; i < glowTiles.Length; i++) {
			glowTiles[i].OnGlowTriggeredEvent += OnGlowTriggered;
		}

		wallTiles = GetComponentsInChildren<WallTileObject>();
		for (int i = 0; i < wallTiles.Length; i++) {
			wallTiles[i].SetUp(levelModel);
		}

		itemSpawnPoints = GetComponentsInChildren<SpawnableSpawner>();
		for (int i = 0; i < itemSpawnPoints.Length; i++) {
			itemSpawnPoints[i].SetupSpawner(levelModel);
		}

		endTiles = GetComponentsInChildren<EndTileObject>();
		for (int i = 0; i < endTiles.Length; i++) {
			endTiles[i].OnEndTriggeredEvent += OnEndTriggered;
		}

		spriteTiles = GetComponentsInChildren<SpriteTileObject>();
        for(int i=0; i<spriteTiles.Length; i++) {
            spriteTiles[i].InitializeSpriteTileObject();
        }

		//Instantiating HUD
		var hudPrefab = Resources.Load<GameObject>("HUD");
		if (hudPrefab != null) {
			var hudObject = UnitySceneUtility.InstantiatePrefab(hudPrefab, transform);
			this.hud = hudObject.GetComponent<LevelHUD>();
			hud.SetTapInterceptorActive(false);
			hud.OnContinueButtonPressed += OnGameOverContinuePressed;
			hud.OnLevelSkippedEvent += HandleLevelSkipped;
			hud.OnPauseButtonEvent += HandlePauseButton;
			hud.OnQuitButtonEvent += HandleQuitButton;
			hud.OnResetButtonEvent += HandleResetButton;
		}
	}

	public override IEnumerator OnViewDisplay() {
		targetFollower.shouldFollow = false;
		var levelMusic = levelData.giantData.giantLevelMusic.audio;
		ServiceLocator.Get<AudioManager>().Music.PlayAndFade(levelMusic, 0.5f, true, 0, levelData.giantData.giantLevelMusic.maxLevel, 1.0f);
		targetFollower.shouldFollow = true;
		SetUpControls();
		yield break;
	}

	public override IEnumerator OnViewHide() {
        (player as IGiantsPlayerActions).OnPlayerOverwhelmed -= HandlePlayerOverwhelmed;
		TearDownControls();
		ServiceLocator.Get<AudioManager>().Music.StopAndFade(levelData.giantData.giantLevelMusic.audio, 0.5f);
		bool fadingOut = true;
		hud.FadeOutOnResetOrQuit(()=>{fadingOut = false;});
		while (fadingOut) {
			yield return new WaitForEndOfFrame();
		}
	}

	#region Event Handling
	private void HandlePauseButton() {
		shouldAcceptUserInput = !shouldAcceptUserInput;
		player.shouldAcceptUserInput = !player.shouldAcceptUserInput;
	}

	private void HandleResetButton() {
		hud.FadeOutOnResetOrQuit(() => {
			StartCoroutine(ResetLevel());
		});
	}

	private void HandleQuitButton() {
		shouldAcceptUserInput = !shouldAcceptUserInput;
		player.shouldAcceptUserInput = !player.shouldAcceptUserInput;
		ExitLevel();
	}

	private void HandleLevelSkipped() {
		shouldAcceptUserInput = false;
		player.shouldAcceptUserInput = false;
		// Save progress
		if (ServiceLocator.Has<GiantsNavigationSceneManager>()) {
			levelData.levelCompletedCallback.Invoke(totalGlowTiles > 0 ? ((float)totalTriggeredGlowTiles / totalGlowTiles) : 1f);
			ExitLevel();
		}
    }

    private void OnTap(Vector2 position, int touchId) {
		if (OnScreenTapped != null) {
			OnScreenTapped();
		}
        SetAutonomousStates(true);
    }

	private void OnGlowTriggered(GlowTileObject glowTile) {
		totalTriggeredGlowTiles++;
	}

	private void OnEndTriggered() {
        shouldAcceptUserInput = false;

		playerActionController = player as IGiantsPlayerActions;
		if (playerActionController != null) {
			playerActionController.OnPlayerOverwhelmed -= HandlePlayerOverwhelmed;

		}

		if (!ServiceLocator.Has<GiantsNavigationSceneManager>()) {
			DebugUtils.Log("Completed level " + name + ", Glow Tiles = " + totalTriggeredGlowTiles + "/" + totalGlowTiles);
			return;
		}

		// A level without glow tiles counts as fully lit.
		var levelCompletionPercentage = totalGlowTiles > 0 ? ((float)totalTriggeredGlowTiles / totalGlowTiles) : 1f;

		if (levelData == null) {
			// just exit level ()
			ExitLevel();
		} else {
			int qualifiedTier = 0;
			for (int i = 1; i < GiantsConstants.TIER_PERCENTAGE_QUALIFIER.Length; i++) {
				if (levelCompletionPercentage >= GiantsConstants.TIER_PERCENTAGE_QUALIFIER[i]) {
					qualifiedTier++;
				}
			}

			if (ServiceLocator.Has<BRATEVELAdManager>()) {
				ServiceLocator.Get<BRATEVELAdManager>().ShowInterstitialAd((BRATEVELAdManager.AdDisplayResult adDisplayResult) => {
					DebugUtils.Log("Ad displayed with result: " + adDisplayResult);
					ExitLevel();	
				});	
			} else {
				ExitLevel();
			}

			if(levelData.levelCompletedCallback != null) {
				levelData.levelCompletedCallback.Invoke(levelCompletionPercentage);					
			}
		}
    }

	private void HandlePlayerOverwhelmed() {
		player.shouldAcceptUserInput = false;
		hud.DisplayGameOver();
	}

	private void OnGameOverContinuePressed() {
		hud.TriggerBlackout(()=>{
			StartCoroutine(ResetLevel());
		});
    }
	#endregion

	#region Player Reset LifeCycle
	private IEnumerator ResetLevel() {
		(player as GiantsTapPlayerController).DetatchCurrentlyPushingObject();
		playerSpawnTile.ResetPlayerToSpawnTile();

		if (OnLevelReset != null) {
			OnLevelReset();
		}

		yield return new WaitForEndOfFrame();
		LevelResetComplete();
	}

	private void LevelResetComplete() {
		totalTriggeredGlowTiles = 0;
		for (int i = 0; i < moveableSpawners.Length; i++) {
			if (moveableSpawners[i] == playerSpawnTile) continue;
			moveableSpawners[i].SpawnWithConfigurations(spawnedObjectTransform, levelModel);
		}

		SpikeTileObject[] spikes = GetComponentsInChildren<SpikeTileObject>(true);
		for(int i=0; i<spikes.Length; i++) {
			spikes[i].ResetSpikes();
		}

		for(int i=0; i<itemSpawnPoints.Length; i++) {
			itemSpawnPoints[i].SpawnObject();	
		}

		hud.TriggerFadeIn(()=>{
			player.shouldAcceptUserInput = true;
		});
        
	}
	#endregion

	#region Helper Methods

	private void SetAutonomousStates(bool isAutonomous) {
		targetFollower.shouldFollow = isAutonomous;
		// Autonomy can take the player's input away; only the game's own states give it back.
        player.shouldAcceptUserInput = player.shouldAcceptUserInput && isAutonomous;
    }

	private void ExitLevel() {
		DebugUtils.Log("Exiting level: " + name);
		ServiceLocator.Get<GiantsNavigationSceneManager>().PopScene("Loading");
	}

	#endregion

	#region Control Handlers (User Input) 
	private void SetUpControls() {
		if(Debug.isDebugBuild) {
			hud.SetSkipLevelEnabled(true);
		}
		hud.SetRestartLevelEnabled(true);
		hud.SetQuitLevelEnabled(true);
		player.SetUpControls(recognizer, levelCamera);
        recognizer.OnTapEvent += OnTap;
	}

	private void TearDownControls() {
		hud.SetSkipLevelEnabled(false);
		hud.SetRestartLevelEnabled(false);
		hud.SetQuitLevelEnabled(false);
		hud.OnContinueButtonPressed -= OnGameOverContinuePressed;
		hud.OnLevelSkippedEvent -= HandleLevelSkipped;
		hud.OnPauseButtonEvent -= HandlePauseButton;
		hud.OnQuitButtonEvent -= HandleQuitButton;
		hud.OnResetButtonEvent -= HandleResetButton;

		recognizer.OnTapEvent -= OnTap;
	}
	#endregion

	private void VerifySerializedFields() {
	}

	private void HandlePlayerOverwhelmed(CmdArgs args)
    {
        HandlePlayerOverwhelmed();
    }

	private void RegisterCommands()
    {
        CmdSystem.Add("reset", HandlePlayerOverwhelmed, CmdFlags.Default, "Reset the level as if the player was overwhelmed.");
    }

}
