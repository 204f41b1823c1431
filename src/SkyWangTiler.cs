/*
 * Renders a sky through the sprite's shared material. Initialize builds two random Wang-tiled
 * textures large enough to cover the screen and assigns them to the material. OnTweenFinish
 * advances a step count, and the offset setters write a cached 2D sky offset. Because the shared
 * material is changed, every renderer using that material sees the same values.
 */
using UnityEngine;

[RequireComponent(typeof(SpriteRenderer))]
public class SkyWangTiler : MonoBehaviour
{
    [SerializeField] private WangTileSet skyTiles;
    [SerializeField] private float stepSize = 0.1f;

    [SerializeField] private TweenShaderValue shaderTween;

    private SpriteRenderer spriteRenderer;
    private Vector2 cachedSkyPos = Vector2.zero;

    private uint loopCount;

    void Awake()
    {
        spriteRenderer = GetComponent<Renderer>() as SpriteRenderer;
    }

    void Start()
    {
        spriteRenderer.sharedMaterial.SetFloat("_StepCount", 0);
        spriteRenderer.sharedMaterial.SetVector("_SkyOffset",cachedSkyPos);
    }

    public void Initialize()
    {
        // Texture building is skipped when no PerformanceManager is registered or on a low-power
        // device, so the material keeps its existing textures.
        if (ServiceLocator.Has<PerformanceManager>() && !ServiceLocator.Get<PerformanceManager>().IsLowPowerDevice)
        {
            // Counts are in tiles, not pixels: a 1920-pixel-wide screen with 256-pixel tiles gives
            // ceil(7.5) = 8, plus one is 9, and the next power of two is 16 tiles across.
            Vector2 textureDimensions = new Vector2(
                Mathf.NextPowerOfTwo(Mathf.CeilToInt(Screen.width / skyTiles.TileSize.x) + 1),
                Mathf.NextPowerOfTwo(Mathf.CeilToInt(Screen.height / skyTiles.TileSize.y) + 1));

            Texture2D finalTexture1 = skyTiles.MakeTiledTexture((int) textureDimensions.x, (int) textureDimensions.y);
            Texture2D finalTexture2 = skyTiles.MakeTiledTexture((int) textureDimensions.x, (int) textureDimensions.y);

            finalTexture1.wrapMode = TextureWrapMode.Repeat;
            finalTexture2.wrapMode = TextureWrapMode.Repeat;

            spriteRenderer.sharedMaterial.SetTexture("_ChannelsTexture1", finalTexture1);
            spriteRenderer.sharedMaterial.SetTexture("_ChannelsTexture2", finalTexture2);
        }

    }

    public void OnTweenFinish()
    {
        // The post-increment checks the count before it rises, so the first, third, fifth and
        // later odd-numbered calls add stepSize, and the even-numbered ones do nothing.
        if ((loopCount++ & 1) == 0)
        {
            spriteRenderer.sharedMaterial.SetFloat("_StepCount", spriteRenderer.sharedMaterial.GetFloat("_StepCount") + stepSize);
        }
    }

    public void Resize(Vector2 desiredSize)
    {
        // Scales so the sprite's world size equals desiredSize on x and y, keeping the current z
        // scale.
        transform.localScale = new Vector3(desiredSize.x / spriteRenderer.sprite.bounds.size.x, desiredSize.y / spriteRenderer.sprite.bounds.size.y, transform.localScale.z);
    }

    private void SetSkyPosition(Vector2 skyPosition)
    {
        // Writes the cached offset; both setters update one axis of it first, so the other axis
        // keeps its last value.
        spriteRenderer.sharedMaterial.SetVector("_SkyOffset", cachedSkyPos);
    }

    public void SetSkyHorizontal(float horizontalAmount)
    {
        cachedSkyPos.x = horizontalAmount;
        SetSkyPosition(cachedSkyPos);
    }

    public void SetSkyVertical(float verticalPos)
    {
        cachedSkyPos.y = verticalPos;
        SetSkyPosition(cachedSkyPos);
    }
}
