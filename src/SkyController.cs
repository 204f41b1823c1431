/*
 * Sizes the sky sprite and tiles to fill the sky camera's view. It then passes ramp textures,
 * blend steps and sky level to the shared sky material and the tile layer.
 */
using UnityEngine;

public class SkyController : MonoBehaviour
{
    /* SERIALIZED */
	[SerializeField]
	private SpriteRenderer skySprite;
    [SerializeField]
    private Camera skyCamera;
    private CameraScaler skyCameraScaler;
    [SerializeField]
    private SkyWangTiler skyTiles;
    /* END SERIALIZED */

    /* PRIVATE */
    private void Awake()
    {
        skyCameraScaler = skyCamera.GetComponent<CameraScaler>();
    }
    /* END PRIVATE */

    /* PUBLIC - METHODS */
    public void Initialize()
    {
        // An orthographic camera shows twice its orthographicSize vertically, and the width
        // follows from the screen aspect. For example, a size of 5 at 1920×1080 gives 10 by about
        // 17.78.
        float screenPixelHeight = skyCamera.orthographicSize * 2.0f;
        float screenPixelWidth = screenPixelHeight / Screen.height * Screen.width;

        // The scale is the target size divided by the sprite's own bounds, so the sprite exactly
        // covers the view.
        skySprite.transform.localScale = new Vector3(screenPixelWidth / skySprite.sprite.bounds.size.x, screenPixelHeight / skySprite.sprite.bounds.size.y, skySprite.transform.localScale.z);

        skyTiles.Resize(new Vector2(screenPixelWidth, screenPixelHeight));
        skyTiles.Initialize();
    }

	public void SetRamps(Texture2D rampFrom, Texture2D rampTo)
	{
		//light ramp
		skySprite.sharedMaterial.SetTexture("_RampTexture1", rampFrom);
		skySprite.sharedMaterial.SetTexture("_RampTexture2", rampTo);
	}
	
    public void SetLerpStep(float step)
	{
		// Changing sharedMaterial affects every renderer that uses this material, not just this
		// sprite.
		skySprite.sharedMaterial.SetFloat("_RampLerp", step);
		skyTiles.SetSkyHorizontal(step);
	}
    
    public void SetSkyLevel(float amount)
	{
		//sky level
		skySprite.sharedMaterial.SetFloat("_SkyLevel", amount);
		skyTiles.SetSkyVertical(amount);
	}
    /* END PUBLIC - METHODS */
}
