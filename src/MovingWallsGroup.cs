/*
 * Toggles a list of walls on a timer while isMoving is set, either all at once or one at a time in
 * list order.
 */
using System.Collections.Generic;
using UnityEngine;

public class MovingWallsGroup : MonoBehaviour {

	[SerializeField] protected List<WallTileObject> walls;
	[SerializeField] private bool isSequential;

	[SerializeField] private float toggleDelay = 5f;
	[SerializeField] private float animationSpeed = 1f;

	private float countdown;
	private int currentWallIndex;

	public bool isMoving = false;


	// Use this for initialization
	private void Start () {
		VerifySerializedFields();
		
		ResetCountdown();
	}
	
	// Update is called once per frame
	private void Update () {
		if (!isMoving) {
			return;
		}
		// The countdown drops by frame time, so a toggleDelay of 5 toggles about every 5 seconds
		// while isMoving stays true.
		if (countdown > 0) {
			countdown -= Time.deltaTime;
			return;
		}
		
		if (isSequential) {
			MoveSequentially();
		}
		else {
			MoveSimultaneously();
		}
		
		ResetCountdown();
	}


	private void MoveSequentially () {
		WallTileObject wall = walls[currentWallIndex];
        wall.Toggle();
        // The index wraps, so three walls toggle in the order 0, 1, 2, 0.
        currentWallIndex = (currentWallIndex + 1) % walls.Count;
	}

	private void MoveSimultaneously () {
		int count = walls.Count;
		for (int i = 0; i < count; ++i) {
			walls[i].Toggle();
		}	
	}

	private void ResetCountdown () {
		countdown = toggleDelay;
	}

	private void VerifySerializedFields () {
	}
}
