using LoadLevelManager.Signals;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace LoadLevelManager
{
    /// <summary>
    /// Leaves the current scene for another: listeners of UnloadLevel save and let go first.
    /// </summary>
    public class LevelManager
    {
        private readonly UnloadLevel _unloadLevel;

        public LevelManager(UnloadLevel unloadLevel)
        {
            _unloadLevel = unloadLevel;
        }

        public void LoadScene(string sceneName)
        {
            Debug.Log("[LevelManager] load scene " + sceneName);
            _unloadLevel.Fire();
            SceneManager.LoadScene(sceneName);
        }
    }
}
