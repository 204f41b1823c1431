/*
 * Declares what a player exposes: an overwhelmed event, its animator, freezing, and being
 * attacked.
 */
using UnityEngine;

public interface IGiantsPlayerActions
{
	event System.Action OnPlayerOverwhelmed;
	GiantsPlayerObjectAnimation PlayerAnimator { get; }
	void SetFrozen (bool isFrozen);
	void AttackedBy (Component attackingObject);
}
