using UnityEngine;

/// <summary>
/// The level camera, found by its "TargetingCamera" tag: it follows its target and clears to the
/// level's atmosphere colour.
/// </summary>
[RequireComponent(typeof(TransformFollower))]
public class TargetingCamera : MonoBehaviour
{
    public TransformFollower CameraTransformFollower
    {
        get { return GetComponent<TransformFollower>(); }
    }

    public Camera CameraObject
    {
        get { return GetComponentInChildren<Camera>(); }
    }

    public void InitializeCamera(Transform target)
    {
        CameraTransformFollower.target = target;
    }

    public void InitializeCamera(Transform target, Color atmosphereColour)
    {
        InitializeCamera(target);
        CameraObject.backgroundColor = atmosphereColour;
    }
}
