/*
 * Stand-in for the Unity engine's asset bundles. The stand-in format is a JSON object that maps
 * each asset name to the asset's fields; data that is not such JSON is no bundle (null).
 */
using System.IO;
using System.Text;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public class AssetBundle
    {
        readonly JObject m_Assets;

        AssetBundle(JObject assets)
        {
            m_Assets = assets;
        }

        public static AssetBundle LoadFromMemory(byte[] binary)
        {
            try
            {
                return new AssetBundle(JObject.Parse(Encoding.UTF8.GetString(binary)));
            }
            catch (Newtonsoft.Json.JsonException)
            {
                return null;
            }
        }

        public static AssetBundle LoadFromFile(string path)
        {
            return File.Exists(path) ? LoadFromMemory(File.ReadAllBytes(path)) : null;
        }

        public T LoadAsset<T>(string name) where T : Object
        {
            JToken fields;
            return m_Assets.TryGetValue(name, out fields) ? fields.ToObject<T>() : null;
        }

        // A GameObject prefab: it enters the scene only when instantiated.
        public Object LoadAsset(string name)
        {
            JToken fields;
            return m_Assets.TryGetValue(name, out fields) ? new GameObject((string)fields["name"] ?? name, false) : null;
        }

        public void Unload(bool unloadAllLoadedObjects)
        {
        }
    }
}
