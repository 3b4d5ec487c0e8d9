// Stand-in for the Unity engine API: input, player prefs, layers, cameras, renderers, materials, animators, particles.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    public enum KeyCode { None, Space, Escape, Alpha9, LeftArrow, RightArrow, U }
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public TouchPhase phase;
    }

    // Set by the host before each frame: touch 0, whether the press is on the UI, and one key.
    public static class Input
    {
        static Touch? touch;
        static KeyCode key;
        internal static bool overUI;

        public static void Set(TouchPhase? phase, Vector2 position, bool onUI, KeyCode keyDown = KeyCode.None)
        {
            touch = phase.HasValue ? new Touch { phase = phase.Value, position = position } : (Touch?)null;
            overUI = phase.HasValue && onUI;
            key = keyDown;
        }

        public static int touchCount { get { return touch.HasValue ? 1 : 0; } }
        /// <summary>
        /// The index is ignored, so any index returns the one touch the host set. Unity returns the
        /// touch at that index.
        /// </summary>
        public static Touch GetTouch(int index) { return touch.Value; }
        public static bool GetKeyDown(KeyCode k) { return k == key; }
        /// <summary>
        /// True only in a frame where the host names this key, the same test as GetKeyDown. Unity's
        /// GetKey stays true on every frame the key is held down.
        /// </summary>
        public static bool GetKey(KeyCode k) { return k == key; }
        /// <summary>
        /// Always false in this stub, whereas Unity returns true in the frame the key is released.
        /// </summary>
        public static bool GetKeyUp(KeyCode k) { return false; }

        // Mouse button 0 follows touch 0, as the engine simulates the mouse from touches.
        static bool Phase(int button, params TouchPhase[] phases)
        {
            return button == 0 && touch.HasValue && Array.IndexOf(phases, touch.Value.phase) >= 0;
        }
        public static bool GetMouseButtonDown(int button) { return Phase(button, TouchPhase.Began); }
        public static bool GetMouseButton(int button) { return Phase(button, TouchPhase.Began, TouchPhase.Moved, TouchPhase.Stationary); }
        public static bool GetMouseButtonUp(int button) { return Phase(button, TouchPhase.Ended, TouchPhase.Canceled); }
    }

    // Kept in memory, loaded from and saved to the file the host names.
    public static class PlayerPrefs
    {
        static Dictionary<string, object> values = new Dictionary<string, object>();
        static string path;

        public static void Load(string file)
        {
            path = file;
            values.Clear();
            if (!File.Exists(file)) return;
            foreach (string line in File.ReadAllLines(file))
            {
                string[] part = line.Split('\t');
                if (part.Length < 3) continue;
                values[part[0]] = part[1] == "int" ? int.Parse(part[2]) : part[1] == "float" ? float.Parse(part[2], CultureInfo.InvariantCulture) : (object)part[2];
            }
        }

        public static void Save()
        {
            if (path == null) return;
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, object> pair in values)
                lines.Add(pair.Key + "\t" + (pair.Value is int ? "int" : pair.Value is float ? "float" : "string") + "\t" + Convert.ToString(pair.Value, CultureInfo.InvariantCulture));
            File.WriteAllLines(path, lines);
        }

        public static int GetInt(string key, int defaultValue = 0) { return values.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
        public static float GetFloat(string key, float defaultValue = 0f) { return values.TryGetValue(key, out object v) && v is float f ? f : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { return values.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }
        public static void SetInt(string key, int value) { values[key] = value; }
        public static void SetFloat(string key, float value) { values[key] = value; }
        public static void SetString(string key, string value) { values[key] = value; }
        public static bool HasKey(string key) { return values.ContainsKey(key); }
        public static void DeleteKey(string key) { values.Remove(key); }
        public static void DeleteAll() { values.Clear(); }
    }

    public static class LayerMask
    {
        static Dictionary<string, int> layers = new Dictionary<string, int>
        {
            { "Default", 0 }, { "TransparentFX", 1 }, { "Ignore Raycast", 2 }, { "Water", 4 }, { "UI", 5 }
        };

        // Any other name gets the next free user layer the first time it is asked.
        public static int NameToLayer(string layerName)
        {
            // Unlike Unity, which returns -1 for a name with no layer, an unknown name is added
            // here. The first such name gets 8 + 5 - 5 = 8, because Count is read before the
            // insert, and the next gets 9.
            if (!layers.TryGetValue(layerName, out int layer))
                layers[layerName] = layer = 8 + layers.Count - 5;
            return layer;
        }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;

        // The first enabled camera tagged MainCamera.
        public static Camera main
        {
            get
            {
                foreach (Camera c in Object.FindObjectsOfType<Camera>())
                    if (c.enabled && c.tag == "MainCamera") return c;
                return null;
            }
        }

        // Orthographic, for a 405x720 screen.
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            // Unlike Unity, the screen size is fixed at 405x720, and the camera's rotation and
            // projection mode play no part. For example, with orthographicSize 5, the screen
            // centre (202.5, 360) maps to the camera's own x and y, and screen x 405 lands 5 * 405
            // / 720 = 2.8125 units to its right.
            return new Vector3(c.x + (p.x / 405f - 0.5f) * 2f * orthographicSize * 405f / 720f, c.y + (p.y / 720f - 0.5f) * 2f * orthographicSize, c.z + p.z);
        }
    }

    public class Texture : Object { }
    public class Texture2D : Texture { }
    public class RuntimeAnimatorController : Object { }

    public class Material : Object
    {
        public Color color = Color.white;
        public Vector2 mainTextureOffset;
        Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
        Dictionary<string, float> floats = new Dictionary<string, float>();

        public Material() { }
        public Material(Material source)
        {
            name = source.name;
            color = source.color;
            mainTextureOffset = source.mainTextureOffset;
            textures = new Dictionary<string, Texture>(source.textures);
            floats = new Dictionary<string, float>(source.floats);
        }

        public void SetTexture(string property, Texture texture) { textures[property] = texture; }
        public void SetFloat(string property, float value) { floats[property] = value; }
        public float GetFloat(string property) { return floats.TryGetValue(property, out float f) ? f : 0f; }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material sharedMaterial;
        Material instance;

        // The renderer's own copy of its material, made on first use.
        public Material material
        {
            get
            {
                if (instance == null) instance = sharedMaterial == null ? new Material() : new Material(sharedMaterial);
                return instance;
            }
            set { instance = value; }
        }
    }

    public class SkinnedMeshRenderer : Renderer { }

    public class LineRenderer : Renderer
    {
        public float startWidth = 1f, endWidth = 1f;
        Vector3[] positions = new Vector3[0];

        public int positionCount
        {
            get { return positions.Length; }
            set { Array.Resize(ref positions, value); }
        }
        public void SetVertexCount(int count) { positionCount = count; }
        public void SetPosition(int index, Vector3 position) { positions[index] = position; }
        public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
    }

    public struct AnimatorStateInfo
    {
        internal string state;
        public bool IsName(string name) { return state == name; }
    }

    // No state machine: Play sets the current state, parameters keep their values.
    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController;
        string state = "";
        Dictionary<string, bool> bools = new Dictionary<string, bool>();
        Dictionary<string, float> floats = new Dictionary<string, float>();

        public void Play(string stateName) { state = stateName; }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo { state = state }; }
        public void SetTrigger(string name) { bools[name] = true; }
        public void SetBool(string name, bool value) { bools[name] = value; }
        public bool GetBool(string name) { return bools.TryGetValue(name, out bool b) && b; }
        public void SetFloat(string name, float value) { floats[name] = value; }
    }

    public class ParticleSystem : Component
    {
        public float startSize = 1f;
        public bool isPlaying;
        /// <summary>
        /// Only sets the flag. No particles are emitted, whereas Unity's Play starts emission.
        /// </summary>
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    public static class Gizmos
    {
        public static Color color;
        /// <summary>
        /// Empty, so nothing is drawn. Unity draws this line in the Scene view.
        /// </summary>
        public static void DrawLine(Vector3 from, Vector3 to) { }
    }

    [RequireComponent(typeof(RectTransform))]
    public class Canvas : Behaviour
    {
        public static void ForceUpdateCanvases() { UI.LayoutRebuilder.Layout(); }
    }
}
