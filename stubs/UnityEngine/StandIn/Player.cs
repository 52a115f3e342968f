// The host's side of the Unity engine stand-in (no counterpart in the engine): reset the engine state, register
// scene builders and resources, run frames, set input for the next frame, answer the operating system's dialogs,
// drop files, and read what was logged, opened and whether the program quit. OutsideHostsAddress sends the web
// requests for outside hosts to the servers that stand in for them.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using UnityEngine.SceneManagement;

namespace UnityEngine.StandIn
{
    public static partial class Player
    {
        static readonly List<string> s_Log = new List<string>();
        internal static readonly List<string> s_OpenedUrls = new List<string>();
        internal static bool s_QuitRequested;
        static readonly Queue<string[]> s_DialogAnswers = new Queue<string[]>();
        static readonly object s_LogLock = new object();

        // Modules with static state clear it here.
        public static event Action Resetting;
        public static event Action<string[]> FilesDropped;

        public static float FrameDeltaTime { get; set; } = 1f / 30f;

        // The address of the servers that stand in for outside hosts (e.g. http://127.0.0.1:5080); null sends
        // requests to the hosts themselves. See UnityWebRequest.
        public static string OutsideHostsAddress { get; set; }

        public static IReadOnlyList<string> Log
        {
            get { lock (s_LogLock) return s_Log.ToArray(); }
        }

        public static IReadOnlyList<string> OpenedUrls => s_OpenedUrls.ToArray();
        public static bool QuitRequested => s_QuitRequested;

        internal static void AddLog(string line)
        {
            lock (s_LogLock) s_Log.Add(line);
        }

        // Destroys every object and clears scenes, resources, input, logs and time; the program's files go under
        // dataFolder (Application.persistentDataPath and the others); PlayerPrefs are read again from there.
        public static void Reset(string dataFolder)
        {
            Engine.Reset();
            Resetting?.Invoke();
            SceneManager.Reset();
            Resources.Reset();
            Input.Reset();
            Time.Reset();
            Screen.Reset();
            Cursor.Reset();
            QualitySettings.Reset();
            Application.SetDataFolder(dataFolder);
            Application.targetFrameRate = -1;
            Application.runInBackground = false;
            PlayerPrefs.Load();
            FrameDeltaTime = 1f / 30f;
            OutsideHostsAddress = null;
            lock (s_LogLock) s_Log.Clear();
            s_OpenedUrls.Clear();
            s_QuitRequested = false;
            s_DialogAnswers.Clear();
        }

        // The builder creates the scene's objects when the program loads the scene (SceneManager.LoadScene; the
        // load happens at the start of the next frame). As with a scene file, the objects it makes get Awake and
        // OnEnable only after it returns, so it can set their fields and references first.
        public static void RegisterScene(string name, int buildIndex, Action build) => SceneManager.Register(name, buildIndex, build);

        // Resources.Load(path) returns the asset. A GameObject registered here becomes a prefab: it leaves the
        // scene, is never active in the hierarchy and gets no messages; Instantiate makes live copies of it.
        public static void RegisterResource(string path, Object asset) => Resources.Register(path, asset);

        public static void RunFrame() => Engine.RunFrame(FrameDeltaTime);

        public static void RunFrames(int count)
        {
            for (int i = 0; i < count; i++)
                RunFrame();
        }

        // Runs frames until the condition holds (checked before each frame) or timeoutSeconds of real time pass;
        // sleeps about a millisecond a frame so that work on other threads (HTTP) can finish.
        public static bool RunUntil(Func<bool> condition, float timeoutSeconds = 10f)
        {
            var clock = Stopwatch.StartNew();
            while (true)
            {
                if (condition()) return true;
                if (clock.Elapsed.TotalSeconds > timeoutSeconds) return false;
                RunFrame();
                Thread.Sleep(1);
            }
        }

        // Down on the next frame, up on the one after.
        public static void PressKey(KeyCode key)
        {
            Input.s_NextHeld.Add(key);
            Input.s_ReleaseAfterNextFrame.Add(key);
        }

        public static void SetKey(KeyCode key, bool held)
        {
            Input.s_ReleaseAfterNextFrame.Remove(key);
            if (held) Input.s_NextHeld.Add(key);
            else Input.s_NextHeld.Remove(key);
        }

        public static void SetMousePosition(Vector3 position) => Input.s_NextMousePosition = position;

        // The scroll wheel moves by delta during the next frame only.
        public static void ScrollMouse(Vector2 delta) => Input.s_NextScroll = delta;

        // Answers for the next file, folder or gallery dialogs, in order.
        public static void QueueDialogAnswer(params string[] paths) => s_DialogAnswers.Enqueue(paths ?? new string[0]);

        // The next queued answer; null when none is queued (the person cancelled).
        public static string[] TakeDialogAnswer() => s_DialogAnswers.Count > 0 ? s_DialogAnswers.Dequeue() : null;

        public static void DropFiles(params string[] paths) => FilesDropped?.Invoke(paths);
    }
}
