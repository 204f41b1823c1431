/*
 * Fades a highlight sprite. Highlight sets its alpha to 1, and Update lowers the alpha by 0.8 per
 * second while it is above zero, so a full highlight fades out in about 1.25 seconds.
 */
using UnityEngine;

public class TileHighlighter : MonoBehaviour
{
    private const float HIGHLIGHT_DECAY_RATE = 0.8f;
    [SerializeField] private SpriteRenderer highlightSprite;

    
    void Start()
    {

    }

    void Update()
    {
        Color color = highlightSprite.color;
        if (color.a > 0)
        {
            color.a -= HIGHLIGHT_DECAY_RATE * Time.deltaTime;
            highlightSprite.color = color;
        }
    }

    public void Highlight()
    {
        Color color = highlightSprite.color;
        color.a = 1;
        highlightSprite.color = color;
    }
}
