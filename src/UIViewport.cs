using UnityEngine;

[RequireComponent(typeof(Camera))]
[ExecuteInEditMode]
[AddComponentMenu("NGUI/UI/Viewport Camera")]
public class UIViewport : MonoBehaviour
{
	/// <summary>
	/// 3D world camera used to determine where 'topLeft' and 'bottomRight' transforms are.
	/// </summary>

	public Camera sourceCamera;

	/// <summary>
	/// Top-left transform defining the top-left corner of the viewport.
	/// </summary>

	public Transform topLeft;

	/// <summary>
	/// Bottom-right transform defining the bottom-right corner of the viewport.
	/// </summary>

	public Transform bottomRight;

	/// <summary>
	/// Full size of the viewport when the region is visible at maximum.
	/// </summary>

	public float fullSize = 1f;

	Camera mCam;

	void Start ()
	{
		mCam = GetComponent<Camera>();
		if (sourceCamera == null) sourceCamera = Camera.main;
	}

	void LateUpdate ()
	{
		if (topLeft != null && bottomRight != null)
		{
			Vector3 p0 = sourceCamera.WorldToScreenPoint(topLeft.position);
			Vector3 p1 = sourceCamera.WorldToScreenPoint(bottomRight.position);

			// Screen y grows upward, so bottomRight gives the bottom edge and topLeft must sit
			// above and left of it. E.g. 1000x500 screen, p0 (100,400), p1 (600,100) gives rect
			// (0.1, 0.2, 0.5, 0.6).
			Rect r = new Rect(p0.x / Screen.width, p1.y / Screen.height,
				(p1.x - p0.x) / Screen.width, (p0.y - p1.y) / Screen.height);

			// Size scales with rect height so on-screen scale stays fixed; height 0.6 with
			// fullSize 1 gives 0.6.
			float adjustedSize = fullSize * r.height;

			// Update the camera's viewport rectangle and size
			if (r != mCam.rect) mCam.rect = r;
			if (mCam.orthographicSize != adjustedSize) mCam.orthographicSize = adjustedSize;
		}
	}
}
