// Stand-in for the Unity engine's Resources: reads the Resources folder copied next to the program
// (AppContext.BaseDirectory/Resources). <path>.json naming its type in "$type" is a ScriptableObject whose fields
// are in JsonUtility form (a field referencing another asset holds that asset's Resources path); .png/.jpg is a
// Texture2D or Sprite; .txt/.json/.bytes a TextAsset. Objects the host registered (Player.RegisterResource) are
// returned too. A path with nothing behind it gives null.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Object> s_Registered = new Dictionary<string, Object>();
        static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>();
        static readonly string[] s_ImageExtensions = { ".png", ".jpg", ".jpeg" };
        static readonly string[] s_TextExtensions = { ".txt", ".json", ".bytes", ".csv", ".xml", ".html", ".htm", ".yaml", ".md" };

        internal static string Root => Path.Combine(AppContext.BaseDirectory, "Resources");

        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));

        public static Object Load(string path, Type systemTypeInstance)
        {
            if (path == null) return null;
            var type = systemTypeInstance ?? typeof(Object);
            path = Normalize(path);
            if (s_Registered.TryGetValue(path, out var registered) && !Object.IsNull(registered))
            {
                if (type.IsInstanceOfType(registered)) return registered;
                var go = registered as GameObject ?? (registered as Component)?.gameObject;
                if (go != null && (typeof(Component).IsAssignableFrom(type) || type.IsInterface)) return go.GetComponent(type);
                if (go != null && type == typeof(GameObject)) return go;
                return null;
            }
            return LoadFile(path, type);
        }

        public static T[] LoadAll<T>(string path) where T : Object => LoadAll(path, typeof(T)).Cast<T>().ToArray();

        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            var type = systemTypeInstance ?? typeof(Object);
            path = Normalize(path ?? "");
            var assetPaths = new SortedSet<string>(StringComparer.Ordinal);
            foreach (var key in s_Registered.Keys)
                if (key == path || path.Length == 0 || key.StartsWith(path + "/", StringComparison.Ordinal))
                    assetPaths.Add(key);
            var dir = Path.Combine(Root, path);
            if (Directory.Exists(dir))
                foreach (var file in Directory.GetFiles(dir, "*", SearchOption.AllDirectories))
                {
                    var rel = Path.GetRelativePath(Root, file).Replace('\\', '/');
                    var ext = Path.GetExtension(rel);
                    if (ext == ".meta") continue;
                    assetPaths.Add(rel.Substring(0, rel.Length - ext.Length));
                }
            else if (FindFiles(path).Any())
                assetPaths.Add(path);
            var result = new List<Object>();
            foreach (var p in assetPaths)
            {
                var o = Load(p, type);
                if (o != null && !result.Contains(o)) result.Add(o);
            }
            return result.ToArray();
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            // Nothing is unloaded in this stub: the operation comes back already complete, whereas
            // Unity frees the assets that nothing references.
            var op = new AsyncOperation();
            op.Complete();
            return op;
        }

        static string Normalize(string path)
        {
            path = path.Replace('\\', '/').Trim('/');
            return path;
        }

        static IEnumerable<string> FindFiles(string path)
        {
            var full = Path.Combine(Root, path);
            var dir = Path.GetDirectoryName(full);
            var name = Path.GetFileName(full);
            if (dir == null || !Directory.Exists(dir)) return Enumerable.Empty<string>();
            return Directory.GetFiles(dir, name + ".*").Where(f => Path.GetFileNameWithoutExtension(f) == name && Path.GetExtension(f) != ".meta").OrderBy(f => f, StringComparer.Ordinal);
        }

        static Object LoadFile(string path, Type type)
        {
            var files = FindFiles(path).ToList();
            if (files.Count == 0) return null;
            string name = Path.GetFileName(path);
            foreach (var file in files)
            {
                var ext = Path.GetExtension(file).ToLowerInvariant();
                if (ext == ".json" && (typeof(ScriptableObject).IsAssignableFrom(type) || type == typeof(Object)))
                {
                    var so = LoadScriptableObject(file, name);
                    if (so != null && type.IsInstanceOfType(so)) return so;
                }
                if (s_ImageExtensions.Contains(ext))
                {
                    // Any image gives a Sprite here, covering the whole texture with a centre
                    // pivot; in Unity, Resources.Load gives a Sprite only for an image imported as
                    // one, with the rectangle and pivot of its import settings.
                    if (type == typeof(Sprite)) return Cached(file + "#Sprite", () => MakeSprite(file, name));
                    if (type.IsAssignableFrom(typeof(Texture2D))) return Cached(file + "#Texture2D", () => MakeTexture(file, name));
                }
                if (s_TextExtensions.Contains(ext) && type.IsAssignableFrom(typeof(TextAsset)))
                    return Cached(file + "#TextAsset", () => new TextAsset(File.ReadAllBytes(file), name));
            }
            return null;
        }

        static Object Cached(string key, Func<Object> make)
        {
            if (s_Cache.TryGetValue(key, out var o) && !Object.IsNull(o)) return o;
            o = make();
            if (o != null) s_Cache[key] = o;
            return o;
        }

        static Texture2D MakeTexture(string file, string name)
        {
            var tex = new Texture2D(2, 2);
            if (!tex.LoadImage(File.ReadAllBytes(file))) return null;
            tex.name = name;
            return tex;
        }

        static Sprite MakeSprite(string file, string name)
        {
            var tex = (Texture2D)Cached(file + "#Texture2D", () => MakeTexture(file, name));
            if (tex == null) return null;
            var sprite = Sprite.Create(tex, new Rect(0f, 0f, tex.width, tex.height), new Vector2(0.5f, 0.5f));
            sprite.name = name;
            return sprite;
        }

        static ScriptableObject LoadScriptableObject(string file, string name)
        {
            var key = file + "#ScriptableObject";
            if (s_Cache.TryGetValue(key, out var cached) && !Object.IsNull(cached)) return (ScriptableObject)cached;
            var text = File.ReadAllText(file);
            JObject json;
            try
            {
                json = JObject.Parse(text);
            }
            catch (Newtonsoft.Json.JsonReaderException)
            {
                return null;
            }
            var typeName = (string)json["$type"];
            if (typeName == null) return null;
            var type = Engine.FindTypeByName(typeName);
            if (type == null || !typeof(ScriptableObject).IsAssignableFrom(type))
            {
                Debug.LogError("The asset at 'Resources/" + Path.GetFileName(file) + "' names a type that is not a ScriptableObject: " + typeName);
                return null;
            }
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            so.name = name;
            s_Cache[key] = so;
            UnityJson.Populate(text, so, true);
            Engine.StartScriptableObject(so);
            return so;
        }

        // A registered GameObject becomes a prefab: it leaves the scene and is never active in the hierarchy.
        internal static void Register(string path, Object asset)
        {
            path = Normalize(path);
            s_Registered[path] = asset;
            var go = asset as GameObject ?? (asset as Component)?.gameObject;
            if (go == null || go.m_IsAsset) return;
            if (go.m_Transform.m_Parent != null) go.m_Transform.SetParent(null, true);
            Engine.s_Roots.Remove(go.m_Transform);
            go.SetAssetTree(true);
            Engine.ReconcileTree(go);
        }

        internal static void Reset()
        {
            s_Registered.Clear();
            s_Cache.Clear();
        }
    }
}
