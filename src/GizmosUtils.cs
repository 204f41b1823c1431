/*
 * Draws a gizmo arrow: a ray from worldPosition along direction, then two arrowhead strokes from
 * its tip.
 */
using UnityEngine;

public class GizmosUtils {
    public static void DrawArrow(Vector3 worldPosition, Vector3 direction) {
        Gizmos.DrawRay(worldPosition, direction);
        Vector3 endOfRay = worldPosition + direction;
        const float rotationVal = 30f;
        // Each head stroke points backwards at 40% of the shaft length and is turned 30 degrees
        // either way about Z; for direction (1,0,0) the strokes are 0.4 long.
        direction *= -0.4f;
        Matrix4x4 rotation = Matrix4x4.TRS(Vector3.zero, Quaternion.Euler(0, 0, rotationVal), Vector3.one);
        Gizmos.DrawRay(endOfRay, rotation.MultiplyVector(direction));
        rotation = Matrix4x4.TRS(Vector3.zero, Quaternion.Euler(0, 0, -rotationVal), Vector3.one);
        Gizmos.DrawRay(endOfRay, rotation.MultiplyVector(direction));
    }
}
