using UnityEngine;
using UnityEngine.Serialization;

/// <summary>
/// Concrete class to Encompass the various operations needed to handle power states for anything which is considered a power source.
/// Mainly this class holds its power state and is used to next power states for unlocakble objects if needed.
/// </summary>
public class GroupedPowerSource : AbstractPowerSource {
	#region Instance Variables
	#region Inspector
	
	// Gives power source the capability to be powered in a unique way. 
	public enum PowerSourceBehaviour {And, Or};	
	[SerializeField]
	private PowerSourceBehaviour sourceBehaviour;
	
	// The various components which make up our single power source	
	[SerializeField]
	private AbstractPowerSource [] componentPowerSources;
	
	#endregion
	#endregion
	#region MonoBehaviour Methods

	/// <summary>
	/// Base Start applies the serialized state first; UpdatePowerState then overrides it with the
	/// gate result.
	/// </summary>
	protected override void Start () {

        base.Start();

		// bind our component power source events.
		for (int i = 0; i < componentPowerSources.Length; i++) {
			componentPowerSources[i].OnPowerSourceStateChange += HandlePowerSourceChange;
		}

		// Evaluates once so the gate matches its inputs even if no input changes later.
		UpdatePowerState();
	}
	
	protected override void OnDestroy() {
		// unbind our component power source events.
		for (int i = 0; i < componentPowerSources.Length; i++) {
			componentPowerSources[i].OnPowerSourceStateChange -= HandlePowerSourceChange;
		}
		base.OnDestroy();
	}
	#endregion
	
	#region Protected Methods
	/// <summary>
	/// Using or and and to set the power state of our contained power sources is mimicing a logic gate. 
	/// The function evaluates the on/off state of it power sources to determine its power state and information about its behaviour to set that result. 
	/// </summary>
	/// <param name="newPowerState">The new power state.</param>
	protected override void SetPoweringState (PowerState newPowerState) {
		// Powerables are touched only on a real change, so repeated input events with the same
		// outcome cause no re-animation.
		bool newStateDoesDiffer = currentPowerState != newPowerState;

		if (newStateDoesDiffer) {
			CurrentPowerState = newPowerState;

			// set the power state of each powerable object.
			for (int j = 0; j < powerableObjects.Count; j++) {
				powerableObjects[j].SetPoweredState(newPowerState);	
			}
		}
	}
	
	protected override void OnDrawGizmosSelected () {
		Gizmos.color = Color.blue;
		// Draw our series of sources.
		if (this != null && componentPowerSources != null) {
			for (int i = 0; i < componentPowerSources.Length; i++) {
				Gizmos.DrawLine(transform.position, componentPowerSources[i].transform.position);
			}
		}	
		
		base.OnDrawGizmosSelected();
	}
	#endregion
		
	#region Private Methods
	/// <summary>
	/// Handles a change in the power state of a contained power source.
	/// </summary>
	/// <param name="source">Source.</param>
	/// <param name="newState">New state.</param>
	private void HandlePowerSourceChange (AbstractPowerSource source, PowerState newState) {
		UpdatePowerState();
	}

	/// <summary>
	/// Updates our current state.
	/// </summary>
	private void UpdatePowerState () {
		// The gate result is reduced to On or Off before being applied.
		PowerState state = CheckComponentPowerSources() ? PowerState.On : PowerState.Off;
		SetPoweringState(state);
	}

	/// <summary>
	/// Checks the state of our power source components.
	/// </summary>
	/// <returns><c>true</c>, if component power sources was checked, <c>false</c> otherwise.</returns>
	private bool CheckComponentPowerSources () {
		// Returns early on the first deciding input: an Off for And, an On for Or.
		for (int i = 0; i < componentPowerSources.Length; i++) {
			// If we have an And operation and find a point of Off we simply return false
			if (sourceBehaviour == PowerSourceBehaviour.And && componentPowerSources[i].CurrentPowerState == PowerState.Off) {
				return false;	
			}
			// If we find anything that is On for the Or operation, return true!
			else if (sourceBehaviour == PowerSourceBehaviour.Or && componentPowerSources[i].CurrentPowerState == PowerState.On) {
				return true;
			} 
		}
		
		// Giving an Or operation specific treatment is not necessary as the result it will return will always be determined to be false when hitting this line.
		if (sourceBehaviour == PowerSourceBehaviour.And) {
			return true;
		}
		
		return false;
	}
	#endregion
}
