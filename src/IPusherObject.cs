/*
 * Declares an object that can attach or detach a pushable tile object and react to taps on it.
 */
using UnityEngine;

public interface IPusherObject
{
	bool HasPushableAttached { get; }

	void AttachPushableObject(PushableTileObject pushableObject);
	bool DetachPushableObject(PushableTileObject pushableObject);

	void HandlePushableObjectTapped();
}
