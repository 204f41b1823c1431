/*
 * Offers to open a hidden path when the player steps here. Entry stops the player's remaining
 * movement and, if both the popup and data services are registered, takes control away and shows a
 * confirmation popup. Every way out of the popup (cancel, paying, or the not-enough message) ends
 * by running the same delegate that returns control.
 */
using UnityEngine;

public class PathRevealerTileObject : MonoBehaviour, ITileListener
{
	[SerializeField]
	private AbstractPowerable pathBlocker;

	/// <summary>
	/// Set once the path is paid for; afterwards entries are ignored.
	/// </summary>
	private bool isPathUnlocked;

	[SerializeField]
	private int costToReveal = 2;

	void ITileListener.PerformEnterEventForOccupant(object occupant)
	{
		if (isPathUnlocked) return;

		MoveableObject moveableOccupant = occupant as MoveableObject;
		if (moveableOccupant == null) return;

		PlayerController player = moveableOccupant.GetComponent<PlayerController>();
		if (player == null) return;

		// The move path is cleared even when the services are missing; in that case control is
		// never taken away.
		moveableOccupant.ClearMovePath();

		if (!ServiceLocator.Has<PopupManager>() || !ServiceLocator.Has<DataManager>()) return;

		player.hasControl = false;
		player.shouldAcceptUserInput = false;

		// Shared by cancel, successful payment and the failure popup, so control is restored on
		// each outcome.
		System.Action resetDelegate = ()=>
		{
			player.hasControl = true;
			player.shouldAcceptUserInput = true;
		};

		Popup revealPathPopup = PopupFactory.CreateConfirmationPopup(
			"There seems to be a hidden path here. Would you like to spend " +
			costToReveal + " Butterfly(ies) to reveal the path?",
			()=>{HandlePopupConfirm(resetDelegate);},
			resetDelegate
		);

		ServiceLocator.Get<PopupManager>().ShowPopup(100, revealPathPopup, true);
	}

	void ITileListener.PerformExitEventForOccupant(object occupant)
	{
	}

	private void Start()
	{
	}

	private void HandlePopupConfirm(System.Action resetDelegate)
	{
		DataManager dataManager = ServiceLocator.Get<DataManager>();
		// Example with cost 2: a currency of 3 is reduced to 1 and the blocker is powered off; a
		// currency of 1 shows the not-enough popup instead.
		if (dataManager.GetCurrency() >= costToReveal)
		{
			dataManager.ModifyCurrency(-costToReveal);
			pathBlocker.SetPoweredState(PowerState.Off, false);
			isPathUnlocked = true;
			resetDelegate();
		}
		else
		{
			Popup notEnoughButterflies = PopupFactory.CreateSimplePopup("Seems like you do not have enough butterflies.",resetDelegate);
			ServiceLocator.Get<PopupManager>().ShowPopup(100, notEnoughButterflies, true);
		}
	}
}
