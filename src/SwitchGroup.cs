using System;
using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// A group class that allows connecting switches and triggering events based on the status of 
/// member switches.
/// </summary>
public class SwitchGroup : MonoBehaviour
{
	public delegate void SwitchGroupDelegate(SwitchGroup group);	
	
    /// <summary>
    /// A list of switches in the group.
    /// </summary>
    [SerializeField]
    private List<SwitchTileObject> switchesInGroup;
    
    /// <summary>
    /// A list of AbstractPowerable objects to unlock when the condition is met.
    /// </summary>
    [SerializeField]
    private List<AbstractPowerable> unlockables; 
    
    /// <summary>
    /// Whether the switches in the group have to be 
    /// activated in order, or simply activated within a certain time.
    /// </summary>
    [SerializeField]
    private bool isOrdered;
    
    /// <summary>
    /// The amount of time in seconds until a switch is reset after 
    /// being activated.
    /// </summary>
    [SerializeField]
    private float timer;

	/// <summary>
	/// The index of the switch that should be triggered.
	/// </summary>
	private int currentSwitchIndex;

	/// <summary>
	/// The remaining time.
	/// </summary>
	private float remainingTime;
	
	/// <summary>
	/// The colour used to draw the group's gizmos.
	/// </summary>
	[SerializeField]
	private Color gizmoGroupColour = Color.magenta;
    
    /// <summary>
    /// Whether the group's condition is currently met.
    /// </summary>
    private bool isConditionMet;

	#region Events
	
	/// <summary>
	/// Occurs when on switch group condition met.
	/// </summary>
	public event SwitchGroupDelegate OnSwitchGroupConditionMet; 
	
	/// <summary>
	/// Occurs when on switch group condition unmet.
	/// </summary>
	public event SwitchGroupDelegate OnSwitchGroupConditionUnmet; 
	#endregion
	
	#region Built in methods

	/// <summary>
	/// Initialize and register for OnPoweredStatusChanged events from  member switches.
	/// </summary>
    private void Start()
    {
        VerifySerializedFields();
        
        // Ordered groups use the order of switchesInGroup as the required activation sequence.
        for(int i = 0, count = this.switchesInGroup.Count; i < count; ++i)
        {
            SwitchTileObject currentSwitch = switchesInGroup[i];
            if (isOrdered)
            {
                currentSwitch.OnSwitchOnEvent += OnOrderedSwitchTurnedOn;
            } else 
            {
                currentSwitch.OnSwitchOnEvent += OnAnySwitchTurnedOn;
            }
            currentSwitch.OnSwitchOffEvent += OnSwitchTurnedOff;
        }
    }
    
	/// <summary>
	/// Handle the behaviour of the group.
	/// </summary>
	private void Update()
	{	
		// A timer of zero or less means the condition never expires on its own; Update does
		// nothing once the countdown is not running.
		if (timer <= 0 || remainingTime <= 0)
		{
			return;
		}
		
		if (this.remainingTime > 0)
		{
			this.remainingTime -= Time.deltaTime;
		}
		if (this.remainingTime <= 0)
		{
			// On expiry the condition is withdrawn before the switches are reset, and an ordered
			// sequence starts again. Resetting may raise OnSwitchTurnedOff, which returns early
			// because the condition is already unmet.
			HandleConditionUnmet();
			currentSwitchIndex = 0;
			ResetSwitches();
		} 
	}

	/// <summary>
	/// Draws the gizmos.
	/// </summary>
	private void OnDrawGizmos()
	{
		if (switchesInGroup == null)
		{
			return;
		}
		
		for (int i = 0, count = switchesInGroup.Count; i < count; ++i)
		{	
			SwitchTileObject currentSwitch = switchesInGroup[i];
			
			// don't draw if switch is missing
			if (currentSwitch == null)
			{
				continue;
			}
			
			// Each switch draws i+1 rings, and the base size shrinks with position. For example,
			// with a TileSize of 1, the third switch (i=2) uses a base of 1/12 and draws rings of
			// 1/12, 2/12 and 3/12, so the order shows in the editor.
			float sphereSize = TileConstants.TileSize * 0.25f / (i + 1);
			int sphereCount = 0;
			
			Gizmos.color = gizmoGroupColour;
			while (sphereCount <= i)
			{
				++sphereCount;
				Gizmos.DrawWireSphere(currentSwitch.transform.position, sphereSize * sphereCount);
			}

			if (currentSwitch.IsPowered)
			{
				Gizmos.color = Color.green;
			} else
			{
				Gizmos.color = Color.red;
			}
			Gizmos.DrawWireCube(currentSwitch.transform.position, Vector2.one * TileConstants.TileSize * 0.5f);
		}
	}
    #endregion

    /// <summary>
    /// Resets all the switches in the group.
    /// </summary>
    public void ResetSwitches()
    {
        for (int i = 0, count = switchesInGroup.Count; i < count; ++ i)
        {
            SwitchTileObject currentSwitch = switchesInGroup[i];
            currentSwitch.SwitchOff();
        }
    }

    /// <summary>
    /// Handle switch on events that have an order.
    /// </summary>
    /// <param name="theSwitch"></param>
    private void OnOrderedSwitchTurnedOn(SwitchTileObject theSwitch)
    {
        // Turning on an earlier switch, or one not in the list (index -1), is ignored. Only a
        // switch ahead of the expected one restarts the sequence.
        int index = switchesInGroup.IndexOf(theSwitch);
        if (index == currentSwitchIndex)
        {
            currentSwitchIndex++;
            // The condition is met once every switch has been turned on in sequence.
            if (currentSwitchIndex == switchesInGroup.Count)
            {
                HandleConditionMet();
            }
        } else if (index > this.currentSwitchIndex) 
        {
            // The index is set back to zero before ResetSwitches, so the off events raised by the
            // reset see a fresh sequence.
            currentSwitchIndex = 0;
            ResetSwitches();
        }
    }
    
    /// <summary>
    /// Called when any switch is turned on (without a specific order).
    /// </summary>
    /// <param name="theSwitch"></param>
    private void OnAnySwitchTurnedOn(SwitchTileObject theSwitch)
    {
        // Any order is accepted; the condition holds once every switch is powered at the same
        // time.
        if (switchesInGroup.TrueForAll(delegate(SwitchTileObject switchObject) 
        {
            return switchObject.IsPowered;
        }))
        {
            HandleConditionMet();
        }
    }
    
    /// <summary>
    /// Called when any switch in the group is turned off.
    /// </summary>
    /// <param name="theSwitch"></param>
    private void OnSwitchTurnedOff(SwitchTileObject theSwitch)
    {
        // Any switch going off cancels the countdown and withdraws the condition immediately.
        this.remainingTime = 0;
        this.HandleConditionUnmet();
    }
    
    /// <summary>
    /// Handles when the condition is met.
    /// </summary>
    private void HandleConditionMet()
    {
        // This guard keeps listeners and unlockables from firing twice while the condition already
        // holds.
        if (isConditionMet)
        {
            return;
        }
        isConditionMet = true;
        
        if (timer > 0)
        {
            remainingTime = timer;
        }
        
        if (this.OnSwitchGroupConditionMet != null) 
        {
            this.OnSwitchGroupConditionMet(this);
        }
        
        if (this.unlockables != null) 
        {
            for (int i = 0; i < this.unlockables.Count; ++i)
            {
                // Meeting the condition powers the unlockables Off, and losing it powers them On.
                this.unlockables[i].SetPoweredState(PowerState.Off, false);
            }
        }
    }
    
    /// <summary>
    /// Handles the condition should no longer be met.
    /// </summary>
    private void HandleConditionUnmet()
    {
        if (!isConditionMet)
        {
            return;
        }
        isConditionMet = false;
        
        this.remainingTime = 0;
        
        if (this.OnSwitchGroupConditionUnmet != null) 
        {
            this.OnSwitchGroupConditionUnmet(this);
        }
            
        if (this.unlockables != null) 
        {
            for (int i = 0; i < this.unlockables.Count; ++i)
            {
                this.unlockables[i].SetPoweredState(PowerState.On, false);
            }
        }
    }

    /// <summary>
    /// Verifies the serialized fields.
    /// </summary>
    private void VerifySerializedFields()
    {
    }
}
