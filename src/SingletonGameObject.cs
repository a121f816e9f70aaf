using UnityEngine;

namespace com.CYNORIX.GameManagerFramework.Base
{
    /// <summary>
    /// One live component of type T: Instance finds the one in the scene or creates a GameObject
    /// named after T for it, and calls Initialize() once per instance.
    /// </summary>
    public class SingletonGameObject<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static T _instance;
        private bool _initialized = false;

        public static T Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = FindObjectOfType<T>();
                    if (_instance == null)
                    {
                        GameObject go = new GameObject(typeof(T).Name);
                        _instance = go.AddComponent<T>();
                    }
                }

                SingletonGameObject<T> singleton = _instance as SingletonGameObject<T>;
                if (singleton != null && !singleton._initialized)
                {
                    singleton._initialized = true;
                    singleton.Initialize();
                }
                return _instance;
            }
        }

        public static bool exists
        {
            get
            {
                if (_instance == null)
                {
                    _instance = FindObjectOfType<T>();
                }
                return _instance != null;
            }
        }

        public virtual void Initialize()
        {
            Debug.Log(string.Format("[SingletonGameObject] {0} initialized", typeof(T).Name));
        }
    }
}
