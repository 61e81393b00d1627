// Stand-in for the parts of Unity that only a screen or a device shows: Debug, Application, Screen, Camera,
// renderers, assets (Sprite, Material, Font, TextAsset, AudioClip), TextMesh, ParticleSystem and the legacy
// Animation. Nothing is drawn; each keeps the state the game reads back. Animation plays named clips for
// their length and calls their animation events by name.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogWarning(object message) { Console.WriteLine("[warning] " + message); }
        public static void LogError(object message) { Console.WriteLine("[error] " + message); }
    }

    public static class Application
    {
        /// <summary>The save folder: UNITY_PERSISTENT_DATA_PATH, else "save" beside Assets/.</summary>
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path)) path = Path.Combine(Engine.AssetRoot, "save");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        /// <summary>
        /// Always true here; in Unity it is false in the editor outside play mode.
        /// </summary>
        public static bool isPlaying { get { return true; } }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1080×1920 here, whereas Unity reports the actual screen or window size.
        /// </summary>
        public static int width { get { return 1080; } }
        public static int height { get { return 1920; } }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 9.6f;
        public bool orthographic = true;
        public float aspect { get { return (float)Screen.width / Screen.height; } }

        /// <summary>
        /// Falls back to any enabled camera when none is tagged MainCamera, unlike Unity, which
        /// then returns null.
        /// </summary>
        public static Camera main { get { return allCameras.FirstOrDefault(c => c.CompareTag("MainCamera")) ?? allCameras.FirstOrDefault(); } }

        public static Camera[] allCameras
        {
            get { return Engine.Roots().SelectMany(r => r.GetComponentsInChildren<Camera>()).Where(c => c.enabled).ToArray(); }
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public int sortingOrder;
        public string sortingLayerName = "Default";
        public Material[] materials = { new Material() };
        public Vector3 size = Vector3.one;

        public Material material
        {
            // Returns the assigned material object itself, whereas Unity's material getter hands
            // back an instance made for this renderer.
            get { return materials.Length > 0 ? materials[0] : null; }
            set { materials = new[] { value }; }
        }

        /// <summary>The renderer's box: its size scaled by the transform, around the world position.</summary>
        public Bounds bounds { get { return new Bounds(transform.position, Vector3.Scale(size, transform.lossyScale)); } }

    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public new Vector2 size { get { return base.size; } set { base.size = value; } }
    }

    public class MeshRenderer : Renderer { }

    public class TextMesh : Component
    {
        public string text = "";
        public Font font;
        public Color color = Color.white;
    }

    /// <summary>A blank asset: art, sound and fonts are placeholders named after what was asked for.</summary>
    public class Sprite : Object
    {
        public Rect rect = new Rect(0, 0, 100, 100);
    }

    public class Texture : Object { }

    public class Texture2D : Texture { }

    public class Material : Object
    {
        public Color color = Color.white;
        public Vector2 mainTextureOffset;
        public Material() { }
        public Material(Material source) { name = source.name; color = source.color; mainTextureOffset = source.mainTextureOffset; }
        [NonSerialized] private readonly Dictionary<string, float> m_Floats = new Dictionary<string, float>();
        public void SetFloat(string property, float value) { m_Floats[property] = value; }
        public float GetFloat(string property) { return m_Floats.TryGetValue(property, out float v) ? v : 0f; }
    }

    public class Font : Object
    {
        public Material material = new Material();
    }

    public class AudioClip : Object
    {
        public float length = 1f;
    }

    public class TextAsset : Object
    {
        public string text { get; }
        /// <summary>
        /// Re-encodes the text as UTF-8, whereas Unity gives the asset's raw bytes.
        /// </summary>
        public byte[] bytes { get { return System.Text.Encoding.UTF8.GetBytes(text); } }
        public TextAsset(string text) { this.text = text; }
    }

    public enum ParticleSystemSimulationSpace { Local, World, Custom }

    public class ParticleSystem : Component
    {
        public struct Particle
        {
            public Vector3 position;
        }

        public struct MainModule
        {
            internal ParticleSystem m_System;
            public int maxParticles { get { return m_System.m_MaxParticles; } set { m_System.m_MaxParticles = value; } }
            public ParticleSystemSimulationSpace simulationSpace { get { return m_System.m_Space; } set { m_System.m_Space = value; } }
        }

        public int m_MaxParticles = 100;
        public ParticleSystemSimulationSpace m_Space;
        [NonSerialized] private bool m_Playing;

        public MainModule main { get { return new MainModule { m_System = this }; } }
        public bool isPlaying { get { return m_Playing; } }
        public bool isStopped { get { return !m_Playing; } }
        public void Play(bool withChildren = true) { m_Playing = true; }
        public void Stop(bool withChildren = true) { m_Playing = false; }
        public void Clear(bool withChildren = true) { }
        // No particles are simulated: nothing would be seen.
        public int GetParticles(Particle[] particles) { return 0; }
        public void SetParticles(Particle[] particles, int size) { }
    }

    /// <summary>
    /// Unity's legacy Animation: named clips ("name:seconds") and animation events ("clip:seconds:Method(arg)")
    /// come from the view. A played clip runs for its length; its events are sent to the object by name.
    /// </summary>
    public class Animation : Behaviour, System.Collections.IEnumerable
    {
        public string[] clips = new string[0];
        public string[] events = new string[0];
        public bool playAutomatically;
        [NonSerialized] private readonly Queue<string> m_Queue = new Queue<string>();
        [NonSerialized] private string m_Current;
        [NonSerialized] private float m_Time;
        [NonSerialized] private List<AnimationState> m_States;

        public bool isPlaying { get { return m_Current != null; } }
        public bool IsPlaying(string clip) { return m_Current == clip; }

        public bool Play() { return clips.Length > 0 && Play(clips[0].Split(':')[0]); }

        public bool Play(string clip)
        {
            if (Length(clip) < 0) return false;
            m_Queue.Clear();
            m_Current = clip;
            m_Time = 0;
            return true;
        }

        public void PlayQueued(string clip)
        {
            if (m_Current == null) Play(clip);
            else m_Queue.Enqueue(clip);
        }

        public void Stop() { m_Current = null; m_Queue.Clear(); }

        public void Stop(string clip)
        {
            if (m_Current == clip) m_Current = null;
        }

        /// <summary>Poses the object at the states' times: nothing is drawn, so there is nothing to do.</summary>
        public void Sample() { }

        /// <summary>The clips as states; the speeds and times set on them are kept on the state.</summary>
        public System.Collections.IEnumerator GetEnumerator()
        {
            if (m_States == null) m_States = clips.Select(c => new AnimationState { name = c.Split(':')[0] }).ToList();
            return m_States.GetEnumerator();
        }

        private float Length(string clip)
        {
            foreach (string c in clips)
            {
                string[] p = c.Split(':');
                if (p[0] == clip) return p.Length > 1 ? float.Parse(p[1], System.Globalization.CultureInfo.InvariantCulture) : 1f;
            }
            return -1f;
        }

        private void OnEnable()
        {
            if (playAutomatically) Play();
        }

        private void Update()
        {
            if (m_Current == null) return;
            string clip = m_Current;
            float from = m_Time, length = Length(clip);
            // Speeds set on the AnimationState objects are not used, because time always advances
            // by Time.deltaTime, unlike Unity.
            m_Time += Time.deltaTime;
            foreach (string e in events)
            {
                string[] p = e.Split(':');
                float at = float.Parse(p[1], System.Globalization.CultureInfo.InvariantCulture);
                if (p[0] == clip && at >= from && at < m_Time) SendEvent(p[2]);
            }
            // A clip always stops at its length here and never loops, unlike Unity with a looping
            // wrap mode.
            if (m_Current == clip && m_Time >= length)
                m_Current = null;
            if (m_Current == null && m_Queue.Count > 0) Play(m_Queue.Dequeue());
        }

        private void SendEvent(string call)
        {
            int open = call.IndexOf('(');
            if (open < 0) { gameObject.SendMessage(call); return; }
            string arg = call.Substring(open + 1, call.Length - open - 2);
            object value = int.TryParse(arg, out int i) ? i : (object)arg;
            gameObject.SendMessage(call.Substring(0, open), value);
        }
    }

    public class AnimationState
    {
        public string name;
        public float speed = 1f;
        public float time;
        public bool enabled;
    }

    public static class ColorUtility
    {
        /// <summary>Reads "#RRGGBB" or "#RRGGBBAA".</summary>
        public static bool TryParseHtmlString(string htmlString, out Color color)
        {
            color = Color.white;
            // Only six or eight hex digits are read, with or without '#'. Unity also reads "#RGB"
            // and "#RGBA" and color names such as "red", and treats a string without '#' as a
            // name.
            string hex = htmlString.TrimStart('#');
            if ((hex.Length != 6 && hex.Length != 8) || !uint.TryParse(hex, System.Globalization.NumberStyles.HexNumber, null, out uint v)) return false;
            if (hex.Length == 6) v = (v << 8) | 0xFF;
            color = new Color((v >> 24) / 255f, ((v >> 16) & 0xFF) / 255f, ((v >> 8) & 0xFF) / 255f, (v & 0xFF) / 255f);
            return true;
        }
    }

    /// <summary>Unity's JsonUtility, handed on to LitJson.</summary>
    public static class JsonUtility
    {
        /// <summary>
        /// What is written and read follows LitJson's rules rather than Unity's serializer.
        /// </summary>
        public static string ToJson(object obj) { return LitJson.JsonMapper.ToJson(obj); }
        public static T FromJson<T>(string json) { return LitJson.JsonMapper.ToObject<T>(json); }
    }

    public static class LayerMask
    {
        /// <summary>Unity's built-in layers; other names are not defined and give -1.</summary>
        public static int NameToLayer(string layerName)
        {
            switch (layerName)
            {
                case "Default": return 0;
                case "TransparentFX": return 1;
                case "Ignore Raycast": return 2;
                case "Water": return 4;
                case "UI": return 5;
                default: return -1;
            }
        }
    }

    /// <summary>Unity's Animator: keeps the state it was told to play and the parameters it was given.</summary>
    public class Animator : Behaviour
    {
        [NonSerialized] private readonly Dictionary<string, bool> m_Bools = new Dictionary<string, bool>();
        [NonSerialized] public string m_State;

        /// <summary>
        /// Play only records the state name: no state machine runs, and bools set here drive
        /// nothing, unlike Unity's Animator.
        /// </summary>
        public void Play(string stateName) { m_State = stateName; }
        public bool GetBool(string name) { return m_Bools.TryGetValue(name, out bool v) && v; }
        public void SetBool(string name, bool value) { m_Bools[name] = value; }
    }
}
