/*
 * Connects the level's HUD controls to the rest of the game. Button handlers first raise their own
 * events, then apply HUD state such as pausing, which is done through Time.timeScale and the pause
 * menu. Volume sliders read from and write to the DataManager when one is registered. Two
 * MecanimControllers handle the fades: one for game over and blackout, one for reset and quit.
 * TriggerFadeIn picks whichever of them is still active.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class LevelHUD : MonoBehaviour {

    /// <summary>
    /// Listeners run before the HUD's own handling, so a skip, quit or reset listener still sees
    /// the level paused.
    /// </summary>
    public event Action OnLevelSkippedEvent;
    public event Action OnContinueButtonPressed;
    public event Action OnQuitButtonEvent;
    public event Action OnResetButtonEvent;
    public event Action OnPauseButtonEvent;
    public event Action OnTapInterceptorEvent;

    /// <summary>
    /// Animator trigger names, passed to MecanimController.Trigger.
    /// </summary>
    const string GAME_OVER_TRIGGER = "GameOver";
    const string FADE_TO_BLACK_TRIGGER = "FadeToBlack";
    const string FADE_FROM_BLACK_TRIGGER = "FadeFromBlack";

    /// <summary>
    /// Names of animation completion events, used with AddEvent, RemoveEvent and RegisterOneShot.
    /// </summary>
    const string GAME_OVER_DISPLAYED_FLAG = "GameOverDisplayed";
    const string FADE_TO_BLACK_OVER_FLAG = "FadeToBlackOver";
    const string FADE_FROM_BLACK_OVER_FLAG = "FadeFromBlack";

    const string EVENT_RESET_FADED_OUT = "ResetFadedIn";
    const string EVENT_RESET_FADED_IN = "ResetFadedOut";

    const string RESET_FADE_TO_BLACK = "Fade-In";
    const string RESET_FADE_FROM_BLACK = "Fade-Out";

    [Header("----- Control GameObjects -----")]
    [SerializeField]
    private GameObject pauseButton;
    [SerializeField]
    private GameObject eventInterceptor;
    [SerializeField]
    private GameObject pauseMenu;
    [SerializeField]
    private GameObject restartLevelButton;
    [SerializeField]
    private GameObject quitLevelButton;
    [SerializeField]
    private GameObject skipLevelButton;
    [Header("----- Audio Controls -----")]
    [SerializeField]
    private Slider musicVolumeSlider;
    [SerializeField]
    private Slider sfxVolumeSlider;
    [Header("----- Visuals Controls -----")]
    [SerializeField]
    private MecanimController fadeAnimationController;
    [SerializeField]
    private MecanimController gameOverAnimationController;
    [SerializeField]
    private Image fadeOutImage;

    /// <summary>
    /// Subscribed here and removed in OnDestroy so the static dispatcher keeps no handler on a
    /// destroyed HUD; a full-screen dialogue hides the pause button until it closes.
    /// </summary>
    private void Awake() {
        EventDispatcher.OnFullScreenDialogueOpen += DisableHUDButton;
        EventDispatcher.OnFullScreenDialogueClose += EnableHUDButton;
    }

    /// <summary>
    /// Without a registered DataManager the sliders keep the values set in the scene.
    /// </summary>
    private void Start() {
        if(ServiceLocator.Has<DataManager>()) {
            DataManager data = ServiceLocator.Get<DataManager>();
            musicVolumeSlider.value = data.MusicVolume;
            sfxVolumeSlider.value = data.SFXVolume;
        }
    }

    private void OnDestroy() {
        EventDispatcher.OnFullScreenDialogueOpen -= DisableHUDButton;
        EventDispatcher.OnFullScreenDialogueClose -= EnableHUDButton;
    }

    public void OnSkipButtonPressed() {
        if(OnLevelSkippedEvent != null) {
            OnLevelSkippedEvent();
        }
        // The dispatcher is told the player is leaving before the game is unpaused.
        EventDispatcher.PlayerLeavingLevel();
        SetPauseState(false);
    }

    public void OnPauseButtonPressed() {
        if(OnPauseButtonEvent != null) {
            OnPauseButtonEvent();
        }
        // Acts as a toggle: pressing while the menu is open closes it and restores normal time.
        bool newState = !pauseMenu.activeSelf;
        SetPauseState(newState);
    }

    public void ContinueButtonPressed() {
        if(OnContinueButtonPressed != null) {
            OnContinueButtonPressed();
        }
    }

    public void OnQuitButtonPressed() {
        if(OnQuitButtonEvent != null) {
            OnQuitButtonEvent();
        }
        EventDispatcher.PlayerLeavingLevel();
        SetPauseState(false);
    }

    public void OnResetButtonPressed() {
        if(OnResetButtonEvent != null) {
            OnResetButtonEvent();
        }
        SetPauseState(false);
    }

    public void OnInterceptorPressed() {
        if(OnTapInterceptorEvent != null) {
            OnTapInterceptorEvent();
        }
    }

    public void OnConsoleButtonPressed() {
        uConsole.ToggleConsole(null);
    }

    /// <summary>
    /// When no DataManager is registered, the slider change is dropped.
    /// </summary>
    public void OnMusicValueChanged(float value) {
        if(ServiceLocator.Has<DataManager>()) {
            ServiceLocator.Get<DataManager>().MusicVolume = value;
        }
    }

    public void OnSFXValueChanged(float value) {
        if(ServiceLocator.Has<DataManager>()) {
            ServiceLocator.Get<DataManager>().SFXVolume = value;
        }
    }

    public void SetFadeColour(Color colour) {
        fadeOutImage.color = colour;
    }

    /// <summary>
    /// The fader object is activated first, because an Animator on an inactive GameObject does not
    /// play. The callback is registered before the trigger so it is in place when the fade-to-black
    /// end event arrives.
    /// </summary>
    public void FadeOutOnResetOrQuit(Action callback) {
        fadeAnimationController.gameObject.SetActive(true);
        fadeAnimationController.RegisterOneShot(EVENT_RESET_FADED_OUT, callback);
        fadeAnimationController.Trigger(RESET_FADE_TO_BLACK);
    }

    public void DisplayGameOver() {
        gameOverAnimationController.gameObject.SetActive(true);

    }

    /// <summary>
    /// The handler removes itself after its first call, so each blackout invokes blackoutComplete
    /// once. It is declared as null first so the lambda can refer to its own delegate.
    /// </summary>
    public void TriggerBlackout(Action blackoutComplete) {
        Action fadeOutOver = null;
        fadeOutOver = () => {
            if(blackoutComplete != null) {
                blackoutComplete();
            }
            gameOverAnimationController.RemoveEvent(FADE_TO_BLACK_OVER_FLAG, fadeOutOver);
        };
        gameOverAnimationController.AddEvent(FADE_TO_BLACK_OVER_FLAG, fadeOutOver);
        gameOverAnimationController.Trigger(FADE_TO_BLACK_TRIGGER);
    }

    public void TriggerFadeIn(Action fadeInComplete) {
        // If the game-over object is active, it fades back in. Otherwise the reset fader is used,
        // for example after FadeOutOnResetOrQuit. Whichever is used deactivates itself once the
        // fade completes.
        MecanimController fader = gameOverAnimationController;
        string trigger = FADE_FROM_BLACK_TRIGGER;
        string completeFlag = FADE_FROM_BLACK_OVER_FLAG;
        if(fader.gameObject.activeSelf == false) {
            fader = fadeAnimationController;
            trigger = RESET_FADE_FROM_BLACK;
            completeFlag = EVENT_RESET_FADED_IN;
        }
        fader.RegisterOneShot(completeFlag, () => {
            if(fadeInComplete != null) {
                fadeInComplete();
            }
            fader.gameObject.SetActive(false);
        });
        fader.Trigger(trigger);
    }

    public void SetSkipLevelEnabled(bool isEnabled) {
        skipLevelButton.SetActive(isEnabled);
    }

    public void SetRestartLevelEnabled(bool isEnabled) {
        restartLevelButton.SetActive(isEnabled);
    }

    public void SetQuitLevelEnabled(bool isEnabled) {
        quitLevelButton.SetActive(isEnabled);
    }

    /// <summary>
    /// A time scale of 0 halts scaled time, which freezes physics, Time.deltaTime and
    /// WaitForSeconds. Options are committed to DataManager only when unpausing.
    /// </summary>
    public void SetPauseState(bool pauseState) {
        Time.timeScale = (pauseState == true) ? 0.0f : 1.0f;
        EventDispatcher.PauseStateChanged(pauseState);
        pauseMenu.SetActive(pauseState);
        if(pauseState == false && ServiceLocator.Has<DataManager>()) {
            ServiceLocator.Get<DataManager>().DoneSettingOptions();
        }
    }

    public void EnableHUDButton() {
        pauseButton.SetActive(true);
    }

    public void DisableHUDButton() {
        pauseButton.SetActive(false);
    }

    public void SetTapInterceptorActive(bool activeState) {
        eventInterceptor.SetActive(activeState);
    }
}
