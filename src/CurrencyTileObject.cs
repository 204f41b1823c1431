using UnityEngine;

/// <summary>
/// When the player collects a currency tile, the player gets a configured amount of currency.
/// </summary>
public class CurrencyTileObject : MonoBehaviour, ITileListener
{
    /// <summary>
    /// The collect trigger for animation.
    /// </summary>
    private const string COLLECT_ANIMATION_TRIGGER = "Pickup";
    
    /// <summary>
    /// The animation over flag for the collect animation.
    /// </summary>
    private const string COLLECT_ANIMATION_OVER_FLAG = "AnimOver";

	/// <summary>
	/// The object's animator reference.
	/// </summary>
	[SerializeField]
	private MecanimController objectAnimator;
    
    /// <summary>
    /// The amount of currency to award.
    /// </summary>
    [SerializeField]
    private int currencyAmount = 1;
    
    /// <summary>
    /// The chance the currency will spawn.
    /// </summary>
    [Range(0, 100)]
    [SerializeField]
    private int percentChanceToSpawn = 25;

    /// <summary>
    /// Whether the currency can be redeemed.
    /// </summary>
    private bool canBeRedeemed = true;

	#region ITileListener

	/// <summary>
	/// Handles when a player or other movable object enters the tile.
	/// </summary>
	/// <param name="occupant">The MoveableObject that entered.</param>
	void ITileListener.PerformEnterEventForOccupant(object occupant)
	{
        // Each tile pays out at most once, and a tile that failed its spawn roll never pays.
        if (!canBeRedeemed)
        {
            return;
        }
        
        MoveableObject moveable = occupant as MoveableObject;
        if(moveable == null)
        {
            return;
        }
        // Only movers that carry a PlayerController collect; other moveables pass over the tile.
        PlayerController playerControl = moveable.GetComponent<PlayerController>();
        if (playerControl == null)
        {
            return;
        }

		objectAnimator.RegisterOneShot(COLLECT_ANIMATION_OVER_FLAG, ()=>{
			objectAnimator.gameObject.SetActive(false);
	    });

		objectAnimator.Trigger(COLLECT_ANIMATION_TRIGGER);
		
        // The flag is cleared before the currency is awarded, so re-entry during the pickup
        // animation cannot pay again.
        canBeRedeemed = false;
        
        // With no DataManager registered, the pickup animation still plays but no currency is
        // awarded.
        if (ServiceLocator.Has<DataManager>())
        {
			ServiceLocator.Get<DataManager>().ModifyCurrency(currencyAmount);
        }
    }
    
	/// <summary>
	/// Handles the occupant exiting the tile.
	/// </summary>
	/// <param name="occupant">The MoveableObject that exited.</param>
	void ITileListener.PerformExitEventForOccupant(object occupant)
    {
    }

    #endregion

	/// <summary>
	/// Setup.
	/// </summary>
    private void Start()
    {
        // Random.Range over ints excludes 100, so values run 0 to 99. A value of 25 spawns on rolls
        // 0 through 24, which is 25 in 100 rolls.
        int chance = Random.Range(0, 100);
        if (chance >= percentChanceToSpawn)
        {
            this.canBeRedeemed = false;
			objectAnimator.gameObject.SetActive(false);
        }
    }
}
