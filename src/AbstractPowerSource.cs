using UnityEngine;
using UnityEngine.Serialization;
using System.Collections.Generic;


/// <summary>
/// Base class for a power source. Defines various methods for power state control and maintains power state. 
/// Abstract SetPoweringState method to be implemented by subclasses, so that each source's unique way of determining a power state can be maintained.
/// </summary>
public abstract class AbstractPowerSource : MonoBehaviour {

	#region Instance Variables

	#region Inspector

	[SerializeField][FormerlySerializedAs("unlockableObjects")][Header("----- List of Powerable objects -----")]
	protected List<AbstractPowerable> powerableObjects;

	#endregion
	#region Private

	[SerializeField]
	protected PowerState currentPowerState = PowerState.Off;

	/// <summary>
	/// Overwritten in Start with the serialized state, which level reset returns to.
	/// </summary>
	private PowerState originalPowerState = PowerState.Off; // assume power sources are off by default

	#endregion
	#region Delegates	
	public delegate void PowerSourceStateEventDelegate (AbstractPowerSource powerSource, PowerState newState);
	public event PowerSourceStateEventDelegate OnPowerSourceStateChange;
	#endregion
	
	#endregion
	
	#region Accessors
	/// <summary>
	/// The setter raises the change event only on a real change, so assigning the same state again
	/// notifies nobody.
	/// </summary>
	public PowerState CurrentPowerState {
		get {
			return currentPowerState;
		}
		set {
			if (value != currentPowerState) {
				currentPowerState = value;
				RaisePowerSourceStateChangeEvent(value);
			}
		}
	}
	
	public bool IsPowered {
		get {
			return CurrentPowerState == PowerState.On;
		}
	}
	#endregion
	
	#region MonoBehaviour Methods

	protected virtual void Start () {
		// Must run before any state change, or a reset would restore a later state instead of the
		// level's starting one.
		originalPowerState = CurrentPowerState;	// Capture our initial power state to return to it once level is reset.

		// Apply initial power state to each powerable unlockable in our list.
		for (int i = 0; i < powerableObjects.Count; i++) {
			// The base state is recorded on each powerable before the immediate first apply.
			powerableObjects[i].SetBasePowerState(originalPowerState);
			powerableObjects[i].SetPoweredState(CurrentPowerState, true);
		}

		// Assumes the level controller exists by Start; OnDestroy removes the handler again.
		LevelViewController.levelController.OnLevelReset += ResetPowerSource; // Reset our power source.
	}

	protected virtual void OnDestroy() {
		LevelViewController.levelController.OnLevelReset -= ResetPowerSource;
	}

	/// <summary>
	///	Used to reset our source's power state. 
	/// </summary>
	public virtual void ResetPowerSource() {
		// Raises the change event only if the state actually differs, but the powerables below are
		// always re-applied instantly.
		CurrentPowerState = originalPowerState; // Reset power state to initial value.
		// Apply the reset power value to each of our powerable objects.
		for (int i = 0; i < powerableObjects.Count; i++) {
			powerableObjects[i].SetPoweredState(CurrentPowerState, true);
		}	
	}
	#endregion

	protected void RaisePowerSourceStateChangeEvent (PowerState newPowerState) {
		if (OnPowerSourceStateChange != null) {
			OnPowerSourceStateChange(this, newPowerState);
		}
	}

	/// <summary>
	/// Abstract method to require subclasses to define how then handle the compilation of various power source components to get a single result to set their powerable components.
	/// </summary>
	/// <param name="isPowered">The power state to apply.</param>
	protected abstract void SetPoweringState(PowerState isPowered);

	protected virtual void OnDrawGizmosSelected () {
		// draw lines to our powerable objects
		Gizmos.color = Color.white;
		// Null checks matter because gizmos draw in the editor while the list is still being
		// filled in.
		if (this != null && powerableObjects != null) {
			for (int i = 0; i < powerableObjects.Count; i++) {
				if (powerableObjects[i] != null) {
					Gizmos.DrawLine(transform.position, powerableObjects[i].transform.position);
				}
			}
		}
	}
}
