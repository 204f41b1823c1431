/*
 * Declares a receiver of attacks from a spike tile object.
 */
using UnityEngine;

public interface ISpikeable
{
	void RecieveSpikeAttack (SpikeTileObject spikeObject);
}
