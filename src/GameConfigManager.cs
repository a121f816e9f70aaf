/*
 * Parses a JSON object that maps scene names to key/int maps, once, in the constructor.
 * GetNumberOfObjectsPerScene and GetPointsPerScene read from it through GetValue, and any failed
 * lookup logs a warning and gives 0. The map is never null after construction, so the lookups need
 * no config check.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;

namespace com.CYNORIX.GameManagerFramework.Base
{
    /// <summary>
    /// Per-scene values of the game config: { "sceneName": { "numberOfObjects": n, "points": p } }.
    /// A missing scene, value or config answers 0.
    /// </summary>
    public class GameConfigManager
    {
        private const string NUMBER_OF_OBJECTS = "numberOfObjects";
        private const string POINTS = "points";

        /// <summary>
        /// Starts empty, so a null or empty json, or a parse that throws, still leaves a usable
        /// map.
        /// </summary>
        private Dictionary<string, Dictionary<string, int>> _scenes = new Dictionary<string, Dictionary<string, int>>();

        public GameConfigManager(string json)
        {
            if (string.IsNullOrEmpty(json))
            {
                return;
            }

            try
            {
                // Malformed JSON makes LitJson throw a JsonException, which is caught below, and
                // the empty map stays in place.
                _scenes = JsonMapper.ToObject<Dictionary<string, Dictionary<string, int>>>(json);
            }
            catch (JsonException e)
            {
                Debug.LogWarning("[GameConfigManager] Bad game config: " + e.Message);
            }

            // Guards against the parse yielding null, so GetValue can always call TryGetValue.
            if (_scenes == null)
            {
                _scenes = new Dictionary<string, Dictionary<string, int>>();
            }
        }

        public int GetNumberOfObjectsPerScene(string sceneName)
        {
            return GetValue(sceneName, NUMBER_OF_OBJECTS);
        }

        public int GetPointsPerScene(string sceneName)
        {
            return GetValue(sceneName, POINTS);
        }

        private int GetValue(string sceneName, string key)
        {
            Dictionary<string, int> scene;
            int value;
            // The checks short-circuit: a null name (which TryGetValue would reject), an unknown
            // scene, a scene mapped to null or a missing key all fall through to the warning. For
            // {"A":{"points":5}}, GetPointsPerScene("A") gives 5 and
            // GetNumberOfObjectsPerScene("A") gives 0.
            if (sceneName != null && _scenes.TryGetValue(sceneName, out scene) && scene != null && scene.TryGetValue(key, out value))
            {
                return value;
            }
            Debug.LogWarning(string.Format("[GameConfigManager] No {0} for scene {1}", key, sceneName));
            return 0;
        }
    }
}
