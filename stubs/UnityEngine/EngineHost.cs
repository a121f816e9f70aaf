// Stand-in for the Unity engine, host side. Not Unity API: runs frames, feeds input, resets state between runs.
//
// Frame order of Step(dt): set Time; Start for live, enabled behaviours not yet started; FixedUpdate (once per step);
// 2D trigger overlaps (OnTriggerEnter2D/Exit2D); Update; animators (a played state ends); coroutines waiting on
// null / WaitForSeconds / Coroutine / WWW; LateUpdate; WaitForEndOfFrame coroutines; Destroy (OnDestroy); input flags cleared.
// A behaviour that wakes up during a frame gets Start at the beginning of the next Step, then its first Update there.
// Only started behaviours get FixedUpdate/Update/LateUpdate. Exceptions from messages are logged as [Error] and the frame goes on.
using System;
using System.IO;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public static class EngineHost
    {
        private static string _persistentDataPath = Path.Combine(AppContext.BaseDirectory, "PersistentData");
        private static GameObject _mouseTarget;

        public static string PersistentDataPath
        {
            get { return _persistentDataPath; }
            set { _persistentDataPath = value; PlayerPrefs.Unload(); }
        }

        // Destroys every object and asset at once (no messages); clears time, input, screen, camera, coroutines and the
        // Resources cache; PlayerPrefs reload from their file on next use.
        public static void Reset()
        {
            Engine.Clear();
            Time.Reset();
            Input.Reset();
            Screen._width = 1024;
            Screen._height = 768;
            Resources.ClearCache();
            EventSystem._current = null;
            PlayerPrefs.Unload();
            _mouseTarget = null;
        }

        public static void Step(float deltaTime = 1f / 30f)
        {
            Time._frameCount++;
            Time._unscaledDeltaTime = deltaTime;
            Time._deltaTime = deltaTime * Time.timeScale;
            Time._timeD += Time._deltaTime;
            Time._unscaledTime += deltaTime;

            foreach (MonoBehaviour mb in Engine.LiveBehaviours())
            {
                if (mb._started || mb._destroyed || !mb._enabled || !mb._gameObject.IsLive) continue;
                mb._started = true;
                Engine.Send(mb, "Start", null);
            }
            Engine.SendAll(Engine.LiveBehaviours(), "FixedUpdate");
            Engine.TriggerPass();
            Engine.SendAll(Engine.LiveBehaviours(), "Update");
            foreach (GameObject g in Engine.Objects.ToArray())
            {
                if (!g.IsLive) continue;
                foreach (Component c in g._components.ToArray())
                {
                    Animator a = c as Animator;
                    if (a != null && a._enabled) a.Tick();
                }
            }
            Engine.ResumeCoroutines(false);
            Engine.SendAll(Engine.LiveBehaviours(), "LateUpdate");
            Engine.ResumeCoroutines(true);
            Engine.ProcessDestroys();
            Input._down = false;
            Input._up = false;
        }

        public static void Run(int frames, float deltaTime = 1f / 30f)
        {
            for (int i = 0; i < frames; i++) Step(deltaTime);
        }

        public static void RunSeconds(float seconds, float deltaTime = 1f / 30f)
        {
            int frames = (int)Math.Ceiling(seconds / deltaTime - 1e-4);
            Run(frames, deltaTime);
        }

        // A prefab kept outside the scene: it, its children and their components get no messages; Instantiate clones it into the scene.
        public static GameObject CreateAsset(string name)
        {
            GameObject g = new GameObject(name);
            g._asset = true;
            return g;
        }

        public static void SetScreen(int width, int height)
        {
            Screen._width = width;
            Screen._height = height;
        }

        // OnMouseDown goes at once to the object whose BoxCollider2D is under the pointer (through Camera.main);
        // OnMouseUp goes to that same object at release.
        public static void MouseDown(Vector3 screenPos)
        {
            Input._mousePosition = screenPos;
            Input._held = true;
            Input._down = true;
            _mouseTarget = Engine.Pick(screenPos);
            if (_mouseTarget != null) Engine.SendToObject(_mouseTarget, "OnMouseDown", null);
        }

        public static void MouseMove(Vector3 screenPos)
        {
            Input._mousePosition = screenPos;
        }

        public static void MouseUp(Vector3 screenPos)
        {
            Input._mousePosition = screenPos;
            Input._held = false;
            Input._up = true;
            GameObject target = _mouseTarget;
            _mouseTarget = null;
            if (target != null && target.IsLive) Engine.SendToObject(target, "OnMouseUp", null);
        }

        public static void SetTouches(params Touch[] touches)
        {
            Input._touches = touches == null ? new Touch[0] : (Touch[])touches.Clone();
        }
    }
}
