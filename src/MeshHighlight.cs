using UnityEngine;

/// <summary>
/// Creates a gizmo around an object that has the MeshRenderer attached.
/// </summary>
[RequireComponent(typeof(Renderer))]
public class MeshHighlight : MonoBehaviour
{
	private Renderer localRenderer;

	/// <summary>
	/// Draws only while the object is selected in the editor; the renderer is cached on first draw.
	/// </summary>
	void OnDrawGizmosSelected()
	{
		if (localRenderer == null)
		{
			localRenderer = GetComponent<Renderer>();
		}

		Vector3 absPos = localRenderer.bounds.center;
		Gizmos.color = Color.white;
		// Renderer bounds are world-space, so the box follows scale and rotation as an
		// axis-aligned cube.
		Gizmos.DrawWireCube(absPos, localRenderer.bounds.size);
	}
}
