using UnityEngine;
using System.Collections;

[RequireComponent(typeof(Camera))]
public class CameraShake : MonoBehaviour
{
	// Distance the camera is moved on each shake step.
	[SerializeField]
	private float shakeRadius;

	// Should we vibrate on mobile devices?
	[SerializeField]
	private bool vibrateMobile;

	// The camera to shake.
	private Camera cameraToShake;

	// Reference to the running coroutine..
	private Coroutine shakeRoutine;

	// The offset the running shake has moved the camera by.
	private Vector3 shakeOffset;

	private void Awake()
	{
		cameraToShake = GetComponent<Camera>();
	}

	/// <summary>
	/// Shakes the camera.
	/// </summary>
	public void Shake(float duration)
	{
		// In case this is a mobile platform.
		if (vibrateMobile)
		{
			Handheld.Vibrate();
		}

		// Only one shake coroutine moves the camera at a time; a new call restarts with the new
		// duration.
		Stop();
		shakeRoutine  = StartCoroutine(ShakeCameraCoroutine(duration));
	}

	// Stop a shake.
	public void Stop()
	{
		if (shakeRoutine != null)
		{
			StopCoroutine(shakeRoutine);
			shakeRoutine = null;
			cameraToShake.transform.position -= shakeOffset;
			shakeOffset = Vector3.zero;
		}
	}

	/// \brief Shakes the camera position.
	/// \param[in] duration  How long to shake the camera.
	IEnumerator ShakeCameraCoroutine(float duration)
	{
		// Save off the end time.
		float endTime = Time.time + duration;
	
		while (Time.time < endTime)
		{
			// Time.time is scaled, so while paused the shake neither moves the camera nor runs
			// down its end time.
			if (Time.timeScale > 0.0f)
			{
				// Calculate a random direction.
				float moveAngle = Random.Range(0.0f, 360.0f) * Mathf.Deg2Rad;
				Vector3 direction = new Vector3(shakeRadius * Mathf.Cos(moveAngle), shakeRadius * Mathf.Sin(moveAngle), 0.0f); // Point on unit circle in the XY plane scaled by the radius.

				// Move the camera in that direction from where it stands without the shake.
				cameraToShake.transform.position += direction - shakeOffset;
				shakeOffset = direction;
			}
		
			// Wait for end of frame 
			yield return new WaitForEndOfFrame();
		}
		
		// The camera goes back to where it stands without the shake. Clearing the handle on natural
		// end keeps Stop from stopping a finished coroutine.
		cameraToShake.transform.position -= shakeOffset;
		shakeOffset = Vector3.zero;
		shakeRoutine = null;
	}

	public void OnDrawGizmosSelected()
	{
		Gizmos.color = Color.blue;
		// The sphere shows the distance of one shake step.
		Gizmos.DrawWireSphere(transform.position, shakeRadius);
	}
}
