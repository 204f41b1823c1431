using UnityEngine;

/// <summary>
/// Tweens a float property of the material of the renderer on the object.
/// </summary>
public class TweenShaderValue : UITweener
{
    public float from;
    public float to = 1f;
    [SerializeField]
    private string propertyName;

    protected override void OnUpdate(float factor, bool isFinished)
    {
        Renderer target = GetComponent<Renderer>();
        if (target != null && target.sharedMaterial != null)
        {
            target.sharedMaterial.SetFloat(propertyName, Mathf.Lerp(from, to, factor));
        }
    }
}
