using UnityEngine;

/// <summary>
/// A tap becomes a world point through the level camera and selects the model's closest tile,
/// while the player accepts input and has control.
/// </summary>
public class PlayerController : MoveableObjectController
{
	public bool shouldAcceptUserInput = true;

	private TouchGestureRecognizer controlRecognizer;
	private Camera controlCamera;

	public void SetUpControls(TouchGestureRecognizer recognizer, Camera camera)
	{
		if (controlRecognizer != null)
		{
			controlRecognizer.OnTapEvent -= HandleTap;
			controlRecognizer.OnSwipeEvent -= HandleSwipe;
		}
		controlRecognizer = recognizer;
		controlCamera = camera;
		recognizer.OnTapEvent += HandleTap;
		recognizer.OnSwipeEvent += HandleSwipe;
	}

	protected virtual void HandleTileSelected(TileRoot tile)
	{
	}

	protected virtual void HandleSwipe(Vector2 delta, int numFingers)
	{
	}

	private void HandleTap(Vector2 position, int touchId)
	{
		if (!shouldAcceptUserInput || !hasControl)
		{
			return;
		}
		TileRoot tile = Model.GetClosestTile(controlCamera.ScreenToWorldPoint(position));
		if (tile != null)
		{
			HandleTileSelected(tile);
		}
	}
}
