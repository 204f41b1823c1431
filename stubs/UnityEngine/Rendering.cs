// Stand-in for the rendering data holders: renderers, sprites, materials, shaders, textures,
// particles, canvases and gizmos. They keep the values scripts give them; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TextureWrapMode { Repeat, Clamp }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material sharedMaterial;
        public string sortingLayerName = "Default";
        public int sortingOrder;

        /// <summary>
        /// A plain renderer reports zero size at its transform's position, whereas Unity gives the
        /// world bounds of what it draws.
        /// </summary>
        public virtual Bounds bounds
        {
            get { return new Bounds(transform.position, Vector3.zero); }
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;

        public override Bounds bounds
        {
            get
            {
                Vector3 size = sprite == null ? Vector3.zero : Vector3.Scale(sprite.bounds.size, transform.lossyScale);
                return new Bounds(transform.position, size);
            }
        }
    }

    public class Sprite : Object
    {
        private Bounds spriteBounds;
        private Texture2D spriteTexture;

        public Bounds bounds
        {
            get { return spriteBounds; }
        }

        public Texture2D texture
        {
            get { return spriteTexture; }
        }

        /// <summary>
        /// The pivot is ignored, so the bounds stay centred on the origin. In Unity the centre
        /// moves with the pivot: a 100 by 100 rect at 100 pixels per unit with pivot (0, 0) has its
        /// centre at (0.5, 0.5).
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
        {
            Sprite sprite = new Sprite();
            sprite.spriteTexture = texture;
            sprite.spriteBounds = new Bounds(Vector3.zero, new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0.2f));
            return sprite;
        }
    }

    public class Shader : Object
    {
        /// <summary>
        /// Any name gives a new shader here; Unity returns null for a shader it cannot find.
        /// </summary>
        public static Shader Find(string name)
        {
            Shader shader = new Shader();
            shader.name = name;
            return shader;
        }

        /// <summary>
        /// Nothing is rendered, so no shader reads it.
        /// </summary>
        public static void SetGlobalVector(string name, Vector4 vec)
        {
        }
    }

    public class Material : Object
    {
        private readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        private readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
        private readonly Dictionary<string, Vector4> vectors = new Dictionary<string, Vector4>();

        public Material(Shader shader)
        {
            name = shader == null ? "Material" : shader.name;
        }

        public void SetFloat(string name, float value) { floats[name] = value; }
        public void SetTexture(string name, Texture value) { textures[name] = value; }
        public void SetVector(string name, Vector4 value) { vectors[name] = value; }

        public float GetFloat(string name)
        {
            float value;
            floats.TryGetValue(name, out value);
            return value;
        }

    }

    public class Texture : Object
    {
        public int width { get; set; }
        public int height { get; set; }
        public TextureWrapMode wrapMode { get; set; }
    }

    public class Texture2D : Texture
    {
        private Color[] pixels;
        private byte[] encoded;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        public Color[] GetPixels()
        {
            return (Color[])Pixels.Clone();
        }

        public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
        {
            for (int row = 0; row < blockHeight; row++)
            {
                for (int column = 0; column < blockWidth; column++)
                {
                    Pixels[(y + row) * width + x + column] = colors[row * blockWidth + column];
                }
            }
        }

        public void Apply()
        {
        }

        /// <summary>
        /// Keeps the encoded image and reads its size from a PNG header; other data is refused.
        /// </summary>
        public bool LoadImage(byte[] data)
        {
            byte[] signature = { 0x89, 0x50, 0x4E, 0x47 };
            if (data == null || data.Length < 24)
            {
                return false;
            }
            for (int i = 0; i < signature.Length; i++)
            {
                if (data[i] != signature[i])
                {
                    return false;
                }
            }
            width = data[16] << 24 | data[17] << 16 | data[18] << 8 | data[19];
            height = data[20] << 24 | data[21] << 16 | data[22] << 8 | data[23];
            encoded = data;
            pixels = null;
            return true;
        }

        private Color[] Pixels
        {
            get
            {
                if (pixels == null)
                {
                    pixels = new Color[width * height];
                }
                return pixels;
            }
        }
    }

    public class ParticleSystem : Component
    {
        public bool enableEmission = true;
        public Color startColor = Color.white;
    }

    public class Canvas : Behaviour
    {
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool blocksRaycasts = true;
        public bool interactable = true;
    }

    public struct Keyframe
    {
        public float time;
        public float value;

        public Keyframe(float time, float value)
        {
            this.time = time;
            this.value = value;
        }
    }

    /// <summary>
    /// Interpolates linearly between its keys; a curve without keys returns the time it is given.
    /// </summary>
    [System.Serializable]
    public class AnimationCurve
    {
        public Keyframe[] keys;

        public AnimationCurve(params Keyframe[] keys)
        {
            this.keys = keys;
        }

        /// <summary>
        /// Unity interpolates between keys along their tangents and gives 0 for a curve without
        /// keys. Here the steps are straight lines, and an empty curve returns the time.
        /// </summary>
        public float Evaluate(float time)
        {
            if (keys == null || keys.Length == 0)
            {
                return time;
            }
            if (time <= keys[0].time)
            {
                return keys[0].value;
            }
            for (int i = 1; i < keys.Length; i++)
            {
                if (time <= keys[i].time)
                {
                    float t = (time - keys[i - 1].time) / (keys[i].time - keys[i - 1].time);
                    return Mathf.Lerp(keys[i - 1].value, keys[i].value, t);
                }
            }
            return keys[keys.Length - 1].value;
        }
    }

    public static class Gizmos
    {
        public static Color color { get; set; }

        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawRay(Vector3 from, Vector3 direction) { }
        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
    }
}
