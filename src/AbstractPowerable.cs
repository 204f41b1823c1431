/*
 * Base for powered receivers: subclasses implement SetPoweredState, and sources store their
 * initial state through SetBasePowerState.
 */
using UnityEngine;

public abstract class AbstractPowerable : MonoBehaviour {

	protected PowerState basePoweredState;

	public abstract void SetPoweredState(PowerState powerState, bool immediate = false);

	public void SetBasePowerState(PowerState state) {
		basePoweredState = state;
	}
}
