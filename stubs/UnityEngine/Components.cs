// Stand-in for Unity's built-in components and assets the scripts touch: Animator (bool parameters plus
// animation events sent as messages), Animation, AudioSource, AudioClip, ParticleSystem, Renderer,
// SpriteRenderer, TextMesh, Rigidbody, Camera, Texture, Texture2D (pixels in memory) and Sprite.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {

        Dictionary<string, bool> bools = new Dictionary<string, bool>();
        List<KeyValuePair<string, KeyValuePair<string, float>>> events = new List<KeyValuePair<string, KeyValuePair<string, float>>>();
        string state = "";

        /// <summary>Animation event: when trigger 'parameter' (or bool 'parameter' set true) fires, 'message' is sent
        /// to this GameObject after 'delay' game seconds (on a later frame). A null parameter is a clip that loops on
        /// its own: 'message' every 'delay' game seconds while the object is active.</summary>
        public void AddEvent(string parameter, string message, float delay = 0f)
        {
            if (parameter == null) { Loop(message, delay); return; }
            events.Add(new KeyValuePair<string, KeyValuePair<string, float>>(parameter, new KeyValuePair<string, float>(message, delay)));
        }

        void Loop(string message, float delay)
        {
            Engine.AddTimer(this, delay, () =>
            {
                if (enabled && gameObject.activeInHierarchy) gameObject.SendMessage(message);
                Loop(message, delay);
            });
        }

        public void SetBool(string name, bool value) { bools[name] = value; if (value) Fire(name); }
        public bool GetBool(string name) { return bools.TryGetValue(name, out var v) && v; }
        public void SetTrigger(string name) { Fire(name); }
        /// <summary>
        /// The layer index is ignored, and the state is named after the last parameter fired by
        /// SetBool(true) or SetTrigger. So IsName matches a parameter name, unlike Unity, where it
        /// matches the name of the current state.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo(state); }

        void Fire(string parameter)
        {
            state = parameter;
            foreach (var e in events)
            {
                if (e.Key != parameter) continue;
                string message = e.Value.Key;
                Engine.AddTimer(this, e.Value.Value, () =>
                {
                    if (enabled && !ReferenceEquals(gameObject, null) && gameObject.activeInHierarchy) gameObject.SendMessage(message);
                });
            }
        }

        internal override void OnCloned()
        {
            bools = new Dictionary<string, bool>(bools);
            events = new List<KeyValuePair<string, KeyValuePair<string, float>>>(events);
        }
    }

    public struct AnimatorStateInfo
    {
        readonly string state;
        internal AnimatorStateInfo(string state) { this.state = state; }
        public bool IsName(string name) { return name == state; }
    }

    /// <summary>Legacy animation: Play keeps isPlaying true for one game second.</summary>
    public sealed class Animation : Behaviour, IEnumerable
    {
        double until = -1;
        /// <summary>
        /// Any name plays and Play always returns true, unlike Unity, which returns false when no
        /// such animation exists.
        /// </summary>
        public bool Play(string animation) { until = Engine.time + 1.0; return true; }
        public bool isPlaying { get { return Engine.time < until; } }
        public IEnumerator GetEnumerator() { return new object[0].GetEnumerator(); }
    }

    public sealed class AudioClip : Object { }

    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool mute { get; set; }
        public bool loop { get; set; }
        public bool isPlaying { get; private set; }
        /// <summary>
        /// isPlaying stays true until Stop is called, unlike Unity, where it turns false once a
        /// non-looping clip has finished.
        /// </summary>
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    public sealed class ParticleSystem : Component
    {
        public bool loop { get; set; } = true;
    }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public sealed class TextMesh : Component
    {
        public string text { get; set; } = "";
        public Color color { get; set; } = Color.white;
    }

    public sealed class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
    }

    public sealed class Camera : Behaviour
    {
        /// <summary>The Camera on the active "Main Camera" object, created when there is none.</summary>
        public static Camera main
        {
            get
            {
                // The camera is found by object name, and a new camera object is made when none is
                // active, unlike Unity, which looks for the MainCamera tag and returns null when
                // there is none.
                foreach (var go in Engine.world)
                    if (go.name == "Main Camera" && go.activeInHierarchy && go.GetComponent<Camera>() is Camera c) return c;
                return new GameObject("Main Camera").AddComponent<Camera>();
            }
        }
        public Ray ScreenPointToRay(Vector3 position) { return new Ray(position, Vector3.forward); }
        public Vector3 WorldToViewportPoint(Vector3 position) { return position; }
    }

    public class Texture : Object
    {
        int w, h;
        public virtual int width { get { return w; } set { w = value; } }
        public virtual int height { get { return h; } set { h = value; } }
    }

    public sealed class Texture2D : Texture
    {
        Color[] pixels;
        public Texture2D(int width, int height)
        {
            base.width = width;
            base.height = height;
            pixels = new Color[width * height];
            for (int i = 0; i < pixels.Length; i++) pixels[i] = Color.white;
        }
        int Index(int x, int y) { return Mathf.Clamp(y, 0, height - 1) * width + Mathf.Clamp(x, 0, width - 1); }
        public Color GetPixel(int x, int y) { return pixels[Index(x, y)]; }
        public void SetPixel(int x, int y, Color color) { pixels[Index(x, y)] = color; }
        public Color[] GetPixels() { return (Color[])pixels.Clone(); }
        public void SetPixels(Color[] colors)
        {
            if (colors == null || colors.Length != pixels.Length) throw new ArgumentException("Array size must be width*height of the texture");
            Array.Copy(colors, pixels, pixels.Length);
        }
        public void Apply() { }
        internal override void OnCloned() { pixels = (Color[])pixels.Clone(); }
    }

    public sealed class Sprite : Object
    {
        Sprite() { }
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { texture = texture, rect = rect, pivot = pivot, name = ReferenceEquals(texture, null) ? "" : texture.name };
        }
    }
}
