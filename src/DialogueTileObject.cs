using UnityEngine;

using Prime31;

/// <summary>
/// Dialogue that hesitates the player from moving.
/// </summary>
public class DialogueTileObject : MonoBehaviour, ITileListener
{
	[SerializeField]
	private string textToDisplay;

	[SerializeField]
	private GameObject mountainSprite;

	[Range(0, 100)]
	[SerializeField]
	private int percentChanceToSpawn;

	/// <summary>
	/// The level view controller reference.
	/// </summary>
	private LevelViewController levelViewController;

	/// <summary>
	/// Whether the dialogue has already been displayed.
	/// </summary>
	private bool hasDisplayedDialogue;

	/// <summary>
	/// The player controller reference.
	/// </summary>
	private PlayerController playerControllerReference;

	/// <summary>
	/// The reward reference.
	/// </summary>
	private RewardData rewardReference;

	#region ITileListener

	/// <summary>
	/// Hanles a tile listener enter event.
	/// </summary>
	void ITileListener.PerformEnterEventForOccupant(object occupant)
	{
		if (hasDisplayedDialogue)
		{
			return;
		}

		MoveableObject moveable = occupant as MoveableObject;
		if(moveable == null)
		{
			return;
		}
		// Non-player movers are ignored and do not use up the dialogue.
		this.playerControllerReference = moveable.GetComponent<PlayerController>();
		if (playerControllerReference == null)
		{
			return;
		}

		// stop the player from moving
		moveable.ClearMovePath();

		// The dialogue counts as used even if a required service is missing below and no popup is
		// shown.
		hasDisplayedDialogue = true;

		if (!ServiceLocator.Has<DataManager>() || !ServiceLocator.Has<PopupManager>() || !ServiceLocator.Has<NarrativeController>())
		{
			return;
		}

		DataManager dataManager = ServiceLocator.Get<DataManager>();

		// The reward is chosen when the player enters the tile and is kept for the confirm and
		// tweet callbacks.
		this.rewardReference = dataManager.GetRandomAvailableReward(this.levelViewController.GiantForLevel);

		// Control is removed here; every popup path below passes ReenableTouches so control can be
		// restored.
		this.playerControllerReference.hasControl = false;
		levelViewController.shouldAcceptUserInput = false;

		Popup popup = null;

		// if there is no reward, or the player cannot tweet yet and a predefined dialogue is set, show simple popup
		bool canTweet = GiantsUtils.CanPlayerTweet();
		// A negative Cost marks a reward paid with a tweet instead of currency.
		if (rewardReference == null || (rewardReference.Cost < 0 && !canTweet && !string.IsNullOrEmpty(textToDisplay)))
		{
			popup = PopupFactory.CreateSimplePopup(this.textToDisplay, ReenableTouches);
		} else
		{
			string text = string.Empty;
			if (rewardReference.Cost < 0)
			{
				text = string.Format("Tell me about the last time you felt {0}?", ServiceLocator.Get<DataManager>().GetTwitterTopic(levelViewController.GiantForLevel));
			} else
			{
				text = string.Format("Hey! Give me {0} butterfly(ies) and I'll give you something cool!", rewardReference.Cost);
			}
			popup = PopupFactory.CreateConfirmationPopup(text, OnConfirmPressed, ReenableTouches);
		}

		ServiceLocator.Get<PopupManager>().ShowPopup(100, popup, true);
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
	/// Caches component references.
	/// </summary>
	private void Start()
	{
		this.levelViewController = GetComponentInParent<LevelViewController>();
		float percent = percentChanceToSpawn / 100f;
		// A null mountainSprite means the dialogue always appears. Otherwise it appears with
		// roughly percentChanceToSpawn percent chance, and a failed roll disables it for the whole
		// level.
		if (mountainSprite != null && Random.value > percent)
		{
			this.mountainSprite.SetActive(false);
			hasDisplayedDialogue = true;
		}
	}

	/// <summary>
	/// Called when the "Yes" option is pressed.
	/// </summary>
	private void OnConfirmPressed()
	{
		DataManager dataManager = ServiceLocator.Get<DataManager>();
		Popup popup = null;

		if (rewardReference.Cost < 0)
		{
			string hashTag = "#projgiants";
			const int maxTextLength = 140;
			// The input limit leaves room for the hashtag and one space. With a 140 limit and the
			// 11-character hashtag, that gives 140 - 11 - 1 = 128 characters.
			int inputMaxLength = maxTextLength - hashTag.Length - 1;
			popup = PopupFactory.CreateInputPopup("Tweet about your feelings!", inputMaxLength, HandleTextInput, ShowFailTwitterUpdatePopup);
		} else
		{
			// do the purchase if individual can afford it
			if (rewardReference.Cost <= dataManager.GetCurrency())
			{
				// The reward is redeemed before the currency is deducted.
				dataManager.RedeemReward(rewardReference);
				dataManager.ModifyCurrency(-rewardReference.Cost);
				HandlePurchaseSuccess();
			// otherwise pop up a notification
			} else
			{
				popup = PopupFactory.CreateSimplePopup("You do not have enough butterflies!", ReenableTouches);
			}
		}

		if (popup != null)
		{
			ServiceLocator.Get<PopupManager>().ShowPopup(100, popup, true);	
		}	
	}

	/// <summary>
	/// Handles the purchase success.
	/// </summary>
	private void HandlePurchaseSuccess()
	{
		System.Type rewardType = this.rewardReference.GetType();
		// A narrative reward plays its story on the narrator's canvas instead of a popup, and
		// control comes back when the story ends.
		if (rewardType == typeof(NarrativeRewardData))
		{
			(rewardReference as NarrativeRewardData).DialogueDataObject.SetupDialogue(GiantsDialogueManager.DialogueContexts.NarratorDialogueCanvas, delegate(DialogueController controller) {
				controller.DialogueOver += ReenableTouches;
			}, true);
		} else
		{
			string name = null;

			if (rewardType == typeof(CustomizationRewardData))
			{
				CustomizationRewardData customizationReward = (rewardReference as CustomizationRewardData);
				name = customizationReward.Name;

				// update the player appearance
				DataManager dataManager = ServiceLocator.Get<DataManager>();
				PlayerAppearanceController playerAppearance = playerControllerReference.GetComponentInChildren<PlayerAppearanceController>();
				CustomizationManager customizationManager = ServiceLocator.Get<CustomizationManager>();

				if (customizationReward.Type == CustomizationType.Outfit)
				{
					dataManager.SetCurrentPlayerOutfitName(customizationReward.Data);
					playerAppearance.ApplyPlayerOutfit(customizationManager.GetCurrentPlayerOutfit());
				} else if (customizationReward.Type == CustomizationType.Hair)
				{
					dataManager.SetCurrentPlayerHairName(customizationReward.Data);
					playerAppearance.ApplyPlayerHair(customizationManager.GetCurrentPlayerHair());
				}

				// Control comes back both from the particle callback and from the popup below, so
				// ReenableTouches can run twice.
				playerAppearance.PlayOutfitChangeParticles(ReenableTouches);
			} else
			{
				VillageDecorationRewardData villageDecorationReward = (rewardReference as VillageDecorationRewardData);
				name = villageDecorationReward.Name;
			}

			Popup popup = PopupFactory.CreateSimplePopup(string.Format("You get {0}", name), ReenableTouches);
			ServiceLocator.Get<PopupManager>().ShowPopup(100, popup, true);
		}
	}

	/// <summary>
	/// Re-enables the touches.
	/// </summary>
	private void ReenableTouches()
	{
		this.playerControllerReference.hasControl = true;
		levelViewController.shouldAcceptUserInput = true;
	}

	/// <summary>
	/// Hides the narrative.
	/// </summary>
	private void HideNarrative()
	{
		NarrativeController narrativeController = ServiceLocator.Get<NarrativeController>();
		narrativeController.HideNarrative(ReenableTouches);
		levelViewController.OnScreenTapped -= HideNarrative;
	}

	/// <summary>
	/// Handles text input text.
	/// </summary>
	/// <param name="inputText">Text input.</param>
	private void HandleTextInput(string inputText)
	{
		inputText = inputText.Trim() + " #projgiants";
		// Both handlers unsubscribe both events, so only one of finish or fail runs for each post.
		TwitterManager.requestDidFinishEvent += HandleTwitterRequestFinished;
		TwitterManager.requestDidFailEvent += HandleTwitterRequestFailed;
		TwitterAndroid.postStatusUpdate(inputText);
	}

	/// <summary>
	/// Callback that handles the tweet sheet complete for twitters.
	/// </summary>
	/// <param name="isSuccessful">If set the <c>true</c> is successful.</param>
	private void HandleTweetSheetComplete(bool isSuccessful)
	{
		TwitterManager.tweetSheetCompletedEvent -= HandleTweetSheetComplete;
		
		if (isSuccessful)
		{
			ServiceLocator.Get<DataManager>().RedeemReward(rewardReference);
			HandlePurchaseSuccess();
		} else
		{
			ShowFailTwitterUpdatePopup();
		}
	}

	/// <summary>
	/// Callback that handles the twitter request finished.
	/// </summary>
	/// <param name="data">Data.</param>
	private void HandleTwitterRequestFinished(object data)
	{
		TwitterManager.requestDidFinishEvent -= HandleTwitterRequestFinished;
		TwitterManager.requestDidFailEvent -= HandleTwitterRequestFailed;
		// The tweet pays for the reward.
		ServiceLocator.Get<DataManager>().RedeemReward(rewardReference);
		this.HandlePurchaseSuccess();
	}

	/// <summary>
	/// Handles the twitter request failure.
	/// </summary>
	/// <param name="reason">Reason.</param>
	private void HandleTwitterRequestFailed(string reason)
	{
		TwitterManager.requestDidFinishEvent -= HandleTwitterRequestFinished;
		TwitterManager.requestDidFailEvent -= HandleTwitterRequestFailed;
		DebugUtils.LogError("Twitter post status update failed: " + reason);
		ShowFailTwitterUpdatePopup();
	}

	/// <summary>
	/// Shows the fail twitter update popup.
	/// </summary>
	private void ShowFailTwitterUpdatePopup()
	{
		Popup popup = PopupFactory.CreateSimplePopup("Okay.... :(", ReenableTouches);
		ServiceLocator.Get<PopupManager>().ShowPopup(100, popup, true);
	}
}
