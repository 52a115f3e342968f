// Stand-in for the Unity engine's SceneManagement: scenes are built by the builders the host registered
// (Player.RegisterScene) instead of read from scene files; loading unloads every object not kept with
// DontDestroyOnLoad, at the start of the next frame as in the engine.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.StandIn;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    internal sealed class SceneData
    {
        static int s_NextHandle;
        internal readonly int handle = ++s_NextHandle;
        internal string name;
    }

    public struct Scene
    {
        readonly SceneData m_Data;

        internal Scene(SceneData data) { m_Data = data; }

        public string name => m_Data?.name;

        public GameObject[] GetRootGameObjects()
        {
            var data = m_Data;
            return Engine.s_Roots.Where(t => !t.m_Destroyed && t.m_GameObject.m_Scene == data).Select(t => t.m_GameObject).ToArray();
        }

        public override bool Equals(object other) => other is Scene s && s.m_Data == m_Data;
        public override int GetHashCode() => m_Data?.handle ?? 0;
    }

    public static class SceneManager
    {
        internal sealed class Registration
        {
            internal string name;
            internal int buildIndex;
            internal Action build;
        }

        internal static readonly List<Registration> s_Registered = new List<Registration>();
        static readonly List<SceneData> s_Loaded = new List<SceneData>();
        internal static SceneData s_DontDestroyScene = new SceneData { name = "DontDestroyOnLoad" };
        static SceneData s_Active;
        static SceneData s_Building;
        static readonly List<KeyValuePair<Registration, LoadSceneMode>> s_PendingLoads = new List<KeyValuePair<Registration, LoadSceneMode>>();
        static readonly List<AsyncOperation> s_PendingOps = new List<AsyncOperation>();

        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        // The scene new objects go into: the one being built, else the active one.
        internal static SceneData SceneForNewObjects => s_Building ?? ActiveData;

        internal static bool IsBuilding => s_Building != null;

        static SceneData ActiveData
        {
            get
            {
                if (s_Active == null)
                {
                    s_Active = new SceneData { name = "" };
                    s_Loaded.Add(s_Active);
                }
                return s_Active;
            }
        }

        public static Scene GetActiveScene() => new Scene(ActiveData);

        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);
        public static void LoadScene(int sceneBuildIndex) => LoadScene(sceneBuildIndex, LoadSceneMode.Single);
        public static void LoadScene(string sceneName, LoadSceneMode mode) => Queue(Find(sceneName), sceneName, mode, null);
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode) => Queue(Find(sceneBuildIndex), "#" + sceneBuildIndex, mode, null);

        public static AsyncOperation LoadSceneAsync(string sceneName) => LoadSceneAsync(sceneName, LoadSceneMode.Single);
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) => QueueAsync(Find(sceneName), sceneName, mode);

        static Registration Find(string name) =>
            s_Registered.FirstOrDefault(r => r.name == name)
            ?? s_Registered.FirstOrDefault(r => name != null && name.EndsWith("/" + r.name));

        static Registration Find(int index) => s_Registered.FirstOrDefault(r => r.buildIndex == index);

        static bool Queue(Registration reg, string asked, LoadSceneMode mode, AsyncOperation op)
        {
            if (reg == null)
            {
                Debug.LogError("Scene '" + asked + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
                return false;
            }
            s_PendingLoads.Add(new KeyValuePair<Registration, LoadSceneMode>(reg, mode));
            s_PendingOps.Add(op);
            return true;
        }

        static AsyncOperation QueueAsync(Registration reg, string asked, LoadSceneMode mode)
        {
            var op = new AsyncOperation();
            return Queue(reg, asked, mode, op) ? op : null;
        }

        internal static void Register(string name, int buildIndex, Action build)
        {
            s_Registered.RemoveAll(r => r.name == name);
            s_Registered.Add(new Registration { name = name, buildIndex = buildIndex, build = build });
        }

        // Runs at the start of a frame: loads what was asked for during the previous one.
        internal static void ProcessPendingLoads()
        {
            for (int i = 0; i < s_PendingLoads.Count; i++)
            {
                var op = s_PendingOps[i];
                var load = s_PendingLoads[i];
                s_PendingLoads.RemoveAt(i);
                s_PendingOps.RemoveAt(i);
                i--;
                Load(load.Key, load.Value);
                // The operation completes at the start of the frame after the call, once the
                // builder has run; in Unity, loading a scene asynchronously can take several
                // frames.
                op?.Complete();
            }
        }

        static void Load(Registration reg, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
                foreach (var old in s_Loaded.ToArray())
                    Unload(old);
            var scene = new SceneData { name = reg.name };
            s_Loaded.Add(scene);
            if (mode == LoadSceneMode.Single)
                s_Active = scene;
            var previous = s_Building;
            s_Building = scene;
            try
            {
                reg.build?.Invoke();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            finally
            {
                s_Building = previous;
            }
            if (s_Building == null) Engine.FinishLoading();
            sceneLoaded?.Invoke(new Scene(scene), mode);
        }

        static void Unload(SceneData scene)
        {
            foreach (var root in Engine.s_Roots.ToArray())
                if (!root.m_Destroyed && root.m_GameObject.m_Scene == scene)
                    Engine.DestroyNow(root.m_GameObject);
            s_Loaded.Remove(scene);
            if (s_Active == scene) s_Active = s_Loaded.FirstOrDefault();
        }

        internal static void Reset()
        {
            s_Registered.Clear();
            s_Loaded.Clear();
            s_PendingLoads.Clear();
            s_PendingOps.Clear();
            s_Active = null;
            s_Building = null;
            s_DontDestroyScene = new SceneData { name = "DontDestroyOnLoad" };
            sceneLoaded = null;
        }
    }
}
