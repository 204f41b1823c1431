/*
 * Holds static events that any code can subscribe to, each paired with a method that raises it.
 * Subscriber lists live as long as the application, so a listener stays attached until it removes
 * itself.
 */
using System;

/// <summary>
/// Game-wide events: each raiser tells the listeners of its event.
/// </summary>
public static class EventDispatcher
{
    public delegate void PlayerSpawnDelegate(PlayerController player);

    public static event Action OnPlayerLeavingLevel;
    public static event Action OnPlayerActivatedWarpTile;
    public static event PlayerSpawnDelegate OnPlayerSpawn;
    public static event Action OnFullScreenDialogueOpen;
    public static event Action OnFullScreenDialogueClose;
    public static event Action<bool> OnGamePause;

    public static void PlayerLeavingLevel()
    {
        // The null check matters because invoking an event with no subscribers would throw a
        // NullReferenceException.
        if (OnPlayerLeavingLevel != null)
        {
            OnPlayerLeavingLevel();
        }
    }

    public static void PlayerWarpEvent()
    {
        if (OnPlayerActivatedWarpTile != null)
        {
            OnPlayerActivatedWarpTile();
        }
    }

    /// <summary>
    /// The spawning player is passed unchanged to every listener.
    /// </summary>
    public static void PlayerSpawning(PlayerController player)
    {
        if (OnPlayerSpawn != null)
        {
            OnPlayerSpawn(player);
        }
    }

    public static void FullScreenDialogueStarting()
    {
        if (OnFullScreenDialogueOpen != null)
        {
            OnFullScreenDialogueOpen();
        }
    }

    public static void FullScreenDialogueEnding()
    {
        if (OnFullScreenDialogueClose != null)
        {
            OnFullScreenDialogueClose();
        }
    }

    /// <summary>
    /// The flag is forwarded exactly as the caller gives it.
    /// </summary>
    public static void PauseStateChanged(bool paused)
    {
        if (OnGamePause != null)
        {
            OnGamePause(paused);
        }
    }
}
