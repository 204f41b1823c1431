using UnityEngine;

/// <summary>
/// While shouldFollow is set, keeps the object over its target, at its own depth.
/// </summary>
public class TransformFollower : MonoBehaviour
{
    public bool shouldFollow;
    public Transform target;

    private void LateUpdate()
    {
        if (shouldFollow && target != null)
        {
            Vector3 position = target.position;
            position.z = transform.position.z;
            transform.position = position;
        }
    }
}
