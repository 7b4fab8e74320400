// Stand-in for the Unity engine: application, quality settings, resources, assets, renderers, particles, JSON.
using System;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor, WindowsEditor, IPhonePlayer, Android, LinuxEditor }

    public static class Application
    {
        static string dataPath;

        public static RuntimePlatform platform => RuntimePlatform.Android;

        public static string persistentDataPath
        {
            get
            {
                if (dataPath == null)
                {
                    dataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "spinner-arena");
                    Directory.CreateDirectory(dataPath);
                }
                return dataPath;
            }
            set => dataPath = value;
        }

        public static void OpenURL(string url) => Console.WriteLine("[Application] OpenURL " + url);
    }

    public static class QualitySettings
    {
        public static float shadowDistance = 150;
    }

    // Loads from the Resources folder next to the program: name.txt as TextAsset, name.png as Sprite.
    public static class Resources
    {
        public static string root = Path.Combine(AppContext.BaseDirectory, "Resources");

        public static Object Load(string path) => Load<TextAsset>(path);

        public static T Load<T>(string path) where T : Object
        {
            string file = Path.Combine(root, path);
            string name = Path.GetFileName(path);
            if (typeof(T).IsAssignableFrom(typeof(Sprite)) && File.Exists(file + ".png"))
                return new Sprite(name) as T;
            if (typeof(T).IsAssignableFrom(typeof(TextAsset)) && File.Exists(file + ".txt"))
                return new TextAsset(File.ReadAllText(file + ".txt")) { name = name } as T;
            return null;
        }
    }

    public class TextAsset : Object
    {
        public string text { get; private set; }

        public TextAsset(string text) { this.text = text; }

        public override string ToString() => text;
    }

    public class Sprite : Object
    {
        public Sprite(string name) { this.name = name; }
    }

    public class Texture : Object
    {
        public int width = 1;
        public int height = 1;
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public class Material : Object
    {
        public Color color = Color.white;
        public Texture mainTexture;
        public Vector2 mainTextureScale = Vector2.one;
        public Vector2 mainTextureOffset = Vector2.zero;

        public Material() { }

        public Material(Material source)
        {
            name = source.name;
            color = source.color;
            mainTexture = source.mainTexture;
            mainTextureScale = source.mainTextureScale;
            mainTextureOffset = source.mainTextureOffset;
        }

        // Only the main colour exists.
        public void SetColor(string property, Color value)
        {
            if (property == "_Color") color = value;
        }

        public Color GetColor(string property) => color;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material;

        public Material sharedMaterial { get => material; set => material = value; }
    }

    public class MeshRenderer : Renderer { }

    public class TrailRenderer : Renderer { }

    public class TextMesh : Component
    {
        public string text = "";
        public Color color = Color.white;
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public Color startColor = Color.white;

        public MainModule main => new MainModule(this);

        public void Play() => isPlaying = true;

        public void Stop() => isPlaying = false;

        public struct MainModule
        {
            readonly ParticleSystem system;

            public MainModule(ParticleSystem system) { this.system = system; }

            public Color startColor { get => system.startColor; set => system.startColor = value; }
        }
    }

    // Like Unity's: the public fields of [Serializable] classes.
    public static class JsonUtility
    {
        static readonly JsonSerializerOptions plain = new JsonSerializerOptions { IncludeFields = true };
        static readonly JsonSerializerOptions pretty = new JsonSerializerOptions { IncludeFields = true, WriteIndented = true };

        public static string ToJson(object obj, bool prettyPrint = false) =>
            obj == null ? "" : JsonSerializer.Serialize(obj, obj.GetType(), prettyPrint ? pretty : plain);

        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, plain);
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager { }
}
