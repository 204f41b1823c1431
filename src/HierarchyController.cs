using UnityEngine;

/// <summary>
/// Hierarchy controller. This is a super simple class which allows a developer to place transforms at the
/// top or base of the hierarchy child sibling depth. This is useful for animating menu panels that swoop in; those
/// menu panels should be rendered above the board and should be rendered beneath the currency display panels, for example.
/// </summary>
public class HierarchyController : MonoBehaviour 
{
    /// <summary>
    /// Force the transform to be at the top!
    /// </summary>
    [SerializeField] bool alwaysTop;

    /// <summary>
    /// Force the transform to be at the bottom!
    /// </summary>
    [SerializeField] bool alwaysBottom;

	/// <summary>
	/// Raises the enable event.
	/// </summary>
    void OnEnable() 
    {
        // Bottom is applied before top, so with both flags set the transform ends up last. This
        // runs on every enable, so the order is restored each time the panel is shown.
        if (alwaysBottom)
        {
            transform.SetAsFirstSibling();
        }
        if (alwaysTop)
        {
            transform.SetAsLastSibling();
        }
    }
}
