// Stand-in for UnityEngine.Resources and TextAsset: text assets are read from the Resources
// folder next to the program (name.json or name.txt); prefabs come from the registered builders.
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        /// <summary>
        /// Unity also reads text assets from extensions such as .bytes, .csv and .xml, but only
        /// these two are looked for here.
        /// </summary>
        private static readonly string[] TEXT_EXTENSIONS = { ".json", ".txt" };

        public static Object Load(string path)
        {
            Object prefab = Engine.LoadPrefab(path);
            return prefab != null ? prefab : LoadText(path);
        }

        public static T Load<T>(string path) where T : Object
        {
            if (typeof(T) == typeof(TextAsset))
            {
                return LoadText(path) as T;
            }
            Object prefab = Engine.LoadPrefab(path);
            if (prefab is GameObject && typeof(Component).IsAssignableFrom(typeof(T)))
            {
                return (prefab as GameObject).GetComponent<T>();
            }
            return prefab as T;
        }

        public static ResourceRequest LoadAsync<T>(string path) where T : Object
        {
            ResourceRequest request = new ResourceRequest();
            request.CompleteNextFrame(Load<T>(path));
            return request;
        }

        private static TextAsset LoadText(string path)
        {
            foreach (string extension in TEXT_EXTENSIONS)
            {
                string file = Path.Combine(Engine.ResourcesPath, path + extension);
                if (File.Exists(file))
                {
                    TextAsset asset = new TextAsset(File.ReadAllText(file));
                    asset.name = Path.GetFileName(path);
                    return asset;
                }
            }
            return null;
        }
    }

    public class TextAsset : Object
    {
        private readonly string content;

        public TextAsset(string text)
        {
            content = text;
        }

        public string text
        {
            get { return content; }
        }

        public byte[] bytes
        {
            get { return System.Text.Encoding.UTF8.GetBytes(content); }
        }
    }
}
