using UnityEngine;

/// <summary>
/// Triggers an animation.
/// </summary>
public class AnimationTriggerTileObject : MonoBehaviour, ITileListener
{
    /// <summary>
    /// The reset trigger.
    /// </summary>
    private const string RESET_TRIGGER = "Reset";

    /// <summary>
    /// The objects with an animation.
    /// </summary>
    [SerializeField]
    private MecanimController[] animationObjects;

    /// <summary>
    /// The parameter to supply to the trigger.
    /// </summary>
    [SerializeField]
    private string triggerParam = string.Empty;

    /// <summary>
    /// Whether the trigger is a one shot or not.
    /// </summary>
    [SerializeField]
    private bool isOneShot = true;

    /// <summary>
    /// Whether the trigger was hit or not.
    /// </summary>
    private bool wasTriggered;
	
	#region ITileListener

	/// <summary>
	/// Hanles a tile listener enter event.
	/// </summary>
	void ITileListener.PerformEnterEventForOccupant(object occupant)
	{
        // One-shot triggers ignore every entry after the first. Repeatable triggers fire on every
        // player entry.
        if (wasTriggered && isOneShot)
        {
			return;
        }
        
        MoveableObject moveable = occupant as MoveableObject;
        if (moveable != null && moveable.CompareTag("Player"))
        {
			TriggerAnimations();
			this.wasTriggered = true;
        }
    }
    
	/// <summary>
	/// Hanles a tile listener exit event.
	/// </summary>
	void ITileListener.PerformExitEventForOccupant(object occupant)
    {
    }

    #endregion

	private void Awake()
	{
	}

	/// <summary>
	/// Setup.
	/// </summary>
    private void Start()
    {
        this.wasTriggered = false;
        LevelViewController.levelController.OnLevelReset += HandleLevelReset;
    }

    /// <summary>
    /// Cleanup.
    /// </summary>
    private void OnDestroy()
    {
        if (LevelViewController.levelController != null) { 
            LevelViewController.levelController.OnLevelReset -= HandleLevelReset;
        }
    }

    /// <summary>
    /// Handles the level reset.
    /// </summary>
    private void HandleLevelReset()
    {
        // A one-shot trigger can fire again after a reset.
        this.wasTriggered = false;
        for (int i = 0; i < this.animationObjects.Length; ++i)
        {
			this.animationObjects[i].Trigger(RESET_TRIGGER);    
        }
    }

    /// <summary>
    /// Triggers the animations.
    /// </summary>
    private void TriggerAnimations()
    {
        for (int i = 0; i < this.animationObjects.Length; ++i)
        {
			this.animationObjects[i].Trigger(this.triggerParam);
        }
    }

    /// <summary>
    /// Draws Gizmos.
    /// </summary>
    private void OnDrawGizmosSelected()
    {
        if (animationObjects == null)
        {
            return;
        }

        for (int i = 0; i < animationObjects.Length; ++i)
        {
			Gizmos.color = Color.magenta;
			Gizmos.DrawLine(transform.position, animationObjects[i].transform.position);
        }
    }
}
