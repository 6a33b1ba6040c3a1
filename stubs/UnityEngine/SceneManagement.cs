// Plain stand-in for the Unity engine: scenes by name; loading one destroys the objects not kept by DontDestroyOnLoad.
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal Scene(string name)
        {
            this.name = name;
        }

        public string name { get; }
    }

    public static class SceneManager
    {
        private static readonly List<string> _scenes = new List<string>();
        private static int _active;

        static SceneManager()
        {
            Reset();
        }

        public static Scene GetActiveScene() => new Scene(_scenes[_active]);

        /// <summary>Stand-in only: names the scene the run starts in (it becomes the active one).</summary>
        public static void SetActiveSceneName(string name) => _active = IndexOf(name);

        /// <summary>Within a frame the load happens at its end, like Unity; otherwise now.</summary>
        public static void LoadScene(string sceneName)
        {
            int index = IndexOf(sceneName);
            if (Engine.InFrame) Engine.PendingSceneLoad = () => Load(index);
            else Load(index);
        }

        private static void Load(int index)
        {
            Engine.DestroyAllExceptDontDestroyOnLoad();
            _active = index;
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
            _scenes.Clear();
            _scenes.Add("Game");
            _active = 0;
        }
    }
}
