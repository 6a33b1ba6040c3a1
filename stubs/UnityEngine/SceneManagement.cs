// Plain stand-in for the Unity engine, used to build and run the game's scripts outside Unity: scenes by name. Loading a scene
// renames the active scene and destroys the objects not kept by DontDestroyOnLoad; the host builds the new scene on sceneLoaded.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    public struct Scene
    {
        internal Scene(string name, int buildIndex)
        {
            this.name = name;
            this.buildIndex = buildIndex;
        }

        public string name { get; }
        public int buildIndex { get; }
        public bool isLoaded => IsValid();

        public bool IsValid() => name != null;

        public GameObject[] GetRootGameObjects()
        {
            string own = name;
            return Engine.GameObjects.Where(go => go.transform.parent == null && go.scene.name == own).ToArray();
        }
    }

    public static class SceneManager
    {
        private static readonly List<string> _scenes = new List<string>();
        private static int _active;

        static SceneManager()
        {
            Reset();
        }

        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        public static event Action<Scene> sceneUnloaded;

        public static int sceneCountInBuildSettings => _scenes.Count;

        public static Scene GetActiveScene() => new Scene(_scenes[_active], _active);

        /// <summary>Stand-in only: names the scene the run starts in (it becomes the active one).</summary>
        public static void SetActiveSceneName(string name) => _active = IndexOf(name);

        /// <summary>Stand-in only: the scene names by build index (the active scene keeps its name).</summary>
        public static void SetBuildScenes(params string[] names)
        {
            string active = _scenes[_active];
            _scenes.Clear();
            _scenes.AddRange(names);
            _active = IndexOf(active);
        }

        public static void LoadScene(string sceneName) => LoadScene(IndexOf(sceneName));

        /// <summary>Within a frame the load happens at its end, like Unity; otherwise now.</summary>
        public static void LoadScene(int sceneBuildIndex)
        {
            if (sceneBuildIndex < 0 || sceneBuildIndex >= _scenes.Count)
            {
                Debug.LogError("Cannot load scene: Invalid scene index " + sceneBuildIndex);
                return;
            }
            if (Engine.InFrame) Engine.PendingSceneLoad = () => Load(sceneBuildIndex);
            else Load(sceneBuildIndex);
        }

        private static void Load(int index)
        {
            Scene old = GetActiveScene();
            Engine.DestroyAllExceptDontDestroyOnLoad();
            sceneUnloaded?.Invoke(old);
            _active = index;
            sceneLoaded?.Invoke(GetActiveScene(), LoadSceneMode.Single);
        }

        private static int IndexOf(string name)
        {
            int index = _scenes.IndexOf(name);
            if (index >= 0) return index;
            _scenes.Add(name);
            return _scenes.Count - 1;
        }

        internal static void Reset()
        {
            sceneLoaded = null;
            sceneUnloaded = null;
            _scenes.Clear();
            _scenes.Add("Game");
            _active = 0;
        }
    }
}
