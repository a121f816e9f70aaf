/*
 * Exposes the running scene and a GameConfigManager that is built on the first read of the
 * property. It loads a TextAsset from Resources, named after JsonSource's config file name, with
 * its extension dropped.
 */
using System.IO;
using UnityEngine;

namespace com.CYNORIX.GameManagerFramework.Base
{
    /// <summary>
    /// Holds the running scene and the game config (built on first use from Resources).
    /// </summary>
    public class GameManager : SingletonGameObject<GameManager>
    {
        public Scene currentScene;

        private GameConfigManager _gameConfigManager;

        public GameConfigManager GameConfigManager
        {
            get
            {
                // Built only once: later reads return the same instance, even the empty one made
                // when the asset was missing.
                if (_gameConfigManager == null)
                {
                    string fileName = JsonSource.GetGameConfigFileName();
                    // Resources.Load takes a name without extension, so a file name such as
                    // config.json loads config.
                    TextAsset asset = Resources.Load<TextAsset>(Path.GetFileNameWithoutExtension(fileName));
                    if (asset == null)
                    {
                        Debug.LogWarning(string.Format("[GameManager] Game config {0} not found in Resources", fileName));
                        // A null json gives a manager whose lookups all return 0.
                        _gameConfigManager = new GameConfigManager(null);
                    }
                    else
                    {
                        _gameConfigManager = new GameConfigManager(asset.text);
                    }
                }
                return _gameConfigManager;
            }
        }
    }
}
