using UnityEngine;

/// <summary>
/// A power source the player switches on by stepping onto its tile; SwitchOff turns it off.
/// </summary>
public class SwitchTileObject : AbstractPowerSource, ITileListener
{
	public delegate void SwitchDelegate(SwitchTileObject theSwitch);

	public event SwitchDelegate OnSwitchOnEvent;
	public event SwitchDelegate OnSwitchOffEvent;

	void ITileListener.PerformEnterEventForOccupant(object occupant)
	{
		MoveableObject moveable = occupant as MoveableObject;
		if (moveable != null && moveable.GetComponent<PlayerController>() != null)
		{
			SetPoweringState(PowerState.On);
		}
	}

	void ITileListener.PerformExitEventForOccupant(object occupant)
	{
	}

	public void SwitchOff()
	{
		SetPoweringState(PowerState.Off);
	}

	/// <summary>
	/// Only a change powers the powerables and raises the switch's event.
	/// </summary>
	protected override void SetPoweringState(PowerState newPowerState)
	{
		if (newPowerState == CurrentPowerState)
		{
			return;
		}
		CurrentPowerState = newPowerState;
		for (int i = 0; i < powerableObjects.Count; i++)
		{
			powerableObjects[i].SetPoweredState(newPowerState);
		}
		SwitchDelegate switchEvent = newPowerState == PowerState.On ? OnSwitchOnEvent : OnSwitchOffEvent;
		if (switchEvent != null)
		{
			switchEvent(this);
		}
	}
}
