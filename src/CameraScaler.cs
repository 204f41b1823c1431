using UnityEngine;

/// <summary>
/// Marks a camera whose view is scaled to the screen; the sky camera carries one.
/// </summary>
[RequireComponent(typeof(Camera))]
public class CameraScaler : MonoBehaviour
{
}
