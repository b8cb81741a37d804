// Stand-in for Unity's plain devices and components: Debug, PlayerPrefs, Screen, Cursor, the
// attributes, sprites, 2D bodies and box colliders, Canvas and CanvasGroup, AudioSource and AudioMixer,
// VideoPlayer. Nothing is drawn or heard: a sound that starts prints its clip's name, the video is a
// blank clip of a set length, and the display is a stand-in with a fixed list of sizes that keeps its
// size and mode between runs.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) => Engine.Output.WriteLine(message);
        public static void LogWarning(object message) => Engine.Output.WriteLine("Warning: " + message);
        public static void LogError(object message) => Engine.Output.WriteLine("Error: " + message);
    }

    /// <summary>
    /// Kept in PlayerPrefs.txt, in the folder that UNITY_PREFS_DIR names (else the user's local data
    /// folder), written by Save and on quitting.
    /// </summary>
    public static class PlayerPrefs
    {
        private static Dictionary<string, object> _values;

        private static string FilePath => Path.Combine(
            Environment.GetEnvironmentVariable("UNITY_PREFS_DIR") is { Length: > 0 } folder
                ? folder
                : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "unity-prefs"),
            "PlayerPrefs.txt");

        private static Dictionary<string, object> Values => _values ??= Load();

        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out var value) && value is int found ? found : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) => Values.TryGetValue(key, out var value) && value is float found ? found : defaultValue;
        public static void SetInt(string key, int value) => Values[key] = value;
        public static void SetFloat(string key, float value) => Values[key] = value;
        public static void DeleteKey(string key) => Values.Remove(key);

        public static void Save()
        {
            Screen.Keep();
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            File.WriteAllLines(FilePath, Values.Select(pair =>
                $"{pair.Key}\t{(pair.Value is int ? "int" : "float")}\t{Convert.ToString(pair.Value, CultureInfo.InvariantCulture)}"));
        }

        internal static void Reload() => _values = null;

        private static Dictionary<string, object> Load()
        {
            var values = new Dictionary<string, object>();
            if (!File.Exists(FilePath))
                return values;
            foreach (var parts in File.ReadAllLines(FilePath).Select(line => line.Split('\t')).Where(parts => parts.Length == 3))
            {
                values[parts[0]] = parts[1] == "int"
                    ? int.Parse(parts[2], CultureInfo.InvariantCulture)
                    : (object)float.Parse(parts[2], CultureInfo.InvariantCulture);
            }
            return values;
        }
    }

    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
    }

    /// <summary>
    /// A stand-in display: a fixed list of sizes. Its size and mode are kept in PlayerPrefs when they are
    /// written, and a start opens at what was kept, else at 1920x1080 windowed.
    /// </summary>
    public static class Screen
    {
        private static readonly Resolution[] Display =
            new[] { (1280, 720), (1366, 768), (1600, 900), (1920, 1080), (2560, 1440) }
                .Select(size => new Resolution { width = size.Item1, height = size.Item2 }).ToArray();

        public static Resolution[] resolutions => (Resolution[])Display.Clone();
        public static Resolution currentResolution { get; private set; } = Display[3];
        public static int width => currentResolution.width;
        public static int height => currentResolution.height;
        public static bool fullScreen { get; set; }

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            currentResolution = new Resolution { width = width, height = height };
            fullScreen = fullscreen;
        }

        internal static void Reset() => SetResolution(PlayerPrefs.GetInt("Screen width", Display[3].width),
            PlayerPrefs.GetInt("Screen height", Display[3].height), PlayerPrefs.GetInt("Screen fullScreen") == 1);

        internal static void Keep()
        {
            PlayerPrefs.SetInt("Screen width", width);
            PlayerPrefs.SetInt("Screen height", height);
            PlayerPrefs.SetInt("Screen fullScreen", fullScreen ? 1 : 0);
        }
    }

    public enum CursorLockMode
    {
        None,
        Locked
    }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;
        public static CursorLockMode lockState { get; set; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class TooltipAttribute : Attribute
    {
        public TooltipAttribute(string tooltip) { }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public RequireComponent(Type requiredComponent) { }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string fileName { get; set; }
        public string menuName { get; set; }
    }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class ContextMenu : Attribute
    {
        public ContextMenu(string itemName) { }
    }

    /// <summary>
    /// Blank art: a name and nothing to draw.
    /// </summary>
    public sealed class Sprite : Object { }

    public sealed class SpriteRenderer : Behaviour
    {
        public Sprite sprite { get; set; }
        public int sortingOrder { get; set; }
    }

    public enum RigidbodyType2D
    {
        Dynamic,
        Kinematic
    }

    /// <summary>
    /// Holds the body's state; nothing simulates it.
    /// </summary>
    public sealed class Rigidbody2D : Component
    {
        public Vector2 linearVelocity { get; set; }
        public float angularVelocity { get; set; }
        public RigidbodyType2D bodyType { get; set; }
    }

    public abstract class Collider2D : Behaviour
    {
        public Vector2 offset { get; set; }

        internal abstract Vector2 Size { get; }

        /// <summary>
        /// Boxes at the transforms' positions; two colliders of one Rigidbody2D never meet.
        /// </summary>
        internal bool Overlaps(Collider2D other)
        {
            var body = Body();
            if (body != null && body == other.Body())
                return false;
            Vector2 distance = transform.position + (Vector3)offset - (other.transform.position + (Vector3)other.offset);
            return Math.Abs(distance.x) * 2f < Size.x + other.Size.x && Math.Abs(distance.y) * 2f < Size.y + other.Size.y;
        }

        private Rigidbody2D Body()
        {
            for (var part = transform; part != null; part = part.parent)
            {
                var body = part.GetComponent<Rigidbody2D>();
                if (body != null)
                    return body;
            }
            return null;
        }
    }

    public sealed class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = new Vector2(1f, 1f);
        internal override Vector2 Size => size;
    }

    public sealed class Camera : Behaviour { }

    public sealed class Canvas : Behaviour
    {
        public Camera worldCamera { get; set; }
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
    }

    public static class RectTransformUtility
    {
        /// <summary>
        /// For a screen-space canvas: the point relative to the rect's centre, the canvas covering the
        /// screen.
        /// </summary>
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = screenPoint - new Vector2(Screen.width, Screen.height) / 2f - rect.anchoredPosition;
            return true;
        }
    }

    /// <summary>
    /// Blank sound: only its name is printed when it starts.
    /// </summary>
    public sealed class AudioClip : Object { }

    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public float volume { get; set; } = 1f;
        public bool isPlaying { get; private set; }

        public void Play()
        {
            if (clip == null)
                return;
            isPlaying = true;
            Engine.Output.WriteLine($"Sound: {clip.name}{(loop ? " (loop)" : "")}");
        }

        public void Stop() => isPlaying = false;

        public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
        {
            if (clip != null)
                Engine.Output.WriteLine($"Sound: {clip.name}");
        }
    }
}

namespace UnityEngine.Audio
{
    /// <summary>
    /// Keeps the value of each exposed parameter, in decibels.
    /// </summary>
    public sealed class AudioMixer : Object
    {
        private readonly Dictionary<string, float> _parameters;

        public AudioMixer(params string[] exposedParameters) => _parameters = exposedParameters.ToDictionary(name => name, _ => 0f);

        public bool SetFloat(string name, float value)
        {
            if (!_parameters.ContainsKey(name))
                return false;
            _parameters[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value) => _parameters.TryGetValue(name, out value);
    }
}

namespace UnityEngine.Video
{
    /// <summary>
    /// A blank clip: only its length, in seconds.
    /// </summary>
    public sealed class VideoClip : Object
    {
        public double length { get; set; }
    }

    /// <summary>
    /// Play runs the clip in real time; at its end loopPointReached is raised.
    /// </summary>
    public sealed class VideoPlayer : MonoBehaviour
    {
        public delegate void EventHandler(VideoPlayer source);

        public event EventHandler loopPointReached;

        public VideoClip clip { get; set; }
        public bool isLooping { get; set; }
        public bool playOnAwake { get; set; } = true;
        public bool isPlaying { get; private set; }
        public double time { get; private set; }

        public void Play() => isPlaying = clip != null;

        private void Update()
        {
            if (!isPlaying)
                return;
            time += Engine.FrameTime;
            if (time < clip.length)
                return;
            time = 0;
            isPlaying = isLooping;
            loopPointReached?.Invoke(this);
        }
    }
}
