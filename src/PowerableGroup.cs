using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Concrete power receptacle class which is capable of setting the appropriate state for a group of unlockable objects. 
/// Extends Power receptibale with the needed logic to multiplex into several desired receptacles.
/// </summary>
public class PowerableGroup : AbstractPowerable {

/// <summary>
	/// A series of power receptacles which this single one will set the power state of.
	/// </summary>
	[SerializeField]
	private AbstractPowerable[] unlockables;
	
	/// <summary>
	/// The delay between sequential power operations.
	/// </summary>
	[SerializeField]
	private float sequentialOperationDelay;
	
	#region MonoBehaviour Methods
	void Start () {

	}
	#endregion
	
	/// <summary>
	/// The immediate flag is ignored; any running sequence is cancelled so a newer state is never
	/// overwritten by an older one finishing late.
	/// </summary>
	public override void SetPoweredState (PowerState powerState, bool immediate = false) {	
		StopAllCoroutines();
		StartCoroutine(PerformPowerOperation(powerState));
	}
	
	private IEnumerator PerformPowerOperation (PowerState isPowered) {
		for (int i = 0; i < unlockables.Length; i++) {
			unlockables[i].SetPoweredState(isPowered, false);
			
			// The delay also follows the last member, so a sequence of N members takes N times the
			// delay.
			yield return new WaitForSeconds(sequentialOperationDelay);
		}
	}
	
}
