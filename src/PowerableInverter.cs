/*
 * A power source whose state is always the opposite of another source's, passed on to its own
 * powerables. It listens to sourceToInvert's change event and inverts each new state before
 * storing and forwarding it.
 */
using UnityEngine;

public class PowerableInverter : AbstractPowerSource {

	/// <summary>
	/// The power source which the inverter is listening for power changes on. 
	/// </summary>
	[SerializeField] private AbstractPowerSource sourceToInvert;

	/// <summary>
	/// Awake runs before the base Start, so the Start captures the inverted state as the reset
	/// state and applies it to the powerables.
	/// </summary>
	private void Awake() {
		sourceToInvert.OnPowerSourceStateChange += HandleInvertSourcePowerStateChange;

		CurrentPowerState = GetOppositePowerState(sourceToInvert.CurrentPowerState);
	}

	protected override void OnDestroy () {
		base.OnDestroy();

		sourceToInvert.OnPowerSourceStateChange -= HandleInvertSourcePowerStateChange;
	}


	/// <summary>
	/// The argument is the watched source's state, not this one's; On becomes Off and anything else
	/// becomes On.
	/// </summary>
	protected override void SetPoweringState (PowerState newPowerState) {
		PowerState newState = GetOppositePowerState(newPowerState);	
		CurrentPowerState = newState;

		for (int i = 0; i < powerableObjects.Count; i++) {
			powerableObjects[i].SetPoweredState(newState);	
		}
	}

	protected override void OnDrawGizmosSelected () {
		Gizmos.color = Color.red;
		// Draw our Power state
		if (this != null && powerableObjects != null) {
			for (int i = 0; i < powerableObjects.Count; i++) {
				Gizmos.DrawLine(transform.position, powerableObjects[i].transform.position);
			}	
		}
	}


	private void HandleInvertSourcePowerStateChange (AbstractPowerSource source, PowerState newPowerState) {
		SetPoweringState(newPowerState);
	}

	private PowerState GetOppositePowerState (PowerState state) {
		return state == PowerState.On ? PowerState.Off : PowerState.On;
	}
}
