/*
 * Moves a villager between random points of a BoxCollider area, idling for a random time between
 * moves and mirroring its x scale to face the walk direction. Start places it on a random point
 * when an area is set; Update then counts down idle time, picks a target and steps toward it at
 * moveSpeed, triggering Idle or Walk on state changes. Its face comes from the latest awakened
 * giant's emotion, and ShowRandomDialogue pauses walking until the popup is dismissed.
 */
using System;
using UnityEngine;

public class VillagerController : MonoBehaviour
{

	[Serializable]
	public struct VillagerExpression
	{
		[SerializeField]
		private GameObject apathyFace;
		[SerializeField]
		private GameObject[] emotionFaces;

		public Emotion SetRandomFace( Emotion emotion )
		{
			// The int overload excludes the upper bound, so Happy rolls -1 or 0 and Apathy gives
			// -1.
			int faceIndex = UnityEngine.Random.Range( -1, (int)emotion );

			bool facesSet = false;
			for( int i = 0; i < emotionFaces.Length; i++ )
			{
				bool match = ( i == faceIndex );
				bool hasObject = ( emotionFaces[i] != null );
				facesSet |= ( hasObject && match );
				if( hasObject )
				{
					emotionFaces[i].SetActive( match );
				}
			}

			// A miss falls back to the highest existing face from the emotion down; with Happy and
			// a roll of -1, face 1 shows if present, else face 0.
			if( !facesSet && emotion != Emotion.Apathy )
			{
				faceIndex = -1;
				for( int i = (int)emotion; i >= 0; i-- )
				{
					if( emotionFaces[i] != null )
					{
						emotionFaces[i].SetActive( true );
						faceIndex = i;
						break;
					}
				}
			}

			apathyFace.SetActive( faceIndex == -1 );

			return (Emotion)faceIndex;
		}
	}

	public enum Emotion
	{
		/// <summary>
		/// Apathy is -1 so the other emotions count from 0 and match emotionFaces indices.
		/// </summary>
		Apathy = -1,
		Curious,
		Happy,
		Angry,
		Anxious,
		Hopeful,
	}

	private enum VillagerAnimationState
	{
		Idle,
		Moving,
	}

    private const string ANIM_IDLE = "Idle";
    private const string ANIM_WALK = "Walk";

	[SerializeField]
    string villagerId;
	[SerializeField]
    MecanimController animationController;
	[SerializeField]
	BoxCollider confinedArea;
	[SerializeField]
	private float moveSpeed = 100f;
	[SerializeField]
	private float minIdleSeconds = 1f;
	[SerializeField]
	private float maxIdleSeconds = 3f;
	[SerializeField]
	private bool shouldWalk;
	[SerializeField]
	private VillagerExpression expressions;


	private Emotion currentEmotion = Emotion.Apathy;
	private Emotion latestAwakenedEmotion = Emotion.Apathy;

	private VillagerAnimationState animState;
	private Vector3 targetPoint = Vector3.zero;
	private float remainingIdleSeconds;
	private Transform cachedTransform;



    void Start()
    {
		cachedTransform = transform;

		// A villager without an area stays where it was placed.
		if( confinedArea != null )
		{
			targetPoint = GetRandomConfinedPoint();
			cachedTransform.localPosition = targetPoint;
		}

		remainingIdleSeconds = GetRandomIdleDuration();
		SetRandomExpression();
    }

	void Update()
	{
		// With no area, the villager stays still.
		if( !shouldWalk || confinedArea == null ) { return; }

		if( remainingIdleSeconds > 0 )
		{
			remainingIdleSeconds -= Time.deltaTime;
			if( remainingIdleSeconds <= 0 )
			{
				// A new target is picked and movement starts in the same frame.
				targetPoint = GetRandomConfinedPoint();
			}
			else
			{
				return; // don't move while idle!
			}
		}

		Vector3 directionToTarget = targetPoint - cachedTransform.localPosition;
		if( Mathf.Approximately( directionToTarget.sqrMagnitude, 0f ) )
		{
			animState = VillagerAnimationState.Idle;
            animationController.Trigger(ANIM_IDLE); // Back to idle but this ideally shoudn't happen
			remainingIdleSeconds = GetRandomIdleDuration();
			return;
		}

		Vector3 normalDir = directionToTarget.normalized;
		Vector3 deltaMove = normalDir * moveSpeed * Time.deltaTime;

		SetMoveDirection( normalDir );

		// Squared lengths are compared; the clamp lands exactly on the target, so the next frame
		// takes the idle branch.
		if( deltaMove.sqrMagnitude > directionToTarget.sqrMagnitude )
		{
			deltaMove = directionToTarget; // DON'T overshoot :P
		}

		cachedTransform.localPosition += deltaMove;

		// Walk is triggered only when the state changes, not every frame.
		if( animState != VillagerAnimationState.Moving )
		{
			animState = VillagerAnimationState.Moving;
            animationController.Trigger(ANIM_WALK);
		}
	}

	public void SetLatestAwakenedEmotion( Nullable<Giants> lastAwakenedGiant )
	{
		// The giant maps to the emotion with the same underlying number.
		latestAwakenedEmotion = ( lastAwakenedGiant.HasValue ? (Emotion)lastAwakenedGiant.Value : Emotion.Apathy );
		SetRandomExpression();
	}

	public void ShowRandomDialogue( Action dialogueDismissedCallback = null )
	{
		if( !ServiceLocator.Has<DataManager>() || !ServiceLocator.Has<PopupManager>() )
		{
			if( dialogueDismissedCallback != null ) { dialogueDismissedCallback(); }
			return; // Service not ready, bail
		}
		// Walking pauses while the popup is open and returns to its earlier setting on dismissal;
		// without both services the callback runs at once.
		bool wasWalking = shouldWalk;
		shouldWalk = false;
		string popupMessage = "...";
		Popup popup = PopupFactory.CreateSimplePopup(popupMessage, delegate() {
			shouldWalk = wasWalking;
			if( dialogueDismissedCallback != null ) { dialogueDismissedCallback(); }
		});
		ServiceLocator.Get<PopupManager>().ShowPopup(100, popup, true);
	}
	

	/* PRIVATE METHODS */

	private void SetRandomExpression()
	{
		currentEmotion = expressions.SetRandomFace( latestAwakenedEmotion );
	}

	private Vector3 GetRandomConfinedPoint()
	{
		Vector3 colliderCenter = confinedArea.center;
		// Half the size gives the extents: center (0, 0) and size (4, 2) allow x from -2 to 2 and
		// y from -1 to 1.
		Vector3 colliderSize = confinedArea.size / 2.0f;
		float xStart = colliderCenter.x - colliderSize.x;
		float xEnd = colliderCenter.x + colliderSize.x;
		float yStart = colliderCenter.y - colliderSize.y;
		float yEnd = colliderCenter.y + colliderSize.y;

		float randomX = UnityEngine.Random.Range( xStart, xEnd );
		float randomY = UnityEngine.Random.Range( yStart, yEnd );

		return new Vector3( randomX, randomY, randomY );
	}

	private float GetRandomIdleDuration()
	{
		return UnityEngine.Random.Range( minIdleSeconds, maxIdleSeconds );
	}

	private void SetMoveDirection( Vector3 direction )
	{
		// The transform is mirrored so x scale is positive when moving left and negative when
		// moving right.
		Vector3 localScale = cachedTransform.localScale;

		// does the scale align with the position?
		bool isScaleValid = ( direction.x < 0f && Mathf.Sign( localScale.x ) > 0f ) ||
							( direction.x > 0f && Mathf.Sign( localScale.x ) < 0f );
		if( isScaleValid == false )
		{
			localScale.x = -localScale.x;
			cachedTransform.localScale = localScale;
		}
	}
}
