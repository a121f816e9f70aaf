// Stand-in for the Unity engine: built-in components (camera, 2D box colliders, renderers, animator, audio, particles).
using System;

namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        public bool orthographic = true;
        public float orthographicSize = 5f;

        // The enabled Camera on a live object tagged "MainCamera".
        public static Camera main
        {
            get
            {
                foreach (GameObject g in Engine.Objects)
                {
                    if (!g.IsLive || g.tag != "MainCamera") continue;
                    Camera cam = g.GetComponent<Camera>();
                    if (cam != null && cam._enabled) return cam;
                }
                return null;
            }
        }

        private float UnitsPerPixel { get { return 2f * orthographicSize / Screen.height; } }

        // Orthographic: the screen's centre is the camera's position; z of the input is the distance from the camera.
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            // The mapping is orthographic with no rotation, whatever orthographic holds; Unity
            // applies the camera's full projection and rotation.
            Vector3 c = transform.position;
            float k = UnitsPerPixel;
            return new Vector3(c.x + (position.x - Screen.width * 0.5f) * k, c.y + (position.y - Screen.height * 0.5f) * k, c.z + position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 c = transform.position;
            float k = UnitsPerPixel;
            return new Vector3((position.x - c.x) / k + Screen.width * 0.5f, (position.y - c.y) / k + Screen.height * 0.5f, position.z - c.z);
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;
    }

    public sealed class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;

        // World box: centre = position + offset x lossy scale, size x lossy scale.
        internal Rect WorldRect()
        {
            // Rotation is ignored, so the box stays axis-aligned; Unity's BoxCollider2D turns with
            // its transform.
            Vector3 s = transform.lossyScale;
            Vector3 p = transform.position;
            float w = Math.Abs(size.x * s.x);
            float h = Math.Abs(size.y * s.y);
            return new Rect(p.x + offset.x * s.x - w * 0.5f, p.y + offset.y * s.y - h * 0.5f, w, h);
        }
    }

    public class Renderer : Component
    {
        internal bool _enabled = true;
        internal Material _material;

        public bool enabled { get { return _enabled; } set { _enabled = value; } }
        public Material material { get { return _material; } set { _material = value; } }
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    // No controller or clips here: Play sets the current state; the next animator update (after Update) ends it (normalizedTime 1).
    public class Animator : Behaviour
    {
        [NonSerialized] private string _state = "";
        [NonSerialized] private float _normalizedTime;
        [NonSerialized] private bool _pending;

        public void Play(string stateName) { Play(stateName, -1); }

        public void Play(string stateName, int layer)
        {
            _state = stateName;
            _normalizedTime = 0f;
            _pending = true;
        }

        /// <summary>
        /// Empty in this stub: unlike Unity, no trigger parameter is set.
        /// </summary>
        public void SetTrigger(string name)
        {
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo(_state, _normalizedTime);
        }

        internal void Tick()
        {
            if (!_pending) return;
            _pending = false;
            _normalizedTime = 1f;
        }
    }

    public struct AnimatorStateInfo
    {
        private readonly string _name;
        private readonly float _normalizedTime;

        internal AnimatorStateInfo(string name, float normalizedTime)
        {
            _name = name;
            _normalizedTime = normalizedTime;
        }

        public float normalizedTime { get { return _normalizedTime; } }

        public bool IsName(string name)
        {
            return !string.IsNullOrEmpty(name) && (name == _name || name == "Base Layer." + _name);
        }
    }

    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        [NonSerialized] private bool _playing;

        /// <summary>
        /// Stays true until Stop is called; in Unity it turns false once a non-looping clip ends.
        /// </summary>
        public bool isPlaying { get { return _playing; } }

        public void Play()
        {
            if (clip == null) return;
            _playing = true;
            Console.Out.WriteLine("[AudioSource] play " + clip.name);
        }

        public void PlayOneShot(AudioClip clip)
        {
            if (clip != null) Console.Out.WriteLine("[AudioSource] play " + clip.name);
        }

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            // volumeScale is ignored here; Unity scales the one-shot's volume by it.
            PlayOneShot(clip);
        }

        public void Stop()
        {
            _playing = false;
        }
    }

    public sealed class ParticleSystem : Component
    {
        [NonSerialized] private bool _playing;

        public bool isPlaying { get { return _playing; } }
        public void Play() { _playing = true; }
        public void Stop() { _playing = false; }
    }
}
