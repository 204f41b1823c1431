/*
 * Patrols like other patrolling objects but does nothing when blocked.
 */
using UnityEngine;

public class PatrollingWallController : PatrollingObjectController
{
	protected override void OnMoveableStopped (object occupantBlock)
	{
	}

}
